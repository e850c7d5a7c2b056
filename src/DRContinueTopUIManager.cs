/*
 * Shows the continue prompt after a defeat and turns its buttons into continue requests. On enable
 * it builds the description text, chooses the hints button state and sizes the background to
 * match. Each continue button first checks IsMoving on DRContinueUIManager, then either sends a
 * quest-continue request through CallQuestContinueCommunication or opens a popup offering the
 * magic stone shop. The success handlers of that request record the revenge type on the same
 * manager. The popup's click handler stores the chosen button in a field that its close handler
 * reads afterwards, so the click must be handled before the popup closes.
 */
using UnityEngine;

public class DRContinueTopUIManager : MonoBehaviour
{
	public DRContinueUIManager RefContinueUIManager = null;
	public UILabel RefContinueDescriptionLabel = null;
	public GameObject RefHintsAndTipsButtonObj = null;
	public UISprite RefBackgroundSprite = null;
	public Transform RefButtonsTransform = null;

	public enum GoToMagicStoneCheckPopUpButtonTypeID
	{
		Yes,
		No,
	}
	/// <summary>
	/// Written by the shop popup's click handler and read by its close handler; it starts as Yes
	/// and keeps its last value between popups.
	/// </summary>
	GoToMagicStoneCheckPopUpButtonTypeID GoToMagicStoneCheckPopUpButtonType = GoToMagicStoneCheckPopUpButtonTypeID.Yes;

	/// <summary>
	/// Background sprite heights; the panel is 50 taller when the hints and tips button is shown.
	/// </summary>
	const int WithoutHintsAndTipsHeight = 745;
	const int WithHintsAndTipsHeight = 795;

	/// <summary>
	/// Local positions of the button group; with the hints button shown the buttons sit 80 lower
	/// (-350 instead of -270).
	/// </summary>
	readonly Vector3 WithoutHintsAndTipsPosition = new Vector3(0.0f, -270.0f, 0);
	readonly Vector3 WithHintsAndTipsPosition = new Vector3(0.0f, -350.0f, 0);

	#region MonoBehaviour
	/// <summary>
	/// Runs on every activation, so the text and layout reflect the player level, continue count
	/// and stone count at that moment.
	/// </summary>
	void OnEnable()
	{
		// ContinueTextSetting
		// continue count
		int freeContinueCount = DRData.DRDataManager.Instance.ParameterManager.BattleParameters.FreeContinueCountMax - DRPlayerManager.Inst.GetContinueCount;

		// gate quest data
		DRData.DRDataQuest questData = DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest;
		
		string continueText = string.Empty;

		// A free continue is offered only when all three hold: player level at or below
		// FreeContinueRankMax, at least one free continue left, and the tutorial finished.
		// OnContinueButtonClick repeats this test, so the text and the action agree only if both
		// are changed together.
		if (DRData.DRDataManager.Instance.ParameterManager.BattleParameters.FreeContinueRankMax >= DRData.DRDataManager.Instance.UserManager.Player.Level
			&& freeContinueCount > 0
			&& DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
		{
			// Text02 takes the rank limit and the remaining free continues as format arguments,
			// e.g. limit 3 and 2 left.
			continueText = Localization.Format("Battle_Continue_Text02", 
				DRData.DRDataManager.Instance.ParameterManager.BattleParameters.FreeContinueRankMax.ToString(), 
				freeContinueCount.ToString());
		}
		else
		{
			// Text01 takes the current magic stone count as its only argument.
			continueText = Localization.Format("Battle_Continue_Text01", 
				DRData.DRDataManager.Instance.EconomyManager.MagicStones.ToString());
		}

		// The stamina note is appended to whichever text was chosen, and only for a first quest
		// that used some stamina in this battle.
		if (questData.IsFirstQuest && (0 < questData.StaminaUsedInBattle))
		{
			continueText += string.Format(Localization.Get("FirstQuest_StaminaRecover_Retire"), 
				questData.StaminaUsedInBattle);
		}

		RefContinueDescriptionLabel.text = continueText;

		// Hints & tips button setting
		DRCommonUIUtility.SettingOrca(DRBattleUtility.Inst.HintsAndTipsPageHash, DRData.DRDataManager.Instance.UserManager.Player, RefHintsAndTipsButtonObj);

		// Background height and buttons' position setting
		if (RefHintsAndTipsButtonObj.activeSelf)
		{
			// Layout follows the activeSelf state that SettingOrca set just above, so that call
			// must come first.
			RefBackgroundSprite.height = WithHintsAndTipsHeight;
			RefButtonsTransform.localPosition = WithHintsAndTipsPosition;
		}
		else
		{
			RefBackgroundSprite.height = WithoutHintsAndTipsHeight;
			RefButtonsTransform.localPosition = WithoutHintsAndTipsPosition;
		}
	}
	#endregion MonoBehaviour

	#region GameButtonEvent
	/// <summary>
	/// Reacts to the continue button being tapped. Continues the quest 
	/// with a free continue or by using a single magic stone. Asks whether
	/// to open the magic stone shop if there are not enough magic stones.
	/// </summary>
	public void OnContinueButtonClick()
	{
		// Taps are ignored while the manager is sliding panels, so no request starts in the middle
		// of a transition.
		if (RefContinueUIManager.IsMoving)
		{
			return;
		}

		// Remaining free continues; e.g. a maximum of 3 with 3 used gives 0. That fails the free
		// test, so the tap falls through to paying one stone, or to the shop popup when no stones
		// remain.
		int freeContinueCount = DRData.DRDataManager.Instance.ParameterManager.BattleParameters.FreeContinueCountMax - DRPlayerManager.Inst.GetContinueCount;

		// check free continue
		if (DRData.DRDataManager.Instance.ParameterManager.BattleParameters.FreeContinueRankMax >= DRData.DRDataManager.Instance.UserManager.Player.Level
			&& freeContinueCount > 0
			&& DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
		{
			// call API
			CallQuestContinueCommunication(false, 0);
		}
		// check magic stones
		else if (DRData.DRDataManager.Instance.EconomyManager.MagicStones >= 1)
		{
			// call API
			CallQuestContinueCommunication(false, 1);
		}
		else
		{
			// goto magic stone popup
			CreateGoToMagicStoneShopCheckPopUp();
		}
	}

	/// <summary>
	/// Reacts to the special continue button being tapped. Continues 
	/// the quest by using the magic stone amount associated with the 
	/// button. Asks whether to open the magic stone shop if there are
	/// not enough magic stones.
	/// </summary>
	public void OnSpecialContinueButtonClick()
	{
		if (RefContinueUIManager.IsMoving)
		{
			return;
		}

		// The cost is CostSpecialContinue unless the quest marks special continue as impossible,
		// in which case it is 1. E.g. a cost of 5 with 4 stones opens the shop popup instead of
		// sending a request.
		int useStone = !DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest.IsSpecialContinueImpossible ? DRData.DRDataManager.Instance.EconomyManager.CostSpecialContinue : 1;

		// check magic stones
		if (DRData.DRDataManager.Instance.EconomyManager.MagicStones >= useStone)
		{
			// call api
			CallQuestContinueCommunication(true, useStone);
		}
		else
		{
			// goto magic stone popup
			CreateGoToMagicStoneShopCheckPopUp();
		}
	}

	/// <summary>
	/// Reacts to the "no" button being tapped. Brings up 
	/// a prompt to quit.
	/// </summary>
	public void OnContinueNoButtonClick()
	{
		// Forwards to the manager, which slides from the top panel to the give-up panel and
		// ignores the call while it is moving.
		RefContinueUIManager.OnGiveUpButtonClick();
		return;
	}

	/// <summary>
	/// Reacts to the hints and tips button being tapped.
	/// </summary>
	public void OnHintsAndTipsButtonClick()
	{
		// SettingOrca is given no button object here and is used only for its result; when it
		// returns false the page is not opened.
		if (!DRCommonUIUtility.SettingOrca(DRBattleUtility.Inst.HintsAndTipsPageHash, DRData.DRDataManager.Instance.UserManager.Player, null))
		{
			return;
		}

		Orca.ShowRecommendPage(DRBattleUtility.Inst.HintsAndTipsPageHash, 0, string.Empty);
	}
	#endregion

	#region DataLogic
	/// <summary>
	/// Sends the continue request with the stone amount, where 0 means a free continue. The success
	/// callback chosen by isSpecialContinue decides what the manager records.
	/// </summary>
	void CallQuestContinueCommunication(bool isSpecialContinue, int useMagicStoneValue)
	{
		DRPutQuestContinueNetworkCtrl networkCtrl = (DRPutQuestContinueNetworkCtrl)DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutQuestContinue, false, false);
		
		DRNetworkEventDefault putQuestContinueNetworkEvent = new DRNetworkEventDefault();
		if (isSpecialContinue == true)
		{
			putQuestContinueNetworkEvent.OnSuccess = this.OnSuccessPutQuestContinueSpecial;
		}
		else
		{
			putQuestContinueNetworkEvent.OnSuccess = this.OnSuccessPutQuestContinue;
		}

		// When there is no current quest, the request is sent for quest ID 1.
		if (DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest == null)
		{
			networkCtrl.Init(1, useMagicStoneValue, putQuestContinueNetworkEvent);
		}
		else
		{
			networkCtrl.Init(DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest.ID, useMagicStoneValue, putQuestContinueNetworkEvent);
		}
	}

	/// <summary>
	/// Free and one-stone continues both increment the count, so a paid normal continue also
	/// reduces the free continues left.
	/// </summary>
	void OnSuccessPutQuestContinue()
	{
		// program
		DRPlayerManager.Inst.GetContinueCount++;

		// UI
		RefContinueUIManager.SetContinueRevengeType(DRConstant.ERevengeType.Revenge);
	}

	/// <summary>
	/// A special continue records RevengeSp and leaves the continue count unchanged.
	/// </summary>
	void OnSuccessPutQuestContinueSpecial()
	{
		// UI
		RefContinueUIManager.SetContinueRevengeType(DRConstant.ERevengeType.RevengeSp);
	}
	#endregion DataLogic

	#region OtherLogic
	/// <summary>
	/// Builds a message box whose buttons depend on DisablePayment. With payment allowed it shows
	/// Yes and No, asking whether to open the shop. Without it, it shows a single Close button with
	/// a notice.
	/// </summary>
	void CreateGoToMagicStoneShopCheckPopUp()
	{
		DRCommonPopUpMessageBox.Settings MagicStoneShopCheckPopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		DRCommonPopUpFrameBase.OnClickDelegateType onClickDelegate = delegate (DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
		{
			switch (buttonType)
			{
				case DRCommonPopUpUIBase.EButtonType.Button1:
					// When payment is disabled Button1 is the Close button, so it maps to No and
					// closing never opens the shop.
					if (DRData.DRDataManager.Instance.ParameterManager.UserParameters.DisablePayment)
					{
						GoToMagicStoneCheckPopUpButtonType = GoToMagicStoneCheckPopUpButtonTypeID.No;
					}
					else
					{
						GoToMagicStoneCheckPopUpButtonType = GoToMagicStoneCheckPopUpButtonTypeID.Yes;
					}
					// Closing runs onCloseDelegate, which acts on the value stored just above.
					DRPopUpUtility.Close(MagicStoneShopCheckPopupSettings);
					break;
				case DRCommonPopUpUIBase.EButtonType.Button2:
					GoToMagicStoneCheckPopUpButtonType = GoToMagicStoneCheckPopUpButtonTypeID.No;
					DRPopUpUtility.Close(MagicStoneShopCheckPopupSettings);
					break;
			}
		};
		DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate = delegate ()
		{
			switch (GoToMagicStoneCheckPopUpButtonType)
			{
				case GoToMagicStoneCheckPopUpButtonTypeID.Yes:
					// Only Yes reaches the shop. The manager slides from the top panel to the shop
					// panel, and ignores the call while it is moving.
					RefContinueUIManager.OnGoToMagicStoneShopButtonClick();
					break;
				case GoToMagicStoneCheckPopUpButtonTypeID.No:
					break;
			}
		};
		MagicStoneShopCheckPopupSettings.Location = new Vector2(0f, 0f);

		if (!DRData.DRDataManager.Instance.ParameterManager.UserParameters.DisablePayment)
		{
			MagicStoneShopCheckPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
			MagicStoneShopCheckPopupSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
			MagicStoneShopCheckPopupSettings.Button1Text = Localization.Get("Common_Yes");
			MagicStoneShopCheckPopupSettings.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
			MagicStoneShopCheckPopupSettings.Button2Text = Localization.Get("Common_No");
			// The back key acts as the No button.
			MagicStoneShopCheckPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
			MagicStoneShopCheckPopupSettings.Message = Localization.Get("Battle_Continue_GoToMagicStoneCheck");
		}
		else
		{
			MagicStoneShopCheckPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
			MagicStoneShopCheckPopupSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
			MagicStoneShopCheckPopupSettings.Button1Text = Localization.Get("Common_Close");
			// The back key acts as the single Close button.
			MagicStoneShopCheckPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
			MagicStoneShopCheckPopupSettings.Message = Localization.Get("Battle_Continue_GoToMagicStoneNotify");
		}

		MagicStoneShopCheckPopupSettings.OnClickDelegate = onClickDelegate;
		MagicStoneShopCheckPopupSettings.OnCloseDelegate = onCloseDelegate;
		DRPopUpUtility.Add(MagicStoneShopCheckPopupSettings);
	}
	#endregion OtherLogic
}
