/*
 * Fills one support slot in the formation-mode detail view. SetUpUnitData records where the slot
 * sits (party unit index and support slot index), whether it is released and whether it has a unit
 * to support. It then shows the lock, release rank, cost, correction percent and level. A click on
 * a usable slot writes the selection into DRTemporaryGameData.SupportUnitData and opens the unit
 * select scene to pick the unit for this slot.
 */
using UnityEngine;
using DRData;

// 支援編成の詳細（編成モード）で表示する支援枠の設定をするスクリプト
public class DRSupportUnitDetailData : DRSelectableUnitIconBase
{
	// 未解放枠の表示
	public GameObject RefLockObj;

	// 解放ランクの表示
	public UILabel RefReleaseRankLabel;

	// 支援ユニットのコスト
	public UILabel RefCostLabel;

	// 補正値（％）
	public UILabel RefCorrectionPercentLabel;

	// 支援先の部隊ユニット番号
	private int PartyUnitIndex;

	// 支援枠番号
	private int SupportSlotIndex;

	// 解放済みの枠か
	private bool IsReleaseSlot;

	// 支援先の部隊ユニットがいないか
	private bool IsEmptyPartyUnit;

	// 呼び出し元
	private DRSupportFormationPartyListManager SupportFormationPartyListManager;

	// ユニットデータを入れる
	public void SetUpUnitData(DRDataPlayerUnitInstance unitData,
			DRUIMoveSceneStart slideFadeUIData,
			DRSupportFormationPartyListManager manager,
			int partyUnitIndex,
			int supportSlotIndex,
			int releaseRank,
			bool isReleaseSlot,
			bool isEmptyPartyUnit)
	{
		PlayerUnitData = unitData;
		SlideFadeUIData = slideFadeUIData;
		SupportFormationPartyListManager = manager;
		PartyUnitIndex = partyUnitIndex;
		SupportSlotIndex = supportSlotIndex;
		IsReleaseSlot = isReleaseSlot;
		IsEmptyPartyUnit = isEmptyPartyUnit;

		RefLockObj.SetActive(!IsReleaseSlot);
		if (RefReleaseRankLabel != null)
		{
			RefReleaseRankLabel.text = releaseRank.ToString();
		}

		// An empty slot hides the unit texture. The no-card marker needs a released slot as well,
		// so a locked empty slot shows only the lock.
		bool isEmptyUnit = CheckEmptyUnitData();
		UnitData.UnitIconTexture.gameObject.SetActive(!isEmptyUnit);
		if (UnitData.NoCardDataObj != null)
		{
			UnitData.NoCardDataObj.SetActive(isEmptyUnit && IsReleaseSlot);
		}

		// Cost and correction stay blank for an empty slot, since there is no unit to read them
		// from.
		RefCostLabel.text = isEmptyUnit ? string.Empty : string.Format(Localization.Get("Formation_Cost"), PlayerUnitData.Cost.ToString());
		if (RefCorrectionPercentLabel != null)
		{
			// The shown value is the sum of the level and skill-level corrections with at most two
			// decimals: 12.5 plus 3 shows "15.5%", and 10 plus 5 shows "15%".
			RefCorrectionPercentLabel.text = isEmptyUnit ? string.Empty :
				(PlayerUnitData.SupportUnitLevelCorrectionPercent + PlayerUnitData.SupportUnitSkillLevelCorrectionPercent).ToString("0.##") + "%";
		}

		SettingLevelLabel();

		UnitIconButtonDataList.Clear();
		ResetUnitButtonMessage();
		SettingButtonMessage("OnSupportSlotButtonClick", UIButtonMessage.Trigger.OnClick);
		SettingIconButton(UnitIconButtonDataList);

		if (!isEmptyUnit)
		{
			SettingUnitAssetBundle(null);
		}
	}

	// 支援枠を押したら、ユニット一覧で支援ユニットを選ぶ
	public void OnSupportSlotButtonClick()
	{
		// 未解放の枠・支援先がいない枠は選べない
		if (!IsReleaseSlot || IsEmptyPartyUnit)
		{
			// A locked slot, or a slot whose party unit is missing, plays the error sound and
			// stops here, so no selection data is written.
			SysGame.Sound.PlaySE("SE_Cmn_Error_Unit", null, 0);
			return;
		}

		SysGame.Sound.PlaySE("SE_Cmn_Select_Unit", null, 0);

		// These four values tell the unit select scene which party, party unit and support slot
		// are being filled and which unit would be replaced. They are set before the scene change.
		DRTemporaryGameData.SupportUnitData.NowSelectPartyListIndex = SupportFormationPartyListManager.GetNowFocusPartyListID();
		DRTemporaryGameData.SupportUnitData.NowSelectPartyUnitListIndex = PartyUnitIndex;
		DRTemporaryGameData.SupportUnitData.NowSelectSupportUnitListIndex = SupportSlotIndex;
		DRTemporaryGameData.SupportUnitData.SelectReplaceSupportUnitData = PlayerUnitData;

		// The select UI is set up as a unit list for choosing a support unit, with
		// "SupportFormationScene" and a title key passed along, before ChangeScene runs.
		DRFormationDataListUIUtility.SetUpUnitSelectUI(
				DRFormationDataListUIUtility.ListTypeID.Unit,
				DRFormationDataListUIUtility.UITypeID.PartyUnitSelect,
				DRFormationDataListUIUtility.SelectTypeID.SupportUnit,
				"SupportFormationScene",
				"Formation_UnitSelect_Deck");
		ChangeScene("UnitSelectScene", SlideFadeUIData);
	}
}
