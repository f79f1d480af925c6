using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour {



	[HideInInspector]
	public static LevelManager instance;



	[Header ("Enemies")]
	/// The prefab for the enemy. Must include an EnemyEntity somewhere within it's hierarchy.
	public GameObject enemyPrefab;

	/// The spawn nodes for enemies. Must have a SpawnNode component on it. The GameObject can child off of this object.
	public GameObject[] spawnNodeObjects;
	/// All of the available flee spots for the enemies to run to if attacked. DEPRECATED
	public GameObject[] enemyFleeSpots;

	private int spawnedEnemies;
	/// A list of spawn nodes derived from the spawnNodeObjects in the Awake() method.
	private List<ISpawnPoint> spawnNodes = new List<ISpawnPoint>();

	private int currentTime;

	public int maxLevelEnemies = 25;
	public int maxOnScreenEnemies = 10;
	public int minOnScreenEnemies = 3;

	public float enemyCheckTime = 5;
	private List<EnemyEntity> aliveEnemies = new List<EnemyEntity>();

	[Header ("Timer")]
	public int timeLimit = 120;

	/// <summary>
	/// Cached after the first search; a Player created later is not found until the cache is null
	/// again.
	/// </summary>
	private static Player mPlayer = null;
	public static Player GetPlayer()
	{
		if( mPlayer == null)
		{
			mPlayer = GameObject.FindObjectOfType<Player>();
		}
		return mPlayer;
	}

	/// Create the instance, find the SpawnNodes.
	void Awake()
	{
		// Set in Awake so other scripts can use instance in their Start.
		instance = this;
        foreach(GameObject spawnNodeObject in spawnNodeObjects)
        {
            
            var spawnNode = spawnNodeObject.GetComponent<ISpawnPoint>();
            if (spawnNode == null)
                Debug.LogWarning("No spawn node object found!");
            else
                spawnNodes.Add(spawnNode);
        }
	}

	// Use this for initialization
	void Start () {
		StartCoroutine(EnemySpawnRoutine());
		StartCoroutine(CountdownRoutine());
	}

	/// Spawn an enemy at one of the spawn nodes.
	void SpawnEnemy()
	{
        // Needs at least one valid spawn node, or indexing the empty list throws.
        var spawnNode = spawnNodes[Random.Range(0, spawnNodes.Count)];
        aliveEnemies.Add(spawnNode.Spawn(enemyPrefab));
        spawnedEnemies++;
    }

	/// Used from enemies that die - removes them from the list so that the level manager knows when the time has run out and all enemies have died.
	public void RemoveEnemy(EnemyEntity ent)
	{
		if(aliveEnemies.Contains(ent))
			aliveEnemies.Remove(ent);
    }

	/// When the time has run out, end the level. Currently, the game never really ends.
	public void FinishGame()
	{
	}

	/// The enemy spawn routine. Spawns enemies until a limit, which is performed every X seconds.
	public IEnumerator EnemySpawnRoutine()
	{
		while(true)
		{
			var breakLoop = false; // if we have reached maximum spawned enemies, break out of the while loop
			// The int Random.Range excludes the maximum, so the extra count is below the remaining
			// room.
			var randomExtraEnemies = Random.Range(0, maxOnScreenEnemies - aliveEnemies.Count); // pick a random number between 0 and the difference between what's on screen now and the maximum. Used to spread more enemies unevenly.
			// Spawns straight to the target in one step; spawning stops for good once
			// maxLevelEnemies have spawned.
			while(aliveEnemies.Count < minOnScreenEnemies + randomExtraEnemies)
			{
				SpawnEnemy(); // Spawn the enemy
				if(spawnedEnemies >= maxLevelEnemies) // break if reached
				{
					breakLoop = true;
					break;
				}
			}
			if(breakLoop)
				break;
			yield return new WaitForSeconds(enemyCheckTime); // stall for X seconds before looping again
		}
        yield return null;
	}

	/// Counts the level time up once per second and finishes the game when the time limit is reached.
	public IEnumerator CountdownRoutine()
	{
		while(true)
		{
			// The counter rises before the check, so with 120 the game finishes after 119 waits.
			currentTime++;
			if(currentTime >= timeLimit)
				break;
			yield return new WaitForSeconds(1);
		}
		FinishGame();
	}
    
}
