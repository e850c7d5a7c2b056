using UnityEngine;

/// <summary>
/// Opens the return stone shop popup. It instantiates the prefab under this object, builds
/// not-centred popup settings at a (0, 5) offset with System priority, gives those settings to the
/// popup component and registers them.
/// </summary>
public class DRReturnStoneShopButton : MonoBehaviour
{
    [SerializeField]
    private GameObject RefReturnStoneShopPopUpObj;

    private DRPurchaseReturnStonePopUp PurchaseReturnStonePopUpData;

    public void OnReturnStoneShopButtonClick()
    {
        GameObject popUpObj = DRUtility.Instantiate(RefReturnStoneShopPopUpObj, gameObject.transform);
        DRPopUpOriginalBox.Settings setting = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        setting.Panel = popUpObj.GetComponent<UIPanel>();
        setting.CenterPanel = false; 
        setting.Location = new Vector2(0, 5); // 上に5ピクセル分移動させる
        setting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
        // Keeps a reference to the popup component of the most recently opened popup.
        PurchaseReturnStonePopUpData = popUpObj.GetComponent<DRPurchaseReturnStonePopUp>();
        PurchaseReturnStonePopUpData.Settings = setting;
        DRPopUpUtility.Add(setting); 
    }
}
