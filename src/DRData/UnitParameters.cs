/*
 * Reads unit settings: evolution costs, the unit count cap, composition coefficients, the titan
 * and down-after-AS unit id lists, and the hakase id list. Most keys hand their raw value to a
 * parsing callback through SetSettingsDict, and JSON objects keyed by numbers become int-keyed
 * dictionaries. EvolutionCostDict, TitanUnits and DownUnitsAfterAs are created before the try
 * block, so they are never null. The other collections stay null until their key is read
 * successfully.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DRData
{
	public class UnitParameters : ParameterCommonFunction
	{
		public DRDataDictionary<int, int> EvolutionCostDict { get; private set; }
		public int UnitCountServerMax { get; private set; }
		public DRDataDictionary<int, float> CompositionSkillRankCoefficient {get; private set;}
		public float SameActiveSkillCompositionUpRate { get; private set; }
		public DRDataDictionary<int, float> CompositionUnitSkillLevelCoefficient { get; private set; }
		public List<long> TitanUnits { get; private set; }
		public List<long> DownUnitsAfterAs { get; private set; }
		public List<long> HakaseBaseUnitIds { get; private set; }

		public UnitParameters(DRDataDictionary<string, string> SettingsDict)
		{
			EvolutionCostDict = new DRDataDictionary<int, int>();
			TitanUnits = new List<long>();
			DownUnitsAfterAs = new List<long>();

			try {
				// 設定値を個別にパラメータ保持領域へ設定値して行く
				// (キャラクターの進化時消費ゴールドは、消費数の配列データが必要)
				SetSettingsDict(SettingsDict, "evolution_cost", (string v) => {
					IDictionary json = MiniJSON.Json.Deserialize(v) as IDictionary;
					if (json != null)
					{
						foreach (string key in json.Keys) {
							EvolutionCostDict.Add(Int32.Parse(key), Int32.Parse(json[key].ToString()));
						}
					}
				});

				SetSettingsDict(SettingsDict, "max_user_unit_count", (string v) =>{
					UnitCountServerMax = Convert.ToInt32(v); });
	
				SetSettingsDict(SettingsDict, "composition_skill_rarity_coefficient", (string v) => {
					IDictionary json = MiniJSON.Json.Deserialize(v) as IDictionary;
					if (json != null)
					{
						CompositionSkillRankCoefficient = new DRDataDictionary<int, float>();
						foreach (string key in json.Keys) {
							// Each JSON value is an integer that is passed through
							// DRUtility.Data.DBIntegerToFloat before storing; a key such as "3"
							// becomes the int 3.
							CompositionSkillRankCoefficient.Add(Int32.Parse(key), DRUtility.Data.DBIntegerToFloat(Int32.Parse(json[key].ToString())));
						}
					}
				});

				SetSettingsDict(SettingsDict, "composition_growth", (string v) => {
					IDictionary json = MiniJSON.Json.Deserialize(v) as IDictionary;
					if (json != null) {
						// Reads skill_up_percent from the same composition_growth object that
						// CombineParameters reads its count limit from.
						SameActiveSkillCompositionUpRate = DRUtility.Data.DBIntegerToFloat(Int32.Parse(json["skill_up_percent"].ToString()));
					}
				});
				
				SetSettingsDict(SettingsDict, "composition_unit_skill_level_coefficient", (string v) => {
					IDictionary json = MiniJSON.Json.Deserialize(v) as IDictionary;
					if (json != null) {
						CompositionUnitSkillLevelCoefficient = new DRDataDictionary<int, float>();
						foreach (string key in json.Keys) {
							CompositionUnitSkillLevelCoefficient.Add(Int32.Parse(key), DRUtility.Data.DBIntegerToFloat(Int32.Parse(json[key].ToString())));
						}
					}
				});

				// タイタンデータ
				//=====================================================================================
				string strTemp = SettingsDict.DRGetValue("titan", true);
				IDictionary titanData = MiniJSON.Json.Deserialize(strTemp) as IDictionary;
				if(titanData!=null){
					IList unitArray = titanData["base_unit_id"] as IList;
					// Each element is unboxed as long, so a non-integer entry throws
					// InvalidCastException. If base_unit_id is not a list, the as-cast yields null
					// and the loop throws, ending the constructor before the later lists are read.
					foreach(long unitId in unitArray){
						TitanUnits.Add(unitId);
					}
				}
				else {
				}

				// 下限界突破後の戻し先IDデータ
				//=====================================================================================
				SetDownUnitsAfterAs(SettingsDict);

				// 博士のユニットID
				//=====================================================================================
				strTemp = SettingsDict.DRGetValue("hakase_base_unit_ids", true);
				if (strTemp != null) {
					// The ids are comma-separated, so "10,20" gives [10, 20]. A missing key gives
					// an empty list, but an exception at an earlier step leaves this property
					// null.
					HakaseBaseUnitIds = strTemp.Split(',')
						.Select(x => long.Parse(x))
						.ToList();
				}
				else {
					HakaseBaseUnitIds = new List<long>();
				}
			}
			catch (System.Exception) {
			}
		}

		/// <summary>
		/// Fills the pre-created DownUnitsAfterAs list from the base_unit_id array of the
		/// down_after_as JSON, with the same long unboxing as the titan list. It has no catch of
		/// its own, so a failure here ends the constructor.
		/// </summary>
		private void SetDownUnitsAfterAs(DRDataDictionary<string, string> SettingsDict)
		{
			string strTemp = SettingsDict.DRGetValue("down_after_as", true);
			IDictionary downAfterAsData = MiniJSON.Json.Deserialize(strTemp) as IDictionary;
			if (downAfterAsData != null) {
				IList unitArray = downAfterAsData["base_unit_id"] as IList;
				foreach (long unitId in unitArray) {
					DownUnitsAfterAs.Add(unitId);
				}
			} else {
			}
		}

		public string ParametersToString ()
		{
			// Includes only the evolution costs and the unit count cap.
			return string.Format("EvolutionCostDict=[{0}],UnitCountServerMax=[{1}]", 
				(EvolutionCostDict == null) ? string.Empty : DebugParametersForDictionaryIntInt(EvolutionCostDict),
				UnitCountServerMax
			);
		}
	}
}
