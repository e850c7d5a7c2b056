/*
 * One row in the return stone shop. SettingReturnStoneData stores the product and the owning
 * popup, then fills the name, amount and cost labels and starts the item texture load. The
 * purchase button opens a yes/no confirmation. Its button callback records the choice and closes
 * the box, and the close callback asks the popup to start the purchase only when "yes" was chosen.
 */
using UnityEngine;
using static DRConstant;
using DRData;

public class DRPurchaseReturnStoneData : MonoBehaviour
{
    public UILabel ReturnStoneLabel;

    public UILabel ReturnStoneNumLabel;

    public UILabel ValueLabel;

    public UITexture ItemTexture;

    private DRPurchaseReturnStonePopUp PurchaseReturnStonePopUp;

    private bool IsPurchaseReturnStone;

    private DRDataShopProduct ShopProductData;

    public void SettingReturnStoneData(DRDataShopProduct shopProductData, DRPurchaseReturnStonePopUp popUp)
    {
        ShopProductData = shopProductData;
        PurchaseReturnStonePopUp = popUp;

        // Cleared each time the row is set up, so an earlier confirmation cannot carry over to a
        // new product.
        IsPurchaseReturnStone = false;

        ReturnStoneLabel.text = ShopProductData.Name;
        ReturnStoneNumLabel.text = string.Format(Localization.Get("Common_Item_Value"), ShopProductData.Item.Amount.ToString());
        // The amount and the cost use the same format key.
        ValueLabel.text = string.Format(Localization.Get("Common_Item_Value"), ShopProductData.Cost.ToString());

        //アイテムテクスチャ指定
        DRUtility.AsyncLoadAssetBundle(DetailedAssetBundleType.TexItem, ShopProductData.Item, ItemTexture, null);
    }

    public void OnClickPurchaseButton()
    {
        DRCommonPopUpMessageBox.Settings setting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        string message = string.Format(Localization.Get("ReturnStoneShop_Purchase_Message"),
            ShopProductData.Item.Amount.ToString(), ShopProductData.Cost.ToString());
        setting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
        setting.Message = message;
        setting.Button1Text = Localization.Get("MagicStoneShop_PopUpMagicStone_Btn_Yes");
        setting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
        setting.Button2Text = Localization.Get("MagicStoneShop_PopUpMagicStone_Btn_No");
        setting.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        // The back key acts as the "No" button.
        setting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
        setting.OnClickDelegate = OnPurchaseCheckPopUpButtonClick;
        setting.OnCloseDelegate = OnPurchaseCheckPopUpClose;
        setting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;
        DRPopUpUtility.Add(setting);
    }
    
    private void OnPurchaseCheckPopUpButtonClick(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
    {
        // Only Button1 ("Yes") marks the purchase; the box is closed either way.
        IsPurchaseReturnStone = (buttonType == DRCommonPopUpUIBase.EButtonType.Button1) ? true : false;
        popupBox.Close();
    }
    
    private void OnPurchaseCheckPopUpClose()
    {
        // The close callback runs however the box was closed, so this flag decides whether the
        // purchase starts.
        if(!IsPurchaseReturnStone)
        {
            return;
        }

        PurchaseReturnStonePopUp.StartPurchaseReturnStone(ShopProductData);
    }
}
