// Stand-in for the Unity engine (not Unity's code): the frame loop, scenes, time, input, logging,
// layers and resources. Engine, SceneManager.AddToBuild, Input's setters, Resources.Register and
// Microphone.Plug are the host's part, for the start and the tests to drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> sObjects = new List<GameObject>();
		internal static List<Component> sComponents = new List<Component>();
		internal static List<Coroutine> sCoroutines = new List<Coroutine>();
		internal static List<(Object obj, double at)> sDestroys = new List<(Object, double)>();
		internal static List<(string name, Action build)> sBuildList = new List<(string, Action)>();
		internal static int sFrame, sPhase, sBuilding, sActiveScene = -1, sPendingScene = -1;
		internal static double sTime;
		static Dictionary<(Type, string, int), MethodInfo> sMethods = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>Forgets every object, scene, input, resource and microphone: a fresh engine.</summary>
		public static void Reset()
		{
			foreach (Object o in sObjects.Concat<Object>(sComponents)) o.mDestroyed = true;
			sObjects.Clear(); sComponents.Clear(); sCoroutines.Clear(); sDestroys.Clear(); sBuildList.Clear();
			Physics.sPairs.Clear(); Resources.sAssets.Clear(); Microphone.sDevices.Clear(); Input.Clear();
			sFrame = sPhase = sBuilding = 0; sTime = 0; sActiveScene = sPendingScene = -1;
			Random.InitState(0);
		}

		public static void Run(float seconds)
		{
			for (int i = 0, n = (int)Math.Round(seconds * 60); i < n; i++) Frame();
		}

		/// <summary>One frame: scene load, Start, physics, Update, coroutines, destroys, then time advances.</summary>
		public static void Frame()
		{
			Input.BeginFrame();
			if (sPendingScene >= 0) Load();
			sPhase++;
			// Each is checked as it comes up: an earlier Start may have started, destroyed or deactivated it.
			foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => b.enabled && b.mAwoken && !b.mStarted && b.InScene))
			{
				b.mStarted = true;
				Send(b, "Start");
			}
			sPhase++;
			Physics.Step();
			Resume(co => co.mWait is WaitForFixedUpdate);
			sPhase++;
			foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => b.mStarted && b.isActiveAndEnabled)) Send(b, "Update");
			foreach (Animator a in Live<Animator>()) if (a.isActiveAndEnabled) a.Step(Time.deltaTime);
			sPhase++;
			Resume(co => co.mFrame < sFrame && (co.mWait is WaitForSeconds ? sTime >= co.mResumeAt - 1e-6 : !(co.mWait is YieldInstruction)));
			sPhase++;
			Resume(co => co.mWait is WaitForEndOfFrame);
			foreach (var d in sDestroys.Where(d => d.at <= sTime + 1e-6).ToList())
			{
				sDestroys.Remove(d);
				DestroyNow(d.obj);
			}
			Sweep();
			sFrame++;
			sTime = sFrame / 60.0;
		}

		internal static T[] Live<T>() => sComponents.OfType<T>().Where(c => (c as Component).InScene).ToArray();

		static void Resume(Func<Coroutine, bool> due)
		{
			foreach (Coroutine co in sCoroutines.ToArray())
			{
				if (co.mDone) continue;
				if (!co.mOwner.InScene) co.mDone = true;
				else if (co.mPhase < sPhase && due(co)) co.Resume();
			}
			sCoroutines.RemoveAll(co => co.mDone);
		}

		/// <summary>The message's method on the most derived type that declares it, public or not.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			if (sMethods.TryGetValue((type, name, argCount), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
			return sMethods[(type, name, argCount)] = found;
		}

		/// <summary>Calls the message if the component has it; an exception is logged and the frame goes on.</summary>
		internal static void Send(Component c, string message, params object[] args)
		{
			MethodInfo m = FindMethod(c.GetType(), message, args.Length);
			try { m?.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}
		internal static void SendToObject(GameObject go, string message, object arg)
		{
			foreach (MonoBehaviour b in go.mComponents.OfType<MonoBehaviour>().ToArray()) if (!b.mDestroyed) Send(b, message, arg);
		}

		/// <summary>Wakes what has not woken yet and now stands active in the scene; not while a scene is being built.</summary>
		internal static void AwakePending()
		{
			if (sBuilding > 0) return;
			foreach (Component c in sComponents.ToArray())
			{
				if (c.mAwoken || !c.InScene) continue;
				c.mAwoken = true;
				if (c is MonoBehaviour) Send(c, "Awake");
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			obj.mDestroyed = true;
			if (obj is GameObject go)
			{
				foreach (Component c in go.mComponents) c.mDestroyed = true;
				foreach (Transform child in go.transform.mChildren.ToArray()) DestroyNow(child.gameObject);
				go.transform.mParent?.mChildren.Remove(go.transform);
			}
			else if (obj is Component c)
				c.gameObject.mComponents.Remove(c);
		}
		static void Sweep()
		{
			sObjects.RemoveAll(g => g.mDestroyed);
			sComponents.RemoveAll(c => c.mDestroyed);
		}

		static void Load()
		{
			int index = sPendingScene;
			sPendingScene = -1;
			foreach (GameObject go in sObjects.Where(g => g.transform.parent == null && !g.mKept && !g.mAsset).ToArray()) DestroyNow(go);
			Sweep();
			sActiveScene = index;
			Console.WriteLine($"[scene] {sBuildList[index].name} ({index})");
			sBuilding++;
			try { sBuildList[index].build(); }
			finally { sBuilding--; }
			AwakePending();
			foreach (MonoBehaviour b in Live<MonoBehaviour>()) Send(b, "OnLevelWasLoaded", index);
		}

		/// <summary>A deep copy: public fields copied, references into the copied hierarchy pointed at the copies; Awake after all are made.</summary>
		internal static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			sBuilding++;
			GameObject copy = CloneTree(original, map);
			foreach (var pair in map)
			{
				if (!(pair.Key is Component from)) continue;
				foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
					f.SetValue(pair.Value, Remap(f.GetValue(from), map));
			}
			copy.name = original.name + "(Clone)";
			sBuilding--;
			AwakePending();
			return copy;
		}
		static GameObject CloneTree(GameObject from, Dictionary<Object, Object> map)
		{
			var go = new GameObject(from.name, from.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			go.layer = from.layer; go.tag = from.tag; go.mActive = from.mActive;
			map[from] = go;
			map[from.transform] = go.transform;
			foreach (Component c in from.mComponents.Where(c => !(c is Transform))) map[c] = go.AddComponent(c.GetType());
			foreach (Transform child in from.transform.mChildren)
			{
				Transform t = CloneTree(child.gameObject, map).transform;
				t.mParent = go.transform;
				go.transform.mChildren.Add(t);
			}
			return go;
		}
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object to) ? to : o;
			if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
			{
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}

	public static class Time
	{
		/// <summary>
		/// Always 1/60 s, and time moves on in 1/60 s steps, unlike Unity, where deltaTime follows
		/// the real frame time.
		/// </summary>
		public static float deltaTime => 1f / 60f;
		public static float time => (float)Engine.sTime;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1920 by 1080 in this stub; Unity reports the actual screen or window size.
		/// </summary>
		public static int width => 1920;
		public static int height => 1080;
	}

	public static class Application
	{
		public static void LoadLevel(string name) => SceneManager.LoadScene(name);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine("[log] " + message);
		public static void LogWarning(object message) => Console.WriteLine("[warning] " + message);
		public static void LogError(object message) => Console.WriteLine("[error] " + message);
		/// <summary>
		/// Prints only the exception's type name and message; Unity's log also carries the stack
		/// trace.
		/// </summary>
		public static void LogException(Exception e) => Console.WriteLine($"[exception] {e.GetType().Name}: {e.Message}");
	}

	public static class LayerMask
	{
		static readonly string[] sLayers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "DamageableProp", "Player", "PlayerIsHolding", "DontCollide" };
		/// <summary>Unity's built-in layers and the project's own; -1 for any other name.</summary>
		public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(sLayers, layerName);
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> sAssets = new Dictionary<string, Object>();
		/// <summary>The asset that the host registered under that path, else null.</summary>
		public static Object Load(string path) => sAssets.TryGetValue(path, out Object asset) ? asset : null;
		/// <summary>Host side: a GameObject registered here is a prefab, kept out of the scene.</summary>
		public static void Register(string path, Object asset)
		{
			if (asset is GameObject go) go.mAsset = true;
			sAssets[path] = asset;
		}
	}

	/// <summary>
	/// Only these key codes exist in this stub; Unity's KeyCode has many more.
	/// </summary>
	public enum KeyCode { None = 0, Escape = 27, Space = 32, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>What the host sets holds for the next frame: buttons, clicks and keys for that frame only, axes until changed, a touch until it ends.</summary>
	public static class Input
	{
		static HashSet<string> sButtons = new HashSet<string>(), sNextButtons = new HashSet<string>();
		static HashSet<KeyCode> sKeys = new HashSet<KeyCode>(), sNextKeys = new HashSet<KeyCode>();
		static bool sClick, sNextClick;
		static Dictionary<string, float> sAxes = new Dictionary<string, float>();
		static List<Touch> sTouches = new List<Touch>(), sNextTouches = new List<Touch>();

		public static bool GetButtonDown(string buttonName) => sButtons.Contains(buttonName);
		/// <summary>
		/// Only button 0 can ever be down here; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && sClick;
		/// <summary>
		/// True only for the frame after PressKey, unlike Unity, where GetKey stays true while the
		/// key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) => sKeys.Contains(key);
		/// <summary>
		/// Gives the set value as it is, without the smoothing Unity applies to keyboard axes.
		/// </summary>
		public static float GetAxis(string axisName) => sAxes.TryGetValue(axisName, out float v) ? v : 0f;
		public static int touchCount => sTouches.Count;
		public static Touch GetTouch(int index) => sTouches[index];

		public static void PressButton(string buttonName) => sNextButtons.Add(buttonName);
		public static void Click() => sNextClick = true;
		public static void PressKey(KeyCode key) => sNextKeys.Add(key);
		public static void SetAxis(string axisName, float value) => sAxes[axisName] = value;
		public static void SetTouch(Touch touch) => sNextTouches.Add(touch);

		internal static void Clear()
		{
			sButtons.Clear(); sNextButtons.Clear(); sKeys.Clear(); sNextKeys.Clear(); sAxes.Clear(); sTouches.Clear(); sNextTouches.Clear();
			sClick = sNextClick = false;
		}
		internal static void BeginFrame()
		{
			(sButtons, sNextButtons) = (sNextButtons, sButtons);
			(sKeys, sNextKeys) = (sNextKeys, sKeys);
			sNextButtons.Clear(); sNextKeys.Clear();
			sClick = sNextClick;
			sNextClick = false;
			sTouches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < sTouches.Count; i++) sTouches[i] = new Touch { fingerId = sTouches[i].fingerId, position = sTouches[i].position, phase = TouchPhase.Stationary };
			foreach (Touch t in sNextTouches)
			{
				sTouches.RemoveAll(o => o.fingerId == t.fingerId);
				sTouches.Add(t);
			}
			sNextTouches.Clear();
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex;
		public string name;
		/// <summary>The root objects now standing, the kept ones too.</summary>
		public GameObject[] GetRootGameObjects() => Engine.sObjects.Where(g => !g.mDestroyed && g.transform.parent == null && !g.mAsset).ToArray();
	}

	public static class SceneManager
	{
		/// <summary>Host side: adds a scene to the build list, with the code that builds its objects.</summary>
		public static void AddToBuild(string name, Action build) => Engine.sBuildList.Add((name, build));
		/// <summary>Loads at the next frame.</summary>
		public static void LoadScene(int sceneBuildIndex)
		{
			if (sceneBuildIndex >= 0 && sceneBuildIndex < Engine.sBuildList.Count) Engine.sPendingScene = sceneBuildIndex;
			else Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded: it is not in the build list");
		}
		public static void LoadScene(string sceneName)
		{
			int index = Engine.sBuildList.FindIndex(s => s.name == sceneName);
			if (index >= 0) LoadScene(index);
			else Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: it is not in the build list");
		}
		public static Scene GetActiveScene() => new Scene { buildIndex = Engine.sActiveScene, name = Engine.sActiveScene >= 0 ? Engine.sBuildList[Engine.sActiveScene].name : "" };
	}
}
