/*
 * Asks for confirmation before leaving the app for the inspector-set URL. OnOpenURL queues a
 * two-button system popup, and the Yes button only marks IsJump and closes it. The close callback
 * runs however the popup closes and opens the browser only when that mark is set, so No or the
 * back key close without navigating.
 */
using UnityEngine;

public class DROpenBrowser : MonoBehaviour
{
    //========================================================================================================
    #region 変数

    /// <summary>
    /// ブラウザを開くかどうか
    /// </summary>
    private bool IsJump;

    //-------------------------------------------------------
    // インスペクタ反映
    //-------------------------------------------------------
    [SerializeField] private string Url = string.Empty;
    #endregion
    //========================================================================================================

  //========================================================================================================
  #region 関数

  private void OnStartScene()
  {
      this.IsJump = false;
  }


  /// <summary>
  /// ブラウザを開く
  /// </summary>
  public void OnOpenURL()
  {
      // With no URL, no popup is shown at all.
      if (string.IsNullOrEmpty(this.Url)) {
        return;
      }

      // Clears any mark left from an earlier popup so this one starts undecided.
      this.IsJump = false;

      DRCommonPopUpMessageBox.Settings PopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

      // ボタン押したとき
      DRCommonPopUpFrameBase.OnClickDelegateType OnClickDelegate = (
          DRCommonPopUpFrameBase popupBox,
          DRCommonPopUpUIBase.EButtonType buttonType) =>
      {
          switch (buttonType) {
              case DRCommonPopUpUIBase.EButtonType.Button1:
                  // The mark is set before closing so that the close callback below sees it.
                  this.IsJump = true;
                  DRPopUpUtility.Close(PopUpSetting);
                  break;

              case DRCommonPopUpUIBase.EButtonType.Button2:
                  DRPopUpUtility.Close(PopUpSetting);
                  break;

              default:
                  break;

          }
      };

      // ポップアップ消えたとき
      DRCommonPopUpUIBase.OnCloseDelegateType OnCloseDelegate = () =>
      {
          if (this.IsJump) {
              // Cleared first so the URL opens once per confirmation.
              this.IsJump = false;
              Application.OpenURL(this.Url);
          }
      };

      PopUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
      PopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
      PopUpSetting.Message = Localization.Get("Support_Open_Browser");
      PopUpSetting.Button1Text = Localization.Get("Common_Yes");
      PopUpSetting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
      PopUpSetting.Button2Text = Localization.Get("Common_No");
      PopUpSetting.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
      // The back key acts as No, so it closes without opening the browser.
      PopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
      PopUpSetting.OnClickDelegate = OnClickDelegate;
      PopUpSetting.OnCloseDelegate = OnCloseDelegate;
      // Both delegates are attached before Add, so they are in place when the popup is shown.
      DRPopUpUtility.Add(PopUpSetting);
  }
  #endregion
  //========================================================================================================
}
