// The start: does the engine's host part. Loads the scene named on the command line (Instructions
// by default) and reads typed commands, one a line, from standard input; see README.md.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Commands are read until input ends or a line is quit; blank lines are skipped, and an
	/// unknown command or a wrong word count is reported without ending the loop.
	/// </summary>
	public static void Main(string[] args)
	{
		// The scene is loaded and one frame has run before the first command is read, so an
		// immediate show already sees the built objects.
		Scenes.Start(args.Length > 0 ? args[0] : "Instructions");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			if (words[0] == "quit") break;
			try
			{
				if (!Run(words)) Console.WriteLine("error: can't read '" + line.Trim() + "'");
			}
			catch (Exception e) when (e is FormatException || e is IOException || e is ArgumentException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("error: can't read '" + line.Trim() + "': " + e.Message);
			}
		}
	}

	/// <summary>
	/// Invariant culture makes the dot the decimal mark whatever the machine's locale, so "0.5"
	/// reads the same everywhere.
	/// </summary>
	static float Number(string text) => float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);

	static bool Run(string[] words)
	{
		// Each case is guarded by its word count, so "wait" with no number or with two matches
		// none; Run then returns false, which Main reports as unreadable.
		switch (words[0])
		{
			// Engine.Run turns seconds into frames at 60 a second, so "wait 1.5" runs 90 frames.
			case "wait" when words.Length == 2: Engine.Run(Number(words[1])); return true;
			case "press" when words.Length == 2 && (words[1] == "Attack" || words[1] == "Grab"): Input.PressButton(words[1]); return true;
			case "click" when words.Length == 1: Input.Click(); return true;
			case "key" when words.Length == 2: Input.PressKey(Enum.Parse<KeyCode>(words[1])); return true;
			case "axis" when words.Length == 3 && (words[1] == "Horizontal" || words[1] == "Vertical"): Input.SetAxis(words[1], Number(words[2])); return true;
			case "touch" when words.Length == 5:
				// The words are finger id, x, y and a TouchPhase name, as in "touch 0 960 540
				// Began".
				Input.SetTouch(new Touch { fingerId = int.Parse(words[1]), position = new Vector2(Number(words[2]), Number(words[3])), phase = Enum.Parse<TouchPhase>(words[4]) });
				return true;
			case "tap" when words.Length == 2: return Tap(words[1]);
			// The one word serves both as the file path and as the device name given to
			// Microphone.Plug.
			case "mic" when words.Length == 2: Microphone.Plug(words[1], ReadWav(words[1])); return true;
			case "seed" when words.Length == 2: UnityEngine.Random.InitState(int.Parse(words[1])); return true;
			// "show" alone lists the whole scene and always succeeds; "show Name" fails when
			// nothing of that name stands.
			case "show" when words.Length <= 2: return Show(words.Length == 2 ? words[1] : null);
		}
		return false;
	}

	/// <summary>A UI button click: calls OnPress on the named object.</summary>
	static bool Tap(string name)
	{
		GameObject button = GameObject.Find(name);
		// GetComponentsInChildren also returns the children's behaviours, so the filter keeps only
		// those on the named object itself, and the first of them with an OnPress method;
		// GetMethod without binding flags finds public methods only.
		MonoBehaviour target = button ? button.GetComponentsInChildren<MonoBehaviour>().FirstOrDefault(b => b.gameObject == button && b.GetType().GetMethod("OnPress") != null) : null;
		target?.GetType().GetMethod("OnPress").Invoke(target, null);
		// False when the object is missing or has no such behaviour, so Main prints the error
		// line.
		return target != null;
	}

	static bool Show(string name)
	{
		Scene scene = SceneManager.GetActiveScene();
		Console.WriteLine($"scene {scene.name} ({scene.buildIndex}) at {Time.time:0.00} s");
		int shown = 0;
		// Walks from every root, so each object is listed once.
		foreach (GameObject root in scene.GetRootGameObjects()) shown += ShowTree(root.transform, "", name);
		// With no name the listing counts as success even for an empty scene.
		return name == null || shown > 0;
	}

	/// <summary>Every object of the tree, or those of that name, inactive ones too.</summary>
	static int ShowTree(Transform t, string indent, string name)
	{
		int shown = 0;
		// Children are searched even below a match, so nested objects that share a name are all
		// printed and counted; a named match is printed flush left.
		if (name == null || t.name == name)
		{
			ShowObject(t.gameObject, name == null ? indent : "");
			shown++;
		}
		// Each level adds two spaces, so a grandchild's line starts with four.
		for (int i = 0; i < t.childCount; i++) shown += ShowTree(t.GetChild(i), indent + "  ", name);
		return shown;
	}

	/// <summary>Position, rotation, scale, layer, active, and the text, sprite alpha and animator state where there are any.</summary>
	static void ShowObject(GameObject go, string indent)
	{
		Transform t = go.transform;
		string line = $"{indent}{go.name}: position {t.position} rotation {t.rotation.eulerAngles} scale {t.localScale} layer {go.layer} active {go.activeInHierarchy}";
		// The pattern is false when GetComponent gives null, so each part is appended only for
		// objects that have that component.
		if (go.GetComponent<Text>() is Text text) line += $" text \"{text.text}\"";
		if (go.GetComponent<SpriteRenderer>() is SpriteRenderer sprite) line += $" alpha {sprite.color.a:0.##}";
		if (go.GetComponent<Animator>() is Animator animator) line += $" animator {animator.state}";
		Console.WriteLine(line);
	}

	/// <summary>The samples of a 16-bit PCM WAV file, as a clip.</summary>
	static AudioClip ReadWav(string path)
	{
		using var reader = new BinaryReader(File.OpenRead(path));
		// The RIFF size that follows the tag is read only to step past it.
		if (new string(reader.ReadChars(4)) != "RIFF") throw new FormatException("not a RIFF file");
		reader.ReadInt32();
		if (new string(reader.ReadChars(4)) != "WAVE") throw new FormatException("not a WAVE file");
		int channels = 0, rate = 0, bits = 0;
		while (true)
		{
			// Chunks are walked in file order until the data chunk; running out of file ends in an
			// EndOfStreamException, an IOException that Main reports.
			string chunk = new string(reader.ReadChars(4));
			int size = reader.ReadInt32();
			// An fmt chunk is read whole; any chunk other than fmt and data is skipped together
			// with the pad byte that follows an odd size, as RIFF keeps chunks at even offsets.
			if (chunk == "fmt ")
			{
				byte[] format = reader.ReadBytes(size);
				// Format code 1 is uncompressed PCM; channels, rate and bits per sample sit at
				// byte offsets 2, 4 and 14 of the fmt chunk.
				if (BitConverter.ToInt16(format, 0) != 1) throw new FormatException("not PCM");
				(channels, rate, bits) = (BitConverter.ToInt16(format, 2), BitConverter.ToInt32(format, 4), BitConverter.ToInt16(format, 14));
			}
			else if (chunk == "data")
			{
				// bits is still 0 when no fmt chunk came before data, so such a file is rejected
				// here too.
				if (bits != 16) throw new FormatException("not 16-bit PCM");
				var samples = new float[size / 2];
				// Dividing by 32768 maps each 16-bit sample into -1 up to just under 1; for
				// example, 16384 becomes 0.5.
				for (int i = 0; i < samples.Length; i++) samples[i] = reader.ReadInt16() / 32768f;
				// Samples are interleaved, so the clip length is samples per channel: 8 bytes of
				// stereo data give 4 samples and 2 frames.
				AudioClip clip = AudioClip.Create(Path.GetFileName(path), samples.Length / channels, channels, rate, false);
				clip.SetData(samples, 0);
				return clip;
			}
			else reader.ReadBytes(size + size % 2);
		}
	}
}
