/*
 * Shows the chosen unit's name, cost and combined support correction percent, and greys out the
 * set button when the party cost would exceed the limit. On set, the unit is removed from every
 * slot of the current party and placed in the slot given by the indices in
 * DRTemporaryGameData.SupportUnitData; then the pending replacement is cleared and the previous
 * scene opens. SetUnitSelectManager must be called before OnSetButtonClick, because the scene
 * change reads the manager's slide-fade data.
 */
using UnityEngine;
using DRData;

/// <summary>
/// ユニット一覧（支援ユニット選択）で選んだユニットを確認して支援枠に設定するメニュー
/// </summary>
public class DRSelectSupportUnitMenuManager : MonoBehaviour
{
	public UILabel RefUnitNameLabel;
	public UILabel RefCostLabel;
	public UILabel RefCorrectionPercentLabel;

	/// <summary>設定ボタン（コストオーバー時はグレーアウト）</summary>
	public GameObject RefSetButtonObj;

	private DRUnitSelectUIManager UnitSelectManager;

	private DRDataPlayerUnitInstance SelectUnitData;

	public void SetUnitSelectManager(DRUnitSelectUIManager manager)
	{
		UnitSelectManager = manager;
	}

	/// <summary>
	/// 選択したユニットを表示する
	/// </summary>
	public void SetUpSelectUnitData(DRDataPlayerUnitInstance unitData)
	{
		SelectUnitData = unitData;

		RefUnitNameLabel.text = SelectUnitData.Name;
		RefCostLabel.text = string.Format(Localization.Get("Formation_Cost"), SelectUnitData.Cost.ToString());
		// The sum is formatted with "0.##"; for example, 12.5 and 3 give "15.5%", and 10 and 0
		// give "10%".
		RefCorrectionPercentLabel.text = (SelectUnitData.SupportUnitLevelCorrectionPercent + SelectUnitData.SupportUnitSkillLevelCorrectionPercent).ToString("0.##") + "%";

		bool isCostOver = IsCostOver(SelectUnitData);
		DRCommonUIUtility.ChangeButtonGrayOut(isCostOver, !isCostOver, RefSetButtonObj);
	}

	/// <summary>
	/// 設定ボタン。選んだ支援枠にユニットを入れて支援編成画面へ戻る
	/// </summary>
	public void OnSetButtonClick()
	{
		// Checked again on click, so pressing a greyed-out button only plays the error sound.
		if (SelectUnitData == null || IsCostOver(SelectUnitData))
		{
			SysGame.Sound.PlaySE("SE_Cmn_Error_Unit", null, 0);
			return;
		}

		var partySupportList = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[DRTemporaryGameData.SupportUnitData.NowSelectPartyListIndex];

		// 同じ部隊の別の枠に入っている場合はそこから外す
		for (int i = 0; i < partySupportList.Count; i++)
		{
			for (int j = 0; j < partySupportList[i].SupportUnitList.Count; j++)
			{
				// Matched by ID. Every slot in the current party that holds this unit is emptied,
				// including the target slot, before it is written below.
				if (partySupportList[i].SupportUnitList[j] != null && partySupportList[i].SupportUnitList[j].ID == SelectUnitData.ID)
				{
					partySupportList[i].SupportUnitList[j] = null;
				}
			}
		}

		// Assigned after the removal loop, so the unit ends up in exactly one slot of this party.
		partySupportList[DRTemporaryGameData.SupportUnitData.NowSelectPartyUnitListIndex]
			.SupportUnitList[DRTemporaryGameData.SupportUnitData.NowSelectSupportUnitListIndex] = SelectUnitData;
		DRTemporaryGameData.SupportUnitData.SelectReplaceSupportUnitData = null;

		SysGame.Sound.PlaySE("SE_Cmn_Select_Unit", null, 0);
		DRCommonUIUtility.ChangeScene(DRFormationDataListUIUtility.PreviousSceneName, UnitSelectManager.RefSlideFadeUIData);
	}

	/// <summary>
	/// 戻るボタン。メニューを閉じる
	/// </summary>
	public void OnReturnButton()
	{
		SelectUnitData = null;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 部隊のコスト（部隊ユニット＋置き換え後の支援ユニット）が上限を超えるか
	/// </summary>
	private static bool IsCostOver(DRDataPlayerUnitInstance unitData)
	{
		// Cost is the TotalCost of the party units plus the Cost of the supports, skipping the
		// selected unit and the unit being replaced, plus the new unit's Cost. For example, party
		// 40, supports 10 and 8 (8 replaced), new unit 12, max 60: 40+10+12 = 62, which is over.
		int partyIndex = DRTemporaryGameData.SupportUnitData.NowSelectPartyListIndex;
		int totalCost = 0;
		foreach (DRDataPlayerUnitInstance partyUnit in DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[partyIndex])
		{
			totalCost += (partyUnit != null) ? partyUnit.TotalCost : 0;
		}
		foreach (var supportUnits in DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyIndex])
		{
			foreach (DRDataPlayerUnitInstance supportUnit in supportUnits.SupportUnitList)
			{
				if (supportUnit == null || supportUnit.ID == unitData.ID)
				{
					continue;
				}
				if (DRTemporaryGameData.SupportUnitData.SelectReplaceSupportUnitData != null && DRTemporaryGameData.SupportUnitData.SelectReplaceSupportUnitData.ID == supportUnit.ID)
				{
					continue;
				}
				totalCost += supportUnit.Cost;
			}
		}
		// Strictly greater, so a total equal to PartyCostMax is allowed.
		return totalCost + unitData.Cost > DRDataManager.Instance.UserManager.Player.PartyCostMax;
	}
}
