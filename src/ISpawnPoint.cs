/*
 * Contract for spawn points that produce an EnemyEntity from a given prefab.
 */
using UnityEngine;

public interface ISpawnPoint{
	EnemyEntity Spawn(GameObject prefab);

}
