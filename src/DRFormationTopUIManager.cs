/*
 * Runs the formation top screen. When the scene starts, it clears temporary data left by the
 * synthesis, evolution, reincarnation and sale flows, caches the party list, starts a repeating
 * synthesis-event check, and may open mission-achievement popups. When the scene finishes, it
 * stops that check and the all-event tween. Each button handler sets up the unit-select or
 * equipment-select utility with its list, UI and select types, a scene name and a text key, then
 * changes scene using SlideFadeUIData. The event check chooses between a single-event banner and
 * the all-event tween controller and writes a countdown of the remaining time.
 */
using System;
using UnityEngine;


/// <summary>
/// フォーメーショントップ用UIマネージャー
/// </summary>
public class DRFormationTopUIManager : MonoBehaviour
{
	/// <summary>
	/// 合成イベント表示オブジェクト
	/// </summary>
	public GameObject RefSyntheticEventObj;
	/// <summary>
	/// 合成イベントのカウントダウンラベル
	/// </summary>
	public UILabel RefSyntheticEventCountDownLabel;
	/// <summary>
	/// 合成イベント種別のスプライト
	/// </summary>
	public UISprite RefSyntheticEventSprite;
	/// <summary>
	/// 全イベント中の時のタイトルやカウントダウン切り替わり
	/// </summary>
	public DRAllSyntheticEventTweenController RefAllEventTweenController;
	/// <summary>
	/// パーティリスト管理管理
	/// </summary>
	public DRPartyListManager RefPartyListManager;

	/// <summary>
	/// [冒険の書]達成ミッションポップアップ
	/// </summary>
	public GameObject RefAchievementMissionPopUpObj;

	/// <summary>
	/// Passed to every scene change made from this screen.
	/// </summary>
	public DRUIMoveSceneStart SlideFadeUIData;

	/// <summary>
	/// シーン開始時
	/// </summary>
	private void OnStartScene()
	{
		// 編成メニュー用リストを初期化
		DRFormationDataListUIUtility.Reset();

		// 合成イベントチェック
		InvokeRepeating("CheckSyntheticEvent", 1.0f, 10.0f);
		// InvokeRepeating first fires after 1 second and then every 10 seconds; this direct call
		// fills the banner right away instead of after that delay.
		CheckSyntheticEvent();

		// Reset so each of these flows starts from fresh selections when entered from this screen.
		DRTemporaryGameData.ReinforcedSyntheticData.ResetReinforcedSyntheticData();
		DRTemporaryGameData.EvolutionData.ResetEvolutionData();
		DRTemporaryGameData.ReincarnationData.ResetReincarnationData();
		DRTemporaryGameData.SaleUnitData.ResetSaleUnitData();

		// 前回の画面での選択情報保持
		DRTemporaryGameData.PreviousScrollData.ResetPreviousScrollData(DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);
		DRTemporaryGameData.FormationEquipmentData.ResetPreviousScrollData();

		// パーティ編成データの一時保存データ生成
		DRTemporaryGameData.SelectPartyUnitData.CachePartyListData();

		// 装備なしを選択
		DRTemporaryGameData.FormationEquipmentData.ResetSelectAttachEquipTargetUnitData();

		// 達成ミッションポップアップ作成
		CreateAchievementMissionPopUp();
	}

	/// <summary>
	/// シーン終了時
	/// </summary>
	private void OnFinishScene()
	{
		// Cancels the repeating check so it does not keep running after the scene ends.
		if (IsInvoking("CheckSyntheticEvent"))
		{
			CancelInvoke("CheckSyntheticEvent");
		}

		// Stops the all-event tween as well, since CheckSyntheticEvent may have started it.
		RefAllEventTweenController.Stop();
	}

	/// <summary>
	/// パーティ編成ボタンをタップした時の処理
	/// </summary>
	public void OnPartyFormationButton()
	{
		// The unit-list handlers differ only in the UI type, select type and text key passed here;
		// the scene change that follows is the same for all of them.
		DRFormationDataListUIUtility.SetUpUnitSelectUI(
			DRFormationDataListUIUtility.ListTypeID.Unit, DRFormationDataListUIUtility.UITypeID.PartyUnitSelect, DRFormationDataListUIUtility.SelectTypeID.SoloParty,
			"FormationTopScene", "Formation_UnitSelect_Deck");

		UnitSelectSceneChange();
	}

	/// <summary>
	/// フレンド編成ボタンをタップした時の処理
	/// </summary>
	public void OnSupportFormationButton()
	{
		// Goes straight to the support scene with no list setup.
		DRCommonUIUtility.ChangeScene("SupportFormationScene", SlideFadeUIData);
	}

	/// <summary>
	/// 装備管理ボタンをタップした時の処理
	/// </summary>
	public void OnEquipmentButton()
	{
		// 装備選択情報クリア
		DRTemporaryGameData.FormationEquipmentData.ResetSelectEquipmentData();

		// 装備しているか未装備かのフラグをリセットする。（別シーンなのでデータからはじめに戻る）
		DRTemporaryGameData.FormationEquipmentData.ResetSelectAttachEquipTargetUnitData();
		// An empty string clears any stored back-scene data before the equipment flow starts.
		DRTemporaryGameData.FormationEquipmentData.SetBackSceneData(string.Empty);

		//装備種類重複チェック用データ初期化
		DRData.DRDataManager.Instance.EquipmentManager.CheckedUserEquipments(null);

		// セットアップして転移
		DREquipmentSelectUIUtility.SetUpEquipmentSelectUI(
			DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment,
			"FormationTopScene", "Formation_EquipmentSelect_Select");
		// The equipment list is set up above before the scene changes.
		DRCommonUIUtility.ChangeScene("EquipmentSelectScene", SlideFadeUIData);
	}

	/// <summary>
	/// 限界突破ボタンをタップした時の処理
	/// </summary>
	public void OnReinforcedSyntheticButton()
	{
		DRFormationDataListUIUtility.SetUpUnitSelectUI(
			DRFormationDataListUIUtility.ListTypeID.Unit, DRFormationDataListUIUtility.UITypeID.BaseUnitSelect, DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticBase,
			"FormationTopScene", "Formation_UnitSelect_Base");

		UnitSelectSceneChange();
	}

	/// <summary>
	/// 進化パターン選択ボタンをタップした時の処理
	/// </summary>
	public void OnEvolutionPatternSelectButton()
	{
		DRFormationDataListUIUtility.SetUpUnitSelectUI(
			DRFormationDataListUIUtility.ListTypeID.Unit, DRFormationDataListUIUtility.UITypeID.BaseUnitSelect, DRFormationDataListUIUtility.SelectTypeID.EvolutionBase,
			"FormationTopScene", "Formation_UnitSelect_Evolution");

		UnitSelectSceneChange();
	}

	/// <summary>
	/// ユニット売却ボタンをタップした時の処理
	/// </summary>
	public void OnUnitSaleButton()
	{
		DRFormationDataListUIUtility.SetUpUnitSelectUI(
			DRFormationDataListUIUtility.ListTypeID.Unit, DRFormationDataListUIUtility.UITypeID.SaleUnitSelect, DRFormationDataListUIUtility.SelectTypeID.Sale,
			"FormationTopScene", "Common_Sale");

		UnitSelectSceneChange();
	}

	/// <summary>
	/// 保有ユニットボタンをタップした時の処理
	/// </summary>
	public void OnPossessionUnitListButton()
	{
		DRFormationDataListUIUtility.SetUpUnitSelectUI(
			DRFormationDataListUIUtility.ListTypeID.Unit, DRFormationDataListUIUtility.UITypeID.PossessionUnitList, DRFormationDataListUIUtility.SelectTypeID.Posession,
			"FormationTopScene", "Common_List");

		UnitSelectSceneChange();
	}

	/// <summary>
	/// 図鑑ボタンをタップした際の処理
	/// </summary>
	public void OnPictorialBookButton()
	{
		DRFormationDataListUIUtility.SetUpUnitSelectUI(
			DRFormationDataListUIUtility.ListTypeID.Unit, DRFormationDataListUIUtility.UITypeID.PictorialBook, DRFormationDataListUIUtility.SelectTypeID.PictorialBook,
			"FormationTopScene", "Formation_UnitSelect_PictureBook");

		UnitSelectSceneChange();
	}

	/// <summary>
	/// ユニット選択シーンに遷移する
	/// </summary>
	public void UnitSelectSceneChange()
	{
		DRCommonUIUtility.ChangeScene("UnitSelectScene", SlideFadeUIData);
	}

	/// <summary>
	/// 合成イベントのチェック
	/// </summary>
	private void CheckSyntheticEvent()
	{
		// The banner and the tween stay hidden while there is no active event or the tutorial is
		// unfinished.
		if (DRData.DRDataManager.Instance.MiscManager.ActiveCompositionEvent == null || !DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
		{
			SetSyntheticEventObjActive(false);
			RefAllEventTweenController.Stop();
			return;
		}

		// SkillLevel and Experience use the single banner with their own sprite and colour; All
		// uses the tween controller instead; None hides both.
		switch (DRData.DRDataManager.Instance.MiscManager.ActiveCompositionEvent.EventType)
		{
		case DRData.ECompositionEventType.None:
			SetSyntheticEventObjActive(false);
			RefAllEventTweenController.Stop();
			break;
		case DRData.ECompositionEventType.SkillLevel:
			// MakePixelPerfect resizes the sprite to the new sprite's own size.
			RefSyntheticEventSprite.spriteName = "Card_Txt_SkillUp";
			RefSyntheticEventSprite.MakePixelPerfect();
			// Blue countdown text (RGB 0, 40, 173 out of 255).
			RefSyntheticEventCountDownLabel.color = new Color(0.0f, 40.0f / 255, 173.0f / 255, 1);
			SetSyntheticEventObjActive(true);
			UpdateCountDownLabel(RefSyntheticEventCountDownLabel);
			// Stops the tween in case an earlier check had started it for an All event.
			RefAllEventTweenController.Stop();
			break;
		case DRData.ECompositionEventType.Experience:
			RefSyntheticEventSprite.spriteName = "Card_Txt_SuccessRate";
			RefSyntheticEventSprite.MakePixelPerfect();
			// Orange countdown text (RGB 255, 66, 0).
			RefSyntheticEventCountDownLabel.color = new Color(1, 66.0f / 255, 0.0f, 1);
			SetSyntheticEventObjActive(true);
			UpdateCountDownLabel(RefSyntheticEventCountDownLabel);
			RefAllEventTweenController.Stop();
			break;
		case DRData.ECompositionEventType.All:
			// The All event writes its countdown to the controller's own label while the single
			// banner is hidden.
			RefAllEventTweenController.Play();
			SetSyntheticEventObjActive(false);
			UpdateCountDownLabel(RefAllEventTweenController.GetCountDownLabel());
			break;
		}
	}

	/// <summary>
	/// アクティブ切替
	/// </summary>
	/// <param name="isActive"></param>
	private void SetSyntheticEventObjActive(bool isActive)
	{
		// Calls SetActive only when the state actually changes, so the repeating check does not
		// toggle the object each time.
		if (RefSyntheticEventObj.activeSelf != isActive)
		{
			RefSyntheticEventObj.SetActive(isActive);
		}
	}

	/// <summary>
	/// カウントダウン文字列を取得
	/// </summary>
	/// <param name="label">ラベル</param>
	private void UpdateCountDownLabel(UILabel label)
	{
		// Shows only the largest unit. For example, 2 days 5 hours shows "2" days, 0 days 3 hours
		// shows "3" hours, and anything under an hour shows minutes. After the end time, Days and
		// Hours are not positive, so the minute form is used with a zero or negative value.
		DateTime endTime = DRData.DRDataManager.Instance.MiscManager.ActiveCompositionEvent.DateRange.EndDate;
		TimeSpan diff = endTime - DRServerTime.Time;
		if (diff.Days > 0)
		{
			label.text = string.Format(Localization.Get("Formation_Event_RemainingTimeDay"), diff.Days.ToString());
			return;
		}

		if (diff.Hours > 0)
		{
			label.text = string.Format(Localization.Get("Formation_Event_RemainingTimeHour"), diff.Hours.ToString());
			return;
		}

		label.text = string.Format(Localization.Get("Formation_Event_RemainingTimeMinute"), diff.Minutes.ToString());
	}

	/// <summary>
	/// ミッション達成報酬獲得ポップアップ生成
	/// </summary>
	private void CreateAchievementMissionPopUp()
	{
		// ミッション達成報酬獲得リストを元にポップアップ作成
		if (DRTemporaryGameData.Network.AchievedMissionIDs.Count > 0)
		{
			// Passes this method as the callback, so each time the helper calls it the ID count is
			// checked again and another popup is made while IDs remain.
			DRCommonUIUtility.CreateAchievementMissionPopUp(RefAchievementMissionPopUpObj, gameObject.transform, CreateAchievementMissionPopUp, false);
		}
	}
}
