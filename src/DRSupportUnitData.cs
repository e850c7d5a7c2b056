/*
 * Fills one small support-unit icon in the support formation party list. SetUpUnitData stores the
 * unit, the calling list manager and the index of the supported party unit, shows the lock and
 * release rank for a closed slot, and hooks the icon button to OnSupportUnitButtonClick. That
 * handler passes the stored index back to the manager.
 */
using UnityEngine;
using DRData;

// 支援編成部隊リストに表示する支援ユニット（小アイコン）の設定をするスクリプト
public class DRSupportUnitData : DRSelectableUnitIconBase
{
	// 未解放枠の表示
	public GameObject RefLockObj;

	// 解放ランクの表示
	public UILabel RefReleaseRankLabel;

	// 支援先の部隊ユニット番号
	private int PartyUnitIndex;

	// 解放済みの枠か
	private bool IsReleaseSlot;

	// 呼び出し元
	private DRSupportFormationPartyListManager SupportFormationPartyListManager;

	// ユニットデータを入れる
	public void SetUpUnitData(DRDataPlayerUnitInstance unitData,
			DRUIMoveSceneStart slideFadeUIData,
			DRSupportFormationPartyListManager manager,
			int partyUnitIndex,
			int releaseRank,
			bool isReleaseSlot)
	{
		PlayerUnitData = unitData;
		SlideFadeUIData = slideFadeUIData;
		SupportFormationPartyListManager = manager;
		PartyUnitIndex = partyUnitIndex;
		IsReleaseSlot = isReleaseSlot;

		// 未解放の枠は解放ランクを表示する
		RefLockObj.SetActive(!IsReleaseSlot);
		if (RefReleaseRankLabel != null)
		{
			RefReleaseRankLabel.text = releaseRank.ToString();
		}

		// An empty slot hides the unit texture. The no-card marker shows only when the slot is
		// also released, so a locked empty slot shows just the lock.
		bool isEmptyUnit = CheckEmptyUnitData();
		UnitData.UnitIconTexture.gameObject.SetActive(!isEmptyUnit);
		if (UnitData.NoCardDataObj != null)
		{
			UnitData.NoCardDataObj.SetActive(isEmptyUnit && IsReleaseSlot);
		}

		// The button list is cleared and the message reset before the click handler is set, so
		// each call rebuilds the icon's buttons from a fresh state.
		UnitIconButtonDataList.Clear();
		ResetUnitButtonMessage();
		SettingButtonMessage("OnSupportUnitButtonClick", UIButtonMessage.Trigger.OnClick);
		SettingIconButton(UnitIconButtonDataList);

		// Unit assets are loaded only when the slot holds a unit.
		if (!isEmptyUnit)
		{
			SettingUnitAssetBundle(null);
		}
	}

	// 支援ユニットを押したら、支援先の部隊ユニットを選択する
	public void OnSupportUnitButtonClick()
	{
		SysGame.Sound.PlaySE("SE_Cmn_Select_Unit", null, 0);
		// Selecting the party unit is left to the manager; this icon only reports which party unit
		// it supports.
		SupportFormationPartyListManager.OnSelectSupportPartyUnit(PartyUnitIndex);
	}
}
