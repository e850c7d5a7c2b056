/*
 * Drives a slide-in sort and filter popup for a list held by a DRSortButtonManager.
 * SettingSortWindow must run first: it stores the manager, spawns one pooled button per active
 * sort type in a three-column grid, and highlights the current sort and skill-kind choices;
 * StartMoveWindow then tweens the window in. Sort-type, order and skill-kind choices go to the
 * manager at once and trigger DRSortUtility.StartSort, while element, class and equipment-type
 * filter toggles stay in local flag lists until the filtering button saves them. While
 * IsWindowTween is set the selection helpers and filter buttons return early, and Escape closes
 * the window once until SettingSortWindow runs again.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class DRSortPopUpWindow : MonoBehaviour
{

	/// <summary>
	/// Inspector pairing of an icon sprite with the element it toggles; SetSelectElementFilterType
	/// finds the entry by ElementType, while SetElementFilterIcon pairs entries with flags by list
	/// position, so list order must match flag order.
	/// </summary>
	[System.Serializable]
	public class ElementFilterIconData
	{
		public UISprite IconSprite;
		public DRData.EElement ElementType;
	}
	
	/// <summary>
	/// Inspector pairing of an icon sprite with a class; the last entry in ClassFilterIconDataList
	/// is also recolored for the equipment-type toggle.
	/// </summary>
	[System.Serializable]
	public class ClassFilterIconData
	{
		public UISprite IconSprite;
		public DRData.EClass ClassType;
	}

	/// <summary>
	/// Pairs a skill-kind button sprite with the skill type it selects; ChangeSkillKindButtonColor
	/// compares EquipmentSkillType against the manager's current choice.
	/// </summary>
	[System.Serializable]
	public class SkillKindFilterIconData
	{
		public UISprite IconSprite;
		public DRData.EEquipmentSkillType EquipmentSkillType;
	}

	/// <summary>
	/// The slide-in tween runs from StartPos to EndPos and the slide-out from EndPos back to
	/// StartPos.
	/// </summary>
	public Vector3 StartPos = new Vector3(0.0f, 800.0f, 0.0f);
	public Vector3 EndPos = new Vector3(0.0f, 140.0f, 0.0f);
	public TweenPosition WindowTween;

	public Transform RefSortButtonTransform;
	/// <summary>
	/// Key into PoolManager.Pools; CreateSortButton spawns copies of RefSortButtonTransform from
	/// this pool.
	/// </summary>
	public string SortButtonPoolName = string.Empty; 

	/// <summary>
	/// Grid origin and cell steps for the sort buttons: columns advance right by ListWidth, rows
	/// advance down by ListHeight.
	/// </summary>
	public Vector3 ListStartPos = new Vector3(-174.0f, 60.0f, 0.0f);
	public float ListHeight = 174.0f;
	public float ListWidth = 83.0f;

	public UISprite SortTabButtonSprite;
	public UISprite FilterTabButtonSprite;
	public UISprite SkillKindTabButtonSprite;

	public List<ElementFilterIconData> ElementFilterIconDataList = new List<ElementFilterIconData>();
	public List<ClassFilterIconData> ClassFilterIconDataList = new List<ClassFilterIconData>();
	public List<SkillKindFilterIconData> SkillKindFilterIconDataList = new List<SkillKindFilterIconData>();

	public GameObject SortTabButtonArrowObj;
	public GameObject FilterTabButtonArrowObj;
	public GameObject SkillKindTabButtonArrowObj;
	/// <summary>
	/// Shown for the Normal filtering type and hidden for Equipment; EquipmentFilterView is the
	/// reverse.
	/// </summary>
	public GameObject NormalFilterView;
	public GameObject EquipmentFilterView;
	
	public GameObject SortTabWindow;
	public GameObject FilterTabWindow;
	public GameObject SkillKindTabWindow;

	public UILabel ReverseButtonLabel;

	/// <summary>
	/// Set by SettingSortWindow; most handlers dereference it, so the window must be set up before
	/// its buttons are used.
	/// </summary>
	private DRSortButtonManager SortButtonManager;
	/// <summary>
	/// Parallel to SortButtonManager.SortActiveButtonList: index i holds the button spawned for
	/// entry i.
	/// </summary>
	private List<GameObject> SortButtonList = new List<GameObject> ();

	/// <summary>
	/// Filter flags held as bool strings and read with bool.Parse, which throws on any other text;
	/// element and class flags are indexed by enum value minus one.
	/// </summary>
	private List<string> ElementFilterFlagList = new List<string> ();
	private List<string> ClassFilterFlagList = new List<string> ();
	private List<string> SkillKindFilterFlagList = new List<string> ();
	/// <summary>
	/// Pending equipment-type filter: All means off and Other means on; it is saved only by
	/// OnFilteringButtonClick.
	/// </summary>
	private DRData.EEquipmentType EquipmentTypeFilter = DRData.EEquipmentType.All;

	/// <summary>
	/// Layout cursor used only while CreateSortButton places buttons.
	/// </summary>
	private int WidthCount = 0;
	private int HeightCount = 0;
	private float NowWidth = 0.0f;
	private float NowHeight = 0.0f;
	
	/// <summary>
	/// True from the start of either tween until its finish callback runs.
	/// </summary>
	private bool IsWindowTween = false;
	/// <summary>
	/// Keeps EndMoveWindow from restarting the slide-out; cleared only in SettingSortWindow.
	/// </summary>
	private bool IsCloseWindow = false;
	/// <summary>
	/// Lets IsPushingAndroidBackButton report Escape once; cleared only in SettingSortWindow.
	/// </summary>
	private bool IsBackButtonPush = false;

	/// <summary>
	/// Chooses which filtering panel SetUpFilteringPanel shows; only the skill-kind tab sets
	/// Equipment.
	/// </summary>
	private FilteringType _filteringType;
	
	private enum FilteringType
	{
		Normal,
		Equipment,
	}

	/// <summary>
	/// Starts on the normal panel and hides the popup until it is set up and shown.
	/// </summary>
	private void OnStartScene()
	{
		_filteringType = FilteringType.Normal;
		gameObject.SetActive (false);	
	}

	/// <summary>
	/// Polled each frame so Escape, which Unity also reports for the Android back button, closes
	/// the window like the close button.
	/// </summary>
	private void Update()
	{
		if (IsPushingAndroidBackButton()) {
			OnCloseSortWindow();		
		}
	}

	/// <summary>
	/// Order matters: SetUpFilteringPanel calls SetEquipmentWindow, which clears the sort and
	/// filter tab highlights, so SwitchWindow(true) must follow it to reselect the sort tab;
	/// CreateSortButton must fill SortButtonList before ChangeButtonColor indexes it.
	/// </summary>
	public void SettingSortWindow(DRSortButtonManager sortButtonManager)
	{
		IsCloseWindow = false;
		IsBackButtonPush = false;

		SortButtonManager = sortButtonManager;
		SetUpFilteringPanel();
		SwitchWindow (true);
		CreateSortButton ();
		ChangeButtonColor ();
		ChangeSkillKindButtonColor ();
	}

	/// <summary>
	/// Slides in over 0.25 seconds; FinishedSlideInMove clears IsWindowTween at the end, so
	/// selections are ignored until then.
	/// </summary>
	public void StartMoveWindow()
	{
		IsWindowTween = true;
		WindowTween.from = StartPos;
		WindowTween.to = EndPos;
		WindowTween.duration = 0.25f;
		EventDelegate.Set(WindowTween.onFinished, FinishedSlideInMove);
		WindowTween.ResetToBeginning();
		WindowTween.Play(true);
	}

	/// <summary>
	/// Does nothing once a close has started. Duration is not reassigned, so the slide-out keeps
	/// the tween's last value, 0.25 after StartMoveWindow. With the default true the finish
	/// callback re-sorts before hiding; false hides without sorting.
	/// </summary>
	public void EndMoveWindow(bool isEnableCallback = true)
	{
		if (IsCloseWindow) {
			return;		
		}
		IsCloseWindow = true;
		IsWindowTween = true;
		WindowTween.from = EndPos;
		WindowTween.to = StartPos;
		if (isEnableCallback) {
			EventDelegate.Set (WindowTween.onFinished, DisableSortWindow);	
		} else {
			EventDelegate.Set(WindowTween.onFinished, DisableSortWindowNoSortStart);		
		}
		WindowTween.ResetToBeginning ();
		WindowTween.Play (true);		
	}
	
	/// <summary>
	/// Shows the normal panel with the sort tab selected.
	/// </summary>
	public void OnSortTabButtonClick()
	{
		_filteringType = FilteringType.Normal;
		SetUpFilteringPanel();
		SwitchWindow (true);
	}
	
	/// <summary>
	/// Shows the filter tab and refreshes the filter icons from saved data, which reloads the
	/// element and class flag lists and drops unsaved toggles.
	/// </summary>
	public void OnFilterTabButtonClick()
	{
		_filteringType = FilteringType.Normal;
		SetUpFilteringPanel();
		SwitchWindow (false);
		SetElementFilterIcon ();
		SetClassFilterIcon ();
		SetEquipmentTypeFilterIcon ();
	}

	/// <summary>
	/// Only switches the panel; SetEquipmentWindow unhighlights the sort and filter tabs but leaves
	/// SortTabWindow and FilterTabWindow active as they were.
	/// </summary>
	public void OnSkillKindTabButtonClick()
	{
		_filteringType = FilteringType.Equipment;
		SetUpFilteringPanel();
	}

	/// <summary>
	/// Returns to the normal panel so the next opening starts there, then slides out without
	/// sorting; pending filter toggles are not saved.
	/// </summary>
	public void OnCloseSortWindow()
	{
		ResetToNormalFilteringPanel();
		EndMoveWindow (false);	
	}

	/// <summary>
	/// Each sort button handler is bound by name in SetButtonData, so renaming one breaks its
	/// button; all pass isSortOrder false, so clicking the current type does nothing.
	/// </summary>
	public void OnUnitFavoriteSortButtonClick()
	{
		SetSelectSortTypeData (DRSortUtility.SortTypeID.UnitFavorite, false);	
	}

	public void OnUserFavoriteSortButtonClick()
	{
		SetSelectSortTypeData (DRSortUtility.SortTypeID.UserFavorite, false);		
	}

	public void OnObtainingDateSortButtonClick()
	{
		SetSelectSortTypeData (DRSortUtility.SortTypeID.ObtainingDate, false);		
	}

	public void OnElementSortButtonClick()
	{
		SetSelectSortTypeData (DRSortUtility.SortTypeID.Element, false);		
	}
	
	public void OnClassSortButtonClick()
	{
		SetSelectSortTypeData (DRSortUtility.SortTypeID.Class, false);		
	}

	public void OnLevelSortButtonClick()
	{
		SetSelectSortTypeData (DRSortUtility.SortTypeID.Level, false);		
	}

	public void OnHpSortButtonClick()
	{
		SetSelectSortTypeData (DRSortUtility.SortTypeID.Hp, false);		
	}

	public void OnRecoverySortButtonClick()
	{
		SetSelectSortTypeData (DRSortUtility.SortTypeID.Recovery, false);		
	}

	public void OnAttackPowerSortButtonClick()
	{
		SetSelectSortTypeData (DRSortUtility.SortTypeID.AttackPower, false);		
	}

	public void OnUnitCostSortButtonClick()
	{
		SetSelectSortTypeData (DRSortUtility.SortTypeID.UnitCost, false);		
	}

	public void OnRaritySortButtonClick()
	{
		SetSelectSortTypeData (DRSortUtility.SortTypeID.Rarity, false);		
	}

	public void OnFriendRegistrationSortButtonClick()
	{
		SetSelectSortTypeData (DRSortUtility.SortTypeID.FriendRegistrationDate, false);		
	}

	public void OnLastLoginSortButtonClick()
	{
		SetSelectSortTypeData (DRSortUtility.SortTypeID.LastLoginDate, false);		
	}

	public void OnOrderNumberSortButtonClick()
	{
		SetSelectSortTypeData (DRSortUtility.SortTypeID.OrderNumber, false);		
	}

	public void OnSellingPriceSortButtonClick()
	{
		SetSelectSortTypeData (DRSortUtility.SortTypeID.SellingPrice, false);		
	}

	public void OnExperienceSortButtonClick()
	{
		SetSelectSortTypeData (DRSortUtility.SortTypeID.Experience, false);		
	}

	public void OnUserRankSortButtonClick()
	{
		SetSelectSortTypeData (DRSortUtility.SortTypeID.UserRank, false);
	}

	public void OnEquipmentTypeSortButtonClick()
	{
		SetSelectSortTypeData (DRSortUtility.SortTypeID.EquipmentType, false);		
	}

	public void OnSortCorrectionTypeSortButtonClick()
	{
		SetSelectSortTypeData (DRSortUtility.SortTypeID.SupportCorrection, false);
	}

	public void OnTrustySortButtonClick()
	{
		SetSelectSortTypeData (DRSortUtility.SortTypeID.Trusty, false);		
	}

	public void OnStatusPointSortButtonClick()
	{
		SetSelectSortTypeData (DRSortUtility.SortTypeID.StatusPoint, false);		
	}
	
	/// <summary>
	/// Flips the manager's order and passes true so SetSelectSortTypeData re-sorts although the
	/// type is unchanged. IsListReverse becomes true only when the new order is ascending. An order
	/// value outside the two cases changes nothing but still reaches the re-sort.
	/// </summary>
	public void OnReverseButtonClick()
	{
		switch (SortButtonManager.NowSortOrderType) {
			case DRSortUtility.ListOrderTypeID.AscendingOrder:
				SortButtonManager.NowSortOrderType = DRSortUtility.ListOrderTypeID.DescendingOrder;
				SortButtonManager.IsListReverse = false;
				break;
			case DRSortUtility.ListOrderTypeID.DescendingOrder:
				SortButtonManager.NowSortOrderType = DRSortUtility.ListOrderTypeID.AscendingOrder;
				SortButtonManager.IsListReverse = true;
				break;
		}

		SetSelectSortTypeData (SortButtonManager.NowSortType, true);
	}
	
	/// <summary>
	/// Element buttons toggle only the local flag and icon; nothing is saved until
	/// OnFilteringButtonClick.
	/// </summary>
	public void OnFireElementButtonClick()
	{
		SetSelectElementFilterType (DRData.EElement.Fire);
	}
	
	public void OnWaterElementButtonClick()
	{
		SetSelectElementFilterType (DRData.EElement.Water);
	}
	
	public void OnLeafElementButtonClick()
	{
		SetSelectElementFilterType (DRData.EElement.Wood);
	}
	
	public void OnLightElementButtonClick()
	{
		SetSelectElementFilterType (DRData.EElement.Light);
	}
	
	public void OnDarkElementButtonClick()
	{
		SetSelectElementFilterType (DRData.EElement.Dark);
	}

	public void OnNoneElementButtonClick()
	{
		SetSelectElementFilterType (DRData.EElement.None);
	}
	
	public void OnKnightClassButtonClick()
	{
		SetSelectClassFilterType (DRData.EClass.Knight);
	}
	
	public void OnWizardClassButtonClick()
	{
		SetSelectClassFilterType (DRData.EClass.Wizard);
	}
	
	public void OnSamuraiClassButtonClick()
	{
		SetSelectClassFilterType (DRData.EClass.Samurai);
	}
	
	public void OnNinjaClassButtonClick()
	{
		SetSelectClassFilterType (DRData.EClass.Ninja);
	}
	
	public void OnBeastClassButtonClick()
	{
		SetSelectClassFilterType (DRData.EClass.Beast);
	}
	
	public void OnGolemClassButtonClick()
	{
		SetSelectClassFilterType (DRData.EClass.Golem);
	}
	
	public void OnDragonClassButtonClick()
	{
		SetSelectClassFilterType (DRData.EClass.Dragon);
	}

	public void OnAngelClassButtonClick()
	{
		SetSelectClassFilterType (DRData.EClass.Angel);
	}

	public void OnDemonClassButtonClick()
	{
		SetSelectClassFilterType (DRData.EClass.Demon);
	}

	public void OnMaterialClassButtonClick()
	{
		SetSelectClassFilterType (DRData.EClass.ReinforcementSacrifice); 
	}

	/// <summary>
	/// Unlike the other class buttons, this toggles the equipment-type filter rather than a class
	/// flag.
	/// </summary>
	public void OnOtherClassButtonClick()
	{
		SetSelectEquipmentFilterType ();
	}

	/// <summary>
	/// Choosing all equipment skills is expressed as EEquipmentSkillType.None.
	/// </summary>
	public void OnAllEquipmentSkillButtonClick()
	{
		SetSelectSkillKindFilterType (DRData.EEquipmentSkillType.None);
	}

	/// <summary>
	/// Skill-kind choices are saved and applied at once, unlike element and class toggles.
	/// </summary>
	public void OnSkillGaugeExtensionButtonClick()
	{
		SetSelectSkillKindFilterType (DRData.EEquipmentSkillType.SkillGaugeExtension);
	}

	public void OnSkillGaugeChargeButtonClick()
	{
		SetSelectSkillKindFilterType (DRData.EEquipmentSkillType.SkillGaugeCharge);
	}

	public void OnWaitReductionButtonClick()
	{
		SetSelectSkillKindFilterType (DRData.EEquipmentSkillType.WaitReduction);
	}

	public void OnSkillGaugeChargeFromRecoverButtonClick()
	{
		SetSelectSkillKindFilterType (DRData.EEquipmentSkillType.SkillGaugeChargeFromRecover);
	}

	public void OnSuperRiseProbabilityButtonClick()
	{
		SetSelectSkillKindFilterType (DRData.EEquipmentSkillType.SuperRiseProbability);
	}

	public void OnBuffButtonClick()
	{
		SetSelectSkillKindFilterType (DRData.EEquipmentSkillType.Buff);
	}

	public void OnIncreaseAttackSkillDamageButtonClick()
	{
		SetSelectSkillKindFilterType (DRData.EEquipmentSkillType.IncreaseAttackSkillDamage);
	}

	/// <summary>
	/// Commits the pending element, class and equipment-type filters for the manager's list type
	/// and re-sorts, then slides out with the no-sort callback because sorting already ran.
	/// </summary>
	public void OnFilteringButtonClick()
	{
		if (IsWindowTween) {
			return;		
		}

		DRSortUtility.SaveFilterElementType(SortButtonManager.ListType, ElementFilterFlagList);
		DRSortUtility.SaveFilterClassType(SortButtonManager.ListType, ClassFilterFlagList);
		DRSortUtility.SaveFilterEquipmentType(SortButtonManager.ListType, EquipmentTypeFilter);
		DRSortUtility.StartSort ();
		EndMoveWindow (false);	
	}
	
	/// <summary>
	/// Saves six false element flags, ten false class flags and equipment type All, reloads icons
	/// and flag lists from that saved state and re-sorts while the window stays open. The icon
	/// lists need at least six and ten entries, since the refresh indexes them by flag position.
	/// </summary>
	public void OnFilterResetButtonClick()
	{
		if (IsWindowTween) {
			return;		
		}

		List<string> ElementFilterList = new List<string>() { bool.FalseString, bool.FalseString, bool.FalseString, bool.FalseString, bool.FalseString, bool.FalseString }; 
		List<string> ClassFilterList = new List<string> () { bool.FalseString, bool.FalseString, bool.FalseString, bool.FalseString, bool.FalseString, bool.FalseString, bool.FalseString, bool.FalseString, bool.FalseString, bool.FalseString };
		DRSortUtility.SaveFilterElementType(SortButtonManager.ListType, ElementFilterList);
		DRSortUtility.SaveFilterClassType(SortButtonManager.ListType, ClassFilterList);
		DRSortUtility.SaveFilterEquipmentType (SortButtonManager.ListType, DRData.EEquipmentType.All);

		SetElementFilterIcon ();
		SetClassFilterIcon ();
		SetEquipmentTypeFilterIcon ();
		DRSortUtility.StartSort ();
	}

	/// <summary>
	/// Finish callback of the slide-in tween; lets selections through again.
	/// </summary>
	public void FinishedSlideInMove()
	{
		IsWindowTween = false;		
	}

	/// <summary>
	/// Despawns earlier buttons first so repeated openings reuse pool instances. Example with the
	/// default layout: buttons 0 to 2 land at x -174, -91 and -8 with y 60, and button 3 wraps to x
	/// -174, y -114.
	/// </summary>
	private void CreateSortButton()
	{
		WidthCount = 0;
		HeightCount = 0;
		NowWidth = ListStartPos.x;
		NowHeight = ListStartPos.y;

		Transform spawnObj;
		SpawnPool spawnPool = PoolManager.Pools[SortButtonPoolName];
		spawnPool.DespawnAll ();
		SortButtonList.Clear ();
		for (int i = 0; i < SortButtonManager.SortActiveButtonList.Count; i++)
		{
			spawnObj = spawnPool.Spawn(RefSortButtonTransform);
			
			// Wraps to a new row after three buttons.
			if (WidthCount >= 3)
			{
				WidthCount = 0;
				NowWidth = ListStartPos.x;
				HeightCount++;
			}
			
			// x is start plus ListWidth times column; y is start minus ListHeight times row.
			spawnObj.localPosition = new Vector3(NowWidth + (ListWidth * WidthCount), NowHeight - (ListHeight * HeightCount), 0);
			SetButtonData(spawnObj.gameObject, SortButtonManager.SortActiveButtonList[i]);
			SortButtonList.Add(spawnObj.gameObject);
			WidthCount++;		
		}

		// Leaves HeightCount at the row count, e.g. 2 for four buttons.
		HeightCount++;

		SetReverseButtonName ();
	}
		
	/// <summary>
	/// Marks the active sort type with the Default04 sprite and the rest with Default01, skipping
	/// buttons without a child UISprite; it walks SortButtonList by the manager's index, so
	/// CreateSortButton must have run for the same list.
	/// </summary>
	private void ChangeButtonColor()
	{
		UISprite buttonSprite;
		for (int i = 0; i < SortButtonManager.SortActiveButtonList.Count; i++)
		{
			buttonSprite = SortButtonList[i].GetComponentInChildren<UISprite>();
			if (buttonSprite == null) {
				continue;		
			}

			if (SortButtonManager.NowSortType == SortButtonManager.SortActiveButtonList[i])
			{
				buttonSprite.spriteName = "Cmn_Button_Default04";
			}else
			{
				buttonSprite.spriteName = "Cmn_Button_Default01";
			}
		}
	}

	/// <summary>
	/// Same highlighting for the skill-kind buttons, matching each entry's EquipmentSkillType
	/// against the manager's current skill type.
	/// </summary>
	private void ChangeSkillKindButtonColor()
	{
		UISprite buttonSprite;
		for (int i = 0; i < SkillKindFilterIconDataList.Count; i++)
		{
			buttonSprite = SkillKindFilterIconDataList[i].IconSprite;
			if (buttonSprite == null) {
				continue;		
			}

			if (SortButtonManager.NowEquipmentSkillType == SkillKindFilterIconDataList[i].EquipmentSkillType)
			{
				buttonSprite.spriteName = "Cmn_Button_Default04";
			}else
			{
				buttonSprite.spriteName = "Cmn_Button_Default01";
			}
		}
	}

	/// <summary>
	/// Sets the label from a localization key and routes the button's UIButtonMessage to the
	/// handler of the same name on this object. A sort type outside the switch leaves the label
	/// unchanged and an empty function name; both favorite types share one label key.
	/// </summary>
	private void SetButtonData(GameObject buttonObj, DRSortUtility.SortTypeID sortTypeID)
	{
		string methodName = string.Empty;
		UILabel label = buttonObj.GetComponentInChildren<UILabel> ();

		switch (sortTypeID) {
			case DRSortUtility.SortTypeID.UnitFavorite:
				methodName = "OnUnitFavoriteSortButtonClick";
				label.text = Localization.Get("Sort_Favorite");
				break;
			case DRSortUtility.SortTypeID.UserFavorite:
				methodName = "OnUserFavoriteSortButtonClick";
				label.text = Localization.Get("Sort_Favorite");
				break;
			case DRSortUtility.SortTypeID.ObtainingDate:
				methodName = "OnObtainingDateSortButtonClick";
				label.text = Localization.Get("Sort_Obtaining_Date");
				break;
			case DRSortUtility.SortTypeID.Element:
				methodName = "OnElementSortButtonClick";
				label.text = Localization.Get("Sort_Element");
				break;
			case DRSortUtility.SortTypeID.Class:
				methodName = "OnClassSortButtonClick";
				label.text = Localization.Get("Sort_Class");
				break;
			case DRSortUtility.SortTypeID.Level:
				methodName = "OnLevelSortButtonClick";
				label.text = Localization.Get("Sort_Level");
				break;
			case DRSortUtility.SortTypeID.Hp:
				methodName = "OnHpSortButtonClick";
				label.text = Localization.Get("Sort_Hp");
				break;
			case DRSortUtility.SortTypeID.Recovery:
				methodName = "OnRecoverySortButtonClick";
				label.text = Localization.Get("Sort_Recovery");
				break;
			case DRSortUtility.SortTypeID.AttackPower:
				methodName = "OnAttackPowerSortButtonClick";
				label.text = Localization.Get("Sort_Attack_Power");
				break;
			case DRSortUtility.SortTypeID.UnitCost:
				methodName = "OnUnitCostSortButtonClick";
				label.text = Localization.Get("Sort_Unit_Cost");
				break;
			case DRSortUtility.SortTypeID.Rarity:
				methodName = "OnRaritySortButtonClick";
				label.text = Localization.Get("Sort_Rarity");
				break;
			case DRSortUtility.SortTypeID.FriendRegistrationDate:
				methodName = "OnFriendRegistrationSortButtonClick";
				label.text = Localization.Get("Sort_Friend_Registration");
				break;
			case DRSortUtility.SortTypeID.LastLoginDate:
				methodName = "OnLastLoginSortButtonClick";
				label.text = Localization.Get("Sort_Last_Login");
				break;
			case DRSortUtility.SortTypeID.OrderNumber:
				methodName = "OnOrderNumberSortButtonClick";
				label.text = Localization.Get("Sort_Order_Number");
				break;
			case DRSortUtility.SortTypeID.SellingPrice:
				methodName = "OnSellingPriceSortButtonClick";
				label.text = Localization.Get("Sort_Selling_Price");
				break;
			case DRSortUtility.SortTypeID.Experience:
				methodName = "OnExperienceSortButtonClick";
				label.text = Localization.Get("Sort_Experience");
				break;
			case DRSortUtility.SortTypeID.UserRank:
				methodName = "OnUserRankSortButtonClick";
				label.text = Localization.Get("Sort_UserRank");
				break;
			case DRSortUtility.SortTypeID.EquipmentType:
				methodName = "OnEquipmentTypeSortButtonClick";
				label.text = Localization.Get("Sort_EquipmentType");
				break;
			case DRSortUtility.SortTypeID.SupportCorrection:
				methodName = "OnSortCorrectionTypeSortButtonClick";
				label.text = Localization.Get("Sort_Support_Correction");
				break;
			case DRSortUtility.SortTypeID.Trusty:
				methodName = "OnTrustySortButtonClick";
				label.text = Localization.Get("Sort_Trusty");
				break;
			case DRSortUtility.SortTypeID.StatusPoint:
				methodName = "OnStatusPointSortButtonClick";
				label.text = Localization.Get("Sort_StatusPoint");
				break;
		}

		UIButtonMessage buttonMessage = buttonObj.GetComponent<UIButtonMessage>();
		buttonMessage.target = gameObject;
		buttonMessage.functionName = methodName;
	}

	/// <summary>
	/// Replaces ElementFilterFlagList with the saved flags and colors icon i white when flag i is
	/// true, gray otherwise.
	/// </summary>
	private void SetElementFilterIcon()
	{
		ElementFilterFlagList = DRSortUtility.GetSaveFilterElementType (SortButtonManager.ListType);

		for (int i = 0; i < ElementFilterFlagList.Count; i++) {
			bool isFilter = bool.Parse (ElementFilterFlagList [i]);

			if (isFilter) {
				ElementFilterIconDataList[i].IconSprite.color = Color.white;
			} else {
				ElementFilterIconDataList[i].IconSprite.color = Color.gray;
			}
		}
	}

	/// <summary>
	/// Same as the element refresh for class flags; SetEquipmentTypeFilterIcon relies on the list
	/// this loads.
	/// </summary>
	private void SetClassFilterIcon()
	{
		ClassFilterFlagList = DRSortUtility.GetSaveFilterClassType (SortButtonManager.ListType);

		for (int i = 0; i < ClassFilterFlagList.Count; i++) {
			bool isFilter = bool.Parse (ClassFilterFlagList [i]);
			
			if (isFilter) {
				ClassFilterIconDataList[i].IconSprite.color = Color.white;
			} else {
				ClassFilterIconDataList[i].IconSprite.color = Color.gray;
			}
		}
	}
	
	/// <summary>
	/// Only the equipment list has this filter. It reloads EquipmentTypeFilter and colors the last
	/// class icon white when a type other than All is set; its index comes from
	/// ClassFilterFlagList, so SetClassFilterIcon must run first.
	/// </summary>
	private void SetEquipmentTypeFilterIcon()
	{
		if (SortButtonManager.ListType != DRSortUtility.ListTypeID.EquipmentList) {
			return;		
		}

		EquipmentTypeFilter = DRSortUtility.GetSaveFilterEquipmentType (SortButtonManager.ListType); 
		int index = ClassFilterFlagList.Count - 1;	
		if (EquipmentTypeFilter != DRData.EEquipmentType.All) {
			ClassFilterIconDataList [index].IconSprite.color = Color.white;
		} else {
			ClassFilterIconDataList [index].IconSprite.color = Color.gray;
		}
	}

	/// <summary>
	/// Same white and gray scheme for saved skill-kind flags, pairing icons and flags by position.
	/// </summary>
	private void SetSkillKindFilterIcon()
	{
		SkillKindFilterFlagList = DRSortUtility.GetSaveFilterSkillKindType (SortButtonManager.ListType);
		
		for (int i = 0; i < SkillKindFilterFlagList.Count; i++) {
			bool isFilter = bool.Parse (SkillKindFilterFlagList [i]);
			
			if (isFilter) {
				SkillKindFilterIconDataList[i].IconSprite.color = Color.white;
			} else {
				SkillKindFilterIconDataList[i].IconSprite.color = Color.gray;
			}
		}
	}

	/// <summary>
	/// Returns during a tween, or on reselecting the current type unless isSortOrder is true.
	/// Otherwise updates the manager, recolors the buttons, refreshes the order label and re-sorts.
	/// </summary>
	private void SetSelectSortTypeData(DRSortUtility.SortTypeID sortTypeID, bool isSortOrder)
	{
		if (IsWindowTween) {
			return;
		}

		if (sortTypeID == SortButtonManager.NowSortType && !isSortOrder) {
			return;
		}
		
		SortButtonManager.NowSortType = sortTypeID;
		
		ChangeButtonColor ();
		SetReverseButtonName ();
		DRSortUtility.StartSort ();	
	}

	private void SetSelectElementFilterType(DRData.EElement selectElement)
	{
		if (IsWindowTween) {
			return;		
		}

		// The enum value minus one is the flag index, so an element with value 3 reads flag 2; a
		// value below 1 or past the list end throws when indexing.
		int index = (int)selectElement - 1;
		bool isFilter = bool.Parse (ElementFilterFlagList [index]);
		isFilter = !isFilter;

		// The icon is found by type, not by index; if none matches, only the flag changes.
		ElementFilterIconData targetData = ElementFilterIconDataList.Find((ElementFilterIconData data) => {
			return data.ElementType == selectElement;
		});

		if (targetData != null) {
			if (isFilter) {
				targetData.IconSprite.color = Color.white;
			} else {
				targetData.IconSprite.color = Color.gray;
			}	
		}
		
		ElementFilterFlagList [index] = isFilter.ToString ();
	}

	private void SetSelectClassFilterType(DRData.EClass selectClass)
	{
		if (IsWindowTween) {
			return;		
		}
		
		// Same mapping as for elements: class value minus one is the flag index.
		int index = (int)selectClass - 1;
		bool isFilter = bool.Parse (ClassFilterFlagList [index]);
		isFilter = !isFilter;
		
		ClassFilterIconData targetData = ClassFilterIconDataList.Find((ClassFilterIconData data) => {
			return data.ClassType == selectClass;
		});

		if(targetData != null) {
			if (isFilter) {
				targetData.IconSprite.color = Color.white;
			} else {
				targetData.IconSprite.color = Color.gray;
			}	
		}
		
		ClassFilterFlagList [index] = isFilter.ToString ();
	}

	/// <summary>
	/// Toggles between All and Other: any value other than All becomes All, and All becomes Other.
	/// The last class icon shows the state, so ClassFilterFlagList must already be loaded.
	/// </summary>
	private void SetSelectEquipmentFilterType()
	{
		if (IsWindowTween) {
			return;	
		}
			
		DRData.EEquipmentType selectType = DRData.EEquipmentType.All;		
		if (EquipmentTypeFilter != DRData.EEquipmentType.All) {
			selectType = DRData.EEquipmentType.All;
		} else {
			selectType = DRData.EEquipmentType.Other;
		}

		EquipmentTypeFilter = selectType;
		int index = ClassFilterFlagList.Count - 1;
		if (EquipmentTypeFilter != DRData.EEquipmentType.All) {
			ClassFilterIconDataList [index].IconSprite.color = Color.white;
		} else {
			ClassFilterIconDataList [index].IconSprite.color = Color.gray;
		}	
	}


	/// <summary>
	/// Returns during a tween or when the current kind is chosen again; otherwise stores it on the
	/// manager, saves it through DRSortUtility and re-sorts.
	/// </summary>
	private void SetSelectSkillKindFilterType(DRData.EEquipmentSkillType selectType)
	{
		if (IsWindowTween) {
			return;		
		}

		if (selectType == SortButtonManager.NowEquipmentSkillType) {
			return;		
		}

		SortButtonManager.NowEquipmentSkillType = selectType;
		DRSortUtility.SaveEquipmentSkillType (selectType);
		
		ChangeSkillKindButtonColor();
		DRSortUtility.StartSort ();	
	}

	/// <summary>
	/// Slide-out finish for EndMoveWindow(true): re-sorts, lets input through again and hides the
	/// window.
	/// </summary>
	private void DisableSortWindow()
	{
		DRSortUtility.StartSort ();
		IsWindowTween = false;
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Slide-out finish for EndMoveWindow(false): hides without sorting.
	/// </summary>
	private void DisableSortWindowNoSortStart()
	{
		IsWindowTween = false;
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Shows the current order, then the order a click switches to, in a localized format string;
	/// an order value outside the two cases leaves both placeholders empty.
	/// </summary>
	private void SetReverseButtonName()
	{
		string nowMethod = string.Empty;
		string reverseMethod = string.Empty;

		switch (SortButtonManager.NowSortOrderType) {
		case DRSortUtility.ListOrderTypeID.AscendingOrder:
			nowMethod = Localization.Get("Sort_Option_Ascending_Order");
			reverseMethod = Localization.Get ("Sort_Option_Descending_Order");
			break;
		case DRSortUtility.ListOrderTypeID.DescendingOrder:
			nowMethod = Localization.Get("Sort_Option_Descending_Order");
			reverseMethod = Localization.Get ("Sort_Option_Ascending_Order");
			break;
		}

		ReverseButtonLabel.text = string.Format (Localization.Get ("Sort_Option_Order_Switch_Button"), nowMethod, reverseMethod);
	}

	/// <summary>
	/// Missing views are skipped. SetEquipmentWindow always clears the sort and filter tab
	/// highlights, so callers that want one of those tabs selected call SwitchWindow afterwards.
	/// </summary>
	private void SetUpFilteringPanel()
	{
		var isNormalFilter = _filteringType == FilteringType.Normal;
		if (NormalFilterView != null)
		{
			NormalFilterView.SetActive(isNormalFilter);
		}
		if (EquipmentFilterView != null)
		{
			EquipmentFilterView.SetActive(!isNormalFilter);
		}
		SetEquipmentWindow(!isNormalFilter);
	}
	
	private void ResetToNormalFilteringPanel()
	{
		_filteringType = FilteringType.Normal;
		SetUpFilteringPanel();
	}
	
	/// <summary>
	/// Selects the sort tab when isSort is true and the filter tab otherwise, switching sprite,
	/// arrow and content window together; unassigned pieces are skipped.
	/// </summary>
	private void SwitchWindow(bool isSort)
	{
		if (SortTabButtonSprite != null)
		{
			SortTabButtonSprite.spriteName = isSort ? "Shop_LimitButton_Select" : "Shop_LimitButton";
		}
		if (FilterTabButtonSprite != null)
		{
			FilterTabButtonSprite.spriteName = isSort ? "Shop_LimitButton" : "Shop_LimitButton_Select";
		}
		
		if (SortTabButtonArrowObj != null)
		{
			SortTabButtonArrowObj.SetActive(isSort);
		}
		if (FilterTabButtonArrowObj != null)
		{
			FilterTabButtonArrowObj.SetActive(!isSort);
		}
		
		if (SortTabWindow != null)
		{
			SortTabWindow.SetActive(isSort);
		}
		if (FilterTabWindow != null)
		{
			FilterTabWindow.SetActive(!isSort);
		}
	}

	/// <summary>
	/// Turns the skill-kind tab on or off, and unhighlights the sort and filter tab buttons and
	/// arrows either way.
	/// </summary>
	private void SetEquipmentWindow(bool enabled)
	{
		if (SortTabButtonSprite != null)
		{
			SortTabButtonSprite.spriteName = "Shop_LimitButton";
		}
		if (FilterTabButtonSprite != null)
		{
			FilterTabButtonSprite.spriteName = "Shop_LimitButton";
		}

		if (SortTabButtonArrowObj != null)
		{
			SortTabButtonArrowObj.SetActive(false);
		}
		if (FilterTabButtonArrowObj != null)
		{
			FilterTabButtonArrowObj.SetActive(false);
		}

		if (SkillKindTabButtonSprite != null)
		{
			SkillKindTabButtonSprite.spriteName = enabled ? "Shop_LimitButton_Select" : "Shop_LimitButton";
		}
		
		if (SkillKindTabButtonArrowObj != null)
		{
			SkillKindTabButtonArrowObj.SetActive(enabled);
		}
		
		if (SkillKindTabWindow != null)
		{
			SkillKindTabWindow.SetActive(enabled);
		}
	}

	/// <summary>
	/// True on the frame Escape is released, but only the first time until SettingSortWindow clears
	/// IsBackButtonPush; later releases return false.
	/// </summary>
	protected bool IsPushingAndroidBackButton ()
	{
		if (Input.GetKeyUp (KeyCode.Escape)) { 
			if (this.IsBackButtonPush) {
				return false;
			} else {
				this.IsBackButtonPush = true;
				return true;
			}
		}
		return false;		
	}

}
