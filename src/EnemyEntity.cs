/*
 * Enemy base type; Kill removes it through LevelManager.RemoveEnemy.
 */
using UnityEngine;

public class EnemyEntity : PhysicsDamageObject
{
	public void Kill()
	{
		LevelManager.instance.RemoveEnemy(this);
	}
}
