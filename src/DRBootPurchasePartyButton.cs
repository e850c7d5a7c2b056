/*
 * Lets the player spend magic stones to raise the party limit. The setup routine enables the
 * button only when the economy data has a party expansion product for TempPlatformType, and greys
 * it out otherwise. A click compares the limit with the server maximum and opens a yes/no popup.
 * The popup's close handler then reports a shortage or posts a shop exchange, whose success
 * callback shows the new limit.
 */
using UnityEngine;

using static DRConstant;
using DRData;

public class DRBootPurchasePartyButton : DRBootPurchaseButtonBase
{
#region Method
	private void OnStartScene()
	{
		bool isEnabled = true;

		Initialize();

		// The button state follows whether a party expansion product is keyed by TempPlatformType;
		// the true set above is always replaced.
		isEnabled = DRData.DRDataManager.Instance.EconomyManager.ProductExpansionPartiesDict.ContainsKey(TempPlatformType) == true;
		RefButton.isEnabled = isEnabled;

		// A half-brightness grey tint on the icon and label signals the disabled state.
		Color colorButton = isEnabled ? new Color(1f, 1f, 1f, 1f) : new Color(0.5f, 0.5f, 0.5f, 1f);
		RefIconSprite.color = colorButton;
		RefLabel.color = colorButton;
	}

    public void OnPurchasePopUpClose()
    {
        // Called when the popup from OnClickPurchaseButton closes. Only Yes leads anywhere, and No
        // or any other value leaves things unchanged.
        switch( PushButtonYesNo )
        {
            case EMSPopUpPushButtonYesNo.Yes:
            {
                // A balance of 0 or less shows the shortage popup; a balance of 1 or more sends
                // the exchange.
                if ( DRData.DRDataManager.Instance.EconomyManager.MagicStones <= 0 )
                {//石不足
                    CreateConfirmPopUp( Localization.Get("MagicStoneShop_Shortage"),
                                        Localization.Get("Common_Close"),
                                        DRCommonPopUpFrameBase.EButtonStyle.Blue);
                }
                else
                {//石を使って部隊枚数を増やす
                    var networkCtrl = DRCommunicationManager.StartCommunication( ECommunicationType.PostShopExchange, false, false ) as DRPostShopExchangeNetworkCtrl;
                    DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();

                    networkEvent.OnSuccess = new DRNetworkEventDefault.SuccessEvent( OnSuccessPutShopExchangeComplete );
                    // Indexing throws for a platform type without a product, which is the case
                    // where setup disabled the button. The ID is sent as an int with 1 as the
                    // second argument.
                    networkCtrl.Init( (int)DRData.DRDataManager.Instance.EconomyManager.ProductExpansionPartiesDict[TempPlatformType].ID, 1, networkEvent );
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
    /// Refuses with the expansion-over message when PartyCountMyMax has reached
    /// PartyCountServerMax, e.g. 10 of 10. Otherwise it builds the confirmation.
    /// </summary>
    public void OnClickPurchaseButton()
    {
        //部隊枚数が最大数以上ならはじいて終了
        if( DRData.DRDataManager.Instance.UnitManager.PartyCountMyMax >= DRData.DRDataManager.Instance.UnitManager.PartyCountServerMax )
        {
            CreateConfirmPopUp( Localization.Get("MagicStoneShop_PartyExpansionOver"),
                                Localization.Get("Common_Close"),
                                DRCommonPopUpFrameBase.EButtonStyle.Blue);
            return;
        }

        // Unlike the other expansion buttons, the message gets a third argument, the server
        // maximum, after the item amount and current limit.
        string message = string.Format( Localization.Get("MagicStoneShop_PopUpParty"), DRData.DRDataManager.Instance.EconomyManager.ProductExpansionPartiesDict[TempPlatformType].Item.Amount, DRData.DRDataManager.Instance.UnitManager.PartyCountMyMax, DRData.DRDataManager.Instance.UnitManager.PartyCountServerMax );
        string yesButton = Localization.Get("MagicStoneShop_PopUpUnit_Btn_Yes");
        string noButton = Localization.Get("MagicStoneShop_PopUpUnit_Btn_No");

        CreateSelectPopUp( message, yesButton, noButton, DRCommonPopUpUIBase.EBackKeyButtonType.Button2, new DRCommonPopUpFrameBase.OnClickDelegateType( OnPurchasePopUpButtonClick ), new DRCommonPopUpUIBase.OnCloseDelegateType( OnPurchasePopUpClose ) );
    }

    private void OnSuccessPutShopExchangeComplete()
    {
        string message = string.Empty;
        string okButton = string.Empty;

        // PartyCountMyMax is read when the exchange succeeds, so the figure is whatever the unit
        // manager holds then.
        message = string.Format( Localization.Get( "MagicStoneShop_PopUpPartySuccess" ), DRData.DRDataManager.Instance.UnitManager.PartyCountMyMax );
        okButton = Localization.Get( "MagicStoneShop_PopUpUnitSuccess_OK" );

        CreateConfirmPopUp( message, okButton, DRCommonPopUpFrameBase.EButtonStyle.Green );
	}
#endregion
}
