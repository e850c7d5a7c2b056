/*
 * Asset of paired key and log strings that can be appended and reordered, plus a static lookup
 * that loads the asset from Resources once and answers by key.
 */
using UnityEngine;
using System;

[System.Serializable]
public class DebugLogAsset : ScriptableObject
{
	/// <summary>
	/// key and log are parallel lists: index i of one pairs with index i of the other, and the
	/// methods here keep them aligned.
	/// </summary>
	public	System.Collections.Generic.List<string>		key;
	public	System.Collections.Generic.List<string>		log;
	
	static	System.Collections.Generic.Dictionary<string,	string>		logDictionary	=	null;
	
	public void Create()
	{
		key.Add(string.Empty);
		log.Add(string.Empty);
	}
	
	public void Up(int id)
	{
		if(id == 0)
			return;
		
		var t_key = key[id];
		var t_log = log[id];
		key[id] = key[id - 1];
		log[id] = log[id - 1];
		key[id - 1] = t_key;
		log[id - 1] = t_log;
	}
	
	public void Down(int id)
	{
		if(id == key.Count - 1)
			return;
		
		var t_key = key[id];
		var t_log = log[id];
		key[id] = key[id + 1];
		log[id] = log[id + 1];
		key[id + 1] = t_key;
		log[id + 1] = t_log;
	}
	
	public static string Get(string key)
	{
		// The dictionary is built only once and from the Resources asset, not from this instance,
		// so later edits are not seen.
		if(logDictionary == null)
			createLogDictionary();
		
		if(!logDictionary.ContainsKey(key)) {
			Debug.LogError("There was no key. '" + key + "'");
			return string.Empty;
		}
		return logDictionary[key];
	}
	
	private static void createLogDictionary()
	{
		logDictionary = new System.Collections.Generic.Dictionary<string, string>();
		
		var t_asset = (DebugLogAsset)Resources.Load("Debug/DebugLogAsset");
		for(int i = 0, iMax = t_asset.key.Count; i < iMax; i++) {
			// Dictionary.Add throws on a repeated key, so keys in the asset must be unique.
			logDictionary.Add(t_asset.key[i], t_asset.log[i]);
		}
	}
}
