/*
 * Shows a detail window for one battle item over the scene, with a darkening button behind it.
 * OpenItemMenuWindow fills the labels and icon, places the arrow and content at the given x, and
 * scales the window up. OnCloseButtonClick scales it down, and the close callback hides the three
 * objects. IsTweening blocks a new open or close until the running tween's callback, found by
 * method name, clears it.
 */
using UnityEngine;

/// <summary>
/// アイテム選択時にシーン背景上に表示するウィンドウを管理するクラス.
/// </summary>
public class DRItemMenuWindow : MonoBehaviour {
	/// <summary>
	/// アイテム情報クラス.
	/// </summary>
	[System.Serializable]
	public class ItemData {
		public UITexture  ItemIcon;					// アイテムアイコン
		public UILabel    ItemNameLabel;			// アイテム名
		public UILabel    ItemDescriptionLabel;		// アイテム説明
		public UILabel    PossessionValueLabel;		// 所持数
		public UILabel    ReuseTimeValueLabel;		// 再使用時間
	}
	[SerializeField]
	private GameObject		RefDarkButtonObj	= null;		// 暗転させるボタン
	[SerializeField]
	private GameObject		RefWindowObj		= null;		// ウィンドウ
	[SerializeField]
	private TweenScale		RefWindowTweenScale	= null;		// 拡縮用Tween
	[SerializeField]
	private Transform		RefArrowTransform	= null;		// 場所指定用矢印

	[SerializeField]
	private GameObject		RefItemDataObj		= null;		// アイテム情報のオブジェクト
	[SerializeField]
	private ItemData		RefItemData			= null;		// アイテムの情報

	// Tween中かどうか（trueならTween中）
	private bool			IsTweening			= false;


	/// <summary>
	/// シーンが開始したら行う処理.
	/// </summary>
	private void OnStartScene() {
		// Clears the tween lock so the window can open in a fresh scene even if an earlier tween
		// did not finish.
		IsTweening = false;
		RefDarkButtonObj.SetActive(false);
		RefWindowObj.SetActive(false);
		RefItemDataObj.SetActive(false);
	}

	/// <summary>
	/// シーンが終了したら行う処理.
	/// </summary>
	private void OnFinishScene() {
		RefDarkButtonObj.SetActive(false);
		RefWindowObj.SetActive(false);
		RefItemDataObj.SetActive(false);
	}

	/// <summary>
	/// アイテム情報用ウィンドウを開く処理.
	/// </summary>
	/// <param name="itemData">アイテム情報.</param>
	/// <param name="icon">アイテムのアイコン.</param>
	/// <param name="position">接続する際の場所.</param>
	public void OpenItemMenuWindow(DRData.DRDataBattleItem itemData, int amount, Texture icon, Vector3 position) {
		// 処理中なら抜ける
		if (IsTweening == true) {
			return;
		}
		// This is set before the tween starts, and only OnFinishedWindowOpenTweenScale clears it,
		// so renaming that method would leave the window locked.
		IsTweening = true;

		// アイテムアイコンをセット
		RefItemData.ItemIcon.mainTexture = icon;

		// アイテム情報をセット
		SettingItemData(itemData, amount, icon);

		// 表示等
		RefArrowTransform.localPosition = new Vector3(position.x, 26.0f, -20.0f);
		// Only position.x is used. The arrow gets a fixed y of 26 and z of -20, and the item data
		// object keeps its own y and z.
		RefDarkButtonObj.SetActive(true);
		RefWindowObj.SetActive(true);
		RefItemDataObj.SetActive(true);
		DRCommonUIUtility.PlayTweenScale(RefWindowTweenScale, Vector3.zero, Vector3.one, this.gameObject, "OnFinishedWindowOpenTweenScale");
		RefItemDataObj.transform.localPosition = new Vector3(position.x, RefItemDataObj.transform.localPosition.y, RefItemDataObj.transform.localPosition.z);
	}

	/// <summary>
	/// 閉じるボタンを押したら行う処理.
	/// </summary>
	public void OnCloseButtonClick() {
		// 処理中なら抜ける
		if (IsTweening == true) {
			return;
		}
		// The objects stay active while the window shrinks and are hidden in
		// OnFinishedWindowCloseTweenScale.
		IsTweening = true;

		// アイテム一覧へのシーンへ戻る
		DRCommonUIUtility.PlayTweenScale(RefWindowTweenScale, Vector3.one, Vector3.zero, this.gameObject, "OnFinishedWindowCloseTweenScale");
	}


	/// <summary>
	/// ウィンドウのTweenScaleが終わった際に行われる処理（ウィンドウを開く際に呼ばれる）.
	/// </summary>
	private void OnFinishedWindowOpenTweenScale() {
		IsTweening = false;
	}

	/// <summary>
	/// ウィンドウのTweenScaleが終わった際に行われる処理（ウィンドウを閉じる際に呼ばれる）.
	/// </summary>
	private void OnFinishedWindowCloseTweenScale() {
		IsTweening = false;

		RefDarkButtonObj.SetActive(false);
		RefWindowObj.SetActive(false);
		RefItemDataObj.SetActive(false);
	}


	/// <summary>
	/// アイテム情報のセットを行う.
	/// </summary>
	/// <param name="itemData">アイテム情報.</param>
	private void SettingItemData(DRData.DRDataBattleItem itemData, int amount, Texture icon) {
		RefItemData.ItemNameLabel.text				= itemData.Name;
		// Descriptions store line breaks as the two characters backslash and n, which are turned
		// into real newlines here.
		RefItemData.ItemDescriptionLabel.text		= itemData.Skill.Description.Replace("\\n", "\n");
		RefItemData.PossessionValueLabel.text		= Localization.Format("Common_Multiplier_Value", amount);
		// Colours the amount label by where amount falls between 0 and the item's
		// MaxFormationAmount.
		DRCommonUIUtility.SwitchMinMaxLabelColor(RefItemData.PossessionValueLabel, amount, 0, itemData.MaxFormationAmount);
		RefItemData.ReuseTimeValueLabel.text		= Localization.Format("Common_Seconds_Small", itemData.CoolTime);
	}
}
