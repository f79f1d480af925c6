/*
 * Instantiates the prefab at this door's position and rotation and returns its EnemyEntity
 * component.
 */
using UnityEngine;

public class SpawnPointDoor : MonoBehaviour, ISpawnPoint {

	public EnemyEntity Spawn(GameObject prefab)
	{
		GameObject enemy = Instantiate(prefab);
		enemy.transform.position = transform.position;
        enemy.transform.rotation = transform.rotation;
		return enemy.GetComponent<EnemyEntity>();
	}
}
