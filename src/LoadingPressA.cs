/*
 * Each frame reissues a looping iTween that ping-pongs pressA's scale toward 0.15 over 5.5
 * seconds.
 */
using UnityEngine;

public class LoadingPressA : MonoBehaviour
{
    public GameObject pressA;

    void Update()
    {
        ScaleSnippet();
    }

    void ScaleSnippet()
    {
        iTween.ScaleTo(pressA, iTween.Hash("x", 0.15f, "y", 0.15f, "time", 5.5f, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInSine, "oncompletetarget", this.gameObject));
    }
}
