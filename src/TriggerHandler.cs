/*
 * Tracks which colliders overlap this object's box by testing world bounds against every collider
 * in the scene on each Update, and calls OnEnterTrigger and OnExitTrigger for changes. Subclasses
 * override those hooks; the list only refreshes when base.Update runs, as PlayerCombat and
 * NextLevelOnPlayerEnter make it do.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
 
public class TriggerHandler : MonoBehaviour 
{
	public BoxCollider mBoxCollider;

	List<Collider> mAllInsideCollisions = new List<Collider>();

	public virtual void Start()
	{
		if( !mBoxCollider )
		{
			mBoxCollider = GetComponent<BoxCollider>();
		}
		if( !mBoxCollider )
		{
			Debug.LogError("No boxcollider attached to " + this.name );
		}
	}

    /// <summary>
    /// Matches by the type's name through GetComponent(string); the result is a new list built from
    /// the last update.
    /// </summary>
    public virtual List<Collider> ListIntersectedObjectsOfType(Type pType)
    {
        List<Collider> returnCollider = new List<Collider>();
        string sType = pType.ToString();
        
        for (int i = 0; i < mAllInsideCollisions.Count; i++)
        {
            if (mAllInsideCollisions[i].GetComponent(sType))
            {
                returnCollider.Add(mAllInsideCollisions[i]);
            }
        }
        return returnCollider;
    }

	public virtual bool IsIntersecting(Collider pCollider)
	{
		return mAllInsideCollisions.Contains(pCollider);
	}

	public virtual void OnExitTrigger(Collider pCollider)
	{
	}
	public virtual void OnEnterTrigger(Collider pCollider)
	{
	}
	/// <summary>
	/// Bounds are axis-aligned boxes, so two colliders count as overlapping whenever their boxes
	/// touch, whatever their real shapes. Enter fires for colliders new this update and exit for
	/// those gone; then the list is replaced.
	/// </summary>
	private void UpdateCollisionList()
	{
		Collider[] list = FindObjectsOfType<Collider>();
		List<Collider> newColliders = new List<Collider>();
		for( int i = 0; i < list.Length; i++)
		{
			if( list[i] == mBoxCollider)
			{
				continue;
			}
			if( mBoxCollider.bounds.Intersects(list[i].bounds))
			{
				newColliders.Add(list[i]);
				if( !mAllInsideCollisions.Contains(list[i]))
				{
					OnEnterTrigger(list[i]);
				}
			}
		}
		for( int i = 0; i < mAllInsideCollisions.Count; i++)
		{
			if( !newColliders.Contains(mAllInsideCollisions[i]) )
			{
				OnExitTrigger(mAllInsideCollisions[i]);
			}
		}
		mAllInsideCollisions = newColliders;
	}

	public virtual void Update()
	{
		UpdateCollisionList();
	}
}
