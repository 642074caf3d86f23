// Stand-in for the Unity engine: the application, time, input, screen, settings, saves and the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsEditor, Android }

	public static class Application
	{
		/// <summary>
		/// Here the platform is a field that starts as WindowsEditor and any code can assign; in
		/// Unity, Application.platform is read-only and reports where the player runs.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;

		public static int loadedLevel { get { return Host.loadedLevel; } }

		// Takes effect at the end of the frame.
		public static void LoadLevel(int index) { Host.RequestLoad(index); }

		public static void LoadLevel(string name)
		{
			if (Host.sceneNames.Contains(name)) Host.RequestLoad(Host.sceneNames.IndexOf(name));
			else Debug.LogError("Level '" + name + "' is not in the build settings");
		}

		// The engine writes the prefs on quitting.
		public static void Quit()
		{
			PlayerPrefs.Save();
			Host.quit = true;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
	}

	public enum KeyCode { Return, Escape, Space }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		internal static bool mouseDown;
		internal static List<Touch> touches = new List<Touch>();

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyDown(string name) { return GetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), name, true)); }
		/// <summary>
		/// Only button 0 is tracked in this stub, so any other button always gives false; Unity
		/// also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 800 by 480 here, where Unity takes the size from the real window or display.
		/// </summary>
		public static int width = 800, height = 480;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }

	public static class QualitySettings
	{
		public static QualityLevel currentLevel = QualityLevel.Good;
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints = new Dictionary<string, int>();
		static string file;

		public static void SetInt(string key, int value) { ints[key] = value; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int v; return ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static bool HasKey(string key) { return ints.ContainsKey(key); }
		public static void DeleteAll() { ints.Clear(); }

		// Writes them to the file the host named, one "key=value" a line.
		public static void Save()
		{
			if (file != null) File.WriteAllLines(file, ints.Select(p => p.Key + "=" + p.Value));
		}

		// Host call: names the file and reads back what it holds; null forgets it all.
		internal static void Use(string path)
		{
			file = path;
			ints.Clear();
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path)) {
				int at = line.LastIndexOf('=');
				ints[line.Substring(0, at)] = int.Parse(line.Substring(at + 1));
			}
		}
	}

	// Lines go to the error stream, as a player's log is kept apart from its screen.
	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}
}
