// Stand-in for the Unity engine (not Unity's code): animator, sound, microphone, renderers,
// materials, camera and the touch UI, each doing the plain version of its work. Sound is written to
// the console as "[audio] <object>: <clip>".
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AnimationClip : Object { }
	public struct AnimatorClipInfo
	{
		public AnimationClip clip;
	}
	public struct AnimatorStateInfo
	{
		public float normalizedTime;
	}

	/// <summary>
	/// Plays one state at a time. entryState and oneShots are the host's: the state it starts in, and
	/// the states that end after their clip (length in seconds) and go back to the entry state; the
	/// others loop over one second.
	/// </summary>
	public class Animator : Behaviour
	{
		public string entryState = "";
		public Dictionary<string, float> oneShots = new Dictionary<string, float>();
		Dictionary<string, int> mIntegers = new Dictionary<string, int>();
		string mState;
		float mTime;

		public string state => mState ?? entryState;
		public void SetInteger(string name, int value) => mIntegers[name] = value;
		public int GetInteger(string name) => mIntegers.TryGetValue(name, out int v) ? v : 0;
		public void Play(string stateName)
		{
			mState = stateName;
			mTime = 0;
		}
		public void CrossFade(string stateName, float transitionDuration) => Play(stateName);
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new[] { new AnimatorClipInfo { clip = new AnimationClip { name = state } } };
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = mTime / Length };
		float Length => oneShots.TryGetValue(state, out float length) ? length : 1f;

		internal void Step(float dt)
		{
			mTime += dt;
			if (oneShots.ContainsKey(state) && mTime >= Length) Play(entryState);
		}
	}

	public class Animation : Behaviour { }

	public class Camera : Behaviour
	{
		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
	}

	public class AudioClip : Object
	{
		float[] mData = new float[0];
		public int frequency { get; private set; }
		public int channels { get; private set; }
		public int samples => mData.Length / channels;
		public float length => (float)samples / frequency;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, mData = new float[lengthSamples * channels], channels = channels, frequency = frequency };
		public bool SetData(float[] data, int offsetSamples)
		{
			Array.Copy(data, 0, mData, offsetSamples * channels, Math.Min(data.Length, mData.Length - offsetSamples * channels));
			return true;
		}
		/// <summary>Fills as much of data as the clip holds from the offset on.</summary>
		public bool GetData(float[] data, int offsetSamples)
		{
			Array.Copy(mData, offsetSamples * channels, data, 0, Math.Max(0, Math.Min(data.Length, mData.Length - offsetSamples * channels)));
			return true;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public void Play() => Report(name, clip);
		public void PlayOneShot(AudioClip clip) => Report(name, clip);
		public void PlayOneShot(AudioClip clip, float volumeScale) => Report(name, clip);
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Report("One shot audio", clip);
		static void Report(string source, AudioClip clip)
		{
			if (clip) Console.WriteLine($"[audio] {source}: {clip.name}");
		}
	}

	public static class Microphone
	{
		internal static Dictionary<string, AudioClip> sDevices = new Dictionary<string, AudioClip>();
		public static string[] devices => sDevices.Keys.ToArray();
		/// <summary>Host side: plugs in a device that records the given clip.</summary>
		public static void Plug(string deviceName, AudioClip recording) => sDevices[deviceName] = recording;
		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency) =>
			sDevices.TryGetValue(deviceName ?? devices.FirstOrDefault() ?? "", out AudioClip clip) ? clip : null;
		/// <summary>The device hands over its whole recording at Start, so there is nothing left to stop.</summary>
		public static void End(string deviceName) { }
	}

	/// <summary>Colours by shader property; every material has _Color and _EmissionColor.</summary>
	public class Material : Object
	{
		Dictionary<string, Color> mColors = new Dictionary<string, Color> { ["_Color"] = Color.white, ["_EmissionColor"] = Color.black };
		public Material(string name) { this.name = name; }
		public Material(Material source)
		{
			name = source.name;
			mColors = new Dictionary<string, Color>(source.mColors);
		}
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public bool HasProperty(string name) => mColors.ContainsKey(name);
		public Color GetColor(string name) => mColors.TryGetValue(name, out Color c) ? c : Color.black;
		public void SetColor(string name, Color value) => mColors[name] = value;
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		bool mOwnMaterial;
		/// <summary>The renderer's own copy of its material, made at the first read, as in Unity.</summary>
		public Material material
		{
			get
			{
				if (sharedMaterial != null && !mOwnMaterial) sharedMaterial = new Material(sharedMaterial);
				mOwnMaterial = true;
				return sharedMaterial;
			}
			set { sharedMaterial = value; mOwnMaterial = false; }
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		public static EventSystem current => Object.FindObjectOfType<EventSystem>();

		/// <summary>The touch of that finger lies inside the screen rectangle of an active UI object.</summary>
		public bool IsPointerOverGameObject(int pointerId)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				if (touch.fingerId != pointerId) continue;
				return Engine.Live<RectTransform>().Any(r =>
				{
					Vector3 half = Vector3.Scale(r.sizeDelta, r.lossyScale) * 0.5f, at = r.position;
					return Math.Abs(touch.position.x - at.x) <= Math.Abs(half.x) && Math.Abs(touch.position.y - at.y) <= Math.Abs(half.y);
				});
			}
			return false;
		}
	}
}
