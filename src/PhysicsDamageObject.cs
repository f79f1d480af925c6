/*
 * Gives a Rigidbody prop a damage total over a sliding time window. When the hits still inside
 * damageThresholdTime reach damageThreshold, the object is launched away from the source and the
 * total resets. Every hit also shakes the camera and flashes the materials toward hitTint before
 * they fade back. Awake caches the rigidbody and the renderers' materials with their colours and
 * puts the object on the DamageableProp layer. ReturnToNormalLayerWhenStill moves it to Default
 * once it has slowed down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Rigidbody))]
public class PhysicsDamageObject : MonoBehaviour
{
    [Header ("Throwable")]
    public bool throwable = true;
    public Rigidbody throwingBody = null;
    public Vector3 throwingRotationOffset = new Vector3(0, 0, 0);
    [Header ("Damage")]
    public float damageThresholdTime = 4.0f;
    public float damageThreshold = 10f;
    public float forceModifier = 5.0f;

    protected Rigidbody body;
    /// <summary>
    /// Maps hit time to damage. Hits at the same Time.time, such as several in one frame, share an
    /// entry.
    /// </summary>
    Dictionary<float, float> damageDictionary = new Dictionary<float, float>();

    [Header ("Feedback")]
    public Color hitTint = Color.red;
    public float hitTintSpeed = 0.1f;

    List<Material> assignedMaterials = new List<Material>();
    List<Color> defaultEmissions = new List<Color>();
    List<Color> defaultColors = new List<Color>();
    public virtual void Awake()
	{
        body = GetComponent<Rigidbody>();
        SkinnedMeshRenderer[] skinnedMeshRenderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < skinnedMeshRenderers.Length; i++)
        {
            // Reading .material gives each renderer its own material instance, so the tint affects
            // only this object. defaultColors stays index-aligned with assignedMaterials because
            // each material adds one entry to both.
            if (skinnedMeshRenderers[i].material != null)
            {
                assignedMaterials.Add(skinnedMeshRenderers[i].material);
                if (skinnedMeshRenderers[i].material.HasProperty("_EmissionColor"))
                {
                    defaultEmissions.Add(skinnedMeshRenderers[i].material.GetColor("_EmissionColor"));
                }
                defaultColors.Add(skinnedMeshRenderers[i].material.GetColor("_Color"));
            }
        }
        MeshRenderer[] meshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < meshRenderers.Length; i++)
        {
            if (meshRenderers[i].material != null)
            {
                assignedMaterials.Add(meshRenderers[i].material);
                if (meshRenderers[i].material.HasProperty("_EmissionColor"))
                {
                    defaultEmissions.Add(meshRenderers[i].material.GetColor("_EmissionColor"));
                }
                defaultColors.Add(meshRenderers[i].material.GetColor("_Color"));
            }
        }

		gameObject.layer = LayerMask.NameToLayer("DamageableProp");
    }
    public virtual void Damage(Vector3 source, float damage)
	{
		GameObject.Find ("Camera").GetComponent<CameraController>().camShake += .1f;
        // Expired hits are dropped first. StopAllCoroutines then ends any running flash so the new
        // one starts from full tint; it also ends a pending layer-return wait on this component.
        CleanDamageTimer();
        StopAllCoroutines();
        StartCoroutine(HitColorFeedback());
        float previousDamage;
        if (damageDictionary.TryGetValue(Time.time, out previousDamage))
        {
            damageDictionary[Time.time] = previousDamage + damage;
        }
        else
        {
            damageDictionary.Add(Time.time, damage);
        }
        // With the defaults of 10 and 4 s, hits of 6 at t=1 and 5 at t=3 sum to 11 and launch.
        // Hits of 6 at t=1 and 5 at t=6 leave only 5.
        float damageSum = 0.0f;
        foreach (float damageAmount in damageDictionary.Values)
        {
            damageSum += damageAmount;
        }
        if (damageSum >= damageThreshold)
        {
            // The direction runs from the source to the object, so a source at the object's own
            // position gives a zero vector and a straight-up launch in SendFlying.
            SendFlying(gameObject.transform.position - source);
            damageDictionary.Clear();
        }
    }
    void CleanDamageTimer()
    {
        List<float> toDelete = new List<float>();
        foreach (KeyValuePair<float, float> pair in damageDictionary)
        {
            // An entry exactly damageThresholdTime old counts as expired.
            if (pair.Key <= Time.time - damageThresholdTime)
            {
                toDelete.Add(pair.Key);
            }
        }
        foreach (float key in toDelete)
        {
            damageDictionary.Remove(key);
        }
    }
    public virtual void ForceFlying(Vector3 direction)
    {
        body.isKinematic = false;
        body.velocity = direction;
    }
    IEnumerator ReturnToNormalLayerWhenStillCoroutine()
    {
        // Checks once per physics step until the speed is 1 or less.
        while(body.velocity.magnitude > 1.0f)
        {
            yield return new WaitForFixedUpdate();
        }
        gameObject.layer = LayerMask.NameToLayer("Default");
    }
    public void ReturnToNormalLayerWhenStill()
    {
        StartCoroutine(ReturnToNormalLayerWhenStillCoroutine());
    }
	public virtual void SendFlying(Vector3 direction)
    {
        // Replaces the velocity with forceModifier along the direction plus forceModifier upward.
        // For example, 5 and direction (0,0,2) give (0,5,5).
        Vector3 newDirection = direction.normalized * forceModifier;
        if (body)
        {
            body.velocity = newDirection + new Vector3(0, forceModifier, 0);
            GameObject.Find("Camera").GetComponent<CameraController>().camShake += .15f;
        }
    }
    IEnumerator HitColorFeedback()
    {
        int Count = assignedMaterials.Count;
        for (int i = 0; i < Count; i++)
        {
            assignedMaterials[i].SetColor("_Color", hitTint);
        }
        // Fades from hitTint back to each default colour, lowering the blend by hitTintSpeed per
        // physics step; the default of 0.1 takes about ten steps.
        float lerpValue = 1.0f;
        while (lerpValue > 0.0f)
        {
            for (int i = 0; i < Count; i++)
            {
                assignedMaterials[i].SetColor("_Color", Color.Lerp(defaultColors[i], hitTint, Mathf.Clamp(lerpValue, 0.0f, 1.0f)));
            }
            lerpValue -= hitTintSpeed;
            yield return new WaitForFixedUpdate();
        }
        yield return null;
    }
}
