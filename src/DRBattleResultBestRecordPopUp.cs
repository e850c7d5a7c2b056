/*
 * Shows the best time passed to Initialize and the main party, with the chosen helper's unit as
 * leader. It closes through the shared pop-up utility, either from its close button or from the
 * Android back button, which is checked each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

/// <summary>
/// リザルトのベスト記録ポップアップ（タイムアタックでないクエスト）。これまでのベストタイムと
/// 出撃したパーティを出す。
/// </summary>
public class DRBattleResultBestRecordPopUp : DRPopUpWindowBase {

    [SerializeField]
    private UILabel _bestTimeLabel;         // ベストタイム表示テキスト.

    [SerializeField]
    private DRPartyUnitView _partyUnitView; // パーティユニット表示.

    void Update() {
        if (IsPushingAndroidBackButton()) {
            OnPushCloseButton();
        }
    }

    //=========================================================//
    // ■ 設定.
    //=========================================================//
    public void Initialize(string bestTime) {
        _bestTimeLabel.text = bestTime;

        // パーティ表示設定.
        List<DRDataPlayerUnitInstance> playerUnits = DRDataManager.Instance.UnitManager.PlayerMainParty.PlayerUnitList;
        // The leader is the selected helper's unit, taken from the temporary game data rather than
        // from the party list.
        DRDataPlayerUnitInstance leaderPlayerUnit = DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData;
        _partyUnitView.SetData(playerUnits, leaderPlayerUnit);
    }

    public void OnPushCloseButton() {
        DRPopUpUtility.Close(Settings);
    }
}
