/*
 * Opens the friend point exchange pop-up under this object and refreshes the friend point display
 * when it closes. The button handler builds the pop-up's settings, including a close callback. The
 * same settings object goes to both the pop-up component and DRPopUpUtility.Add. On close, the
 * callback rewrites the label from the economy manager's current friend points and re-runs both
 * gacha table setters, so the screen reflects any points spent.
 */
using UnityEngine;

public class DRFriendPointExchange : MonoBehaviour
{
    public GameObject RefFriendPointExchangePopUpObj;
    public DRFriendGachaTableObserverSetter RefFriendGachaTableSetter;
    public DRHighFriendGachaTableObserverSetter RefHighFriendGachaTableSetter;
    public UILabel RefFriendPointLabel;

    public void OnFriendPointExchangeButtonClick()
    {
        var popUpObj = DRUtility.Instantiate(RefFriendPointExchangePopUpObj, transform);

        // The settings are filled in completely before being handed to the pop-up and to Add.
        var settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();

        // 閉まったら閉まった時のイベント
        DRCommonPopUpUIBase.OnCloseDelegateType closeCallback = () =>
        {
            // The raw point count goes through CheckValueCountStop with the FriendPoint check type
            // before it is shown.
            RefFriendPointLabel.text = DRCommonUIUtility
                .CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.FriendPoint,
                    DRData.DRDataManager.Instance.EconomyManager.FriendPoints).ToString();
            RefFriendGachaTableSetter.Set();
            RefHighFriendGachaTableSetter.Set();
        };

        // 初期化
        settings.Panel = popUpObj.GetComponent<UIPanel>();
        // With centering turned off, the pop-up is placed at the fixed Location below, (0, 5).
        settings.CenterPanel = false;
        settings.Location = new Vector2(0, 5.0f);
        settings.OnCloseDelegate = closeCallback;

        popUpObj.GetComponent<DRFriendPointExchangePopUp>().Settings = settings;

        DRPopUpUtility.Add(settings);
    }
}
