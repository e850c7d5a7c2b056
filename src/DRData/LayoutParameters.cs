using System;
using System.Collections.Generic;
using MiniJSON;

namespace DRData
{		
    /// <summary>
    /// Server layout switches. Each missing key falls back to visible or enabled and logs a
    /// warning. A parse exception ends the remaining reads.
    /// </summary>
    public class LayoutParameters
    {
		/// 変更後の背景開始時間
		private DateTime HomeBgChangeStarAt;
		/// 変更後の背景終了時間
		private DateTime HomeBgChangeEndAt;
        public LayoutParameters(DRDataDictionary<string, string> SettingsDict)
        {
			try {
				string value;
				// フレンド申請ID表示
				value = SettingsDict.DRGetValue("ui_friend_code_visible", logWarning: true);
				// The integer goes through DBIntegerToBool, unlike the Lobi flag below, which
				// expects "True" or "False" text.
				if (value != null){ 
					IsVisibleFriendCode = DRUtility.Data.DBIntegerToBool(Convert.ToInt32(value));
				} else {
					IsVisibleFriendCode = true; 
					DRDataDebug.LogWarning("[LayoutParameters] ui_friend_code_visible data error");
				}
				
				// シリアル/招待コードボタン表示
                value = SettingsDict.DRGetValue("ui_etc_serial_invite_visible", logWarning: true);
				if (value != null){ 
					IsVisibleEtcSerialInviteButton = DRUtility.Data.DBIntegerToBool(Convert.ToInt32(value));
				} else {
					IsVisibleEtcSerialInviteButton = true; 
					DRDataDebug.LogWarning("[LayoutParameters] ui_etc_serial_invite_visible data error");
				}
				
				// 招待コード入力
                value = SettingsDict.DRGetValue("ui_invite_input_visible", logWarning: true);
				if (value != null){ 
					IsVisibleInviteInput = DRUtility.Data.DBIntegerToBool(Convert.ToInt32(value));
				} else {
					IsVisibleInviteInput = true; 
					DRDataDebug.LogWarning("[LayoutParameters] ui_invite_input_visible data error");
				}
				
				// Lobiのコミュニティー利用可否
                value = SettingsDict.DRGetValue("is_lobi_community_enable", logWarning: true);
				if (value != null){ 
					// Boolean.Parse accepts only "true" or "false" in any case; "1" throws and
					// skips every later key.
					IsLobiCommunityEnable = Boolean.Parse(value);
				} else {
					IsLobiCommunityEnable = true; 
					DRDataDebug.LogWarning("[LayoutParameters] is_lobi_community_enable data error");
				}
				
				// ヘルプ画面のURL
				value = SettingsDict.DRGetValue("help_url", logWarning: true);
				if (value != null){ 
					HelpURL = Convert.ToString(value);
				} else {
					// When the key is missing, the URL falls back to the client-side constant.
					HelpURL = DRCommonUIUtility.HelpPageUrl; 
					DRDataDebug.LogWarning("[LayoutParameters] help_url data error");
				}

				//背景入れ替えの設定（リスト）
				value = SettingsDict.DRGetValue("home_bg_change_config", logWarning: true);
				if (value != null){
					HomeBgChangeConfig = Convert.ToString(value);
					
					// The config must be a JSON object holding "start_at" and "end_at" in
					// yyyy/MM/dd HH:mm:ss. A missing key or wrong format throws after
					// HomeBgChangeConfig was already set, so the start and end times stay at
					// MinValue.
					IDictionary<string, object> items = Json.Deserialize(HomeBgChangeConfig) as IDictionary<string, object>;
					//背景入れ替えの開始時間
					HomeBgChangeStarAt=DateTime.ParseExact((string)items["start_at"], "yyyy/MM/dd HH:mm:ss", null);
					//背景入れ替えの終了時間
					HomeBgChangeEndAt=DateTime.ParseExact((string)items["end_at"], "yyyy/MM/dd HH:mm:ss", null);
				} else {
					//入れ替え条件なし
                    HomeBgChangeConfig = null;
                    // With MinValue for both times, the window never matches, because Time <
                    // MinValue cannot hold.
                    HomeBgChangeStarAt = DateTime.MinValue;
                    HomeBgChangeEndAt = DateTime.MinValue;
				}


			}
			catch(Exception ex) {
				// The log tag names SupportUnitParameters even though this constructor belongs to
				// LayoutParameters.
				DRDataDebug.LogError("[SupportUnitParameters] exception=" + ex);
			}
        }
		/// <summary>
		/// フレンド申請ID表示
		/// </summary>
		/// <returns><c>true</c>, if visible friend code was ised, <c>false</c> otherwise.</returns>
		public bool IsVisibleFriendCode { get; private set; }
		
		/// <summary>
		/// シリアル/招待コードボタン表示
		/// </summary>
		/// <returns><c>true</c>, if visible etc serial invite button was ised, <c>false</c> otherwise.</returns>
		public bool IsVisibleEtcSerialInviteButton { get; private set; }
		
		/// <summary>
		/// 招待コード入力表示
		/// </summary>
		/// <returns><c>true</c>, if visible invite input was ised, <c>false</c> otherwise.</returns>
		public bool IsVisibleInviteInput { get; private set; }
		
		/// <summary>
		/// Lobiのコミュニティー利用可否
		/// </summary>
		/// <returns><c>true</c>, if lobi community enable was ised, <c>false</c> otherwise.</returns>
		public bool IsLobiCommunityEnable { get; private set; }
		
		/// <summary>
		/// ヘルプ画面のURL
		/// </summary>
		public string HelpURL { get; private set; }
		
		/// <summary>
		/// 背景入れ替えの設定set
		/// </summary>
		public string HomeBgChangeConfig{ get; private set; }
		
		/// <summary>
		/// ホーム背景を今いれかえているかをチェック
		/// </summary>
		/// <returns><c>true</c>, if home background change was ised, <c>false</c> otherwise.</returns>
		public bool IsHomeBgChange()
		{
			// The window includes the start and excludes the end. For example a window from 10:00
			// to 12:00 is true at 10:00 and false at 12:00.
			if(
				HomeBgChangeConfig != null &&
				HomeBgChangeStarAt <= DRServerTime.Time && 
				DRServerTime.Time < HomeBgChangeEndAt
			){
				return true;
			}
			return false;
		}
    }
}
