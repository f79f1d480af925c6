/*
 * Holds a score on an object kept alive across scene loads.
 */
using UnityEngine;

public class PersistentScoreHolder : MonoBehaviour 
{
	public int currentScore;

	void Start () 
	{
		DontDestroyOnLoad(this);
	}

	void OnLevelWasLoaded(int level) 
	{
	}
}
