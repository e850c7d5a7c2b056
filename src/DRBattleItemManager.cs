/*
 * Holds the battle item slots in formation order, plus a static Inst that is set in Awake and
 * cleared on destroy. OnStartScene fills each slot from the current formation, and BattleResume
 * restores saved amounts and cool times. GetInformationOfUsedItems gathers the used items, and
 * SaveUsedItems stores them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトルに持ち込んだアイテム（遺物）のスロットをまとめる。
/// 編成からスロットを作り、使った個数を結果通信と中断保存に渡す。
/// </summary>
public class DRBattleItemManager : MonoBehaviour
{
	public static DRBattleItemManager Inst { get; private set; }

	/// <summary> アイテムスロット（編成の並び順） </summary>
	public DRBattleItemCtrl[] RefBattleItemCtrls;
	/// <summary> スロットのUIの親 </summary>
	[SerializeField]
	private GameObject RefBattleItemUIObj;

	/// <summary> 初期化が終わったか </summary>
	public bool IsEndInitializeSetting { get; private set; }

	void Awake()
	{
		Inst = this;
	}

	void OnDestroy()
	{
		// Inst is cleared only if it still points here, so a newer instance that has already taken
		// over is kept.
		if (Inst == this)
		{
			Inst = null;
		}
	}

	void OnStartScene()
	{
		DRData.DRDataBattleItemManager.FormationItem[] formation = DRData.DRDataManager.Instance.BattleItemManager.CurrentFormationItems;
		for (int i = 0; i < RefBattleItemCtrls.Length; i++)
		{
			// Slots beyond the formation's length are set up empty, and formation entries beyond
			// the slot count are ignored.
			RefBattleItemCtrls[i].Setup(i < formation.Length ? formation[i] : null);
		}
		IsEndInitializeSetting = true;
	}

	/// <summary>
	/// アイテムスロットを表示するか
	/// </summary>
	public void ShowBattleItemUI(bool isShow)
	{
		if (RefBattleItemUIObj != null)
		{
			NGUITools.SetActive(RefBattleItemUIObj, isShow);
		}
	}

	/// <summary>
	/// 中断復帰：スロットごとの残り個数とクールタイムを戻す
	/// </summary>
	public void BattleResume()
	{
		DRBattleResumeManager.BattleItemResumeData data = DRBattleResumeManager.BattleItemData;
		if (data == null)
		{
			return;
		}
		// Only as many slots as both the scene and the saved data have are restored; with no saved
		// data nothing changes.
		for (int i = 0; i < RefBattleItemCtrls.Length && i < data.BattleItemSlotData.Count; i++)
		{
			DRBattleResumeManager.BattleItemResumeData.ItemSlotResumeData slot = data.BattleItemSlotData[i];
			RefBattleItemCtrls[i].Resume(slot.ItemAmount, slot.CooldownDuration);
		}
	}

	/// <summary>
	/// バトルで使ったアイテムと個数（使わなかったスロットは含めない）
	/// </summary>
	public List<DRData.DRDataBattleItemManager.FormationItem> GetInformationOfUsedItems()
	{
		List<DRData.DRDataBattleItemManager.FormationItem> usedItems = new List<DRData.DRDataBattleItemManager.FormationItem>();
		foreach (DRBattleItemCtrl ctrl in RefBattleItemCtrls)
		{
			// Only slots with an item and at least one use are added, with the count used rather
			// than the count left. For example, 3 brought and 1 left records 2.
			if (ctrl == null || ctrl.BattleItemData == null || ctrl.UsedAmount <= 0)
			{
				continue;
			}
			usedItems.Add(new DRData.DRDataBattleItemManager.FormationItem(ctrl.BattleItemData, ctrl.UsedAmount));
		}
		return usedItems;
	}

	/// <summary>
	/// 中断保存：ここまでに使ったアイテムを使用履歴に残す
	/// </summary>
	public void SaveUsedItems()
	{
		DRData.DRDataManager.Instance.BattleItemManager.SaveUsedItems(GetInformationOfUsedItems());
	}
}
