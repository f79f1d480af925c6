/*
 * Each frame reissues looping iTween tweens that ping-pong the loading object's z rotation toward
 * 45 and its x and y scale toward -0.5. Each tween runs over 1.5 s with exponential easing in and
 * out.
 */
using UnityEngine;

public class Loading : MonoBehaviour
{
    public GameObject loading;

    void Update()
    {
        RotateIcon();
    }

    void RotateIcon()
    {
        iTween.RotateTo(loading, iTween.Hash("z", 45, "time", 1.5f, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutExpo, "oncompletetarget", this.gameObject));
        iTween.ScaleTo(loading, iTween.Hash("x", -0.5, "y", -0.5, "time", 1.5f, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutExpo, "oncompletetarget", this.gameObject));
    }
}
