// Stand-in for the Unity engine: time, input, screen, the web page the player runs in, preferences
// and the log. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine {
	/// <summary>
	/// Frames are a fixed sixtieth of a second; time advances by one at the start of each frame.
	/// </summary>
	public static class Time {
		public static float time { get; internal set; }

		public static float deltaTime {
			get { return 1f / 60f; }
		}
	}

	public enum KeyCode {
		Escape = 27
	}

	/// <summary>
	/// A key or button the host pressed reads as down for the one frame that follows.
	/// </summary>
	public static class Input {
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static readonly bool[] buttonsDown = new bool[3];

		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKeyDown(KeyCode key) {
			return keysDown.Contains(key);
		}

		public static bool GetMouseButtonDown(int button) {
			return buttonsDown[button];
		}

		internal static void EndFrame() {
			keysDown.Clear();
			Array.Clear(buttonsDown, 0, buttonsDown.Length);
		}
	}

	public enum ScreenOrientation {
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}

	public static class Screen {
		public static int width {
			get { return 1280; }
		}

		public static int height {
			get { return 720; }
		}

		public static ScreenOrientation orientation { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
	}

	/// <summary>
	/// The page's side of ExternalEval and ExternalCall is printed as the page would get it, and
	/// handed to the host through pageCalled; Quit raises quitting.
	/// </summary>
	public static class Application {
		public static event Action quitting;
		public static event Action<string> pageCalled;

		public static void Quit() {
			quitting?.Invoke();
		}

		public static void ExternalEval(string script) {
			Console.WriteLine("page: " + script);
			pageCalled?.Invoke(script);
		}

		public static void ExternalCall(string functionName, params object[] args) {
			ExternalEval(functionName + "(" + string.Join(", ", args.Select(Literal)) + ");");
		}

		private static string Literal(object arg) {
			string text = arg as string;
			return text == null ? Convert.ToString(arg, CultureInfo.InvariantCulture) : "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
		}
	}

	/// <summary>
	/// Preferences kept in memory for the process.
	/// </summary>
	public static class PlayerPrefs {
		private static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static bool HasKey(string key) {
			return prefs.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0) {
			return prefs.TryGetValue(key, out object value) && value is int ? (int) value : defaultValue;
		}

		public static void SetInt(string key, int value) {
			prefs[key] = value;
		}

		public static float GetFloat(string key, float defaultValue = 0f) {
			return prefs.TryGetValue(key, out object value) && value is float ? (float) value : defaultValue;
		}

		public static void SetFloat(string key, float value) {
			prefs[key] = value;
		}

		public static string GetString(string key, string defaultValue = "") {
			return prefs.TryGetValue(key, out object value) && value is string ? (string) value : defaultValue;
		}

		public static void SetString(string key, string value) {
			prefs[key] = value;
		}

		public static void DeleteAll() {
			prefs.Clear();
		}
	}

	/// <summary>
	/// The player's log goes to standard error.
	/// </summary>
	public static class Debug {
		public static void Log(object message) {
			Console.Error.WriteLine(message);
		}

		public static void LogWarning(object message) {
			Console.Error.WriteLine("Warning: " + message);
		}

		public static void LogError(object message) {
			Console.Error.WriteLine("Error: " + message);
		}
	}
}
