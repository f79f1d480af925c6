/*
 * An expanding, fading blast that damages each PhysicsDamageObject entering its trigger by
 * mDamage, which also sets its final scale. Start calls Setup(10), whose coroutine grows the scale
 * from 0 to mDamage while lowering alpha, then destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShockblastFX : TriggerHandler
{
    float mDamage;
    IEnumerator DoShockBlast()
    {
        float fraction = 0;
        while(fraction < 1.0f)
        {
            Material material = GetComponentInChildren<MeshRenderer>().material;
            material.color = new Color(1, 1, 1, 1 - fraction);
            transform.localScale = new Vector3(fraction, fraction, fraction) * mDamage;
            // The fraction gains 1.5 per second, so the blast lasts about two-thirds of a second.
            fraction += Time.deltaTime * 1.5f;
            yield return new WaitForFixedUpdate();
        }
        Destroy(gameObject);
        yield return null;
    }
    public void Setup(float pSize)
    {
        mDamage = pSize;
        StartCoroutine(DoShockBlast());
    }
	public override void Start ()
	{
        base.Start();
        transform.localScale = new Vector3(0, 0, 0);
        Setup(10);
    }
	public override void OnEnterTrigger(Collider pCollider)
	{
		PhysicsDamageObject physicsDamageObject = pCollider.GetComponent<PhysicsDamageObject>();
		if (physicsDamageObject)
        {
			// The blast's centre is the source, so the launch is away from the blast.
			physicsDamageObject.Damage(transform.position, mDamage);
        }
	}
}
