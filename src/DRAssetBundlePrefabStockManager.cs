/*
 * Loads summon prefabs from asset bundles once and keeps them for the battle, keyed by the summon
 * name string. AddSummonPrefab starts a load only for a key it has not seen. It then waits in a
 * coroutine until that load is done before calling back, so repeat requests share one load.
 * GetSummonPrefab returns the prefab only after its load has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// バトル中に使うプレハブ(召喚)をアセットバンドルから読み込んで持っておく
/// </summary>
public class DRAssetBundlePrefabStockManager : MonoBehaviour
{
	private static DRAssetBundlePrefabStockManager Instance = null;

	public static DRAssetBundlePrefabStockManager Inst
	{
		get
		{
			// The manager is created on first use. It is attached to an existing _OtherObjects
			// object, or to a new object of that name if none exists.
			if (Instance == null)
			{
				GameObject go = GameObject.Find("_OtherObjects");
				if (go == null)
				{
					go = new GameObject("_OtherObjects");
				}
				Instance = go.AddComponent<DRAssetBundlePrefabStockManager>();
			}
			return Instance;
		}
	}

	/// <summary>召喚のプレハブ(召喚IDの4桁の文字列ごと)</summary>
	private Dictionary<string, FilePrefab> SummonPrefabDict = new Dictionary<string, FilePrefab>();

	/// <summary>
	/// 召喚のプレハブを読み込む、読み込み済みなら onLoaded を呼ぶだけ
	/// </summary>
	public void AddSummonPrefab(StringBuilder summonName, Action onLoaded)
	{
		string key = summonName.ToString();
		FilePrefab file = null;
		if (!SummonPrefabDict.TryGetValue(key, out file))
		{
			file = new FilePrefab();
			SummonPrefabDict.Add(key, file);
			SysGame.Bundle.LoadPrefab(DRResourceConstant.Const.PREF_SUMMON_PATH + key + DRResourceConstant.Const.ASSETBUNDLE_EXTENSION, file, true);
		}
		StartCoroutine(WaitLoad(file, onLoaded));
	}

	private IEnumerator WaitLoad(FilePrefab file, Action onLoaded)
	{
		while (!file.isDone)
		{
			yield return 0;
		}
		// A failed load is logged, but the callback still runs afterwards.
		if (file.isError)
		{
			Debug.LogError("DRAssetBundlePrefabStockManager: " + file.error);
		}
		if (onLoaded != null)
		{
			onLoaded();
		}
	}

	/// <summary>
	/// 読み込み済みの召喚のプレハブ(なければ null)
	/// </summary>
	public GameObject GetSummonPrefab(string summonName)
	{
		FilePrefab file = null;
		if (!SummonPrefabDict.TryGetValue(summonName, out file) || !file.isDone)
		{
			return null;
		}
		return file.Prefab;
	}
}
