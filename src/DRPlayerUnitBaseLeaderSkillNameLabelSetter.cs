/*
 * On each unit base update, writes the name of the unit's LeaderSkill into the UILabel.
 */
using UnityEngine;

public class DRPlayerUnitBaseLeaderSkillNameLabelSetter : DRObserverSyncComponentBase<UILabel>
{
    #region メッセージ
    #region データ更新通知
    void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
    {
        refContent.text = data.LeaderSkill.Name;
    }
    #endregion // データ更新通知
    #endregion // メッセージ
}
