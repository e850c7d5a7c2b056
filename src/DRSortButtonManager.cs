/*
 * Drives the sort button shown beside a list. It reads the saved sort type, order and equipment
 * skill type for its `ListType` from `DRSortUtility`, and it opens the sort popup window, passing
 * itself in. While the object is enabled it is registered with `DRSortUtility`'s start-sorting
 * delegate, so each sort run refreshes the title, sort-type and order labels. Enabling and
 * disabling the button switches its collider and tints the background and labels between white and
 * grey.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

public class DRSortButtonManager : MonoBehaviour
{
	/// <summary>
	/// Popup that is activated and handed this component when the button is clicked.
	/// </summary>
	public DRSortPopUpWindow RefSortWindow = null;
	/// <summary>
	/// sortボタンの横のソートタイプ文字表記
	/// </summary>
	public UILabel RefSortTypeLabel = null;
	/// <summary>
	/// sortボタンの横のSortタイトル文字表記
	/// </summary>
	public UILabel RefSortTitleLabel = null;
	/// <summary>
	/// sortボタンの横の昇順、降順文字表記
	/// </summary>
	public UILabel RefSortOrderLabel = null;
	/// <summary>
	/// sortボタンの色を変えるためのSprite
	/// </summary>
	public UISprite RefBackgroundSprite = null;

	public List<DRSortUtility.SortTypeID> SortActiveButtonList = new List<DRSortUtility.SortTypeID>();

	/// <summary>
	/// Selects which list's saved sort and filter settings are read in `Initialize` and
	/// `ChangeSortTypeName`.
	/// </summary>
	public DRSortUtility.ListTypeID ListType;

	/// <summary>
	/// Defaults to Element and DescendingOrder; these apply only until `Initialize` loads the saved
	/// values.
	/// </summary>
	DRSortUtility.SortTypeID SortType = DRSortUtility.SortTypeID.Element;

	DRSortUtility.ListOrderTypeID OrderType = DRSortUtility.ListOrderTypeID.DescendingOrder;

	DRData.EEquipmentSkillType EquipmentSkillType;
	
	public UIButton RefUIButton;

	public TweenAlpha RefSortTitleTweenAlpha;

	/// <summary>ソートのタイプを取得/設定する</summary>
	public DRSortUtility.SortTypeID NowSortType
	{
		get { return this.SortType; }
		set { this.SortType = value; }
	}

	/// <summary>ソートのオーダーを取得/設定する</summary>
	public DRSortUtility.ListOrderTypeID NowSortOrderType
	{
		get { return this.OrderType; }
		set { this.OrderType = value; }
	}

	public DRData.EEquipmentSkillType NowEquipmentSkillType
	{
		get { return this.EquipmentSkillType; }
		set { this.EquipmentSkillType = value; }
	}

	/// <summary>リストを反転するかどうか</summary>
	public bool IsListReverse {get;set;}

	/// <summary>
	/// `Start` only loads settings; the labels are first filled when the sorting delegate fires or
	/// when `RefreshButton` or `OnStartScene` is called.
	/// </summary>
	private void Start()
	{
		Initialize();
	}
	
	private void OnEnable()
	{
		// Subscribing here and unsubscribing in `OnDisable` keeps an inactive button from
		// receiving label updates.
		DRSortUtility.AddStartSortingListDelegate(ChangeSortTypeName);
	}
	
	private void OnDisable()
	{
		DRSortUtility.RemoveStartSortingListDelegate(ChangeSortTypeName);
	}
	
	private void OnStartScene()
	{
		Initialize();
		ChangeSortTypeName();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
		NowSortType = DRSortUtility.GetSaveSortType(ListType);
		NowSortOrderType = DRSortUtility.GetSaveSortOrderType(ListType);
		NowEquipmentSkillType = DRSortUtility.GetSaveEquipmentSkillType();
		// Ascending order is represented as a reversed list. Any order value other than the two
		// listed leaves `IsListReverse` at its previous value.
		switch (NowSortOrderType)
		{
			case DRSortUtility.ListOrderTypeID.AscendingOrder:
				IsListReverse = true;
				break;
			case DRSortUtility.ListOrderTypeID.DescendingOrder:
				IsListReverse = false;
				break;
		}

	}
	/// <summary>
	/// ソートウィンドウを開く
	/// </summary>
	public void OnSortButtonClick()
	{
		// The window is activated before `SettingSortWindow` and `StartMoveWindow` run, so those
		// calls operate on an active object.
		this.RefSortWindow.gameObject.SetActive(true);
		RefSortWindow.SettingSortWindow(this);
		RefSortWindow.StartMoveWindow();
	}

	public void SetSortButtonEnable(bool enable)
	{

		// Disabling removes the collider so taps no longer reach the button, and greys everything
		// at half brightness with full alpha; enabling restores plain white.
		if (enable) {
			this.RefUIButton.GetComponent<BoxCollider2D>().enabled = true;
			this.RefBackgroundSprite.color = Color.white;
			RefSortTitleLabel.color = Color.white;
			RefSortTypeLabel.color = Color.white;
			RefSortOrderLabel.color = Color.white;
		} else {
			this.RefUIButton.GetComponent<BoxCollider2D>().enabled = false;
			this.RefBackgroundSprite.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
			RefSortTitleLabel.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
			RefSortTypeLabel.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
			RefSortOrderLabel.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
		}
	}

	/// <summary>
	/// ソートウィンドウが開いているか
	/// </summary>
	/// <returns></returns>
	public bool IsOpenSortWindow()
	{
		// Uses `activeSelf`, so the window counts as open from its own flag even if a parent is
		// inactive.
		return RefSortWindow.gameObject.activeSelf;
	}

	public void RefreshButton()
	{		
		this.ChangeSortTypeName();
	}

	/// <summary>
	/// Sortの文字を変更する
	/// </summary>
	private void ChangeSortTypeName()
	{
		//フィルターが設定されているかどうかをチェック
		bool isFilterSetting =  DRSortUtility.GetSaveFilterElementType(ListType).FindAll(delegate (string data) { return data == bool.TrueString; }).Count > 0
							 || DRSortUtility.GetSaveFilterClassType(ListType).FindAll(delegate (string data) { return data == bool.TrueString; }).Count > 0;

		//フィルターが設定されていたら、「フィルター中」の文字列を出す
		RefSortTitleLabel.text = isFilterSetting ? Localization.Get("Common_Now_Filtering") : Localization.Get("Formation_Sort_Title");
		
		// The blink tween restarts from its start on every refresh. Otherwise it is stopped and
		// alpha forced to 1 so the title is not left partly faded.
		if(isFilterSetting)
		{
			RefSortTitleTweenAlpha.ResetToBeginning();
			RefSortTitleTweenAlpha.Play(true);
		}
		else
		{
			RefSortTitleTweenAlpha.enabled = false;
			RefSortTitleLabel.alpha = 1.0f;
		}
		
		string sortText = string.Empty;
		
		// Both favorite types share one label. Any sort type not listed leaves the label empty.
		switch (NowSortType)
		{
		case DRSortUtility.SortTypeID.UnitFavorite :
		case DRSortUtility.SortTypeID.UserFavorite : sortText = Localization.Get("Sort_Favorite");break;
		case DRSortUtility.SortTypeID.ObtainingDate : sortText = Localization.Get("Sort_Obtaining_Date"); break;
		case DRSortUtility.SortTypeID.Element : sortText = Localization.Get("Sort_Element"); break;
		case DRSortUtility.SortTypeID.Class : sortText = Localization.Get("Sort_Class"); break;
		case DRSortUtility.SortTypeID.Level : sortText = Localization.Get("Sort_Level"); break;
		case DRSortUtility.SortTypeID.Hp : sortText = Localization.Get("Sort_Hp"); break;
		case DRSortUtility.SortTypeID.Recovery : sortText = Localization.Get("Sort_Recovery"); break;
		case DRSortUtility.SortTypeID.AttackPower : sortText = Localization.Get("Sort_Attack_Power"); break;
		case DRSortUtility.SortTypeID.UnitCost : sortText = Localization.Get("Sort_Unit_Cost"); break;
		case DRSortUtility.SortTypeID.Rarity : sortText = Localization.Get("Sort_Rarity"); break;
		case DRSortUtility.SortTypeID.FriendRegistrationDate : sortText = Localization.Get("Sort_Friend_Registration"); break;
		case DRSortUtility.SortTypeID.LastLoginDate : sortText = Localization.Get("Sort_Last_Login"); break;
		case DRSortUtility.SortTypeID.OrderNumber : sortText = Localization.Get("Sort_Order_Number"); break;
		case DRSortUtility.SortTypeID.SellingPrice : sortText = Localization.Get("Sort_Selling_Price"); break;
		case DRSortUtility.SortTypeID.Experience : sortText = Localization.Get("Sort_Experience"); break;
		case DRSortUtility.SortTypeID.UserRank : sortText = Localization.Get("Sort_UserRank"); break;
		case DRSortUtility.SortTypeID.EquipmentType: sortText = Localization.Get("Sort_EquipmentType"); break;
		case DRSortUtility.SortTypeID.SupportCorrection: sortText = Localization.Get("Sort_Support_Correction"); break;
		case DRSortUtility.SortTypeID.Trusty: sortText = Localization.Get("Sort_Trusty"); break;
		case DRSortUtility.SortTypeID.StatusPoint: sortText = Localization.Get("Sort_StatusPoint"); break;
		}

		RefSortTypeLabel.text = sortText;

		// The order label fills one localized template with either the ascending or the descending
		// word.
		switch (NowSortOrderType)
		{
		case DRSortUtility.ListOrderTypeID.AscendingOrder: RefSortOrderLabel.text = string.Format(Localization.Get("Sort_Option_Order_Button_Title"), Localization.Get("Sort_Option_Ascending_Order")); break;
		case DRSortUtility.ListOrderTypeID.DescendingOrder: RefSortOrderLabel.text = string.Format(Localization.Get("Sort_Option_Order_Button_Title"), Localization.Get("Sort_Option_Descending_Order")); break;
		}
	}
}
