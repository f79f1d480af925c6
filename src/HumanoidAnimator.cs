/*
 * Falls back to this object's Animator when none is assigned, and logs an error if none exists.
 */
using UnityEngine;

public class HumanoidAnimator : MonoBehaviour
{
	public Animator mAnimator = null;
	void Start()
	{
		if (!mAnimator)
		{
			mAnimator = GetComponent<Animator>();
		}
		if (!mAnimator)
		{
			Debug.LogError("No animator attached to " + name);
		}
	}
	void Update () 
	{
	}
}
