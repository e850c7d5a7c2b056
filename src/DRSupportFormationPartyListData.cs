/*
 * Drives one party row on a support-formation screen: its order label, leader icon, main-unit
 * views, the support-slot views under each main unit, the per-slot count labels and the
 * HP/recovery correction totals. SettingSupportFormationPartyData stores the party, the shared
 * slide-fade data, the manager and the party index, then pushes them into every main-unit view
 * and, through RefreshSupportUnitList, into every support-slot view. Support data is read from
 * DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList at PartyIndex, so both refresh
 * methods rely on that setup call having run. Update returns at once until the manager is set;
 * after that it refreshes the sortie countdown and scales and fades the support area each frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DRSupportFormationPartyListData : MonoBehaviour
{
	[Serializable]
	public class SupportUnits
	{
		/// <summary>
		/// Views for the support slots of one main unit; RefreshSupportUnitList addresses them as
		/// [main unit i][slot j].
		/// </summary>
		public List<DRSupportUnitData> SupportUnitDataList = new List<DRSupportUnitData>();
	}

	/// <summary>
	/// One set of labels filled by SettingCorrectionData, used both for the whole-party totals and
	/// for the single-unit view.
	/// </summary>
	[Serializable]
	public class CorrectionData
	{
		public UILabel HpValueLabel;
		public UILabel HpCorrectionValueLabel;
		public UILabel RecoveryValueLabel;
		public UILabel RecoveryCorrectionValueLabel;
		public UILabel PercentValueLabel;
	}

	[Serializable]
	public class SortieData
	{
		public GameObject SortieDataObj;
		public UILabel CountDownLabel;
	}

	/// <summary>
	/// Each entry needs a DRSupportFormationPartyUnitData component; entry j is paired with
	/// PartyData.PlayerUnitList[j], so that list must have at least as many items.
	/// </summary>
	public List<GameObject> RefPartyUnitDataList = new List<GameObject>();
	/// <summary>
	/// Index i here matches support data entry i and main unit i.
	/// </summary>
	public List<SupportUnits> RefSupportUnitsList = new List<SupportUnits>();
	public List<UILabel> RefSupportUnitNumLabelList = new List<UILabel>();
	public Transform RefSupportUnitsParentTransform;
	public UIWidget RefSupportUnitsParentWidget;
	public CorrectionData RefTotalPartyCorrectionData;
	public CorrectionData RefUnitCorrectionData;
	public UIWidget RefUnitCorrectionDataWidget;
	public Transform RefUnitCorrectionTargetArrowTransform;
	public SortieData RefSortieData;
	public UISprite RefPartyOrderSprite;
	public UILabel RefPartyOrderLabel;

	[SerializeField]
	UISprite RefPartyLeaderIconSprite;

	DRData.DRDataParty PartyData;
	DRSupportFormationPartyListManager SupportFormationPartyListManager;
	DRUIMoveSceneStart SlideFadeUIData;
	int PartyIndex;
	/// <summary>
	/// Set once the feedback time has been reached; from then on CheckCountDown stops and the label
	/// stays at zeros.
	/// </summary>
	bool IsAlreadyReturn;

	void Update()
	{
		if (SupportFormationPartyListManager == null) 
		{
			return;
		}

		CheckCountDown();

		// A party that is not focused is collapsed (0) in Formation mode and fully shown (1)
		// otherwise; the focused party follows the background tween, inverted in Formation mode,
		// e.g. tweenFactor 0.25 gives 0.75 in Formation and 0.25 in other modes.
		float targetHeight = SupportFormationPartyListManager.GetModeTypeID() == DRSupportFormationPartyListManager.ModeTypeID.Formation ? 0.0f : 1.0f;
		if (PartyIndex == SupportFormationPartyListManager.GetNowFocusPartyListID()) 
		{
			targetHeight = SupportFormationPartyListManager.GetModeTypeID() == DRSupportFormationPartyListManager.ModeTypeID.Formation ? 1.0f-SupportFormationPartyListManager.RefBackgroundTweenHeight.tweenFactor : SupportFormationPartyListManager.RefBackgroundTweenHeight.tweenFactor;
		}
		
		// Writes only when the height changed, and alpha takes the same value so the area fades as
		// it shrinks.
		if (targetHeight != RefSupportUnitsParentTransform.localScale.y)
		{
			RefSupportUnitsParentTransform.localScale = new Vector3(RefSupportUnitsParentTransform.localScale.x, targetHeight, RefSupportUnitsParentTransform.localScale.z);
			if (RefSupportUnitsParentWidget.alpha != targetHeight)
			{
				RefSupportUnitsParentWidget.alpha = targetHeight;
			}
		}
	}

	// パーティリストの情報を設定する
	public void SettingSupportFormationPartyData(DRData.DRDataParty partyData, DRUIMoveSceneStart slideFadeUIData, DRSupportFormationPartyListManager manager, int partyIndex)
	{
		PartyData = partyData;
		SlideFadeUIData = slideFadeUIData;
		SupportFormationPartyListManager = manager;
		PartyIndex = partyIndex;

		// e.g. Order 3 gives "PT3".
		RefPartyOrderLabel.text = "PT" + PartyData.Order.ToString();

		//Leaderアイコンの位置調整
		Vector3 leaderIconPos = RefPartyLeaderIconSprite.transform.localPosition;
		// Orders of two or more digits move the icon further from the wider label.
		leaderIconPos.x = GetLeaderIconPositionX(partyData.Order);
		RefPartyLeaderIconSprite.transform.localPosition = leaderIconPos;

		for (int j = 0, jMax = RefPartyUnitDataList.Count; j < jMax; ++j)
		{
			RefPartyUnitDataList[j].GetComponent<DRSupportFormationPartyUnitData>().SetUpUnitData(
				PartyData.PlayerUnitList[j],
				SlideFadeUIData,
				SupportFormationPartyListManager,
				j
				);
		}

		if (RefSortieData.SortieDataObj != null)
		{
			// The sortie block is shown only while the party has a sortie status.
			RefSortieData.SortieDataObj.SetActive(PartyData.SortieStatus.HasValue == true);
		}

		// Runs after the fields are stored: the countdown needs PartyData and both refreshes need
		// PartyIndex.
		CheckCountDown();
		RefreshSupportUnitList(); // 対象ユニットのパネルデータ生成
		RefreshSetSupportUnitNumData();
	}

	// 全ユニットのデータを更新する
	public void RefreshSupportUnitList()
	{
		// The multiplier is reset to 1.0 for each main unit, while the percent total keeps growing
		// across the whole party.
		decimal supportUnitTotalCorrectionValue = 1.0M;
		decimal supportUnitTotalCorrectionPercentValue = 0;

		int correctionHpSum = 0, correctionRecoverySum = 0;
		int addHpSum = 0, addRecoverySum = 0;

		List<DRTemporaryGameData.SelectPartyUnitData.SupportUnitsData> nowSupportUnitData = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex];

		for (int i = 0, iMax = nowSupportUnitData.Count; i < iMax; ++i)
		{
			supportUnitTotalCorrectionValue = 1.0M;

			List<DRData.DRDataPlayerUnitInstance> supportUnitList = nowSupportUnitData[i].SupportUnitList;

			for (int j = 0, jMax = supportUnitList.Count; j < jMax; ++j)
			{
				// ロックレベルがあるユニットリストでそのユニットのロックレベルを取得する
				int releaseRank = nowSupportUnitData[i].ReleaseRankList[j];
				bool isReleaseSlot = nowSupportUnitData[i].IsReleaseSlotList[j];
				// Empty slots still get SetUpUnitData with a null unit so their view shows lock
				// state; only filled slots add corrections below.
				RefSupportUnitsList[i].SupportUnitDataList[j].SetUpUnitData(supportUnitList[j], SlideFadeUIData, SupportFormationPartyListManager, i, releaseRank, isReleaseSlot);

				if (supportUnitList[j] == null)
				{
					continue;
				}
				// e.g. one support unit with level correction 0.1 and skill correction 0.05 makes
				// the multiplier 1.15.
				supportUnitTotalCorrectionValue += (decimal)supportUnitList[j].SupportUnitLevelCorrection + (decimal)supportUnitList[j].SupportUnitSkillLevelCorrection;
				supportUnitTotalCorrectionPercentValue += (decimal)supportUnitList[j].SupportUnitLevelCorrectionPercent + (decimal)supportUnitList[j].SupportUnitSkillLevelCorrectionPercent;


			}

			// A missing main unit counts as 0 HP and 0 recovery, so it adds nothing to either sum.
			int unitHp = PartyData.PlayerUnitList[i] != null ? PartyData.PlayerUnitList[i].HP : 0;
			int unitRecovery = PartyData.PlayerUnitList[i] != null ? PartyData.PlayerUnitList[i].Recovery : 0;

			//元値合計
			correctionHpSum += unitHp;
			correctionRecoverySum += unitRecovery;

			//修正＋元値合計
			addHpSum += (int)((decimal)unitHp * supportUnitTotalCorrectionValue);
			addRecoverySum += (int)((decimal)unitRecovery * supportUnitTotalCorrectionValue);
		}

		// The difference is the bonus from support units, shown next to the corrected total.
		int correctionAddHp = addHpSum - correctionHpSum;
		int correctionAddRecovery = addRecoverySum - correctionRecoverySum;

		SettingCorrectionData(RefTotalPartyCorrectionData, addHpSum, correctionAddHp, addRecoverySum, correctionAddRecovery, (float)supportUnitTotalCorrectionPercentValue);
	}

	public void RefreshSetSupportUnitNumData()
	{
		List<DRTemporaryGameData.SelectPartyUnitData.SupportUnitsData> nowSupportUnitData = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex];

		for (int i = 0, iMax = nowSupportUnitData.Count; i < iMax; ++i)
		{
			// Unlocked slots versus filled slots; the label shows them as a fraction, filled over
			// unlocked.
			int releaseUnitNum = nowSupportUnitData[i].IsReleaseSlotList.FindAll(unlock => unlock == true).Count;
			int setUnitNum = nowSupportUnitData[i].SupportUnitList.FindAll(unit => unit != null).Count;

			RefSupportUnitNumLabelList[i].text = string.Format(Localization.Get("Common_Count_Fraction"), setUnitNum.ToString(), releaseUnitNum.ToString());

			// Grey with an outline when nothing is unlocked or set, green when every unlocked slot
			// is filled, white otherwise.
			if (releaseUnitNum == 0 && setUnitNum == 0)
			{
				RefSupportUnitNumLabelList[i].color = new Color(0.67f, 0.67f, 0.67f, 1.0f); // #AAAAAA

				RefSupportUnitNumLabelList[i].effectStyle = UILabel.Effect.Outline;
				RefSupportUnitNumLabelList[i].effectDistance = new Vector2(1.2f, 1.2f);
			}
			else if (releaseUnitNum == setUnitNum)
			{
				RefSupportUnitNumLabelList[i].color = new Color(0.0f, 1.0f, 0.0f, 1.0f); // #00FF00
				RefSupportUnitNumLabelList[i].effectStyle = UILabel.Effect.None;
			}
			else
			{
				RefSupportUnitNumLabelList[i].color = Color.white;  // #FFFFFF
				RefSupportUnitNumLabelList[i].effectStyle = UILabel.Effect.None;
			}
		}
	}

	// 対象ユニットは選択可能かどうかの設定
	public void RefreshSupportPartyUnitSelectFrame(bool isEnable, int unitIndex)
	{
		for (int i = 0, iMax = RefPartyUnitDataList.Count; i < iMax; ++i)
		{
			// Only the unit at unitIndex gets a frame, and only when isEnable is true; false, or
			// an index outside the list, clears every frame.
			RefPartyUnitDataList[i].GetComponent<DRSupportFormationPartyUnitData>().SwitchSelectFrame(isEnable && i == unitIndex);
		}
	}

	/// <summary>
	/// The caller supplies the multiplier; truncation matches the party totals, e.g. recovery 250 ×
	/// 1.2 shows 300 with a bonus of 50.
	/// </summary>
	public void CalculateUnitCorrection(decimal correctionValue, float percentValue, int unitIndex)
	{
		int correctionHp = 0, addHp = 0;
		int correctionRecovery = 0, addRecovery = 0;


		int unitHp = PartyData.PlayerUnitList[unitIndex] != null ? PartyData.PlayerUnitList[unitIndex].HP : 0;
		int unitRecovery = PartyData.PlayerUnitList[unitIndex] != null ? PartyData.PlayerUnitList[unitIndex].Recovery : 0;

		correctionHp = (int)((decimal)unitHp * correctionValue);
		correctionRecovery = (int)((decimal)unitRecovery * correctionValue);

		addHp = correctionHp - unitHp;
		addRecovery = correctionRecovery - unitRecovery;


		// After filling the single-unit labels, the arrow is moved horizontally to sit under the
		// chosen unit, keeping its y and z.
		SettingCorrectionData(RefUnitCorrectionData, correctionHp, addHp, correctionRecovery, addRecovery, percentValue);

		//矢印位置調整
		RefUnitCorrectionTargetArrowTransform.localPosition = new Vector3(RefPartyUnitDataList[unitIndex].transform.localPosition.x, RefUnitCorrectionTargetArrowTransform.localPosition.y, RefUnitCorrectionTargetArrowTransform.localPosition.z);
	}

	public DRData.DRDataParty GetPartyData()
	{
		return PartyData;
	}

	public int GetPartyIndex()
	{
		return PartyIndex;
	}

	#region 共通処理
	/// <summary>
	/// The bonus values and the percent are put into localized formats; the percent is passed as
	/// the float's default string.
	/// </summary>
	void SettingCorrectionData(CorrectionData correctionData, int correctionHp, int addHp, int correctionRecovery, int addRecovery, float percent)
	{
		correctionData.HpValueLabel.text = correctionHp.ToString();
		correctionData.HpCorrectionValueLabel.text = string.Format(Localization.Get("Common_Correction"), addHp.ToString());

		correctionData.RecoveryValueLabel.text = correctionRecovery.ToString();
		correctionData.RecoveryCorrectionValueLabel.text = string.Format(Localization.Get("Common_Correction"), addRecovery.ToString());

		correctionData.PercentValueLabel.text = string.Format(Localization.Get("Formation_Support_Correction_Percent"), percent.ToString());
	}

	/// <summary>
	/// Each guard leaves the label untouched: already returned, no party, no sortie, no feedback
	/// time, or no countdown objects.
	/// </summary>
	void CheckCountDown()
	{
		if (IsAlreadyReturn == true)
		{
			return;
		}

		if (PartyData == null)
		{
			return;
		}

		if (PartyData.SortieStatus.HasValue == false)
		{
			return;
		}

		if (PartyData.FeedbackScheduledTime.HasValue == false)
		{
			return;
		}

		if (RefSortieData.SortieDataObj == null || RefSortieData.CountDownLabel == null)
		{
			return;
		}

		// CheckLimitTime decides whether the return time is reached; IsAlreadyReturn is set here
		// before the label is written.
		IsAlreadyReturn = DRCommonUIUtility.CheckLimitTime(DRServerTime.Time, PartyData.FeedbackScheduledTime.Value);
		TimeSpan diff = PartyData.FeedbackScheduledTime.Value - DRServerTime.Time;
		// Days fold into the hour field, e.g. 1 day 2 h 5 min 9 s shows "26", "05", "09".
		RefSortieData.CountDownLabel.text = Localization.Format("Common_CountDown_Time", (diff.Days * 24 + diff.Hours).ToString("D2"), diff.Minutes.ToString("D2"), diff.Seconds.ToString("D2"));

		if (IsAlreadyReturn == true)
		{
			// Once the limit is reached the label is forced to zeros instead of the remaining
			// difference.
			RefSortieData.CountDownLabel.text = Localization.Format("Common_CountDown_Time", "00", "00", "00");
		}

	}

	float GetLeaderIconPositionX(int partyOrder)
	{
		// Orders of 10 or more get a slightly smaller left offset than single-digit orders.
		return partyOrder >= 10 ? -206f : -215f;
	}
	#endregion 共通処理
}
