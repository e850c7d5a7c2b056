/*
 * Lets the player spend magic stones to raise the unit limit. The setup routine enables the button
 * only when a unit expansion product exists for TempPlatformType, and greys it out otherwise. A
 * click checks the limit against the server maximum and opens a yes/no popup. On close, the
 * handler reports a shortage or posts a shop exchange, whose success callback shows the new limit.
 */
using UnityEngine;

using static DRConstant;
using DRData;

public class DRBootPurchaseUnitButton : DRBootPurchaseButtonBase
{
	#region Method
	private void OnStartScene()
	{
		bool isEnabled = true;

		Initialize();

		// The button is enabled only if a unit expansion product exists for TempPlatformType; the
		// earlier true is always overwritten.
		isEnabled = DRData.DRDataManager.Instance.EconomyManager.ProductExpansionUnitsDict.ContainsKey(TempPlatformType) == true;
		RefButton.isEnabled = isEnabled;

		// The disabled state shows as half-brightness grey on the icon and label.
		Color colorButton = isEnabled ? new Color(1f, 1f, 1f, 1f) : new Color(0.5f, 0.5f, 0.5f, 1f);
		RefIconSprite.color = colorButton;
		RefLabel.color = colorButton;
	}


    public void OnPurchasePopUpClose()
    {
        // Runs when the popup from OnClickPurchaseButton closes. Yes spends stones, and No or any
        // other value does nothing.
        switch( PushButtonYesNo )
        {
            case EMSPopUpPushButtonYesNo.Yes:
            {
                // Zero or negative balances get the shortage message; a balance of 1 is already
                // enough to send the request.
                if ( DRData.DRDataManager.Instance.EconomyManager.MagicStones <= 0 )
                {//石不足
                    CreateConfirmPopUp( Localization.Get("MagicStoneShop_Shortage"),
                                        Localization.Get("Common_Close"),
                                        DRCommonPopUpFrameBase.EButtonStyle.Blue);
                }
                else
                {//石を使ってユニット枚数を増やす
                    var networkCtrl = DRCommunicationManager.StartCommunication( ECommunicationType.PostShopExchange, false, false ) as DRPostShopExchangeNetworkCtrl;
                    DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();

                    networkEvent.OnSuccess = new DRNetworkEventDefault.SuccessEvent( OnSuccessPutShopExchangeComplete );
                    // Indexing throws if TempPlatformType has no product, the case in which setup
                    // disabled the button. The ID is cast to int and sent with 1.
                    networkCtrl.Init( (int)DRData.DRDataManager.Instance.EconomyManager.ProductExpansionUnitsDict[TempPlatformType].ID, 1, networkEvent );
                }
                break;
            }
            case EMSPopUpPushButtonYesNo.No:
            {
                //とじるだけなのでなにもしない
                break;
            }
        }
    }

    /// <summary>
    /// When UnitCountMyMax is at or above UnitCountServerMax, e.g. 400 of 400, this shows the
    /// expansion-over message and stops. Otherwise the confirmation shows the amount and the
    /// current limit.
    /// </summary>
    public void OnClickPurchaseButton()
    {
        //ユニット枚数が最大数以上ならはじいて終了
        if( DRData.DRDataManager.Instance.UnitManager.UnitCountMyMax >= DRData.DRDataManager.Instance.UnitManager.UnitCountServerMax )
        {
            CreateConfirmPopUp( Localization.Get("MagicStoneShop_UnitExpansionOver"),
                                Localization.Get("Common_Close"),
                                DRCommonPopUpFrameBase.EButtonStyle.Blue);
            return;
        }

        string message = string.Format( Localization.Get("MagicStoneShop_PopUpUnit"), DRData.DRDataManager.Instance.EconomyManager.ProductExpansionUnitsDict[TempPlatformType].Item.Amount, DRData.DRDataManager.Instance.UnitManager.UnitCountMyMax );
        string yesButton = Localization.Get("MagicStoneShop_PopUpUnit_Btn_Yes");
        string noButton = Localization.Get("MagicStoneShop_PopUpUnit_Btn_No");

        CreateSelectPopUp( message, yesButton, noButton, DRCommonPopUpUIBase.EBackKeyButtonType.Button2, new DRCommonPopUpFrameBase.OnClickDelegateType( OnPurchasePopUpButtonClick ), new DRCommonPopUpUIBase.OnCloseDelegateType( OnPurchasePopUpClose ) );
    }
    private void OnSuccessPutShopExchangeComplete()
    {
        string message = string.Empty;
        string okButton = string.Empty;

        // UnitCountMyMax is read at callback time and shows whatever the unit manager holds after
        // the exchange.
        message = string.Format( Localization.Get( "MagicStoneShop_PopUpUnitSuccess" ), DRData.DRDataManager.Instance.UnitManager.UnitCountMyMax );
        okButton = Localization.Get( "MagicStoneShop_PopUpUnitSuccess_OK" );

        CreateConfirmPopUp( message, okButton, DRCommonPopUpFrameBase.EButtonStyle.Green );
    }
	#endregion
}
