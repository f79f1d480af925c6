/*
 * Drives one enemy body that switches between an animated, agent-steered pose and a physics
 * ragdoll. Start picks voice and face from the AIController mode. Update makes aggressive enemies
 * leap at the player within mLashDistance, then cling on by joining player joints to their arms,
 * and it chooses a walk or run animation from the agent's speed. SetRagdoll is the single switch
 * between poses: entering it counts a kill through Die and arms a two-second timer, after which
 * Update starts Standup. Grab, SendFlying and ForceFlying enter the ragdoll through it, and Damage
 * does so for a leaping enemy or once the base damage total launches it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class EnemyBehaviour : EnemyEntity
{
	enum MovementState
	{
		IDLE,
		RUNNING,
		WALKING,
		JUMPING,
		GRABBING
	}
	/// <summary>
	/// Only IDLE lets Update choose a gait, so walking, running or jumping stays set until Standup,
	/// or a hit during a leap, resets it to IDLE.
	/// </summary>
	private MovementState mMovementState = MovementState.IDLE;
	public AIController mAIController = null;
	public Joint mTorsoJoint = null;
	private Animator mAnimator = null;
	/// <summary>
	/// Seconds left before a ragdolled enemy tries to stand. SetRagdoll(true) sets it to 2 and
	/// Update counts it down.
	/// </summary>
	private float mDownTimer = 0.0f;
	private bool mIsRagdoll = false;
	private bool mStandupCoroutineIsRunning = false;
	private bool mGrabbed = false;
	/// <summary>
	/// Cleared only when a leaping enemy is hit; after that, Update skips all its logic, including
	/// standing up.
	/// </summary>
	private bool mAlive = true;

	public int mVoiceType;
	public AudioSource mAudioSource;
    public GameObject mFace = null;
    public Renderer mHair = null;

    char VoiceTypeToChar(int pVoiceType)
	{
		// Maps the voice number to a letter by ASCII offset, so voices 0 to 6 from Start give 'a'
		// to 'g'. The letter is taken from mVoiceType.
		return (char)(mVoiceType + 97);
	}
    void SetBodyMaterial(string pMaterialName)
    {
        Material material = Resources.Load("art/Materials/" + pMaterialName) as Material;
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            // The hair and head renderers keep their own materials; every other renderer in the
            // hierarchy gets the loaded body material.
            if (renderers[i].gameObject.name == "GeorgeRigScene_Hair")
            {
                continue;
            }
            if (renderers[i].gameObject.name == "GeorgeRigScene_Head")
            {
                continue;
            }
            renderers[i].material = material;
        }
    }
    void SetHairMaterial(string pMaterialName)
    {
        Material material = Resources.Load("art/Materials/" + pMaterialName) as Material;
        if (material && mHair)
        {
            mHair.material = material;
        }
    }
    void SetFaceMaterial(string pMaterialName)
    {
        if (mFace)
        {
            Renderer renderer = mFace.GetComponent<Renderer>();
            Material material = Resources.Load("art/Materials/" + pMaterialName) as Material;
            renderer.material = material;
        }
    }
    public override void Awake()
    {
        base.Awake();
        // Integer Random.Range excludes its maximum, so hair uses NPCHairMat1 to 4 and the body
        // uses NPCBodyMat1 to 3.
        SetHairMaterial("NPCHairMat" + Random.Range(1, 5));
        SetBodyMaterial("NPCBodyMat" + Random.Range(1, 4));
        mAudioSource = gameObject.AddComponent<AudioSource>();
    }

    public float mLashDistance = 4.0f;
    public Joint[] mArmJoints = new Joint[] {};
    private bool mIsAttached = false;

	void Start ()
	{
		mVoiceType = Random.Range(0, 7);
        mAIController = GetComponent<AIController>();
        mAnimator = GetComponent<Animator>();
        // Starts in the animated pose. The enemy was not a ragdoll before, so this does not call
        // Die.
        SetRagdoll(false);
        SetFaceMaterial("NPCFaceMat1");
		// AIController chose its mode in its Awake, which runs before this Start. Aggressive
		// enemies get face 2, passive ones face 3, and fleeing ones keep face 1.
		if (mAIController.mState == AIController.AIMode.AGGRESSIVE)
		{
			SetFaceMaterial("NPCFaceMat2");
		}else
		if (mAIController.mState == AIController.AIMode.FLEEING)
		{
			SetFaceMaterial("NPCFaceMat1");
		}
		else
		if (mAIController.mState == AIController.AIMode.PASSIVE)
		{
			SetFaceMaterial("NPCFaceMat3");
		}
        SetCollision (true);
	}
	public Joint GetTorsoJoint()
	{
		return mTorsoJoint;
	}
	public IEnumerator Standup()
    {
        // While the enemy is still grabbed, the outer loop starts over, re-running
        // SetRagdoll(false) and blending again from the current rotation.
        do {
            SetRagdoll(false);
            // The animator starts over, so the gait is picked again from idle.
            mMovementState = MovementState.IDLE;
            // The flag keeps Update from starting a second Standup while this one is blending.
            mStandupCoroutineIsRunning = true;
            float StandupTime = 0.0f;
            Quaternion SrcRotation = transform.rotation;
            Quaternion DstRotation = Quaternion.identity;
            // Blends the root rotation to upright over about one second of frames and snaps every
            // child joint's transform to identity each frame. Quaternion.Lerp clamps t, so a final
            // step past 1 lands exactly upright.
            while (StandupTime < 1.0f)
            {
                StandupTime += Time.deltaTime;
                transform.rotation = Quaternion.Lerp(SrcRotation, DstRotation, StandupTime);
                var jointList = GetComponentsInChildren<Joint>();
                for (int i = 0; i < jointList.Length; i++)
                {
                    jointList[i].transform.rotation = Quaternion.identity;
                }
                yield return new WaitForEndOfFrame();
                if (mGrabbed)
                {
                    break;
                }
            }
            mStandupCoroutineIsRunning = false;
        }
        while(mGrabbed);
    }
    void SetLayerRecursive(GameObject pGameObject, string pLayer)
    {
        // GetComponentsInChildren includes this object itself, and the search starts from this
        // component's object rather than from pGameObject.
        Transform[] children = GetComponentsInChildren<Transform>();
        for(int i = 0; i < children.Length; i++)
        {
            GameObject go = children[i].gameObject;
            go.layer = LayerMask.NameToLayer(pLayer);
        }
        gameObject.layer = LayerMask.NameToLayer(pLayer);
    }
    void Update()
    {
        if (!mAlive || mIsAttached)
        {
            return;
        }
        float playerDistance = Vector3.Distance(transform.position, LevelManager.GetPlayer().transform.position);
        // Only aggressive enemies within mLashDistance (4 by default) attack. Animator states 3
        // and 4 count as already attacking, so the leap starts once and later frames take the
        // close-range branch.
        if (playerDistance < mLashDistance && mAIController.mState == AIController.AIMode.AGGRESSIVE)
        {
            //launch on player
            if(mAnimator.GetInteger("AnimationState") != 3 && mAnimator.GetInteger("AnimationState") != 4)
            {
                mMovementState = MovementState.JUMPING;
                mAnimator.SetInteger("AnimationState", 3);
                mAnimator.Play("NPC_Tackle_Jump");
                NavMeshAgent agent = GetComponent<NavMeshAgent>();
                // The leap raises the agent speed to 5 and aims the agent at a random attachable
                // player joint.
                agent.speed = 5;
                FixedJoint joint = LevelManager.GetPlayer().GetRandomAttachableJoint();
                if (joint)
                {
                    mAIController.SetTarget(joint.gameObject.transform.position);
                }
                SetLayerRecursive(gameObject, "DontCollide");
            }else
            if (Vector3.Distance(transform.position, LevelManager.GetPlayer().transform.position) < 1.5f)
            {
                SetRagdoll(true);
                for (int i = 0; i < mArmJoints.Length; i++)
                {
                    Joint joint = mArmJoints[i];
                    FixedJoint playerJoint = LevelManager.GetPlayer().GetRandomAttachableJoint();
                    if (playerJoint)
                    {
                        if (joint.GetComponent<Rigidbody>())
                        {
                            playerJoint.connectedBody = joint.GetComponent<Rigidbody>();
                        }
                    }
                }
                // Attachment is set even if no arm found a free player joint, which stops further
                // Update logic.
                SetAttached(true);
                LevelManager.GetPlayer().mAudioSource.PlayOneShot(LevelManager.instance.GetComponent<SoundManager>().GetRandomSound("player_hit", true));
            }
        }
        //AnimationState
        if (mMovementState == MovementState.IDLE)
        {
            var agent = GetComponent<NavMeshAgent>();
            var speed = agent.speed;
            if (speed <= 0.5)
            {
                mMovementState = MovementState.IDLE;
                mAnimator.Play("NPC_Idle");
                mAnimator.SetInteger("AnimationState", 5);
            }
            else if (speed > 0.5 && speed <= 1.25f)
            {
                mMovementState = MovementState.WALKING;
                mAnimator.Play("NPC_Walking");
                mAnimator.SetInteger("AnimationState", 2);
            }
            else if (speed > 1.25f)
            {
                mMovementState = MovementState.RUNNING;
                mAnimator.Play("NPC_Run");
                mAnimator.SetInteger("AnimationState", 1);
            }
        }
        // The down timer also runs while the enemy is grabbed, so Standup can begin during a grab
        // and keep restarting until Release.
        if (mIsRagdoll)
        {
            mDownTimer -= Time.deltaTime;
            if (mDownTimer <= 0 && !mStandupCoroutineIsRunning)
            {
                StartCoroutine(Standup());
            }
        }
    }
	void SetCollision(bool pValue)
	{
		body.detectCollisions = pValue;
	}
	public void Grab()
	{
        // Ragdolls the enemy, which counts a kill if it was upright, then turns off root
        // collisions and gravity while it is held.
        SetRagdoll(true);
        SetCollision(false);
        body.useGravity = false;
        mGrabbed = true;
    }
    public void Release()
    {
        // Restores root gravity and collisions but leaves the ragdoll on; standing up is left to
        // the down timer and Standup.
        mGrabbed = false;
        body.useGravity = true;
        SetCollision(true);
    }
	public void Die()
	{
		// Handles feedback and score only: two sounds, plus a KILL_COWORKER score when a
		// Scoreboard exists. The enemy is not removed here.
		mAudioSource.PlayOneShot(LevelManager.instance.GetComponent<SoundManager>().GetRandomSound("npc", false));
		mAudioSource.PlayOneShot(LevelManager.instance.GetComponent<SoundManager>().GetRandomSound("sfx_meat", false));

		Scoreboard scoreboard = FindObjectOfType<Scoreboard>();
		if(scoreboard)
		{
			scoreboard.AddScore(ScoreType.KILL_COWORKER);
		}
	}
	public void SetRagdoll(bool pValue)
	{
		// Captured first so that Die below fires only on a change from upright to ragdoll;
		// repeated SetRagdoll(true) calls score once.
		bool wasRagdoll = mIsRagdoll;
		mIsRagdoll = pValue;
		Rigidbody[] RigidbodyList = GetComponentsInChildren<Rigidbody>();
		// Ragdoll means the animator is off and limb bodies simulate and collide. Upright reverses
		// this, making the limbs kinematic so the animator moves them. The root body is skipped
		// here and set apart below.
		mAnimator.enabled = pValue == false;
		for (var i = 0; i < RigidbodyList.Length; i++)
		{
			if (RigidbodyList[i] == body)
			{
				continue;
			}
			RigidbodyList[i].detectCollisions = pValue;
			RigidbodyList[i].isKinematic = pValue == false;
		}
		// In ragdoll the root body stays dynamic but loses gravity, collisions, its collider and
		// AI, so the limbs carry the fall. Upright, it is kinematic and steered by the agent.
		body.useGravity = pValue == false;
		SetCollision(pValue == false);
		body.isKinematic = pValue == false;
		mAIController.Enable(pValue == false);
		if (pValue)
		{
			mDownTimer = 2.0f;
		}
		GetComponent<Collider>().enabled = pValue == false;
		if (pValue == true && !wasRagdoll)
		{
			// Every switch into ragdoll counts as a death, so grabbing or knocking down scores a
			// kill, once until the enemy stands up again.
			Die ();
		}
	}
    public override void SendFlying(Vector3 direction)
    {
        SetRagdoll(true);
        base.SendFlying (direction);
        body.useGravity = true;
        Rigidbody[] RigidbodyList = GetComponentsInChildren<Rigidbody>();
        for (var i = 0; i < RigidbodyList.Length; i++)
        {
            if (RigidbodyList[i] == body)
            {
                continue;
            }
            // Each limb gets the same launch as the root. For example, forceModifier 5 and
            // direction (3,0,4) give (3,0,4) plus (0,5,0), which is (3,5,4).
            Vector3 newDirection = direction.normalized * forceModifier;
            RigidbodyList[i].velocity = newDirection + new Vector3(0,forceModifier,0);
        }
    }
    public void PlayVoiceAtBase(string pName)
	{
		// Builds paths as Sound/voice/ + pName + voice letter + "0" + a digit from 0 to 8. It
		// tries up to 100 random digits until a clip loads; for example, voice 2 gives paths like
		// Sound/voice/<pName>c05.
		AudioSource source; 
		if (GetComponent<AudioSource>())
		{
			source = GetComponent<AudioSource>();
		}else 
		{
			gameObject.AddComponent<AudioSource>();
			source = GetComponent<AudioSource>();
		}
		string stringBase = "Sound/voice/" + pName + VoiceTypeToChar(mVoiceType);
		int randomNumber = Random.Range(0, 9);
		AudioClip audioClip = null;
		int timeoutCounter = 100;
		while (audioClip == null && timeoutCounter-- > 0)
		{
			randomNumber = Random.Range(0, 9);
			string path = stringBase + "0" + randomNumber;
			audioClip = Resources.Load(path) as AudioClip;
		}
		if(timeoutCounter <= 0)
		{
			print("TIMEOUT MET FOR " + stringBase + "0" + randomNumber);
		}
		if(audioClip)
		{
			source.clip = audioClip;
			source.Play();
		}
    }
	public override void Damage(Vector3 source, float damage)
	{
		mAudioSource.PlayOneShot(LevelManager.instance.GetComponent<SoundManager>().GetRandomSound("npc", true));
		mAudioSource.PlayOneShot(LevelManager.instance.GetComponent<SoundManager>().GetRandomSound("sfx_meat", true));

		Camera.main.GetComponent<CameraController>().camShake += .1f;

		
		// Values 501 to 999 out of 0 to 999 choose NPC_Hit, so each hit clip plays about half the
		// time.
		if (Random.Range(0,1000) > 500)
		{
			mAnimator.CrossFade("NPC_Hit",.25f);
		}else 
		{
			mAnimator.CrossFade("NPC_Hit_2",.25f);
		}
		// A hit during a leap stops the enemy: damage is tripled, mAlive is cleared so Update
		// ignores it from then on, and it goes ragdoll.
		if (mMovementState == MovementState.JUMPING)
		{
			mMovementState = MovementState.IDLE;
			damage = damage * 3;
			mAlive = false;
			SetRagdoll (true);
		}
		// An enemy clinging to the player still gets sound, shake and animation, but it builds no
		// damage total and so is never launched by hits.
		if (!mIsAttached)
		{
			base.Damage(source, damage);
		}
	}
    void OnCollisionEnter(Collision collision)
    {
        PhysicsDamageObject pdo = collision.collider.GetComponent<PhysicsDamageObject>();
        if (pdo)
        {
            Rigidbody objectBody = pdo.GetComponent<Rigidbody>();
            // Only props moving faster than 5 units per second hurt, and the damage equals their
            // speed.
            if (objectBody.velocity.magnitude > 5.0f)
            {
                // For example, a prop at velocity (8,0,0) deals 8 damage and, if that crosses the
                // threshold, launches the enemy along +x.
                Vector3 velocity = objectBody.velocity;
                // The source is put back along the prop's velocity, so a launch follows the prop.
                Damage(transform.position - velocity, objectBody.velocity.magnitude);
                // The blood effect spawns at the mean of all contact points.
                Vector3 averageContactPoint = new Vector3(0, 0, 0);
                for (int i = 0; i < collision.contacts.Length; i++)
                {
                    averageContactPoint += collision.contacts[i].point;
                }
                averageContactPoint /= collision.contacts.Length;
                GameObject prefab = Resources.Load("Prefabs/Fx/BloodSplatter") as GameObject;
                var bloodSplatter = Instantiate(prefab);
                bloodSplatter.transform.position = averageContactPoint;
            }
        }
    }
    public override void ForceFlying(Vector3 direction)
	{
		mGrabbed = false;
		SetRagdoll(true);
		SetCollision(true);
		body.useGravity = true;
		body.velocity = direction;
	}
    void SetAttached(bool pVal)
    {
        mIsAttached = pVal;
    }
}
