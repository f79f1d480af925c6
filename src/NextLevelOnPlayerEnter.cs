/*
 * Moves to the next scene in build order when a collider with a Player enters the inherited box
 * trigger, or while F7 is held.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NextLevelOnPlayerEnter : TriggerHandler 
{
	public void LoadNextLevel()
	{
		int sceneID = SceneManager.GetActiveScene().buildIndex;
		sceneID += 1;
        // From build index 4, index 5 loads; from 5, index 6 fails this test and Level01 loads.
        if (sceneID < 6)
        {
            SceneManager.LoadScene(sceneID);
        }
        else
        {
			SceneManager.LoadScene("Level01");
		}
    }
	public override void Update()
	{
		base.Update();
		if(Input.GetKey(KeyCode.F7)) // DEBUG
		{
			LoadNextLevel();
		}
	}

	public override void OnEnterTrigger(Collider pCollider)
	{
		if( pCollider.GetComponent<Player>() )
		{
			LoadNextLevel();
		}
	}
}
