/*
 * Reads account limits, helper counts, friend point rewards, the mirror hero id, secret questions
 * and a payment switch from the settings dictionary. Keys are parsed in order inside one try
 * block, so the first exception leaves every later property at its default. Two keys have explicit
 * fallbacks when missing: AdventureHelperCount becomes 3 and MirrorHeroID becomes -1. If an
 * earlier key throws, those fallback lines are never reached and both properties stay 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DRData
{
	public class UserParameters : ParameterCommonFunction
	{
		public int StaminaRecoverySecond {get; private set;}
		public int GoldMax {get; private set;}
		public int FriendCountServerMax {get; private set;}
		public int EquipMentCountServerMax { get; private set; }
		public int FriendPointHelperFriend {get; private set;}
		public int FriendPointHelperNoFriend {get; private set;}
		public int AdventureHelperCount {get; private set;}
		public int DummyHelperCount {get; private set;}
		public long MirrorHeroID { get; private set; }
		public DRDataDictionary<int, string> SecretQuestionDict { get; private set; }
		public int SortieNumberUpRequirePartsCount { get; private set; }
		public int ForceFeedbackMagicCoinDailyMax { get; private set; }
		public int PartyCountServerMax { get; private set; }
		public bool DisablePayment { get; private set; }

		public UserParameters(DRDataDictionary<string, string> SettingsDict)
		{
			// Created before the try block so that ParametersToString can enumerate it even when
			// parsing fails.
			SecretQuestionDict = new DRDataDictionary<int, string>();

			try {
				string strTemp = SettingsDict.DRGetValue("stamina_recovery_second", true);
				if(strTemp != null) {
					// Convert.ToInt32 rejects text that is not a whole number, such as "1.5",
					// which ends parsing here and leaves all later values at their defaults.
					StaminaRecoverySecond = Convert.ToInt32(strTemp);
				}
				else {
				}
				
				strTemp = SettingsDict.DRGetValue("max_gold_amount", true);
				if(strTemp != null) {
					GoldMax = Convert.ToInt32(strTemp);
				}
				else {
				}
				
				strTemp = SettingsDict.DRGetValue("max_user_friend_count", true);
				if(strTemp != null) {
					FriendCountServerMax = Convert.ToInt32(strTemp);
				}
				else {
				}
				
				strTemp = SettingsDict.DRGetValue("max_user_equipment_count", true);
				if (strTemp != null) {
					EquipMentCountServerMax = Convert.ToInt32(strTemp);
				}
				else {
				}
				
				strTemp = SettingsDict.DRGetValue("friend_point_by_assisted_friend", true);
				if(strTemp != null) {
					FriendPointHelperFriend = Convert.ToInt32(strTemp);
				}
				else {
				}
				
				strTemp = SettingsDict.DRGetValue("friend_point_by_assisted_without_friend", true);
				if(strTemp != null) {
					FriendPointHelperNoFriend = Convert.ToInt32(strTemp);
				}
				else {
				}
				
				strTemp = SettingsDict.DRGetValue("client_adventure_user_count", true);
				if(strTemp != null) {
					AdventureHelperCount = Convert.ToInt32(strTemp);
				} else {
					// The fallback applies only when the key is missing; a value that fails to
					// parse throws instead of falling back.
					AdventureHelperCount = 3;
				}
				
				strTemp = SettingsDict.DRGetValue("client_dummy_user_count", true);
				if(strTemp != null) {
					DummyHelperCount = Convert.ToInt32(strTemp);
				}
				else {
				}

				strTemp = SettingsDict.DRGetValue("mirror_hero_user_id", true);
				if(strTemp != null) {
					MirrorHeroID = Convert.ToInt64(strTemp);
				}
				else {
					MirrorHeroID = -1L;
				}

				strTemp = SettingsDict.DRGetValue("secret_question", true);
				// Each JSON key is parsed as an int question number and each value is stored as
				// text through ToString, so a "2" key maps 2 to its string.
				IDictionary secretData = MiniJSON.Json.Deserialize(strTemp) as IDictionary;
				if(secretData!=null){
					foreach (string key in secretData.Keys) {
						SecretQuestionDict.Add(Int32.Parse(key), secretData[key].ToString());
					}
				}
				else {
				}

				strTemp = SettingsDict.DRGetValue("sortie_number_up_require_parts_count", true);
				if (strTemp != null) {
					SortieNumberUpRequirePartsCount = Convert.ToInt32(strTemp);
				}
				else {
				}

				strTemp = SettingsDict.DRGetValue("max_force_feedback_number_by_magic_coin", true);
				if (strTemp != null) {
					ForceFeedbackMagicCoinDailyMax = Convert.ToInt32(strTemp);
				}
				else {
				}

				// パーティ最大数の保持
				strTemp = SettingsDict.DRGetValue("max_user_party_number", true);
				if (strTemp != null) {
					PartyCountServerMax = Convert.ToInt32(strTemp);
				}
				else {
				}

				strTemp = SettingsDict.DRGetValue("disable_payment", true);
				if (strTemp != null) {
					// Convert.ToBoolean accepts only "true" or "false" in any letter case, so a
					// numeric value such as "1" throws FormatException, which is swallowed at this
					// last step.
					DisablePayment = Convert.ToBoolean(strTemp);
				}
				else {
				}
			}
			catch (System.Exception) {
			}
		}

		public string ParametersToString ()
		{
            string dictDesc = string.Empty;
            foreach (var kvp in SecretQuestionDict) {
                dictDesc += string.Format("{0}{1}:{{{2}}}", (dictDesc.Length > 0 ? "," : string.Empty), kvp.Key, kvp.Value);
            }
			// Reports the stamina recovery time, gold cap, friend cap, both friend point rewards
			// and the secret questions, formatted by the inherited
			// DebugParametersForDictionaryIntString.
			return string.Format("StaminaRecoverySecond=[{0}],GoldMax=[{1}],FriendCountServerMax=[{2}],FriendPointHelperFriend=[{3}],FriendPointHelperNoFriend=[{4}],SecretQuestionDict=[{5}]", 
				StaminaRecoverySecond, GoldMax, FriendCountServerMax, FriendPointHelperFriend, FriendPointHelperNoFriend,
				(SecretQuestionDict == null) ? string.Empty : DebugParametersForDictionaryIntString(SecretQuestionDict));
		}
	}
}
