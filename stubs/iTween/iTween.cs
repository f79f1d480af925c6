// Stand-in for the iTween tweening asset (not its code), built into the game: RotateTo tweens the
// target's z rotation, ScaleTo its x and y scale, from where they are to the given values over
// "time" with the given ease, ping-ponging. A repeated call while that tween runs leaves it running.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum LoopType { none, loop, pingPong }
	public enum EaseType { linear, easeInSine, easeInOutExpo }

	public string mKind;
	public Vector3 mFrom, mTo;
	public float mTime = 1f;
	public EaseType mEase;
	public LoopType mLoop;
	float mElapsed;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		if (target) Begin(target, "rotate", target.transform.rotation.eulerAngles, args);
	}
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		if (target) Begin(target, "scale", target.transform.localScale, args);
	}

	static void Begin(GameObject target, string kind, Vector3 from, Hashtable args)
	{
		foreach (iTween running in target.GetComponentsInChildren<iTween>())
			if (running.gameObject == target && running.mKind == kind) return;
		float Get(string key, float otherwise) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise;
		iTween tween = target.AddComponent<iTween>();
		tween.mKind = kind;
		tween.mFrom = from;
		tween.mTo = kind == "rotate" ? new Vector3(from.x, from.y, Get("z", from.z)) : new Vector3(Get("x", from.x), Get("y", from.y), from.z);
		tween.mTime = Get("time", 1f);
		tween.mEase = args["easetype"] is EaseType ease ? ease : EaseType.linear;
		tween.mLoop = args["looptype"] is LoopType loop ? loop : LoopType.none;
	}

	void Update()
	{
		mElapsed += Time.deltaTime;
		float t = mElapsed / mTime;
		if (mLoop == LoopType.none && t >= 1) Destroy(this);
		t = mLoop == LoopType.pingPong ? 1 - Math.Abs(t % 2 - 1) : mLoop == LoopType.loop ? t % 1 : Math.Min(t, 1);
		Vector3 value = Vector3.Lerp(mFrom, mTo, Ease(t));
		if (mKind == "rotate") transform.rotation = Quaternion.Euler(value);
		else transform.localScale = value;
	}

	float Ease(float t)
	{
		switch (mEase)
		{
			case EaseType.easeInSine: return 1 - MathF.Cos(t * MathF.PI / 2);
			case EaseType.easeInOutExpo:
				if (t <= 0 || t >= 1) return t;
				return t < 0.5f ? MathF.Pow(2, 20 * t - 10) / 2 : (2 - MathF.Pow(2, -20 * t + 10)) / 2;
			default: return t;
		}
	}
}
