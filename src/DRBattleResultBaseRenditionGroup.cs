/*
 * Plays the base part of the battle result screen, one stage per call to Initialize from
 * BattleResultManager: quest info, gold or special points, experience, and dropped items. Each
 * stage slides its panel in from x 800 to x 0 with a TweenPosition, and the finish method is named
 * by string so each stage chains to its next method. Gold, special point and experience stages
 * count a value up in the CountUpValue coroutine, which refreshes labels, gauges and the shared
 * header data every frame and then calls the finish method by SendMessage. Skip buttons stop the
 * coroutine and call the same finish method directly. When a rank or special point reward
 * threshold is crossed, the count stops at the threshold and a reward popup opens, and closing it
 * restarts the count with the rest. IsSkipButtonClick guards every tap handler against repeats,
 * and finished stages hand control back through NextRenditionStart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 戦闘結果演出を管理するクラス
/// </summary>
public class DRBattleResultBaseRenditionGroup : MonoBehaviour
{
	//--------------------------------------------------------------
	//  List.
	//--------------------------------------------------------------

	#region List

	[System.Serializable]
	public class TitleRenditionData
	{
		/// <summary>
		/// Only this tween's GameObject transform is used: InitializeTitle sets it to x 0 and one
		/// of the two heights below, without playing the tween.
		/// </summary>
		public TweenPosition DataTweenPosition = null;			// データタイトルのTweenPosition

		/// <summary>
		/// NormalHeight or SpecialPointHeight is chosen by BattleResultManager.IsSpecialPointQuest,
		/// as in the other panel data classes.
		/// </summary>
		public float NormalHeight = 0f;							// 通常クエストのタイトルの高さ
		public float SpecialPointHeight = 0f;					// 激戦クエストのタイトルの高さ
	}

	/// <summary>
	/// The data heights are used as the fixed y of the slide tween, so the panel moves only
	/// horizontally. The line heights are written straight to LineTransform.
	/// </summary>
	[System.Serializable]
	public class QuestRenditionData
	{
		// Object.
		public GameObject QuestRenditionObj = null;						// クエストの演出オブジェクト

		// Component.
		public TweenPosition DataTweenPosition = null;					// データのTweenPosition

		// Variable.
		public float NormalHeight = 0f;									// 通常クエストデータの高さ
		public float SpecialPointHeight = 0f;							// 激戦クエストデータの高さ

		public float NormalLineHeight = 0f;								// 通常クエストの線の高さ
		public float SpecialPointLineHeight = 0f;						// 激戦クエストの線の高さ

		// Transform.
		public Transform LineTransform = null;							// 線のTransform

		// UILabel.
		public UILabel QuestGroupNameLabel = null;						// クエストグループ名のラベル
		public UILabel QuestNameLabel = null;							// クエスト名のラベル
	}

	/// <summary>
	/// AllMoveBaseRenditionUI slides this panel out only on quests that are not special point
	/// quests, and the special point panel only on special point quests.
	/// </summary>
	[System.Serializable]
	public class GoldRenditionData
	{
		// Object.
		public GameObject GoldRenditionObj = null;						// Gold演出オブジェクト

		// Component.
		public TweenPosition DataTweenPosition = null;					// データのTweenPosition

		// Variable.
		public float DataHeight = 0f;									// データの高さ

		// UILabel
		public UILabel GoldValueLabel = null;							// Goldの値のラベル

		// GameObject
		public GameObject CountUpSkipButtonObj = null;					// カウントアップをスキップするボタン
	}

	[System.Serializable]
	public class SpecialPointRenditionData
	{
		// Object.
		public GameObject SpecialPointRenditionObj = null;				// 激戦用データオブジェクト

		// Component.
		public TweenPosition DataTweenPosition = null;					// データのTweenPosition

		// Variable.
		public float DataHeight = 0f;									// データの高さ

		// UILabel
		public UILabel SpecialPointValueLabel = null;					// 激戦P獲得量のラベル
		/// <summary>
		/// Written by UpdateUserSpecialPointUI with the running total in eight zero-padded digits.
		/// </summary>
		public UILabel TotalSpecialPointValueLabel = null;				// 合計の激戦P値のラベル
		/// <summary>
		/// Filled through the "Common_Remainder" localized format, and blanked when the current
		/// point range has no next rewards.
		/// </summary>
		public UILabel RemainingSpecialPointValueLabel = null;			// 次の報酬までの残り激戦Pのラベル

		// UISlider
		public UISlider SpecialPointGaugeSlider = null;					// 報酬までのゲージ

		// Object.
		public GameObject SpecialPointRewardGetEffectObj = null;		// 報酬取得演出画面

		// GameObject
		public GameObject CountUpSkipButtonObj = null;					// カウントアップをスキップするボタン
		/// <summary>
		/// FinishedSpecialPointCountUp shows this when a reward threshold is reached, and
		/// CreateGetRewardViewPopUp hides it again.
		/// </summary>
		public GameObject SpecialPointButtonObj = null;					// 報酬詳細ボタン
	}

	[System.Serializable]
	public class ExpRenditionData
	{
		// Object.
		public GameObject ExpRenditionObj = null;						// EXP演出オブジェクト

		// Component.
		public TweenPosition DataTweenPosition = null;					// データのTweenPosition

		// Variable.
		public float NormalHeight = 0f;									// データの高さ
		/// <summary>
		/// Chosen over NormalHeight when the quest is a special point quest, both when sliding in
		/// and when sliding out.
		/// </summary>
		public float SpecialPointHeight = 0f;							// データの高さ

		public float NormalLineHeight = 0f;								// 通常クエストの線の高さ
		public float SpecialPointLineHeight = 0f;						// 激戦クエストの線の高さ

		// Transform.
		public Transform LineTransform = null;							// 線のTransform

		// UILabel.
		public UILabel ExpValueLabel = null;							// ExpのLabel
		/// <summary>
		/// Shows NextRankTable.Exp minus the current exp, or is blanked at the last rank.
		/// </summary>
		public UILabel RemainingExpValueLabel = null;					// Levelup時に必要なExpのLabel

		// UISlider
		public UISlider ExpGaugeSlider = null;							// Levelup時に必要なExpのゲージ

		// Object.
		public GameObject ExpBoostObj = null;							// 経験値ブースト用のオブジェクト
		/// <summary>
		/// Shown by FinishedExpCountUp on rank up and hidden by OnGetRankUpRewardCheckScreenClick
		/// before the reward popup opens.
		/// </summary>
		public GameObject RankUpEffectObj = null;						// Rankup演出オブジェクト

		// GameObject
		public GameObject CountUpSkipButtonObj = null;					// カウントアップをスキップするボタン
		public GameObject RankUpButtonObj = null;						// RankUp時の報酬閲覧画面のボタン
		/// <summary>
		/// Prefab instantiated by CreateUnlockSupportSlotPopUp when the rank just reached equals a
		/// released support slot's ReleaseLevel.
		/// </summary>
		public GameObject UnlockSupportSlotPopUpObj = null;				// スキルスロット解放時のPopUpオブジェクト
	}

	[System.Serializable]
	public class GetDropItemRenditionData
	{
		// Object.
		public GameObject DropItemRenditionObj = null;					// 獲得アイテム演出オブジェクト

		// Component.
		public TweenPosition DataTweenPosition = null;					// データのTweenPosition
		/// <summary>
		/// Slides the item list out to x -800 when the player taps to page, then
		/// ResetDropItemRendition brings the next page in.
		/// </summary>
		public TweenPosition ListParentTweenPosition = null;			// アイテムリスト親のTweenPosition

		// Variable.
		public float NormalDataHeight = 0f;								// 通常クエストデータの高さ
		/// <summary>
		/// Used when the cleared quest group's Type is Gate, otherwise NormalDataHeight.
		/// </summary>
		public float GateQuestDataHeight = 0f;							// GateQuestのデータの高さ
		/// <summary>
		/// Fixed y for the list parent, used both when resetting its position and in the paging
		/// tweens.
		/// </summary>
		public float ListParentHeight = 0f;								// アイテムリスト親の高さ

		// GameObject
		public GameObject NoItemLabelObj = null;

		// その他Object.
		public DRBattleResultGetDropItemRendition GetDropItemRendition = null;		// 獲得アイテム演出オブジェクト
	}

	// 報酬取得画面を判断するための型の名前
	public enum GetRewardTypeID
	{
		RankUp = 0,							// ランクアップ時の報酬取得
		SpecialPoint = 1,					// 激戦Point報酬取得
	}

	/// <summary>
	/// Argument of the CountUpValue coroutine. CallWhenFinished names a method on this GameObject
	/// that is invoked through SendMessage, so a renamed finish method would no longer be reached.
	/// </summary>
	public class CountUpData
	{
		// 数値演出が始まっている地点の数値
		public float BaseValue = 0f;

		// 数値演出が終わる地点の数値
		public float TargetValue = 0f;

		// 終了をした時に呼び出す関数名
		public string CallWhenFinished = string.Empty;

		// 初期化
		public void Reset()
		{
			BaseValue = 0f;
			TargetValue = 0f;
			CallWhenFinished = string.Empty;
		}
	}

	#endregion List

	//--------------------------------------------------------------
	//  Object.
	//--------------------------------------------------------------

	[SerializeField] private GameObject RefGetRewardViewPopUpObj = null;						// RankUpや激戦P報酬を閲覧するPopUpオブジェクト

	// Constructor Inspectorからの登録.
	[SerializeField] private TitleRenditionData RefTitleRenditionData = null;					// 基礎演出画面Title関連のリストデータ
	[SerializeField] private QuestRenditionData RefQuestRenditionData = null;					// 基礎演出画面Quest関連のリストデータ
	[SerializeField] private GoldRenditionData RefGoldRenditionData = null;						// 基礎演出画面Gold関連のリストデータ
	[SerializeField] private SpecialPointRenditionData RefSpecialPointRenditionData = null;		// 基礎演出画面激戦P関連のリストデータ
	[SerializeField] private ExpRenditionData RefExpRenditionData = null;						// 基礎演出画面Exp関連のリストデータ
	[SerializeField] private GetDropItemRenditionData RefGetDropItemRenditionData = null;		// 基礎演出画面獲得アイテム関連のリストデータ
	/// <summary>
	/// NextTutorial is called from InitializeExpRendition during tutorial step Progress01.
	/// </summary>
	[SerializeField] private DRBattleResultTutorial RefResultTutorial;							// チュートリアル

	#region Variable

	// 戦闘リザルトマネージャー
	private DRBattleResultManager BattleResultManager = null;

	// どの演出データか
	private DRBattleResultManager.RenditionData RenditionData = null;

	// 現在増加している値
	private float NowCountUpValue = 0f;

	// 現在増えている数がいくつか
	private int GotExpValue = 0;

	// 現在上がっているRankの情報
	private DRData.DRDataLevelUp NowRankTable = null;

	// 次のRankの情報
	private DRData.DRDataLevelUp NextRankTable = null;

	// RankがUPしたかしていないか
	private bool IsRankUp = false;

	// 現在増えている数がいくつか
	private int GotSpecialPointValue = 0;

	// 現在上がっている激戦Ruleの情報
	private DRData.DRDataQuestGroupSpecialPointTable.PointRange SpecialPointRange = null;

	// 激戦P報酬を取得したかしていないか
	private bool IsGetSpecialPointReward = false;

	// 獲得したアイテム情報があるのかないか
	private bool IsNoGetItem = false;

	// スキップボタンが押されたか
	private bool IsSkipButtonClick = false;

	// NowListIndexが何まで終わったのか
	private int NowListIndex = 0;

	#endregion Variable

	#region テンポラリ
	// 現在表示されているUserRank
	int NowCountUpUserRank = 1;
	/// <summary>
	/// A single shared instance is reused for every count. The coroutine holds a reference to it,
	/// and the finish methods read TargetValue back from it, so its fields must not be overwritten
	/// while a count is running.
	/// </summary>
	CountUpData TempCountUpData = new CountUpData();
	#endregion

	//--------------------------------------------------------------
	//  Initialize Group.
	//--------------------------------------------------------------

	/// <summary>
	/// 戦闘結果演出管理クラスの初期化
	/// </summary>
	/// <param name="manager">Result管理クラス</param>
	/// <param name="renditionData">演出管理クラス</param>
	public void Initialize(DRBattleResultManager manager, DRBattleResultManager.RenditionData renditionData)
	{
		// Both references must be set before the switch, because every stage initializer reads the
		// current quest result through the manager.
		BattleResultManager = manager;
		RenditionData = renditionData;

		// Starts each stage at 0, so the value label first shows "00000000" and the gold count
		// runs from 0 up to DropGold.
		NowCountUpValue = 0f;
		// Re-enables taps for the new stage; a skip in the previous stage leaves this true.
		IsSkipButtonClick = false;
		// The dropped item list starts at its first page of 15.
		NowListIndex = 0;

		// Any other RenditionTypeID leaves the panels untouched.
		switch(RenditionData.RenditionTypeID)
		{
		// 演出開始時
		case DRBattleResultManager.ResultRenditionTypeID.Start:
			// Titleの初期化
			InitializeTitle();

			// 現在のクエスト情報を表示
			ResetRenditionDataPosition();
			// Runs only after ResetRenditionDataPosition has parked every panel at x 800, so the
			// later panels wait off to the right.
			InitializeQuestDataRendition();
			break;

			// Gold演出
		case DRBattleResultManager.ResultRenditionTypeID.GetGold:
			// The gold and special point stages show their panel and slide it in; the count starts
			// only in the tween's finish method.
			InitializeGoldRendition();
			break;

			// 激戦P演出
		case DRBattleResultManager.ResultRenditionTypeID.GetSpecialPoint:
			InitializeSpecialPointRendition();
			break;

			// Exp演出
		case DRBattleResultManager.ResultRenditionTypeID.GetExp:
			InitializeExpRendition();
			break;

			// 獲得アイテム演出
		case DRBattleResultManager.ResultRenditionTypeID.GetDropItem:
			InitializeDropItemRendition();
			break;
		}
	}

	//--------------------------------------------------------------
	//  public.
	//--------------------------------------------------------------

	/// <summary>
	/// Gold演出スキップボタン押下時アクション
	/// </summary>
	public void OnGoldCountUpSkipButtonClick()
	{
		// Gold演出でなければ終了
		if(RenditionData.RenditionTypeID != DRBattleResultManager.ResultRenditionTypeID.GetGold)
		{
			// A tap that arrives during another stage is ignored.
			return;
		}

		// 処理中であれば終了
		if(IsSkipButtonClick)
		{
			return;
		}

		// The flag is set first so repeated taps are ignored. StopCoroutine by name stops only
		// coroutines started by name, which is how StartGoldRendition starts CountUpValue. The
		// finish method is then called directly instead of through SendMessage.
		IsSkipButtonClick = true;

		// コルーチンを止める
		StopCoroutine("CountUpValue");

		// Gold演出終了時の処理
		FinishedGoldCountUp();
	}

	/// <summary>
	/// 激戦P演出スキップボタン押下時アクション
	/// </summary>
	public void OnSpecialPointCountUpSkipButtonClick()
	{
		// 激戦P演出でなければ終了
		if(RenditionData.RenditionTypeID != DRBattleResultManager.ResultRenditionTypeID.GetSpecialPoint)
		{
			return;
		}

		// 処理中であれば終了
		if(IsSkipButtonClick)
		{
			return;
		}

		// FinishedSpecialPointCountUp reads TempCountUpData.TargetValue, so skipping jumps the
		// display to the threshold or final total. On a reward it clears the flag again so the
		// reward tap is accepted.
		IsSkipButtonClick = true;

		// コルーチンを止める
		StopCoroutine("CountUpValue");

		// 激戦P終了時の処理
		FinishedSpecialPointCountUp();
	}

	/// <summary>
	/// Exp演出スキップボタン押下時アクション
	/// </summary>
	public void OnExpCountUpSkipButtonClick()
	{
		// Exp演出でなければ終了
		if(RenditionData.RenditionTypeID != DRBattleResultManager.ResultRenditionTypeID.GetExp)
		{
			return;
		}

		// 処理中であれば終了
		if(IsSkipButtonClick)
		{
			return;
		}

		// As with special points, the finish method jumps to the count target and clears this flag
		// when a rank up waits for a tap.
		IsSkipButtonClick = true;

		// コルーチンを止める
		StopCoroutine("CountUpValue");

		// Exp演出終了時の処理
		FinishedExpCountUp();
	}

	/// <summary>
	/// 画面タップでランクアップ時の報酬を確認する画面を表示
	/// </summary>
	public void OnGetRankUpRewardCheckScreenClick()
	{
		// FinishedExpCountUp cleared this flag on rank up. Setting it here blocks further taps
		// until the popup's close delegate clears it.
		if(IsSkipButtonClick)
		{
			return;
		}

		IsSkipButtonClick = true;

		// The rank up effect is hidden before the reward popup is created.
		RefExpRenditionData.RankUpEffectObj.SetActive(false);
		CreateGetRewardViewPopUp(DRGetRewardViewPopUp.RewardTypeID.RankUp);
	}

	/// <summary>
	/// 画面タップで激戦P報酬を確認する画面を表示
	/// </summary>
	public void OnGetSpecialPointRewardCheckScreenClick()
	{
		if(IsSkipButtonClick)
		{
			return;
		}

		IsSkipButtonClick = true;

		// The reward effect is hidden, then the popup shows the range that
		// FinishedSpecialPointCountUp refetched.
		RefSpecialPointRenditionData.SpecialPointRewardGetEffectObj.SetActive(false);
		CreateGetRewardViewPopUp(DRGetRewardViewPopUp.RewardTypeID.SpecialPoint);
	}

	/// <summary>
	/// 獲得アイテム演出画面をタップした時のアクション
	/// </summary>
	public void OnGetDropItemRenditionScreenClick()
	{
		// Each tap advances by one page of 15, matching StartDropItemRendition. With 32 drops the
		// index goes 15 (page), 30 (page showing items 30 and 31), then 45, which ends the stage.
		// With no drops the first tap reaches 15 and ends it.
		NowListIndex += 15;

		// まだすべて表示が終わっていなければ終了
		if(NowListIndex < BattleResultManager.GetNowQuestResultData().DropInfos.Count)
		{
			// 下げるためのTweenを設定
			TweenMoveRendition(RefGetDropItemRenditionData.ListParentTweenPosition, 0.2f, 0f, -800f, RefGetDropItemRenditionData.ListParentHeight, "ResetDropItemRendition");
			// The list slides from x 0 to x -800 after a 0.2 s delay, and its finish method loads
			// the next page.
			return;
		}

		// 終了時の処理
		if(IsSkipButtonClick)
		{
			return;
		}

		IsSkipButtonClick = true;

		// Slides every base panel off to the left; the last tween then calls FinishedRendition.
		AllMoveBaseRenditionUI();
	}

	/// <summary>
	/// 基礎演出の後処理を行う
	/// </summary>
	public void TutorialFinishRendition()
	{
		// During tutorial step Progress01, the quest panel's tween is given no finish method, so
		// this gives the tutorial a way to move to the next stage.
		FinishedRendition();
	}

	/// <summary>
	/// チュートリアル時に自動でExpRenditionを開始させる
	/// </summary>
	public void TutorialExpRenditionStart()
	{
		// チュートリアル中でなければ終了
		if (DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
		{
			return;
		}

		// Starts the experience count that InitializeExpRendition held back during tutorial step
		// Progress01.
		StartExpRendition();
	}

	//--------------------------------------------------------------
	//  private.
	//--------------------------------------------------------------

	/// <summary>
	/// Titleの演出を行う
	/// </summary>
	private void InitializeTitle()
	{
		// The title is placed at its height instantly rather than tweened.
		float dataHeight = 0f;

		// 激戦Ruleならば、激戦クエスト用の高さを設定
		dataHeight = BattleResultManager.IsSpecialPointQuest ?
			RefTitleRenditionData.SpecialPointHeight :
			RefTitleRenditionData.NormalHeight;

		RefTitleRenditionData.DataTweenPosition.gameObject.transform.localPosition =
			new Vector3(0f, dataHeight, 0f);
	}

	/// <summary>
	/// クエスト情報を表示する演出を初期化
	/// </summary>
	private void InitializeQuestDataRendition()
	{
		// The group name comes from ClearQuest.QuestGroup; the quest name comes from
		// BeforeQuestName.
		RefQuestRenditionData.QuestGroupNameLabel.text = BattleResultManager.GetNowQuestResultData().ClearQuest.QuestGroup.Name;
		RefQuestRenditionData.QuestNameLabel.text = BattleResultManager.GetNowQuestResultData().BeforeQuestName;

		float lineHeight = 0f;
		float dataHeight = 0f;

		// 激戦Ruleならば、激戦クエスト用の高さを設定
		lineHeight = BattleResultManager.IsSpecialPointQuest ?
			RefQuestRenditionData.SpecialPointLineHeight :
			RefQuestRenditionData.NormalLineHeight;

		// The line is placed directly. The data height is chosen the same way, and during tutorial
		// step Progress01 the slide is given no finish method name, so this stage does not reach
		// FinishedRendition here.
		RefQuestRenditionData.LineTransform.localPosition =
			new Vector3(0f, lineHeight, 0f);

		// 激戦Ruleならば、激戦クエスト用の高さを設定
		dataHeight = BattleResultManager.IsSpecialPointQuest ?
			RefQuestRenditionData.SpecialPointHeight :
			RefQuestRenditionData.NormalHeight;

		// チュートリアル時はここで終了
		string state =
			!DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial
			&& DRData.DRDataManager.Instance.MiscManager.Tutorial.TutorialProgress == DRData.ETutorialProgress.Progress01 ?
			// チュートリアルの時
			string.Empty :
			// 通常の時
			"FinishedRendition";
			

		// Tweenを設定
		TweenMoveRendition(
			RefQuestRenditionData.DataTweenPosition,
			0.2f,
			800f,
			0f,
			dataHeight,
			state);
	}

	/// <summary>
	/// Goldの演出を初期化
	/// </summary>
	private void InitializeGoldRendition()
	{
		// Goldの演出オブジェクトをオンにする
		RefGoldRenditionData.GoldRenditionObj.SetActive(true);

		// Goldを増加する演出を再生
		RefGoldRenditionData.GoldValueLabel.text = ((int)NowCountUpValue).ToString("D8");

		// Tweenを設定
		TweenMoveRendition(
			RefGoldRenditionData.DataTweenPosition,
			0.2f,
			800f,
			0f,
			RefGoldRenditionData.DataHeight,
			"StartGoldRendition");
	}

	/// <summary>
	/// 激戦Pの演出を初期化
	/// </summary>
	private void InitializeSpecialPointRendition()
	{
		// 激戦Pの演出オブジェクトをオンにする
		RefSpecialPointRenditionData.SpecialPointRenditionObj.SetActive(true);

		// 激戦Pの増加演出を再生
		RefSpecialPointRenditionData.SpecialPointValueLabel.text = ((int)NowCountUpValue).ToString("D8");

		// 今回得た激戦Pを取得
		GotSpecialPointValue =
			BattleResultManager.GetNowQuestResultData().AfterUserInfo.SpecialQuestPoint
			- BattleResultManager.GetNowQuestResultData().BeforeUserInfo.SpecialQuestPoint;

		// 開始を演出の数値からに変更
		NowCountUpValue = BattleResultManager.GetNowQuestResultData().BeforeUserInfo.SpecialQuestPoint;

		// 現在の激戦Ruleの情報を取ってくる
		SpecialPointRange =
			BattleResultManager.GetNowQuestResultData().ClearQuestGroup.SpecialPointTable.GetPointRange((int)NowCountUpValue);

		// SpecialPointRange must be fetched above before this call, because
		// UpdateUserSpecialPointUI reads it. For example, going from 120 to 170 points gives
		// GotSpecialPointValue 50, a count starting at 120, and the range that contains 120.
		UpdateUserSpecialPointUI(BattleResultManager.GetNowQuestResultData().BeforeUserInfo.SpecialQuestPoint);

		// Tweenを設定
		TweenMoveRendition(
			RefSpecialPointRenditionData.DataTweenPosition,
			0.2f,
			800f,
			0f,
			RefSpecialPointRenditionData.DataHeight,
			"StartSpecialPointRendition");
	}

	/// <summary>
	/// Expの演出を初期化
	/// </summary>
	private void InitializeExpRendition()
	{
		// Expの演出オブジェクトをオンにする
		RefExpRenditionData.ExpRenditionObj.SetActive(true);

		// 経験値の増加演出を再生
		RefExpRenditionData.ExpValueLabel.text = ((int)NowCountUpValue).ToString("D8");

		// 現在上がっているRankの情報を取ってくる
		NowCountUpUserRank = BattleResultManager.GetNowQuestResultData().BeforeUserInfo.Lv;
		// A null NextRankTable is treated throughout as "no further rank": no cap in
		// StartExpRendition, and a blank label and empty gauge.
		NowRankTable = DRData.DRDataManager.Instance.TableManager.GetLevelUp(NowCountUpUserRank);

		// 次のRankの情報を取ってくる
		NextRankTable = DRData.DRDataManager.Instance.TableManager.GetLevelUp(NowCountUpUserRank + 1);

		// 今回得た経験値を取得
		GotExpValue =
			BattleResultManager.GetNowQuestResultData().AfterUserInfo.Exp
			- BattleResultManager.GetNowQuestResultData().BeforeUserInfo.Exp;
		
		// 開始を演出の数値からに変更
		NowCountUpValue = BattleResultManager.GetNowQuestResultData().BeforeUserInfo.Exp;

		// Shows the starting exp on the gauge before the slide. The boost object is then shown
		// only when the before Lv is at most ExpBoostRankMax and the tutorial is finished.
		UpdateUserRankExpUI(BattleResultManager.GetNowQuestResultData().BeforeUserInfo.Exp);

		// RankMaximumを超えればBoost機能自体OFFにする .
		bool boostState = (DRData.DRDataManager.Instance.ParameterManager.BattleParameters.ExpBoostRankMax) >= (BattleResultManager.GetNowQuestResultData().BeforeUserInfo.Lv) && DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == true;

		// 経験値のブーストの有無をオンオフにする .
		RefExpRenditionData.ExpBoostObj.SetActive(boostState);

		// The line is moved directly and the data height is chosen by IsSpecialPointQuest, in the
		// same way as the quest panel.
		float lineHeight = 0f;
		float dataHeight = 0f;

		// 激戦Ruleならば、激戦クエスト用の高さを設定
		lineHeight = BattleResultManager.IsSpecialPointQuest ?
			RefExpRenditionData.SpecialPointLineHeight :
			RefExpRenditionData.NormalLineHeight;
			
		RefExpRenditionData.LineTransform.localPosition =
			new Vector3(0f, lineHeight, 0f);

		// 激戦Ruleならば、激戦クエスト用の高さを設定
		dataHeight = BattleResultManager.IsSpecialPointQuest ?
			RefExpRenditionData.SpecialPointHeight :
			RefExpRenditionData.NormalHeight;

		// チュートリアル時はここで終了
		string state =
			!DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial
			&& DRData.DRDataManager.Instance.MiscManager.Tutorial.TutorialProgress == DRData.ETutorialProgress.Progress01 ?
			// チュートリアルの時
			string.Empty :
			// 通常の時
			"StartExpRendition";

		// チュートリアルならば、次のチュートリアルにする
		if (!DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial
			&& DRData.DRDataManager.Instance.MiscManager.Tutorial.TutorialProgress == DRData.ETutorialProgress.Progress01)
		{
			// In tutorial step Progress01 the tutorial advances and the slide is given no finish
			// name, so the count is left to TutorialExpRenditionStart.
			RefResultTutorial.NextTutorial();
		}


		// Tweenを設定
		TweenMoveRendition(
			RefExpRenditionData.DataTweenPosition,
			0.2f,
			800f,
			0f,
			dataHeight,
			state);
	}

	/// <summary>
	/// 獲得アイテムの演出を初期化
	/// </summary>
	private void InitializeDropItemRendition()
	{
		// GetDropItemRenditionの演出オブジェクトをオンにする
		RefGetDropItemRenditionData.DropItemRenditionObj.SetActive(true);

		// データの高さを設定
		float dataHeight = (BattleResultManager.GetNowQuestResultData().ClearQuestGroup.Type == DRData.EQuestType.Gate) ?
			RefGetDropItemRenditionData.GateQuestDataHeight :
			RefGetDropItemRenditionData.NormalDataHeight;

		// アイテムを取得していなければラベルを表示
		IsNoGetItem = BattleResultManager.GetNowQuestResultData().DropInfos.Count <= 0;
		// With an empty DropInfos list the "no item" label is shown, and StartDropItemRendition
		// shows the next button instead of a list.
		RefGetDropItemRenditionData.NoItemLabelObj.SetActive(IsNoGetItem);

		// リストの表示位置を初期化
		RefGetDropItemRenditionData.GetDropItemRendition.ResetGroupDataPosition();
		// The list parent goes back to x 0, undoing a slide-out left from an earlier result.
		RefGetDropItemRenditionData.ListParentTweenPosition.gameObject.transform.localPosition =
			new Vector3(0f, RefGetDropItemRenditionData.ListParentHeight, 0f);

		// Tweenを設定
		TweenMoveRendition(
			RefGetDropItemRenditionData.DataTweenPosition,
			0.2f,
			800f,
			0f,
			dataHeight,
			"StartDropItemRendition");
	}

	/// <summary>
	/// 獲得アイテム演出リストのデータ表示位置を初期化
	/// </summary>
	private void ResetDropItemRendition()
	{
		// Called when the page slide-out ends: the group positions are reset before the list
		// parent returns.
		RefGetDropItemRenditionData.GetDropItemRendition.ResetGroupDataPosition();
		RefGetDropItemRenditionData.ListParentTweenPosition.gameObject.transform.localPosition =
			new Vector3(0f, RefGetDropItemRenditionData.ListParentHeight, 0f);

		// With zero delay, the list slides in from x 800, and StartDropItemRendition fills it with
		// the page at NowListIndex.
		TweenMoveRendition(
			RefGetDropItemRenditionData.ListParentTweenPosition,
			0f,
			800f,
			0f,
			RefGetDropItemRenditionData.ListParentHeight,
			"StartDropItemRendition");
	}

	/// <summary>
	/// 基礎演出UIデータの位置を右画面位置にリセットする
	/// </summary>
	private void ResetRenditionDataPosition()
	{
		// Each panel root is parked at x 800 so it stays off screen until its own stage slides it
		// in.
		RefQuestRenditionData.QuestRenditionObj.transform.localPosition =
			new Vector3(800f, 0f, 0f);

		RefGoldRenditionData.GoldRenditionObj.transform.localPosition =
			new Vector3(800f, 0f, 0f);

		RefSpecialPointRenditionData.SpecialPointRenditionObj.transform.localPosition =
			new Vector3(800f, 0f, 0f);

		RefExpRenditionData.ExpRenditionObj.transform.localPosition =
			new Vector3(800f, 0f, 0f);

		RefGetDropItemRenditionData.DropItemRenditionObj.transform.localPosition =
			new Vector3(800f, 0f, 0f);
	}

	/// <summary>
	/// Gold演出開始時反映
	/// </summary>
	private void StartGoldRendition()
	{
		// コルーチンを呼び出し値を加算していく
		TempCountUpData.BaseValue = NowCountUpValue;
		// BaseValue is 0 here because Initialize reset NowCountUpValue, so the label counts the
		// gold gained rather than a total.
		TempCountUpData.TargetValue = BattleResultManager.GetNowQuestResultData().DropGold;
		// This must match the private method's name exactly, because it is called through
		// SendMessage.
		TempCountUpData.CallWhenFinished = "FinishedGoldCountUp";

		// Started by name so that the skip handlers' StopCoroutine("CountUpValue") can stop it.
		StartCoroutine("CountUpValue", TempCountUpData);

		// スキップボタンをアクティブにする
		RefGoldRenditionData.CountUpSkipButtonObj.SetActive(true);
	}

	/// <summary>
	/// Gold演出終了時の反映
	/// </summary>
	private void FinishedGoldCountUp()
	{
		// スキップボタンを非アクティブにする
		RefGoldRenditionData.CountUpSkipButtonObj.SetActive(false);

		// Gold演出の数値を割り出したゴールドに変更する
		RefGoldRenditionData.GoldValueLabel.text = BattleResultManager.GetNowQuestResultData().DropGold.ToString("D8");

		// 持っているゴールド情報を変更
		DRSharedUIUtility.GetHeaderResultData().Gold =
			BattleResultManager.GetNowQuestResultData().BeforeUserInfo.Gold
			+ BattleResultManager.GetNowQuestResultData().DropGold;

		// 後処理を呼び出す
		FinishedRendition();
	}

	/// <summary>
	/// 激戦Point演出開始時反映
	/// </summary>
	private void StartSpecialPointRendition()
	{
		// 報酬獲得の初期設定
		IsGetSpecialPointReward = false;

		// 引く前の値をコピーしておく
		int targetValue = (int)NowCountUpValue + GotSpecialPointValue;

		// 報酬が存在すれば出来事報酬を取得ずみだったりする関係で値を調整する
		if (SpecialPointRange.NextRewards.Count > 0)
		{
			// 次のPoint以上であれば報酬を得ている
			IsGetSpecialPointReward = targetValue >= SpecialPointRange.NextPoint;

			// 今回得た値を計算なおし
			GotSpecialPointValue = IsGetSpecialPointReward ?
				GotSpecialPointValue - (SpecialPointRange.NextPoint - (int)NowCountUpValue) :
				0;

			// 最大値を修正数値のに変更する
			targetValue = IsGetSpecialPointReward ? SpecialPointRange.NextPoint : targetValue;
		}
		
		// コルーチンを呼び出し値を加算していく
		TempCountUpData.BaseValue = NowCountUpValue;
		// The target is capped at the next reward threshold. Example: now 120, gained 50, so the
		// target is 170. With NextPoint 150 and rewards present, a reward is due:
		// GotSpecialPointValue becomes 50 - (150 - 120) = 20 and the target becomes 150. Closing
		// the popup reruns this method from 150 with 20 left, checked against the refetched range.
		// When no reward is crossed, the remainder becomes 0.
		TempCountUpData.TargetValue = targetValue;
		// The finish method reads TargetValue back from TempCountUpData to settle the display.
		TempCountUpData.CallWhenFinished = "FinishedSpecialPointCountUp";

		// Started by name so that OnSpecialPointCountUpSkipButtonClick can stop it.
		StartCoroutine("CountUpValue", TempCountUpData);

		// スキップボタンをアクティブにする
		RefSpecialPointRenditionData.CountUpSkipButtonObj.SetActive(true);
	}

	/// <summary>
	/// 激戦P演出終了時の反映
	/// </summary>
	private void FinishedSpecialPointCountUp()
	{
		// スキップボタンを非アクティブにする
		RefSpecialPointRenditionData.CountUpSkipButtonObj.SetActive(false);

		// 激戦P演出の数値を割り出した値に変更する
		NowCountUpValue = TempCountUpData.TargetValue;

		// The label shows the total gained since BeforeUserInfo, not only this segment of the
		// count.
		RefSpecialPointRenditionData.SpecialPointValueLabel.text =
			((int)NowCountUpValue - BattleResultManager.GetNowQuestResultData().BeforeUserInfo.SpecialQuestPoint).ToString("D8");

		UpdateUserSpecialPointUI((int)NowCountUpValue);

		// 報酬獲得がなければ次の演出に移行してしまう
		if(!IsGetSpecialPointReward)
		{
			// Without a reward the stage ends here. Otherwise the range is refetched for the
			// reached value, so the popup and the next loop use the following band.
			BattleResultManager.NextRenditionStart();
			return;
		}

		// 現在の激戦Ruleの情報を取ってくる
		SpecialPointRange =
			BattleResultManager.GetNowQuestResultData().ClearQuestGroup.SpecialPointTable.GetPointRange((int)NowCountUpValue);

		// SEを鳴らす
		SysGame.Sound.PlaySE("SE_UI_SpecialPoint");

		// 報酬獲得演出オブジェクトを有効化する
		RefSpecialPointRenditionData.SpecialPointRewardGetEffectObj.SetActive(true);

		// 報酬詳細ボタンを表示
		RefSpecialPointRenditionData.SpecialPointButtonObj.SetActive(true);

		// Clears the guard so the tap that opens the reward popup is accepted.
		IsSkipButtonClick = false;
	}

	/// <summary>
	/// Exp演出開始時反映
	/// </summary>
	private void StartExpRendition()
	{
		// Rankupしたかどうかの判定
		IsRankUp = false;

		// 引く前の値をコピーしておく
		int targetValue = (int)NowCountUpValue + GotExpValue;

		// 次のRankが存在していれば調整する
		if(NextRankTable != null)
		{
			// 次のレベルの経験値以上であればRankup
			IsRankUp = targetValue >= DRData.DRDataManager.Instance.TableManager.GetLevelUp(NowCountUpUserRank + 1).Exp;

			// 今回得た経験値を計算なおし
			GotExpValue = IsRankUp ?
				GotExpValue - (NextRankTable.Exp - (int)NowCountUpValue) :
				0;

			// 最大値を修正数値のに変更する
			targetValue = IsRankUp ? NextRankTable.Exp : targetValue;
		}

		// コルーチンを呼び出し値を加算していく
		TempCountUpData.BaseValue = NowCountUpValue;
		// The target is capped at the next rank's Exp. Example: current 1200, gained 800, so the
		// target is 2000. With a next rank at 1500 this is a rank up: GotExpValue becomes 800 -
		// (1500 - 1200) = 500 and the target becomes 1500. After the popup, a rerun from 1500
		// against a next rank at 2200 gives no rank up and a target of 2000.
		TempCountUpData.TargetValue = targetValue;
		// Read back through SendMessage, so this must stay in step with the method's name.
		TempCountUpData.CallWhenFinished = "FinishedExpCountUp";

		// Started by name for OnExpCountUpSkipButtonClick's StopCoroutine.
		StartCoroutine("CountUpValue", TempCountUpData);

		// スキップボタンをアクティブにする
		RefExpRenditionData.CountUpSkipButtonObj.SetActive(true);
	}

	/// <summary>
	/// Exp演出終了時の反映
	/// </summary>
	private void FinishedExpCountUp()
	{
		// スキップボタンを非アクティブにする
		RefExpRenditionData.CountUpSkipButtonObj.SetActive(false);

		// Exp演出の数値を割り出した経験値に変更する
		NowCountUpValue = TempCountUpData.TargetValue;

		// 経験値をPopUpに渡して計算させておく
		DRSharedUIUtility.GetHeaderResultData().Rank = NowCountUpUserRank;
		// The header gets the counted rank and exp before any popup is shown.
		DRSharedUIUtility.GetHeaderResultData().Exp = (int)NowCountUpValue;

		// 最終的な経験値のみ取得経験値として表示させる
		RefExpRenditionData.ExpValueLabel.text =
			((int)NowCountUpValue - BattleResultManager.GetNowQuestResultData().BeforeUserInfo.Exp).ToString("D8");

		// UserRankとExpを更新
		UpdateUserRankExpUI((int)NowCountUpValue);

		// Rankが上がっていなければ処理を終了
		if (!IsRankUp)
		{
			// Without a rank up, the label, gauge and header are replaced by AfterUserInfo.Exp, so
			// the final gain shown is After minus Before whatever value the count stopped at.
			DRPutQuestResultNetworkData networkData = BattleResultManager.GetNowQuestResultData();
			int userExp = networkData.AfterUserInfo.Exp;

			// 経験値をPopUpに渡して計算させておく
			DRSharedUIUtility.GetHeaderResultData().Exp = userExp;

			// 最終的な経験値のみ取得経験値として表示させる
			UpdateUserRankExpUI(userExp);

			// 最終的な経験値のみ取得経験値として表示させる
			RefExpRenditionData.ExpValueLabel.text =
				(userExp - networkData.BeforeUserInfo.Exp).ToString("D8");


			// 演出を開始
			BattleResultManager.NextRenditionStart();
			// Returns before the rank tables move, so they stay on the final rank.
			return;
		}

		// 現在上がっているRankの情報を取ってくる
		NowCountUpUserRank++;
		// Both tables move up one rank. NowRankTable is now the rank just reached, whose rewards
		// the popup shows.
		NowRankTable = DRData.DRDataManager.Instance.TableManager.GetLevelUp(NowCountUpUserRank);

		// 次のRankの情報を取ってくる
		NextRankTable = DRData.DRDataManager.Instance.TableManager.GetLevelUp(NowCountUpUserRank + 1);

		// SEを鳴らす
		SysGame.Sound.PlaySE("SE_UI_RankUp");

		// RankUp演出オブジェクトを有効化する
		RefExpRenditionData.RankUpEffectObj.SetActive(true);

		// RankUp画面を閲覧するか確認するためのボタンを表示させる
		RefExpRenditionData.RankUpButtonObj.SetActive(true);

		// Clears the guard so the tap on the rank up screen is accepted.
		IsSkipButtonClick = false;
	}

	/// <summary>
	/// 獲得アイテム演出開始時反映
	/// </summary>
	private void StartDropItemRendition()
	{
		// アイテムが取れない
		if (IsNoGetItem)
		{
			// With no drops the list is cleared and the next button is enabled, so the player can
			// tap on.
			RefGetDropItemRenditionData.GetDropItemRendition.ResetItemGroupList();
			RefGetDropItemRenditionData.GetDropItemRendition.SwitchScreenNextButton(true);
			return;
		}

		// 何までのインデックスを取得するのか
		int getTargetIndex = NowListIndex + 15;

		// リストの最後のインデックス
		int listEndIndex = BattleResultManager.GetNowQuestResultData().DropInfos.Count - 1;

		// 表示するリストを構成
		List<DRPutQuestResultNetworkData.DropInfo> dropItemList = new List<DRPutQuestResultNetworkData.DropInfo>();
		// Builds up to 15 entries from NowListIndex and stops at the last index. Example: 32 drops
		// with NowListIndex 30 gives a limit of 45 and an end index of 31, so only items 30 and 31
		// are added.
		for(int i = NowListIndex; i < getTargetIndex; i++)
		{
			// 範囲を超えていれば終了
			if(i > listEndIndex)
			{
				break;
			}

			// リストに追加する
			dropItemList.Add(BattleResultManager.GetNowQuestResultData().DropInfos[i]);
		}

		// The page list is handed to the drop item rendition component, which shows it.
		RefGetDropItemRenditionData.GetDropItemRendition.Initialize(dropItemList);
	}

	/// <summary>
	/// 演出が終わった後の処理
	/// </summary>
	private void FinishedRendition()
	{
		// 演出を開始
		BattleResultManager.NextRenditionStart();
	}

	//--------------------------------------------------------------
	//  Coroutine.
	//--------------------------------------------------------------

	/// <summary>
	/// 値を増加させていくまでの時間
	/// </summary>
	private IEnumerator CountUpValue(CountUpData data)
	{
		// The 0.2 s pause leaves the value untouched. A skip during the pause still ends the
		// stage, because the finish methods do not depend on the count having run.
		yield return new WaitForSeconds(0.2f);

		// 演出開始時のベースになる値を入れる
		NowCountUpValue = data.BaseValue;

		// The value rises by 500 per second and MoveTowards stops it exactly on the target.
		// Counting 1200 gold takes about 2.4 s after the pause. If the target is not above the
		// base, as with zero gold, the loop is skipped and the finish method runs at once.
		while (NowCountUpValue < data.TargetValue)
		{
			// 値を増加する演出を再生
			NowCountUpValue = Mathf.MoveTowards(NowCountUpValue, data.TargetValue, Time.deltaTime * 500f);

			// SEを鳴らす
			SysGame.Sound.PlaySE("SE_UI_Count");

			// 結果のデータを更新
			UpdateResultData();

			// Waits one frame. After the loop, SendMessage calls the method named in
			// CallWhenFinished on this GameObject.
			yield return 0;
		}

		// 指定した関数を呼び出して終了
		gameObject.SendMessage(data.CallWhenFinished);
	}

	//--------------------------------------------------------------
	//  共通関数.
	//--------------------------------------------------------------

	/// <summary>
	/// 結果のデータを更新
	/// </summary>
	private void UpdateResultData()
	{
		// 演出の種類によって、演出を切り替え
		switch(RenditionData.RenditionTypeID)
		{
		case DRBattleResultManager.ResultRenditionTypeID.GetGold:
			// The label shows the counted gold, and the header gold becomes the before gold plus
			// the counted amount.
			RefGoldRenditionData.GoldValueLabel.text = ((int)NowCountUpValue).ToString("D8");

			// 持っているゴールド情報を変更
			DRSharedUIUtility.GetHeaderResultData().Gold =
				BattleResultManager.GetNowQuestResultData().BeforeUserInfo.Gold
				+ (int)NowCountUpValue;
			break;

		case DRBattleResultManager.ResultRenditionTypeID.GetSpecialPoint:
			// The displayed gain is the counted total minus the before points; for example, a
			// count at 140 from 120 shows "00000020".
			RefSpecialPointRenditionData.SpecialPointValueLabel.text =
				((int)NowCountUpValue - BattleResultManager.GetNowQuestResultData().BeforeUserInfo.SpecialQuestPoint).ToString("D8");

			// Refreshes the total, the remaining points and the gauge against the current
			// SpecialPointRange.
			UpdateUserSpecialPointUI((int)NowCountUpValue);
			break;

		case DRBattleResultManager.ResultRenditionTypeID.GetExp:
			// The header exp tracks the running value, so the header and the gauge move together
			// with the label.
			RefExpRenditionData.ExpValueLabel.text =
				((int)NowCountUpValue - BattleResultManager.GetNowQuestResultData().BeforeUserInfo.Exp).ToString("D8");

			// 経験値をPopUpに渡して計算させておく
			DRSharedUIUtility.GetHeaderResultData().Exp = (int)NowCountUpValue;
			UpdateUserRankExpUI((int)NowCountUpValue);

			break;

		// The dropped item stage never counts, so nothing is refreshed.
		case DRBattleResultManager.ResultRenditionTypeID.GetDropItem:
			break;
		}
	}

	/// <summary>
	/// UserのRankとExpのUIを更新
	/// </summary>
	private void UpdateUserRankExpUI(int nowExp)
	{
		// 次のRankまでの総合経験値を計算とゲージの値を求める
		if(NextRankTable != null)
		{
			// Example: NowRankTable.Exp 1000, NextRankTable.Exp 1500, current 1200 gives 300
			// remaining and a gauge of 0.4. InverseLerp clamps the gauge to the range 0 to 1.
			int allExp = NextRankTable.Exp - nowExp;
			RefExpRenditionData.RemainingExpValueLabel.text = string.Format(Localization.Get("Common_Remainder"), allExp.ToString("D8"));
			RefExpRenditionData.ExpGaugeSlider.value = Mathf.InverseLerp(NowRankTable.Exp, NextRankTable.Exp, nowExp);
		}
		else
		{
			RefExpRenditionData.RemainingExpValueLabel.text = string.Empty;
			// At the last rank the label is blank and the gauge is empty.
			RefExpRenditionData.ExpGaugeSlider.value = 0f;
		}
	}

	/// <summary>
	/// User激戦PのUIを更新
	/// </summary>
	private void UpdateUserSpecialPointUI(int nowSpecialPoint)
	{
		// The total is always shown with eight zero-padded digits.
		RefSpecialPointRenditionData.TotalSpecialPointValueLabel.text = nowSpecialPoint.ToString("D8");

		if(SpecialPointRange.NextRewards.Count > 0)
		{
			// Example: PrevPoint 100, NextPoint 150, current 120 gives 30 remaining and a gauge of
			// 0.4.
			int nowValue = SpecialPointRange.NextPoint - nowSpecialPoint;
			RefSpecialPointRenditionData.RemainingSpecialPointValueLabel.text = string.Format(Localization.Get("Common_Remainder"), nowValue.ToString("D8"));
			RefSpecialPointRenditionData.SpecialPointGaugeSlider.value = Mathf.InverseLerp(SpecialPointRange.PrevPoint, SpecialPointRange.NextPoint, nowSpecialPoint);
		}
		else
		{
			// With no next rewards the remaining label is blank and the gauge is 0.
			RefSpecialPointRenditionData.RemainingSpecialPointValueLabel.text = string.Empty;
			RefSpecialPointRenditionData.SpecialPointGaugeSlider.value = 0f;
		}
	}

	//--------------------------------------------------------------
	//  共通関数.
	//--------------------------------------------------------------

	/// <summary>
	/// 報酬を表示するためのPopUpを作成
	/// </summary>
	private void CreateGetRewardViewPopUp(DRGetRewardViewPopUp.RewardTypeID type)
	{
		// PopUpを作成
		GameObject popUpObj = DRUtility.Instantiate(RefGetRewardViewPopUpObj, gameObject.transform);

		// 初期化データを作成
		DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();

		// PopUpが閉じる時のデリゲートを作成
		DRCommonPopUpUIBase.OnCloseDelegateType callOnClose = new DRCommonPopUpUIBase.OnCloseDelegateType
		(
			delegate
			{
				// The close delegate captures type and resumes the matching count from the
				// remainder computed before the pause.
				switch(type)
				{
					// Rankup時の報酬
				case DRGetRewardViewPopUp.RewardTypeID.RankUp:
					DRSharedUIUtility.GetHeaderResultData().Rank = NowCountUpUserRank;
					DRSharedUIUtility.GetHeaderResultData().Exp = (int)NowCountUpValue;
					// Looks for a released support slot whose ReleaseLevel equals the rank just
					// reached. The first match opens the unlock popup and returns without clearing
					// the guard, because that popup's own close delegate resumes the count.
					for(int i = 0; i < BattleResultManager.GetNowQuestResultData().AfterUserInfo.SupportSlotInfoList.Count; i++)
					{
						// 開放されていないスキルスロットは飛ばす
						if(!BattleResultManager.GetNowQuestResultData().AfterUserInfo.SupportSlotInfoList[i].IsReleased)
						{
							continue;
						}

						// 現在解放しているスキルスロットでなければ進む
						if(NowCountUpUserRank != BattleResultManager.GetNowQuestResultData().AfterUserInfo.SupportSlotInfoList[i].ReleaseLevel)
						{
							continue;
						}

						// スキル解放演出
						CreateUnlockSupportSlotPopUp();
						return;
					}
					// No slot unlocked at this rank, so the experience count resumes with the
					// remaining GotExpValue.
					StartExpRendition();
					break;

					// 激戦P時の報酬
				case DRGetRewardViewPopUp.RewardTypeID.SpecialPoint:
					// The rerun compares the remaining points with the band that was refetched
					// after the reward.
					StartSpecialPointRendition();
					break;
				}

				// Taps are allowed again once the count has resumed.
				IsSkipButtonClick = false;
			}
		);

		// PopUpWindowのデータを作成
		settings.Panel = popUpObj.GetComponent<UIPanel>();
		// Places the popup at (0, 5) instead of centering it.
		settings.CenterPanel = false;
		settings.Location = new Vector2(0f, 5f);
		settings.OnCloseDelegate = callOnClose;		// 設定

		// PopUpWindowのComponentを取得
		DRGetRewardViewPopUp popUp = popUpObj.GetComponent<DRGetRewardViewPopUp>();
		popUp.Settings = settings;
		// Initialize receives the reward type before the reward lists are set below.
		popUp.Initialize(type);	// 表示する報酬の種類を変更

		switch(type)
		{
		case DRGetRewardViewPopUp.RewardTypeID.RankUp:
			
			// 報酬詳細ボタンを非表示
			RefExpRenditionData.RankUpButtonObj.SetActive(false);

			// 次のRankがあるとき、表示したいデータを取り出す
			List<DRData.DRReward> nextChangeRewardList = null;
			// At the last rank the next reward list stays null and the next rank stays 0.
			int nextRank = 0;
			if(NextRankTable != null)
			{
				nextChangeRewardList = NextRankTable.RewardSet.RewardList;
				nextRank = NextRankTable.Level;
			}

			// 獲得LvUp報酬とNext報酬の設定
			popUp.SettingGetRewardData(NowRankTable.RewardSet.RewardList, NowRankTable.Level);
			// The "get" side uses NowRankTable, which FinishedExpCountUp already moved to the rank
			// just reached.
			popUp.SettingNextRewardData(nextChangeRewardList, nextRank);
			break;

		case DRGetRewardViewPopUp.RewardTypeID.SpecialPoint:
			
			// 報酬詳細ボタンを非表示
			RefSpecialPointRenditionData.SpecialPointButtonObj.SetActive(false);

			// 獲得激戦P報酬とNext報酬の設定
			popUp.SettingGetRewardData(SpecialPointRange.PrevRewards, SpecialPointRange.PrevPoint);
			// PrevRewards and PrevPoint describe the band just reached, because
			// FinishedSpecialPointCountUp refetched the range at the threshold.
			popUp.SettingNextRewardData(SpecialPointRange.NextRewards, SpecialPointRange.NextPoint);
			break;
		}

		// PopUpを追加
		DRPopUpUtility.Add(settings);

		// SEを鳴らす
		SysGame.Sound.PlaySE("SE_UI_GetReward");
	}

	/// <summary>
	/// スキルスロットを解放時のPopUpを作成
	/// </summary>
	private void CreateUnlockSupportSlotPopUp()
	{
		// PopUpを作成
		GameObject popUpObj = DRUtility.Instantiate(RefExpRenditionData.UnlockSupportSlotPopUpObj, gameObject.transform);

		// 初期化データを作成
		DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();

		// PopUpが閉じる時のデリゲートを作成
		DRCommonPopUpUIBase.OnCloseDelegateType callOnClose = new DRCommonPopUpUIBase.OnCloseDelegateType
		(
			delegate
			{
				// Closing the unlock popup resumes the experience count, which may stop at the
				// next rank up.
				StartExpRendition();
				IsSkipButtonClick = false;
			}
		);

		// PopUpWindowのデータを作成
		settings.Panel = popUpObj.GetComponent<UIPanel>();
		settings.CenterPanel = false;
		settings.Location = new Vector2(0f, 5f);
		settings.OnCloseDelegate = callOnClose;		// 設定

		// PopUpWindowのComponentを取得
		DRPopUpWindowBase popUp = popUpObj.GetComponent<DRPopUpWindowBase>();
		// Only the base window settings are set; this popup receives no reward data.
		popUp.Settings = settings;

		// PopUpを追加
		DRPopUpUtility.Add(settings);

		// SEを鳴らす
		SysGame.Sound.PlaySE("SE_UI_GetReward");
	}

	/// <summary>
	/// BaseRenditionのUIを左画面位置まで移動させる
	/// </summary>
	private void AllMoveBaseRenditionUI()
	{
		// Tweenを設定
		float questDataHeight = BattleResultManager.IsSpecialPointQuest ?
			RefQuestRenditionData.SpecialPointHeight :
			RefQuestRenditionData.NormalHeight;

		// Every panel slides from x 0 to x -800 with no delay, each at its own y. Only the dropped
		// item tween names FinishedRendition.
		TweenMoveRendition(
			RefQuestRenditionData.DataTweenPosition,
			0f,
			0f,
			-800f,
			questDataHeight,
			string.Empty);

		// 激戦Ruleでなければ
		if(!BattleResultManager.IsSpecialPointQuest)
		{
			// On a special point quest the gold panel is left in place, and the special point
			// panel below slides instead.
			TweenMoveRendition(
				RefGoldRenditionData.DataTweenPosition,
				0f,
				0f,
				-800f,
				RefGoldRenditionData.DataHeight,
				string.Empty);
		}

		// 激戦Ruleであれば
		if(BattleResultManager.IsSpecialPointQuest)
		{
			// 激戦Pの演出
			TweenMoveRendition(
				RefSpecialPointRenditionData.DataTweenPosition,
				0f,
				0f,
				-800f,
				RefSpecialPointRenditionData.DataHeight,
				string.Empty);
		}

		// 経験値の演出
		float expRenditionHeight = BattleResultManager.IsSpecialPointQuest ?
			RefExpRenditionData.SpecialPointHeight :
			RefExpRenditionData.NormalHeight;

		TweenMoveRendition(
			RefExpRenditionData.DataTweenPosition,
			0f,
			0f,
			-800f,
			expRenditionHeight,
			string.Empty);

		
		// 獲得アイテムの演出
		float dataHeight = (BattleResultManager.GetNowQuestResultData().ClearQuestGroup.Type == DRData.EQuestType.Gate) ?
			RefGetDropItemRenditionData.GateQuestDataHeight :
			RefGetDropItemRenditionData.NormalDataHeight;

		// The last tween's finish method hands control back to BattleResultManager.
		TweenMoveRendition
		(
			RefGetDropItemRenditionData.DataTweenPosition,
			0f,
			0f,
			-800f,
			dataHeight,
			"FinishedRendition"
		);
	}

	/// <summary>
	/// リザルトのTweenを動かす処理
	/// </summary>
	private void TweenMoveRendition(TweenPosition tween, float delay, float startPosX, float endPosX, float dataHeight, string callWhenFinished)
	{
		// Start and end share dataHeight, so only x changes. This GameObject and the method name
		// are handed on, and every stage chains to its next method through them.
		DRCommonUIUtility.PlayTweenPosition(
			tween,
			delay,
			new Vector3(startPosX, dataHeight, 0f),
			new Vector3(endPosX, dataHeight, 0f),
			gameObject,
			callWhenFinished);
	}
}
