/*
 * Banner for the equipment sale selection. Initialize turns the sale option object on or off.
 * SettingSaleEquipmentDataBanner sums the price and fragment values of every item in
 * FormationEquipmentData.SaleEquipmentDataList and shows the selected count against the number
 * allowed. It grays out the sale button while nothing is selected, so callers should run it again
 * after each change to the list.
 */
using UnityEngine;

public class DRSelectedEquipmentDataBanner : MonoBehaviour
{
	//===============================================================================
	// SerializeField
	//===============================================================================

	/// <summary>
	/// 売却サービスバナーデータクラス
	/// </summary>
	[System.Serializable]
	public class SaleEquipmentDataBannerData
	{
		/// <summary>
		/// 売却できるかの表示オブジェクト
		/// </summary>
		public GameObject SaleOptionObj;

		/// <summary>
		/// 売却ボタンのオブジェクト
		/// </summary>
		public GameObject SaleButtonObj;

		/// <summary>
		/// リセットのオブジェクト
		/// </summary>
		public GameObject ResetButtonObj;

		/// <summary>
		/// 売却金額の数値ラベル
		/// </summary>
		public UILabel SellingPriceLabel;

		/// <summary>
		/// 選択数の数値ラベル
		/// </summary>
		public UILabel SelectNumLabel;

		/// <summary>
		/// 得られる魔法石数の数値ラベル
		/// </summary>
		public UILabel FragmentNumLabel;
	}

	/// <summary>
	/// バナートーク窓クラス
	/// </summary>
	[System.Serializable]
	public class NaviWindowData
	{
		/// <summary>
		/// ナビウィンドウのデータオブジェクト
		/// </summary>
		public GameObject NaviWindowDataObj;

		/// <summary>
		/// ナビウィンドウのUIスライド
		/// </summary>
		public TweenPosition NaviWindowTween;

		/// <summary>
		/// ナビ文言のラベル
		/// </summary>
		public UILabel NaviTalkLabel;
	}

	/// <summary>
	/// 売却サービスバナーデータ
	/// </summary>
	public SaleEquipmentDataBannerData		RefSaleEquipmentDataBannerData;

	/// <summary>
	/// ナビウィンドウ
	/// </summary>
	public NaviWindowData					NaviWindow;


	//===============================================================================
	// Public
	//===============================================================================

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(bool isSaleBannerActive)
	{
		RefSaleEquipmentDataBannerData.SaleOptionObj.SetActive(isSaleBannerActive);
	}

	/// <summary>
	/// 売却サービスを設定する
	/// </summary>
	public void SettingSaleEquipmentDataBanner(int possibleSelectEquipmentNum)
	{
		int sellingPrice = 0;
		int fragmentNum = 0;

		// An empty list leaves both totals at 0.
		for (int i = 0; i < DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList.Count; i++)
		{
			sellingPrice += DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList[i].MasterEquipMent.Price;
			fragmentNum += DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList[i].MasterEquipMent.FragmentSoulValue;
		}

		RefSaleEquipmentDataBannerData.SellingPriceLabel.text = sellingPrice.ToString();
		RefSaleEquipmentDataBannerData.FragmentNumLabel.text  = fragmentNum.ToString();
		// Shows "selected/allowed"; for example, 3 selected out of 20 allowed shows "3/20".
		RefSaleEquipmentDataBannerData.SelectNumLabel.text    = DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList.Count.ToString() + "/" + possibleSelectEquipmentNum.ToString();

		// The sale button is grayed out only when the list is empty.
		bool isGrayOut = DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList.Count <= 0;
		DRCommonUIUtility.ChangeButtonGrayOut(isGrayOut, !isGrayOut, this.RefSaleEquipmentDataBannerData.SaleButtonObj);
	}
}
