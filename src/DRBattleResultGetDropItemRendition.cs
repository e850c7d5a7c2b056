/*
 * Lays out the drops from a quest result as a grid of icon cells under one parent, one cell per
 * drop. Each cell's icon texture is loaded according to the drop's type, and its "New" child is
 * shown or hidden from the drop's flag. Initialize first destroys the cells it created on the
 * previous call, so calling it again replaces the grid instead of adding to it. The next button is
 * hidden before the loop and shown again after it, both within the same call.
 * ResetGroupDataPosition works separately and only moves the list container back to where it was
 * first seen.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// リザルトの獲得アイテム演出。獲得したユニット・装備・アイテムのアイコンを並べ、
/// 並べ終わったら画面の次へボタンを出す。
/// </summary>
public class DRBattleResultGetDropItemRendition : MonoBehaviour
{
	/// <summary> アイコン一つのプレハブ（UITexture と "New" という名前の子を持つ） </summary>
	[SerializeField]
	private GameObject RefItemGroupPf;
	/// <summary> アイコンを並べる親 </summary>
	[SerializeField]
	private Transform RefItemGroupParent;
	/// <summary> リスト全体（表示位置を初期化する） </summary>
	[SerializeField]
	private Transform RefGroupDataTrans;
	/// <summary> 画面の次へボタン </summary>
	[SerializeField]
	private GameObject RefScreenNextButtonObj;
	/// <summary> 1行に並べる数 </summary>
	[SerializeField]
	private int ColumnCount = 5;
	/// <summary> アイコンの間隔 </summary>
	[SerializeField]
	private Vector2 CellSize = new Vector2(110f, 130f);

	private List<GameObject> ItemGroupList = new List<GameObject>();
	private Vector3 DefaultGroupDataPosition;
	private bool IsSetDefaultPosition;

	/// <summary>
	/// 獲得したものを並べる
	/// </summary>
	public void Initialize(List<DRPutQuestResultNetworkData.DropInfo> dropItemList)
	{
		ResetItemGroupList();
		SwitchScreenNextButton(false);

		for (int i = 0; i < dropItemList.Count; i++)
		{
			DRPutQuestResultNetworkData.DropInfo info = dropItemList[i];
			GameObject cell = DRUtility.Instantiate(RefItemGroupPf, RefItemGroupParent);
			// Cells fill row by row, growing right and down: with ColumnCount 5 and CellSize (110,
			// 130), drop 7 sits in column 2, row 1, at (220, -130). ColumnCount must be positive
			// because the index is divided by it.
			cell.transform.localPosition = new Vector3((i % ColumnCount) * CellSize.x, -(i / ColumnCount) * CellSize.y, 0f);

			UITexture icon = cell.GetComponentInChildren<UITexture>();
			if (icon != null)
			{
				// Drop types other than these three leave the icon texture as the prefab has it.
				switch (info.Type)
				{
					case DRPutQuestResultNetworkData.EDropType.Unit:
						DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, info.Unit, icon);
						break;
					case DRPutQuestResultNetworkData.EDropType.Equipment:
						DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexEquipmentIcon, info.Equipment, icon);
						break;
					case DRPutQuestResultNetworkData.EDropType.Item:
						DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexItem, info.Item, icon);
						break;
				}
			}

			Transform newMark = cell.transform.Find("New");
			if (newMark != null)
			{
				newMark.gameObject.SetActive(info.IsNew);
			}
			ItemGroupList.Add(cell);
		}

		SwitchScreenNextButton(true);
	}

	/// <summary>
	/// リストの表示位置を最初に戻す
	/// </summary>
	public void ResetGroupDataPosition()
	{
		if (RefGroupDataTrans == null)
		{
			return;
		}
		// The first call records the container's current position as the default, and every later
		// call moves it back there.
		if (!IsSetDefaultPosition)
		{
			DefaultGroupDataPosition = RefGroupDataTrans.localPosition;
			IsSetDefaultPosition = true;
		}
		RefGroupDataTrans.localPosition = DefaultGroupDataPosition;
	}

	/// <summary>
	/// 並べたアイコンを消す
	/// </summary>
	public void ResetItemGroupList()
	{
		foreach (GameObject cell in ItemGroupList)
		{
			if (cell != null)
			{
				Destroy(cell);
			}
		}
		ItemGroupList.Clear();
	}

	/// <summary>
	/// 画面の次へボタンを出すか
	/// </summary>
	public void SwitchScreenNextButton(bool isActive)
	{
		if (RefScreenNextButtonObj != null)
		{
			RefScreenNextButtonObj.SetActive(isActive);
		}
	}
}
