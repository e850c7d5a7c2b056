/*
 * Reads continue costs, stamina and friend point rates, force feedback prices and limit-break gold
 * costs from the settings dictionary. The first fifteen values are parsed directly with
 * Int32.Parse or Boolean.Parse, which throw on null or malformed text. Because the exception is
 * swallowed, a bad key leaves that property and every one after it at its default. The
 * arousal_cost JSON is then handed to SetSettingsDict with a callback that builds the limit-break
 * table.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DRData
{
	public class EconomyParameters
	{
		public int CostContinue { get; private set; }
		public bool IsUseSpecialContinue { get; private set; }
		public int CostSpecialContinue { get; private set; }
		public int SpecialContinueRecoverSkillGauge { get; private set; }
		public int CostStaminaRecover {get; private set;}
		public int OneChargeFriendPointSecond {get; private set;}
		public int MaxFriendPoints {get; private set;}
		public int FriendPointExchangeRate {get; private set;}
		public int FriendPointExchangeGoldRate {get; private set;}
		public bool IsStaminaExcessRecover {get; private set;}
		public int ForceFeedbackConsumptionGoldSeconds { get; private set; }
		public int ForceFeedbackConsumpsionGold { get; private set; }
		public int ForceFeedbackConsumptionMagicCoinSeconds { get; private set; }
		public int ForceFeedbackConsumpsionMagicCoin { get; private set; }
		public int StatusPointResetCost { get; private set; }
		/// <summary>
		/// Maps each limit-break key from arousal_cost to its gold cost. Stays null unless that
		/// setting decodes to a JSON object.
		/// </summary>
		public DRDataDictionary<int, int> LimitBreakNeedConsumpsionGold { get; private set;}
		
		public EconomyParameters(DRDataDictionary<string, string> SettingsDict)
		{
			try {
				CostContinue = Int32.Parse(SettingsDict.DRGetValue("economy_continue_cost", true));
				// Boolean.Parse accepts only "true" or "false" in any letter case, so a setting of
				// "1" or "0" throws.
				IsUseSpecialContinue = Boolean.Parse(SettingsDict.DRGetValue("is_use_special_continue", true));
				CostSpecialContinue = Int32.Parse(SettingsDict.DRGetValue("economy_special_continue_cost", true));
				SpecialContinueRecoverSkillGauge = Int32.Parse(SettingsDict.DRGetValue("special_continue_recover_skill_gauge", true));
				CostStaminaRecover = Int32.Parse(SettingsDict.DRGetValue ("economy_stamina_recover_cost", true));
				OneChargeFriendPointSecond = Int32.Parse(SettingsDict.DRGetValue ("friend_point_recovery_second", true));
				MaxFriendPoints = Int32.Parse(SettingsDict.DRGetValue("max_friend_point_charge", true));
				FriendPointExchangeRate = Int32.Parse(SettingsDict.DRGetValue ("friend_point_exchange_rate", true));
				FriendPointExchangeGoldRate = Int32.Parse(SettingsDict.DRGetValue ("friend_point_exchange_gold_rate", true));
				IsStaminaExcessRecover = Boolean.Parse(SettingsDict.DRGetValue("is_stamina_excess_recover", true));
				
				ForceFeedbackConsumptionGoldSeconds = Int32.Parse(SettingsDict.DRGetValue("force_feedback_consumption_gold_seconds", true));
				ForceFeedbackConsumpsionGold = Int32.Parse(SettingsDict.DRGetValue("force_feedback_consumption_gold", true));
				ForceFeedbackConsumptionMagicCoinSeconds = Int32.Parse(SettingsDict.DRGetValue("force_feedback_consumption_magic_coin_seconds", true));
				ForceFeedbackConsumpsionMagicCoin = Int32.Parse(SettingsDict.DRGetValue("force_feedback_consumption_magic_coin", true));

				StatusPointResetCost = Int32.Parse(SettingsDict.DRGetValue("economy_status_point_reset_cost", true));

				SetSettingsDict (SettingsDict, "arousal_cost", (string v) => {
					IDictionary json = MiniJSON.Json.Deserialize(v) as IDictionary;
					if(json!=null)
					{
						LimitBreakNeedConsumpsionGold = new DRDataDictionary<int, int>();
						
						foreach (string key in json.Keys)
						{
							// JSON keys are strings, so both key and value are parsed to int; for
							// {"1":500} the entry maps 1 to 500.
							LimitBreakNeedConsumpsionGold.Add(Int32.Parse(key), Int32.Parse(json[key].ToString()));
						}
					}
				});
			}
			catch (System.Exception) {
			}
		}
		
		public string ParametersToString ()
		{
			// Reports only the continue cost and the stamina recovery cost.
			return string.Format("CostContinue=[{0}],CostStaminaRecover=[{1}]", CostContinue, CostStaminaRecover);
		}

		/// <summary>
		/// Reads the key through the dictionary's indexer rather than DRGetValue, and calls func
		/// only when the string is not null. An exception thrown inside func reaches the caller's
		/// catch.
		/// </summary>
		protected void SetSettingsDict(DRDataDictionary<string, string> settingsDict, string key, Action<string> func)
		{
			string strTemp = settingsDict[key];
			if (strTemp != null)
			{
				func(strTemp);
			}
			else
			{
			}
		}
	}
}
