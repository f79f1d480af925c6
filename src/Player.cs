/*
 * Player root that owns a set of fixed joints other bodies can attach to, and dies once more than
 * four are attached. Start fills in missing Movement and PlayerCombat references, puts the whole
 * hierarchy on the Player layer, reparents the upper body under the hip joint and sets both
 * animators to idle. Dying plays a random grunt, zeroes each active PersistentScoreHolder score
 * and, after the clip plus one second, loads the Loading scene.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour 
{
	public Movement mMovement;
	public PlayerCombat mPlayerCombat;

	public enum PlayerState
	{
		IDLE,
		RUNNING,
		PUNCHINGLEFT,
		PUNCHINGRIGHT,
		PUNCHINGFLIP,
		GRAB,
		THROW
	}

	public Animator mLowerbodyAnimator;
	public GameObject mUpperbodyGameObject;
	public GameObject mHipJointGameObject;
	private Animator mAnimator;

	public FixedJoint[] mJointList;

	public AudioSource mAudioSource;

	private bool mAlive = true;

	/// <summary>
	/// Frees every joint slot; PlayerCombat calls this before a rage shock blast.
	/// </summary>
	public void ReleaseAllAttachedBodies()
	{
		for( int i = 0; i < mJointList.Length; i++)
		{
			mJointList[i].connectedBody = null;
		}
	}

	public int NumAttachedBodies()
	{
		int iCount = 0;
		for( int i = 0; i < mJointList.Length; i++)
		{
			if( mJointList[i].connectedBody != null )
			{
				iCount++;
			}
		}
		return iCount;
	}

	/// <summary>
	/// Returns the first free joint in array order, not a random one, or null when every joint is
	/// occupied.
	/// </summary>
	public FixedJoint GetRandomAttachableJoint()
	{
		for( int i = 0; i < mJointList.Length; i++)
		{
			if( mJointList[i].connectedBody == null )
			{
				return mJointList[i];
			}
		}
		return null;

	}

	public Animator GetLowerbodyAnimator()
	{
		if( !mLowerbodyAnimator )
		{
			Debug.LogError("GetLowerAnimator called but no mLowerbody attached!!");
		}
		return mLowerbodyAnimator;
	}

	/// <summary>
	/// Both animators go back to PlayerState.IDLE.
	/// </summary>
	private void Reset()
	{
		mMovement.Reset();
		mPlayerCombat.Reset();

		mAnimator.SetInteger("AnimationState", (int)PlayerState.IDLE);
		mLowerbodyAnimator.SetInteger("AnimationState", (int)PlayerState.IDLE);
	}

	/// <summary>
	/// Sets the named layer on the object and all its descendants; PlayerCombat also uses it to
	/// mark a thrown object as DamageableProp.
	/// </summary>
	public static void SetLayerRecursive(GameObject pGameObject, string pLayer)
	{
		Transform[] transforms = pGameObject.GetComponentsInChildren<Transform>();

        for (int i = 0; i < transforms.Length; i++)
        {
            GameObject go = transforms[i].gameObject;
            go.layer = LayerMask.NameToLayer(pLayer);
        }
		pGameObject.layer = LayerMask.NameToLayer(pLayer);
	}

	// Use this for initialization
	void Start () 
    {
		SetLayerRecursive(this.gameObject, "Player");
		if( !mMovement )
		{
			mMovement = GetComponent<Movement>();
			if( !mMovement )
			{
				Debug.LogError("No movement attached to " + this.name );
			}
		}
		if( !mPlayerCombat )
		{
			mPlayerCombat = GetComponent<PlayerCombat>();
			if( !mPlayerCombat )
			{
				Debug.LogError("No PlayerCombat attached to " + this.name );
			}
		}
		if( !mLowerbodyAnimator)
		{
				Debug.LogError("No Lowerbody animator attached to " + this.name );
		}
		mAnimator = GetComponent<Animator>();
		// From here on the upper body follows the hip joint's transform.
		mUpperbodyGameObject.transform.parent = mHipJointGameObject.transform;
		Reset();
		if( !GetComponent<AudioSource>() )
		{
			mAudioSource = this.gameObject.AddComponent<AudioSource>();
		}else{
			mAudioSource = GetComponent<AudioSource>();
		}
	}

	IEnumerator DieCoroutine()
	{
		AudioSource snd;
		if (GetComponent<AudioSource>())
		{
			snd = GetComponent<AudioSource>();
		}
		else
		{
			gameObject.AddComponent<AudioSource>();
			snd = GetComponent<AudioSource>();
        }

		// The int Range excludes its upper bound, so the suffix is 1 to 4.
		string sRnd = "Sound/voice/playerGruntDeath0" + Random.Range(1, 5).ToString();
		AudioClip ac = Resources.Load(sRnd) as AudioClip;
		if (!ac)
            {
            print("Could not load: "+sRnd);
            }
		snd.clip = ac;
		snd.Play();

		yield return new WaitForSeconds(ac.length + 1);
		UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");

		yield return null;
	}
    public void Die()
	{
        // Cleared first so that Update stops checking attachments and does not call Die again.
        mAlive = false;
		StartCoroutine(DieCoroutine());
		PersistentScoreHolder[] holders = FindObjectsOfType<PersistentScoreHolder>();
		for (int i = 0; i < holders.Length; i++)
		{
			holders[i].currentScore = 0;
		}
		
	}

	// Update is called once per frame
	void Update () 
    {
		if( !mAlive)
		{
			return;
		}
		// Five or more attached bodies kill the player.
		if( NumAttachedBodies() > 4)
		{
			Die();
		}
		    
	}
}
