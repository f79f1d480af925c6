/*
 * After a random wait of zero to twelve seconds, checks each frame for a left click or the Attack
 * button, then loads the Level01 scene.
 */
using UnityEngine;
using System.Collections;

public class LoadingSystem : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
        StartCoroutine(ListenForKey());
    }
	
	IEnumerator ListenForKey()
	{
        yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 12f));

        bool isDone = false;

		while( !isDone)
		{
			if( Input.GetMouseButtonDown(0) || Input.GetButtonDown("Attack"))
			{
				isDone = true;
				UnityEngine.SceneManagement.SceneManager.LoadScene("Level01");
                

			}
			yield return null;
		}
	}
}
