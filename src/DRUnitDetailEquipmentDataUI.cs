/*
 * Shows the equipped item of the unit under detail and the prompts around it, and sends the player
 * to the equipment select or attach scene. OnEnable and OnStartScene both run Initialize, which
 * reads the owned-unit and picture-book sources and blanks the equipment display for cases that
 * cannot be edited, then InitializeEquipmentData, which fills the name, rarity, status labels,
 * equipment window and discard button from PlayerUnitData. The two click handlers store the unit
 * and return scene in the shared formation data before changing scene.
 */
using DRData;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ユニット詳細装備データUI
/// </summary>
public class DRUnitDetailEquipmentDataUI : MonoBehaviour
{
    #region 定数
    // ショットメッセージクリップ範囲
    private Vector4 ShotMessageRange = new Vector4( 267, 0, 532, 22 );
    #endregion 定数

    #region インスペクタアタッチ変数
    // 装備名表示ラベル
    [SerializeField] UILabel RefEquipmentNameLabel;
    // 装備なし表示ラベル
    [SerializeField] UILabel RefNoEquipmentLabel;
    // 装備ウィンドウデータ
    [SerializeField] DREquipmentWindowData RefEquipmentWindowData;
    // ショットネームクリップ範囲用パネル
    [SerializeField] UIPanel RefShotNamePanel;
    // 装備なし埋め込み文言親オブジェクト
    [SerializeField] GameObject RefNoEquipmentDataObj;
    // レアリティアイコン参照用
    [SerializeField] UISprite RefRarityIconSprite;
    // 装備不可文言ラベル
    [SerializeField] UILabel RefImpossibleEquipLabel;
    // 出撃中文言ラベル
    [SerializeField] UILabel RefNowSortieLabel;
    // 捨てるボタンオブジェクト
    [SerializeField] GameObject RefDiscardEquipmentButtonObj;
    // シーン遷移コントローラ
    [SerializeField] DRSceneChange RefSceneChange;
    #endregion インスペクタアタッチ変数

    #region private変数
    // プレイヤーユニットデータ
    DRDataPlayerUnitInstance PlayerUnitData;
    // ピクトリアルブックユニットデータ
    DRDataPlayerUnitBase PictorialBookUnitData;
    #endregion  private変数

    #region Monobehaviourメソッド
    /// <summary>
    /// 有効になった時の処理
    /// </summary>
    void OnEnable()
    {
        Initialize();
        InitializeEquipmentData();
    }

    /// <summary>
    /// シーン開始時処理
    /// </summary>
    void OnStartScene()
    {
        Initialize();
        InitializeEquipmentData();
    }
    #endregion Monobehaviourメソッド

    #region パブリックメソッド
    /// <summary>
    /// 装備無しアイコン押下時
    /// </summary>
    public void OnNoEquipmentIconClick()
    {
        // The unit and the scene to return to are stored in shared formation data for the next
        // scene to read, and the selection is reset before the equipment list is checked against
        // this unit's base data.
        DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData = PlayerUnitData;
        DRTemporaryGameData.FormationEquipmentData.ResetSelectEquipmentData();
        DRTemporaryGameData.FormationEquipmentData.SetBackSceneData(DRTemporaryGameData.DRSceneNameHistory.PrevSceneName);

        DRDataManager.Instance.EquipmentManager.CheckedUserEquipments(DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData.PlayerUnitBase);

        // シーン遷移
        DREquipmentSelectUIUtility.SetUpEquipmentSelectUI(
            DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment,
            "FormationTopScene",
            "Formation_EquipmentSelect_Select"
        );
        // The select UI is configured first, then the change to the equipment select scene is
        // requested.
        RefSceneChange.NextSceneName = "EquipmentSelectScene";
        RefSceneChange.OnFlagCheckSceneChange();
    }

    /// <summary>
    /// 装備捨てるボタン押下時
    /// </summary>
    public void OnDiscardEquipmentButtonClick()
    {
        DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData = PlayerUnitData;
        // The attach scene is entered with no equipment selected, only the target unit and return
        // scene.
        DRTemporaryGameData.FormationEquipmentData.SelectEquipmentData = null;
        DRTemporaryGameData.FormationEquipmentData.SetBackSceneData(DRTemporaryGameData.DRSceneNameHistory.PrevSceneName);

        // シーン遷移
        RefSceneChange.NextSceneName = "AttachEquipScene";
        RefSceneChange.OnFlagCheckSceneChange();
    }
    #endregion パブリックメソッド

    #region プライベートメソッド
    /// <summary>
    /// 初期化
    /// </summary>
    void Initialize()
    {
        // The clip region limits the visible area of the panel holding the name.
        RefShotNamePanel.baseClipRegion = ShotMessageRange;

        PlayerUnitData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
        PictorialBookUnitData = DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail();

        // 自分のユニット以外か、装備を持っていない場合
        if((PlayerUnitData != null && (PlayerUnitData.IsMyPlayerUnit() == false || PlayerUnitData.UserEquipment == null))
        || PictorialBookUnitData != null || DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "ItemAcquisitionScene")
        {
            // Reached for another player's unit, an owned unit with no equipment, any picture-book
            // unit, or arrival from the item acquisition scene; the no-equipment label then shows
            // only for friend units.
            RefEquipmentNameLabel.text = string.Empty;
            RefNoEquipmentLabel.gameObject.SetActive(DRTemporaryGameData.SelectDetailUnitData.IsFriendUnit);
            RefNoEquipmentDataObj.SetActive(false);
            RefImpossibleEquipLabel.gameObject.SetActive(false);
            RefNowSortieLabel.gameObject.SetActive(false);
            RefRarityIconSprite.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 装備データの初期化
    /// </summary>
    void InitializeEquipmentData()
    {
        const bool True = true;

        // ユニットデータが無し
        if (PlayerUnitData == null)
        {
            // Without an owned unit the window is given no equipment and no buttons, and the
            // discard button is hidden.
            List<DRCommonUIUtility.IconButtonData> buttonList = new List<DRCommonUIUtility.IconButtonData>();
            RefEquipmentWindowData.SettingEquipmentData(null, buttonList);
            RefEquipmentWindowData.RefreshEquipmentUI();
            RefDiscardEquipmentButtonObj.SetActive(false);
            return;
        }

        // 装備名のラベル
        RefEquipmentNameLabel.text = PlayerUnitData.UserEquipment != null ? PlayerUnitData.UserEquipment.MasterEquipMent.EquipmentName : string.Empty;

        if (PlayerUnitData.UserEquipment != null)
        {
            RefNoEquipmentLabel.gameObject.SetActive(false);
            RefRarityIconSprite.gameObject.SetActive(true);
            // The rarity sprite width is 23 per rarity step, so rarity 3 gives 69.
            RefRarityIconSprite.width = PlayerUnitData.UserEquipment.MasterEquipMent.Rarity * 23;
        }

        // 所持ユニットのリスト
        List<DRDataPlayerUnitInstance> unitList = new List<DRDataPlayerUnitInstance>(DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Values);

        // 現在出撃中のユニットかどうか
        bool isSortie = PlayerUnitData.PartyList.Count > 0 && PlayerUnitData.PartyList.Find( data => data.SortieStatus.HasValue == True ) != null;

        // コストがない場合は装備不可表示
        bool isImpossibleEquip = PlayerUnitData.Cost <= 0 || PlayerUnitData.PlayerUnitBase.PartyUnitType == EPartyUnitType.Support;

        // 装備無し表示
        RefNoEquipmentDataObj.SetActive(DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial && PlayerUnitData.UserEquipment == null && isImpossibleEquip == false && PlayerUnitData.IsMyPlayerUnit() && isSortie != True);

        // The equip prompt needs the tutorial finished, no equipment, a cost above 0, a
        // non-support unit, ownership and no party entry with a sortie status; arrival from the
        // item acquisition scene hides it regardless.
        if (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "ItemAcquisitionScene")
        {
            RefNoEquipmentDataObj.SetActive(false);
        }

        // 装備不可表示
        RefImpossibleEquipLabel.gameObject.SetActive(PlayerUnitData.UserEquipment == null && isImpossibleEquip == True);
        // Without equipment at most one reason label shows: cannot-equip takes precedence, and the
        // sortie label appears only for an equippable unit in a party entry with a sortie status.
        RefNowSortieLabel.gameObject.SetActive(PlayerUnitData.UserEquipment == null && isImpossibleEquip != True && isSortie == True);

        List<DRCommonUIUtility.IconButtonData> ButtonList = new List<DRCommonUIUtility.IconButtonData>();
        if (PlayerUnitData.UserEquipment != null)
        {
            // Only an equipped unit gets a detail button on the window.
            ButtonList.Add(DRCommonUIUtility.SettingButtonMessageData("OnEquipmentDetailButtonClick", UIButtonMessage.Trigger.OnClick));
        }
        RefEquipmentWindowData.SettingEquipmentData(PlayerUnitData.UserEquipment, ButtonList);
        RefEquipmentWindowData.RefreshEquipmentUI();

        // Discarding is offered only when something is equipped.
        RefDiscardEquipmentButtonObj.SetActive(PlayerUnitData.UserEquipment != null);
    }
    #endregion プライベートメソッド
}
