/*
 * Serializable groups hold the scene references for each banner. Initialize hides all of them,
 * then shows and fills the one matching DRFormationDataListUIUtility.SelectType. The two Setting
 * methods recompute their labels from the current DRTemporaryGameData lists each time they run.
 * They read UnitSelectManager.PossibleSelectUnitNum, so Initialize must run first.
 */
using UnityEngine;

/// <summary>
/// ユニット一覧画面の上側バナー。選択種別によって
/// 強化素材選択・売却選択・部隊編成・支援ユニット選択のどれかを表示する
/// </summary>
public class DRSelectedUnitDataBanner : MonoBehaviour
{
	/// <summary>強化素材選択バナー</summary>
	[System.Serializable]
	public class SyntheticMaterialBannerData
	{
		public GameObject OptionObj;
		public UILabel SelectNumLabel;
		public UILabel NeedGoldLabel;
		public GameObject OkButtonObj;
		public GameObject ResetButtonObj;
	}

	/// <summary>売却選択バナー</summary>
	[System.Serializable]
	public class SaleBannerData
	{
		public GameObject OptionObj;
		public UILabel SellingPriceLabel;
		public UILabel FragmentNumLabel;
		public UILabel SelectNumLabel;
		public GameObject SaleButtonObj;
		public GameObject ResetButtonObj;
	}

	/// <summary>部隊編成バナー</summary>
	[System.Serializable]
	public class SoloPartyBannerData
	{
		public GameObject PartyListObj;
		public DRSelectPartyListManager SelectPartyListManager;
	}

	/// <summary>支援ユニット選択メニュー</summary>
	[System.Serializable]
	public class SelectSupportUnitMenuData
	{
		public GameObject SelectUnitMenuObj;
		public DRSelectSupportUnitMenuManager UnitMenuManager;
	}

	/// <summary>バナートーク窓</summary>
	[System.Serializable]
	public class NaviWindowData
	{
		public GameObject NaviWindowDataObj;
		public TweenPosition NaviWindowTween;
		public UILabel NaviTalkLabel;
	}

	public SyntheticMaterialBannerData SyntheticMaterialBanner;
	public SaleBannerData SaleBanner;
	public SoloPartyBannerData SoloPartyBanner;
	public SelectSupportUnitMenuData SelectSupportUnitMenu;
	public NaviWindowData NaviWindow;

	/// <summary>
	/// Stays null until Initialize sets it.
	/// </summary>
	private DRUnitSelectUIManager UnitSelectManager;

	/// <summary>
	/// 選択種別に合わせてバナーを切り替える
	/// </summary>
	public void Initialize(DRUnitSelectUIManager manager, DRFormationListTabManager tabManager)
	{
		UnitSelectManager = manager;

		// Everything is hidden first, so at most the banner for the current type is visible, and
		// unlisted types leave all banners hidden.
		DisableAllOptionData();

		switch (DRFormationDataListUIUtility.SelectType)
		{
			case DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticMaterial:
				SyntheticMaterialBanner.OptionObj.SetActive(true);
				SettingSyntheticMaterialUnitDataBanner();
				break;
			case DRFormationDataListUIUtility.SelectTypeID.Sale:
				SaleBanner.OptionObj.SetActive(true);
				SettingSaleUnitDataBanner();
				break;
			case DRFormationDataListUIUtility.SelectTypeID.SoloParty:
				SoloPartyBanner.PartyListObj.SetActive(true);
				break;
			// Only passes the manager to the support menu, which uses it when returning to the
			// previous scene.
			case DRFormationDataListUIUtility.SelectTypeID.SupportUnit:
				// ユニットが選ばれるまでメニューは閉じておく
				SelectSupportUnitMenu.UnitMenuManager.SetUnitSelectManager(UnitSelectManager);
				break;
		}
	}

	/// <summary>
	/// 全てのバナーを非表示にする
	/// </summary>
	public void DisableAllOptionData()
	{
		SyntheticMaterialBanner.OptionObj.SetActive(false);
		SaleBanner.OptionObj.SetActive(false);
		SoloPartyBanner.PartyListObj.SetActive(false);
		// The support menu and the navi window are hidden as well; nothing in this class shows
		// them again.
		SelectSupportUnitMenu.SelectUnitMenuObj.SetActive(false);
		NaviWindow.NaviWindowDataObj.SetActive(false);
	}

	/// <summary>
	/// 強化素材の選択数と必要ゴールドを更新する
	/// </summary>
	public void SettingSyntheticMaterialUnitDataBanner()
	{
		int selectNum = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count;
		// For example, 3 selected with a limit of 10 shows "3/10".
		SyntheticMaterialBanner.SelectNumLabel.text = selectNum.ToString() + "/" + UnitSelectManager.PossibleSelectUnitNum.ToString();

		int needGold = 0;
		DRData.DRDataPlayerUnitInstance baseUnit = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData;
		// Gold stays 0 when there is no base unit, no gold table, or no material selected. The
		// lookup key is the base unit's level, not the number of materials.
		if (baseUnit != null && baseUnit.CombineGoldTable != null && selectNum > 0)
		{
			needGold = baseUnit.CombineGoldTable.ValueDict.DRGetValue(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel, true);
		}
		// お金が足りない場合は赤くする
		SyntheticMaterialBanner.NeedGoldLabel.text = (needGold > DRData.DRDataManager.Instance.EconomyManager.Gold) ?
			"[c][FF0000]" + needGold.ToString() + "[-][/c]" : needGold.ToString();

		// The OK button is greyed out while nothing is selected.
		bool isGrayOut = selectNum <= 0;
		DRCommonUIUtility.ChangeButtonGrayOut(isGrayOut, !isGrayOut, SyntheticMaterialBanner.OkButtonObj);
	}

	/// <summary>
	/// 売却の合計金額・選択数を更新する
	/// </summary>
	public void SettingSaleUnitDataBanner()
	{
		int sellingPrice = 0;
		int fragmentNum = 0;
		for (int i = 0; i < DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count; i++)
		{
			// Price and FragmentSoulSellValue are summed over all selected units; for example,
			// prices 100 and 250 show 350.
			sellingPrice += DRTemporaryGameData.SaleUnitData.SaleUnitDataList[i].Price;
			fragmentNum += DRTemporaryGameData.SaleUnitData.SaleUnitDataList[i].FragmentSoulSellValue;
		}

		SaleBanner.SellingPriceLabel.text = sellingPrice.ToString();
		SaleBanner.FragmentNumLabel.text = fragmentNum.ToString();
		SaleBanner.SelectNumLabel.text = DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count.ToString() + "/" + UnitSelectManager.PossibleSelectUnitNum.ToString();

		// The sale button is greyed out while the list is empty.
		bool isGrayOut = DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count <= 0;
		DRCommonUIUtility.ChangeButtonGrayOut(isGrayOut, !isGrayOut, SaleBanner.SaleButtonObj);
	}
}
