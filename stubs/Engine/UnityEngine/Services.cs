// Stand-in for the Unity engine: time, screen, input, application, resources, player prefs and the log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Fixed at one thirtieth of a second every frame, whereas Unity reports the measured time
		/// of the last frame.
		/// </summary>
		public static float deltaTime { get { return 1f / 30f; } }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 960 by 640 screen; Unity reports the real size of the window or display.
		/// </summary>
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
	}

	public enum KeyCode { Backspace = 8, Escape = 27 }

	public static class Input
	{
		internal static bool mouseDown;
		internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }

		/// <summary>
		/// Only the left button (0) can report a press here; Unity also tracks the right and middle
		/// buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		internal static void Clear()
		{
			mouseDown = false;
			keysUp.Clear();
		}
	}

	public enum RuntimePlatform { WindowsEditor, WindowsPlayer, Android }

	public static class Application
	{
		/// <summary>
		/// Always reports Android, whatever the host, unlike Unity, which gives the platform
		/// actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string dataPath { get; internal set; }
		public static string persistentDataPath { get; internal set; }
		public static string loadedLevelName { get; internal set; }

		// Both load at the end of the frame.
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static void LoadLevelAsync(string name) { Engine.RequestLoad(name); }
		public static void Quit() { Engine.Quit(); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		// A registered prefab, else a file under dataPath/Resources: .xml/.txt as text, .wav as a clip.
		public static Object Load(string path)
		{
			GameObject prefab;
			if (Engine.prefabs.TryGetValue(path, out prefab)) return prefab;
			Object found = null;
			string file = Path.Combine(Application.dataPath, "Resources", path);
			if (File.Exists(file + ".xml") || File.Exists(file + ".txt"))
				found = new TextAsset { text = File.ReadAllText(File.Exists(file + ".xml") ? file + ".xml" : file + ".txt") };
			else if (File.Exists(file + ".wav"))
				found = AudioClip.FromWav(file + ".wav");
			if (found != null) found.name = Path.GetFileName(path);
			return found;
		}
	}

	// Kept in a text file in persistentDataPath: read once, written on each set.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FileName { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Reload()
		{
			values = null;
		}

		static Dictionary<string, string> Values()
		{
			if (values != null) return values;
			values = new Dictionary<string, string>();
			if (File.Exists(FileName))
			{
				foreach (string line in File.ReadAllLines(FileName))
				{
					int tab = line.IndexOf('\t');
					if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
				}
			}
			return values;
		}

		static void Set(string key, string value)
		{
			Values()[key] = value;
			Directory.CreateDirectory(Application.persistentDataPath);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in values) lines.Add(kv.Key + "\t" + kv.Value);
			File.WriteAllLines(FileName, lines);
		}

		static string Get(string key)
		{
			string v;
			return Values().TryGetValue(key, out v) ? v : null;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int v;
			return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			float v;
			return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Get(key) ?? defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		/// <summary>
		/// Line breaks become spaces so each entry stays on one line of the file; Unity stores the
		/// string unchanged.
		/// </summary>
		public static void SetString(string key, string value) { Set(key, value.Replace('\n', ' ')); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}
}
