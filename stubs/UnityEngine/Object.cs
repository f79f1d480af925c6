// Stand-in for the Unity engine (not Unity's code): objects, GameObjects, components, transforms,
// messages and coroutines, written from the calls in src/ so that the game's scripts run in a console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	/// <summary>Unity's null rules: a destroyed object equals null and is false.</summary>
	public class Object
	{
		internal bool mDestroyed;
		string mName = "";
		public string name { get => this is Component c ? ((Object)c.gameObject).mName : mName; set { if (this is Component c) ((Object)c.gameObject).mName = value; else mName = value; } }

		public static bool operator ==(Object a, Object b) => (a is null || a.mDestroyed) ? (b is null || b.mDestroyed) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o.mDestroyed;
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>At the end of the frame, or after the delay; a GameObject takes its children and components along.</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj) Engine.sDestroys.Add((obj, Engine.sTime + t));
		}
		/// <summary>
		/// In this stub, only a GameObject can be cloned and a component throws an
		/// InvalidCastException here. Unity clones a component's whole GameObject and returns the
		/// matching component of the copy.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object => (T)(Object)Engine.Clone((GameObject)(Object)original);
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			if (go) go.transform.root.gameObject.mKept = true;
		}
		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		/// <summary>Live, active objects of the current scene and the kept ones, oldest first.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			if (typeof(T) == typeof(GameObject)) return Engine.sObjects.Where(g => g.InScene).Cast<T>().ToArray();
			return Engine.sComponents.Where(c => c is T && c.InScene).Cast<T>().ToArray();
		}
	}

	public class GameObject : Object
	{
		internal bool mKept, mAsset, mActive = true;
		internal List<Component> mComponents = new List<Component>();
		public Transform transform { get; private set; }
		public int layer;
		public string tag = "Untagged";

		/// <summary>A RectTransform among the types takes the Transform's place, as in Unity.</summary>
		public GameObject(string name = "New Game Object", params Type[] components)
		{
			this.name = name;
			Engine.sObjects.Add(this);
			AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
			foreach (Type t in components.Where(t => t != typeof(RectTransform))) AddComponent(t);
		}
		public bool activeSelf => mActive;
		public bool activeInHierarchy => mActive && !mDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal bool IsAsset => transform.root.gameObject.mAsset;
		internal bool InScene => activeInHierarchy && !IsAsset;
		public void SetActive(bool value)
		{
			mActive = value;
			if (value) Engine.AwakePending();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		/// <summary>Awake at once when the object is active in the scene; a scene that is being built wakes its objects when it is done.</summary>
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			mComponents.Add(c);
			Engine.sComponents.Add(c);
			if (transform == null) transform = (Transform)c;
			if (Engine.sBuilding == 0) Engine.AwakePending();
			return c;
		}
		public T GetComponent<T>() => mComponents.OfType<T>().FirstOrDefault();
		/// <summary>The first component of that type name, or of a type that derives from it.</summary>
		public Component GetComponent(string type)
		{
			return mComponents.FirstOrDefault(c =>
			{
				for (Type t = c.GetType(); t != null; t = t.BaseType) if (t.Name == type || t.FullName == type) return true;
				return false;
			});
		}
		/// <summary>This object and its active children, depth first.</summary>
		public T[] GetComponentsInChildren<T>()
		{
			var list = new List<T>();
			Collect(list);
			return list.ToArray();
		}
		void Collect<T>(List<T> list)
		{
			list.AddRange(mComponents.OfType<T>());
			foreach (Transform child in transform.mChildren) if (child.gameObject.activeInHierarchy) child.gameObject.Collect(list);
		}
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		/// <summary>
		/// This stub matches the name alone, so a path with slashes never matches. Unity's
		/// GameObject.Find also accepts a slash-separated path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Engine.sObjects.FirstOrDefault(g => g.InScene && g.name == name);
	}

	public class Component : Object
	{
		internal bool mAwoken, mStarted;
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		internal bool InScene => !mDestroyed && gameObject.InScene;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(string type) => gameObject.GetComponent(type);
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		public bool isActiveAndEnabled => enabled && InScene;
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) => Debug.Log(message);
		/// <summary>Runs to its first yield at once; it dies with its component.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { mOwner = this, mRoutine = routine };
			Engine.sCoroutines.Add(co);
			co.Resume();
			return co;
		}
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, 0);
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine co in Engine.sCoroutines.Where(c => c.mOwner == (object)this)) co.mDone = true;
		}
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}
	public class WaitForFixedUpdate : YieldInstruction { }
	public class WaitForEndOfFrame : YieldInstruction { }

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal IEnumerator mRoutine;
		internal bool mDone;
		internal object mWait;
		internal int mFrame, mPhase;
		internal double mResumeAt;

		internal void Resume()
		{
			try
			{
				if (!mRoutine.MoveNext()) { mDone = true; return; }
			}
			catch (Exception e) { mDone = true; Debug.LogException(e); return; }
			mWait = mRoutine.Current;
			mFrame = Engine.sFrame;
			mPhase = Engine.sPhase;
			if (mWait is WaitForSeconds w) mResumeAt = Engine.sTime + w.mSeconds;
		}
	}

	public class Transform : Component
	{
		internal Transform mParent;
		internal List<Transform> mChildren = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform root => mParent == null ? this : mParent.root;
		public Vector3 lossyScale => mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale);
		public Vector3 position
		{
			get => mParent == null ? localPosition : mParent.TransformPoint(localPosition);
			set => localPosition = mParent == null ? value : Divide(mParent.rotation.Inverse() * (value - mParent.position), mParent.lossyScale);
		}
		public Quaternion rotation
		{
			get => mParent == null ? localRotation : mParent.rotation * localRotation;
			set => localRotation = mParent == null ? value : mParent.rotation.Inverse() * value;
		}
		public Vector3 forward => rotation * Vector3.forward;
		public Transform parent { get => mParent; set => SetParent(value); }
		public int childCount => mChildren.Count;
		public Transform GetChild(int index) => mChildren[index];
		public Vector3 TransformPoint(Vector3 local) => position + rotation * Vector3.Scale(lossyScale, local);

		/// <summary>Keeps the world position, rotation and scale.</summary>
		public void SetParent(Transform newParent)
		{
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			mParent?.mChildren.Remove(this);
			mParent = newParent;
			newParent?.mChildren.Add(this);
			position = p;
			rotation = r;
			localScale = newParent == null ? s : Divide(s, newParent.lossyScale);
		}
		static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
	}

	/// <summary>A UI transform; its position is in screen pixels and the anchored position is the local one.</summary>
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
	}
}
