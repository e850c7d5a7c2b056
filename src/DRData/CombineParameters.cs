/*
 * Reads composition and arousal settings in a fixed order inside one try block, so an exception at
 * any key leaves every later property at its default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DRData
{
	public class CombineParameters
	{
		public int CombineCountMax {get; private set;}
		public float ReinforceSameElementFactor {get; private set;}
		public float SkillUpProbabilityMin { get; private set; }
		public IDictionary GenericArousalMaterial { get; private set; }
		public List<long> ExcludeArousalMaterials { get; private set; }

		public CombineParameters(DRDataDictionary<string, string> settingsDict)
		{
			try{
				string strTemp = settingsDict.DRGetValue("composition_growth", true);
				// Only max_element_user_unit_count is taken from the composition_growth object;
				// UnitParameters reads skill_up_percent from the same key.
				IDictionary data = MiniJSON.Json.Deserialize(strTemp) as IDictionary;
				if (data != null) {
					strTemp = data["max_element_user_unit_count"].ToString();
					CombineCountMax = Convert.ToInt32(strTemp);
				} else {}

				strTemp = settingsDict.DRGetValue("composition_growth_congeneric_rate", true);
				if(strTemp != null) {
					ReinforceSameElementFactor = Single.Parse(strTemp);
				} else {
				}

				strTemp = settingsDict.DRGetValue ("composition_skill_up_probability_min", true);
				if (strTemp != null) {
					SkillUpProbabilityMin = DRUtility.Data.DBIntegerToFloat(int.Parse (strTemp));
				} else {
				}

				strTemp = settingsDict.DRGetValue("generic_arousal_material", true);
				if (strTemp != null) {
					IDictionary resultData = MiniJSON.Json.Deserialize (strTemp) as IDictionary;
					if (resultData != null) {
						// The decoded object is kept as a raw IDictionary. If the value does not
						// decode to one, the constructor returns here and ExcludeArousalMaterials
						// stays null.
						GenericArousalMaterial = resultData;
					} else {
						return;
					}
				} else {
				}

				strTemp = settingsDict.DRGetValue("exclude_arousal_material", true);
				if (strTemp != null) {
					// The value is a comma-separated id list, so "101,102" becomes [101, 102]. An
					// empty segment, such as one left by a trailing comma, makes long.Parse throw
					// and leaves the list null.
					List<string> splitItem = strTemp.Split (',').ToList<string>();
					ExcludeArousalMaterials = splitItem.ConvertAll (x => long.Parse (x));
				} else {
				}
			}
			catch (System.Exception) {
			}
		}

		public string ParametersToString ()
		{
			return string.Format("CombineCountMax=[{0}],ReinforceSameElementFactor=[{1}]", 
				CombineCountMax, ReinforceSameElementFactor);
		}
	}
}
