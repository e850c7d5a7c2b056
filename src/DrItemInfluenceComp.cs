/*
 * Applies the effect of a caught drop. Catch is the entry point: a fever drop only sets the fever
 * flag and logs the wave, otherwise the drop type in RefItemMaster picks one Influence method.
 * Each of those scales RefItemMaster.Amount and writes the result into the shared player manager
 * as money, HP, SP or a combo shot. Healing goes through TakeDamage with a negated amount, and a
 * true result from that call logs the wave with the item-HP reason. The three OnArrive methods
 * each bump a counter and record unit, equipment or reward data for the owner.
 */
using UnityEngine;

public class DRItemInfluenceComp : DRItemCompBase
{
	protected void OnArriveUnitUI()
	{
		PlayerManager.GetUnitCount++;
		PlayerManager.AddGetUnitData(RefUnitMaster, Owner);
	}

	protected void OnArriveEquipUI()
	{
		PlayerManager.GetEquipCount++;
		PlayerManager.AddGetEquipmentData(RefEquipMaster, Owner);
	}

	protected void OnArriveRewardUI()
	{
		PlayerManager.GetItemCount++;
		PlayerManager.AddGetItemData(RefRewardMaster, Owner);
	}

	protected void InfluenceGold()
	{
		float gold = 0f;
		// Negative amounts give no gold. With Amount 50 and a quest event Gold effect of 2, 100 is
		// added; with an effect of 1.5 and Amount 33, 49.5 truncates to 49 at the int cast below.
		gold = ((0f < RefItemMaster.Amount) ? RefItemMaster.Amount : 0f);
		DRPhaseManager inst = DRPhaseManager.Inst;
		DRData.DRDataQuestEvent nowQuestEventData = inst.NowQuestEventData;
		if (nowQuestEventData != null && nowQuestEventData.Effects.ContainsKey(DRData.EQuestEventType.Gold))
		{
			gold *= (float)inst.NowQuestEventData.Effects[DRData.EQuestEventType.Gold];
		}
		PlayerManager.RefMoney += (int)gold;
		int goldMax = DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Route.GoldMax;
		// Caps the total at the current route's GoldMax after adding, so gold above the cap is
		// lost: 950 plus 100 with a cap of 1000 leaves 1000.
		PlayerManager.RefMoney = ((PlayerManager.RefMoney <= goldMax) ? PlayerManager.RefMoney : goldMax);
		SysGame.Sound.PlaySE("SE_Btl_Get_Item_Gold", base.gameObject, 0f);
	}

	protected void InfluenceRecover()
	{
		// The tutorial message goes out before the HP check, so it is sent even when the player is
		// already down.
		if (!DRTutorialUtility.IsEndAllTutorial())
		{
			DRUtility.RootBroadcastMessage("OnCatchRecovery", SendMessageOptions.DontRequireReceiver);
		}
		DRPlayerManager playerManager = PlayerManager;
		// With HP at 0 or less there is no healing, and no unit gains SP from this pickup.
		if (playerManager.PlayerHP <= 0)
		{
			return;
		}
		float totalRecovery = 0f;
		foreach (DRPlayerCtrl item in playerManager.RefPlayerCtrls)
		{
			if (item == null)
			{
				continue;
			}
			// Per unit, Recovery is raised by the support correction, multiplied by the party
			// buff, plus the flat buff, then truncated. Recovery 100, ratio 0.2, party buff 1 and
			// flat buff 5 give 125; the sum over all units is then multiplied by Amount.
			float unitRecovery = (float)item.UnitData.Recovery * (1f + item.SupportSkillCtrl.UnitCorrectionSumRatio);
			float buffPartyRecover = item.ReceivedSkillEffect.BuffPartyRecover;
			float buffRecover = item.ReceivedSkillEffect.BuffRecover;
			totalRecovery += (float)(int)(unitRecovery * buffPartyRecover + buffRecover);
			// Units with a heart-resource SP effect also gain SP proportional to Amount; a zero or
			// negative product adds nothing.
			float spGain = RefItemMaster.Amount * item.ReceivedSkillEffect.GainSpByHeartResource;
			if (0f < spGain)
			{
				item.NowSPValue += spGain;
			}
		}
		float healAmount = totalRecovery * RefItemMaster.Amount;
		// Healing is passed as negative damage; the int cast truncates before the negation.
		if (playerManager.TakeDamage(null, (int)healAmount * -1, moveState: true, DRConstant.AnimType.SkillInfluenceDamage, isPopupDamage: true, DRConstant.DamageSoundType.DefaultDamage))
		{
			DRTemporaryGameData.DRActionLogData.SetReasonOfDeath(DRPhaseManager.Inst.NowWaveData.ID, RequestActionLog.ReasonOFDeath.byItemHP);
		}
		SysGame.Sound.PlaySE("SE_Btl_Get_Item_HP", base.gameObject, 0f);
	}

	protected void InfluenceSkill()
	{
		if (!DRTutorialUtility.IsEndAllTutorial())
		{
			DRUtility.RootBroadcastMessage("OnCatchSP", SendMessageOptions.DontRequireReceiver);
		}
		DRPlayerManager playerManager = PlayerManager;
		int comboCount = DRHitComboUtility.HitComboCount;
		// Combo is capped at 100, so the SP rate runs from 1 to 2. 30 hits give a rate of 1.3, and
		// Amount 10 then gives 13 SP to every unit.
		if (100 <= comboCount)
		{
			comboCount = 100;
		}
		float comboRate = 1f + (float)comboCount / 100f;
		float spGain = RefItemMaster.Amount * comboRate;
		for (int i = 0; i < playerManager.RefPlayerCtrls.Length; i++)
		{
			playerManager.RefPlayerCtrls[i].NowSPValue += spGain;
		}
		SysGame.Sound.PlaySE("SE_Btl_Get_Item_SP", base.gameObject, 0f);
		// HP from CalculateHPResourceGain is applied only while alive, and a zero gain skips
		// TakeDamage entirely.
		if (playerManager.PlayerHP > 0)
		{
			int hpGain = (int)DRLeaderSkillUtility.CalculateHPResourceGain(RefItemMaster.Amount, playerManager.RefPlayerCtrls, playerManager.LeaderSkillList);
			if (hpGain != 0 && playerManager.TakeDamage(null, hpGain * -1, moveState: true, DRConstant.AnimType.SkillInfluenceDamage, isPopupDamage: true, DRConstant.DamageSoundType.DefaultDamage))
			{
				DRTemporaryGameData.DRActionLogData.SetReasonOfDeath(DRPhaseManager.Inst.NowWaveData.ID, RequestActionLog.ReasonOFDeath.byItemHP);
			}
		}
	}

	protected void InfluenceComboShot()
	{
		if (!DRTutorialUtility.IsEndAllTutorial())
		{
			DRUtility.RootBroadcastMessage("OnCatchGreadShot", SendMessageOptions.DontRequireReceiver);
		}
		DRPlayerManager playerManager = PlayerManager;
		// Amount doubles as the combo shot type: its value is cast to EComboShotType, and that
		// same type goes to the combo manager and to every unit.
		DRHitComboManager.Inst.FireReady((DRData.EComboShotType)(int)RefItemMaster.Amount);
		DRData.EComboShotType type = (DRData.EComboShotType)(int)RefItemMaster.Amount;
		for (int i = 0; i < playerManager.RefPlayerCtrls.Length; i++)
		{
			playerManager.RefPlayerCtrls[i].StartComboShot(type, 0.4f);
		}
		SysGame.Sound.PlaySE("SE_Btl_Get_Item_Star", base.gameObject, 0f);
	}

	protected void InfluenceSpecialPoint()
	{
		SysGame.Sound.PlaySE("SE_Btl_Get_Item_Point", base.gameObject, 0f);
	}

	protected void InfluenceFever()
	{
		PlayerManager.CatchedFever = true;
	}

	public override void SettingItemMaster(DRData.DRDataDrop master)
	{
		base.SettingItemMaster(master);
	}

	public override void SettingUnitMaster(DRBattleDropUnitData dropUnitData)
	{
		base.SettingUnitMaster(dropUnitData);
	}

	public void Catch(DRPlayerCtrl playerCtrl)
	{
		// Fever takes precedence over the drop type, so a fever item never runs the type effects.
		if (IsFever)
		{
			InfluenceFever();
			DRTemporaryGameData.DRActionLogData.SetFeverWaveId(DRPhaseManager.Inst.NowWaveData.ID, true);
			return;
		}
		// Drop types without a case here have no effect.
		switch (RefItemMaster.Type)
		{
		case DRData.EDropType.Skill:
			InfluenceSkill();
			break;
		case DRData.EDropType.Gold:
			InfluenceGold();
			break;
		case DRData.EDropType.Health:
			InfluenceRecover();
			break;
		case DRData.EDropType.ComboShot:
			InfluenceComboShot();
			break;
		case DRData.EDropType.SpecialPoint:
			InfluenceSpecialPoint();
			break;
		}
	}
}
