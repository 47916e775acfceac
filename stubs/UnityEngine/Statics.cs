// Stand-in for the Unity engine: Application, Time, Debug, Input, Screen, PlayerPrefs,
// Resources, SceneManager and the attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor,
		OSXPlayer,
		WindowsPlayer,
		OSXWebPlayer,
		WindowsWebPlayer,
		WindowsEditor,
		IPhonePlayer,
		Android,
		LinuxPlayer,
		WebGLPlayer
	}

	public static class Application
	{
		static string persistentPath = Path.Combine (Directory.GetCurrentDirectory (), "PersistentData");

		/// <summary>
		/// Always LinuxPlayer in this stub, whatever the host is. Unity reports the platform the
		/// player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static string version { get { return "1.0.0"; } }

		public static bool isPlaying { get { return true; } }

		public static bool runInBackground { get; set; }

		public static int targetFrameRate { get; set; } = -1;

		/// <summary>Where PlayerPrefs and the asset cache are kept; the host may set it.</summary>
		public static string persistentDataPath {
			get { return persistentPath; }
			set { persistentPath = value; PlayerPrefs.Reload (); }
		}

		public static string dataPath { get { return AppContext.BaseDirectory; } }

		public static string loadedLevelName { get { return SceneManagement.SceneManager.activeScene ?? string.Empty; } }

		public static bool isQuitting { get; private set; }

		/// <summary>
		/// Only sets isQuitting here. In a built player, Unity shuts the application down.
		/// </summary>
		public static void Quit () { isQuitting = true; }

		/// <summary>
		/// Only logs the address here. Unity opens it with the system's browser.
		/// </summary>
		public static void OpenURL (string url) { Debug.Log ("OpenURL " + url); }

		/// <summary>Asks the user for a device; here it is granted at once.</summary>
		public static AsyncOperation RequestUserAuthorization (UserAuthorization mode) { return new AsyncOperation { isDone = true, progress = 1f }; }

		/// <summary>
		/// Always true in this stub. Unity answers by whether the user has granted the device.
		/// </summary>
		public static bool HasUserAuthorization (UserAuthorization mode) { return true; }

		public static AsyncOperation LoadLevelAsync (string levelName) {
			AsyncOperation op = new AsyncOperation { progress = 0.9f };
			Engine.pendingScene = levelName;
			Engine.pendingOperation = op;
			return op;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }

		public static float time { get; internal set; }

		public static int frameCount { get; internal set; }

		public static float timeScale { get; set; } = 1f;

		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew ();

		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine (message); }

		public static void LogError (object message) { Console.WriteLine ("Error: " + message); }

		public static void LogException (Exception exception) { Console.WriteLine ("Exception: " + exception); }
	}

	/// <summary>The pointer; the host sets where it is and what the button did this frame.</summary>
	public static class Input
	{
		public static Vector3 mousePosition { get; set; }

		public static bool mouseDown { get; set; }

		public static bool mouseUp { get; set; }

		/// <summary>
		/// Only button 0 is ever reported here. Unity tracks the other mouse buttons too.
		/// </summary>
		public static bool GetMouseButtonDown (int button) { return button == 0 && mouseDown; }

		public static bool GetMouseButtonUp (int button) { return button == 0 && mouseUp; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 in this stub. Unity reports the current window or display size.
		/// </summary>
		public static int width { get { return 1280; } }

		public static int height { get { return 720; } }

		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	/// <summary>A key/value store saved as JSON under Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> values;

		static string FilePath { get { return Path.Combine (Application.persistentDataPath, "PlayerPrefs.json"); } }

		internal static void Reload () { values = null; }

		static Dictionary<string, JsonElement> Values {
			get {
				if (values == null) {
					values = File.Exists (FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>> (File.ReadAllText (FilePath))
						: new Dictionary<string, JsonElement> ();
				}
				return values;
			}
		}

		/// <summary>
		/// This stub writes the file on every set. Unity keeps changes in memory until Save is
		/// called or the application quits.
		/// </summary>
		static void Set (string key, object value) {
			Values[key] = JsonSerializer.SerializeToElement (value);
			Save ();
		}

		public static void Save () {
			Directory.CreateDirectory (Application.persistentDataPath);
			File.WriteAllText (FilePath, JsonSerializer.Serialize (Values));
		}

		public static void DeleteAll () { Values.Clear (); Save (); }

		public static void SetInt (string key, int value) { Set (key, value); }

		public static void SetFloat (string key, float value) { Set (key, value); }

		public static void SetString (string key, string value) { Set (key, value); }

		public static int GetInt (string key, int defaultValue = 0) {
			return Values.TryGetValue (key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32 (out int v) ? v : defaultValue;
		}

		public static float GetFloat (string key, float defaultValue = 0f) {
			return Values.TryGetValue (key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle () : defaultValue;
		}

		public static string GetString (string key, string defaultValue = "") {
			return Values.TryGetValue (key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString () : defaultValue;
		}
	}

	/// <summary>Files under Resources/ beside the program; missing art and prefabs are blank placeholders.</summary>
	public static class Resources
	{
		public static string root = Path.Combine (AppContext.BaseDirectory, "Resources");
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object> ();

		static string FindFile (string path, params string[] extensions) {
			return extensions.Select (e => Path.Combine (root, path + e)).FirstOrDefault (File.Exists);
		}

		/// <summary>A text file, else under Audio/ a sound (missing art: a blank clip).</summary>
		public static Object Load (string path) {
			string file = FindFile (path, ".json", ".txt", ".bytes");
			if (file == null && path.StartsWith ("Audio/")) return Load (path, typeof (AudioClip));
			return file == null ? null : Load (path, typeof (TextAsset));
		}

		public static T Load<T> (string path) where T : Object { return (T)Load (path, typeof (T)); }

		public static Object Load (string path, Type type) {
			string key = type.FullName + ":" + path;
			if (loaded.TryGetValue (key, out Object cached) && cached) {
				return cached;
			}
			Object result;
			string name = Path.GetFileName (path);
			if (type == typeof (TextAsset)) {
				string file = FindFile (path, ".json", ".txt", ".bytes");
				result = file == null ? null : new TextAsset (File.ReadAllBytes (file)) { name = name };
			} else if (typeof (ScriptableObject).IsAssignableFrom (type)) {
				string file = FindFile (path, ".json");
				result = file == null ? null : ScriptableObject.FromJson (type, File.ReadAllText (file));
			} else if (type == typeof (GameObject) || type == typeof (Object) || typeof (Component).IsAssignableFrom (type)) {
				if (!loaded.TryGetValue ("prefab:" + path, out Object prefab) || !prefab) {
					loaded["prefab:" + path] = prefab = Engine.BlankPrefab (name);
				}
				result = typeof (Component).IsAssignableFrom (type) ? ((GameObject)prefab).GetComponent (type) : prefab;
			} else {
				result = (Object)Activator.CreateInstance (type, true);
				result.name = name;
			}
			if (result != null) {
				result.name = name;
				loaded[key] = result;
			}
			return result;
		}

		/// <summary>
		/// Does nothing in this stub. Unity frees the asset from memory.
		/// </summary>
		public static void UnloadAsset (Object assetToUnload) { }
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu (string menuName) { }
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type m_Type0;

		public RequireComponent (Type type) { m_Type0 = type; }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		internal static string activeScene;

		/// <summary>Loads the scene at the start of the next frame, as Unity does.</summary>
		public static void LoadScene (string sceneName) {
			Engine.pendingScene = sceneName;
			Engine.pendingOperation = null;
		}
	}
}
