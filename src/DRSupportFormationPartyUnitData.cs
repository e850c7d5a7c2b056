/*
 * Shows one party unit inside a support-formation list item and forwards taps on it to
 * DRSupportFormationPartyListManager. SetUpUnitData must be called first: it stores the unit, the
 * manager and the slot index, then builds the icon, labels, cost and button callbacks. Each frame,
 * Update handles long-press selection, label tweens, and the sortie-status icon. OnEnable and
 * OnDisable attach and detach the same gesture and tween handlers in pairs.
 */
using UnityEngine;

using DRData;

// 支援編成部隊ユニットデータの設定をするスクリプト
public class DRSupportFormationPartyUnitData : DRSelectableUnitIconBase
{
	// 支援部隊枠コスト
	public UILabel RefCostLabel;

	// 今出撃中のマーク
	public GameObject RefSortieLockObj;

	// 帰投中のアイコン
	public UISprite RefSortieStatusIconSprite;

	// ドラック中かどうか
	private bool IsDragging;
	// 選択に反映しないならTrue
	private bool IsIgnoreButton;

	// 部隊配置番号
	private int PartyUnitIndex;

	// 呼び出し元
	private DRSupportFormationPartyListManager SupportFormationPartyListManager;

	// 更新処理
	private void Update()
	{
		// ボタンが押されたら有効化
		SelectUnitButtonKeepPress();

		// ユニットデータのトゥイーンがされているとき
		UpdateUnitDataTween();
		// ユニットオプションデータのトゥイーンがされているとき
		UpdateUnitOptionDataTween();
		// 出撃中のユニットが帰還したかチェックする
		CheckReturnedUnit();
	}

	// オブジェクトマネージャーから有効になるときに呼ばれる
	private void OnEnable()
	{
		Gesture.onDraggingE += OnDragging;
		Gesture.onDraggingEndE += OnDraggingEnd;
		OnEnableObject();

		// When the owned-count label is enabled, the level and sub-data tween events are never
		// subscribed. OnDisable uses the same check, so the subscribe and unsubscribe calls stay
		// balanced.
		if (IsEnableHaveUnitCountLabel)
		{
			return;
		}

		// レベルラベルのTween開始時にイベントに登録する
		DRGlobalCalculateManager.OnUnitLevelTweenStart += SettingLevelLabel;
		// サブデータラベルのTween開始時にイベントに登録する
		DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingSubDataLabel;
	}

	// プレハブインスタンスが非アクティブになるときに呼ばれる
	private void OnDisable()
	{
		Gesture.onDraggingE -= OnDragging;
		Gesture.onDraggingEndE -= OnDraggingEnd;
		OnDisableObject();

		if (IsEnableHaveUnitCountLabel)
		{
			return;
		}

		// レベルラベルのTween開始時からイベントから解除する
		DRGlobalCalculateManager.OnUnitLevelTweenStart -= SettingLevelLabel;
		// サブデータラベルのTween開始時からイベントから解除する
		DRGlobalCalculateManager.OnUnitSubDataTweenStart -= SettingSubDataLabel;
	}

	// ドラック中
	private void OnDragging(DragInfo di)
	{
		IsDragging = true;
	}
	// ドラックが止まったとき
	private void OnDraggingEnd(Vector2 pos)
	{
		IsDragging = false;
	}

	// ユニットデータを入れる
	public void SetUpUnitData(DRDataPlayerUnitInstance unitData,
			DRUIMoveSceneStart slideFadeUIData,
			DRSupportFormationPartyListManager manager,
			int partyUnitIndex)
	{
		// ユニットデータ
		PlayerUnitData = unitData;
		// 場面遷移用クラス
		SlideFadeUIData = slideFadeUIData;
		// 呼び出し元
		SupportFormationPartyListManager = manager;
		// 部隊配置番号
		PartyUnitIndex = partyUnitIndex;

		// ユニットが入ってなければtrue
		bool isEmptyUnit = CheckEmptyUnitData();

		// ユニットデータが入ってなければ無効
		UnitData.UnitIconTexture.gameObject.SetActive(!(isEmptyUnit == true));
		if (UnitData.NoCardDataObj != null)
		{
			UnitData.NoCardDataObj.SetActive(isEmptyUnit);
		}

		// 作成をする前にボタンリストをクリアしておく
		UnitIconButtonDataList.Clear();

		// 各コールバックの設定初期化
		ResetUnitButtonMessage();

		if (RefSortieLockObj != null
				&& PlayerUnitData != null)
		{
			// The sortie lock is shown when the unit belongs to at least one party whose
			// SortieStatus is set.
			RefSortieLockObj.SetActive(
					PlayerUnitData.PartyList.Count > 0
					&& PlayerUnitData.PartyList.Find(data => data.SortieStatus != null) != null);
		}

		// ユニットレベルの設定
		SettingLevelLabel();

		// スキルレベルのセッティング
		SettingSkillLevelLabel();

		// 装備品アイコンの設定
		SettingEquipmentIcon();

		// マイヒーローアイコンの設定
		SettingMyHeroIcon();

		// 限界突破アイコンの設定
		SettingLimitBreakIcon(false);

		// おーばーれべるあいこん
		SettingOverMaxLevelIcon();

		// コストラベルの設定
		int totalCost = (PlayerUnitData != null) ? PlayerUnitData.TotalCost : 0;
		// An empty slot shows a cost of 0.
		RefCostLabel.text = string.Format(Localization.Get("Formation_Cost"), totalCost.ToString());

		// ボタンを押したときのコールバックを設定する
		SettingButtonMessage("OnUnitSelectButtonPress", UIButtonMessage.Trigger.OnPress);
		SettingButtonMessage("OnUnitSelectButtonClick", UIButtonMessage.Trigger.OnClick);

		// リスト内のボタンのデータからボタンスクリプトを作成する
		SettingIconButton(UnitIconButtonDataList);

		// 選択無効フラグをオフに
		IsIgnoreButton = false;

		// The icon and no-card visibility is applied again after all the setting calls, so the
		// final state follows isEmptyUnit whatever those calls changed.
		if (UnitData.NoCardDataObj != null)
		{
			UnitData.NoCardDataObj.SetActive(isEmptyUnit);
		}
		UnitData.UnitIconTexture.gameObject.SetActive(!(isEmptyUnit == true));

		// ユニットのアセットバンドルを設定する
		if (isEmptyUnit == false)
		{
			// Assets are loaded only for an occupied slot.
			SettingUnitAssetBundle(null);
		}
	}

	// 選択枠の有効無効
	public void SwitchSelectFrame(bool isEnable)
	{
		UnitData.UnitSelectFrameObj.SetActive(isEnable);
	}

	// 部隊ユニットを選択する(ボタンを押したとき)
	public void OnUnitSelectButtonPress()
	{
		UnitSelectButtonPress();
	}

	// 支援ユニットを選択する(ボタンを押したとき)
	public void OnUnitSelectButtonClick()
	{
		// IsIgnoreButton decides only between the select sound with the manager callback and the
		// error sound. The base click handling below runs in both cases.
		if (!IsIgnoreButton)
		{
			// (操作音)選択音
			SysGame.Sound.PlaySE("SE_Cmn_Select_Unit", null, 0);

			// 支援ユニット選択中部隊番号と支援枠番号を切り替える
			SupportFormationPartyListManager.OnSelectSupportPartyUnit(PartyUnitIndex);
		}
		else // ボタン押せないぜ！
		{
			// (操作音)エラー音
			SysGame.Sound.PlaySE("SE_Cmn_Error_Unit", null, 0);
		}

		UnitSelectButtonClick();
	}

	// ユニットを長押したら選択する
	private void SelectUnitButtonKeepPress()
	{
		// While dragging, the long-press wait and counter are cleared every frame, so a long press
		// cannot complete during a scroll.
		if (IsDragging)
		{
			// ドラック中だったら長押し初期化して戻る
			IsWaitStartButtonPress = false;
			WaitCounter            = 0;
			IsChangingScene        = false;
			return;
		}

		UnitButtonKeepPress("SupportFormationScene");
	}

	// 出撃中のユニットが帰還したかチェックする
	private void CheckReturnedUnit()
	{
		if (RefSortieLockObj == null
				|| RefSortieStatusIconSprite == null)
		{
			return;
		}

		// 出撃中の部隊が無い場合
		if (PlayerUnitData == null
				|| PlayerUnitData.PartyList.Count <= 0
				|| PlayerUnitData.PartyList.Find(data => data.SortieStatus != null) == null)
		{
			return;
		}

		// The first party with a scheduled feedback time decides the icon. The sprite and its
		// pixel-perfect resize are updated only when the chosen name differs from the current one,
		// so this per-frame check does not redo the resize every frame.
		var party = PlayerUnitData.PartyList.Find(data => data.FeedbackScheduledTime != null);
		if (party == null)
		{
			return;
		}

		bool isGateReturned = DRCommonUIUtility.CheckLimitTime(
				DRServerTime.Time, (System.DateTime)party.FeedbackScheduledTime);
		string texName = isGateReturned ? "Card_Add_GateReturned" : "Card_Add_GateReturning";
		if (texName != RefSortieStatusIconSprite.spriteName)
		{
			RefSortieStatusIconSprite.spriteName = texName;
			RefSortieStatusIconSprite.MakePixelPerfect();
		}
	}
}
