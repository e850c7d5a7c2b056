/*
 * On each unit base update, shows the active skill's type name from DRCommonUIUtility inside the
 * localized Gacha_Skill_Type format.
 */
using UnityEngine;

public class DRPlayerUnitBaseSkillTypeLabelSetter : DRObserverSyncComponentBase<UILabel>
{
    #region メッセージ
    #region データ更新通知
    void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
    {
        refContent.text = Localization.Format("Gacha_Skill_Type", DRCommonUIUtility.GetUnitActiveSkillTypeName(data.ActiveSkill));
    }
    #endregion // データ更新通知
    #endregion // メッセージ
}
