/*
 * Gives other code one static access point to the shared common UI and keeps small pieces of UI
 * state that last across scenes. The first wrapper call looks up the `DRSharedUIManager` component
 * on the root object by name and caches it. Each wrapper then forwards to that component. When the
 * component cannot be found, each wrapper does nothing, or returns null or false. The static
 * fields hold the carried-over stamina value, the stamina-consumption effect amount and its flag,
 * the tap-enable flags and the header-update flag. They are written and read only through this
 * class's setters and getters. `GetNowUserStamina` adds time-based recovery on top of the stored
 * stamina, so the number shown keeps up between server updates.
 */
using UnityEngine;
using System;
using DRData;

/// <summary>
/// 共通UIユーティリティ
/// </summary>
public class DRSharedUIUtility
{
	#region enum
	//=======================================
	// enum
	//=======================================

	/// <summary>大分類ボタンの種類 / 下部のボタン一つ一つの種類分け</summary>
	public enum GlobalButtonCategoryTypeID
	{
		/// <summary>
		/// Zero value of the enum, so a default-initialized field or variable of this type holds
		/// None rather than a real screen.
		/// </summary>
		None,
		/// <summary>ホーム画面を管理</summary>
		Home,
		/// <summary>編成画面を管理</summary>
		Formation,
		/// <summary>クエスト（探索）画面を管理</summary>
		Quest,
		/// <summary>ガチャ画面を管理</summary>
		Gacha,
		/// <summary>フレンド画面を管理</summary>
		Friend,
		/// <summary>その他画面を管理 / 右側に表示する画面</summary>
		Other
	}
	#endregion enum

	//=======================================
	// 定数
	//=======================================
	
	private const string GameObjectName = "01_CommonSharedUIRoot";
	
	//=======================================
	// メンバ変数
	//=======================================
	
	/// <summary>DRSharedUIManager管理クラス</summary>
	private static DRSharedUIManager SharedManager = null;
	/// <summary>前のシーーンから引き継ぎの体力数値</summary>
	private static int OldUserStamina = 0;
	/// <summary>上部の数値更新を行うか</summary>
	private static bool IsUpdateUpsideData = true;
	/// <summary>上部のボタンを強制的に有効にするフラグ</summary>
	private static bool IsEnableUpsideTapRange = true;
	/// <summary>最下部の画面移動ボタンを強制的に有効にするフラグ</summary>
	private static bool IsEnableBottomTapRange = true;
	/// <summary>体力消費数値のモード / 減らすかどうか消費をしない場合はfalse</summary>
	private static bool NowConsumptionStaminaDirection = false;
	/// <summary>体力消費の数値</summary>
	private static int ConsumptionStamina = 0;

	/// <summary> SharedUIManager /</summary>
	private static DRSharedUIManager SharedUIManager
	{
		get
		{
			// Unity's overloaded null check also treats a destroyed component as null, so after
			// the root is destroyed the next access searches the scene again instead of using the
			// stale reference.
			if (SharedManager == null)
			{
				// `GameObject.Find` only returns active objects, so an inactive root is treated as
				// missing.
				GameObject rootObj = GameObject.Find(GameObjectName);
				if (rootObj != null)
				{
					SharedManager = rootObj.GetComponent<DRSharedUIManager>();
				}
			}
			
			// The warning is logged on every access that still finds nothing. The search is
			// retried each time, so a root that appears later is picked up.
			if (SharedManager == null)
			{
				Debug.LogWarning("01_CommonSharedUIRootが見つかれませんでした。");
			}
			
			return SharedManager;
		}
	}
	
	#region 個別読み込みUIの設定
	/// <summary>
	/// 共通UIの各表示を有効にする
	/// </summary>
	/// <param name="upsideUI">上部UI表示</param>
	/// <param name="bottomUI">最下部UI表示</param>
	/// <param name="scrollMessageUI">スクロールメッセージ表示</param>
	/// <param name="upsideUITapRange">IsUpdateUpsideDataがtrueのときに上部表示を有効にするか</param>
	public static void EnableSharedUI(bool upsideUI = true, bool bottomUI = true, bool scrollMessageUI = true, bool upsideUITapRange = true, bool ignoreMoveUI = false)
	{
		// The property is evaluated twice here: the first access does the lookup and caching, and
		// the second returns the cached component.
		if (SharedUIManager == null)
		{
			return;
		}
		
		SharedUIManager.EnableSharedUI(upsideUI, bottomUI, scrollMessageUI, upsideUITapRange, ignoreMoveUI);
	}
	
	/// <summary>
	/// 共通UIの各表示を無効にする
	/// </summary>
	public static void DisableSharedUI()
	{
		if (SharedUIManager == null)
		{
			return;
		}
		
		SharedUIManager.DisableSharedUI();
	}
	
	/// <summary>
	/// スクロールメッセージの移動を開始させる
	/// </summary>
	public static void StartScrollMessageMove()
	{
		if (SharedUIManager == null)
		{
			return;
		}
		
		SharedUIManager.StartScrollMessageMove();
	}
	#endregion
	
	#region 下部のボタンごとの管理
	/// <summary>
	/// 下部のボタンのどのボタンをフォーカスして表示するかを設定する
	/// </summary>
	/// <param name="typeID">フォーカスするボタンのID名</param>
	public static void SetUpFocusGlobalButtonData(GlobalButtonCategoryTypeID typeID)
	{
		if (SharedUIManager == null)
		{
			return;
		}

		SharedUIManager.SetUpFocusGlobalButtonData(typeID);
	}
	
	/// <summary>
	/// 大分類MainSceneのボタンでスライド用スプライトを取得して、入ってきた画面に表示する
	/// </summary>
	/// <param name="slideFadeUIData">ゲームシーン遷移でスライドフェードするUI部品のデータ</param>
	/// <param name="isHomeSceneSlideFade">ホーム画面にスライドフェードの送り側を表示させるかどうか</param>
	/// <param name="isFormationSceneSlideFade">編成画面にスライドフェードの送り側を表示させるかどうか</param>
	/// <param name="isQuestSceneSlideFade">クエスト画面にスライドフェードの送り側を表示させるかどうか</param>
	/// <param name="isGachaSceneSlideFade">ガチャ画面にスライドフェードの送り側を表示させるかどうか</param>
	/// <param name="isFriendSceneSlideFade">フレンド画面にスライドフェードの送り側を表示させるかどうか</param>
	/// <param name="isOtherSceneSlideFade">その他・右メニュー画面にスライドフェードの送り側を表示させるかどうか</param>
	public static void SetUpGlobalButtonSlideFadeData(DRUIMoveSceneStart slideFadeUIData, bool isHomeSceneSlideFade, bool isFormationSceneSlideFade, bool isQuestSceneSlideFade, bool isGachaSceneSlideFade,
													  bool isFriendSceneSlideFade, bool isOtherSceneSlideFade)
	{
		if (SharedUIManager == null)
		{
			return;
		}

		SharedUIManager.SetUpGlobalButtonSlideFadeData(slideFadeUIData, isHomeSceneSlideFade, isFormationSceneSlideFade, isQuestSceneSlideFade, isGachaSceneSlideFade,
													   isFriendSceneSlideFade, isOtherSceneSlideFade);
	}
	
	/// <summary>
	/// 大分類ボタンのGameObjectを取得する
	/// </summary>
	/// <returns></returns>
	public static DRSharedUIManager.SlideFadeButtonData GetSlideFadeButtonData()
	{
		if (SharedUIManager == null)
		{
			return null;
		}
		
		return SharedUIManager.SlideFadeData;
	}
	#endregion
	
	#region 下部の移動ボタンごとの管理
	/// <summary>
	/// 下部のシーン移動ボタンのタッチ範囲に使っているGameObject取得する
	/// </summary>
	/// <returns></returns>
	public static GameObject GetSharedBottomButtonImage()
	{
		if (SharedUIManager == null)
		{
			return null;
		}
		
		return SharedUIManager.BottomButtonImageObj;
	}
	
	/// <summary>下部の移動ボタンオブジェクトを取得する</summary>
	/// <returns></returns>
	public static DRSharedUIManager.BottomButtonObjectData GetSharedBottomButtonData()
	{
		if (SharedUIManager == null)
		{
			return null;
		}
		
		return SharedUIManager.BottomButtonData;
	}
	
	/// <summary>下部の移動ボタンのアイコンオブジェクトを取得する</summary>
	/// <returns></returns>
	public static DRSharedUIManager.BottomButtonIconObjectData GetSharedBottomButtonIconData()
	{
		if (SharedUIManager == null)
		{
			return null;
		}
		
		return SharedUIManager.BottomButtonIconData;
	}
	
	/// <summary>下部の移動ボタンの名前アイコンオブジェクトを取得する</summary>
	/// <returns></returns>
	public static DRSharedUIManager.BottomNameIconObjectData GetSharedBottomButtonNameData()
	{
		if (SharedUIManager == null)
		{
			return null;
		}
		
		return SharedUIManager.BottomNameIconData;
	}
	#endregion

	#region 体力消費数値管理
	/// <summary>
	/// 体力消費を開始する
	/// </summary>
	/// <param name="consumptionStamina">消費する値</param>
	public static void StartConsumptionStamina(int consumptionStamina)
	{
		// The amount and the flag are set together, so readers of
		// `GetNowConsumptionStaminaDirection` can rely on `GetConsumptionStamina` holding the
		// value passed here while the flag is true.
		ConsumptionStamina = consumptionStamina;
		NowConsumptionStaminaDirection = true;
	}
	
	/// <summary>
	/// 体力消費を終了する
	/// </summary>
	public static void EndConsumptionStamina()
	{
		// Clearing both values keeps the pair consistent: the flag false means the amount reads as
		// 0.
		ConsumptionStamina = 0;
		NowConsumptionStaminaDirection = false;
	}
	
	
	/// <summary>
	/// 表示用を思われる体力数を取得する。（体力軽減を行って実際にパーセントを伸ばしての所）
	/// </summary>
	/// <returns>体力</returns>
	public static int GetNowUserStamina()
	{
		// Starts from the stored stamina, which is returned unchanged when it is already at or
		// above `StaminaMax`; the result can then exceed the maximum.
		double nowStamina = DRDataManager.Instance.UserManager.Player.Stamina;
		if (DRDataManager.Instance.UserManager.Player.Stamina < DRDataManager.Instance.UserManager.Player.StaminaMax)
		{
			// Elapsed time is measured from the last server-side stamina update to the current
			// server time, not device time.
			TimeSpan timeSpan = (DRServerTime.Time - DRDataManager.Instance.UserManager.Player.StaminaLastUpdate);
			// Recovery is fractional. Example: 900 seconds elapsed with `StaminaRecoverySecond`
			// 300 gives 3.0.
			double recoveredStamina = timeSpan.TotalSeconds / DRDataManager.Instance.ParameterManager.UserParameters.StaminaRecoverySecond;
			// Flooring is applied to the sum, so partial recovery counts only once a whole point
			// is reached. Example: stored 10 plus 2.9 recovered shows 12.
			nowStamina = Math.Floor(DRDataManager.Instance.UserManager.Player.Stamina + recoveredStamina);
			// Recovery never pushes the value past the maximum. Example: stored 10, max 50, 20000
			// seconds at 300 per point gives 76.67, floored to 76, then clamped to 50.
			if (nowStamina > DRDataManager.Instance.UserManager.Player.StaminaMax)
			{
				nowStamina = DRDataManager.Instance.UserManager.Player.StaminaMax;
			}
		}
		
		return (int)nowStamina;
	}
	
	/// <summary>
	/// 前の画面から引き継がれた体力数を用意しておく。（実際の数値を演算して加算や消費をして伸ばす前の体力数）
	/// </summary>
	/// <param name="oldStamina">体力の差分をやる数値</param>
	public static void SetOldUserStamina(int oldStamina)
	{
		// Only stores the value; nothing here compares it with the current stamina.
		OldUserStamina = oldStamina;
	}
	
	/// <summary>
	/// 前の画面から引き継がれた体力数を取得する
	/// </summary>
	/// <returns>前の画面の体力数（ただし、実際の演算をして加算する前の体力数）</returns>
	public static int GetOldUserStamina()
	{
		// Returns 0 until `SetOldUserStamina` has been called.
		return OldUserStamina;
	}
	
	/// <summary>
	/// 演出で消費する体力の値を取得する
	/// </summary>
	/// <returns>演出で表示する消費値の体力</returns>
	public static int GetConsumptionStamina()
	{
		return ConsumptionStamina;
	}

	/// <summary>
	/// 体力消費の演出中かどうかを取得する
	/// </summary>
	/// <returns></returns>
	public static bool GetNowConsumptionStaminaDirection()
	{
		return NowConsumptionStaminaDirection;
	}
	#endregion
	
	#region 大分類ボタン赤い印のバッジの伸び縮みのOn/Off
	/// <summary>
	/// Forwards to the manager, which toggles the home button's pulsing badge; the quest, friend
	/// and gacha versions below follow the same pattern.
	/// </summary>
	public static void ChangeHomeBadge()
	{
		if (SharedUIManager == null)
		{
			return;
		}
		
		SharedUIManager.ChangeHomeBadge();
	}
	
	public static void ChangeQuestBadge()
	{
		if (SharedUIManager == null)
		{
			return;
		}
		
		SharedUIManager.ChangeQuestBadge();
	}
	
	public static void ChangeFriendBadge()
	{
		if (SharedUIManager == null)
		{
			return;
		}
		
		SharedUIManager.ChangeFriendBadge();
	}
	
	public static void ChangeGachaBadge()
	{
		if (SharedUIManager == null)
		{
			return;
		}
		
		SharedUIManager.ChangeGachaBadge();
	}
	#endregion

	#region 戻り値ありのバッジ状態チェック
	/// <summary>
	/// 大分類ホームのガチャボタンの赤い印の伸び縮みが動いているか調べる
	/// </summary>
	/// <returns></returns>
	public static bool CheckActiveStartRareGacha()
	{
		// Returns false both when the badge is not animating and when the shared root is missing,
		// so the two cases cannot be told apart.
		if (SharedUIManager == null)
		{
			return false;
		}

		return SharedUIManager.CheckActiveStartRareGacha();
	}
	
	/// <summary>
	/// 大分類その他ボタンのメニューボタンの赤い印の伸び縮みが動いているか調べる
	/// </summary>
	/// <returns></returns>
	public static bool CheckActiveStartExchangeReward()
	{
		if (SharedUIManager == null)
		{
			return false;
		}
		
		return SharedUIManager.CheckActiveStartExchangeReward();
	}
	#endregion 戻り値ありのバッジ状態チェック

	#region 上部・下部のボタン有効設定
	/// <summary>
	/// 上部リターンボタンの有効設定
	/// </summary>
	/// <param name="enable">有効/無効</param>
	public static void SetIsEnableUpsideTapRange(bool enable)
	{
		// Only records the flag; unlike the bottom-button setter, this does not touch the manager.
		IsEnableUpsideTapRange = enable;
	}
	
	/// <summary>
	/// 上部リターンボタンの有効設定を取得する。
	/// </summary>
	/// <returns></returns>
	public static bool GetIsEnableUpsideTapRange()
	{
		return IsEnableUpsideTapRange;
	}
	
	/// <summary>
	/// 下部ボタンの有効設定
	/// </summary>
	/// <param name="enable">有効/無効</param>
	public static void SetSharedBottomButtonEnable(bool enable)
	{
		// The flag is stored before the null check, so `GetIsEnableBottomTapRange` reports the
		// requested state even when the collider could not be switched.
		IsEnableBottomTapRange = enable;
		// Like the other wrappers the manager call is skipped when the shared UI root is missing.
		if (SharedUIManager == null)
		{
			return;
		}
		
		SharedUIManager.SwitchBottomButtonCollider(enable);
	}
	
	/// <summary>
	/// 下部ボタンの有効設定を取得する。
	/// </summary>
	/// <returns></returns>
	public static bool GetIsEnableBottomTapRange()
	{
		return IsEnableBottomTapRange;
	}
	#endregion
	
	#region 上部ヘッダー内の更新設定
	/// <summary>
	/// ヘッダーにある数値表示の更新をするかどうかを設定する
	/// </summary>
	/// <param name="isUpdateUpsideData">数値表示の更新を行うかどうか</param>
	public static void SetIsUpdateUpsideData(bool isUpdateUpsideData)
	{
		// Only stores the flag. The default is true, so headers update until something turns this
		// off.
		IsUpdateUpsideData = isUpdateUpsideData;
	}
	
	/// <summary>
	/// ヘッダーにある数値表示の更新をするかどうかを取得する
	/// </summary>
	/// <returns>数値表示の更新を行うかどうか</returns>
	public static bool GetIsUpdateUpsideData()
	{
		return IsUpdateUpsideData;
	}
	
	/// <summary>ヘッダーの状態を入れた結果を取得する</summary>
	/// <returns></returns>
	public static DRSharedUIManager.HeaderUIData GetHeaderResultData()
	{
		if (SharedUIManager == null)
		{
			return null;
		}
		
		return SharedUIManager.GetHeaderResultData();
	}
	
	/// <summary>ヘッダーの表示モードを入れ替えをする。バトルの結果モード用</summary>
	/// <param name="isEnableResultMode">表示モードを変える</param>
	public static void SwitchHeaderStatus(bool isEnableResultMode)
	{
		if (SharedUIManager == null)
		{
			return;
		}
		
		SharedUIManager.SwitchHeaderStatus(isEnableResultMode);
	}

	/// <summary>
	/// ヘッダに表示しているデイリーミッションの達成数を非表示にする
	/// </summary>
	public static void HideDailyMissionQuestCount()
	{
		if (SharedUIManager == null)
		{
			return;
		}
		
		SharedUIManager.HideDailyMissionQuestCount();
	}
	
	/// <summary>
	/// 魔法石情報を更新する
	/// </summary>
	public static void UpdateMagicStone(int count)
	{
		// Passes the count through unchanged.
		if (SharedUIManager == null)
		{
			return;
		}
		
		SharedUIManager.UpdateMagicStone(count);
	}
	#endregion 上部バー内表示の値の更新

}
