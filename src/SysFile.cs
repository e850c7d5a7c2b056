/*
 * Builds the Contents folder path under persistent data on Awake and creates that folder if it is
 * missing.
 */
using UnityEngine;
using System.IO;

public class SysFile : MonoBehaviour {
	const string CONTENT_PATH = "/Contents/";
	string path;
	/// <summary>
	/// Null until Awake has run.
	/// </summary>
	public string FileContentPath
	{
		get{ return path; }
	}

	#region MonoBehavior
	void Awake()
	{
		path = Application.persistentDataPath + CONTENT_PATH;
		CreateFileContentDirectory (); 
	}	
	#endregion

	public void CreateFileContentDirectory ()
	{
		if (!IsFileContentDirectory()) {
			// Creation errors are caught and logged only in debug builds, so the folder may still
			// be missing afterwards.
			try{
				Directory.CreateDirectory (path);
			} catch {
				if (Debug.isDebugBuild) { Debug.Log("SysFile.CreateDirectories Not Create:" + path); }
			}
		}
	}	
	
	public bool IsFileContentDirectory ()
	{
		return Directory.Exists(FileContentPath);
	}	
}
