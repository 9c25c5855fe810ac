// Stands in for UnityEngine.Application, Time, Input, Screen and Debug of a headless Android player:
// a fixed frame step, input fed from outside, a 1280x720 screen and the log on standard output.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string dataPath;

		public static string loadedLevelName { get; internal set; } = "";

		public static void LoadLevel(string name)
		{
			EngineLoop.requestLevel(name, null);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			EngineLoop.requestLevel(name, op);
			return op;
		}

		// the folder that GAME_DATA_PATH names, else a fresh temporary folder for this process
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
				{
					dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
					if (string.IsNullOrEmpty(dataPath))
						dataPath = Path.Combine(Path.GetTempPath(), "game-data-" + Guid.NewGuid().ToString("N"));
					Directory.CreateDirectory(dataPath);
				}
				return dataPath;
			}
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		// GAME_LANGUAGE names a SystemLanguage, else English
		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage language;
				string name = Environment.GetEnvironmentVariable("GAME_LANGUAGE");
				return Enum.TryParse(name, true, out language) ? language : SystemLanguage.English;
			}
		}

		public static int targetFrameRate { get; set; } = -1;

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		public static void Quit()
		{
			EngineLoop.quitRequested = true;
		}
	}

	public static class Time
	{
		const double step = 1.0 / 30.0;

		public static float deltaTime
		{
			get { return (float)step; }
		}

		public static float time
		{
			get { return (float)now; }
		}

		internal static double now
		{
			get { return EngineLoop.frameCount * step; }
		}
	}

	// Input.feedMouse and Input.feedKey (stand-in only) queue what the start or a test does; each takes effect at the
	// start of a later frame, one mouse step and one change of a key per frame, so that a drag moves over frames and
	// GetMouseButtonDown/Up hold for exactly one frame.
	public static class Input
	{
		static readonly Queue<KeyValuePair<Vector3, bool>> mouseFeed = new Queue<KeyValuePair<Vector3, bool>>();
		static readonly Queue<KeyValuePair<KeyCode, bool>> keyFeed = new Queue<KeyValuePair<KeyCode, bool>>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static Vector3 m_mousePosition;
		static bool pressed, wasPressed;

		public static void feedMouse(Vector3 screenPosition, bool pressed)
		{
			mouseFeed.Enqueue(new KeyValuePair<Vector3, bool>(screenPosition, pressed));
		}

		// what is fed and not yet taken
		public static bool feeding
		{
			get { return mouseFeed.Count > 0 || keyFeed.Count > 0; }
		}

		public static void feedKey(KeyCode key, bool pressed)
		{
			keyFeed.Enqueue(new KeyValuePair<KeyCode, bool>(key, pressed));
		}

		public static Vector3 mousePosition
		{
			get { return m_mousePosition; }
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && pressed;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && pressed && !wasPressed;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && !pressed && wasPressed;
		}

		public static bool GetKey(KeyCode key)
		{
			return keys.Contains(key);
		}

		internal static void nextFrame()
		{
			wasPressed = pressed;
			if (mouseFeed.Count > 0)
			{
				KeyValuePair<Vector3, bool> e = mouseFeed.Dequeue();
				m_mousePosition = e.Key;
				pressed = e.Value;
			}
			while (keyFeed.Count > 0)
			{
				KeyValuePair<KeyCode, bool> e = keyFeed.Dequeue();
				if (e.Value ? keys.Add(e.Key) : keys.Remove(e.Key))
					break;
			}
		}

		internal static void clear()
		{
			mouseFeed.Clear();
			keyFeed.Clear();
			keys.Clear();
			m_mousePosition = Vector3.zero;
			pressed = wasPressed = false;
		}
	}

	public static class Screen
	{
		public static int width
		{
			get { return 1280; }
		}

		public static int height
		{
			get { return 720; }
		}

		public static float dpi
		{
			get { return 160f; }
		}

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(text(message));
		}

		public static void LogFormat(string format, params object[] args)
		{
			Log(string.Format(format, args));
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("[Warning] " + text(message));
		}

		public static void LogWarningFormat(string format, params object[] args)
		{
			LogWarning(string.Format(format, args));
		}

		public static void LogError(object message)
		{
			Console.WriteLine("[Error] " + text(message));
		}

		public static void LogErrorFormat(string format, params object[] args)
		{
			LogError(string.Format(format, args));
		}

		// context: the object the message is about (the editor highlights it)
		public static void LogErrorFormat(Object context, string format, params object[] args)
		{
			LogError(string.Format(format, args));
		}

		// lines are drawn in the editor's scene view only
		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		internal static void logException(Exception e)
		{
			LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		static string text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}
}
