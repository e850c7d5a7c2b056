/*
 * Shows the time attack result popup. The best and clear time strings are set as given, the party
 * view shows the main party with the selected helper unit, and a new best record reveals the
 * record view. The layout changes only on a new record; otherwise the prefab's positions and
 * background height stay as they are.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

public class DRBattleResultTimeAttackPopUp : DRPopUpWindowBase {

    [SerializeField]
    private UISprite _bgSprite;             // 背景画像.

    [SerializeField]
    private GameObject _basicView;          // 基本表示内容群.

    [SerializeField]
    private GameObject _bestView;           // 記録更新表示内容 親.

    [SerializeField]
    private UILabel _bestTimeLabel;         // 記録更新表示内容　過去のベストタイム表示テキスト.

    [SerializeField]
    private UILabel _clearTimeLabel;        // クリアタイム表示テキスト.

    [SerializeField]
    private DRPartyUnitView _partyUnitView; // パーティユニット表示.

    [SerializeField]
    private GameObject _closeBtn;

    //=========================================================//
    // ■ 設定.
    //=========================================================//
    public void Initialize(string bestTime, string clearTime, bool isNewBestRecord) {

        // タイムを設定.
        _bestTimeLabel.text = bestTime;
        _clearTimeLabel.text = clearTime;

        // 記録更新であれば、その情報を反映.
        _bestView.SetActive(isNewBestRecord);

        // パーティ表示設定.
        this.SetParty();


        // 記録更新表示状態であれば、それに合わせて座標を下げたりする.
        if (isNewBestRecord) {
            // Fixed values for the record layout: the background grows to 715, and the basic view,
            // party view and close button move to the given heights.
            _bgSprite.height = 715;
            this.SetPosY(_basicView, 88.0f);
            this.SetPosY(_partyUnitView.gameObject, -24.0f);
            this.SetPosY(_closeBtn,-293.0f);
        }
    }

    //=========================================================//
    // ■ Y座標のみ編集する.
    //=========================================================//
    private void SetPosY(GameObject target, float y) {
        // Going through Vector2 replaces only y, and the local position written back has a z of 0.
        Vector2 pos = target.transform.localPosition;

        pos.y = y;

        target.transform.localPosition = pos;
    }

    //=========================================================//
    // ■ パーティ表示設定.
    //=========================================================//
    private void SetParty() {
        // The party view gets the main party's unit list and, as leader, the helper unit chosen
        // before the battle.
        List<DRDataPlayerUnitInstance> playerUnits = DRDataManager.Instance.UnitManager.PlayerMainParty.PlayerUnitList;
        DRDataPlayerUnitInstance leaderPlayerUnit = DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData;
        _partyUnitView.SetData( playerUnits, leaderPlayerUnit );
    }
}
