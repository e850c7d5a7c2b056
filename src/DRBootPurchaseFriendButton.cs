/*
 * Lets the player spend magic stones to raise the friend limit. The setup routine enables the
 * button only if the economy data has a friend expansion product for TempPlatformType, and greys
 * it out if not. A click compares the limit with the server maximum and opens a yes/no popup. When
 * that popup closes, the handler either reports too few stones or posts a shop exchange whose
 * success callback reports the new limit.
 */
using UnityEngine;

using static DRConstant;
using DRData;

public class DRBootPurchaseFriendButton : DRBootPurchaseButtonBase
{
	#region Method
	private void OnStartScene()
	{
		bool isEnabled = true;

		Initialize();

		// Whether a friend expansion product is listed for TempPlatformType decides the button
		// state; the initial true never survives this line.
		isEnabled = DRData.DRDataManager.Instance.EconomyManager.ProductExpansionFriendsDict.ContainsKey(TempPlatformType) == true;
		RefButton.isEnabled = isEnabled;

		// A half-brightness grey on the icon and label marks the disabled state; white marks the
		// enabled one.
		Color colorButton = isEnabled ? new Color(1f, 1f, 1f, 1f) : new Color(0.5f, 0.5f, 0.5f, 1f);
		RefIconSprite.color = colorButton;
		RefLabel.color = colorButton;
	}

    public void OnPurchasePopUpClose()
    {
        // This runs when the popup from OnClickPurchaseButton closes. A Yes choice spends stones,
        // and No or any other value changes nothing.
        switch( PushButtonYesNo )
        {
            case EMSPopUpPushButtonYesNo.Yes:
            {
                // A balance of 0 or below gets the shortage popup; any positive balance, even 1,
                // proceeds to the exchange.
                if ( DRData.DRDataManager.Instance.EconomyManager.MagicStones <= 0 )
                {//石不足
                    CreateConfirmPopUp( Localization.Get("MagicStoneShop_Shortage"),
                                        Localization.Get("Common_Close"),
                                        DRCommonPopUpFrameBase.EButtonStyle.Blue);
                }
                else
                {//石を使ってフレンド枚数を増やす
                    var networkCtrl = DRCommunicationManager.StartCommunication( ECommunicationType.PostShopExchange, false, false ) as DRPostShopExchangeNetworkCtrl;
                    DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
                    
                    networkEvent.OnSuccess = new DRNetworkEventDefault.SuccessEvent( OnSuccessPutShopExchangeComplete );
                    // Indexing would throw for a platform type with no product, which the disabled
                    // button guards against. The product ID goes out as an int with 1 as the
                    // second argument.
                    networkCtrl.Init( (int)DRData.DRDataManager.Instance.EconomyManager.ProductExpansionFriendsDict[TempPlatformType].ID, 1, networkEvent );
                }
                break;
            }
            case EMSPopUpPushButtonYesNo.No:
            {
                //何もしない
                break;
            }
        }
    }

    /// <summary>
    /// Stops with the expansion-over message once FriendCountMyMax is at or above
    /// FriendCountServerMax, e.g. 50 of 50. Below that, it formats the item amount and current
    /// limit into the confirmation.
    /// </summary>
    public void OnClickPurchaseButton()
    {
        //フレンド枚数が最大数以上ならはじいて終了
        if( DRData.DRDataManager.Instance.UserManager.FriendCountMyMax >= DRData.DRDataManager.Instance.UserManager.FriendCountServerMax )
        {
            CreateConfirmPopUp( Localization.Get("MagicStoneShop_FriendExpansionOver"),
                                Localization.Get("Common_Close"),
                                DRCommonPopUpFrameBase.EButtonStyle.Blue);
            return;
        }

        string message = string.Format( Localization.Get("MagicStoneShop_PopUpFriend"), DRData.DRDataManager.Instance.EconomyManager.ProductExpansionFriendsDict[TempPlatformType].Item.Amount, DRData.DRDataManager.Instance.UserManager.FriendCountMyMax);
        string yesButton = Localization.Get("MagicStoneShop_PopUpFriend_Btn_Yes");
        string noButton = Localization.Get("MagicStoneShop_PopUpFriend_Btn_No");

        CreateSelectPopUp( message, yesButton, noButton, DRCommonPopUpUIBase.EBackKeyButtonType.Button2, new DRCommonPopUpFrameBase.OnClickDelegateType( OnPurchasePopUpButtonClick ), new DRCommonPopUpUIBase.OnCloseDelegateType( OnPurchasePopUpClose ) );
    }
    private void OnSuccessPutShopExchangeComplete()
    {
        string message = string.Empty;
        string okButton = string.Empty;
        
        // The limit is read at callback time, so the message shows the value the user manager
        // holds after the exchange.
        message = string.Format( Localization.Get( "MagicStoneShop_PopUpFriendSuccess" ), DRData.DRDataManager.Instance.UserManager.FriendCountMyMax );
        okButton = Localization.Get( "MagicStoneShop_PopUpFriendSuccess_OK" );

        CreateConfirmPopUp( message, okButton, DRCommonPopUpFrameBase.EButtonStyle.Green );
    }
	#endregion
}
