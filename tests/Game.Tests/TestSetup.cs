using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene and one clock for the process, as Unity does: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The engine stand-in's and the client's state at a test's start.</summary>
public static class TestSetup
{
	/// <summary>This repository's Resources folder (the table definitions of Resources/Database/TableCreates among them).</summary>
	public static readonly string ResourcesFolder = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(SourcePath()), "..", "..", "Resources"));

	static string SourcePath([CallerFilePath] string path = null) { return path; }

	/// <summary>A fresh engine over the repository's Resources, with a new data folder (its name starting with name) and no prefs.</summary>
	public static void ResetEngine(string name)
	{
		EngineHost.Reset();
		EngineHost.ResourcesRoot = ResourcesFolder;
		EngineHost.DataRoot = Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N"));
		PlayerPrefs.DeleteAll();
	}

	/// <summary>A fresh client without the server: the player and role that the home data sets, the file system, and the
	/// database with the data folder that the master download creates.</summary>
	public static void ResetOfflineClient(string name)
	{
		ResetEngine(name);
		SysGame.CommunicationEnabled = false;
		DRData.DRDataUserManager.SetPlayerID(1);
		DRData.DRDataUserManager.SetUserRole(0);
		SysGame.File = new GameObject("SysFile").AddComponent<SysFile>();
		DRDatabaseManager.Instance.Start();
		Directory.CreateDirectory(DRDatabaseManager.Instance.FileDataPath);
	}
}
