/*
 * Reads battle tuning values from the settings dictionary into read-only properties, one key at a
 * time, inside the constructor. Most keys are plain numbers or strings parsed with Convert. The
 * titan and skill_resource_limit keys hold JSON objects decoded with MiniJSON, and several rates
 * go through DRUtility.Data.DBIntegerToFloat. A missing key leaves its property at the type
 * default. Any exception is swallowed, so reading stops at the failing key and every later
 * property keeps its default. ParametersToString reports only the three damage factors.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DRData
{
	/// <summary>
	/// Values are fixed once the constructor finishes, because every setter is private, so picking
	/// up changed settings needs a new instance.
	/// </summary>
	public class BattleParameters
	{
		public float ElementCriticalDamageFactor {get; private set;}
		public float ElementResistDamageFactor {get; private set;}
		public float ShieldDamageReductionFactor {get; private set;}
		public int PlayerShotHitActionPerFrame {get; private set;}
		public float PlayerCollisionCenterY {get; private set;}
		public float PlayerCollisionCenterZ {get; private set;}
		public float PlayerCollisionRadius {get; private set;}
		public float TitanUnitSize {get; private set;}
		public float TitanCollisionRadius {get; private set;}
		public float TitanStunTime {get; private set;}
		public float PlayerFieldShotShieldCollisionRadius {get; private set;}
		public float PlayerFieldShotLifeOnHitCollisionRadius {get; private set;}
		public string BattleSkillPenaltyEnd {get; private set;}
		public string PenaltyTypeHeat {get; private set;}
		public string PenaltyTypeCurse {get; private set;}
		public string PenaltyTypeVenom {get; private set;}
		public int FeverBaseDamage {get; private set;}
		public float FeverDamageUnitLevelCorrection {get; private set;}
		public float AdvantageHitDamageEffectSizeRate {get; private set;}
		public float DisadvantageHitDamageEffectSizeRate {get; private set;}
		public int ExpBoostRankMax { get; private set; }
		public float ExpBoostCorrection { get; private set; }
		public int FreeContinueRankMax { get; private set; }
		public int FreeContinueCountMax { get; private set; }
		public long WarningTimeLimit { get; private set; }
		/// <summary>
		/// These four limits are filled only from the skill_resource_limit JSON, which is read
		/// last, so a failure at any earlier key leaves them at 0.
		/// </summary>
		public int skillGaugeExtensionLimit { get; private set; } //SK_chargeExtend効果値の限界
		public int gaugeChargeLimit { get; private set; } //SK_charge効果値の限界
		public int gaugeChargePlusExtentionLimit { get; private set; } //SKP_chargeExtend効果値の限界
		public int skillResourceGainLimit { get; private set; } //スキルリソース値の限界
		
		/// <summary>
		/// For example, if player_shot_hit_action_per_frame holds "2.5", Convert.ToInt32 throws
		/// FormatException, and the collision, titan, fever, boost and limit values read after it
		/// all remain 0 or null.
		/// </summary>
		public BattleParameters(DRDataDictionary<string, string> SettingsDict)
		{
			try {
				string strTemp = SettingsDict.DRGetValue("damage_correction_on_advantage", true);
				if(strTemp != null) {
					// Convert.ToSingle parses with the current culture, so whether a value like
					// "1.5" reads correctly depends on the device's decimal separator.
					ElementCriticalDamageFactor = Convert.ToSingle(strTemp);
				}
				else {
				}
				
				strTemp = SettingsDict.DRGetValue("damage_correction_on_disadvantage", true);
				if(strTemp != null) {
					ElementResistDamageFactor = Convert.ToSingle(strTemp);
				}else {
				}
				
				strTemp = SettingsDict.DRGetValue("damage_correction_by_shield_skill", true);
				if(strTemp != null) {
					ShieldDamageReductionFactor = Convert.ToSingle(strTemp);
				}else {
				}
				
				strTemp = SettingsDict.DRGetValue("player_shot_hit_action_per_frame", true);
				if(strTemp != null) {
					PlayerShotHitActionPerFrame = Convert.ToInt32(strTemp);
				}else {
				}
				
				strTemp = SettingsDict.DRGetValue("player_collision_center_y", true);
				if(strTemp != null) {
					PlayerCollisionCenterY = Convert.ToSingle(strTemp);
				}else {
				}
				
				strTemp = SettingsDict.DRGetValue("player_collision_center_z", true);
				if(strTemp != null) {
					PlayerCollisionCenterZ = Convert.ToSingle(strTemp);
				}else {
				}

				strTemp = SettingsDict.DRGetValue("player_collision_radius", true);
				if(strTemp != null) {
					PlayerCollisionRadius = Convert.ToSingle(strTemp);
				}else {
				}

				// titan
				strTemp = SettingsDict.DRGetValue("titan", true);
				// The titan value is a JSON object, and when it does not decode to a dictionary
				// the three titan properties stay 0. Each field is read through ToString and
				// Single.Parse, so a field that is absent or null throws and ends the constructor.
				IDictionary titanData = MiniJSON.Json.Deserialize(strTemp) as IDictionary;
				if(titanData!=null){
					TitanUnitSize = Single.Parse(titanData["model_size"].ToString());
					TitanCollisionRadius = Single.Parse(titanData["collision_radius"].ToString());
					TitanStunTime = Single.Parse(titanData["stun_time"].ToString());
				}
				else {
				}

				strTemp = SettingsDict.DRGetValue("player_field_shot_shield_collision_radius", true);
				if (strTemp != null) {
					PlayerFieldShotShieldCollisionRadius = Convert.ToSingle(strTemp);
				}
				else {
				}

				strTemp = SettingsDict.DRGetValue("player_field_shot_life_on_hit_collision_radius", true);
				if (strTemp != null) {
					PlayerFieldShotLifeOnHitCollisionRadius = Convert.ToSingle(strTemp);
				}
				else {
				}

				strTemp = SettingsDict.DRGetValue("battle_skill_penalty_end", true);
				if (strTemp != null) {
					// The penalty type strings and the end marker are stored verbatim;
					// Convert.ToString returns its string argument unchanged.
					BattleSkillPenaltyEnd = Convert.ToString(strTemp);
				}
				else {
				}

				strTemp = SettingsDict.DRGetValue("penalty_type_heat", true);
				if (strTemp != null) {
					PenaltyTypeHeat = Convert.ToString(strTemp);
				}
				else {
				}

				strTemp = SettingsDict.DRGetValue("penalty_type_curse", true);
				if (strTemp != null) {
					PenaltyTypeCurse = Convert.ToString(strTemp);
				}
				else {
				}

				strTemp = SettingsDict.DRGetValue("penalty_type_venom", true);
				if(strTemp != null) {
					PenaltyTypeVenom = Convert.ToString(strTemp);
				} else {
				}

				strTemp = SettingsDict.DRGetValue("fever_base_damage", true);
				if(strTemp != null) {
					FeverBaseDamage = Convert.ToInt32(strTemp);
				} else {
				}

				strTemp = SettingsDict.DRGetValue("fever_damage_unit_level_correction", true);
				if(strTemp != null) {
					// The setting holds an integer, which is parsed with Convert.ToInt32 and then
					// passed to DRUtility.Data.DBIntegerToFloat. The two effect size rates and
					// exp_boost_correction use the same two-step conversion.
					FeverDamageUnitLevelCorrection = DRUtility.Data.DBIntegerToFloat( Convert.ToInt32(strTemp) );
				} else {
				}

				strTemp = SettingsDict.DRGetValue("advantage_hit_damage_effect_size_rate", true);
				if(strTemp != null) {
					AdvantageHitDamageEffectSizeRate = DRUtility.Data.DBIntegerToFloat( Convert.ToInt32(strTemp) );
				} else {
				}

				strTemp = SettingsDict.DRGetValue("disadvantage_hit_damage_effect_size_rate", true);
				if(strTemp != null) {
					DisadvantageHitDamageEffectSizeRate = DRUtility.Data.DBIntegerToFloat( Convert.ToInt32(strTemp) );
				} else {
				}
				strTemp = SettingsDict.DRGetValue("exp_boost_rank_max", true);
				if (strTemp != null) {
					ExpBoostRankMax = Convert.ToInt32(strTemp);
				} else {
				}

				strTemp = SettingsDict.DRGetValue("exp_boost_correction", true);
				if (strTemp != null) {
					ExpBoostCorrection = DRUtility.Data.DBIntegerToFloat(Convert.ToInt32(strTemp));
				} else {
				}
				strTemp = SettingsDict.DRGetValue("free_continue_rank_max", true);
				if (strTemp != null) {
					FreeContinueRankMax = Convert.ToInt32(strTemp);
				} else {
				}

				strTemp = SettingsDict.DRGetValue("free_continue_count_max", true);
				if (strTemp != null) {
					FreeContinueCountMax = Convert.ToInt32(strTemp);
				} else {
				}
				
				strTemp = SettingsDict.DRGetValue("battle_stopwatch_warning_time_limit", true);
				if(strTemp != null) {
					// Read as a 64-bit integer, unlike the other counts, which are 32-bit.
					WarningTimeLimit =  Convert.ToInt64(strTemp);
				} else {
				}

				strTemp = SettingsDict.DRGetValue("skill_resource_limit", true);
				if (strTemp != null) {
					IDictionary data = MiniJSON.Json.Deserialize(strTemp) as IDictionary;
					if (data != null) {
						// Each JSON number is divided by 1000 using integer division, so a stored
						// 2500 becomes 2 and anything below 1000 becomes 0.
						skillGaugeExtensionLimit = int.Parse(data["3_3"].ToString()) / 1000;
						gaugeChargePlusExtentionLimit = int.Parse(data["3_4"].ToString()) / 1000;
						gaugeChargeLimit = int.Parse(data["4_4"].ToString()) / 1000;
						skillResourceGainLimit = int.Parse(data["6"].ToString()) / 1000;
					}
					else {
						return;
					}
				}
				else {
				}
			}
			catch (System.Exception) {
			}
		}

		/// <summary>
		/// Builds a log summary of only the two element damage factors and the shield factor; every
		/// other property is left out.
		/// </summary>
		public string ParametersToString ()
		{
			return string.Format("ElementCriticalDamageFactor=[{0}],ElementResistDamageFactor=[{1}],ShieldDamageReductionFactor=[{2}]", 
				ElementCriticalDamageFactor, ElementResistDamageFactor,ShieldDamageReductionFactor);
		}
	}
}
