/*
 * Drives the continue screen after a defeat: a game-over effect, then one of five panels, each
 * described by a ContinueUIData holding its root object, slide controller and back-key input.
 * OnEnable spawns the effect and schedules WaitEndGameOverEffect one second later, which shows
 * either the forced give-up panel or the continue top panel. Panel changes run as coroutines that
 * set IsSlideMoving, wait for the current panel to slide out and then show the next one. Public
 * handlers ignore taps while the flag is set, and DRContinueTopUIManager reads it through
 * IsMoving. Giving up sends a Lose result, and its success handler leaves the battle through the
 * lobby play panel's slide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DRData;

public class DRContinueUIManager : MonoBehaviour
{
	/// <summary>
	/// One panel's parts. Transitions toggle the root object and the back-key input together, so
	/// only the visible panel reacts to the back key.
	/// </summary>
	[System.Serializable]
	/// <summary>
	/// Continue UI 不揃い情報
	/// </summary>
	public class ContinueUIData
	{
		/// <summary>
		/// 親 GameObject
		/// </summary>
		public GameObject	RefContinueUIObj = null;
			
		/// <summary>
		/// 移動制御
		/// </summary>
		public DRUIMoveSceneStart	RefMoveUIController = null;

		/// <summary>
		/// Android 用の Escキーコントローラ
		/// </summary>
		public DRAndroidBackButtonInput	RefBackButtonInput = null;
	}

	// フィールド
	/// @cond

	public DRContinuePhaseCtrl RefContinuePhaseCtrl = null;

	/// <summary>
	/// ゲームオーバーエフェクト 親
	/// </summary>
	public	GameObject	RefGameOverEffectParentObj = null;
	/// <summary>
	/// ゲームオーバーエフェクト
	/// </summary>
	public	GameObject	RefGameOverEffectObj = null;
	/// <summary>
	/// ゲームオーバー背景
	/// </summary>
	public	GameObject	RefBackgroundObj = null;
	/// <summary>
	/// ゲームオーバー背景 フェード
	/// </summary>
	public	TweenAlpha	RefBackgroundTweenAlpha = null;

	/// <summary>
	/// Continue Top UI
	/// </summary>
	public	ContinueUIData	ContinueTopData;
	/// <summary>
	/// Magic Shop UI
	/// </summary>
	public	ContinueUIData	MagicStoneShopData;
	/// <summary>
	/// Give Up UI
	/// </summary>
	public	ContinueUIData	GiveUpData;
	/// <summary>
	/// 強制終了 UI
	/// </summary>
	public	ContinueUIData	ForcingGiveUpData;
	/// <summary>
	/// ロビープレイ UI
	/// </summary>
	public	ContinueUIData	LobiPlayData;

	/// <summary>
	/// 生成したゲームオーバーエフェクト
	/// </summary>
	GameObject	CreateGameOverEffectObj = null;
	/// <summary>
	/// 移動制御 中
	/// </summary>
	bool	IsSlideMoving = false;

	/// @endcond

	/// <summary>
	/// ゲームオーバーエフェクト 終了
	/// </summary>
	public bool IsGameOverEffectEnd
	{
		// Reset in OnEnable and set true by WaitEndGameOverEffect, one second later.
		get; protected set;
	}

	/// <summary>
	/// コンティニュー時の復讐有無
	/// </summary>
	public DRConstant.ERevengeType RevengeType
	{
		// None after each enable; DRContinueTopUIManager sets Revenge or RevengeSp when a continue
		// request succeeds.
		get; protected set;
	}

	/// <summary>
	/// 移動中
	/// </summary>
	public bool IsMoving
	{
		// Exposes the slide flag so DRContinueTopUIManager can ignore taps during transitions.
		get { return IsSlideMoving; }
	}

	#region MonoBehaviour
	/// <summary>
	/// 有効
	/// </summary>
	void OnEnable()
	{
		// 初期化
		this.IsGameOverEffectEnd	= false;
		// Resets the state each time the screen opens, because the object is reused across
		// defeats.
		RevengeType	= DRConstant.ERevengeType.None;
		IsSlideMoving = false;

		// ゲームオーバーエフェクト 生成
		CreateGameOverEffectObj = DRUtility.Instantiate(RefGameOverEffectObj, RefGameOverEffectParentObj.transform);
		// A new effect is created on every enable and destroyed in OnDisable, so repeated defeats
		// do not pile up copies.
		CreateGameOverEffectObj.transform.localPosition = new Vector3(0, 80, 0);

		// Invoke looks the method up by its name string, so renaming WaitEndGameOverEffect would
		// stop this call from finding it.
		Invoke("WaitEndGameOverEffect", 1.0f);
	}

	/// <summary>
	/// 無効
	/// </summary>
	void OnDisable()
	{
		// UIの非表示
		ContinueTopData.RefContinueUIObj.SetActive(false);
		MagicStoneShopData.RefContinueUIObj.SetActive(false);
		GiveUpData.RefContinueUIObj.SetActive(false);
		ForcingGiveUpData.RefContinueUIObj.SetActive(false);
		LobiPlayData.RefContinueUIObj.SetActive(false);

		// 差し込みUIの非表示
		RefBackgroundObj.SetActive(false);

		// エスケープ非有効
		ContinueTopData.RefBackButtonInput.enabled = false;
		MagicStoneShopData.RefBackButtonInput.enabled = false;
		GiveUpData.RefBackButtonInput.enabled = false;
		ForcingGiveUpData.RefBackButtonInput.enabled = false;
		LobiPlayData.RefBackButtonInput.enabled = false;

		// ゲームオーバーエフェクトの削除
		Destroy(CreateGameOverEffectObj);
	}
	
	/// <summary>
	/// シーン開始
	/// </summary>
	void OnStartScene()
	{
		// Hides the manager object itself and every panel, and turns off every back-key input, so
		// nothing shows until enabled.
		IsSlideMoving = false;

		// UIの非表示
		gameObject.SetActive(false);
		ContinueTopData.RefContinueUIObj.SetActive(false);
		MagicStoneShopData.RefContinueUIObj.SetActive(false);
		GiveUpData.RefContinueUIObj.SetActive(false);
		LobiPlayData.RefContinueUIObj.SetActive(false);
		ForcingGiveUpData.RefContinueUIObj.SetActive(false);

		// エスケープ非有効
		ContinueTopData.RefBackButtonInput.enabled = false;
		MagicStoneShopData.RefBackButtonInput.enabled = false;
		GiveUpData.RefBackButtonInput.enabled = false;
		ForcingGiveUpData.RefBackButtonInput.enabled = false;
		LobiPlayData.RefBackButtonInput.enabled = false;
	}

	/// <summary>
	/// シーン終了
	/// </summary>
	void OnFinishScene()
	{
		// UIの非表示
		gameObject.SetActive(false);
		ContinueTopData.RefContinueUIObj.SetActive(false);
		MagicStoneShopData.RefContinueUIObj.SetActive(false);
		GiveUpData.RefContinueUIObj.SetActive(false);
		ForcingGiveUpData.RefContinueUIObj.SetActive(false);
		LobiPlayData.RefContinueUIObj.SetActive(false);

		// 差し込みUIの非表示
		RefBackgroundObj.SetActive(false);

		// エスケープ非有効
		ContinueTopData.RefBackButtonInput.enabled = false;
		MagicStoneShopData.RefBackButtonInput.enabled = false;
		GiveUpData.RefBackButtonInput.enabled = false;
		ForcingGiveUpData.RefBackButtonInput.enabled = false;
		LobiPlayData.RefBackButtonInput.enabled = false;
	}
	#endregion MonoBehaviour
	
	#region GameButtonEvent
	/// <summary>
	/// 諦めるボタンがタップ時のイベント
	/// </summary>
	public void OnGiveUpButtonClick()
	{
		if (IsSlideMoving)
		{
			return;
		}

		// The top panel slides out first, and the give-up panel appears only after that finishes.
		StartCoroutine(StartSlideFadeOut(ContinueTopData, GiveUpData));
	}

	/// <summary>
	/// マジックストーンボタンがタップ時のイベント
	/// </summary>
	public void OnGoToMagicStoneShopButtonClick()
	{
		if (IsSlideMoving)
		{
			return;
		}

		StartCoroutine(StartSlideFadeOut(ContinueTopData, MagicStoneShopData));
	}

	/// <summary>
	/// クエストを諦める画面の戻るボタンがタップされたら
	/// </summary>
	public void OnCloseQuestGiveUpWindowButtonClick()
	{
		if (IsSlideMoving)
		{
			return;
		}

		StartCoroutine(StartSlideFadeOut(GiveUpData, ContinueTopData));
	}

	/// <summary>
	/// クエストを諦めるボタンがタップされた時
	/// </summary>
	public void OnQuestGiveUpButtonClick()
	{
		if (IsSlideMoving)
		{
			return;
		}

		// Reports a Lose result, falling back to quest ID 1 when there is no current quest.
		DRData.DRDataQuestChain			playerCurrentQuest	= DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest;
		DRPutQuestResultNetworkCtrl		networkCtrl			= (DRPutQuestResultNetworkCtrl)DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutQuestResult, false, false);
		DRPutQuestResultNetworkCtrl.ResultType	questResult	= DRPutQuestResultNetworkCtrl.ResultType.Lose;

		// The drop list is sorted before it is passed to the request below.
		DRPlayerManager.Inst.GetBattleDrop.SortBattleDropList();
		long	questID	= playerCurrentQuest == null ? 1 : playerCurrentQuest.Quest.ID;

		// A non-gate quest, or no quest, uses a typed event whose handler receives the result
		// data. A gate quest uses the default event, and its handler also registers local
		// notifications. Both branches call Init with the same arguments.
		if (playerCurrentQuest == null || playerCurrentQuest.Group.Type != EQuestType.Gate)
		{
			DRNetworkEvent<DRPutQuestResultNetworkData>	questResultNetworkEvent	= new DRNetworkEvent<DRPutQuestResultNetworkData>();
			questResultNetworkEvent.OnSuccess	= this.OnQuestResultSuccess;

			networkCtrl.Init(questID, DRPlayerManager.Inst.RefMoney, null, DRBattleUtility.Inst.SpecialClearConditionManager.GetSucceedSpecialClearConditionIDs(), questResult, DRPlayerManager.Inst.GetBattleDrop.GetBattleDropList,
				DRBattleItemManager.Inst.GetInformationOfUsedItems(), questResultNetworkEvent);
		}
		else
		{
			DRNetworkEventDefault	questResultNetworkEvent	= new DRNetworkEventDefault();
			questResultNetworkEvent.OnSuccess	= this.OnGateQuestResultSuccess;

			networkCtrl.Init(questID, DRPlayerManager.Inst.RefMoney, null, DRBattleUtility.Inst.SpecialClearConditionManager.GetSucceedSpecialClearConditionIDs(), questResult, DRPlayerManager.Inst.GetBattleDrop.GetBattleDropList,
				DRBattleItemManager.Inst.GetInformationOfUsedItems(), questResultNetworkEvent);
		}
	}

	/// <summary>
	/// コンティニューＭＳショップを閉じるボタンがタップされた時
	/// </summary>
	public void OnCloseContinueMagicStoneShopButtonClick()
	{
		if (IsSlideMoving)
		{
			return;
		}

		StartCoroutine(StartSlideFadeOut(MagicStoneShopData, ContinueTopData));
	}

	/// <summary>
	/// クエスト選択へ行くボタンがタップされた時
	/// </summary>
	public void OnGoToQuestSelectButtonClick()
	{
		// Slides the lobby play panel out, then changes scene inside GiveUpSlideFadeOut.
		StartCoroutine(GiveUpSlideFadeOut(LobiPlayData.RefMoveUIController));
	}

	/// <summary>
	/// コンティニューUIを閉じる
	/// </summary>
	public void OnCloseContinueUI()
	{
		if (IsSlideMoving)
		{
			return;
		}

		// Slides the top panel out without showing another panel.
		StartCoroutine(CloseSlideFadeOut(ContinueTopData.RefMoveUIController));
	}
	#endregion

	#region DataLogic
	/// <summary>
	/// RevengeTypeのﾀｲﾌﾟをｾｯﾄする
	/// </summary>
	/// <param name="type">type</param>
	public void SetContinueRevengeType(DRConstant.ERevengeType type)
	{
		// Called by DRContinueTopUIManager's success handlers.
		RevengeType = type;
	}
	#endregion DataLogic

	#region OtherLogic
	/// <summary>
	/// ゲームオーバーエフェクトが終了するのを待つ処理
	/// </summary>
	void WaitEndGameOverEffect()
	{
		this.IsGameOverEffectEnd = true;

		// A quest that forbids continuing or has a time limit skips the continue prompt and shows
		// the forced give-up panel. Only that panel's back key is enabled.
		if (DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest.IsContinueImpossible == true
			|| DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest.TimeLimit.HasValue == true)
		{
			ForcingGiveUpData.RefMoveUIController.InitializeMoveUI();
			ForcingGiveUpData.RefMoveUIController.StartMoveUI();
			ForcingGiveUpData.RefContinueUIObj.SetActive(true);
			ContinueTopData.RefBackButtonInput.enabled = false;
			ForcingGiveUpData.RefBackButtonInput.enabled = true;
		}
		else
		{
			ContinueTopData.RefMoveUIController.InitializeMoveUI();
			ContinueTopData.RefMoveUIController.StartMoveUI();
			ContinueTopData.RefContinueUIObj.SetActive(true);
			ContinueTopData.RefBackButtonInput.enabled = true;
			ForcingGiveUpData.RefBackButtonInput.enabled = false;
		}

		// The background is shown and its fade restarts from the beginning each time.
		RefBackgroundObj.SetActive(true);
		RefBackgroundTweenAlpha.ResetToBeginning();
		RefBackgroundTweenAlpha.enabled = true;
		RefBackgroundTweenAlpha.Play(true);

		// Cancels any further pending invoke of this method.
		CancelInvoke("WaitEndGameOverEffect");
	}

	/// <summary>
	/// UIのｽﾗｲﾄﾌｪｰﾄﾞｱｳﾄを開始する
	/// </summary>
	/// <param name="nowUI">nowUI</param>
	/// <param name="nextUI">nextUI</param>
	IEnumerator StartSlideFadeOut(ContinueUIData nowUI, ContinueUIData nextUI)
	{
		// Set before the slide starts, so the guarded handlers ignore taps until the next panel is
		// shown.
		IsSlideMoving = true;

		// The current panel's back key is disabled first, so it cannot fire while that panel
		// slides away.
		nowUI.RefBackButtonInput.enabled = false;

		nowUI.RefMoveUIController.FinishScene();
		// Checks once per frame until every moving element reports that it has finished. With an
		// empty move list the loop exits at once.
		while (nowUI.RefMoveUIController.MoveFinishedUICount < nowUI.RefMoveUIController.GetMoveUIListNum())
		{
			yield return 0;
		}

		// Cleared before the next panel starts moving, so taps are accepted while it slides in.
		IsSlideMoving = false;
		nowUI.RefContinueUIObj.SetActive(false);
		nextUI.RefBackButtonInput.enabled = true;

		nextUI.RefContinueUIObj.SetActive(true);
		nextUI.RefMoveUIController.InitializeMoveUI();
		nextUI.RefMoveUIController.StartMoveUI();

		StopCoroutine("StartSlideFadeOut");
	}

	/// <summary>
	/// UIのスライドフェードアウトを開始する
	/// </summary>
	/// <param name="slideFadeUIData">slideFadeUIData</param>
	IEnumerator CloseSlideFadeOut(DRUIMoveSceneStart slideFadeUIData)
	{
		// Only toggles the flag around the slide-out; no panel is deactivated or shown afterwards.
		IsSlideMoving = true;

		slideFadeUIData.FinishScene();
		while (slideFadeUIData.MoveFinishedUICount < slideFadeUIData.GetMoveUIListNum())
		{
			yield return 0;
		}

		IsSlideMoving = false;

		StopCoroutine("CloseSlideFadeOut");
	}

	/// <summary>
	/// クエストを諦める処理の状態ｽﾗｲﾄﾌｪｰﾄﾞｱｳﾄ処理
	/// </summary>
	/// <param name="slideFadeUIData">slideFadeUIData</param>
	IEnumerator GiveUpSlideFadeOut(DRUIMoveSceneStart slideFadeUIData)
	{
		IsSlideMoving = true;

		slideFadeUIData.FinishScene();
		while (slideFadeUIData.MoveFinishedUICount < slideFadeUIData.GetMoveUIListNum())
		{
			yield return 0;
		}

		IsSlideMoving = false;

		// クエストを終了して戻るシーンが指定されてるかﾁｪｯｸ
		if (DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName != string.Empty)
		{
			DRCommonUIUtility.ChangeScene(DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName);
		}
		else
		{
			DRCommonUIUtility.ChangeScene("MainQuestCategoryScene");
		}

		StopCoroutine("GiveUpSlideFadeOut");
	}

	/// <summary>
	/// クエストの結果送信が成功した時
	/// </summary>
	void OnQuestResultSuccess(DRPutQuestResultNetworkData resultData)
	{
		// Turns the battle menu buttons off before leaving the battle.
		DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(false);

		// ロビープレイへ戻る
		StartCoroutine(GiveUpSlideFadeOut(LobiPlayData.RefMoveUIController));
	}

	/// <summary>
	/// ゲート系クエスト結果送信が成功した時
	/// </summary>
	void OnGateQuestResultSuccess()
	{
		DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(false);

		// ローカル通知登録
		DRCommonUIUtility.RegisterLocalNotification();

		// ロビープレイへ戻る
		// 終わったクエストが「継続不可」ならば
		DRData.DRDataQuest playerCurrentQuest	= DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest;
		// Uses the same test as WaitEndGameOverEffect to pick the panel that is on screen, forced
		// give-up or give-up, so that panel slides out before lobby play appears.
		if (playerCurrentQuest.IsContinueImpossible == true || playerCurrentQuest.TimeLimit.HasValue == true)
		{
			StartCoroutine(StartSlideFadeOut(ForcingGiveUpData, LobiPlayData));
		}
		else
		{
			StartCoroutine(StartSlideFadeOut(GiveUpData, LobiPlayData));
		}
	}
	#endregion OtherLogic
}
