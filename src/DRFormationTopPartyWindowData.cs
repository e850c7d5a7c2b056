/*
 * Shows a formation party's corrected total HP, total recovery, total cost and leader skill in
 * labels. RefreshPartyWindowData sums each non-null unit's HP and recovery, scales each unit by a
 * factor built from its released support slots, and stores the corrected totals and their
 * increases in fields. While the object is enabled, events from DRGlobalCalculateManager call
 * label setters that read those fields, switching each label between the white corrected total and
 * green increase text. Every frame, Update fades labels with a positive increase using the
 * manager's tween value. RefreshPartyWindowData must run first, or the fields stay at zero.
 */
using System;
using UnityEngine;

/// <summary>
/// フォーメーショントップでのパーティウィンドウ
/// </summary>
public class DRFormationTopPartyWindowData : MonoBehaviour
{
	/// <summary>
	/// Serializable so Unity shows and saves these label references as one group on WindowData.
	/// </summary>
	[Serializable]
	public class PartyWindowData
	{
		/// <summary>パーティHP</summary>
		public UILabel TotalHpLabel;
		/// <summary>ドロップUP</summary>
		public UILabel TotalRecoveryLabel;
		/// <summary>リーダースキル名</summary>
		public UILabel LeaderSkillNameLabel;
		/// <summary>リーダースキル説明</summary>
		public UILabel LeaderSkillDescriptionLabel;

		// 使用コスト
		public UILabel TotalCostLabel;
	}

	/// <summary>パーティ画面データ</summary>
	public PartyWindowData WindowData;

	/// <summary>ステータスUP補正後のトータルHP</summary>
	private int CorrectionTotalHp = 0;
	/// <summary>ステータスUP補正後のトータル回復力</summary>
	private int CorrectionTotalRecovery = 0;
	/// <summary>トータル補正増加量</summary>
	private int AddHp = 0;
	/// <summary>トータル補正増加量</summary>
	private int AddRecovery = 0;

	/// <summary>
	/// Runs every frame, so label alpha follows the manager's tween for as long as the object is
	/// active.
	/// </summary>
	private void Update()
	{
		// HPと回復力のパラメータ更新
		UpdateParameterDataTween();
	}

	/// <summary>
	/// Each event drives two handlers. The level-tween start restores both corrected totals, and
	/// the sub-data tween start switches both labels to increase text, so whichever event fired
	/// last decides what each label shows.
	/// </summary>
	private void OnEnable()
	{
		// 総合HPの変更通知を受ける
		DRGlobalCalculateManager.OnUnitLevelTweenStart += SettingTotalHpLabel;
		// HP補正値の変更通知を受ける
		DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingCorrectionHpValueLabel;
		// 総合回復力の変更通知を受ける
		DRGlobalCalculateManager.OnUnitLevelTweenStart += SettingTotalRecoveryLabel;
		// 回復力補正値の変更通知を受ける
		DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingCorrectionRecoveryValueLabel;
	}

	/// <summary>
	/// Removes the same four handlers added in OnEnable so the static events stop rewriting this
	/// window's labels while it is disabled; keep both lists matched.
	/// </summary>
	private void OnDisable()
	{
		// 総合HPの変更通知を解除する
		DRGlobalCalculateManager.OnUnitLevelTweenStart -= SettingTotalHpLabel;
		// HP補正値の変更通知を解除する
		DRGlobalCalculateManager.OnUnitSubDataTweenStart -= SettingCorrectionHpValueLabel;
		// 総合回復力の変更通知を解除する
		DRGlobalCalculateManager.OnUnitLevelTweenStart -= SettingTotalRecoveryLabel;
		// 回復力補正値の変更通知を解除する
		DRGlobalCalculateManager.OnUnitSubDataTweenStart -= SettingCorrectionRecoveryValueLabel;
	}

	/// <summary>
	/// パーティ画面データの更新
	/// </summary>
	/// <param name="partyData">変更情報</param>
	public void RefreshPartyWindowData(DRData.DRDataParty partyData, int maxCost)
	{
		// リーダーのユニットがゼロあるいはセットされているブロックが0の空パーティだった場合
		if (partyData.PlayerUnitList == null || partyData.PlayerUnitList.Count <= 0 ||
			partyData.PlayerUnitList.TrueForAll(data => data == null))
		{
			// パーティの合計コストのみ表示
			WindowData.TotalCostLabel.text = Localization.Format("Formation_TotalCost_Small_Value",
																 DRCommonUIUtility.GetTotalCostAndMaxCostString(0, maxCost));

			// Empty party: only the cost shows, as 0 against maxCost. The stored totals and
			// increases are not reset here, so they keep the previous refresh's values.
			WindowData.TotalHpLabel.gameObject.SetActive(false);
			WindowData.TotalRecoveryLabel.gameObject.SetActive(false);
			WindowData.LeaderSkillNameLabel.gameObject.SetActive(false);
			WindowData.LeaderSkillDescriptionLabel.gameObject.SetActive(false);
			return;
		}
		else
		{
			// Shows the labels again in case an earlier empty-party refresh hid them.
			WindowData.TotalHpLabel.gameObject.SetActive(true);
			WindowData.TotalRecoveryLabel.gameObject.SetActive(true);
			WindowData.LeaderSkillNameLabel.gameObject.SetActive(true);
			WindowData.LeaderSkillDescriptionLabel.gameObject.SetActive(true);
		}
		// The uncorrected sums are used only to derive AddHp and AddRecovery.
		int total_hp = 0;				//<==四捨五入前補正前合計体力
		int total_recovery = 0;		//<==四捨五入前補正前合計回復
		CorrectionTotalHp = 0;			//<==四捨五入前補正後合計体力
		CorrectionTotalRecovery = 0;	//<==四捨五入前補正後合計回復
		int total_cost = 0;	// 合計コスト
		// The factor restarts at 1.0 for each unit and grows by every released, occupied support's
		// level and skill corrections. For example, supports adding 0.3 and 0.2 give 1.5.
		float correction_fill_val = 1.0f;  //補正係数

		// SupportSlots is indexed in step with PlayerUnitList, so it needs an entry for every
		// index holding a non-null unit.
		for (int i = 0; i < partyData.PlayerUnitList.Count; i++)
		{
			// nullはパス
			if (partyData.PlayerUnitList[i] == null)
			{
				// A null slot adds no cost, HP or recovery, and its support slots are not read.
				continue;
			}

			//補正係数リセット
			correction_fill_val = 1.0f;

			//パーティユニットのコストを合計に加算
			total_cost += partyData.PlayerUnitList[i].TotalCost;

			//支援ユニットのコストを合計に加算
			for (int supportIndex = 0; supportIndex < partyData.SupportSlots[i].Count; supportIndex++)
			{
				// 未解放ならなにもしない
				total_cost += (partyData.SupportSlots[i][supportIndex].IsReleased && partyData.SupportSlots[i][supportIndex].DBData.PlayerUnit != null) ? partyData.SupportSlots[i][supportIndex].DBData.PlayerUnit.Cost : 0;

				// 未解放またはユニットが存在しないならなにもしない
				if (!partyData.SupportSlots[i][supportIndex].IsReleased ||
					(partyData.SupportSlots[i][supportIndex].DBData.PlayerUnit == null))
				{
					// Unreleased or empty support slots add neither cost nor correction.
					continue;
				}

				// 支援ユニットのレベル補正値 ＋ 支援ユニットのスキル取得スロット補正値を加算する
				correction_fill_val += partyData.SupportSlots[i][supportIndex].DBData.PlayerUnit.SupportUnitLevelCorrection
					+ partyData.SupportSlots[i][supportIndex].DBData.PlayerUnit.SupportUnitSkillLevelCorrection;
			}


			total_hp += partyData.PlayerUnitList[i].HP;
			total_recovery += partyData.PlayerUnitList[i].Recovery;
			// Each unit is truncated on its own before summing, so fractions are dropped per unit.
			// For example, HP 1001 at factor 1.5 adds 1501, not 1501.5.
			CorrectionTotalHp += (int)(decimal)(partyData.PlayerUnitList[i].HP * correction_fill_val);
			CorrectionTotalRecovery += (int)(decimal)(partyData.PlayerUnitList[i].Recovery * correction_fill_val);
		}

		// 上昇量を求める
		AddHp = CorrectionTotalHp - total_hp;
		// Increases are zero when no support adds correction, which keeps both labels on the plain
		// white totals.
		AddRecovery = CorrectionTotalRecovery - total_recovery;

		// Starts with the corrected totals; the green increase text appears only when a sub-data
		// tween event fires.
		SettingTotalHpLabel();
		SettingTotalRecoveryLabel();
		// パーティの合計コストを表示
		WindowData.TotalCostLabel.text = Localization.Format("Formation_TotalCost_Small_Value",
															DRCommonUIUtility.GetTotalCostAndMaxCostString(total_cost, maxCost));

		// Index 0 is the leader, and only its leader skill is shown. If index 0 is null but other
		// units are not, the skill labels stay visible but blank.
		if (partyData.PlayerUnitList[0] != null && partyData.PlayerUnitList[0].LeaderSkill != null)
		{
			// Turns the two-character sequence backslash-n in the description into real line
			// breaks.
			WindowData.LeaderSkillNameLabel.text = partyData.PlayerUnitList[0].LeaderSkill.Name;
			WindowData.LeaderSkillDescriptionLabel.text
				= partyData.PlayerUnitList[0].LeaderSkill.Description.Replace("\\n", "\n");
		}
		else
		{
			WindowData.LeaderSkillNameLabel.text = string.Empty;
			WindowData.LeaderSkillDescriptionLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// 総合HPを補正HP値に切り替える
	/// </summary>
	private void SettingTotalHpLabel()
	{
		// Keeps the current alpha so switching text does not break the running fade.
		WindowData.TotalHpLabel.text = CorrectionTotalHp.ToString();
		WindowData.TotalHpLabel.color = new Color(1, 1, 1, WindowData.TotalHpLabel.alpha);
	}

	/// <summary>
	/// HP強化値へ切り替える
	/// </summary>
	private void SettingCorrectionHpValueLabel()
	{
		// 強化値が不正かHP値が上昇していない
		if ((AddHp <= 0))
		{
			// With no positive increase there is nothing to show, so the label falls back to the
			// total.
			SettingTotalHpLabel();
			return;
		}

		// 上昇が正の場合にテキスト切替
		WindowData.TotalHpLabel.text
			= string.Format(Localization.Get("Common_Now_Doping"), AddHp.ToString());
		// Green marks the increase text; alpha is kept as it is.
		WindowData.TotalHpLabel.color = new Color(0, 1, 0, WindowData.TotalHpLabel.alpha);
	}

	/// <summary>
	/// 回復力HPを補正回復力値に切り替える
	/// </summary>
	private void SettingTotalRecoveryLabel()
	{
		WindowData.TotalRecoveryLabel.text = CorrectionTotalRecovery.ToString();
		WindowData.TotalRecoveryLabel.color = new Color(1, 1, 1, WindowData.TotalRecoveryLabel.alpha);

	}

	/// <summary>
	/// 回復力強化値へ切り替える
	/// </summary>
	private void SettingCorrectionRecoveryValueLabel()
	{
		// 強化値が不正かHP値が上昇していない
		if ((AddRecovery <= 0))
		{
			SettingTotalRecoveryLabel();
			return;
		}

		// 上昇が正の場合にテキスト切替
		WindowData.TotalRecoveryLabel.text
			= string.Format(Localization.Get("Common_Now_Doping"), AddRecovery.ToString());
		WindowData.TotalRecoveryLabel.color = new Color(0, 1, 0, WindowData.TotalRecoveryLabel.alpha);

	}

	/// <summary>
	/// HPと回復力のパラメータ情報をアニメーション
	/// </summary>
	protected virtual void UpdateParameterDataTween()
	{
		// Without the manager there is no tween value, so the labels keep their last text and
		// alpha.
		if (DRGlobalCalculateManager.Inst == null)
		{
			return;
		}

		#region HP表示関係のアニメーション

		// 上昇が正の場合にテキスト切替
		if ((AddHp > 0))
		{
			// The alpha follows the manager's tween value, so the total and increase texts fade in
			// step.
			WindowData.TotalHpLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
		}
		else
		{
			// Otherwise the label is forced back to the total at full opacity every frame.
			SettingTotalHpLabel();
			WindowData.TotalHpLabel.alpha = 1.0f;
		}
		#endregion //HP表示関係のアニメーション

		#region 回復表示関係のアニメーション
		// 上昇が正の場合にテキスト切替
		if ((AddRecovery > 0))
		{
			// Same rule as HP, applied to recovery.
			WindowData.TotalRecoveryLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
		}
		else
		{
			SettingTotalRecoveryLabel();
			WindowData.TotalRecoveryLabel.alpha = 1.0f;
		}
		#endregion //回復表示関係のアニメーション

	}
}
