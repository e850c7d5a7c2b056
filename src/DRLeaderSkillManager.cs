/*
 * Builds and holds the active leader skills for one party and sums their effects. A caller runs
 * Begin with the skill-owning unit, AddUnit for each other member, then End. End turns each of the
 * owner's leader skill data entries whose conditions are met into a DRLeaderSkillBase object
 * through DRPlayerManager, then passes the list to DRPlayerManager.CheckDisableLeaderSkill.
 * DRLeaderSkillSingleEffect carries the combined values, and IsEnabledSkill fills one to test
 * whether any leader skill changes a unit.
 */
using System;
using System.Collections.Generic;

using DRData;

public struct DRLeaderSkillSingleEffect
{
	public struct DRBuffPartyHpRatioEffect
	{
		public float Attack{ get; set; }
		public float MinHp{ get; set; }
		public float MaxHp{ get; set; }
		public float MinAtk{ get; set; }
		public float MaxAtk{ get; set; }

		public bool Enable{ get; set; }

		/// <summary>
		/// Interpolates attack linearly by HP ratio. With MinHp 0.2, MaxHp 1.0, MinAtk 1 and MaxAtk
		/// 2, a ratio of 0.6 gives mix 0.5 and attack 1.5. Mathf.Lerp clamps mix to [0,1], so
		/// ratios outside the range give MinAtk or MaxAtk.
		/// </summary>
		public void Update( float HpRatio )
		{
			if ( !Enable )
			{
				return;
			}

			float sub = MaxHp - MinHp;
			if ( sub != 0f )
			{
				float mix = 1f * ( HpRatio - MinHp ) / sub;
				Attack = UnityEngine.Mathf.Lerp( MinAtk, MaxAtk, mix );
			}
			else
			{
                // Equal bounds would divide by zero, so attack steps from MinAtk to MaxAtk at
                // MinHp.
                Attack = HpRatio < MinHp ? MinAtk : MaxAtk;
			}
		}

		public override string ToString()
		{
			return String.Format("Atk={0}, MinHp={1}, MaxHp={2}, MinAtk={3}, MaxAtk={4}",
					Attack, MinHp, MaxHp, MinAtk, MaxAtk);
		}
	}

	public float BuffPartyAttack{ get; set; }
	public float BuffPartyHp{ get; set; }
	public float BuffPartyRecover{ get; set; }

	public float BuffLeaderAttack{ get; set; }
	public float BuffLeaderHp{ get; set; }
	public float BuffLeaderRecover{ get; set; }
	public int SkillGaugeCharge{ get; set; }
	public int SkillRequireReduction{ get; set; }
	public float SkillSuperRiseProbability{ get; set; }
	public float SkillDamageIncrease{ get; set; }
	public float GainSpByHeartResource{ get; set; }
	public float LeaderNormalShotSkillCharge{ get; set; }
	public float FriendNormalShotSkillCharge{ get; set; }
	public float WaitTimeReduction{ get; set; }

	public DRBuffPartyHpRatioEffect LeaderBuffPartyHpRatio;
	public DRBuffPartyHpRatioEffect FriendBuffPartyHpRatio;

	public bool IsLeaderNormalShotSkillChargePresenter;
	public bool IsFriendNormalShotSkillChargePresenter;
}

public class DRLeaderSkillManager
{
	private List< DRData.DRDataPlayerUnitInstance > units;
	private DRData.DRDataPlayerUnitInstance skillUnit;

	public DRLeaderSkillManager()
	{
		LeaderSkills = new List< DRLeaderSkillBase >();
		units = new List< DRDataPlayerUnitInstance >();
	}

	public List< DRLeaderSkillBase > LeaderSkills{ get; private set; }

	/// <summary>
	/// Returns true when any combined value leaves its neutral value. That means a multiplier above
	/// 1, an amount above 0 (above a small epsilon for floats), a wait multiplier below 1, or an
	/// enabled HP-ratio buff.
	/// </summary>
	public bool IsEnabledSkill( DRData.DRDataPlayerUnitInstance unit )
	{
		DRLeaderSkillSingleEffect effect = new DRLeaderSkillSingleEffect();
		DRPlayerManager.UpdateLeaderSkillSingleEffect( ref effect, unit, LeaderSkills );
		if ( effect.BuffPartyAttack > 1.0f ||
				effect.BuffPartyHp > 1.0f ||
				effect.BuffPartyRecover > 1.0f ||
				effect.BuffLeaderAttack > 1.0f ||
				effect.BuffLeaderHp > 1.0f ||
				effect.BuffLeaderRecover > 1.0f ||
				effect.SkillGaugeCharge > 0 ||
				effect.SkillRequireReduction > 0 ||
                effect.SkillSuperRiseProbability > 0.0001f ||
				effect.SkillDamageIncrease > 1.0f ||
				effect.GainSpByHeartResource > 0.0001f ||
				effect.WaitTimeReduction < 1.0f ||
				effect.LeaderBuffPartyHpRatio.Enable ||
				effect.FriendBuffPartyHpRatio.Enable ||
				effect.LeaderNormalShotSkillCharge > 0.0001f ||
				effect.FriendNormalShotSkillCharge > 0.0001f )
		{
			return ( true );
		}
		return ( false );
	}

	/// <summary>
	/// Only the skills are cleared; Begin resets the unit list.
	/// </summary>
	public void Clear()
	{
		LeaderSkills.Clear();
	}

	public void Begin( DRData.DRDataPlayerUnitInstance skillUnit )
	{
		this.skillUnit = skillUnit;
		units.Clear();
	}

	public void AddUnit( DRData.DRDataPlayerUnitInstance unit )
	{
		if ( unit != null )
		{
			units.Add( unit );
		}
	}

	public void End()
	{
		// The owner is added to this copy for target selection, but the condition check below sees
		// only the units passed to AddUnit.
		List< DRData.DRDataPlayerUnitInstance > allUnits = new List< DRDataPlayerUnitInstance >( units );

		if ( skillUnit != null )
		{
			allUnits.Add( skillUnit );
			var skills = skillUnit.LeaderSkills;

			foreach ( var skill in skills )
			{
				if ( !DRPlayerManager.IsMetLeaderSkillCondition( units, skill.Conditions ) )
				{
					continue;
				}

				// Skills built here are marked as non-friend, and a null result is skipped.
				DRLeaderSkillBase addSkill = DRPlayerManager.SetLeaderSkill( skillUnit, allUnits, skill, false );
				if ( addSkill != null )
				{
					LeaderSkills.Add( addSkill );
				}
			}
		}

		// Runs once every skill from this pass is in the list.
		DRPlayerManager.CheckDisableLeaderSkill( LeaderSkills );
	}
}
