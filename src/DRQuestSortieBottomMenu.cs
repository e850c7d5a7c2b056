/*
 * Drives the bottom bar of the quest sortie screen: at scene start it lays out the sortie and
 * hints buttons, and a tap on sortie checks the party and carries an accepted sortie through to
 * the battle scene. A tap runs cost, sortie-condition, used-unit and duplicate-unit checks, each
 * of which can show an alert and stop; it then shows the optional time-attack and store-review
 * yes/no popups, sends a GetServerState request, then a PutQuestPrepare request, and finally
 * starts a coroutine that waits for the stamina consumption direction, the UI slide-out and any
 * talk before pushing BattleScene. Popup callbacks pass answers through the
 * IsEntryTimeAttackRanking and IsStoreReview flags, which are cleared at the start of each tap.
 * The recording and microphone toggles persist their state through DRPlayerPrefs and resolve into
 * SelectVideoCapturingType, which OnSuccess copies into the battle status unless the quest group
 * forbids recording.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DRData;
using static DRConstant;

public class DRQuestSortieBottomMenu : MonoBehaviour
{	// パブリック構成要素
	public GameObject RefNormalSortieButtonObj;             //ボタンオブジェクト(本番動画なし)
	public GameObject RefActiveLobiRecSortieButtonsObj;         //ボタンオブジェクト(有効録画中)
	public GameObject RefNoVideoCapturingSortieButtonObj;   //ボタンオブジェクト(無効録画中)

	public UISprite RefNormalSortieButtonSprite;			//出撃ボタンスプライト
	public UISprite RefNoVideoCapturingSortieButtonSprite;	//出撃ボタンスプライト(有効録画-無効録音時)

	/// <summary>
	/// Collider sizes are rewritten together with the sprite widths in OnStartScene so that each
	/// tap area matches its resized sprite; SetSortieButtonEnable switches these two colliders
	/// together.
	/// </summary>
	public BoxCollider2D RefNormalSortieButtonCollider;							//出撃ボタンコライダー(本番動画なし)
	public BoxCollider2D RefNoVideoCapturingSortieButtonCollider;				//出撃ボタンコライダー(無効録画-無効録音時)
	public BoxCollider2D RefHintsAndTipsButtonCollider;

	[SerializeField] private DRTalkController refTalkController;			//トークのコントローラー.
	[SerializeField] private UISprite RefRecButtonSprite;					//録画開始ボタンスプライト
	[SerializeField] private UISprite RefUseMicButtonSprite;				//マイク録音有効スプライト
	[SerializeField] private BoxCollider2D RefRecButtonCollider;			//録画開始ボタンコライダー
	[SerializeField] private BoxCollider2D RefUseMicButtonCollider;			//マイク録音ボタンコライダー
	[SerializeField] private GameObject RefImpossibleRecObj;                //録画不可オブジェクト
	[SerializeField] private GameObject RefHintsAndTipsButtonObj;
	[SerializeField] private UISprite RefHintsAndTipsButtonSprite;

	public DRUIMoveSceneStart SlideFadeUIData;
	public DRAndroidBackButtonInput RefAndroidBackButtonInput;
	public UILabel RefSortieCautionLabel;
	public UILabel RefSortieMultipleUnitsCautionLabel;

	/// <summary>
	/// Set by the store-review popup's yes button; the popup's close handler reads it to decide
	/// whether to send the review version, and OnSuccess reads it to open the store page.
	/// </summary>
	private bool IsStoreReview;
	/// <summary>
	/// Set only by the time-attack popup's yes button; the close handler continues to
	/// CheckSortieReview only when it is true.
	/// </summary>
	private bool IsEntryTimeAttackRanking;
	// プライベート構成要素
	private string HintsAndTipsPageHash = string.Empty;
	/// <summary>
	/// Normal layout widths: on its own the sortie button is 484 wide at x 0; with the hints button
	/// shown, both buttons are 284 wide at x 150 and -150, so they span 8..292 and -292..-8 and
	/// leave a 16-unit gap in the middle.
	/// </summary>
	private int NormalSortieButtonWithoutHintsAndTipsWidth = 484;
	private int NormalSortieButtonWithHintsAndTipsWidth = 284;
	private int NormalSortieHintsAndTipsButtonWidth = 284;
	private int RecSortieButtonWithoutHintsAndTipsWidth = 400;
	private int RecSortieButtonWithHintsAndTipsWidth = 200;
	private int RefSortieHintsAndTipsButtonWidth = 200;
	private Vector3 NormalSortieButtonWithoutHintsAndTipsPosition = new Vector3(0.0f, -307.0f, 0.0f);
	private Vector3 NormalSortieButtonWithHintsAndTipsPosition = new Vector3(150.0f, -307.0f, 0.0f);
	private Vector3 NormalSortieHintsAndTipsButtonPosition = new Vector3(-150.0f, -307.0f, 0.0f);
	private Vector3 RecSortieButtonWithoutHintsAndTipsPosition = new Vector3(-114.0f, -307.0f, 0.0f);
	private Vector3 RecSortieButtonWithHintsAndTipsPosition = new Vector3(-15.0f, -307.0f, 0.0f);
	private Vector3 RecSortieHintsAndTipsButtonPosition = new Vector3(-215.0f, -307.0f, 0.0f);
	private bool IsRecButtonEnable;											//録画ボタン有効?
	private bool IsUseMicButtonEnable;										//マイク録音ボタン有効?	
	private bool IsMicEnableError;											//マイク利用可能エラー
	/// <summary>
	/// Capture mode chosen on this screen. It is written by OnStartScene, the rec and mic toggles
	/// and the mic error callback, and OnSuccess copies it into BattleStatusData unless the quest
	/// group forbids recording.
	/// </summary>
	private DRTemporaryGameData.BattleStatusData.CapturingType
		SelectVideoCapturingType;											//選択されている録画設定

	// メソッド
	#region ::::: void OnStartScene() :::::
	private void OnStartScene()
	{	//ボタンの有効化
		// Turns the back-button input and the normal sortie collider on at scene start;
		// ChangeBattleScene is what turns the back-button input off.
		RefAndroidBackButtonInput.enabled = true;
		RefNormalSortieButtonObj.collider2D.enabled = true;
		// SettingOrca is given the hints button object and runs before the layout branches below,
		// which read that button's activeSelf.
		HintsAndTipsPageHash = DRTemporaryGameData.DRQuestSelectData.SelectQuestData.QuestGroup.HintsAndTipsPageHash;
		DRCommonUIUtility.SettingOrca(
			HintsAndTipsPageHash, 
			DRDataManager.Instance.UserManager.Player,
			RefHintsAndTipsButtonObj);
		//保存されていない場合は有効.
		IsRecButtonEnable = DRPlayerPrefs.HasKey(DRCommonUIUtility.LobiSortieRecEnableSaveKey)
			? bool.Parse(DRPlayerPrefs.GetString(DRCommonUIUtility.LobiSortieRecEnableSaveKey))
			: true;
		// The mic defaults to off when nothing is saved, while recording defaults to on. Saved
		// values are the "True"/"False" strings written by bool.ToString and read back with
		// bool.Parse, which throws on any other text.
		IsUseMicButtonEnable = DRPlayerPrefs.HasKey(DRCommonUIUtility.LobiSortieMicEnableSaveKey)			
			? bool.Parse(DRPlayerPrefs.GetString(DRCommonUIUtility.LobiSortieMicEnableSaveKey))
			: false;		
		bool isCaptured  = false;
		if (isCaptured)
		{
			RefNormalSortieButtonObj.SetActive(false);
			RefActiveLobiRecSortieButtonsObj.SetActive(true);			
			SwitchRecButton(IsRecButtonEnable);
			SwitchUseMicButton(IsUseMicButtonEnable);			
			if (DRTemporaryGameData.DRQuestSelectData.SelectQuestData.QuestGroup.IsImpossibleRec)
			{	//録画不可なら
				RefImpossibleRecObj.SetActive(true);
				RefRecButtonCollider.enabled = false;
				RefUseMicButtonCollider.enabled = false;
			}
			else
			{
				RefImpossibleRecObj.SetActive(false);
				RefRecButtonCollider.enabled = true;
			}
			if (RefHintsAndTipsButtonObj.activeSelf)
			{
				RefNoVideoCapturingSortieButtonSprite.width = RecSortieButtonWithHintsAndTipsWidth;
				RefNoVideoCapturingSortieButtonObj.transform.localPosition = RecSortieButtonWithHintsAndTipsPosition;
				RefNoVideoCapturingSortieButtonCollider.size = new Vector2(RecSortieButtonWithHintsAndTipsWidth, RefNoVideoCapturingSortieButtonCollider.size.y);
				RefHintsAndTipsButtonSprite.width = RefSortieHintsAndTipsButtonWidth;
				RefHintsAndTipsButtonObj.transform.localPosition = RecSortieHintsAndTipsButtonPosition;
				RefHintsAndTipsButtonCollider.size = new Vector2(RefSortieHintsAndTipsButtonWidth, RefHintsAndTipsButtonCollider.size.y);
			}
			else
			{
				RefNoVideoCapturingSortieButtonSprite.width = RecSortieButtonWithoutHintsAndTipsWidth;
				RefNoVideoCapturingSortieButtonObj.transform.localPosition = RecSortieButtonWithoutHintsAndTipsPosition;
				RefNoVideoCapturingSortieButtonCollider.size = new Vector2(RecSortieButtonWithoutHintsAndTipsWidth, RefNoVideoCapturingSortieButtonCollider.size.y);
			}
		}
		else
		{
			// Normal layout: the recording button group is hidden and the capture type is set to
			// NoCapturing, which is what OnSuccess later copies into the battle status.
			RefNormalSortieButtonObj.SetActive(true);
			RefActiveLobiRecSortieButtonsObj.SetActive(false);			
			SelectVideoCapturingType = DRTemporaryGameData.BattleStatusData.CapturingType.NoCapturing;
			// Two-button layout when the hints button is active, otherwise the sortie button alone
			// at full width; each collider takes its sprite's new width and keeps its own height.
			if (RefHintsAndTipsButtonObj.activeSelf)
			{
				RefNormalSortieButtonSprite.width = NormalSortieButtonWithHintsAndTipsWidth;
				RefNormalSortieButtonObj.transform.localPosition = NormalSortieButtonWithHintsAndTipsPosition;
				RefNormalSortieButtonCollider.size = new Vector2(NormalSortieButtonWithHintsAndTipsWidth, RefNormalSortieButtonCollider.size.y);
				RefHintsAndTipsButtonSprite.width = NormalSortieHintsAndTipsButtonWidth;
				RefHintsAndTipsButtonObj.transform.localPosition = NormalSortieHintsAndTipsButtonPosition;
				RefHintsAndTipsButtonCollider.size = new Vector2(NormalSortieHintsAndTipsButtonWidth, RefHintsAndTipsButtonCollider.size.y);
			}
			else
			{
				RefNormalSortieButtonSprite.width = NormalSortieButtonWithoutHintsAndTipsWidth;
				RefNormalSortieButtonObj.transform.localPosition = NormalSortieButtonWithoutHintsAndTipsPosition;
				RefNormalSortieButtonCollider.size = new Vector2(NormalSortieButtonWithoutHintsAndTipsWidth, RefNormalSortieButtonCollider.size.y);
			}
		}
		// Cleared after the layout is set; WaitMicEnableErrorCallback reads this flag one frame
		// after each mic toggle.
		IsMicEnableError = false;
		//ヘルパー編成デフォルト
		DRFormationDataListUIUtility.SetUpUnitSelectUI(
			DRFormationDataListUIUtility.ListTypeID.Unit, DRFormationDataListUIUtility.UITypeID.QuestHelperUnitSelect, DRFormationDataListUIUtility.SelectTypeID.QuestHelperUnit,
			string.Empty, string.Empty);
		// The two caution labels are exclusive: a unit-limit quest shows only the first one, and
		// the multiple-units label appears only when the quest is not unit-limited but is
		// multiple-units-limited, so with both flags true only the first label shows.
		RefSortieCautionLabel.gameObject.SetActive(DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData.IsUnitLimitQuest);
		RefSortieMultipleUnitsCautionLabel.gameObject.SetActive(!DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData.IsUnitLimitQuest && DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData.IsMultipleUnitsLimitQuest);
	}
	#endregion

	#region ::::: void OnDisable() :::::
	private void OnDisable()
	{
		// Turns back on the upside data updates that OnQuestSortieButtonClick switches off, so
		// that leaving this menu does not leave them suspended.
		DRSharedUIUtility.SetIsUpdateUpsideData(true);
	}
	#endregion

	#region ::::: void SetSortieButtonEnable(bool enable) :::::
	/// <summary>
	/// Only the colliders change, so the buttons keep their look while taps are blocked;
	/// SwitchSortieButton is the visual gray-out counterpart.
	/// </summary>
	public void SetSortieButtonEnable(bool enable)
	{
		RefNormalSortieButtonCollider.enabled = enable;
		RefNoVideoCapturingSortieButtonCollider.enabled = enable;
	}
	#endregion

	#region ::::: void OnQuestSortieButtonClick() :::::
	public void OnQuestSortieButtonClick()
	{
		// Both popup flags start false on every tap, so an answer given during an earlier tap is
		// not carried into this one.
		IsStoreReview = false;	
		IsEntryTimeAttackRanking = false;	
		// Until the tutorial is finished, every check and popup below is skipped and the flow goes
		// straight to PutQuestPrepare without a GetServerState call.
		if(DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
		{
			if(DRTemporaryGameData.SelectPartyUnitData.FocusPartyData != null)
			{
				//表示するレアリティの合計コストを算出する
				var TotalCostCount = 0;
				// Party cost counts each unit's TotalCost plus the Cost of every released support
				// slot that holds a unit, with SupportSlots indexed in step with PlayerUnitList.
				// For example, TotalCost 10 and 12 with one released support of cost 5 gives 27,
				// which exceeds a PartyCostMax of 25; a total of exactly 25 passes because the
				// test is strictly greater.
				for(int Index = 0; Index < DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.PlayerUnitList.Count; Index++)
				{
					TotalCostCount += DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.PlayerUnitList[Index].TotalCost;
					for(int SupportIndex = 0; SupportIndex < DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.SupportSlots[Index].Count; SupportIndex++)
					{
						TotalCostCount += DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.SupportSlots[Index][SupportIndex].IsReleased && (DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.SupportSlots[Index][SupportIndex].DBData.PlayerUnit != null)
							? DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.SupportSlots[Index][SupportIndex].DBData.PlayerUnit.Cost 
							: 0;
					}					
				}
				if(TotalCostCount > DRDataManager.Instance.UserManager.Player.PartyCostMax)
				{
					// Alert with a single close button and no close callback; the return below
					// leaves upside data updates as they were.
					DRCommonPopUpMessageBox.Settings settings = new DRCommonPopUpMessageBox.Settings();
					settings.Title = Localization.Get("Formation_Reinforced_ContainRare_PopUpTitle");
					settings.Message = Localization.Get("Quest_PartyCostOver_Message");
					settings.MessageSize = 23;
					settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
					settings.Button1Text = Localization.Get("Common_Close");
					settings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
					settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
					settings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
					settings.OnCloseDelegate = null;
					DRPopUpUtility.Add(settings);	
					return;
				}
			}
			if(DRTemporaryGameData.DRQuestSelectData.SelectQuestData.SortieConditionSet != null)
			{
				// The helper unit is appended to a copy of the party list, so the condition is
				// checked against the party plus the helper without changing the stored party.
				var partyUnitList = new List<DRDataPlayerUnitInstance>(DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.PlayerUnitList);	//編成とヘルパーを統合
				partyUnitList.Add(DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData);						//編成とヘルパーを統合
				if(!DRTemporaryGameData.DRQuestSelectData.SelectQuestData.SortieConditionSet.IsMetCondition(partyUnitList))
				{
					DRPopUpUtility.CreateAlertPopup(
						string.Empty, 
						Localization.Get("Quest_SortieCondition_Failed"), 
						Localization.Get("Common_Close"), 
						DRCommonPopUpFrameBase.EButtonStyle.Blue, 
						DRCommonPopUpUIBase.EPriorityLevel.Game);
					return;
				}
			}
			//used_unit.
			if (DRTemporaryGameData.DRQuestSelectData.SelectQuestData.QuestGroup.IsUnitLimitQuest)
			{
				// Any party unit already recorded as used in this quest group blocks the sortie;
				// the helper is not part of this check.
				foreach (DRDataPlayerUnitInstance unit in DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.PlayerUnitList)
				{
					if (DRTemporaryGameData.User.UsedUnits.IsUsed(DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData.ID, unit))
					{
						var popup = DRPopUpUtility.CreateAlertPopupNotAdd(
							string.Empty,
							Localization.Get("Quest_UsedLimit"),
							Localization.Get("Common_Close"),
							DRCommonPopUpFrameBase.EButtonStyle.Blue,
							DRCommonPopUpUIBase.EPriorityLevel.Game);
						popup.MessageSize = 24;
						popup.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
						DRPopUpUtility.Add(popup);
						return;
					}
				}
				// Pairwise comparison of base unit IDs: for IDs [3, 7, 3], the pair at indices 0
				// and 2 matches and the popup is shown. The outer loop stops at Count-1, so an
				// empty or single-unit list runs no comparisons.
				for (int index = 0; index < DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.PlayerUnitList.Count - 1; index++)
				{
					DRDataPlayerUnitInstance unit = DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.PlayerUnitList[index];
					for (int compareIndex = index + 1; compareIndex < DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.PlayerUnitList.Count; compareIndex++)
					{
						DRDataPlayerUnitInstance compared = DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.PlayerUnitList[compareIndex];
						if (unit.UnitBase.ID == compared.UnitBase.ID)
						{
							var popup = DRPopUpUtility.CreateAlertPopupNotAdd(
								string.Empty,
								Localization.Get("Quest_MultipleUnit"),
								Localization.Get("Common_Close"),
								DRCommonPopUpFrameBase.EButtonStyle.Blue,
								DRCommonPopUpUIBase.EPriorityLevel.Game);
							popup.MessageSize = 25;
							popup.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
							DRPopUpUtility.Add(popup);
							return;
						}
					}
				}
			}
			// The same duplicate check applies to multiple-units-limited quests; a quest with both
			// flags and a duplicate has already returned from the first check.
			if (DRTemporaryGameData.DRQuestSelectData.SelectQuestData.QuestGroup.IsMultipleUnitsLimitQuest)
			{
				for (int index = 0; index < DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.PlayerUnitList.Count - 1; index++)
				{
					DRDataPlayerUnitInstance unit = DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.PlayerUnitList[index];
					for (int compareIndex = index + 1; compareIndex < DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.PlayerUnitList.Count; compareIndex++)
					{
						DRDataPlayerUnitInstance compared = DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.PlayerUnitList[compareIndex];
						if (unit.UnitBase.ID == compared.UnitBase.ID)
						{
							var popup = DRPopUpUtility.CreateAlertPopupNotAdd(
								string.Empty,
								Localization.Get("Quest_MultipleUnit"),
								Localization.Get("Common_Close"),
								DRCommonPopUpFrameBase.EButtonStyle.Blue,
								DRCommonPopUpUIBase.EPriorityLevel.Game);
							popup.MessageSize = 25;
							popup.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
							DRPopUpUtility.Add(popup);
							return;
						}
					}
				}
			}
			// A time-attack quest whose group has a ranking quest ID that is not yet entered asks
			// for confirmation first. The flow then continues only through the popup's close
			// handler, and upside data updates are suspended before the return.
			if (DRTemporaryGameData.DRQuestSelectData.SelectQuestData.TimeAttack)
			{
				if (DRTemporaryGameData.DRQuestSelectData.SelectQuestData.QuestGroup.EntriedRankingQuestID != null
					&& !DRTemporaryGameData.DRQuestSelectData.SelectQuestData.IsEntriedRanking)
				{
					var settings = DRPopUpUtility
					.CreateYesNoPopupNotAdd(
						Localization.Get("Quest_Sortie_TimeAttack_Title"),
						Localization.Get("Quest_Sortie_TimeAttack_Description"),
						OnEntryTimeAttackRankingCheckPopUpClick,
						OnEntryTimeAttackRankingCheckPopUpClose,
						DRCommonPopUpUIBase.EBackKeyButtonType.Button2);
					settings.TitleSize = 26;
					settings.MessageSize = 21;
					settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
					DRPopUpUtility.Add(settings);
					DRSharedUIUtility.SetIsUpdateUpsideData(false);
					return;
				}
			}
			CheckSortieReview();			
		}
		else
		{
			OnSuccessGetServerState();
		}
		// Reached after CheckSortieReview or the tutorial path; the validation returns above skip
		// it, so a rejected tap leaves upside data updates unchanged.
		DRSharedUIUtility.SetIsUpdateUpsideData(false);
	}
	#endregion

	#region ::::: void OnActivateRecButtonClick() :::::
	//録画ボタンが押された時の動作
	public void OnActivateRecButtonClick()
	{
		// Flips and saves the recording choice; turning recording off also forces the microphone
		// off inside SwitchRecButton.
		IsRecButtonEnable = !IsRecButtonEnable;
		SwitchRecButton(IsRecButtonEnable);
	}
	#endregion

	#region ::::: void OnActivateUseMicButtonClick() :::::
	//マイク使用ボタンが押された時の動作	
	public void OnActivateUseMicButtonClick()
	{
		//エラー解除
		IsMicEnableError = false;
		//使用可能状態を切り替え
		bool isChecked = !IsUseMicButtonEnable;
		// The new mic state is committed one frame later by WaitMicEnableErrorCallback, after
		// MicEnableErrorCallback may have set IsMicEnableError.
		SwitchUseMicButton(isChecked);
	}
	#endregion

	#region ::::: void OnHintsAndTipsButtonClick() :::::
	public void OnHintsAndTipsButtonClick()
	{
		// SettingOrca is checked again, this time without a button object, and the page for the
		// stored hash opens only when the check returns true.
		if (!DRCommonUIUtility.SettingOrca(
			HintsAndTipsPageHash, 
			DRDataManager.Instance.UserManager.Player,
			null))
		{
			return;
		}
		Orca.ShowRecommendPage(HintsAndTipsPageHash, 0, string.Empty);
	}
	#endregion
	
	#region ::::: void SwitchSortieButton(bool isEnable) :::::
	public void SwitchSortieButton(bool isEnable)
	{
		// Both sortie buttons are grayed out or restored together, whichever one is active; the
		// first two arguments are always each other's inverse.
		DRCommonUIUtility.ChangeButtonGrayOut(!isEnable, isEnable, RefNormalSortieButtonObj);
		DRCommonUIUtility.ChangeButtonGrayOut(!isEnable, isEnable, RefNoVideoCapturingSortieButtonObj);
	}
	#endregion

	#region ::::: private void OnSuccessGetServerState() :::::
	private void OnSuccessGetServerState()
	{
		// Saves the current stamina as the old value before the prepare request; OnSuccess later
		// starts the consumption of the quest's required stamina.
		DRSharedUIUtility.SetOldUserStamina(DRSharedUIUtility.GetNowUserStamina());
		//スタミナ取得完了後の処理(解放イベントチェック,録画設定決定)
		var netWorkCtrl = DRCommunicationManager.StartCommunication(ECommunicationType.PutQuestPrepare, false, false) as DRPutQuestPrepareNetworkCtrl;
		var CommunicatedDelegate = new DRNetworkEventQuestResume
		{
			OnSuccess = OnSuccess
		};
		// The request carries the helper's player, player unit and base unit IDs together with the
		// quest ID and the focused party ID; heroListBackgroundNum is sent as 0 and the boolean
		// argument as false.
		long playerID = DRTemporaryGameData.DRHelperSelectData.SelectPlayerData.ID;
		long playerUnitID = DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.ID;
		long unitID = DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.UnitBase.ID;
		long questID = DRTemporaryGameData.DRQuestSelectData.SelectQuestData.ID;
		long partyID = DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.ID;
		long heroListBackgroundNum = 0;
		netWorkCtrl.Init(
			CommunicatedDelegate, playerID, playerUnitID, unitID, questID, partyID, false, heroListBackgroundNum);
	}
	#endregion
	
	#region ::::: private void OnSuccess() :::::
	private void OnSuccess()
	{
		// Runs after PutQuestPrepare succeeds. Scroll positions and the party selection are reset
		// here, after OnSuccessGetServerState has already read the focused party ID.
		DRFadeUtility.SetEnableFadeCollision(true);
		DRTemporaryGameData.PreviousScrollData.ResetPreviousScrollData(DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);
		DRTemporaryGameData.PreviousScrollData.ResetPreviousScrollData(DRTemporaryGameData.PreviousScrollData.ScrollType.QuestSelect);
		DRTemporaryGameData.PreviousScrollData.ResetPreviousScrollData(DRTemporaryGameData.PreviousScrollData.ScrollType.Mission);
		DRTemporaryGameData.SelectPartyUnitData.ResetPartyUnitData();
		//録画停止
		DRTemporaryGameData.BattleStatusData.VideoCapturingType = 
			DRTemporaryGameData.DRQuestSelectData.SelectQuestData.QuestGroup.IsImpossibleRec 
			? DRTemporaryGameData.BattleStatusData.CapturingType.NoCapturing
			: SelectVideoCapturingType;	
		// Upside data updates resume before the scene change, ending the suspension made when
		// sortie was tapped.
		DRSharedUIUtility.SetIsUpdateUpsideData(true);
		// Gate quests skip both the local notification registration and the stamina consumption.
		if(DRTemporaryGameData.DRQuestSelectData.SelectQuestData.QuestGroup.Type != DRData.EQuestType.Gate)
		{
			DRCommonUIUtility.RegisterLocalNotification();
			//スタミナ差し引き
			StaminaConsumption();
		}
		//シーン移動
		StartCoroutine(ChangeBattleScene());
		// StartCoroutine runs ChangeBattleScene up to its first yield before this line, so the
		// store page opens with the transition already under way.
		if (IsStoreReview)
		{
			DRCommonUIUtility.OpenStoreReviewPage();
		}
	}
	#endregion

	#region ::::: private void StaminaConsumption() :::::
	private void StaminaConsumption()
	{
		// StaminaRequiredWithEvent is the amount passed on; only non-Gate quests reach this
		// method.
		var staminaRequired = DRTemporaryGameData.DRQuestSelectData.SelectQuestData.StaminaRequiredWithEvent;
		DRSharedUIUtility.StartConsumptionStamina(staminaRequired);
	}
	#endregion

	#region ::::: private IEnumerator ChangeBattleScene() :::::
	/// <summary>
	/// Each wait polls once per frame: first until the stamina consumption direction ends, then
	/// until every sliding UI element reports that its move has finished, then until the talk ends.
	/// The back-button input and the application-return data check are turned off before any of
	/// these waits.
	/// </summary>
	private IEnumerator ChangeBattleScene()
	{
		RefAndroidBackButtonInput.enabled = false;
		DRSystemUIUtility.IgnoreApplicationReturnDataChangeCheck(true);
		while (DRSharedUIUtility.GetNowConsumptionStaminaDirection())
		{
			yield return new WaitForEndOfFrame();
		}
		SlideFadeUIData.FinishScene();
		//移動終了まで待つ
		while (SlideFadeUIData.MoveFinishedUICount < SlideFadeUIData.GetMoveUIListNum())
		{
			yield return new WaitForEndOfFrame();
		}

		//会話の作成
		StartTalk();
		//会話の終了待ち.
		while (!refTalkController.IsEndTalk)
		{
			yield return new WaitForEndOfFrame();
		}

		//会話の終了処理
		EndTalk();

		DRSceneTransCtrl.Inst.PushScene(
			"BattleScene", 
			DRFadeManager.FadeType.CircleFade,
			true,
			false);
	}
	#endregion


	#region ::::: private void StartTalk() :::::
	/// <summary>
	/// CreateTalkSystem runs first, and SetColliderCut then decides from CanStart whether inputs
	/// are blocked.
	/// </summary>
	private void StartTalk()
	{
		//会話の作成.
		refTalkController.CreateTalkSystem();
		//押せないオブジェクトを作成し、Fadeと右上、下のボタンを押せないようにする。
		SetColliderCut();
		// スクロールメッセージのクリア.
		DRBottomScrollMessageUI.Inst.ClearScrollMessage();
	}
	#endregion

	#region ::::: private void EndTalk() :::::
	private void EndTalk()
	{
		// Mirrors SetColliderCut: inputs were blocked only when CanStart was true, so only then is
		// the talk ended and input restored.
		if(!refTalkController.CanStart)
			return;

		//トークのクリーンナップ.
		refTalkController.End();
		//押せないようにしてたのを戻す
		DRSharedUIUtility.SetIsEnableUpsideTapRange(true);
		DRSharedUIUtility.SetSharedBottomButtonEnable(true);
	}
	#endregion

	#region ::::: private void SetColliderCut() :::::
	/// <summary>
	/// With a talk, fade collision and the shared top and bottom inputs are disabled, and EndTalk
	/// restores only the latter two; without a talk, fade collision stays enabled as OnSuccess set
	/// it.
	/// </summary>
	private void SetColliderCut()
	{
		//会話イベントがあるなら
		if(refTalkController.CanStart)
		{
			//フェードの制御.
			DRFadeUtility.SetEnableFadeCollision(false);
			DRSharedUIUtility.SetIsEnableUpsideTapRange(false);
			DRSharedUIUtility.SetSharedBottomButtonEnable(false);
		}
		else
		{
			//フェードのカット.
			DRFadeUtility.SetEnableFadeCollision(true);
		}
	}
	#endregion

	#region ::::: private void OnEntryTimeAttackRankingCheckPopUpClick(DRCommonPopUpFrameBase popup, DRCommonPopUpUIBase.EButtonType buttonType) :::::
	private void OnEntryTimeAttackRankingCheckPopUpClick(DRCommonPopUpFrameBase popup, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		// Only Button1, the yes answer, sets the flag; any other button just closes, and the back
		// key is configured as Button2.
		if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
		{
			IsEntryTimeAttackRanking = true;
		}
		popup.Close();
	}
	#endregion

	#region ::::: private void OnEntryTimeAttackRankingCheckPopUpClose() :::::
	private void OnEntryTimeAttackRankingCheckPopUpClose()
	{
		// Declining or backing out ends the sortie here without sending any request.
		if (!IsEntryTimeAttackRanking)
		{
			return;
		}
		CheckSortieReview();
	}
	#endregion

	#region ::::: private void CheckSortieReview() :::::
	private void CheckSortieReview()
	{
		// The review prompt appears only when no review has been recorded and the quest asks for
		// it before battle; otherwise the flow goes straight to the server state request.
		if (!DRCommonUIUtility.IsAlreadyStoreReview()
			&& DRTemporaryGameData.DRQuestSelectData.SelectQuestData.ReviewType == DRData.EReviewType.BeforeBattle)
		{
			var settings = DRPopUpUtility
					.CreateYesNoPopupNotAdd(
					string.Empty,
					Localization.Get("Quest_ReviewIncentive_Message"),
					OnStoreReviewCheckPopUpClick,
					OnStoreReviewCheckPopUpClose,
					DRCommonPopUpUIBase.EBackKeyButtonType.Button2);
			settings.MessageSize = 23;
			settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
			DRPopUpUtility.Add(settings);
		}
		else
		{
			StartBeforeBattleCommunication();
		}
	}
	#endregion

	#region ::::: private void OnStoreReviewCheckPopUpClick(DRCommonPopUpFrameBase popup, DRCommonPopUpUIBase.EButtonType buttonType) :::::
	private void OnStoreReviewCheckPopUpClick(DRCommonPopUpFrameBase popup, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		// Button1 is the accept answer; the close handler reads IsStoreReview afterwards.
		if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
		{
			IsStoreReview = true;
		}
		popup.Close();
	}
	#endregion

	#region ::::: private void OnStoreReviewCheckPopUpClose() :::::
	/// <summary>
	/// A declined review skips recording the review version and proceeds straight to battle.
	/// </summary>
	private void OnStoreReviewCheckPopUpClose()
	{
		if (!IsStoreReview)
		{
			StartBeforeBattleCommunication();
			return;
		}
		// When accepted, the review version is sent first, and the battle flow resumes from that
		// request's success callback.
		var netWorkCtrl = 
			DRCommunicationManager.StartCommunication(ECommunicationType.PutUserReviewVersion, false, true) as DRPutUserReviewVersionNetworkCtrl;
		var network = new DRNetworkEventFailed
		{
			OnSuccess = StartBeforeBattleCommunication
		};
		netWorkCtrl.Init(network);
	}
	#endregion

	#region ::::: private void StartBeforeBattleCommunication() :::::
	private void StartBeforeBattleCommunication()
	{
		// OnFailed is null, so only a successful response continues to OnSuccessGetServerState.
		var network = new DRNetworkEventFailed
		{
			OnSuccess = OnSuccessGetServerState,
			OnFailed = null
		};
		var netWorkCtrl = 
			DRCommunicationManager.StartCommunication(ECommunicationType.GetServerState, false, true) as DRGetServerStateNetworkCtrl;
		netWorkCtrl.Init(network);
	}
	#endregion

	#region ::::: void SwitchRecButton(bool isEnable) :::::
	/// <summary>
	/// Turning recording on selects plain VideoCapturing and re-enables the mic button with its off
	/// sprite. Turning it off selects NoCapturing, disables the mic button and saves the mic as
	/// off, so the next scene start reads both as off.
	/// </summary>
	private void SwitchRecButton(bool isEnable)
	{
		if (isEnable)
		{			
			RefRecButtonSprite.spriteName = "Quest_Lobi_Rec01";			
			RefUseMicButtonSprite.spriteName = "Quest_Lobi_Voice02";
			RefUseMicButtonCollider.enabled = true;
			SelectVideoCapturingType = DRTemporaryGameData.BattleStatusData.CapturingType.VideoCapturing;
		}
		else
		{
			RefRecButtonSprite.spriteName = "Quest_Lobi_Rec02";			
			RefUseMicButtonSprite.spriteName = "Quest_Lobi_Voice03";
			RefUseMicButtonCollider.enabled = false;
			SelectVideoCapturingType = DRTemporaryGameData.BattleStatusData.CapturingType.NoCapturing;
			IsUseMicButtonEnable = false;
			DRPlayerPrefs.SetString(DRCommonUIUtility.LobiSortieMicEnableSaveKey, bool.FalseString);
		}
		DRPlayerPrefs.SetString(DRCommonUIUtility.LobiSortieRecEnableSaveKey, isEnable.ToString());
	}
	#endregion

	#region ::::: void SwitchUseMicButton(bool isEnable) :::::
	private void SwitchUseMicButton(bool isEnable)
	{	//マイク使用可能状態を切り替える。
		// The coroutine waits one frame before committing, so this method returns before the mic
		// state changes.
		StartCoroutine(WaitMicEnableErrorCallback(isEnable));
	}
	#endregion

	#region ::::: void MicEnableErrorCallback(string message) :::::
	/// <summary>
	/// Falls back to the recording-only capture type and redraws the mic sprite from the current
	/// flags without changing IsUseMicButtonEnable; the pending coroutine then sees
	/// IsMicEnableError and turns the mic off.
	/// </summary>
	private void MicEnableErrorCallback(string message)
	{	//エラー発生時
		IsMicEnableError = true;
		SelectVideoCapturingType = IsRecButtonEnable 
			? DRTemporaryGameData.BattleStatusData.CapturingType.VideoCapturing
			: DRTemporaryGameData.BattleStatusData.CapturingType.NoCapturing;
		if (IsRecButtonEnable)
		{			
			RefUseMicButtonSprite.spriteName = IsUseMicButtonEnable ? "Quest_Lobi_Voice01" : "Quest_Lobi_Voice02";			
		}
		else
		{			
			RefUseMicButtonSprite.spriteName = "Quest_Lobi_Voice03";
		}
	}
	#endregion

	#region ::::: IEnumerator WaitMicEnableErrorCallback(bool isChecked) :::::
	/// <summary>
	/// Example: with recording on and the mic toggled on, no error gives VideoCapturingUseMic,
	/// saves "True" and shows the Voice01 sprite; the same toggle with an error gives
	/// VideoCapturing, saves "False" and shows the Voice02 sprite.
	/// </summary>
	private IEnumerator WaitMicEnableErrorCallback(bool isChecked)
	{
		yield return new WaitForEndOfFrame();
		if (!IsMicEnableError)
		{	//正常設定されていればマイク使用設定		
			if (isChecked)
			{
				SelectVideoCapturingType = DRTemporaryGameData.BattleStatusData.CapturingType.VideoCapturingUseMic;
			}
			else
			{
				SelectVideoCapturingType = IsRecButtonEnable
				? DRTemporaryGameData.BattleStatusData.CapturingType.VideoCapturing
				: DRTemporaryGameData.BattleStatusData.CapturingType.NoCapturing;
			}
			IsUseMicButtonEnable = isChecked;
		}
		else
		{	//エラーがあった場合の処理(chcekboxは走らんはず)
			IsUseMicButtonEnable = false;
			SelectVideoCapturingType = IsRecButtonEnable
			? DRTemporaryGameData.BattleStatusData.CapturingType.VideoCapturing
			: DRTemporaryGameData.BattleStatusData.CapturingType.NoCapturing;
		}
		// The resolved flag is what gets saved, so a mic error is persisted as off.
		DRPlayerPrefs.SetString(DRCommonUIUtility.LobiSortieMicEnableSaveKey, IsUseMicButtonEnable.ToString());
		//スプライト切り替え
		if (IsRecButtonEnable)
		{			
			RefUseMicButtonSprite.spriteName = IsUseMicButtonEnable ? "Quest_Lobi_Voice01" : "Quest_Lobi_Voice02";			
		}
		else
		{			
			RefUseMicButtonSprite.spriteName = "Quest_Lobi_Voice03";
		}
	}
	#endregion
}
