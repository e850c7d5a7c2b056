/*
 * Edits either the player's name or greeting, chosen by ProfileTextType. OnSubmit percent-escapes
 * the input and starts the matching put communication with success and notice-close handlers. Both
 * handlers reload the field from the stored player data, and the failure path first shows an error
 * popup. The field is also filled from player data at scene start.
 */
using System;
using UnityEngine;

public class DRProfileTextInputWindow : MonoBehaviour
{
    //========================================================================================================
    #region 変数

    public enum ProfileTextTypeID
    {
        Name,     //名前
        Greeting, //挨拶
    }

    //-------------------------------------------------------
    // インスペクタ反映
    //-------------------------------------------------------
    public ProfileTextTypeID ProfileTextType;

    public UIInput TextInput;
    #endregion
    //========================================================================================================

    //========================================================================================================
    #region 関数
    /// <summary>
    /// シーン開始時
    /// </summary>
    public void OnStartScene()
    {
        this.SetDefaultText();
    }

    /// <summary>
    /// 失敗
    /// </summary>
    private void OnFailed()
    {
        this.CreateErrorPopUp();
        // The field is reset after the error popup is queued, dropping the rejected text.
        this.SetDefaultText();
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void OnSuccess()
    {
        this.SetDefaultText();
    }

    /// <summary>
    /// 送信ボタン
    /// </summary>
    public void OnSubmit()
    {
        // Only the name is refused when empty; an empty greeting is still escaped and sent.
        string nameStr = this.TextInput.value;

        if (this.ProfileTextType == ProfileTextTypeID.Name) {

            if (string.IsNullOrEmpty(nameStr)) {
                return;
            }

            // プレイヤー名更新
            nameStr = Uri.EscapeDataString(nameStr);
            // The text passed to Init has already gone through Uri.EscapeDataString, so a space is
            // sent as %20 and an ampersand as %26.
            DRPutUserNetworkCtrl networkComponent = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUser) as DRPutUserNetworkCtrl;
            DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
            networkEvent.OnSuccess = this.OnSuccess;
            // Failure is handled when the notice popup closes, so the error popup follows the
            // notice.
            networkEvent.OnCloseNoticePopUp = this.OnFailed;
            networkComponent.Init(nameStr, networkEvent);
        }
        else if (this.ProfileTextType == ProfileTextTypeID.Greeting) {
            // ユーザー挨拶更新
            nameStr = Uri.EscapeDataString(nameStr);
            DRPutUserCommentNetworkCtrl networkComponent = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutComment) as DRPutUserCommentNetworkCtrl;
            DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
            networkEvent.OnSuccess = this.OnSuccess;
            networkEvent.OnCloseNoticePopUp = this.OnFailed;
            // Both branches wire the same handlers; only the communication type and the controller
            // class differ.
            networkComponent.Init(nameStr, networkEvent);
        }

    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void SetDefaultText()
    {
        // Overwrites whatever was typed, so after a submit the field shows the stored value rather
        // than the input.
        if (this.ProfileTextType == ProfileTextTypeID.Greeting) {
            this.TextInput.value = DRData.DRDataManager.Instance.UserManager.Player.Greeting;
        }
        else if (this.ProfileTextType == ProfileTextTypeID.Name) {
            this.TextInput.value = DRData.DRDataManager.Instance.UserManager.Player.Name;
        }
    }

    /// <summary>
    /// エラーポップアップ作成
    /// </summary>
    private void CreateErrorPopUp()
    {
        DRCommonPopUpMessageBox.Settings settings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
        settings.Message = Localization.Get("Profile_ErrorPopUp_Title");
        settings.Button1Text = Localization.Get("Profile_ErrorPopUp_Close");
        settings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        settings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
        settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
        DRPopUpUtility.Add(settings);
    }
    #endregion
    //========================================================================================================
}
