/*
 * Works as a touch joystick. A touch that begins over a UI element is tracked by finger id, and
 * the knob follows that finger, clamped to 50 units from its rest position. While the stick is
 * held, the drag direction is sent each frame to the scene's Movement.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Movestick : MonoBehaviour
{
    private RectTransform mRect;
    private bool mIsPressed = false;
    private Vector2 mLastPosition;
    private Vector2 mStartPosition;
    /// <summary>
    /// Touch is a struct, so this copy must be refreshed from Input every frame to see the finger's
    /// new position and phase.
    /// </summary>
    private Touch mPressedTouch;
    // Start is called before the first frame update
    void Start()
    {
        mLastPosition = mPressedTouch.position;
        mStartPosition = transform.position;
    }

    // Update is called once per frame
    public void Update()
    {
        mRect = GetComponent<RectTransform>();

         


        EventSystem eventSystem = EventSystem.current;

        for (int i = 0; i < Input.touchCount; i++)
        {
            if (mIsPressed && Input.GetTouch(i).fingerId == mPressedTouch.fingerId)
            {
                mPressedTouch = Input.GetTouch(i);
            }
            // Any touch that begins over a UI object takes over the stick, replacing a finger that
            // is already tracked.
            if(Input.GetTouch(i).phase == TouchPhase.Began && eventSystem.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
            {
                mPressedTouch = Input.GetTouch(i);
                mLastPosition = mPressedTouch.position;
                mIsPressed = true;
            }

        }
        // Lifting or losing the tracked finger snaps the knob back to its rest position.
        if(mPressedTouch.phase == TouchPhase.Ended || mPressedTouch.phase == TouchPhase.Canceled)
        {
            mIsPressed = false;
            transform.position = mStartPosition;
        }


        if (mIsPressed)
        {
            Vector2 currentPos = mPressedTouch.position;
            Vector2 deltaPos = currentPos - mLastPosition;

            mRect.transform.position += new Vector3(deltaPos.x, deltaPos.y, 0);

            mLastPosition = currentPos;
            float maxDistance = 50f;
            Vector2 currPos = new Vector2(transform.position.x, transform.position.y);
            Vector2 deltaDist = currPos - mStartPosition;
            // Clamp example: with rest at (100,100) and the knob at (160,100), the distance is 60,
            // so the knob is set to (150,100). Clamping keeps the direction, so deltaDist's
            // normalized value still holds.
            if (Vector2.Distance(transform.position, mStartPosition) > maxDistance)
            {     
                transform.position = new Vector3(mStartPosition.x, mStartPosition.y, 0) + new Vector3(deltaDist.normalized.x, deltaDist.normalized.y, 0) * maxDistance;
            }







            Movement player = FindObjectOfType<Movement>();
            if (player)
            {
                // Only the direction is passed, so how far the knob is dragged does not change the
                // value.
                player.HandleControls(deltaDist.normalized);
            }
        }
    }



}
