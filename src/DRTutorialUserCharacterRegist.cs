/*
 * Starter-party selection screen: party cards sit in a horizontal scroll view, and the scroll
 * offset decides which card has focus. Each frame, Update maps the scroll view's x position to a
 * focus index and refreshes the page dots and arrows. When that index changes, it takes the
 * focused card's unit data. Arrow clicks nudge the scroll view and recenter it, and the select
 * button opens the registration popup for the focused party. Finishing or going back advances the
 * tutorial, then waits for tutorial mode to end before changing scene.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DRData;

/// <summary>
/// ユーザーのキャラクター登録画面
/// </summary>
public class DRTutorialUserCharacterRegist : MonoBehaviour
{
	public UICenterOnChild RefCenterOfChil;
	public List<DRUserCharacterSelectUnitData> RefStarterUnits;
	public DRTutorialCharacterRegistDotSelector RefDotSelector;
	public UIScrollView RefScrollView;
	public UIButton RefFinishButton;
	public DRSceneChange RefSceneChange;
	public GameObject RefRegistrationPopUpObj;
	public GameObject RefLeftArrow;
	public GameObject RefRightArrow;
	private Transform PartyListObjTransform = null;
	/// <summary>
	/// Index of the focused card, derived from the scroll offset in RefleshPageUI; it stays -1
	/// until an offset falls inside one of the bands.
	/// </summary>
	protected int NowFocusPartyListID = -1;
	/// <summary>
	/// Index for which unit data was last fetched, so UpdatePartyData reads components only when
	/// the focus moves.
	/// </summary>
	protected int LastFocusPartyListID = -1;
	private DRUserCharacterSelectUnitData NowSelectUserCharacterUnitData = null;

	// Update is called once per frame
	void Update()
	{
		RefleshPageUI();
		UpdatePartyData();
	}

	//-----------------------------------------------------------
	void OnStartScene()
	{
		for (int i = 0; i < RefStarterUnits.Count; ++i)
		{		
			// Card i is initialized with type i + 1, so the first card gets enum value 1 and the
			// order of RefStarterUnits fixes which party each card shows.
			RefStarterUnits[i].InitializeUnitData((DRData.EInitialUnitsType)(i + 1));
		}
	}

	//-----------------------------------------------------------
	public void FinishCharacterSelect()
	{
		// 通信に成功したらチュートリアル進行
		// DRコード分析表「JKH1_02_040_T1001」対応追加
		DRTutorialUtility.NextTutorial();

		// 次ボタンの通常表示する
		StartCoroutine(WaitTutorialEnd(RefFinishButton));
	}

	//-----------------------------------------------------------
	public void OnLeftButtonClick()
	{
		if (NowFocusPartyListID > 0)
		{
			// Positive x momentum here and negative momentum in OnRightButtonClick pick the
			// direction before Recenter snaps the view onto a card.
			RefScrollView.currentMomentum = new Vector3(0.2f, 0.0f, 0.0f);
			RefCenterOfChil.Recenter();
			// NowFocusPartyListID still holds the index from before this move, because it is only
			// recomputed in the next Update.
			SetArrowButtonMove();
		}
	}

	//-----------------------------------------------------------
	public void OnRightButtonClick()
	{
		if (NowFocusPartyListID < RefStarterUnits.Count - 1)
		{
			RefScrollView.currentMomentum = new Vector3(-0.2f, 0.0f, 0.0f);
			RefCenterOfChil.Recenter();
			SetArrowButtonMove();
		}
	}

	//-----------------------------------------------------------
	public void OnPushSelectButton()
	{
		GameObject popupObj = DRUtility.Instantiate(RefRegistrationPopUpObj, this.gameObject.transform);
		DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		settings.Panel = popupObj.GetComponent<UIPanel>();
		settings.CenterPanel = true;
		settings.Location = new Vector2(0, -5.0f);
		settings.UseDarkFade = true;
		settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
		settings.OnCloseDelegate = this.OnClosePopup;
		DRTutorialRegistrationPopup popup = popupObj.GetComponent<DRTutorialRegistrationPopup>();
		popup.Settings = settings;
		popup.TutorialWindow = this;
		// NowSelectUserCharacterUnitData is set by UpdatePartyData once a focus index exists;
		// before that it is null.
		popup.InitializePartyList(NowSelectUserCharacterUnitData.UnitGroupData);
		popup.InitializeUserName();
		popup.InitializeType(NowSelectUserCharacterUnitData.UnitType);
		DRPopUpUtility.Add(settings);

		// Gray 0.5 dims the tutorial window while the popup is open; OnClosePopup and the popup's
		// back button restore white.
		Color dark = new Color(0.5f, 0.5f, 0.5f);
		DRTutorialUtility.SetTutorialWindowColor(dark);
	}

	//-----------------------------------------------------------
	public void OnPushBackButton()
	{
		// DRコード分析表「JKH1_02_040_T1001」対応追加
		// 戻るボタンを押すとチュートリアル進行(ゲーム開始)
		DRTutorialUtility.NextTutorial();

		// 次ボタンの通常表示する
		StartCoroutine(WaitTutorialEnd(RefSceneChange));
	}

	//!< ポップアップを閉じる
	public void OnClosePopup()
	{
		Color light = new Color(1.0f, 1.0f, 1.0f);
		DRTutorialUtility.SetTutorialWindowColor(light);
	}

	void ButtonSceneChange(UIButton Button)
	{
		// Tweenの終了後にボタンを有効に戻し、シーン遷移
		DRSceneChange SceneChanger = Button.GetComponent<DRSceneChange>();
		if (SceneChanger)
		{
			SceneChanger.OnSceneChange();
		}
	}

	/// <summary>
	/// Waits each frame while tutorial mode is on, then changes scene through the DRSceneChange on
	/// the button's object, if it has one.
	/// </summary>
	IEnumerator WaitTutorialEnd(UIButton Button)
	{
		while (DRTutorialUtility.IsTutorialMode)
		{
			yield return null;
		}
		ButtonSceneChange(Button);
	}

	IEnumerator WaitTutorialEnd(DRSceneChange Changer)
	{
		while (DRTutorialUtility.IsTutorialMode)
		{
			yield return null;
		}
		Changer.OnSceneChange();
	}
	
	//!< 左右矢印ボタンの座標を制御する
	private void SetArrowButtonMove()
	{
		// Skips the tween update until a focus index has been derived.
		if (NowFocusPartyListID < 0)
		{
			return;
		}

		TweenPosition leftButtonTween = RefLeftArrow.GetComponentInChildren<TweenPosition>();
		if (leftButtonTween != null)
		{
			leftButtonTween.enabled = (NowFocusPartyListID > 0);
			leftButtonTween.ResetToBeginning();
		}
		TweenPosition rightButtonTween = RefRightArrow.GetComponentInChildren<TweenPosition>();
		if (rightButtonTween != null)
		{
			rightButtonTween.enabled = (NowFocusPartyListID < RefStarterUnits.Count - 1);
			rightButtonTween.ResetToBeginning();
		}
	}

	/// <summary>
	/// ドットの選択情報を更新する
	/// </summary>
	void RefleshPageUI()
	{
		if (PartyListObjTransform == null)
		{
			PartyListObjTransform = RefScrollView.gameObject.transform;
		}

		// Offset bands: 0 down to -325 is card 0, -325 to -925 is card 1, -925 to -1625 is card 2;
		// e.g. x = -600 gives 1. A position outside all bands keeps the previous index.
		if (PartyListObjTransform.localPosition.x <= 0.0f && PartyListObjTransform.localPosition.x > -325.0f)
		{
			NowFocusPartyListID = 0;
		}
		else if (PartyListObjTransform.localPosition.x <= -325.0f && PartyListObjTransform.localPosition.x > -925.0f)
		{
			NowFocusPartyListID = 1;
		}
		else if (PartyListObjTransform.localPosition.x <= -925.0f && PartyListObjTransform.localPosition.x > -1625.0f)
		{
			NowFocusPartyListID = 2;
		}

		SetPageUIData(NowFocusPartyListID);
	}

	//!< ドットの状態を更新する
	protected void SetPageUIData(int index)
	{
		RefDotSelector.SetActiveDot(index);

		// 矢印ボタンの表示非表示を行う
		RefLeftArrow.SetActive(index == 0 ? false : true);
		// Index 2 is treated as the last card, matching the three bands in RefleshPageUI.
		RefRightArrow.SetActive(index == 2 ? false : true);
	}

	/// <summary>
	/// ユーザーPartyの更新処理
	/// </summary>
	void UpdatePartyData()
	{
		// PartyListIDが更新されていない場合は処理終了
		if (NowFocusPartyListID == LastFocusPartyListID)
			return;

		LastFocusPartyListID = NowFocusPartyListID;
		// Runs only when the index changes, so a focus of -1 never reaches this indexing while
		// LastFocusPartyListID also starts at -1.
		NowSelectUserCharacterUnitData = RefStarterUnits[LastFocusPartyListID].GetComponent<DRUserCharacterSelectUnitData>();
	}
}
