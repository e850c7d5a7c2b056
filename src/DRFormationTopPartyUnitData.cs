/*
 * Drives one unit icon in a party on the formation top screen. SetUpUnitData stores the unit, the
 * owning party list and manager, the support slots and the party's sortie state, then fills
 * labels, icons and button handlers through the base class. Update then handles long presses, runs
 * the base tweens and refreshes the sortie status sprite every frame. A click opens the unit menu
 * through the party list manager only when this party is centred. The support button opens a popup
 * whose close callback can move to the support formation scene.
 */
using DRData;

using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// 編成画面トップパーティユニット情報
/// </summary>
public class DRFormationTopPartyUnitData : DRSelectableUnitIconBase
{
    /// <summary>
    /// パーティリスト情報
    /// </summary>
    public DRPartyListData RefPartyListData;

    /// <summary>
    /// 出撃表示情報
    /// </summary>
    public GameObject RefCostLabelObj;

    /// <summary>
    /// サポートユニットポップアップオブジェクト
    /// </summary>
    public GameObject RefSupportUnitPopUpObj;

    /// <summary>
    /// 出撃ロック表示オブジェクト
    /// </summary>
    public GameObject RefSortieLockObj;

    /// <summary>
    /// 出撃中帰還状況
    /// </summary>
    public UISprite RefSortieStatusIconSprite;

    /// <summary>
    /// 出撃中ユニット
    /// </summary>
    public UISprite RefSortieUnitIconSprite;

    /// <summary>
    /// サポートユニットポップアップ
    /// </summary>
    private DRSupportUnitPopUp SupportUnitPopUp;

    /// <summary>
    /// パーティリスト管理クラス
    /// </summary>
    private DRPartyListManager PartyListManager;

    /// <summary>
    /// パーティリスト情報
    /// </summary>
    private DRPartyListData PartyListData;

    /// <summary>
    /// 現在パーティが出撃中か
    /// </summary>
    private bool IsNowPartySortie;

    /// <summary>
    /// True when this party is not sortied but the unit belongs to some party with a sortie status;
    /// it drives the separate sortie unit icon.
    /// </summary>
    private bool IsNowUnitSortie;

    #region サポートスロット管理

    /// <summary>
    /// サポートスロットリスト
    /// </summary>
    private List<DRDataSupportSlotInfo> SupporSlotList = new List<DRDataSupportSlotInfo>();
    #endregion

    /// <summary>
    /// Update.
    /// </summary>
    private void Update()
    {
        // ユニットアイコン押下判定処理
        UnitButtonKeepPress(
            "UnitSelectScene");

        // 情報切り替えTween更新
        base.UpdateUnitDataTween();
        base.UpdateUnitOptionDataTween();

        CheckReturnedUnit();
    }

    /// <summary>
    /// OnEnable.
    /// </summary>
    private void OnEnable()
    {
        OnEnableObject();
        if (IsEnableHaveUnitCountLabel == false)
        {
            // Subscribing only while IsEnableHaveUnitCountLabel is false mirrors the check in
            // OnDisable. Each subscription is therefore removed, as long as the flag is unchanged
            // between enable and disable.
            DRGlobalCalculateManager.OnUnitLevelTweenStart += SettingLevelLabel;
            DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingSubDataLabel;
        }
    }

    /// <summary>
    /// OnDisable.
    /// </summary>
    private void OnDisable()
    {
        OnDisableObject();
        if (IsEnableHaveUnitCountLabel == false)
        {
            DRGlobalCalculateManager.OnUnitLevelTweenStart -= SettingLevelLabel;
            DRGlobalCalculateManager.OnUnitSubDataTweenStart -= SettingSubDataLabel;
        }
    }

    /// <summary>
    /// パーティリストのアイコンボタン情報設定
    /// </summary>
    /// <param name="unitData"></param>
    /// <param name="slideFadeUIData"></param>
    public void SetUpUnitData(
        DRDataPlayerUnitInstance unitData,
        DRUIMoveSceneStart slideFadeUIData,
        List<DRDataSupportSlotInfo> supportSlotList,
        DRPartyListManager manager,
        DRPartyListData partyListData,
        bool isNowSortie)
    {
        // ユニット情報
        this.PlayerUnitData = unitData;

        // スライド&フェードユニット情報
        this.SlideFadeUIData = slideFadeUIData;

        // サポートスロット情報
        this.SupporSlotList = supportSlotList;

        // パーティリスト管理クラス
        this.PartyListManager = manager;

        // パーティリスト情報
        this.PartyListData = partyListData;

        // 出撃中かどうか
        this.IsNowPartySortie = isNowSortie;

        // ユニットの有無設定
        UnitData.UnitIconTexture.gameObject.SetActive(this.PlayerUnitData != null);
        // A null unit is an empty slot: the portrait is hidden and the no-card object is shown.
        UnitData.NoCardDataObj.SetActive(this.PlayerUnitData == null);

        // ユニットアイコンボタン情報の初期設定
        this.UnitIconButtonDataList.Clear();
        // Both lists are cleared before refilling, so repeated setup of a reused icon does not
        // accumulate buttons or message components.
        this.ButtonMessageList.Clear();
        this.ButtonMessageList.AddRange(
            UnitData.UnitSelectButtonObj.GetComponents<UIButtonMessage>());

        if (this.RefSortieLockObj != null)
        {
            this.RefSortieLockObj.SetActive(this.IsNowPartySortie);
        }

        // The party-level sortie lock takes precedence: while this party is out, the per-unit
        // sortie icon stays hidden.
        IsNowUnitSortie = IsNowPartySortie == false
            && PlayerUnitData != null
            && PlayerUnitData.PartyList.Find((data) => data.SortieStatus.HasValue) != null;

        if (RefSortieUnitIconSprite != null)
        {
            RefSortieUnitIconSprite.gameObject.SetActive(IsNowUnitSortie);
        }

        SettingUnitDataLabel();

        // 装備アイコンの画像表示設定
        SettingEquipmentIcon();

        // マイヒーローアイコンの画像表示設定
        SettingMyHeroIcon();

        // 限界突破アイコンの表示設定
        SettingLimitBreakIcon(false);

        // 最大レベル超過アイコンの表示設定
        SettingOverMaxLevelIcon();

        SettingButtonMessage(
            "OnUnitSelectButtonClick",
            UIButtonMessage.Trigger.OnClick);

        SettingIconButton(
            this.UnitIconButtonDataList);

        // The unit's asset bundle is loaded only for an occupied slot.
        if (this.PlayerUnitData != null)
        {
            SettingUnitAssetBundle(null);
        }
    }

    /// <summary>
    /// ユニット押下処理
    /// </summary>
    public void OnUnitSelectButtonPress()
    {
        base.UnitSelectButtonPress();
    }

    /// <summary>
    /// ユニット押下処理
    /// </summary>
    public void OnUnitSelectButtonClick()
    {
        // ユニット選択ボタン押下処理
        if (this.PlayerUnitData == null)
        {
            return;
        }

        // パーティリスト内の位置でクリック反応の可能性検証
        if (Mathf.RoundToInt(this.PartyListManager.GetScrollView().transform.localPosition.x + this.PartyListData.transform.localPosition.x) != 0)
        {
            // The click counts only when the scroll view offset plus this party's x rounds to 0,
            // meaning this party is centred in the scroll view. For example, a scroll x of -640
            // with a party x of 640 passes, while -640 with 0 gives -640 and is ignored.
            return;
        }

        this.PartyListManager.OpenUnitMenuWindow(
            this.PlayerUnitData,
            this.UnitData.UnitIconTexture.mainTexture,
            this.gameObject.transform.localPosition);

        base.UnitSelectButtonClick();
    }

    /// <summary>
    /// サポートユニットボタン押下処理
    /// </summary>
    public void OnSupportUnitNumButtonClick()
    {
        // Prefabを生成
        GameObject popUpObj = DRUtility.Instantiate(this.RefSupportUnitPopUpObj, this.gameObject.transform);

        // 共通ポップアップ設定の初期化
        DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        // The popup is placed at the origin with a dark fade at game priority, and its close
        // callback checks the choices made inside the popup.
        settings.Panel = popUpObj.GetComponent<UIPanel>();
        settings.CenterPanel = false;
        settings.Location = new Vector2(0f, 0f);
        settings.UseDarkFade = true;
        settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
        settings.OnCloseDelegate = OnCloseSupportUnitPopupDelegate;

        // ポップアップ情報の初期化
        this.SupportUnitPopUp = popUpObj.GetComponent<DRSupportUnitPopUp>();
        // The popup instance stored just above lets OnCloseSupportUnitPopupDelegate read its
        // choices after closing. These settings are the same object later registered with
        // DRPopUpUtility.Add.
        this.SupportUnitPopUp.Settings = settings;

        // 初期化
        SupportUnitPopUp.Initialize(this.PlayerUnitData, this.SupporSlotList, false);

        // ポップアップ登録処理
        DRPopUpUtility.Add(settings);
    }

    /// <summary>
    /// ユニットの情報表示
    /// </summary>
    private void SettingUnitDataLabel()
    {
        SettingLevelLabel();
        SettingSkillLevelLabel();

        // An empty slot shows a cost of 0.
        int totalCost = this.PlayerUnitData != null ? this.PlayerUnitData.TotalCost : 0;
        this.RefCostLabelObj.GetComponent<UILabel>().text = string.Format(
            Localization.Get("Formation_Cost"),
            totalCost.ToString());
    }

    /// <summary>
    /// サポートユニットポップアップを閉じた時、保持しておいたポップアップの情報を見てサポートユニット編成画面へシーン切り替えする。
    /// </summary>
    private void OnCloseSupportUnitPopupDelegate()
    {
        if (this.SupportUnitPopUp == null)
        {
            return;
        }

        // サポートユニット編成画面に移動するかどうか
        if (this.SupportUnitPopUp.IsGoToSupportFormation == false)
        {
            return;
        }

        // 移動する
        if (this.SupportUnitPopUp.IsCheckFormationChange == true)
        {
            // With IsCheckFormationChange set, the scene change goes through the popup's
            // flag-checking path; otherwise it goes straight through OnSceneChange.
            this.SupportUnitPopUp.RefSceneChange.OnFlagCheckSceneChange();
        }
        else
        {
            this.SupportUnitPopUp.RefSceneChange.OnSceneChange();
        }
    }

    /// <summary>
    /// Runs every frame from Update. It only touches the status sprite when both sortie objects are
    /// assigned, the slot is occupied and the party is out.
    /// </summary>
    private void CheckReturnedUnit()
    {
        if (RefSortieLockObj == null || RefSortieStatusIconSprite == null)
        {
            return;
        }

        if (PlayerUnitData == null || !IsNowPartySortie)
        {
            return;
        }

        // The returned state comes from the serialized RefPartyListData field.
        RefSortieStatusIconSprite.spriteName = RefPartyListData.IsReturnedParty() 
            ? "Card_Add_GateReturned"
            : "Card_Add_GateReturning";
        // MakePixelPerfect resizes the sprite to match the newly assigned image.
        RefSortieStatusIconSprite.MakePixelPerfect();
    }
}
