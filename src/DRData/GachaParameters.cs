/*
 * Reads the three free gacha time windows, the free gacha switch and the winner refresh interval
 * from the settings dictionary. The window JSON under free_period_period is decoded with MiniJSON,
 * and its period object is passed to the inherited GetFormatTime once for each meal slot. If the
 * JSON is not a dictionary, all three windows stay null.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DRData
{
	public class GachaParameters :ParameterCommonFunction
	{
		public DRDataTimeConditionClockRange TimeServiceGachaMorning {get; private set;}
		public DRDataTimeConditionClockRange TimeServiceGachaLunch {get; private set;}
		public DRDataTimeConditionClockRange TimeServiceGachaDinner {get; private set;}
		public bool FreeGachaEnable { get; private set; }
		public int GachaWinnerUpdateSecond { get; private set; }

		public GachaParameters(DRDataDictionary<string, string> SettingsDict)
		{
			try {
				string strTemp = SettingsDict.DRGetValue("free_period_period", true);
				IDictionary settingsData = MiniJSON.Json.Deserialize(strTemp) as IDictionary;
				if (settingsData != null) {
					IDictionary seriesPeriodData = settingsData["period"] as IDictionary;
					TimeServiceGachaMorning = GetFormatTime( seriesPeriodData, "morning", "start", "end");
					TimeServiceGachaLunch = GetFormatTime( seriesPeriodData, "lunch", "start", "end");
					TimeServiceGachaDinner = GetFormatTime( seriesPeriodData, "dinner", "start", "end");
				}
				else {
				}

				strTemp = SettingsDict.DRGetValue("free_period_enable", true);
				if (strTemp != null) {
					// The flag is the reverse of the stored number: "0" yields true, and any other
					// integer, such as "1", yields false.
					FreeGachaEnable = (Convert.ToInt32(strTemp) == 0) ? true : false;
				}
				else {
				}

				strTemp = SettingsDict.DRGetValue("user_gacha_winner_client_update_seconds", true );
				if( strTemp != null )
				{
					// Stays 0 when the key is absent or when an earlier step threw.
					GachaWinnerUpdateSecond = Convert.ToInt32( strTemp );
				}
				else
				{
				}
			}
			catch (System.Exception) {
			}
		}

		public string ParametersToString ()
		{
			// A null window prints as empty text.
			return string.Format("TimeServiceGachaMorning=[{0}],TimeServiceGachaLunch=[{1}],TimeServiceGachaDinner=[{2}]", 
				(TimeServiceGachaMorning == null) ? String.Empty : TimeServiceGachaMorning.ToString(),
				(TimeServiceGachaLunch == null) ? String.Empty : TimeServiceGachaLunch.ToString(),
				(TimeServiceGachaDinner == null) ? String.Empty : TimeServiceGachaDinner.ToString()); 
		}
	}
}
