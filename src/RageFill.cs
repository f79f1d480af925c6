/*
 * Slides a UI element along x by a fraction: 0 keeps its starting x and 1 moves it to 0, so a
 * start of -200 at 0.25 gives -150.
 */
using UnityEngine;
using UnityEngine.UI;

public class RageFill : MonoBehaviour {
	// Use this for initialization
	void Awake () {
        mRect = GetComponent<RectTransform>();
        mStartPosition = mRect.anchoredPosition.x;
    }
    public void SetPercentage(float pPercentage)
    {
        mRect.anchoredPosition = new Vector2(mStartPosition * (1.0f - pPercentage), mRect.anchoredPosition.y);
    }

    private float mStartPosition;
    private RectTransform mRect;
}
