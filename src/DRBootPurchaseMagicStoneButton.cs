/*
 * Drives one entry in the magic stone purchase list. SetUpPurchaseMagicStoneData stores the
 * product and list manager, fills the labels, decides whether a bonus applies, picks the matching
 * layout and loads the icon. With a bonus it also starts a five-second CheckTime timer that counts
 * the remaining hours and flags expiry, and OnDisable cancels that timer. A click either reports
 * an expired bonus or opens a confirmation whose click sets ConfirmOk and whose close starts the
 * purchase or a retry. The success, cancel and expired-bonus handlers rebuild the list when a
 * manager is set.
 */
using UnityEngine;
using System;
using DRData;

public class DRBootPurchaseMagicStoneButton : MonoBehaviour
{
	public UILabel		MagicStoneLabel;
	public UILabel		MagicStoneNumLabel;
	public UILabel		ValueLabel;
	public UITexture	ItemTexture;

	public Transform	ItemDataTransform;
	public Transform	PriceDataTransform;
	public Transform	ButtonTransform;

	public Transform	BonusDataTransform;
	public UILabel		BonusLimitLabel;
	public UILabel		BonusTextLabel;
	public UILabel		BonusMagicStoneValueLabel;
	public UISprite		BonusIconSprite;

	public Transform	RefTweenParentTransform;

	/// <summary>
	/// These are the offsets for an entry without a bonus. The bonus set below moves the price from
	/// y -14 to -37 and the button from 4 to -13 to make room for the bonus block.
	/// </summary>
	private readonly Vector3 NormalItemDataPosition = new Vector3( 0f, 26f, 0f );
	private readonly Vector3 NormalPriceDataPosition = new Vector3( 0f, -14f, 0f );
	private readonly Vector3 NormalButtonPosition = new Vector3( 206f, 4f, 0f );

	private readonly Vector3 BonusItemDataPosition = new Vector3( 0f, 33f, 0f );
	private readonly Vector3 BonusPriceDataPosition = new Vector3( 0f, -37f, 0f );
	private readonly Vector3 BonusButtonPosition = new Vector3( 206f, -13f, 0f );

	private PaymentController PaymentCtrl;
	private DRCommonPopUpMessageBox.Settings SuccessPopUpSetting;
	private DRData.DRDataShopProduct ShopProductData;
	/// <summary>
	/// The confirmation's click handler sets this, and StartPurchase reads it when that popup
	/// closes, then clears it once it has acted.
	/// </summary>
	private bool ConfirmOk = false;
	private DRPurchaseMagicStoneListBase PurchaseMagicStoneManager;
	/// <summary>
	/// IsActiveBonus is fixed at setup, and SetBonusData and CheckTime do nothing bonus-related
	/// while it is false. IsFinishedBonusTime is cleared at setup and set only by CheckTime.
	/// </summary>
	private bool IsActiveBonus;
	private bool IsFinishedBonusTime;

	/// <summary>
	/// Stops the repeating timer from SetBonusData. Nothing in this class restarts it on re-enable,
	/// so the countdown resumes only with a new setup call.
	/// </summary>
	void OnDisable()
	{
		// 定期処理の停止
		if( IsInvoking( "CheckTime" ) ) CancelInvoke( "CheckTime" );
	}

	private void OnSuccessPurchase()
	{
		CreateConfirmPopUp( Localization.Get( "Communication_Purchase_Complete" ),
							Localization.Get( "Communication_Purchase_Description" ),
							Localization.Get( "Common_Close" ) );

		//購入通信が成功したら購入一覧の再取得処理を行う
		if (PurchaseMagicStoneManager != null)
		{ 
			PurchaseMagicStoneManager.ReCreateList();
		}
	}

	/// <summary>
	/// Only Android shows a cancel popup, but the list is rebuilt on every platform when a manager
	/// is set.
	/// </summary>
	private void OnCancelPurchase()
	{
		//Androidの場合はキャンセルのポップアップを表示する
		if (Application.platform == RuntimePlatform.Android)
		{
			CreateConfirmPopUp( string.Empty,
								Localization.Get(  "Communication_Purchase_Cancel" ),
								Localization.Get( "Common_Close" ) );
		}
        //キャンセルだった場合でも購入一覧の再取得処理を行う
        if (PurchaseMagicStoneManager != null)
        {
            PurchaseMagicStoneManager.ReCreateList();
        }
    }

	private void OnDeferredPurchase()
	{
	}

	/// <summary>
	/// Stores the list manager before filling the entry. The manager may be null, since every use
	/// of it here checks for null first.
	/// </summary>
	public void SetUpPurchaseMagicStoneData( DRData.DRDataShopProduct shopProductData, DRPurchaseMagicStoneListBase purchaseMagicStoneManager )
	{
		PurchaseMagicStoneManager = purchaseMagicStoneManager;
		SetUpPurchaseMagicStoneData( shopProductData );
	}

	/// <summary>
	/// An entry whose bonus ran out while shown refuses the purchase with an alert whose close
	/// rebuilds the list; otherwise the confirmation opens.
	/// </summary>
	public void OnClickPurchaseButton()
	{
		// ボーナス期間が終了している場合は購買処理を行わない
		if (IsActiveBonus && IsFinishedBonusTime)
		{
			DRPopUpUtility.CreateAlertPopup(
											string.Empty,
											Localization.Get("ReturnStoneShop_FinishedBonus"),
											Localization.Get("Common_Close"),
											DRCommonPopUpFrameBase.EButtonStyle.Blue,
											DRCommonPopUpUIBase.EPriorityLevel.Communication,
											OnFinishedBonusPopUpClose
											);
			return;
		}

		CreatePurchaseCheckPopUp();
	}

	public DRData.DRDataShopProduct GetShopProductData()
	{
		return ShopProductData;
	}
	#region prtivate method
	private void SetUpPurchaseMagicStoneData( DRData.DRDataShopProduct shopProductData )
	{
		ShopProductData = shopProductData;

		MagicStoneLabel.text = ShopProductData.Name;
		MagicStoneNumLabel.text = string.Format( Localization.Get( "Common_Item_Value" ), ShopProductData.Item.Amount.ToString() );
		ValueLabel.text = string.Format( Localization.Get( "Common_Paid" ), ShopProductData.Cost.ToString() );

		// A bonus counts only if it exists, is active at server time, has purchases left and has
		// not been exchanged on another OS. The null check short-circuits before any member is
		// read.
		IsActiveBonus = ShopProductData.Bonus != null && ShopProductData.Bonus.IsActive( DRServerTime.Time )
						&& ShopProductData.Bonus.PurchaseCount > 0	// 残り購入可能回数が１回以上あるかどうか
						&& !DRDataManager.Instance.EconomyManager.IsShopBonusExchangedWIthOtherOS( ShopProductData.Bonus.ID );	// 購入済みでなければ true
		IsFinishedBonusTime = false;

		SetBonusData();

		// Each element takes either the bonus or the normal position from the fields above, and
		// the icon drops by 3 when a bonus applies.
		ItemDataTransform.localPosition = IsActiveBonus ? BonusItemDataPosition : NormalItemDataPosition;
		PriceDataTransform.localPosition = IsActiveBonus ? BonusPriceDataPosition : NormalPriceDataPosition;
		ButtonTransform.localPosition = IsActiveBonus ? BonusButtonPosition : NormalButtonPosition;
		ItemTexture.transform.localPosition = IsActiveBonus ? new Vector3( -227f, -3f, -20f ) : new Vector3( -227f, 0f, -20f );

		// ボーナス中ならボーナス画像を使用 (サーバ側で添付アイテムと同じものを設定しているので画像同じです。)
		if ( !IsActiveBonus )
		{
			DRUtility.AsyncLoadAssetBundle( DRConstant.DetailedAssetBundleType.TexItem, ShopProductData.Item, ItemTexture, null, false );
		}
		else
		{
			DRUtility.AsyncLoadAssetBundle( DRConstant.DetailedAssetBundleType.TexPathImageIcon, ShopProductData.Bonus.ImagePath.ToString(), ItemTexture, null, false );
		}
	}

	private void SetBonusData()
	{
		if ( !IsActiveBonus )
		{
			BonusDataTransform.gameObject.SetActive( false );
			return;
		}

		// Literal backslash-n pairs in BonusText become real line breaks. CheckTime runs at once
		// below so the limit label is filled before the first 5-second tick.
		BonusTextLabel.text = ShopProductData.Bonus.BonusText.Replace( "\\n", "\n" );

		// ★ここを呼ぶ前に IsActiveBonus をセットしておくこと
		CheckTime();

		// 定期処理
		// 5秒ごと
		InvokeRepeating( "CheckTime", 5f, 5f );

		// An AddAmount of 0 or less leaves the extra-amount label blank.
		BonusMagicStoneValueLabel.text = ShopProductData.Bonus.AddAmount > 0
			? Localization.Format( "Shop_Bonus_Amount", ShopProductData.Bonus.AddAmount.ToString() )
			: string.Empty;

		BonusDataTransform.gameObject.SetActive( true );
	}

	/// <summary>
	/// Hours are rounded up for display: 2 h 10 min left is 2.17 and shows as 3, and 30 minutes
	/// shows as 1.
	/// </summary>
	private void CheckTime()
	{
		if ( !IsActiveBonus )
		{
			return;
		}

		TimeSpan TimeSpan = ShopProductData.Bonus.DateEnd - DRServerTime.Time;
		double hours = TimeSpan.TotalHours;
		// 切り上げ
		long roundUpTime = (long)Math.Ceiling(hours);

		// At or past the end the ceiling is 0 or negative (for example, -0.5 hours ceils to 0).
		// The label then shows 0, and the flag stays set for the rest of this setup.
		if (roundUpTime <= 0)
		{
			roundUpTime = 0;
			IsFinishedBonusTime = true;
		}

		// The arguments are the rounded hours and then the bonus's remaining purchase count.
		BonusLimitLabel.text = Localization.Format( "Shop_Bonus_Limit", roundUpTime.ToString(), ShopProductData.Bonus.PurchaseCount.ToString() );
	}

	#region CreatePopUp
	private void OnFinishedBonusPopUpClose()
	{
		// ボーナス期間が終了したので、リストを再描画
		if (PurchaseMagicStoneManager != null)
		{
			PurchaseMagicStoneManager.ReCreateList();
		}
	}

	/// <summary>
	/// StartPurchase, the close delegate, runs whichever button closed the popup, so ConfirmOk from
	/// the click handler is what separates yes from no.
	/// </summary>
	private void CreatePurchaseCheckPopUp()
	{
		DRCommonPopUpMessageBox.Settings PurchasePopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

		DRCommonPopUpFrameBase.OnClickDelegateType onClickHandler = ( popupBox, buttonType ) =>
		{
			// Button1 is the yes button. Button2, and the back key mapped to it, leave ConfirmOk
			// false.
			ConfirmOk = buttonType == DRCommonPopUpUIBase.EButtonType.Button1;
			DRPopUpUtility.Close( PurchasePopUpSetting );
		};

		// The message reuses the label texts from setup: the name and amount, then the price.
		string message = string.Format( Localization.Get("MagicStoneShop_PopUpMagicStone"), MagicStoneLabel.text + MagicStoneNumLabel.text, ValueLabel.text );

		PurchasePopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
		PurchasePopUpSetting.Message = message;
		PurchasePopUpSetting.Button1Text = Localization.Get("MagicStoneShop_PopUpMagicStone_Btn_Yes");
		PurchasePopUpSetting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
		PurchasePopUpSetting.Button2Text = Localization.Get("MagicStoneShop_PopUpMagicStone_Btn_No");
		PurchasePopUpSetting.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		PurchasePopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
		PurchasePopUpSetting.OnClickDelegate = onClickHandler;
		PurchasePopUpSetting.OnCloseDelegate = this.StartPurchase;
		PurchasePopUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;
		DRPopUpUtility.Add( PurchasePopUpSetting );
	}
	
	/// <summary>
	/// Does nothing unless the confirmation was accepted. When ShouldInitRetry reports true, a
	/// retry popup replaces the product request, and its close runs StartPurchaseRetry.
	/// </summary>
	private void StartPurchase()
	{
		if (!ConfirmOk)
		{
			return;
		}
			
		if( !DRPostMagicStonePurchaseNetworkCtrl.ShouldInitRetry() )
		{
			var NetworkCtrl = DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.PostMagicStonePurchase, false, false ) as DRPostMagicStonePurchaseNetworkCtrl;
			DRNetworkEventPurchase networkEvent = new DRNetworkEventPurchase();

			networkEvent.OnSuccess = new DRNetworkEventPurchase.CompleteEvent( OnSuccessPurchase );
			networkEvent.OnCancel = new DRNetworkEventPurchase.CompleteEvent( OnCancelPurchase );
			networkEvent.OnDeferred = new DRNetworkEventPurchase.CompleteEvent( OnDeferredPurchase );

			// 通信エラーが出た場合に購入MS一覧画面の再取得を行うためコールバックを設定
			var PopUp = PurchaseMagicStoneManager as DRPopUpPurchaseMagicStoneManager;
			// The fatal-error close callback is hooked only when the manager is a
			// DRPopUpPurchaseMagicStoneManager.
			if (PopUp != null)
			{
				networkEvent.OnCloseFatalPopUp = new DRNetworkEventBase.OnCloseEvent(PopUp.OnCloseFatalErrorPopUp);
			}

			NetworkCtrl.Init( ShopProductData, networkEvent );

		}
		else
		{//リトライがでている
			CreateRetryPopUp( string.Empty,
				Localization.Get( "Communication_Purchase_Retry_Message" ),
				Localization.Get( "Common_Ok" ),
				null,
				this.StartPurchaseRetry );

		}

		// Clearing the flag keeps a later close from starting another purchase on the old answer.
		ConfirmOk = false;
	}

	/// <summary>
	/// Uses the same callbacks as StartPurchase but calls InitRetry, which takes no product,
	/// instead of Init.
	/// </summary>
	private void StartPurchaseRetry()
	{
		var NetworkCtrl = DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.PostMagicStonePurchase, false, false ) as DRPostMagicStonePurchaseNetworkCtrl;
		DRNetworkEventPurchase networkEvent = new DRNetworkEventPurchase();

		networkEvent.OnSuccess = new DRNetworkEventPurchase.CompleteEvent( OnSuccessPurchase );
		networkEvent.OnCancel = new DRNetworkEventPurchase.CompleteEvent( OnCancelPurchase );
		networkEvent.OnDeferred = new DRNetworkEventPurchase.CompleteEvent( OnDeferredPurchase );

		// 通信エラーが出た場合に購入MS一覧画面の再取得を行うためコールバックを設定
		var PopUp = PurchaseMagicStoneManager as DRPopUpPurchaseMagicStoneManager;
		if (PopUp != null)
		{
			networkEvent.OnCloseFatalPopUp = new DRNetworkEventBase.OnCloseEvent(PopUp.OnCloseFatalErrorPopUp);
		}

		NetworkCtrl.InitRetry( networkEvent );

	}
	
	/// <summary>
	/// Builds a one-button popup whose back key acts as its button; each call overwrites
	/// SuccessPopUpSetting with fresh settings.
	/// </summary>
	private void CreateConfirmPopUp( string title, string Message, string Button1Text )
	{
		SuccessPopUpSetting  = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		SuccessPopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		SuccessPopUpSetting.Title = title;
		SuccessPopUpSetting.Message = Message;
		SuccessPopUpSetting.Button1Text = Button1Text;
		SuccessPopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		SuccessPopUpSetting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		SuccessPopUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;
		DRPopUpUtility.Add( SuccessPopUpSetting );

	}
	
	/// <summary>
	/// Works like CreateConfirmPopUp but takes caller-supplied delegates. StartPurchase passes no
	/// click delegate and StartPurchaseRetry as the close.
	/// </summary>
	private void CreateRetryPopUp( string title, string Message, string ButtonText,DRCommonPopUpFrameBase.OnClickDelegateType ClickDelg , DRCommonPopUpUIBase.OnCloseDelegateType CloseDelg)
	{
		DRCommonPopUpMessageBox.Settings RetryPopUpSetting  = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		RetryPopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		RetryPopUpSetting.Title = title;
		RetryPopUpSetting.Message = Message;
		RetryPopUpSetting.Button1Text = ButtonText;
		RetryPopUpSetting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		RetryPopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		RetryPopUpSetting.OnClickDelegate = ClickDelg;
		RetryPopUpSetting.OnCloseDelegate = CloseDelg;
		RetryPopUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;
		DRPopUpUtility.Add( RetryPopUpSetting );
	}
	#endregion
	#endregion
}
