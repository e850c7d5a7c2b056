/*
 * On each unit base update, writes the name of the unit's ActiveSkill into the UILabel.
 */
using UnityEngine;

public class DRPlayerUnitBaseSkillNameLabelSetter : DRObserverSyncComponentBase<UILabel>
{
    #region メッセージ
    #region データ更新通知
    void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
    {
        refContent.text = data.ActiveSkill.Name;
    }
    #endregion // データ更新通知
    #endregion // メッセージ
}
