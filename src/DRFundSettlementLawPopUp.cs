/// <summary>
/// Popup that closes on the Android back key; its support link sets a flag that is cleared on each
/// enable, stores a previous scene name and closes the popup.
/// </summary>
public class DRFundSettlementLawPopUp : DRPopUpWindowBase
{
	public bool IsSupportButtonClick { get; protected set; }

	private void Update()
	{
		if (IsPushingAndroidBackButton())
		{
			ClosePopUpWindow();
		}
	}

	private void OnEnable()
	{
		IsSupportButtonClick = false;
	}
	
	public void OnSupportLinkButtonClick()
	{
		IsSupportButtonClick = true;
		DRTemporaryGameData.SupportData.PreviousSceneName = "PurchaseMagicStoneScene";
		// 課金ツールが立ち上がった状態だと上記SaveDataを見にいけない（遷移した時には既にアプリを閉じているため）
		// なので、状態を解放しておく
		DRPopUpUtility.Close(Settings);
	}
}
