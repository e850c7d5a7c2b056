/*
 * Confirmation popup that previews skill level-up chances before a synthesis. Initialize fills one
 * row per success count, advancing a running skill level, and blanks the remaining rows with
 * dashes. Yes and no set IsCancelSynthetic and close the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DRSkillLevelUpChancePopUp : DRPopUpWindowBase
{
    [Serializable]
    public class ChanceData
    {
        public UILabel BeforeSuccessCountLabel;
        public UILabel AfterSuccessCountLabel;
        public UILabel SuccessCountArrowLabel;
        public UILabel BeforeLevelLabel;
        public UILabel AfterLevelLabel;
        public UILabel LevelArrowLabel;
        public UILabel ProbabilityLabel;
    }

    public List<ChanceData> RefSkillLevelUpChanceDataList = new List<ChanceData>();

    public bool IsCancelSynthetic { get; set; }


    public void Initialize(int skillLevelUpChanceNum, float skillLevelUpProbabilityValue, DRData.DRDataPlayerUnitInstance baseUnit, List<DRData.DRDataPlayerUnitInstance> materialUnitList)
    {
        // Defaults to cancel, so a close that goes through neither button counts as a cancel.
        IsCancelSynthetic = true;

        //成功回数分のチャンスレベルアップ回数
        int beforeLevel = baseUnit.SkillLevel;

        // 最大LVまで成長していたら以降の行は空欄にする
        bool isCannotGrow = baseUnit.SkillLevel >= baseUnit.SkillLevelMax;

        // Row i shows the step from i to i+1 successes. Rows beyond the chance count, or after the
        // skill reaches max, show only dashes.
        for (int successCount = 0; successCount < RefSkillLevelUpChanceDataList.Count; successCount++)
        {
            if (isCannotGrow || successCount >= skillLevelUpChanceNum)
            {
                RefSkillLevelUpChanceDataList[successCount].BeforeSuccessCountLabel.text = string.Empty;
                RefSkillLevelUpChanceDataList[successCount].AfterSuccessCountLabel.text = string.Empty;
                RefSkillLevelUpChanceDataList[successCount].SuccessCountArrowLabel.text = Localization.Get("Common_Hyphne_Small");

                RefSkillLevelUpChanceDataList[successCount].BeforeLevelLabel.text = string.Empty;
                RefSkillLevelUpChanceDataList[successCount].AfterLevelLabel.text = string.Empty;
                RefSkillLevelUpChanceDataList[successCount].LevelArrowLabel.text = Localization.Get("Common_Hyphne_Small");
                RefSkillLevelUpChanceDataList[successCount].ProbabilityLabel.text = Localization.Get("Common_Hyphne_Small");
            }
            else
            {
                // Example: skill level 3, max 5, four chances. Row 0 shows 3→4. Row 1 shows 4→ the
                // yellow max text, because 5 is not below 5. The level then hits 5, so rows 2 and
                // 3 are blank.
                var afterLevel = beforeLevel + 1;

                RefSkillLevelUpChanceDataList[successCount].BeforeSuccessCountLabel.text = successCount.ToString();
                RefSkillLevelUpChanceDataList[successCount].AfterSuccessCountLabel.text = (successCount + 1).ToString();
                RefSkillLevelUpChanceDataList[successCount].SuccessCountArrowLabel.text = Localization.Get("Common_RightArrow");

                RefSkillLevelUpChanceDataList[successCount].BeforeLevelLabel.text = beforeLevel.ToString();
                RefSkillLevelUpChanceDataList[successCount].AfterLevelLabel.text = afterLevel < baseUnit.SkillLevelMax ? afterLevel.ToString() : "[c][FFFF00]" + Localization.Get("Formation_UnitData_NextSkillLvMax") + "[-][/c]";
                RefSkillLevelUpChanceDataList[successCount].LevelArrowLabel.text = Localization.Get("Common_RightArrow");
                // The probability is computed for the running level, so each row reflects the
                // level reached after the earlier successes.
                RefSkillLevelUpChanceDataList[successCount].ProbabilityLabel.text = string.Format(
                                                                                        Localization.Get("Common_Probability"),
                                                                                        DRCommonUIUtility.CalculateSkillLevelUpProbability(baseUnit, materialUnitList, beforeLevel).ToString());

                beforeLevel++;

                // Once the running level reaches max, every later row is blanked.
                if (beforeLevel >= baseUnit.SkillLevelMax)
                {
                    isCannotGrow = true;
                }
            }
        }
    }

    public void OnYesButtonClick()
    {
        IsCancelSynthetic = false;
        ClosePopUpWindow();
    }

    public void OnNoButtonClick()
    {
        IsCancelSynthetic = true;
        ClosePopUpWindow();
    }
}
