// Stands in for the Unity engine: Application (platform, folders under EngineHost.DataRoot, level loads, log callback).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum SystemLanguage { English = 10, Japanese = 22 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		static LogCallback logCallback;

		/// <summary>
		/// Always reports Android here; Unity reports the platform the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static string version { get; set; } = "1.0.0";
		public static string bundleIdentifier { get; set; } = "com.example.game";
		/// <summary>
		/// A fixed local-network answer here; Unity reports the device's current reachability.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		/// <summary>
		/// Always Japanese here; Unity reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }

		static string Folder(string name)
		{
			var p = Path.Combine(EngineHost.DataRoot, name);
			Directory.CreateDirectory(p);
			return p;
		}
		public static string persistentDataPath { get { return Folder("persistent"); } }
		public static string temporaryCachePath { get { return Folder("cache"); } }
		public static string dataPath { get { return Folder("data"); } }
		public static string streamingAssetsPath { get { return Folder("StreamingAssets"); } }

		/// <summary>
		/// Quit and OpenURL only write a log line here; Unity closes the player or opens the
		/// address in the system browser.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); }
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }
		[ThreadStatic] static bool inLogCallback;
		internal static void RaiseLog(string condition, string stack, LogType type)
		{
			if (inLogCallback) return;
			inLogCallback = true;
			try
			{
				var cb = logCallback;
				if (cb != null) cb(condition, stack, type);
			}
			finally { inLogCallback = false; }
		}

		// ---- levels ----
		public static string loadedLevelName { get { return Engine.activeSceneName; } }
		public static int loadedLevel { get { return Engine.activeSceneIndex; } }
		public static void LoadLevel(string name) { Engine.QueueLoad(name, -1, false); }
		public static void LoadLevel(int index) { Engine.QueueLoad(index.ToString(), index, false); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.QueueLoad(name, -1, false); }
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.QueueLoad(index.ToString(), index, false); }
		public static void LoadLevelAdditive(string name) { Engine.QueueLoad(name, -1, true); }
		public static void LoadLevelAdditive(int index) { Engine.QueueLoad(index.ToString(), index, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.QueueLoad(name, -1, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { return Engine.QueueLoad(index.ToString(), index, true); }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal string sceneName;
		internal int index;
		public string name { get { return sceneName; } }
		public int buildIndex { get { return index; } }
		/// <summary>
		/// Always true here; Unity reports whether the scene has finished loading.
		/// </summary>
		public bool isLoaded { get { return true; } }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { sceneName = Engine.activeSceneName, index = Engine.activeSceneIndex }; }
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.QueueLoad(sceneName, -1, mode == LoadSceneMode.Additive); }
		public static void LoadScene(int sceneBuildIndex) { Engine.QueueLoad(sceneBuildIndex.ToString(), sceneBuildIndex, false); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.QueueLoad(sceneName, -1, mode == LoadSceneMode.Additive); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.QueueLoad(sceneBuildIndex.ToString(), sceneBuildIndex, false); }
	}
}
