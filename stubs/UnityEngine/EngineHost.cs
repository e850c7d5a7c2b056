// Stands in for the Unity engine: the host's side of the player (frame loop, prefab-like assets, folders), called by the start program and the tests.
using System;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		static string resourcesRoot;
		static string dataRoot;

		/// <summary>Length of one frame in seconds (Time.deltaTime before timeScale).</summary>
		public static float FrameTime { get; set; } = 1f / 30f;

		/// <summary>Whether the player is a development build (Debug.isDebugBuild), as the build settings say.</summary>
		public static bool DevelopmentBuild { get; set; }

		/// <summary>A user's tap on the immediate-mode GUI: on the next OnGUI pass, the first GUI.Button with this text reports a click, or the first GUI.Toggle with it flips.</summary>
		public static void ClickButton(string text) { GUI.pendingClick = text; }

		/// <summary>A prefab-like GameObject kept outside the scene: its components get no lifecycle calls until it is Instantiated.</summary>
		public static GameObject CreateAsset(string name) { return new GameObject(name, true); }

		/// <summary>An asset bundle file at path (as a build ships it) whose main asset is mainAsset, e.g. a prefab made with CreateAsset.</summary>
		public static void AddAssetBundle(string path, Object mainAsset) { AssetBundle.Put(path, mainAsset); }

		/// <summary>An asset that the build keeps under Resources/ at path (not a text file), e.g. a prefab made with CreateAsset: Resources.Load(path) gives it.</summary>
		public static void AddResource(string path, Object asset) { Resources.Put(path, asset); }

		/// <summary>One frame: scene loads, Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, OnGUI, end of frame, deferred destroys.</summary>
		public static void Step() { Engine.Step(); }

		/// <summary>Steps until until() is true or maxFrames frames have run; returns the number of frames run.</summary>
		public static int Run(int maxFrames, Func<bool> until = null)
		{
			int n = 0;
			while (n < maxFrames)
			{
				if (until != null && until()) return n;
				Engine.Step();
				n++;
			}
			return n;
		}

		/// <summary>Folder that Resources.Load reads.</summary>
		public static string ResourcesRoot
		{
			get
			{
				if (resourcesRoot == null)
					resourcesRoot = FindUp(Directory.GetCurrentDirectory()) ?? FindUp(AppContext.BaseDirectory) ?? Path.Combine(Directory.GetCurrentDirectory(), "Resources");
				return resourcesRoot;
			}
			set { resourcesRoot = value; }
		}

		static string FindUp(string dir)
		{
			for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
			{
				var r = Path.Combine(d.FullName, "Resources");
				if (Directory.Exists(r)) return r;
			}
			return null;
		}

		/// <summary>Root of Application.persistentDataPath, temporaryCachePath and dataPath, and of the PlayerPrefs file.</summary>
		public static string DataRoot
		{
			get
			{
				if (dataRoot == null) dataRoot = Path.Combine(Directory.GetCurrentDirectory(), "unity-data");
				Directory.CreateDirectory(dataRoot);
				return dataRoot;
			}
			set { dataRoot = value; }
		}

		/// <summary>Called with the scene's name when a scene load takes place (after the old scene's objects are gone), so that the host can make what the scene holds.</summary>
		public static event Action<string> SceneLoading;
		internal static void RaiseSceneLoading(string name)
		{
			var h = SceneLoading;
			if (h == null) return;
			try { h(name); } catch (Exception e) { Debug.LogException(e); }
		}

		/// <summary>Clears the scene, DontDestroyOnLoad objects, coroutines, Invokes, time, a pending GUI click and the development-build flag.</summary>
		public static void Reset() { Engine.Reset(); }
	}
}
