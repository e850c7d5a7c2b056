/*
 * Reads the day and night reset windows from the JSON under special_sally_period. Its period
 * object is passed to the inherited GetFormatTime along with the start and end key names. A
 * missing key or a value that is not an object returns early and leaves both ranges null. Any
 * exception is swallowed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DRData
{
	public class BoostParameters : ParameterCommonFunction
	{
		public DRDataTimeConditionClockRange ResetTimingDay { get; private set; }
		public DRDataTimeConditionClockRange ResetTimingNight { get; private set; }

		public BoostParameters(DRDataDictionary<string, string> SettingsDict)
		{
			try {
				string strTemp = SettingsDict.DRGetValue("special_sally_period", true);
				if (strTemp == null) { return; }
				IDictionary settingsData = MiniJSON.Json.Deserialize(strTemp) as IDictionary;
				if (settingsData == null) { return; }
				IDictionary seriesPeriodData = settingsData["period"] as IDictionary;
				ResetTimingDay = GetFormatTime(seriesPeriodData, "day", "start", "end");
				ResetTimingNight = GetFormatTime(seriesPeriodData, "night", "start", "end");
			}
			catch (System.Exception) {
			}
		}

		/// <summary>
		/// A null range prints as empty text rather than throwing.
		/// </summary>
		public string ParametersToString ()
		{
			return string.Format("ResetTimingDay=[{0}],ResetTimingNight=[{1}]", 
				(ResetTimingDay == null) ? String.Empty : ResetTimingDay.ToString(),
				(ResetTimingNight == null) ? String.Empty : ResetTimingNight.ToString());
		}
	}
}
