/*
 * Counts mTimeOut down by frame time and loads the scene named LevelName once it drops below zero.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelOnTimeout : MonoBehaviour {

	public float mTimeOut = 10;

	public string LevelName = string.Empty;

	void Update () 
	{
		mTimeOut -= Time.deltaTime;
		if( mTimeOut < 0)
		{
			SceneManager.LoadScene(LevelName);

		}
	}
}
