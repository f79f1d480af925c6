/*
 * Moves the player's CharacterController from input each frame, switching the lower-body animator
 * between run and idle and turning toward the last non-zero input. Reset must run before Update,
 * because it fetches the controller, Player and animator that HandleControls uses. Gravity builds
 * while airborne and drops to a small value on landing.
 */
using UnityEngine;

public class Movement : TriggerHandler {
	bool mInitialized = false;
	float mGravity = 0.0f;
	public CharacterController mCharacterController = null;
	Animator mLowerbodyAnimator = null;
	bool mIsGrounded = false;

	void Move(Vector2 pDirection, float pSpeed)
	{
		pDirection.Normalize();
		// Speed is divided by 0.5 × (2 + attached bodies): none keeps full speed and two halve it,
		// so 1.5 becomes 0.75. The gravity term is scaled the same way.
		mCharacterController.Move(new Vector3 (pDirection.x, -mGravity, pDirection.y) * pSpeed / ( 0.5f * ( 2 + mPlayer.NumAttachedBodies() )) * Time.deltaTime);
		if (pDirection != Vector2.zero)
		{
			mDstRotation = Quaternion.LookRotation(new Vector3(pDirection.x, 0, pDirection.y), Vector3.up);
		}
	}
	void SetDualAnimation(bool pValue)
	{
	}
	bool mIsMoving = false;
	Player mPlayer = null;
	float mPlayerMoveSpeed = 1.0f;
	public float mStandardMovespeed = 1.5f;
    private Quaternion mDstRotation = Quaternion.identity;
    private int StopMoveCounter = 5;
	public void HandleControls(Vector2? pForceMovement = null)
	{
		Vector2 pDirection = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
		if (pForceMovement.HasValue)
		{
			pDirection = pForceMovement.Value;
		}
		if (pDirection != Vector2.zero)
		{
            StopMoveCounter = 5;
            mIsMoving = true;
			mLowerbodyAnimator.SetInteger("AnimationState", (int)Player.PlayerState.RUNNING);
			mLowerbodyAnimator.Play("Player_Run"); 
		}else
		if (mIsMoving)
        {
                // Idle waits out short gaps in input. The counter is checked at 5 down to -1, so
                // the seventh frame without input switches to idle.
                if (StopMoveCounter-- < 0)
                {
                    mIsMoving = false;
                    mLowerbodyAnimator.SetInteger("AnimationState", (int)Player.PlayerState.IDLE);
                    mLowerbodyAnimator.CrossFade("Player_Idle", 0.1f);
                }
                
		}
        Move(pDirection, mPlayerMoveSpeed * mStandardMovespeed);
        // Turning covers half of the remaining angle each frame.
        mCharacterController.transform.rotation = Quaternion.Lerp(mCharacterController.transform.rotation, mDstRotation, 0.5f);
    }
	void UpdatePhysics()
	{
		if (!mIsGrounded)
		{
			mGravity += Time.deltaTime;
		}
	}
	void OnHitGround()
	{
		// A small downward pull remains after landing, so the controller keeps moving into the
		// ground.
		mGravity = 0.1f;
	}
	void Update ()
	{
		HandleControls();
		UpdatePhysics();
		if (mIsGrounded != mCharacterController.isGrounded)
		{
			mIsGrounded = mCharacterController.isGrounded;
			if (mIsGrounded)
			{
				OnHitGround();
			}
		}
	}
	public void Reset()
	{
		mInitialized = true;
		if (!mCharacterController)
		{
			mCharacterController = GetComponent<CharacterController>();
		}
		if (!mCharacterController)
		{
			Debug.LogError("No mCharacterController attached to " + name);
		}
        mPlayer = GetComponent<Player>();
        mLowerbodyAnimator = GetComponent<Player>().GetLowerbodyAnimator();
    }
}
