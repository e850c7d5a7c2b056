/*
 * Connects a developer debug menu to game-side actions. Add gives SysDebug a string key and a
 * callback for each menu entry, and SysDebug later calls that callback with the entry's
 * SysDebugNode and a DebugFuncAct saying whether the entry is being set up (Init) or chosen (Act).
 * The node carries the entry's UI state both ways: handlers read toggle, selIdx and seltext to
 * learn what was picked, and write toggle or selState so the menu shows the current value. Most
 * handlers do their work only on Act and push the choice into shared static state (SysDebug,
 * SysDebugLog, DRConstant, DRSceneCachesCtrl, Unity's Application and QualitySettings), into
 * DRPlayerPrefs, or into singleton managers for enemies, data, SNS and notifications. The class
 * keeps no fields of its own, so every effect it has lives in those shared places rather than in
 * the instance.
 */
using System;
using UnityEngine;
using DRData;

/// <summary>
/// デバッグ設定
/// </summary>
public class DRDebugSetting
{
	#region Methods

	/// <summary>
	/// Construction does no work and stores nothing; the handlers become reachable from the menu
	/// only once Add has registered them with SysDebug.
	/// </summary>
	public DRDebugSetting()
	{
	}

	/// <summary>
	/// Registers each menu entry with SysDebug as a key and a callback sharing one signature
	/// (SysDebugNode, DebugFuncAct). The key is the name the entry is registered under and need not
	/// match the method name, as the six tab keys show, so renaming a handler doesn't change its
	/// key and renaming a key doesn't change the handler. Nothing in this method depends on
	/// registration order.
	/// </summary>
	public void Add()
	{
		// タブ切り替え
		SysDebug.AddFunc("ChangeTabMenu0", this.ChangeTabMenu); // 機能
		SysDebug.AddFunc("ChangeTabMenu1", this.ChangeTabMenu); // DataCheck
		SysDebug.AddFunc("ChangeTabMenu2", this.ChangeTabMenu); // ツール
		SysDebug.AddFunc("ChangeTabMenu3", this.ChangeTabMenu); // ワールドデータ登用
		SysDebug.AddFunc("ChangeTabMenu4", this.ChangeTabMenu); // 表示
		SysDebug.AddFunc("ChangeTabMenu5", this.ChangeTabMenu); // ショット

		// 表示
		SysDebug.AddFunc("MenuDraw", this.DebugMenuDraw); // デバッグメニュー表示.ON
		// CapturedModeDraw follows node.toggle and switches the capture-mode text and the
		// stopwatch position together.
		SysDebug.AddFunc("CapturedModeDraw", this.CapturedModeDraw); // キャプチャーモード表示切り替え
		SysDebug.AddFunc("DebugFPSDraw", this.DebugFPSDraw); // FPS表示切り替え
		SysDebug.AddFunc("DebugIDDraw", this.DebugIDDraw); // ID表示切り替え
		SysDebug.AddFunc("DebugSafeAreaDraw", this.DebugSafeAreaDraw); // セーフエリア表示切り替え
		// DebugLogToggle copies the node's toggle into SysDebugLog.LogDrawSw.
		SysDebug.AddFunc("DebugLogToggle", this.DebugLogToggle); // ログ表示切り替え

		// 機能
		SysDebug.AddFunc("Reset", this.Reset); // リセット
		SysDebug.AddFunc("Exit", this.Exit); // 終了

		// IsCreateBattleEffect keeps its on/off state as a 0/1 int in DRPlayerPrefs rather than in
		// memory, and calls Save after each change.
		SysDebug.AddFunc("IsCreateBattleEffect", this.IsCreateBattleEffect);    // 戦闘エフェクト生成の切り替え
		SysDebug.AddFunc("CompileLog", this.CompileLog);
		SysDebug.AddFunc("DisplayLog", this.DisplayLog);
		SysDebug.AddFunc("ClearLog", this.ClearLog);
		SysDebug.AddFunc("OpenMailer", this.OpenMailer);

		// CacheClear, ExecuteUnloadUnusedAssets and IsNoReloadBattleScene act, in turn, on the
		// database manager, on Unity's asset unloading and on the scene cache flag.
		SysDebug.AddFunc("CacheClear", this.CacheClear); // 実機キャッシュ初期化
		SysDebug.AddFunc("ExecuteUnloadUnusedAssets", this.ExecuteUnloadUnusedAssets); // 未使用メモリ解放の実行
		SysDebug.AddFunc("IsNoReloadBattleScene", this.IsNoReloadBattleScene); // 戦闘シーン再読み込みを禁止する
        SysDebug.AddFunc("BattleInfoDraw", this.BattleInfoDraw); // 戦闘時の情報表示ON/OFF
        // KillAllEnemys hands off to DREnemyManager's debug kill method; KillAllNonBossEnemys
        // below uses the manager's non-boss variant.
        SysDebug.AddFunc("KillAllEnemys", this.KillAllEnemys); // 敵キャラを全滅
		SysDebug.AddFunc("SettingInstantKillShot", this.SettingInstantKillShot); // 絶対に倒せる攻撃
		SysDebug.AddFunc("SetPlayerDying", this.SetPlayerDying); // プレイヤーを死にそうにさせる
		SysDebug.AddFunc("SetBattleClear", this.SetBattleClear); // バトルクリアする
		SysDebug.AddFunc("SetFeverMode", this.SetFeverMode); // 必ずフィーバーにする
		SysDebug.AddFunc("SetHomingGold", this.SetHomingGold); // ゴールドをホーミングさせる
		SysDebug.AddFunc("SetFastWaveSpeed", this.SetFastWaveSpeed); // 通常ウェーブを高速で消化する
		SysDebug.AddFunc("SetUnitChangeTimeFreeze", this.SetUnitChangeTimeFreeze); // ユニットチェンジ中に時間を止める
		SysDebug.AddFunc("SetPlayerCanDie", this.SetPlayerCanDie); // プレイヤーが死亡できるか
		SysDebug.AddFunc("SetPlayerHPFull", this.SetPlayerHPFull); // プレイヤーのHPを回復する
		SysDebug.AddFunc("PlayerHpSlideBar", this.PlayerHpSlideBar); // プレイヤーのHP設定をスライダーで行う
		SysDebug.AddFunc("SetPlayerMoveSameFinger", this.SetPlayerMoveSameFinger); // プレイヤーの移動を同じ指で再開する
		SysDebug.AddFunc("SetChangeIconAlways", this.SetChangeIconAlways); // いつでも人間アイコンにできる
		SysDebug.AddFunc("SetSideActiveGauge", this.SetSideActiveGauge); // サイドメニューの戦力ゲージの減少速度を早くする
		SysDebug.AddFunc("SetAlwaysDropUnit", this.SetAlwaysDropUnit); // ユニットがドロップする度にする
		SysDebug.AddFunc("SetAlwaysDropEquipItem", this.SetAlwaysDropEquipItem); // 装備品がドロップする度にする
		SysDebug.AddFunc("EnemyHpTextDraw", this.EnemyHpTextDraw); // ボス敵キャラの数字ゲージ表示
		SysDebug.AddFunc("EnemyBossHpSlideBar", this.EnemyBossHpSlideBar); // ボスのHP設定をスライダーで行う
		SysDebug.AddFunc("KillAllNonBossEnemys", this.KillAllNonBossEnemys); // ボス以外の敵キャラを倒す
		SysDebug.AddFunc("BattleCalcDraw", this.BattleCalcDraw); // 戦闘誘導計算の表示
		SysDebug.AddFunc("ComboFixCount", this.ComboFixCount); // コンボが途切れないモード
		SysDebug.AddFunc("ComboCountSlideBar", this.ComboCountSlideBar); // コンボ数設定をスライダーで行う
		SysDebug.AddFunc("Setting3DCameraDefault", this.Setting3DCameraDefault); // 3Dカメラをゲーム状態の標準にする
		SysDebug.AddFunc("Setting3DCameraMiddle", this.Setting3DCameraMiddle); // 3Dカメラを中景状態にする
		SysDebug.AddFunc("Setting3DCameraForeground", this.Setting3DCameraForeground); // 3Dカメラをゲーム状態の手前にする
		SysDebug.AddFunc("Setting3DCameraBackground", this.Setting3DCameraBackground); // 3Dカメラをゲーム状態の奥にする
		SysDebug.AddFunc("Setting2DCameraDefault", this.Setting2DCameraDefault); // 2Dカメラをゲーム状態の標準にする
		SysDebug.AddFunc("Setting2DCameraMiddle", this.Setting2DCameraMiddle); // 2Dカメラを中景状態にする
		SysDebug.AddFunc("Setting2DCameraForeground", this.Setting2DCameraForeground); // 2Dカメラをゲーム状態の手前にする
		SysDebug.AddFunc("GeneratedPopUpInfoDraw", this.GeneratedPopUpInfoDraw); // 汎用ポップアップ情報の表示ON/OFF
		SysDebug.AddFunc("ForcingDateChange", this.ForcingDateChange); // 強制日付更新
		SysDebug.AddFunc("SetUnitDropIconRarity", this.SetUnitDropIconRarity);	// ユニットドロップアイコンのレアリティ
		SysDebug.AddFunc("SetUnitDropIconDoped", this.SetUnitDropIconDoped);	// ユニットドロップアイコンのドープ値
		SysDebug.AddFunc("ActiveAutoSupportFormationLog", this.ActiveAutoSupportFormationLog); // 自動助っ人編成ログ表示切り替え
		SysDebug.AddFunc("OpenStoreReviewPage", this.OpenStoreReviewPage); // レビューページを開く
		SysDebug.AddFunc("RegisterTestSystemMessage", this.RegisterTestSystemMessage); // テストシステムメッセージを登録する
		// DebugFPSControll and DebugVsyncControll are selection entries: selIdx picks a preset
		// value and selState echoes the value in effect back to the menu.
		SysDebug.AddFunc("DebugFPSControll", this.DebugFPSControll); // フレームレート制御
		SysDebug.AddFunc("DebugVsyncControll", this.DebugVsyncControll); // VSync制御
		SysDebug.AddFunc("SystemInfoDraw", this.SystemInfoDraw); // SystemInfo表示切り替え
		SysDebug.AddFunc("DeviceInfoDraw", this.DeviceInfoDraw); // デバイス情報表示切り替え
		SysDebug.AddFunc("AllocationInfoDraw", this.AllocationInfoDraw); // アロケーション情報表示切り替え
		SysDebug.AddFunc("SetAlwaysCritical", this.SetAlwaysCritical); // 必ずクリティカルを発生させる
		SysDebug.AddFunc("SkillGaugeMax", this.SkillGaugeMax); // スキルゲージを最大値にする
		SysDebug.AddFunc("SetConsumeSkillGauge", this.SetConsumeSkillGauge); // スキルゲージの消費値を最小にする
		SysDebug.AddFunc("SetDamageSkillEffectLevel", this.SetDamageSkillEffectLevel); // スキル効果値を変更するスキルのプレビュー用レベル
		SysDebug.AddFunc("SetDamageSkillEffectType", this.SetDamageSkillEffectType); // スキル効果値を変更するスキルのプレビュー用タイプ
		SysDebug.AddFunc("SetDamageSkillEffectAttribute", this.SetDamageSkillEffectAttribute); // スキル効果値を変更するスキルのプレビュー用補助属性取得条件
		SysDebug.AddFunc("IsChangeShot", this.IsChangeShot); // ショット変更可能状態にするか
		SysDebug.AddFunc("SetDebugData", this.SetDebugData); // データベース上書き（Impact）
		SysDebug.AddFunc("SetDefaultData", this.SetDefaultData); // データベース戻し（Impact）
		SysDebug.AddFunc("ClearShotData", this.ClearShotData); // ショットデータ削除（Impact）
		SysDebug.AddFunc("SetPresetData", this.SetPresetData); // ショットをサンプルにする（Impact）
		SysDebug.AddFunc("WriteDebugShotData", this.WriteDebugShotData); // ショットデータテーブルをファイル書き出しにする（開発ではiPhoneだけ）（Impact）
		SysDebug.AddFunc("SetShotId", this.SetShotId); // ショットID
		SysDebug.AddFunc("SetShotElem", this.SetShotElem); // ショット属性
		SysDebug.AddFunc("SetBurstCount", this.SetBurstCount); // 1バレトしての発射数
		SysDebug.AddFunc("SetFireCount", this.SetFireCount); // バレットの発射回数
		SysDebug.AddFunc("SetShotAngle", this.SetShotAngle); // 弾拡散角度
		SysDebug.AddFunc("SetShotRange", this.SetShotRange); // 射程
		SysDebug.AddFunc("SetPenetratingNum", this.SetPenetratingNum); // 貫通値
		SysDebug.AddFunc("SetNormalShotEffect", this.SetNormalShotEffect); // 通常弾エフェクト
		SysDebug.AddFunc("SetLaserShotEffect", this.SetLaserShotEffect); // レーザーエフェクト
		SysDebug.AddFunc("SetExplosiveShotEffect", this.SetExplosiveShotEffect); // 爆発弾エフェクト
		SysDebug.AddFunc("SetBoomerangShotEffect", this.SetBoomerangShotEffect); // ブーメランエフェクト
		SysDebug.AddFunc("SetDamageAreaShotEffect", this.SetDamageAreaShotEffect); // ダメージエリアエフェクト
		// SetOptionEffectClass marks the shared debug shot parameters on every call, the Init pass
		// included.
		SysDebug.AddFunc("SetOptionEffectClass", this.SetOptionEffectClass); // 間接攻撃エフェクト
		SysDebug.AddFunc("SetOptionNum", this.SetOptionNum); // 間接攻撃エフェクト数
		SysDebug.AddFunc("SetOptionType", this.SetOptionType); // 間接攻撃エフェクトタイプ
		SysDebug.AddFunc("SetEnemySPShotType", this.SetEnemySPShotType); // 敵キャラ特殊ショット type
		SysDebug.AddFunc("SetEnemySPShotArmour", this.SetEnemySPShotArmour); // 敵キャラ特殊ショット 装甲
		SysDebug.AddFunc("SetEnemySPShotSize", this.SetEnemySPShotSize); // 敵キャラ特殊ショット size
		SysDebug.AddFunc("SetEnemySPShotColor", this.SetEnemySPShotColor); // 敵キャラ特殊ショット color
		SysDebug.AddFunc("SetEnableEnemyShotPos", this.SetEnableEnemyShotPos); // 敵キャラ特殊ショット 初期位置オーバーライドフラグ
		SysDebug.AddFunc("SetEnemyShotPosX", this.SetEnemyShotPosX); // 敵キャラ特殊ショット 初期位置x
		SysDebug.AddFunc("SetEnemyShotPosZ", this.SetEnemyShotPosZ); // 敵キャラ特殊ショット 初期位置z
		SysDebug.AddFunc("SetFieldShotType", this.SetFieldShotType);	// フィールドショットのタイプ(Impact)
		SysDebug.AddFunc("SetDebugDebugViewAll", this.SetDebugDebugViewAll); // ダメージ、回復のデバッグ表示(全般)
		SysDebug.AddFunc("SetDebugDamageView", this.SetDebugDamageView); // ダメージのデバッグ表示
		SysDebug.AddFunc("SetDebugRecoverView", this.SetDebugRecoverView); // 回復のデバッグ表示
		SysDebug.AddFunc("SetDebugResourceView", this.SetDebugResourceView); // リソース参照のデバッグ表示
		SysDebug.AddFunc("ViewLeaderSkillParam", this.ViewLeaderSkillParam); // リーダースキルパラメーター
		SysDebug.AddFunc("ViewUnitHP", this.ViewUnitHP); // ユニットの最大HPを計算する
		SysDebug.AddFunc("ViewUnitAttack", this.ViewUnitAttack); // ユニットの総攻撃力を計算する
		SysDebug.AddFunc("ViewUnitRecover", this.ViewUnitRecover); // ユニットの総回復力を計算する
		SysDebug.AddFunc("ViewUnitMP", this.ViewUnitMP); // ユニットの最大MPを計算する
		// The ResetNew entries and ResetViewedSpecialQuestGroup reach sub-managers of
		// DRDataManager and clear their new or viewed markers, skipping the work when the
		// sub-manager is null.
		SysDebug.AddFunc("ResetNewUnit", this.ResetNewUnit); // 新規ユニット取得状況をリセット
		SysDebug.AddFunc("ResetNewQuestEvent", this.ResetNewQuestEvent); // 新規クエストイベント取得状況リセット
		SysDebug.AddFunc("ResetViewedSpecialQuestGroup", this.ResetViewedSpecialQuestGroup); // 特殊クエストグループ閲覧状況リセット
		SysDebug.AddFunc("ResetNewTreasure", this.ResetNewTreasure); // 新規お宝をリセット
		SysDebug.AddFunc("ResetNewGacha", this.ResetNewGacha); // 新規ガチャをリセット
		SysDebug.AddFunc("ResetNewFriend", this.ResetNewFriend); // 新規フレンドをリセット
		// Both SNS logout entries log out through DRSNSUtility and then dispose that shared
		// instance.
		SysDebug.AddFunc("DebugFacebookLogout", this.DebugFacebookLogout); // Facebookログアウト
		SysDebug.AddFunc("DebugTwitterLogout", this.DebugTwitterLogout); // Twitterログアウト
		// The sort-data, caution and splash entries each remove one DRPlayerPrefs key named by a
		// DRCommonUIUtility constant; DeleteTuroialProgressData uses a literal key instead.
		SysDebug.AddFunc("DeleteUnitListSortData", this.DeleteUnitListSortData); // ユニットリストソートデータ削除
		SysDebug.AddFunc("DeletePictorialListSortData", this.DeletePictorialListSortData); // 図鑑ソートデータ削除
		SysDebug.AddFunc("DeleteFriendListSortData", this.DeleteFriendListSortData); // フレンドリストソートデータ削除
		SysDebug.AddFunc("DeleteQuestHelperListSortData", this.DeleteQuestHelperListSortData); // 助っ人リストソートデータ削除
		SysDebug.AddFunc("DeleteTuroialProgressData", this.DeleteTuroialProgressData); // チュートリアル進捗状況を削除
		SysDebug.AddFunc("DeleteUUIDData", this.DeleteUUIDData); // UUIDを削除
		SysDebug.AddFunc("DeleteQuestResumeData", this.DeleteQuestResumeData);	// クエストレジュームデータ削除
		SysDebug.AddFunc("DeleteTechnicalQuestCautionData", this.DeleteTechnicalQuestCautionData);	// 技巧クエストデータ削除
		SysDebug.AddFunc("DeleteSpecialPointQuestCautionData", this.DeleteSpecialPointQuestCautionData);	// 攻略ボス戦クエストデータ削除
		SysDebug.AddFunc("DeleteFierceBattleQuestCautionData", this.DeleteFierceBattleQuestCautionData); // ボスラッシュクエストデータ削除
		SysDebug.AddFunc("DeleteImpossibleContinueQuestCautionData", this.DeleteImpossibleContinueQuestCautionData); // ボス連戦クエストデータ削除
		SysDebug.AddFunc("DeleteCapableGuerrillaNoticeData", this.DeleteCapableGuerrillaNoticeData);
		SysDebug.AddFunc("DeleteTalkAlreadyRead", this.DeleteTalkAlreadyRead);
		SysDebug.AddFunc("SwitchOpenFriendQuestNotice", this.SwitchOpenFriendQuestNotice);
		SysDebug.AddFunc("DeleteFierceMissionCautionData", this.DeleteFierceMissionCautionData); // ミッション注意データ削除
		SysDebug.AddFunc("DeleteStartEventSplashData", this.DeleteStartEventSplashData); // イベント開始に関するスプラッシュ画像確認データを削除
		SysDebug.AddFunc("DeleteSyntheticHistoryPlayerPrefs", this.DeleteSyntheticHistoryPlayerPrefs); // 合成履歴保持処理のPlayerPrefsを削除
		SysDebug.AddFunc("SetFriendPointChargeCompleteTime", this.SetFriendPointChargeCompleteTime); // フレンドポイント充電完了時間設定
		SysDebug.AddFunc("GachaDirectionRouteDebugCheck", this.GachaDirectionRouteDebugCheck); // ガチャの演出ルートの利用可能チェック無視
		SysDebug.AddFunc("GachaResultShowDetailCheck", this.GachaResultShowDetailCheck); // ガチャ演出で結果画面を表示する
		SysDebug.AddFunc("Gacha10ResultsCheck", this.Gacha10ResultsCheck); // ガチャ演出で10連結果で強制的に出る結果結果
		SysDebug.AddFunc("SetGachaDirectionRouteType", this.SetGachaDirectionRouteType); // ガチャ演出ルート指定
		// ConnectionTimeOut, ResourceSaveFail and MasterDataCheck write debug overrides into
		// static DRConstant fields chosen by selIdx.
		SysDebug.AddFunc("ConnectionTimeOut", this.ConnectionTimeOut);	// タイムアウト発生時間
		SysDebug.AddFunc("OutOfSession", this.OutOfSession);	// セッション切れ発生
		SysDebug.AddFunc("ResourceSaveFail", this.ResourceSaveFail);	// リソース保存失敗エラー
		SysDebug.AddFunc("MasterDataCheck", this.MasterDataCheck);	// マスタデータ通信制御
		// DestroyQuestResumeParam writes deliberately bad values under quest-resume keys in
		// DRPlayerPrefs, one kind of damage per selIdx.
		SysDebug.AddFunc("DestroyQuestResumeParam", this.DestroyQuestResumeParam);	// レジュームパラメーターを壊す
		SysDebug.AddFunc("RegisterLogEnable", this.RegisterLogEnable); // 登録ログの有効化切り替え
		SysDebug.AddFunc("OpenEmail", this.OpenEmail); // メール起動
		SysDebug.AddFunc("UseDummyIp", this.UseDummyIp); // ダミーIP使用
		// ServerDate and ServerHour add to running offsets in DRConstant, so each selection shifts
		// the offset further instead of setting it outright.
		SysDebug.AddFunc("ServerDate", this.ServerDate); // サーバー日付
		SysDebug.AddFunc("ServerHour", this.ServerHour); // サーバー時間
		SysDebug.AddFunc("TransactionShort", this.TransactionShort); // トランザクションによる一斉エラーの発生
		SysDebug.AddFunc("SetForceSpecialPointEffect", this.SetForceSpecialPointEffect); // 強制的に特効のポップアップを出す
		SysDebug.AddFunc("SetForceDropCopper", this.SetForceDropCopper); // 壊れやすい銅
		SysDebug.AddFunc("SetForceDropSilver", this.SetForceDropSilver); // 壊れやすい銀
		SysDebug.AddFunc("SetForceDropGold", this.SetForceDropGold); // 壊れやすい金
		SysDebug.AddFunc("SetForceDropSilverGot", this.SetForceDropSilverGot); // 強化された銀
		SysDebug.AddFunc("SetForceDropGoldGot", this.SetForceDropGoldGot); // 強化された金
		SysDebug.AddFunc("SetIsEnemyWaveMove", this.SetIsEnemyWaveMove); // 敵キャラ移動許可
		SysDebug.AddFunc("SetIsShotCollision", this.SetIsShotCollision); // 敵キャラ被弾許可
		SysDebug.AddFunc("SetAlwaysBig3D", this.SetAlwaysBig3D); // 常に大型をボス演出で遷移させる
		SysDebug.AddFunc("SetMyHero3D", this.SetMyHero3D); // 味方主人公常時出現
		SysDebug.AddFunc("ResetEnemySkill", this.ResetEnemySkill); // 敵キャラの殻に入れ直す
		SysDebug.AddFunc("SetBattleState", this.SetBattleState); // 戦闘ステート遷移
		SysDebug.AddFunc("SetCollisionCountPerFrame", this.SetCollisionCountPerFrame); // 衝突を制限する
		SysDebug.AddFunc("SetUndokaiTeam", this.SetUndokaiTeam); // 運動会専用部隊を混ぜる
		// Both notification entries cancel and then register under the same localized key; they
		// differ only in the body text key and the numeric argument (1 versus 60).
		SysDebug.AddFunc("RegisterLocalNotification", this.RegisterLocalNotification); // ローカル通知登録
		SysDebug.AddFunc("OutputRegisteredLocalNotificationInfo", this.OutputRegisteredLocalNotificationInfo); // 登録済みローカル通知情報出力
		SysDebug.AddFunc("TestLocalNotificationFire", this.TestLocalNotificationFire); // ローカル通知発火テスト

		// ショット
		SysDebug.AddFunc("ShotViewer", this.ShotViewer); // ショットビューワ移動
	}

	/// <summary>
	/// タブ切り替え
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void ChangeTabMenu(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// Only on Act. seltext[selIdx] is the label of the node's current choice and goes straight
		// to ChangeTab as the tab to show, so selIdx must be a valid index into seltext; on Init
		// the current tab is left alone.
		if (act == SysDebug.DebugFuncAct.Act)
			SysDebug.Instance.ChangeTab(node.seltext[node.selIdx]);

	}

	// デバッグメニュー表示
	private void DebugMenuDraw(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// On Init the menu starts visible, and the node's toggle is set in the same step so the
		// entry reads as on from the first frame.
		if (act == SysDebug.DebugFuncAct.Init)
		{
			// Draw and the node toggle are written together so the checkbox agrees with the real
			// menu state.
			SysDebug.Draw = true;
			node.toggle = true;
		}
		else if (act == SysDebug.DebugFuncAct.Act)
		{
			// On Act the overlay is dismissed: drawing stops, the profile display object is
			// deactivated and the gesture object is activated.
			SysDebug.Draw = false;
			// ProfileDataObj and GestureDataObj are switched in opposite directions; both have to
			// exist at this point, since they are used without null checks.
			SysDebug.ProfileDataObj.SetActive(false);
			SysDebug.GestureDataObj.SetActive(true);
		}
	}

	// キャプチャーモード表示
	private void CapturedModeDraw(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// The handler reads node.toggle and inverts nothing itself, so the menu's toggle value
			// alone decides whether capture mode turns on or off.
			if (node.toggle)
			{
				DRSystemUIUtility.EnableDevelopCapturedModeText(true);
				// When DRBattleStopwatchManager.Inst is null, the capture-mode text still switches
				// and only the stopwatch step is skipped.
				if(DRBattleStopwatchManager.Inst != null)
				{
					DRBattleStopwatchManager.Inst.RefleshStopwatchPosition(true);
				}
			}
			else
			{
				// The same pair of calls as the on branch, with false, so the text and the
				// stopwatch position always switch together.
				DRSystemUIUtility.EnableDevelopCapturedModeText(false);
				if(DRBattleStopwatchManager.Inst != null)
				{
					DRBattleStopwatchManager.Inst.RefleshStopwatchPosition(false);
				}
			}
		}
	}
	// FPS表示
	private void DebugFPSDraw(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}
	// ID表示
	private void DebugIDDraw(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}
	// セーフエリア表示
	private void DebugSafeAreaDraw(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}
	// ログ表示切り替え
	private void DebugLogToggle(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// The log overlay follows the toggle only on Act. On Init LogDrawSw keeps whatever value
		// it already had, so the node's toggle and the switch can differ until the entry is first
		// chosen.
		if (act == SysDebug.DebugFuncAct.Act)
		{
			SysDebugLog.LogDrawSw = node.toggle;
		}
	}

	/// <summary>
	/// ユニットチェンジ中に時間を止める
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetUnitChangeTimeFreeze(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	/// <summary>
	/// プレイヤーが死亡できるか
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetPlayerCanDie(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	/// <summary>
	/// プレイヤーのHPをMAXにする
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetPlayerHPFull(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	/// <summary>
	/// プレイヤーのHP設定値スライダーの表示ON/OFF
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void PlayerHpSlideBar(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	/// <summary>
	/// プレイヤーの移動を同一指で再開する
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetPlayerMoveSameFinger(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	/// <summary>
	/// いつでもアイコン変更出来る状態
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetChangeIconAlways(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	/// <summary>
	/// サイドメニューの戦力ゲージ減少速度
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetSideActiveGauge(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	/// <summary>
	/// 画面の状態を戻す
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void Reset(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// デバッグ処理を隠す
			SysDebug.Activate = false;
			// ゲームリセット
			SysGame.Reset();
		}
	}

	/// <summary>
	/// プログラムの終了
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void Exit(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// 終了
			Application.Quit();
		}
	}

	/// <summary>
	/// 戦闘用エフェクト生成の切り替え
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void IsCreateBattleEffect(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// Every call ends by reading the stored flag back into node.toggle. On Init the checkbox
		// therefore shows the persisted value, and on Act it shows the value just written.
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// The flag is stored as an int rather than a bool; the toggle line below treats
			// exactly 1 as enabled.
			int status = DRPlayerPrefs.GetInt(DRCommonUIUtility.IsCreateBattleEffectSaveKey);
			// (status + 1) % 2 flips 0 to 1 and 1 to 0, and a stray stored value lands back in
			// that range: 2 becomes 1 and 3 becomes 0.
			DRPlayerPrefs.SetInt(DRCommonUIUtility.IsCreateBattleEffectSaveKey, (status + 1) % 2);
			// Save follows the write at once, so the flipped value is flushed before the toggle is
			// read back.
			DRPlayerPrefs.Save();
		}

		// This line sits outside the Act branch, so it also runs on Init; any stored value other
		// than exactly 1 shows as off.
		node.toggle = DRPlayerPrefs.GetInt(DRCommonUIUtility.IsCreateBattleEffectSaveKey) == 1;
	}

	/// <summary>
	/// キャッシュ初期化
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void CacheClear(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// Without a DRDatabaseManager instance there is nothing to clear, and the entry
			// returns without doing anything.
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			if (databaseManager == null)
				return;

			// 端末データを初期状態にする
			databaseManager.DeleteDatabaseFiles();
			// The files go first, then the stored master download times, then the table
			// definitions. All three run in one Act, so none of them is left over from before the
			// clear.
			databaseManager.ResetMasterDownloadTimes();
			databaseManager.ResetTableDefinitions();
		}
	}

	/// <summary>
	/// 未使用メモリを開放する
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void ExecuteUnloadUnusedAssets(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// Resources.UnloadUnusedAssets starts an asynchronous unload and returns an
			// AsyncOperation. That operation isn't kept or awaited here, so the handler returns
			// before the memory is actually freed.
			Resources.UnloadUnusedAssets();
		}
	}

	/// <summary>
	/// 戦闘シーンの再読み込みを行うかどうか
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void IsNoReloadBattleScene(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// The toggle is copied only on Act. Because the target is a static on
			// DRSceneCachesCtrl, the value stays in force for the whole process until the entry is
			// chosen again.
			DRSceneCachesCtrl.IsNoReloadBattleScene = node.toggle;
		}
	}
    /// <summary>
    /// 戦闘時の情報表示ON/OFF
    /// </summary>
    /// <param name="node">デバッグ選択情報</param>
    /// <param name="act">デバッグ動作種別</param>
    private void BattleInfoDraw(SysDebugNode node, SysDebug.DebugFuncAct act)
    {
    }
	/// <summary>
	/// 全ての敵キャラを全滅させる
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void KillAllEnemys(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// Forwards straight to the enemy manager's debug method; DREnemyManager.Inst must be
			// non-null when this runs, since it is used directly.
			DREnemyManager.Inst.DebugKillAllEnemys();
		}
	}

	/// <summary>
	/// 絶対に倒せる攻撃
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SettingInstantKillShot(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	/// <summary>
	/// プレイヤーを死にそうにさせる
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetPlayerDying(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	/// <summary>
	/// バトルクリアする
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetBattleClear(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	/// <summary>
	/// フィーバー状態にする
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetFeverMode(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	/// <summary>
	/// ゴールドをホーミングさせる
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetHomingGold(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	/// <summary>
	/// 通常ウェーブを高速で消化する
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetFastWaveSpeed(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	/// <summary>
	/// ユニットがドロップする度にする
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetAlwaysDropUnit(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	/// <summary>
	/// 装備がドロップする度にする
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetAlwaysDropEquipItem(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	/// <summary>
	/// ボス敵キャラに「何％あるか」を表示する
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void EnemyHpTextDraw(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	// ボスのHP設定をスライダーで行う
	private void EnemyBossHpSlideBar(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	/// <summary>
	/// 全てのボス以外の敵キャラを全滅させる
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void KillAllNonBossEnemys(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// Same shape as KillAllEnemys but calls the manager's non-boss variant;
			// DREnemyManager.Inst must likewise be non-null.
			DREnemyManager.Inst.DebugKillAllNonBossEnemys();
		}
	}

	/// <summary>
	/// 戦闘誘導計算の表示
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void BattleCalcDraw(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	/// <summary>
	/// コンボが途切れないモード
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void ComboFixCount(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	// コンボ数設定をスライダーで行う
	private void ComboCountSlideBar(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	/// <summary>
	/// 3Dカメラ設定
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void Setting3DCameraDefault(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	/// <summary>
	/// 3Dカメラ設定
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void Setting3DCameraForeground(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	/// <summary>
	/// 3Dカメラ設定
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void Setting3DCameraBackground(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	private void Setting3DCameraMiddle(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	/// <summary>
	/// 2Dカメラ設定
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void Setting2DCameraDefault(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	/// <summary>
	/// 2Dカメラ設定
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void Setting2DCameraMiddle(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	/// <summary>
	/// 2Dカメラ設定
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void Setting2DCameraForeground(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	/// <summary>
	/// 汎用ポップアップ情報の表示ON/OFF
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void GeneratedPopUpInfoDraw(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	/// <summary>
	/// 強制日付更新
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void ForcingDateChange(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	/// <summary>
	/// ユニットドロップ時のアイコンを常時レアリティ２にする/解除
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetUnitDropIconRarity(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	/// <summary>
	/// ユニットドロップ時のアイコンを常時ドープ10加算する/解除
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetUnitDropIconDoped(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	/// <summary>
	/// 自動助っ人編成ログ表示切り替え
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void ActiveAutoSupportFormationLog(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}


	/// <summary>
	/// アプリストアのレビューページを開く
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void OpenStoreReviewPage(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	/// <summary>
	/// テストシステムメッセージを登録する
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void RegisterTestSystemMessage(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	/// <summary>
	/// フレームレート制御
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void DebugFPSControll(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// The live rate is read first so the label below reports it on Init and whenever selIdx
		// falls outside 0..7.
		int targetFrameRate = Application.targetFrameRate;
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// Preset table: selIdx 0..7 maps to 1, 5, 10, 15, 20, 30, 60 and -1 frames per second;
			// for example, selIdx 5 sets 30.
			switch (node.selIdx)
			{
				case 0: targetFrameRate = 1; break;
				case 1: targetFrameRate = 5; break;
				case 2: targetFrameRate = 10; break;
				case 3: targetFrameRate = 15; break;
				case 4: targetFrameRate = 20; break;
				case 5: targetFrameRate = 30; break;
				case 6: targetFrameRate = 60; break;
				// In Unity, a targetFrameRate of -1 means the platform's default rate rather than
				// a fixed cap.
				case 7: targetFrameRate = -1; break;
			}
			// The rate is written only on Act; an Init pass just reports the current value.
			Application.targetFrameRate = targetFrameRate;
		}

		// The label is a newline followed by " = value". Picking selIdx 6, for example, shows " =
		// 60" on its own second line.
		node.selState = System.Environment.NewLine + " = " + targetFrameRate;
	}

	/// <summary>
	/// 垂直同期制御
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void DebugVsyncControll(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// Read first for the same reason as in DebugFPSControll: Init and an unmatched index
		// report the current count instead of a preset.
		int vSyncCount = QualitySettings.vSyncCount;
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// selIdx 0, 1 and 2 map straight to vSyncCount 0, 1 and 2. In Unity, 0 turns vertical
			// sync off, 1 waits for every vertical blank and 2 for every second one.
			switch (node.selIdx)
			{
				case 0: vSyncCount = 0; break;
				case 1: vSyncCount = 1; break;
				case 2: vSyncCount = 2; break;
			}
			// Written only on Act; Application.targetFrameRate from the entry above is left as it
			// is.
			QualitySettings.vSyncCount = vSyncCount;
		}

		// Same label format as the frame-rate entry; selIdx 2, for example, shows " = 2" on a
		// second line.
		node.selState = System.Environment.NewLine + " = " + vSyncCount;
	}

	/// <summary>
	/// SystemInfo情報表示切り替え
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SystemInfoDraw(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	/// <summary>
	/// デバイス情報表示切り替え
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void DeviceInfoDraw(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	/// <summary>
	/// アロケーション情報表示切り替え
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void AllocationInfoDraw(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	/// <summary>
	/// クリティカル率を100%にするか
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetAlwaysCritical(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	/// <summary>
	/// スキルゲージ消費を0にするか
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetConsumeSkillGauge(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	/// <summary>
	/// スキルゲージを最大値に固定するか
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SkillGaugeMax(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	/// <summary>
	/// プレビュー用スキル効果レベル
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetDamageSkillEffectLevel(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	/// <summary>
	/// プレビュー用スキル効果タイプ
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetDamageSkillEffectType(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	/// <summary>
	/// プレビュー用スキル効果取得条件属性
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetDamageSkillEffectAttribute(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}
	
	//----------------------------------------------------------------/
	// ショット
	//----------------------------------------------------------------/
	
	// ショット変更可能状態にするか
	private void IsChangeShot(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	/// <summary>
	/// データベース戻し
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetDefaultData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	private void SetDebugData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	private void SetPresetData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	private void ClearShotData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	private void WriteDebugShotData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	private void SetShotId(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	private void SetShotElem(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	private void SetBurstCount(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	private void SetFireCount(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	private void SetShotAngle(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	private void SetShotRange(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	private void SetPenetratingNum(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	private void SetOptionNum(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	private void SetOptionType(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	private void SetNormalShotEffect(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	private void SetLaserShotEffect(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	private void SetExplosiveShotEffect(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	private void SetBoomerangShotEffect(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	private void SetDamageAreaShotEffect(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	private void SetOptionEffectClass(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// Set before the Act check, so even the menu's Init pass marks the option effect as
		// changed. Nothing in this class sets the flag back to false.
		DRDebugShotUtility._debugShotParam.IsChangeOptionEffect = true;
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	private void SetEnemySPShotType(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	private void SetEnemySPShotArmour(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	private void SetEnemySPShotSize(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	private void SetEnemySPShotColor(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	private void SetEnableEnemyShotPos(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	private void SetEnemyShotPosX(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	private void SetEnemyShotPosZ(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	/// <summary>
	/// フィールドショットのタイプを設定する
	/// Impactで使用
	/// </summary>
	private void SetFieldShotType(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	#region デバッグ表示
	
	/// <summary>
	/// デバッグ表示　まとめて行うかどうか
	/// </summary>
	private void SetDebugDebugViewAll(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	/// <summary>
	/// デバッグ表示　与えたダメージ
	/// </summary>
	private void SetDebugDamageView(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	/// <summary>
	/// デバッグ表示　与えた回復
	/// </summary>
	private void SetDebugRecoverView(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	/// <summary>
	/// デバッグ表示　参照したリソース
	/// </summary>
	private void SetDebugResourceView(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	/// <summary>
	/// ユニットのHPを表示
	/// </summary>
	private void ViewUnitHP(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	/// <summary>
	/// ユニットのMPを表示
	/// </summary>
	private void ViewUnitMP(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	/// <summary>
	/// ユニットの総攻撃力を計算する
	/// </summary>
	private void ViewUnitAttack(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	/// <summary>
	/// ユニットの総回復力を計算する
	/// </summary>
	private void ViewUnitRecover(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	/// <summary>
	/// リーダースキルパラメーター
	/// </summary>
	private void ViewLeaderSkillParam(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	/// <summary>
	/// 010_すべてのユニットをクリックしたときの新規フラグを削除
	/// </summary>
	private void ResetNewUnit(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if(act == SysDebug.DebugFuncAct.Act)
		{
			// DRDataManager.Instance has to exist, because it is dereferenced directly; only the
			// unit sub-manager is null-checked before the reset.
			DRDataUnitManager	unitDataMng	= DRDataManager.Instance.UnitManager;
			if(unitDataMng != null)
			{
				unitDataMng.ResetPlayerUnitOwnedIsNew();
			}
		}
	}
	
	/// <summary>
	/// すべてのクエストイベントをクリックしたときの新規フラグを削除
	/// </summary>
	private void ResetNewQuestEvent(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if(act == SysDebug.DebugFuncAct.Act )
		{
			// The same null-guarded pattern, going through the quest sub-manager to clear the new
			// flags on quest events.
			DRDataQuestManager	questDataMng	= DRDataManager.Instance.QuestManager;
			if(questDataMng != null)
			{
				questDataMng.ResetQuestEventIsNew();
			}
		}
	}

	/// <summary>
	/// 特殊クエストグループ閲覧状況をリセット
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void ResetViewedSpecialQuestGroup(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// Uses the same quest sub-manager as ResetNewQuestEvent, but clears the viewed state
			// of special quest groups instead of event flags.
			DRDataQuestManager questDataMng = DRDataManager.Instance.QuestManager;
			if (questDataMng != null)
			{
				questDataMng.ResetSpecialQuestGroupViewed();
			}
		}
	}

	/// <summary>
	/// 050_すべてのお宝をクリックしたときの新規フラグを削除
	/// </summary>
	private void ResetNewTreasure(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if( SysDebug.DebugFuncAct.Act == act )
		{
			// The reversed comparison order is equivalent to the other handlers' checks. The
			// economy sub-manager serves both this entry and ResetNewGacha.
			DRDataEconomyManager	economyDataMng	= DRDataManager.Instance.EconomyManager;
			if(economyDataMng != null)
			{
				economyDataMng.ResetTreasureIsNew();
			}
		}
	}

	/// <summary>
	/// ガチャリスト新規フラグリセット
	/// </summary>
	private void ResetNewGacha(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if(act == SysDebug.DebugFuncAct.Act )
		{
			// The same economy sub-manager and null guard as ResetNewTreasure, clearing the gacha
			// table's new flags instead of treasure flags.
			DRDataEconomyManager	economyDataMng	= DRDataManager.Instance.EconomyManager;
			if(economyDataMng != null)
			{
				economyDataMng.ResetGachaTableIsNew();
			}
		}
	}
	
	/// <summary>
	/// すべてのフレンドをクリックしたときの新規フラグを削除
	/// </summary>
	private void ResetNewFriend(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if(act == SysDebug.DebugFuncAct.Act)
		{
			// Friend new flags live on the user sub-manager rather than the quest or economy ones;
			// a null sub-manager skips the reset.
			DRDataUserManager	userDataMng	= DRDataManager.Instance.UserManager;
			if(userDataMng != null)
			{
				userDataMng.ResetFriendIsNew();
			}
		}
	}

	/// <summary>
	/// 100_Facebookログアウト
	/// </summary>
	private void DebugFacebookLogout(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if(act == SysDebug.DebugFuncAct.Act)
		{
			// Logout runs before Dispose, so the shared DRSNSUtility instance is still live while
			// the Facebook logout is made. DRSNSUtility.Inst is used without a null check.
			DRSNSUtility.Inst.LogoutFacebook();
			DRSNSUtility.Inst.Dispose();
		}

	
	}
	
	/// <summary>
	/// Twitterログアウト
	/// </summary>
	private void DebugTwitterLogout(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if(act == SysDebug.DebugFuncAct.Act)
		{
			// The same two-step order as the Facebook entry: Twitter logout first, then disposal
			// of the shared helper.
			DRSNSUtility.Inst.LogoutTwitter();
			DRSNSUtility.Inst.Dispose();
		}
	}

	/// <summary>
	/// ユニットリスト並び替えデータ削除
	/// </summary>
	private void DeleteUnitListSortData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// HasKey guards DeleteKey, so choosing the entry when no sort type is stored leaves
			// DRPlayerPrefs unchanged.
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.UnitDataListSortTypeSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.UnitDataListSortTypeSaveKey);
			}
		}
	}

	/// <summary>
	/// 図鑑リスト並び替えリデータ削除
	/// </summary>
	private void DeletePictorialListSortData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// The same guarded delete, for the picture-book list's sort-type key.
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.PictorialBookListSortTypeSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.PictorialBookListSortTypeSaveKey);
			}
		}
	}

	/// <summary>
	/// フレンドリスト並び替えリデータ削除
	/// </summary>
	private void DeleteFriendListSortData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// The same guarded delete, for the friend list's sort-type key.
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.FriendListSortTypeSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.FriendListSortTypeSaveKey);
			}
		}
	}

	/// <summary>
	/// 助っ人リストの並び替えを削除
	/// </summary>
	private void DeleteQuestHelperListSortData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// The same guarded delete, for the quest helper list's sort-type key.
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.QuestHelperListSortTypeSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.QuestHelperListSortTypeSaveKey);
			}
		}
	}

	/// <summary>
	/// チュートリアル進行状況を削除
	/// </summary>
	private void DeleteTuroialProgressData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// Unlike the neighbouring handlers, this key is a string literal rather than a
			// DRCommonUIUtility constant. It has to stay identical to the key used wherever
			// tutorial progress is written.
			if (DRPlayerPrefs.HasKey("TutorialProgress"))
			{
				DRPlayerPrefs.DeleteKey("TutorialProgress");
			}
		}
	}

	/// <summary>
	/// UUIDを削除
	/// </summary>
	private void DeleteUUIDData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	/// <summary>
	/// クエストレジュームデータ削除
	/// </summary>
	/// <param name="node">デバッグノード</param>
	/// <param name="act">デバッグアクション</param>
	private void DeleteQuestResumeData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// Delegates entirely to DRNetworkUtility.Quest; this handler touches no DRPlayerPrefs
			// key directly.
			DRNetworkUtility.Quest.DeleteQuestParams();
		}
	}
	
	/// <summary>
	/// 技巧クエストデータ削除
	/// </summary>
	/// <param name="node">デバッグノード</param>
	/// <param name="act">デバッグアクション</param>
	private void DeleteTechnicalQuestCautionData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// One caution-shown key per quest kind. Each of these handlers removes only its own
			// key, so the caution entries can be reset one at a time.
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.FirstTechnicalQuestCautionSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.FirstTechnicalQuestCautionSaveKey);
			}
		}
	}
	
	/// <summary>
	/// 攻略ボス戦クエストデータ削除
	/// </summary>
	/// <param name="node">デバッグノード</param>
	/// <param name="act">デバッグアクション</param>
	private void DeleteSpecialPointQuestCautionData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// The same guarded delete, for the special-point quest's caution key.
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.FirstSpecialPointQuestCautionSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.FirstSpecialPointQuestCautionSaveKey);
			}
		}
	}
	
	/// <summary>
	/// ボスラッシュクエストデータ削除
	/// </summary>
	/// <param name="node">デバッグノード</param>
	/// <param name="act">デバッグアクション</param>
	private void DeleteFierceBattleQuestCautionData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// The same guarded delete, for the fierce-battle quest's caution key.
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.FirstFierceBattleQuestCautionSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.FirstFierceBattleQuestCautionSaveKey);
			}
		}
	}
	
	/// <summary>
	/// ボス連戦クエストデータ削除
	/// </summary>
	/// <param name="node">デバッグノード</param>
	/// <param name="act">デバッグアクション</param>
	private void DeleteImpossibleContinueQuestCautionData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// The same guarded delete, for the impossible-continue quest's caution key.
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.FirstImpossibleContinueQuestCautionSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.FirstImpossibleContinueQuestCautionSaveKey);
			}
		}
	}
	
	/// <summary>
	/// やれば強い者のお知らせデータ削除
	/// </summary>
	/// <param name="node">デバッグノード</param>
	/// <param name="act">デバッグアクション</param>
	private void DeleteCapableGuerrillaNoticeData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// Removes the stored last-data key used for the guerrilla notice, again only if it is
			// present.
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.LastDataGuerrillaNoticeSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.LastDataGuerrillaNoticeSaveKey);
			}
		}
	}
	
	private void DeleteTalkAlreadyRead(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// Uses DRData.DRDataManager.Instance.TalkManager directly, so both Instance and
			// TalkManager must be non-null here. The actual wiping is left to the talk manager's
			// own debug method.
			DRData.DRDataManager.Instance.TalkManager.DebugAllSaveDataDelete();
		}
	}

	private void SwitchOpenFriendQuestNotice(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	/// <summary>
	/// ミッション注意データ削除
	/// </summary>
	/// <param name="node">デバッグノード</param>
	/// <param name="act">デバッグアクション</param>
	private void DeleteFierceMissionCautionData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// The same guarded single-key delete, for the mission caution key.
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.FirstMissionCautionSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.FirstMissionCautionSaveKey);
			}
		}
	}

	/// <summary>
	/// イベント開始に関するスプラッシュ画像確認データを削除
	/// </summary>
	private void DeleteStartEventSplashData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// Removes the stored date of the last event-start splash if present.
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.LastEventStartSplashDateSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.LastEventStartSplashDateSaveKey);
			}
		}
	}

	/// <summary>
	/// 合成履歴保持処理のPlayerPrefsを削除
	/// </summary>
	private void DeleteSyntheticHistoryPlayerPrefs(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}
	
	/// <summary>
	/// フレンドポイント充電完了時間を設定
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetFriendPointChargeCompleteTime(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	/// <summary>
	/// ガチャの演出ルートに決められたルートが選ばれているかのチェック無視切り替え
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void GachaDirectionRouteDebugCheck(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	/// <summary>
	/// ガチャ演出で結果画面が表示される様に切り替え
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void GachaResultShowDetailCheck(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	/// <summary>
	/// ガチャ演出で10連結果で強制的に出る結果結果
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void Gacha10ResultsCheck(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	/// <summary>
	/// ガチャ演出ルートタイプ指定切り替え
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetGachaDirectionRouteType(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	/// <summary>
	/// タイムアウト発生時間
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void ConnectionTimeOut(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// 30 is the fallback kept when selIdx is outside 0..5, and it is also the value case 4
			// picks.
			float time = 30;
			if (act == SysDebug.DebugFuncAct.Act)
			{
				// selIdx 0..5 maps to 0.5, 1, 10, 20, 30 and 60. For example, selIdx 2 stores 10.0
				// in DRConstant.DebugConnectionTimeOut.
				switch (node.selIdx)
				{
					case 0: time = 0.5f; break;
					case 1: time = 1.0f; break;
					case 2: time = 10.0f; break;
					case 3: time = 20.0f; break;
					case 4: time = 30.0f; break;
					case 5: time = 60.0f; break;
				}

				DRConstant.DebugConnectionTimeOut = time;
			}
			// The label is written only inside the Act branch, so an Init pass leaves selState
			// unchanged and the entry shows no value until it is first chosen.
			node.selState = System.Environment.NewLine + " = " + time;
		}
	}
	
	/// <summary>
	/// セッション切れ発生
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void OutOfSession(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
			DRConstant.OutOfSession = node.toggle;
		}
	}
	
	/// <summary>
	/// リソース保存エラー
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void ResourceSaveFail(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if (act == SysDebug.DebugFuncAct.Act)
		{
			if (act == SysDebug.DebugFuncAct.Act)
			{
				// selIdx 0 restores EDownloadResultType.Success, and 1..9 each pick one failure
				// kind. An index outside 0..9 leaves DummyDownloadResult as it was.
				switch (node.selIdx)
				{
					case 0: DRConstant.DummyDownloadResult = DRConstant.EDownloadResultType.Success; break;
					case 1: DRConstant.DummyDownloadResult = DRConstant.EDownloadResultType.FailSaveArgument; break;
					case 2: DRConstant.DummyDownloadResult = DRConstant.EDownloadResultType.FailSaveArgumentNull; break;
					case 3: DRConstant.DummyDownloadResult = DRConstant.EDownloadResultType.FailSavePathTooLong; break;
					case 4: DRConstant.DummyDownloadResult = DRConstant.EDownloadResultType.FailSaveDirectoryNotFound; break;
					case 5: DRConstant.DummyDownloadResult = DRConstant.EDownloadResultType.FailSaveIO; break;
					case 6: DRConstant.DummyDownloadResult = DRConstant.EDownloadResultType.FailSaveUnauthorizedAccess; break;
					case 7: DRConstant.DummyDownloadResult = DRConstant.EDownloadResultType.FailSaveNotSupported; break;
					case 8: DRConstant.DummyDownloadResult = DRConstant.EDownloadResultType.FailSaveSecurity; break;
					case 9: DRConstant.DummyDownloadResult = DRConstant.EDownloadResultType.FailSaveUnknown; break;
				}
			}

			// The label shows "なし" for index 0 and the raw index otherwise; for example, selIdx 5
			// (FailSaveIO) displays " = 5". The label isn't tied to the switch, so an unmatched
			// index still shows its number.
			string stateText = node.selIdx == 0 ? "なし" : node.selIdx.ToString();
			node.selState = System.Environment.NewLine + " = " + stateText;
		}
	}
	
	/// <summary>
	/// マスタデータ通信制御
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void MasterDataCheck(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// Starts as string.Empty, so an unmatched selIdx leaves MasterUpdateCheckType
			// untouched and the label shows no mode text.
			string stateText = string.Empty;
			switch (node.selIdx)
			{
				// Three modes, each paired with the text the menu displays: 0 is Default, 1 is
				// ForceMasterUpdate and 2 is IgnoreMasterUpdate.
				case 0:
					DRConstant.MasterUpdateCheckType = DRConstant.EMasterUpdateCheckType.Default;
					stateText = "通常通り";
					break;
				case 1:
					DRConstant.MasterUpdateCheckType = DRConstant.EMasterUpdateCheckType.ForceMasterUpdate;
					stateText = "常に更新あり";
					break;
				case 2:
					DRConstant.MasterUpdateCheckType = DRConstant.EMasterUpdateCheckType.IgnoreMasterUpdate;
					stateText = "常に更新なし";
					break;
			}

			node.selState = System.Environment.NewLine + " = " + stateText;
		}
	}
	
	/// <summary>
	/// レジュームパラメーターを壊す
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void DestroyQuestResumeParam(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// Each case damages one stored resume value. Case 3 writes nothing and only sets its
			// label.
			string stateText = string.Empty;
			switch (node.selIdx)
			{
				case 0:
					// Overwrites the stored helper CSV string with the literal "1,".
					DRPlayerPrefs.SetString("LastQuestAssistUserCsv", "1,");
					stateText = "助っ人データ破損";
					break;
				case 1:
					// Replaces the stored party id string with the literal "10000000".
					DRPlayerPrefs.SetString("LastQuestUserPartyId", "10000000");
					stateText = "パーティID不正";
					break;
				case 2:
					// The quest key is stored as an int, so it goes through SetInt instead of
					// SetString.
					DRPlayerPrefs.SetInt("LastQuestQuestKey", -1);
					stateText = "クエストキー相違";
					break;
				case 3:
					stateText = "通信後強制エラー";
					break;
			}

			// Save runs for every index, including case 3 and unmatched ones, where this handler
			// has written nothing new.
			DRPlayerPrefs.Save();

			node.selState = System.Environment.NewLine + " = " + stateText;
		}
	}
	
	/// <summary>
	/// 登録ログ有効の切り替え
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void RegisterLogEnable(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	/// <summary>
	/// メール起動
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void OpenEmail(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// 始動時の選択用かどうか
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	/// <summary>
	/// ダミーIP使用
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void UseDummyIp(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}

	/// <summary>
	/// サーバー日付
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void ServerDate(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			switch (node.selIdx)
			{
				// Offsets are cumulative. Starting from 0, picking selIdx 3 twice gives +10 days,
				// and selIdx 1 after that brings it to 9; an unmatched index leaves the offset
				// alone but still refreshes the label.
				case 0: DRConstant.ServerDateAdd += -5; break;
				case 1: DRConstant.ServerDateAdd += -1; break;
				case 2: DRConstant.ServerDateAdd += 1; break;
				case 3: DRConstant.ServerDateAdd += 5; break;
			}
			// The label is rebuilt from scratch on each Act: a newline, a "+" only for positive
			// offsets, then the number and the day unit. Negative numbers carry their own "-", and
			// zero shows as "0日".
			node.selState = System.Environment.NewLine;
			if (DRConstant.ServerDateAdd > 0)
				node.selState += "+";
				
			node.selState = node.selState + DRConstant.ServerDateAdd + "日";
			
		}
	}
	
	/// <summary>
	/// サーバー時間
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void ServerHour(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			switch (node.selIdx)
			{
				// The same cumulative scheme in hours. From a zero start, selIdx 0 followed by
				// selIdx 2 leaves ServerHourAdd at -4.
				case 0: DRConstant.ServerHourAdd += -5; break;
				case 1: DRConstant.ServerHourAdd += -1; break;
				case 2: DRConstant.ServerHourAdd += 1; break;
				case 3: DRConstant.ServerHourAdd += 5; break;
			}
			
			// The same label rules as ServerDate with the hour unit, so -4 shows as "-4時間" and +5
			// as "+5時間".
			node.selState = System.Environment.NewLine;
			if (DRConstant.ServerHourAdd > 0)
				node.selState += "+";
			node.selState = node.selState + DRConstant.ServerHourAdd + "時間";
		}
	}
	
	
	/// <summary>
	/// トランザクションによる一斉エラーの発生
	/// </summary>
	private void TransactionShort(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}
	
	
	/// <summary>
	/// 特効のポップアップを出す
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetForceSpecialPointEffect(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	/// <summary>
	/// 壊れやすい銅
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetForceDropCopper(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	/// <summary>
	/// 壊れやすい銀
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetForceDropSilver(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	/// <summary>
	/// 壊れやすい金
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetForceDropGold(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	/// <summary>
	/// 強化された銀
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetForceDropSilverGot(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	/// <summary>
	/// 強化された金
	/// </summary>
	/// <param name="node">デバッグ選択情報</param>
	/// <param name="act">デバッグ動作種別</param>
	private void SetForceDropGoldGot(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	
	//----------------------------------------------------------------/
	// ログ
	//----------------------------------------------------------------/
		
	private void CompileLog(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	private void DisplayLog(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	private void ClearLog(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	private void OpenMailer(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	// 敵キャラ移動許可
	private void SetIsEnemyWaveMove(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	// 敵キャラ被弾許可
	private void SetIsShotCollision(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

    /// <summary>
    /// 常に大型をボス演出で遷移させる
    /// </summary>
    /// <param name="node">デバッグ選択情報</param>
    /// <param name="act">デバッグ動作種別</param>
    private void SetAlwaysBig3D(SysDebugNode node, SysDebug.DebugFuncAct act)
    {
        if (act == SysDebug.DebugFuncAct.Act)
        {
        }
    }
    	
	// 味方主人公常時出現
	private void SetMyHero3D(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	// 敵キャラの殻に入れ直す
	private void ResetEnemySkill(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	// 戦闘ステート遷移
	private void SetBattleState(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	// 衝突を制限する
	private void SetCollisionCountPerFrame(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	// 運動会専用部隊を混ぜる
	private void SetUndokaiTeam(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	private void RegisterLocalNotification(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
			// Cancel runs first with the same localized key that Register then uses, so the key's
			// earlier registration is cleared before the new one is added.
			NotificationManager.Instance.CancelNotification(Localization.Get("Common_Fullbokko"));
			// The title comes from the same key, the body from
			// "LocalNotification_StaminaRecovery", and the remaining arguments are literals: two
			// empty strings, 1L, "NotApply" and another empty string.
			NotificationManager.Instance.RegistNotification(Localization.Get("Common_Fullbokko"),
					Localization.Get("LocalNotification_StaminaRecovery"), string.Empty, string.Empty,
					1L, "NotApply", string.Empty);
		}
	}

	private void OutputRegisteredLocalNotificationInfo(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	private void TestLocalNotificationFire(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
			// The same cancel-then-register sequence as RegisterLocalNotification, keyed by the
			// same localized string.
			NotificationManager.Instance.CancelNotification(Localization.Get("Common_Fullbokko"));
			// Differs from RegisterLocalNotification only in the body key
			// "LocalNotification_ReturnParty" and in passing 60L instead of 1L.
			NotificationManager.Instance.RegistNotification(Localization.Get("Common_Fullbokko"),
					Localization.Get("LocalNotification_ReturnParty"), string.Empty, string.Empty,
					60L, "NotApply", string.Empty);
		}
	}
	#endregion

	//======================================================================
	// ショット
	//======================================================================
	
	private void ShotViewer(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
			// Switches to the shot viewer scene through DRCommonUIUtility. No other menu state is
			// changed before the switch.
			DRCommonUIUtility.ChangeSceneShotViewer();
		}
	}

	#endregion
}
