/*
 * Edits the battle item formation. SetUpItemFormation lays out the owned-item list and connects
 * each formation slot to OnFormationItemSelect. Choosing a list entry toggles a pending selection;
 * pressing a slot then places that item there or, with nothing selected, empties the slot. Every
 * change is written straight into BattleItemManager.CurrentFormationItems, saved to PlayerPrefs by
 * SaveFormation, and redrawn by RefreshAllItemData for both the slots and the visible list rows.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

/// <summary>
/// 作戦（バトルアイテム）の編成ポップアップ。
/// 所持アイテム一覧で選んだアイテムを編成枠に入れる、編成済みアイテムを補充する、枠から外す
/// </summary>
public class DRItemFormationPopUp : DRPopUpWindowBase
{
	/// <summary>
	/// 所持アイテム一覧で選択中のアイテム
	/// </summary>
	public class SelectItemInListData
	{
		/// <summary>
		/// IsSelect and ItemData change together: ItemData is non-null only while IsSelect is true.
		/// </summary>
		public bool IsSelect;
		public DRDataBattleItem ItemData;
	}

	/// <summary>編成枠（左・中・右）</summary>
	public List<DRFormationItemData> RefFormationItemDataList = new List<DRFormationItemData>();

	/// <summary>所持アイテム一覧</summary>
	public DRScrollListData RefPossessionItemListData;

	public List<DRSelectItemData> RefPossessionItemDataElementList = new List<DRSelectItemData>();

	private List<DRDataBattleItemOwned> ItemOwnedDataList = new List<DRDataBattleItemOwned>();

	private SelectItemInListData SelectItemInList = new SelectItemInListData();

	private DRUIMoveSceneStart SlideFadeUIData;

	void OnEnable()
	{
		// Drag notifications are registered only while the popup is enabled and removed in
		// OnDisable, keeping the two calls paired.
		RefPossessionItemListData.AddDragNotification();
	}

	void OnDisable()
	{
		RefPossessionItemListData.RemoveDragNotification();
	}

	void Update()
	{
		// The Android back button closes the popup the same way as the close button.
		if (IsPushingAndroidBackButton())
		{
			OnPushCloseButton();
		}
	}

	/// <summary>
	/// 編成と所持アイテム一覧をセットアップする。
	/// スライド演出を使わない場合（null）はすぐに表示する
	/// </summary>
	public void SetUpItemFormation(DRUIMoveSceneStart slideFadeUIData)
	{
		SlideFadeUIData = slideFadeUIData;
		SelectItemInList.IsSelect = false;
		SelectItemInList.ItemData = null;

		for (int i = 0; i < RefFormationItemDataList.Count; i++)
		{
			RefFormationItemDataList[i].OnItemSelectDelegate = OnFormationItemSelect;
		}

		ItemOwnedDataList = DRDataManager.Instance.BattleItemManager.GetSortedBattleItemOwnedList();
		int listCount = ItemOwnedDataList.Count;

		float topPosY = 0.0f;
		for (int i = 0; i < RefPossessionItemDataElementList.Count; i++)
		{
			// Same as i < listCount. Rows beyond the owned item count are hidden, so with no owned
			// items every row is inactive.
			bool isIndexValid = i <= listCount - 1;
			// Rows are stacked downward by the wrap item size. For example, with itemSize 100 they
			// sit at y = 0, -100, -200.
			RefPossessionItemDataElementList[i].gameObject.transform.localPosition = new Vector3(0, topPosY, 0);
			RefPossessionItemDataElementList[i].gameObject.SetActive(isIndexValid);
			if (isIndexValid && SlideFadeUIData != null)
			{
				Transform targetTransform = RefPossessionItemDataElementList[i].GetTweenParentTransform();
				// Each visible row is registered to slide horizontally from x = 800 to x = 0,
				// keeping its own height.
				SlideFadeUIData.AddMoveUI(targetTransform.gameObject, false,
					new Vector3(800.0f, targetTransform.localPosition.y, 0.0f),
					new Vector3(0.0f, targetTransform.localPosition.y, 0.0f),
					RefPossessionItemDataElementList[i].gameObject, "OnFinishSlideInMove",
					RefPossessionItemDataElementList[i].transform);
			}
			topPosY -= RefPossessionItemListData.WrapContent.itemSize;
		}

		// The scroll bar is shown only when there are items, and RefreshList is skipped for an
		// empty list.
		RefPossessionItemListData.ListScrollView.verticalScrollBar.gameObject.SetActive(listCount > 0);
		RefPossessionItemListData.DammyElementWidget.height = 1;
		if (listCount > 0)
		{
			RefPossessionItemListData.RefreshList(DRScrollListData.ListType.Vertical, listCount, OnItemElementVisible, true);
		}
		// Scrolls the list back to its top every time the popup is set up.
		RefPossessionItemListData.ListScrollBar.value = 0.0f;

		RefreshFormationItemData();
	}

	/// <summary>
	/// 所持アイテム一覧で選択中のアイテム
	/// </summary>
	public SelectItemInListData GetSelectItemInListData()
	{
		return SelectItemInList;
	}

	/// <summary>
	/// 編成済みのアイテムを上限（編成上限と所持数の少ない方）まで補充する
	/// </summary>
	public void SupplementationFormationItem(DRDataBattleItem item)
	{
		DRDataBattleItemManager.FormationItem[] formationItems = DRDataManager.Instance.BattleItemManager.CurrentFormationItems;
		for (int i = 0; i < formationItems.Length; i++)
		{
			// Every slot holding this item ID is refilled to GetFormationAmount; slots with other
			// items are untouched.
			if (formationItems[i] != null && formationItems[i].Item.ID == item.ID)
			{
				formationItems[i].Amount = GetFormationAmount(item);
			}
		}
		SaveFormation();
		SysGame.Sound.PlaySE("SE_Cmn_Select_Unit");
		RefreshAllItemData();
	}

	/// <summary>
	/// 所持アイテム一覧のアイテムを選択する（同じアイテムならば選択を外す）
	/// </summary>
	public void RefreshPossessionItemList(DRDataBattleItemOwned itemData)
	{
		// IsSelect is checked first, so ItemData is read only while a selection exists. Choosing
		// the selected item again clears the selection; choosing another item replaces it.
		bool isSameItem = SelectItemInList.IsSelect && SelectItemInList.ItemData.ID == itemData.Item.ID;
		SelectItemInList.IsSelect = !isSameItem;
		SelectItemInList.ItemData = isSameItem ? null : itemData.Item;
		RefreshAllItemData();
	}

	public void OnPushCloseButton()
	{
		DRPopUpUtility.Close(Settings);
	}

	/// <summary>
	/// 編成枠が押された時。
	/// 一覧でアイテムを選択中ならその枠に入れ（別の枠にあれば移す）、選択していなければ枠から外す
	/// </summary>
	private void OnFormationItemSelect(DRDataBattleItem itemData, DRFormationItemData.SlotType slotType)
	{
		DRDataBattleItemManager.FormationItem[] formationItems = DRDataManager.Instance.BattleItemManager.CurrentFormationItems;
		// SlotType is used directly as the array index, and a slot beyond the formation array is
		// ignored.
		int slotIndex = (int)slotType;
		if (slotIndex >= formationItems.Length)
		{
			return;
		}

		if (SelectItemInList.IsSelect)
		{
			DRDataBattleItem selectItem = SelectItemInList.ItemData;
			for (int i = 0; i < formationItems.Length; i++)
			{
				// An item may sit in only one slot: any slot already holding the selected ID is
				// cleared before placement. So moving an item from the left slot to the right
				// leaves the left empty, and whatever was in the target slot is replaced.
				if (formationItems[i] != null && formationItems[i].Item.ID == selectItem.ID)
				{
					formationItems[i] = null;
				}
			}
			formationItems[slotIndex] = new DRDataBattleItemManager.FormationItem(selectItem, GetFormationAmount(selectItem));
			SelectItemInList.IsSelect = false;
			SelectItemInList.ItemData = null;
			SysGame.Sound.PlaySE("SE_Cmn_Select_Unit");
		}
		else if (itemData != null)
		{
			formationItems[slotIndex] = null;
			SysGame.Sound.PlaySE("SE_Cmn_Unselect_Unit");
		}
		else
		{
			// An empty slot pressed with nothing selected changes nothing, so there is no save or
			// redraw.
			return;
		}

		SaveFormation();
		RefreshAllItemData();
	}

	/// <summary>
	/// 編成に持っていける数（編成上限と所持数の少ない方）
	/// </summary>
	private static int GetFormationAmount(DRDataBattleItem item)
	{
		DRDataBattleItemOwned owned = DRDataManager.Instance.BattleItemManager.GetBattleItemOwned(item.ID, false);
		// A missing owned record counts as zero. For example, a limit of 5 with 3 owned gives 3,
		// and none owned gives 0.
		int ownedAmount = (owned != null) ? owned.Amount : 0;
		return Mathf.Min(item.MaxFormationAmount, ownedAmount);
	}

	/// <summary>
	/// 編成を保存する（枠ごとにアイテムIDと数、空き枠は0,0）
	/// </summary>
	private static void SaveFormation()
	{
		List<long> values = new List<long>();
		foreach (DRDataBattleItemManager.FormationItem slot in DRDataManager.Instance.BattleItemManager.CurrentFormationItems)
		{
			// Two values per slot, ID then amount, in slot order. Three slots give six values, and
			// an empty slot writes 0, 0.
			values.Add(slot == null ? 0 : slot.Item.ID);
			values.Add(slot == null ? 0 : slot.Amount);
		}
		DRUtility.Data.PlayerPrefsWriteIDList(values, DRConstant.PlayerPrefsKeys.BattleItemFormation);
	}

	private void RefreshAllItemData()
	{
		RefreshFormationItemData();
		for (int i = 0; i < RefPossessionItemDataElementList.Count; i++)
		{
			DRSelectItemData element = RefPossessionItemDataElementList[i];
			// Each row reports its own current data index; inactive rows and indices past the
			// owned list are skipped.
			int index = element.GetNowIndex();
			if (!element.gameObject.activeSelf || index >= ItemOwnedDataList.Count)
			{
				continue;
			}
			element.SetUpItemData(this, ItemOwnedDataList[index], DRDataManager.Instance.BattleItemManager.CurrentFormationItems, index);
		}
	}

	private void RefreshFormationItemData()
	{
		DRDataBattleItemManager.FormationItem[] formationItems = DRDataManager.Instance.BattleItemManager.CurrentFormationItems;
		for (int i = 0; i < RefFormationItemDataList.Count; i++)
		{
			// Slots beyond the formation array are shown empty. Every slot also receives whether a
			// list item is currently selected.
			RefFormationItemDataList[i].SetUpItemData((i < formationItems.Length) ? formationItems[i] : null, SelectItemInList.IsSelect);
		}
	}

	private void OnItemElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
	{
		// Called by the scroll list when a row comes into view. realIndex is made non-negative
		// before it indexes the owned list, and indices past the end are ignored.
		realIndex = Mathf.Abs(realIndex);
		DRSelectItemData selectItemData = elementObject.GetComponent<DRSelectItemData>();
		if (selectItemData == null || realIndex >= ItemOwnedDataList.Count)
		{
			return;
		}

		selectItemData.SetUpItemData(this, ItemOwnedDataList[realIndex], DRDataManager.Instance.BattleItemManager.CurrentFormationItems, realIndex);
		if (SlideFadeUIData != null)
		{
			// When a slide-in is in use, it is told about this row's new position.
			SlideFadeUIData.RefreshAdditionalUIDataPosition(elementObject);
		}
	}
}
