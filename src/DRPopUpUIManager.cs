/*
 * Creates popups from settings, picking the prefab by the settings' runtime type and the parent
 * root and base depth by priority level. Each open popup is kept in PopUpList with the settings it
 * came from. Close and CloseAll only ask popups to close; an entry leaves the list when its popup
 * reports back through OnClosedPopUp. Count, IsFrontPopUp and the depth of a new popup ignore
 * popups that are already closing, while DRPopUpUtility.IsCreatedPopUp is set on Add and
 * recomputed on each removal.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 共通ポップアップの管理(02_CommonPopUpRoot)
/// 設定の種類に合わせてポップアップを生成し、優先順位ごとのルートに積む
/// </summary>
public class DRPopUpUIManager : MonoBehaviour
{
	#region インスペクター

	/// <summary>優先順位ごとのルート</summary>
	public GameObject RefPopupRootNormal;
	public GameObject RefPopupRootGame;
	public GameObject RefPopupRootSystem;
	public GameObject RefPopupRootCommunication;

	/// <summary>ポップアップのプレハブ</summary>
	public GameObject RefMessageBoxPrefab;
	public GameObject RefAttachmentBoxPrefab;
	public GameObject RefOriginalBoxPrefab;

	#endregion

	/// <summary>優先順位ごとの表示深度、同じ優先順位では後から出したものほど前</summary>
	private const int DepthNormal = 400;
	private const int DepthGame = 500;
	private const int DepthSystem = 600;
	private const int DepthCommunication = 700;
	/// <summary>
	/// Within a level, the nth popup sits at base + (n - 1) * 10.
	/// </summary>
	private const int DepthStep = 10;

	/// <summary>表示中のポップアップ(設定と、それから作ったポップアップ)</summary>
	private class PopUpEntry
	{
		public DRCommonPopUpUIBase.Settings Settings;
		public DRCommonPopUpUIBase PopUp;
	}

	private List<PopUpEntry> PopUpList = new List<PopUpEntry>();

	private static DRPopUpUIManager Instance = null;

	/// <summary>
	/// インスタンス(02_CommonPopUpRoot のもの)
	/// </summary>
	public static DRPopUpUIManager Inst
	{
		get
		{
			// Falls back to finding the object by name when Awake has not run yet or the instance
			// was destroyed, and returns null if no such object exists.
			if (Instance == null)
			{
				GameObject go = GameObject.Find("02_CommonPopUpRoot");
				if (go != null)
				{
					Instance = go.GetComponent<DRPopUpUIManager>();
				}
			}
			return Instance;
		}
	}

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		// The static is cleared only if it still points at this object, so a newer instance set in
		// its own Awake is kept.
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// ポップアップを最前面に追加
	/// </summary>
	public void Add(DRCommonPopUpUIBase.Settings settings)
	{
		GameObject prefab = null;
		// The checks run in this order and the first matching type wins; settings of none of these
		// types leave prefab null.
		if (settings is DRCommonPopUpMessageBox.Settings)
		{
			prefab = RefMessageBoxPrefab;
		}
		else if (settings is DRPopUpAttachmentBox.Settings)
		{
			prefab = RefAttachmentBoxPrefab;
		}
		else if (settings is DRPopUpOriginalBox.Settings)
		{
			prefab = RefOriginalBoxPrefab;
		}

		GameObject root = GetRoot(settings.PriorityLevel);
		GameObject popUpObj = DRUtility.Instantiate(prefab, root.transform);
		DRCommonPopUpUIBase popUp = popUpObj.GetComponent<DRCommonPopUpUIBase>();

		PopUpEntry entry = new PopUpEntry();
		entry.Settings = settings;
		entry.PopUp = popUp;
		// The entry is added before SetDepth so that Count includes this popup. With two Game
		// popups already open, Count returns 3 and the depth is 500 + 2 * 10 = 520.
		PopUpList.Add(entry);

		popUp.Initialize(settings);
		// 同じ優先順位で先に出ているものの上に置く(最初のものは基本の深度)
		popUp.SetDepth(GetBaseDepth(settings.PriorityLevel) + (Count(settings.PriorityLevel) - 1) * DepthStep);

		DRPopUpUtility.IsCreatedPopUp = true;
	}

	/// <summary>
	/// 指定した設定で出したポップアップを閉じる
	/// </summary>
	public void Close(DRCommonPopUpUIBase.Settings settings)
	{
		// Matches by settings reference, so the same Settings object passed to Add must be used;
		// settings with no entry are ignored.
		PopUpEntry entry = PopUpList.Find(e => e.Settings == settings);
		if (entry == null)
		{
			return;
		}
		entry.PopUp.Close();
	}

	/// <summary>
	/// 全てのポップアップを閉じる
	/// </summary>
	public void CloseAll()
	{
		// Iterates a copy because closing can lead to OnClosedPopUp removing entries, and List
		// enumeration fails if the live list changes.
		foreach (PopUpEntry entry in PopUpList.ToArray())
		{
			entry.PopUp.Close();
		}
	}

	/// <summary>
	/// ポップアップが閉じ終わった(DRCommonPopUpUIBase から呼ばれる)
	/// </summary>
	public void OnClosedPopUp(DRCommonPopUpUIBase popUp)
	{
		PopUpList.RemoveAll(e => e.PopUp == popUp);
		// Popups still closing remain in the list, so they keep this true until they report
		// closed.
		DRPopUpUtility.IsCreatedPopUp = (PopUpList.Count != 0);
	}

	/// <summary>
	/// 指定した優先順位で表示中のポップアップの数
	/// </summary>
	public int Count(DRCommonPopUpUIBase.EPriorityLevel priorityLevel)
	{
		int count = 0;
		foreach (PopUpEntry entry in PopUpList)
		{
			// Popups in the middle of closing are not counted.
			if (entry.Settings.PriorityLevel == priorityLevel && !entry.PopUp.IsClosing)
			{
				++count;
			}
		}
		return count;
	}

	/// <summary>システムのポップアップが出ているか</summary>
	public bool IsCreatedSystemPopUp()
	{
		return 0 < Count(DRCommonPopUpUIBase.EPriorityLevel.System);
	}

	/// <summary>通信のポップアップが出ているか</summary>
	public bool IsCreatedCommunicationPopUp()
	{
		return 0 < Count(DRCommonPopUpUIBase.EPriorityLevel.Communication);
	}

	/// <summary>
	/// 最前面(優先順位が一番高く、その中で一番後に出した)ポップアップか
	/// </summary>
	public bool IsFrontPopUp(DRCommonPopUpUIBase popUp)
	{
		PopUpEntry front = null;
		foreach (PopUpEntry entry in PopUpList)
		{
			if (entry.PopUp.IsClosing)
			{
				continue;
			}
			// Relies on the numeric order of EPriorityLevel. Using <= lets a later entry of equal
			// priority replace an earlier one, so the most recently added popup of the highest
			// level wins, and the result is false when nothing is open.
			if (front == null || front.Settings.PriorityLevel <= entry.Settings.PriorityLevel)
			{
				front = entry;
			}
		}
		return front != null && front.PopUp == popUp;
	}

	private GameObject GetRoot(DRCommonPopUpUIBase.EPriorityLevel priorityLevel)
	{
		switch (priorityLevel)
		{
			case DRCommonPopUpUIBase.EPriorityLevel.Game:			return RefPopupRootGame;
			case DRCommonPopUpUIBase.EPriorityLevel.System:			return RefPopupRootSystem;
			case DRCommonPopUpUIBase.EPriorityLevel.Communication:	return RefPopupRootCommunication;
		}
		// Normal and any unlisted level fall back to the normal root; GetBaseDepth does the same
		// with 400.
		return RefPopupRootNormal;
	}

	private int GetBaseDepth(DRCommonPopUpUIBase.EPriorityLevel priorityLevel)
	{
		switch (priorityLevel)
		{
			case DRCommonPopUpUIBase.EPriorityLevel.Game:			return DepthGame;
			case DRCommonPopUpUIBase.EPriorityLevel.System:			return DepthSystem;
			case DRCommonPopUpUIBase.EPriorityLevel.Communication:	return DepthCommunication;
		}
		return DepthNormal;
	}
}
