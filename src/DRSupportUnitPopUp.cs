/*
 * Popup that lists the support slots attached to one party unit, built either from saved slot info
 * or from the in-progress formation data. Both Initialize overloads turn their input into parallel
 * lists of units, release flags and release ranks, and then hand them to Setup. Setup fills each
 * slot widget and sums the correction percent of the units it shows. Each close button sets
 * IsGoToSupportFormation before DRPopUpUtility.Close, so the flag is ready for the caller when the
 * popup is gone.
 */
using System.Collections.Generic;
using UnityEngine;
using DRData;

/// <summary>
/// 部隊ユニットに付いている支援ユニットを表示するポップアップ。
/// 支援編成ボタンで閉じると、呼び出し元が支援編成画面へ遷移する
/// </summary>
public class DRSupportUnitPopUp : DRPopUpWindowBase
{
	/// <summary>支援枠の表示データ</summary>
	[System.Serializable]
	public class SupportSlotData
	{
		/// <summary>
		/// The lists passed to Setup are matched to these widgets by index.
		/// </summary>
		public UILabel UnitNameLabel;
		public UILabel CostLabel;
		public GameObject EmptyObj;
		public GameObject LockObj;
		public UILabel ReleaseRankLabel;
	}

	/// <summary>支援編成画面への遷移データ</summary>
	public DRSceneChange RefSceneChange;

	public UILabel RefUnitNameLabel;

	/// <summary>支援枠（3枠）</summary>
	public List<SupportSlotData> RefSupportSlotDataList = new List<SupportSlotData>();

	/// <summary>支援ユニットの補正値（％）合計</summary>
	public UILabel RefCorrectionPercentLabel;

	/// <summary>支援編成画面へ移動するか（閉じた時に呼び出し元が見る）</summary>
	public bool IsGoToSupportFormation { get; private set; }

	/// <summary>移動前に編成変更のチェックが必要か</summary>
	public bool IsCheckFormationChange { get; private set; }

	void Update()
	{
		// The Android back button acts like the close button, so it never leads to the support
		// formation screen.
		if (IsPushingAndroidBackButton())
		{
			OnPushCloseButton();
		}
	}

	/// <summary>
	/// 保存済みの支援枠情報から表示する
	/// </summary>
	public void Initialize(DRDataPlayerUnitInstance unitData, List<DRDataSupportSlotInfo> supportSlotList, bool isCheckFormationChange)
	{
		List<DRDataPlayerUnitInstance> supportUnitList = new List<DRDataPlayerUnitInstance>();
		List<bool> isReleaseList = new List<bool>();
		List<int> releaseRankList = new List<int>();
		for (int i = 0; i < supportSlotList.Count; i++)
		{
			isReleaseList.Add(supportSlotList[i].IsReleased);
			releaseRankList.Add(supportSlotList[i].ReleaseLevel);
			// A locked slot contributes null, so a unit left in a closed slot is neither shown nor
			// counted in the total.
			supportUnitList.Add(supportSlotList[i].IsReleased ? supportSlotList[i].DBData.PlayerUnit : null);
		}
		Setup(unitData, supportUnitList, isReleaseList, releaseRankList, isCheckFormationChange);
	}

	/// <summary>
	/// 編成中（一時データ）の支援枠情報から表示する
	/// </summary>
	public void Initialize(DRDataPlayerUnitInstance unitData, DRTemporaryGameData.SelectPartyUnitData.SupportUnitsData supportUnitsData, bool isCheckFormationChange)
	{
		Setup(unitData, supportUnitsData.SupportUnitList, supportUnitsData.IsReleaseSlotList, supportUnitsData.ReleaseRankList, isCheckFormationChange);
	}

	/// <summary>支援編成ボタン</summary>
	public void OnGoToSupportFormationButtonClick()
	{
		// The flag is set before Close so that it already holds true when the caller checks it.
		IsGoToSupportFormation = true;
		DRPopUpUtility.Close(Settings);
	}

	public void OnPushCloseButton()
	{
		IsGoToSupportFormation = false;
		DRPopUpUtility.Close(Settings);
	}

	private void Setup(DRDataPlayerUnitInstance unitData, List<DRDataPlayerUnitInstance> supportUnitList, List<bool> isReleaseList, List<int> releaseRankList, bool isCheckFormationChange)
	{
		// Reset on every Setup, so a reused popup does not carry over an earlier true.
		IsGoToSupportFormation = false;
		IsCheckFormationChange = isCheckFormationChange;

		if (RefUnitNameLabel != null)
		{
			RefUnitNameLabel.text = (unitData != null) ? unitData.Name : string.Empty;
		}

		float totalPercent = 0f;
		for (int i = 0; i < RefSupportSlotDataList.Count; i++)
		{
			SupportSlotData slot = RefSupportSlotDataList[i];
			// Slots beyond the given lists count as locked, and a released slot with no entry in
			// supportUnitList counts as empty. With three widgets and two release flags, the third
			// slot shows locked.
			bool isRelease = i < isReleaseList.Count && isReleaseList[i];
			DRDataPlayerUnitInstance supportUnit = (isRelease && i < supportUnitList.Count) ? supportUnitList[i] : null;

			slot.LockObj.SetActive(!isRelease);
			slot.EmptyObj.SetActive(isRelease && supportUnit == null);
			slot.UnitNameLabel.text = (supportUnit != null) ? supportUnit.Name : string.Empty;
			slot.CostLabel.text = (supportUnit != null) ? string.Format(Localization.Get("Formation_Cost"), supportUnit.Cost.ToString()) : string.Empty;
			// The release rank is written only when a value exists for that index; otherwise the
			// label keeps its earlier text.
			if (slot.ReleaseRankLabel != null && i < releaseRankList.Count)
			{
				slot.ReleaseRankLabel.text = releaseRankList[i].ToString();
			}

			if (supportUnit != null)
			{
				// Only released slots that hold a unit add to the total. Units of 5.5 and 4 give
				// "9.5%", and no units give "0%".
				totalPercent += supportUnit.SupportUnitLevelCorrectionPercent + supportUnit.SupportUnitSkillLevelCorrectionPercent;
			}
		}

		if (RefCorrectionPercentLabel != null)
		{
			RefCorrectionPercentLabel.text = totalPercent.ToString("0.##") + "%";
		}
	}
}
