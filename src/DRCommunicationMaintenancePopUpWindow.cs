/*
 * Maintenance notice popup: SettingMaintenanceData writes the start–end period and the server's
 * message into two labels.
 */
using UnityEngine;

/// <summary>
/// メンテナンス中のお知らせ：期間とサーバからのメッセージを表示する
/// </summary>
public class DRCommunicationMaintenancePopUpWindow : DRPopUpWindowBase
{
    #region PUBLIC_VARIABLES

    public UILabel RefTermLabel;

    public UILabel RefMessageLabel;

    #endregion PUBLIC_VARIABLES

    #region PUBLIC_METHODS

    public void SettingMaintenanceData(System.DateTime startTime, System.DateTime endTime, string message)
    {
        // Both ends use a year/month/day format with 24-hour time to the minute, joined by a
        // full-width tilde. No time-zone conversion is applied to the DateTime values.
        RefTermLabel.text = startTime.ToString("yyyy/MM/dd HH:mm") + " ～ " + endTime.ToString("yyyy/MM/dd HH:mm");
        RefMessageLabel.text = message;
    }

    #endregion PUBLIC_METHODS
}
