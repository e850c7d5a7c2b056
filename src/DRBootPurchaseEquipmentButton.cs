/*
 * Lets the player spend magic stones to raise the equipment limit. The setup routine enables the
 * button only when the economy data holds an equipment expansion product for TempPlatformType, and
 * greys it out otherwise. A click checks the limit against the server maximum and then opens a
 * yes/no popup. That popup's close handler either reports a stone shortage or posts a shop
 * exchange, and the exchange's success callback shows the new limit.
 */
using UnityEngine;

using static DRConstant;
using DRData;

public class DRBootPurchaseEquipmentButton : DRBootPurchaseButtonBase
{
	#region Method
	private void OnStartScene()
	{
		bool isEnabled = true;

		Initialize();

		// The button is usable only when an equipment expansion product exists for
		// TempPlatformType; the true assigned above is always overwritten here.
		isEnabled = DRData.DRDataManager.Instance.EconomyManager.ProductExpansionEquipmentsDict.ContainsKey(TempPlatformType) == true;
		RefButton.isEnabled = isEnabled;

		// A disabled button tints its icon and label half-brightness grey, while an enabled one
		// keeps full white.
		Color colorButton = isEnabled ? new Color(1f, 1f, 1f, 1f) : new Color(0.5f, 0.5f, 0.5f, 1f);
		RefIconSprite.color = colorButton;
		RefLabel.color = colorButton;
	}

    public void OnPurchasePopUpClose()
    {
        // The popup opened in OnClickPurchaseButton calls this when it closes. Only Yes acts; No
        // and any other value leave everything as it is.
        switch( PushButtonYesNo )
        {
            case EMSPopUpPushButtonYesNo.Yes:
            {
                // Only a balance of 0 or less stops here with the shortage message; a balance of 1
                // goes on to the exchange request.
                if ( DRData.DRDataManager.Instance.EconomyManager.MagicStones <= 0 )
                {//石不足
                    CreateConfirmPopUp( Localization.Get("MagicStoneShop_Shortage"),
                                        Localization.Get("Common_Close"),
                                        DRCommonPopUpFrameBase.EButtonStyle.Blue);
                }
                else
                {//石を使って装備枚数を増やす
                    var networkCtrl = DRCommunicationManager.StartCommunication( ECommunicationType.PostShopExchange, false, false ) as DRPostShopExchangeNetworkCtrl;
                    DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();

                    networkEvent.OnSuccess = new DRNetworkEventDefault.SuccessEvent( OnSuccessPutShopExchangeComplete );
                    // Indexing by TempPlatformType throws if the key is missing, and the setup
                    // routine disables the button in that case. The ID is cast to int and sent
                    // with 1 as the second argument.
                    networkCtrl.Init( (int)DRData.DRDataManager.Instance.EconomyManager.ProductExpansionEquipmentsDict[TempPlatformType].ID, 1, networkEvent );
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
    /// Refuses when the current limit has already reached the server maximum, e.g. 300 of 300;
    /// otherwise it opens the confirmation with the item amount and the current limit.
    /// </summary>
    public void OnClickPurchaseButton()
    {
        //装備枚数が最大数以上ならはじいて終了
        if( DRData.DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax >= DRData.DRDataManager.Instance.EquipmentManager.EquipmentCountServerMax )
        {
            CreateConfirmPopUp( Localization.Get("MagicStoneShop_EquipmentExpansionOver"),
                                Localization.Get("Common_Close"),
                                DRCommonPopUpFrameBase.EButtonStyle.Blue);
            return;
        }

        string message = string.Format( Localization.Get("MagicStoneShop_PopUpEquipment"), DRData.DRDataManager.Instance.EconomyManager.ProductExpansionEquipmentsDict[TempPlatformType].Item.Amount, DRData.DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax );
        string yesButton = Localization.Get("MagicStoneShop_PopUpEquipment_Btn_Yes");
        string noButton = Localization.Get("MagicStoneShop_PopUpEquipment_Btn_No");

        CreateSelectPopUp( message, yesButton, noButton, DRCommonPopUpUIBase.EBackKeyButtonType.Button2, new DRCommonPopUpFrameBase.OnClickDelegateType( OnPurchasePopUpButtonClick ), new DRCommonPopUpUIBase.OnCloseDelegateType( OnPurchasePopUpClose ) );
    }

	private void OnSuccessPutShopExchangeComplete()
	{
        string message = string.Empty;
        string okButton = string.Empty;

        // EquipmentCountMyMax is read when the exchange succeeds, so the message shows whatever
        // limit the data manager holds at that moment.
        message = string.Format( Localization.Get( "MagicStoneShop_PopUpEquipmentSuccess" ), DRData.DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax );
        okButton = Localization.Get( "MagicStoneShop_PopUpEquipmentSuccess_OK" );

        CreateConfirmPopUp( message, okButton, DRCommonPopUpFrameBase.EButtonStyle.Green );
	}
	#endregion
}
