/*
 * Reads two support unit coefficients, stored as integers in the settings dictionary.
 * DBIntegerToFloat converts them to floats.
 */
using System;

namespace DRData
{		
	/// <summary>
	/// サポートユニット追加ステータス
	/// </summary>
	/// <remarks>
	/// サポートユニットが追加するステータスを計算するために利用する
	/// </remarks>
    public class SupportUnitParameters
    {

        /// <summary>
        /// サポートユニットレベル支払い時の係数.
        /// </summary>
        public float SupportUnitLevelCoefficient { get; private set; }

        /// <summary>
        /// サポートユニットスキルレベル支払い時の係数.
        /// </summary>
        public float SupportUnitSkillLevelCoefficient { get; private set; }
		
		/// <summary>
		/// コンストラクタ.
		/// </summary>
        public SupportUnitParameters(DRDataDictionary<string, string> SettingsDict)
        {
			// A missing key skips that property, which stays 0. A parse failure in the first read
			// also skips the second one.
			try {
				string value;
				value = SettingsDict.DRGetValue("support_unit_level_coefficient", logWarning: true);
				if (value == null){
				} else {
					// Convert.ToInt32 accepts only integer text, so "1.5" throws FormatException
					// and is swallowed.
					SupportUnitLevelCoefficient = DRUtility.Data.DBIntegerToFloat(Convert.ToInt32(value));
				}
				value = SettingsDict.DRGetValue("support_unit_skill_level_coefficient", logWarning: true);
				if ( value == null){
				}else {
					SupportUnitSkillLevelCoefficient = DRUtility.Data.DBIntegerToFloat(Convert.ToInt32(value));
				}
			}
			catch(Exception) {
			}
        }

        /// <summary>
        /// デバッグ用.
        /// </summary>
        /// <returns>インスタンスのパラメータをstringで返す</returns>
        public string ParametersToString()
        {
            // Shows both coefficients, including the 0 left by a missing or unparsable key.
            return string.Format("SupportUnitLevelCoefficient=[{0}],SupportUnitSkillLevelCoefficient=[{1}]",
                                 SupportUnitLevelCoefficient,
                                 SupportUnitSkillLevelCoefficient);
        }
	}
}
