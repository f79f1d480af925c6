/*
 * Handles the player's punches, grabbing and throwing, and a microphone-driven rage blast, using
 * the inherited box trigger to find PhysicsDamageObject targets. Pressing Attack queues up to two
 * Attack components with a random punch type; UpdateAttacks starts them in order, deals damage
 * once per attack when its animation passes a quarter of its cycle, and moves on once its clip has
 * played and ended. Each damaged target adds score and rage; when rage passes its threshold, two
 * seconds of microphone input set the strength of a shock blast.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PlayerCombat : TriggerHandler 
{
	public enum AttackType
	{
		NONE,
		HITLEFT,
		HITRIGHT,
		HITFLIP,
		KICK
	}

	/// <summary>
	/// One queued punch, added as a component on the player; Construct stores its animator and
	/// type, and Init picks the clip and damage and starts playing it.
	/// </summary>
	public class Attack : MonoBehaviour
	{
		public string mAnimationClipName = string.Empty;
		private AttackType mAttackType;

		public Animator mAnimator;

		/// <summary>
		/// Set by CheckForFinishRoutine once the clip has started and then stopped; GotoNextAttack
		/// then destroys this component.
		/// </summary>
		public bool mHasDied = false;
		private bool mDamageTimeMet = false;

		public float mDamage = 0;

		public void Construct(AttackType pType, Animator pAnimator)
		{
			mAnimator = pAnimator;
			mAttackType = pType;
		}

		public void Update()
		{

		}

		public bool HasDied()
		{
			return mHasDied;
		}

		/// <summary>
		/// Waits in two phases, checked each physics step: first until layer 0's clip is this
		/// attack's clip, then until it is something else. Without the first phase the attack would
		/// count as finished before its animation began.
		/// </summary>
		public IEnumerator CheckForFinishRoutine()
		{
			bool IsMyClip = false;
			AnimatorClipInfo ClipInfo;

			while( !IsMyClip)
			{
				ClipInfo = mAnimator.GetCurrentAnimatorClipInfo(0)[0];
                IsMyClip = ClipInfo.clip.name == mAnimationClipName;
				yield return new WaitForFixedUpdate();
			}

			while( IsMyClip)
			{
				ClipInfo = mAnimator.GetCurrentAnimatorClipInfo(0)[0];
                IsMyClip = ClipInfo.clip.name == mAnimationClipName;
				yield return new WaitForFixedUpdate();
			}
			mHasDied = true;
		}

		public void Init()
		{
			switch( mAttackType)
			{
			// NONE and KICK have no case, so they keep an empty clip name and zero damage.
			case AttackType.HITLEFT:
				mAnimationClipName = "Player_Hit_Left";
				mDamage = 1;
				break;
			case AttackType.HITRIGHT:
				mAnimationClipName = "Player_Hit_Right";
				mDamage = 1;
				break;
			case AttackType.HITFLIP:
				mAnimationClipName = "Player_Hit_Flip";
				mDamage = 1.5f;
				break;
			}
			StartCoroutine("CheckForFinishRoutine");
			mAnimator.Play(mAnimationClipName);
		}

		/// <summary>
		/// Returns true exactly once per attack: on the first call where the fractional part of
		/// normalizedTime is above 0.25, e.g. 1.3 gives 0.3. Later calls return false through
		/// mDamageTimeMet.
		/// </summary>
		public bool OnDamageTime()
		{
			if( mDamageTimeMet)
			{
				return false;
			}
			AnimatorStateInfo animatorState = mAnimator.GetCurrentAnimatorStateInfo(0);
			float fNormal = animatorState.normalizedTime%1;
			if( fNormal > 0.25f)
			{
				mDamageTimeMet = true;
				return true;
			}
			return false;
		}
	}

	private Attack mCurrentAttack;

    PhysicsDamageObject mGrabbedObject;
	Animator mAnimator;
	Transform mGrabbedObjectPreviousParent;

	/// <summary>
	/// Pending punches; CanAddAttack caps this at two, not counting the one already playing.
	/// </summary>
	public Queue<Attack> mAttackQueue = new Queue<Attack>();

	public Joint mHand;
	public float mThrowForce = 10;
	public float mThrowUpwardsVelocity = 1;
    
	// Rage meter
	public float mRageMeter = 0;
	public float mRageMeterThresshold = 15;
	private bool     mInRageMode = false;
	/// <summary>
	/// Frees every body attached to the player, then spawns the shockblast prefab at the player's
	/// position and passes it the damage.
	/// </summary>
	private void DoRageShockBlast(float pDamage)
	{
        
        Player p = GetComponent<Player>();
		p.ReleaseAllAttachedBodies();
        GameObject fx = Resources.Load("Prefabs/Fx/Shockblast") as GameObject;
        GameObject gFX = Instantiate(fx);
		gFX.transform.position = transform.position;
		gFX.GetComponentInChildren<ShockblastFX>().Setup(pDamage);
	}


	private Scoreboard mScoreboard;

	private bool mIsRecordingScream;
	
	/// <summary>
	/// Without a microphone it only toggles mInRageMode, so no blast occurs. Otherwise it records
	/// from the first device for two seconds while the UI shows a shout prompt, sums the absolute
	/// sample values and fires a blast at one hundredth of that sum. While it runs, CanAddAttack
	/// refuses new punches.
	/// </summary>
	private IEnumerator RageMode()
	{
		mInRageMode = true;
		if( Microphone.devices.Length > 0)
		{
				string mic = Microphone.devices[0];
				// Records into a looping 999-second buffer at 44100 samples per second.
				AudioClip clip = Microphone.Start(mic,true, 999, 44100);
				mIsRecordingScream = true;
				GameUI gameUI = GameObject.FindObjectOfType<GameUI>();
				gameUI.ShowShoutInfo(true);

				// Display info

				yield return new WaitForSeconds(2);
				Microphone.End(mic);
				gameUI.ShowShoutInfo(false);
				mIsRecordingScream = false;
				int size = 10000000;
				float[] data = new float[size];
				clip.GetData(data, 0);
				float magnitude = 0;
				// A sum of 500, for example, gives a blast damage of 5.
				for( int i = 0; i < size; i++)
				{
					magnitude += Mathf.Abs(data[i]);
				}
				DoRageShockBlast(magnitude * 0.01f);
		}
		mInRageMode = false;
		yield return null;
	}
	
	
	// Use this for initialization
	public override void Start () 
    {
		base.Start();
		mAnimator = GetComponent<Animator>();
		mScoreboard = GameObject.FindObjectOfType<Scoreboard>();
	}

	private bool CanAddAttack()
	{
		if( mInRageMode )
		{
			return false;
		}
		return mAttackQueue.Count < 2;
	}

	private bool CanGrab()
	{
		return mGrabbedObject == null;
	}

	private void GrabObject(PhysicsDamageObject pObject)
	{
		
		// Grabbing is ignored while the throw animation is still playing.
		AnimatorClipInfo ClipInfo = mAnimator.GetCurrentAnimatorClipInfo(0)[0];
        if (ClipInfo.clip.name == "Player_Throw")
		{
			return;
		}

        // Any object already held goes back to its old parent and physics before the new one is
        // taken.
        if (mGrabbedObject)
		{
			mGrabbedObject.transform.parent = mGrabbedObjectPreviousParent;
			mGrabbedObject.GetComponent<Rigidbody>().isKinematic = false;
		}

		mGrabbedObject = pObject;

		if( mGrabbedObject )
		{
			mAnimator.SetInteger("AnimationState", (int)Player.PlayerState.GRAB);
			mAnimator.Play("Player_Grab");

            // An enemy is tied to the hand through the joint after its own Grab call; any other
            // object is parented to the hand's first child and made kinematic on the
            // PlayerIsHolding layer.
            if (mGrabbedObject.GetComponent<EnemyBehaviour>())
            {

                mGrabbedObject.GetComponent<EnemyBehaviour>().Grab();
                mHand.connectedBody = mGrabbedObject.throwingBody;

            }
            else
            {
                mGrabbedObjectPreviousParent = mGrabbedObject.transform.parent;

                GameObject holder = mHand.transform.GetChild(0).gameObject;
                // Uses the child collider's world height when there is one, else the world y
                // scale; a height of 2 moves the holder 1 unit below the hand, so the object hangs
                // beneath it.
                float fYScale = mGrabbedObject.transform.lossyScale.y;

                mGrabbedObject.transform.rotation = Quaternion.identity;
                if (mGrabbedObject.GetComponentInChildren<Collider>())
                {
                    fYScale = mGrabbedObject.GetComponentInChildren<Collider>().bounds.size.y;
                }
                holder.transform.localPosition = new Vector3(0, 0, 0) + Vector3.up * 0.5f * -fYScale;
                mGrabbedObject.transform.SetParent(holder.transform);


				mGrabbedObject.transform.localPosition = Vector3.zero;
                mGrabbedObject.gameObject.layer = LayerMask.NameToLayer("PlayerIsHolding");
                mGrabbedObject.transform.localRotation = Quaternion.Euler(pObject.throwingRotationOffset);
                mGrabbedObject.GetComponent<Rigidbody>().isKinematic = true;

            }
            
        }
	}

	/// <summary>
	/// Picks the PhysicsDamageObject in the trigger nearest the player's position, skipping
	/// enemies, so only props are grabbed this way; nothing happens if none qualify.
	/// </summary>
	private void GrabNearbyObject()
	{
		Type pType = Type.GetType("PhysicsDamageObject");
		List<Collider> list = ListIntersectedObjectsOfType(pType);

		if( list.Count == 0)
		{
			return;
		}
		
		Collider nearest = null;
		float fNearest = float.PositiveInfinity;
		for( int i = 0; i < list.Count; i++)
		{
			if( list[i].GetComponent<EnemyBehaviour>() )
			{
				continue;
			}
			float fDist = Vector3.Distance(list[i].transform.position, transform.position);
			if( fDist < fNearest )
			{
				nearest = list[i];
				fNearest = fDist;
			}
		}
		if( nearest == null )
		{
			return;
		}
		GrabObject( nearest.GetComponent<PhysicsDamageObject>() );
	}

	private void ThrowGrabbedObject()
	{
		// Throwing is ignored until the grab animation has finished.
		AnimatorClipInfo ClipInfo = mAnimator.GetCurrentAnimatorClipInfo(0)[0];
        if (ClipInfo.clip.name == "Player_Grab")
		{
			return;
		}


        mGrabbedObject.transform.parent = mGrabbedObjectPreviousParent;
		// Velocity is forward times mThrowForce plus the character's velocity, with y overwritten:
		// facing +z with force 10 while moving at (2,0,0) gives (2,1,10) with the default upward
		// 1.
		Vector3 vThrowDir = transform.forward * mThrowForce;
		CharacterController cc = GetComponent<CharacterController>();
		vThrowDir += cc.velocity;
		vThrowDir.y = mThrowUpwardsVelocity;
		mGrabbedObject.ForceFlying(vThrowDir);
        // The object and its children move from PlayerIsHolding to the DamageableProp layer.
        Player.SetLayerRecursive(mGrabbedObject.gameObject, "DamageableProp");
        mGrabbedObject = null;

		mAnimator.Play("Player_Throw");
		mAnimator.SetInteger("AnimationState", (int)Player.PlayerState.IDLE);
	}

    
	/// <summary>
	/// pForceButton 1 acts as Attack and 2 as Grab, so callers can trigger actions without input.
	/// While something is held, either button throws it and returns at once, so one press cannot
	/// both throw and grab.
	/// </summary>
	public void HandleControls(int pForceButton = 0)
	{
		if( Input.GetButtonDown("Attack") || pForceButton == 1)
		{
            
            if (mGrabbedObject)
			{
				ThrowGrabbedObject();
                return;
			}
			
			if( CanAddAttack() )
			{
				Attack pAttack = this.gameObject.AddComponent<Attack>();
                // The int Range excludes 4, so the type is HITLEFT, HITRIGHT or HITFLIP.
                pAttack.Construct((AttackType)UnityEngine.Random.Range(1, 4), mAnimator);
				mAttackQueue.Enqueue(pAttack);
			}
		}
		if( Input.GetButtonDown("Grab") || pForceButton == 2)
        { 
            
            if (mGrabbedObject)
			{ 
				ThrowGrabbedObject();
                return;
			}
			if( CanGrab() )
			{
				GrabNearbyObject();
			}
		}
	}
	
	void Update () 
    { 
		// Refreshes the trigger contents before controls and attacks query them.
		base.Update();
		HandleControls();
		
		UpdateAttacks();
	}

	void ResetAttack()
	{
		mAttackQueue.Clear();
	}

	public void Reset()
	{
		ResetAttack();
		mRageMeter = 0;
		if( mHand == null )
		{
			Debug.LogError("Assign a hand to " + this.name);
		}
	}

	/// <summary>
	/// Destroys the finished Attack component, then starts the next queued one or clears
	/// mCurrentAttack.
	/// </summary>
	public void GotoNextAttack()
	{
		if( mCurrentAttack )
		{
			Destroy(mCurrentAttack);
		}
		if( mAttackQueue.Count > 0)
		{
			mCurrentAttack = mAttackQueue.Peek();
			mCurrentAttack.Init();
			mAttackQueue.Dequeue();
		}else{
			mCurrentAttack = null;
		}
	}

    

	private void UpdateAttacks()
	{
		if( mCurrentAttack == null)
		{
			if( mAttackQueue.Count != 0)
			{
				GotoNextAttack();
			}else{
				return;
			}
		}
		mCurrentAttack.Update();
		if( mCurrentAttack.OnDamageTime() )
		{
			// Each target takes five times the attack's damage: 5 for a left or right hit, 7.5 for
			// a flip.
			InflictDamageOnSurrounding( mCurrentAttack.mDamage*5);
            
            LevelManager.GetPlayer().mAudioSource.PlayOneShot(LevelManager.instance.GetComponent<SoundManager>().GetRandomSound("sfx_punch", true),2);
		}
		if( mCurrentAttack.HasDied() )
		{
			GotoNextAttack();
		}
	}

	void OnGUI()
	{
	}

	/// <summary>
	/// Adds half the value and shows meter over threshold on the first RageFill found; the fill is
	/// set before the reset, so it can read above 1. A left punch of 5 damage passes 2.5 here,
	/// adding 1.25, so with threshold 15 the thirteenth such hit reaches 16.25 and starts RageMode
	/// unless it is already running.
	/// </summary>
	private void IncreaseRageMeter(float pValue)
	{
		mRageMeter += pValue*0.5f;
		RageFill pFill = GameObject.FindObjectOfType<RageFill>();
		if( pFill )
		{
			float fPercentage = mRageMeter / mRageMeterThresshold;
			pFill.SetPercentage(fPercentage);
		}
		if( mRageMeter > mRageMeterThresshold)
		{
			mRageMeter = 0;
			if( !mInRageMode)
			{
				StartCoroutine(RageMode());
			}
		}
	}

	private void InflictDamageOnSurrounding(float pDamage)
	{
		// Every PhysicsDamageObject in the trigger takes the damage, scores a coworker hit if it
		// has EnemyBehaviour or an object hit otherwise, and raises rage by half the damage.
		Type pType = Type.GetType("PhysicsDamageObject");
		List<Collider> list = ListIntersectedObjectsOfType(pType);
		for( int i = 0; i < list.Count; i++)
		{
			// Every target in the trigger box is pushed with the same impulse, ten forward and two
			// up: the source is put that far behind the target, so Damage launches it along the impulse.
			Vector3 vImpulse = this.transform.forward * 10;
			vImpulse.y = 2;
			list[i].GetComponent<PhysicsDamageObject>().Damage( list[i].transform.position - vImpulse, pDamage);

            if (mScoreboard)
            {
                if (list[i].GetComponent<EnemyBehaviour>())
                {
                    mScoreboard.AddScore(ScoreType.HIT_COWORKER);
                }
                else
                {
                    mScoreboard.AddScore(ScoreType.HIT_OBJECT);
                }
            }
            
            IncreaseRageMeter(pDamage*0.5f);
		}
	}
}
