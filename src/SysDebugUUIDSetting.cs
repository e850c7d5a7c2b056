/*
 * Holds debug server settings: a key-value table read lazily from a Resources text file, and a
 * write-only URL setter that switches the game, resource and master servers together. The table is
 * built on first read and cached in a static field.
 */
using System;
using UnityEngine;
using DRData;

public abstract class SysDebugUUIDSetting
{
	public const string DebugScriptPath = "Framework/UUIDList";
	public const string OutsideScriptPath = "Framework/OutsideUUIDList";

	//通報機能用UUID
	public static bool UseGUID;
	public static string PlayerUUID;

	static DRData.DRDataDictionary<string, string> _uuidDict = null;
	public static DRDataDictionary<string, string> UUIDDict
	{
		get
		{
			if (_uuidDict == null)
			{
				_uuidDict = new DRDataDictionary<string, string>();
				TextAsset targetFile = Resources.Load(DebugScriptPath) as TextAsset;
				// Each line is split on commas, and the first two fields become key and value.
				// Lines with fewer than two fields are skipped, and any extra fields are ignored.
				string[] dataTable = targetFile.text.Split('\n');
				foreach (var data in dataTable)
				{
					string[] splitData = data.Split(',');
					if (2 <= splitData.Length)
					{
						_uuidDict.Add(splitData[0], splitData[1]);
					}
				}
			}
			return _uuidDict;
		}
	}

	public static string PlayURL
	{
		set
		{
			WWWTemplete.ChangeServer(value);
			// The three URL lists are matched by index. If value is not in urlList, only the main
			// server changes.
			int i = WWWTemplete.urlList.FindIndex(v => v == value);
			if (i != -1)
			{
				WWWTemplete.ChangeResourceServer(WWWTemplete.resourceUrlList[i]);
				WWWTemplete.ChangeMasterServer(WWWTemplete.masterUrlList[i]);
			}
		}
	}
}
