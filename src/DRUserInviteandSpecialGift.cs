/*
 * Runs the invite and special gift screen with two tabs, each showing its own window and selection
 * mark. At scene start it loads the first active invite's banner and the invite count, or a
 * no-event label and a dash. It normally opens the gift tab, with the invite button enabled only
 * if the player's InviteFlag is clear. Confirming an invite sends the entered ID; on success the
 * inviter is kept and shown in a popup, and closing that popup disables the invite button. When
 * the previous scene was the unit detail scene, the kept inviter's popup is reopened instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ユーザー招待とプレゼント応募の制御
/// </summary>
public class DRUserInviteandSpecialGift : MonoBehaviour
{
    /// <summary>
    /// タブの種類
    /// </summary>
    public enum SelectType
    {
        Invite,       //招待を行う
        SpecialGift   //プレゼントの受取を行う
    }

    /// <summary>
    /// ポップアップのオブジェクト
    /// </summary>
    public GameObject RefInvitePopUpObj;

    /// <summary>
    /// ユーザー招待ウィンドウ
    /// </summary>
    public GameObject RefInviteWindow;

    /// <summary>
    /// プレゼント応募ウィンドウ
    /// </summary>
    public GameObject RefSpecialGiftWindow;

    /// <summary>
    /// ユーザー招待ウィンドウ内の入力ボタン
    /// </summary>
    public DRInputButtonDisable RefInviteInputButton;

    /// <summary>
    /// プレゼント応募ウィンドウ内の入力ボタン
    /// </summary>
    public DRInputButtonDisable RefSpecialGiftInputButton;

    /// <summary>
    /// ユーザー招待タブの選択アイコン
    /// </summary>
    public GameObject RefInviteTabButtonMarkObj;

    /// <summary>
    /// プレゼント応募タブの選択アイコン
    /// </summary>
    public GameObject RefSpecialGiftButtonMarkObj;

    /// <summary>
    /// ユーザー招待の確定ボタン
    /// </summary>
    public UIButton RefInviteButton;

    /// <summary>
    /// ユーザー招待の確定ボタンのラベル
    /// </summary>
    public UILabel RefInviteButtonLabel;

    /// <summary>
    /// ユーザー招待の下にある入力エリア
    /// </summary>
    public UIInput RefInviteInput;

    /// <summary>
    /// プレゼント応募の下にある入力エリア
    /// </summary>
    public UIInput RefSpecialGiftInput;

    /// <summary>
    /// イベントバナー
    /// </summary>
    public UITexture RefEventBannerTexture;

    /// <summary>
    /// イベントが開催されていない時のラベル
    /// </summary>
    public UILabel RefNoEventLabel;

    public DRUIMoveSceneStart UIMoveController;

    /// <summary>
    /// 現在選択しているタブ
    /// </summary>
    private SelectType NowSelectType = SelectType.SpecialGift;

    /// <summary>
    /// 招待を行ったユーザーの情報
    /// </summary>
    private DRData.DRDataPlayer InviteUserData;

    /// <summary>
    /// 招待の設定データ
    /// </summary>
    private DRData.DRDataInvites InvitesData;

    public UILabel RefInviteUserNum;

    /// <summary>
    /// 開始時のパネルオープン。
    /// 成功していたランス画面に戻った時、招待後に招待ウィンドウが開いている状態で終了してしまうため。
    /// </summary>
    private void OnStartScene()
    {

        //招待情報がないとダメ
        List<DRData.DRDataInvites> inviteList = DRData.DRDataManager.Instance.MiscManager.GetActiveInvite();

        // True only when there are no active invites, despite the name; that case shows the
        // no-event label.
        bool isActiveData = inviteList.Count == 0 ? true : false;

        if (isActiveData) {
            this.RefEventBannerTexture.gameObject.SetActive(false);
            this.RefNoEventLabel.gameObject.SetActive(true);

            // The count slot shows a dash, and InvitesData is cleared so that a banner tap does
            // nothing.
            RefInviteUserNum.text = string.Format(Localization.Get("UserInvitation_UserNum"), "-");
            this.InvitesData = null;
        }
        else {
            // Only the first active invite is used; it supplies the banner texture and the URL
            // opened by a banner tap.
            this.InvitesData = inviteList[0];

            this.RefEventBannerTexture.gameObject.SetActive(true);
            this.RefNoEventLabel.gameObject.SetActive(false);

            // Loads asynchronously, so the banner texture may fill in after the scene is already
            // shown.
            DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexInvite, this.InvitesData, this.RefEventBannerTexture);

            RefInviteUserNum.text = String.Format(Localization.Get("UserInvitation_UserNum"), DRData.DRDataManager.Instance.MiscManager.GetNowInviteCount().ToString());
        }

        // Coming back from the unit detail scene skips the tab reset and reopens the inviter popup
        // if an inviter is still kept from a successful invite.
        if (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "UnitDetailScene") {
            //戻る時
            if (this.InviteUserData != null) {
                this.CreateInviteUserPopUp(this.InviteUserData);
            }
        }
        else {
            //通常時
            //プレゼントの受け取りを表示
            this.NowSelectType = SelectType.SpecialGift;
            this.SwitchWindow();
            //プレイヤーが送信しているコードによって
            bool IsInviteButtonEnable = false;
            // InviteFlag true disables the confirm button and false enables it; either way the
            // gift tab is selected.
            IsInviteButtonEnable = DRData.DRDataManager.Instance.UserManager.Player.InviteFlag == true ? false : true;
            this.DisableInviteWindow(IsInviteButtonEnable);

            // Clearing the kept inviter means a later return from unit detail reopens the popup
            // only if a new invite succeeds in between.
            this.InviteUserData = null;
        }
    }

    /// <summary>
    /// 招待の確定ボタン
    /// </summary>
    public void DisableInviteWindow(bool isEnable)
    {
        // The argument sets the button state both ways despite the method name, and the view
        // always returns to the gift tab.
        RefInviteButton.isEnabled = isEnable;
        RefInviteButtonLabel.color = isEnable ? Color.white : Color.gray;

        //プレゼントの受け取りに戻す
        this.NowSelectType = SelectType.SpecialGift;
        this.SwitchWindow();
    }

    /// <summary>
    /// イベントバナータップ
    /// </summary>
    public void OnEventBannerClick()
    {
        if (this.InvitesData == null) {
            return;
        }
        // Opens the invite's URL in the in-app web view under the event information title.
        DRWebViewSceneController.OpenWebViewScene(this.InvitesData.URL, Localization.Get("Event_Information"), true);
    }

    /// <summary>
    /// 招待タブ押した
    /// </summary>
    public void OnInviteTabButtonClick()
    {
        // Tapping the tab that is already active does nothing.
        if (this.NowSelectType == SelectType.Invite) {
            return;
        }
        this.NowSelectType = SelectType.Invite;
        this.SwitchWindow();
    }

    /// <summary>
    /// 特別プレゼント押した
    /// </summary>
    public void OnSpecialGiftTabButtonClick()
    {
        if (this.NowSelectType == SelectType.SpecialGift) {
            return;
        }
        this.NowSelectType = SelectType.SpecialGift;
        this.SwitchWindow();
    }

    /// <summary>
    /// 招待を決定ボタンを押したとき
    /// </summary>
    public void OnInviteButton()
    {
        // Characters that the label's bitmap font cannot draw are stripped from the input field
        // first.
        RefInviteInput.value = cc2InputValidator.RemoveUnprintableDynamicFontCharacter(RefInviteInput.value, RefInviteInput.label.bitmapFont);

        // The ID sent is read through RefInviteInputButton.RefInput and JSON-escaped before use.
        string InviteProfileID = DRUtility.EncodeJsonString(this.RefInviteInputButton.RefInput.value);


        DRPostUserInviteRegistNetworkCtrl networkComponent = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostUserInviteRegistNetwork) as DRPostUserInviteRegistNetworkCtrl;
        DRNetworkEvent<DRData.DRDataPlayer> networkEvent = new DRNetworkEvent<DRData.DRDataPlayer>();
        // Only a success handler is attached here.
        networkEvent.OnSuccess = this.OnSuccessInvite;
        networkComponent.Init(InviteProfileID, networkEvent);
    }

    //ロジックが無いため処理なし
    public void OnSpecialGiftButton()
    {
    }

    //========================================================================================================
    #region プライベート関数

    /// <summary>
    /// ウィンドウのスイッチ
    /// </summary>
    private void SwitchWindow()
    {
        // Exactly one window and its mark are active after each call.
        bool isInvite = this.NowSelectType == SelectType.Invite;
        this.RefInviteWindow.SetActive(isInvite);
        this.RefInviteTabButtonMarkObj.SetActive(isInvite);
        this.RefSpecialGiftWindow.SetActive(!isInvite);
        this.RefSpecialGiftButtonMarkObj.SetActive(!isInvite);
    }

    /// <summary>
    /// エラーポップアップ作成
    /// </summary>
    private void CreateErrorPopUp()
    {
        DRCommonPopUpMessageBox.Settings settings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
        settings.Message = Localization.Get("UserInvitation_PopUp_Error");
        settings.Button1Text = Localization.Get("UserInvitation_PopUp_Error_CloseButton");
        settings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        settings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
        settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
        DRPopUpUtility.Add(settings);
    }

    /// <summary>
    /// ユーザー招待の成功ハンドル
    /// </summary>
    /// <param name="inviter">招待者</param>
    private void OnSuccessInvite(DRData.DRDataPlayer inviter)
    {
        // Kept so the popup can be reopened after a trip to the unit detail scene.
        this.InviteUserData = inviter;
        this.CreateInviteUserPopUp(this.InviteUserData);
    }

    /// <summary>
    /// プレゼント応募の成功ハンドル
    /// </summary>
    private void OnSuccessSerialCode()
    {
        // Queues a one-button confirmation, then resets the gift input button.
        DRCommonPopUpMessageBox.Settings settings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
        settings.Message = Localization.Get("UserInvitation_SPGiftPopUP_Description");
        settings.Button1Text = Localization.Get("UserInvitation_SPGiftPopUP_OKButton");
        settings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
        settings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
        settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
        DRPopUpUtility.Add(settings);

        //シリアルコードは成功したら戻る
        this.RefSpecialGiftInputButton.Reset();
    }

    /// <summary>
    /// 招待したユーザーを表示するポップアップ
    /// </summary>
    private void CreateInviteUserPopUp(DRData.DRDataPlayer inviteUser)
    {
        // The popup is parented under this object and linked back to it before being queued.
        GameObject popup = DRUtility.Instantiate(this.RefInvitePopUpObj, this.gameObject.transform);

        DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        settings.Panel = popup.GetComponent<UIPanel>();
        settings.CenterPanel = false;
        settings.Location = new Vector2(0.0f, 0.0f);
        settings.UseDarkFade = true;
        settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
        popup.GetComponent<DRUserInviteGiftPopUp>().Settings = settings;
        // This link lets the popup's close call DisableInviteWindow(false) here.
        popup.GetComponent<DRUserInviteGiftPopUp>().InviteandGiftWindow = this;
        popup.GetComponent<DRUserInviteGiftPopUp>().SetInviteUserData(inviteUser);

        // Queued only after the popup holds its settings, its owner and the inviter data.
        DRPopUpUtility.Add(settings);
    }
    #endregion
    //========================================================================================================
}
