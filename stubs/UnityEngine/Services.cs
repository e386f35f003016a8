// Stand-in for the Unity engine (not rebuilt): time, logging, input, PlayerPrefs (kept in a file),
// Resources, Application, scenes, Social and the Android bridge (there is no phone: calls are logged).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Time
	{
		internal static float scaledDelta, fixedAccumulator;
		public static float time { get; internal set; }
		public static float deltaTime => Engine.inFixed ? fixedDeltaTime : scaledDelta;
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
		internal static void Reset()
		{
			scaledDelta = fixedAccumulator = time = unscaledDeltaTime = realtimeSinceStartup = 0;
			timeScale = 1;
			frameCount = 0;
		}
	}

	public static class Debug
	{
		static void Write(string line) { Host.Logged.Add(line); Console.WriteLine(line); }
		public static void Log(object message) => Write(message?.ToString() ?? "Null");
		public static void Log(object message, Object context) => Log(message);
		public static void LogError(object message) => Write("Error: " + message);
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
		public static int touchCount { get; internal set; }
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
		internal static void SetKey(KeyCode key, bool down)
		{
			if (down && held.Add(key)) pressed.Add(key);
			if (!down) held.Remove(key);
		}
		internal static void EndFrame() => pressed.Clear();
		internal static void Reset() { held.Clear(); pressed.Clear(); touchCount = 0; }
	}

	public static class PlayerPrefs
	{
		static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, string> prefs;
		static Dictionary<string, string> Prefs => prefs ??= File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();

		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : defaultValue;
		public static void SetInt(string key, int value) => Prefs[key] = value.ToString(CultureInfo.InvariantCulture);
		public static void DeleteAll() => Prefs.Clear();
		public static void Save() => File.WriteAllLines(file, Prefs.Select(p => p.Key + "\t" + p.Value));
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text) { this.text = text; }
	}

	public class AsyncOperation : YieldInstruction { }

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		public static Object Load(string path) => Load<Object>(path);
		public static T Load<T>(string path) where T : Object
		{
			if (registered.TryGetValue(path, out var asset)) return asset as T;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string found = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			return found == null ? null : new TextAsset(File.ReadAllText(found)) as T;
		}
		/// <summary>
		/// Returns an operation that unloads nothing; Unity frees unused assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}

	public static class Application
	{
		public static SystemLanguage systemLanguage
		{
			get
			{
				var c = CultureInfo.CurrentUICulture;
				while (!c.IsNeutralCulture && !c.Equals(CultureInfo.InvariantCulture)) c = c.Parent;
				return Enum.TryParse(c.EnglishName.Replace(" ", ""), out SystemLanguage l) ? l : SystemLanguage.Unknown;
			}
		}
		/// <summary>
		/// Only logs the address; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
		/// <summary>
		/// Play goes on after this call, whereas a built Unity player would stop.
		/// </summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.Broadcast("OnApplicationQuit", false);
			PlayerPrefs.Save();
		}
	}

	public static class Social
	{
		static ISocialPlatform active;
		public static ISocialPlatform Active { get => active ??= new LocalPlatform(); set => active = value; }
		public static ILocalUser localUser => Active.localUser;
		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
		public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();

		// The engine's own platform where no service is activated: nobody signs in, nothing is kept.
		class LocalPlatform : ISocialPlatform, ILocalUser
		{
			public ILocalUser localUser => this;
			public bool authenticated => false;
			public void Authenticate(Action<bool> callback) => callback(false);
			public void ReportScore(long score, string board, Action<bool> callback) => callback(false);
			public void ShowLeaderboardUI() => Debug.Log("Social: no leaderboard service");
		}
	}

	public class AndroidJavaObject
	{
		readonly string className;
		readonly List<string> extras = new List<string>();
		string action, type;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		/// <summary>
		/// Only setAction, setType and putExtra are recorded, and the object itself is returned
		/// whatever T is; Unity calls the Java method and converts its result.
		/// </summary>
		public T Call<T>(string method, params object[] args)
		{
			if (method == "setAction") action = (string)args[0];
			else if (method == "setType") type = (string)args[0];
			else if (method == "putExtra") extras.Add(args[0] + "=" + args[1]);
			return (T)(object)this;
		}
		/// <summary>
		/// Logs the intent held in args[0] instead of calling into Java as Unity does.
		/// </summary>
		public void Call(string method, params object[] args)
		{
			var intent = (AndroidJavaObject)args[0];
			Debug.Log("Android " + className + "." + method + ": action=" + intent.action + " type=" + intent.type + " extras=[" + string.Join("; ", intent.extras) + "]");
		}
		public T GetStatic<T>(string field)
		{
			if (typeof(T) == typeof(string))
				return (T)(object)(field.StartsWith("ACTION_") ? "android.intent.action." + field.Substring(7) : "android.intent.extra." + field.Substring(6));
			return (T)(object)new AndroidJavaObject(field);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name => Engine.scenes.TryGetValue(buildIndex, out var s) ? s.name : null;
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
		public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
		public static Scene GetActiveScene() => new Scene { buildIndex = Engine.sceneIndex };
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowLeaderboardUI();
	}
}
