// The host's part of Unity and no more: it makes the objects that the first scene holds, sets their
// serialized fields as Unity's loader would, and runs the engine stand-in's frame loop. Everything
// after that is the game's own code.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	public static int Main(string[] args)
	{
		string startScene = "SplashScene";
		int frames = 300;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--offline") SysGame.CommunicationEnabled = false;
			else if (args[i] == "--development") EngineHost.DevelopmentBuild = true;
			else if (args[i] == "--start-scene" && i + 1 < args.Length) startScene = args[++i];
			else if (args[i] == "--frames" && i + 1 < args.Length) frames = int.Parse(args[++i]);
		}

		// The core prefab: SysGame with the components that its Awake looks up.
		GameObject core = EngineHost.CreateAsset("SysGame");
		SetField(core.AddComponent<SysGame>(), "StartSceneName", startScene);
		core.AddComponent<SysFile>();
		core.AddComponent<SysSound>();
		core.AddComponent<SysBundle>();
		core.AddComponent<SysTestMenu>();

		// The prefab that Startup spawns: SysInitializer, which spawns the core prefab.
		GameObject initializer = EngineHost.CreateAsset("SysInitializer");
		SetField(initializer.AddComponent<SysInitializer>(), "PrefabSysGame", core);

		// The first scene's one object. Its fields are set before it becomes active, as a scene load does.
		GameObject startup = new GameObject("Startup");
		startup.SetActive(false);
		SetField(startup.AddComponent<Startup>(), "Prefab", initializer);
		Debug.Log("Start: scene object Startup made, communication " + (SysGame.CommunicationEnabled ? "on" : "off") + (Debug.isDebugBuild ? ", development build" : ""));
		startup.SetActive(true);

		int ran = EngineHost.Run(frames, () => Application.loadedLevelName == startScene);
		Debug.Log("Start: " + ran + " frames run, loaded scene: " + Application.loadedLevelName);
		SysGame game = Object.FindObjectOfType<SysGame>();
		if (game != null)
		{
			Debug.Log("Start: core object " + game.name + " holds " + string.Join(", ", game.GetComponents(typeof(Component)).Select(c => c.GetType().Name)));
		}
		if (SysGame.Config != null)
		{
			Debug.Log("Start: game server setting " + SysGame.Config.SERVER[0]);
		}
		// A development build stays at the test menu, which SysGame keeps instead of loading the start scene.
		bool atTestMenu = Debug.isDebugBuild && game != null && game.GetComponent<SysTestMenu>() != null;
		return Application.loadedLevelName == startScene || atTestMenu ? 0 : 1;
	}

	static void SetField(object target, string name, object value)
	{
		target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}
}
