/*
 * Shows a communication error popup whose only changing content is one label, which
 * SettingErrorData overwrites with the given message text.
 */
using UnityEngine;

/// <summary>
/// 通信エラーのポップアップ：エラー文（エラーコード付き）を表示する
/// </summary>
public class DRCommonErrorPopUpWindow : DRPopUpWindowBase
{
    #region PUBLIC_VARIABLES

    public UILabel RefErrorMessageLabel;

    #endregion PUBLIC_VARIABLES

    #region PUBLIC_METHODS

    public void SettingErrorData(string errorMessage)
    {
        RefErrorMessageLabel.text = errorMessage;
    }

    #endregion PUBLIC_METHODS
}
