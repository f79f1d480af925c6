/*
 * Steers a NavMeshAgent toward a target chosen by one of three modes fixed at random in Awake.
 * Update refreshes the target according to the mode and passes it to SetTarget every frame.
 * SetTarget only moves an active, enabled agent along a complete path, so Enable(false) freezes
 * steering without losing the target.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent (typeof (NavMeshAgent))]
public class AIController : MonoBehaviour {
	public enum AIMode
    {
        PASSIVE=0,
        AGGRESSIVE,
        FLEEING
    }
    NavMeshAgent navAgent;
    NavMeshPath navPath;
	public Vector3 target = new Vector3(0,0,0);
	public AIMode mState;
    private Animation mAnimation;
	private void RandomizeTarget()
	{
		// Uses a random flee spot from the scene's LevelManager if it has any; otherwise it picks
		// a point within 100 units on x and z at the current height.
		LevelManager levelManager = FindObjectOfType<LevelManager>();
		if (levelManager && levelManager.enemyFleeSpots.Length > 0)
		{
			target = levelManager.enemyFleeSpots[Random.Range(0, levelManager.enemyFleeSpots.Length)].transform.position;
		}else 
		{
			target = new Vector3(Random.Range(transform.position.x - 100.0f, transform.position.x + 100.0f),
	                            transform.position.y,
	                            Random.Range(transform.position.z - 100.0f, transform.position.z + 100.0f));
		}
		
	}
	// Use this for initialization
	void Awake () {
        navAgent = GetComponent<NavMeshAgent>();
        navPath = new NavMeshPath();
        SetTarget(transform.position);
		
		// Integer Random.Range excludes its maximum, so with three modes this yields 0, 1 or 2.
		mState = (AIMode)Random.Range(0, System.Enum.GetValues(typeof(AIMode)).Length);
        mAnimation = GetComponent<Animation>();
		RandomizeTarget();
		switch(mState)
		{
            case AIMode.AGGRESSIVE:
                navAgent.speed = 1.0f;
                break;
		}
    }
	
	// Update is called once per frame
	void Update ()
	{
		// Passive keeps its first target, aggressive follows the player, and fleeing picks a new
		// target once it is within 2 units of the current one.
		switch (mState)
		{
            case AIMode.AGGRESSIVE:
                {
                    Player player = LevelManager.GetPlayer();
                    if (player != null)
                    {
                        target = player.transform.position;
                    }
                }
                break;
            case AIMode.FLEEING:
                if (Vector3.Distance(transform.position, target) < 2.0f)
                {
                    RandomizeTarget();
                }
                break;
		}
        SetTarget(target);
    }

    public void Enable(bool pValue)
    {
        navAgent.enabled = pValue;
    }
    public void SetTarget(Vector3 target)
    {
        if (navAgent.isActiveAndEnabled)
        {
            navAgent.CalculatePath(target, navPath);
            // An unreachable target only logs a warning and leaves the previous destination in
            // place.
            if (!CanReachTarget())
            {
                Debug.LogWarning("Actor " + gameObject.name + " can't reach target.");
            } else { 
                navAgent.SetDestination(target);
            }
        }
    }

    bool CanReachTarget ()
    {
        return navPath.status == NavMeshPathStatus.PathComplete;
    }
}
