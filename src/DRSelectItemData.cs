/*
 * Fills one row of the battle item list and handles its select button. Both SetUpItemData
 * overloads go through Initialize, which finds this item's entry in the formation array and shows
 * the owned amount minus the formed amount. From that entry it also sets the formed icon, the
 * selection frame and the button state. The overload that takes a DRItemFormationPopUp stores it,
 * and OnItemSelectButtonClick then either supplements the formed item or refreshes the popup's
 * list with this item.
 */
using UnityEngine;
using System;

/// <summary>
/// アイテム一覧で表示するデータを管理するクラス（更新用）.
/// </summary>
public class DRSelectItemData : MonoBehaviour {

	[SerializeField]
	private UITexture			RefItemIconTexture			= null;
	[SerializeField]
	private UILabel				RefItemNameLabel			= null;
	[SerializeField]
	private UILabel				RefItemDescriptionLabel		= null;
	[SerializeField]
	private UILabel				RefItemPossessionValueLabel	= null;
	[SerializeField]
	private UILabel				RefItemReuseTimeValueLabel	= null;
	[SerializeField]
	private UISprite			RefSelectFrameSprite		= null;
	[SerializeField]
	private UISprite			RefSetIconSprite			= null;
	[SerializeField]
	private BoxCollider2D		RefSelectButtonCollider		= null;
	[SerializeField]
	private GameObject			RefSelectButtonObj			= null;
	[SerializeField]
	private UILabel				RefSelectButtonLabel		= null;
	[SerializeField]
	private UISprite			RefSelectButtonSprite		= null;
	[SerializeField]
	private Transform			RefTweenTransform			= null;
	private bool				IsFinishedAdd				= false;

	/// <summary>
	/// 作戦情報が動きを終えて動きを終了している場合true、そうでない場合false.
	/// </summary>
	/// <value></value>
	public bool						IsFinishedAddSlideData
	{
		get { return IsFinishedAdd; }
	}


	private DRItemFormationPopUp			ItemFormationPopUp;
	private DRData.DRDataBattleItemOwned	ItemData;				// 参照している元データ
	private DRData.DRDataBattleItemManager.FormationItem	FormationItemData;				// 同じIDの初期装備アイテムの編成データ
	private bool							IsFormation;


	private int									NowIndex;

	/// <summary>
	/// 作戦情報のデータのセットアップを行う処理.
	/// </summary>
	/// <param name="itemData">設定したいアイテムの情報.</param>
	/// <param name="formationItemArray">設定したいアイテムの編成データ郡.</param>
	/// <param name="nowIndex">作戦情報の中での自分が何個目かを示す数字.</param>
	public void SetUpItemData(DRData.DRDataBattleItemOwned itemData, DRData.DRDataBattleItemManager.FormationItem[] formationItemArray, int nowIndex) {
		// Without a popup the row is never shown as selected, and ItemFormationPopUp keeps
		// whatever value it held before.
		Initialize(itemData, formationItemArray, false, nowIndex);
	}

	/// <summary>
	/// 作戦情報のデータのセットアップを行う処理.
	/// </summary>
	/// <param name="manager">詳細データ管理者.</param>
	/// <param name="itemData">設定したいアイテムの情報.</param>
	/// <param name="formationItemArray">設定したいアイテムの編成データ郡.</param>
	/// <param name="nowIndex">作戦情報の中での自分が何個目かを示す数字.</param>
	public void SetUpItemData(DRItemFormationPopUp manager, DRData.DRDataBattleItemOwned itemData, DRData.DRDataBattleItemManager.FormationItem[] formationItemArray, int nowIndex) {
		ItemFormationPopUp = manager;
		// The selection frame shows when the popup has a selected entry whose item ID equals this
		// row's item ID.
		Initialize(itemData, formationItemArray, ItemFormationPopUp.GetSelectItemInListData().IsSelect && ItemFormationPopUp.GetSelectItemInListData().ItemData.ID == itemData.Item.ID, nowIndex);
	}


	/// <summary>
	/// アイテムを選択する際のボタンを押した時の処理.
	/// </summary>
	public void OnItemSelectButtonClick() {
		// IsFormation comes from the last Initialize call. A formed item is supplemented, and any
		// other item is passed to the popup's list refresh.
		if(IsFormation)
		{
			//アイテム補充時
			ItemFormationPopUp.SupplementationFormationItem(ItemData.Item);
		}
		else
		{
			//アイテム欄再更新時
			ItemFormationPopUp.RefreshPossessionItemList(ItemData);
		}
	}

	/// <summary>
	/// 移動が終わったことを示す処理.
	/// </summary>
	public void FinishAddSlideData() {
		// Nothing here sets it back to false, so the flag stays true for any later data this
		// object displays.
		IsFinishedAdd	= true;
	}

	/// <summary>
	/// 移動処理に用いられるオブジェクトのTransformを返す処理.
	/// </summary>
	/// <returns>移動処理に用いられるオブジェクトのTransform.</returns>
	public Transform GetTweenParentTransform() {
		return RefTweenTransform;
	}

	/// <summary>
	/// 作戦情報のリストの中での自分が何個目かを示す数字.
	/// </summary>
	/// <returns></returns>
	public int GetNowIndex() {
		return NowIndex;
	}

	/// <summary>
	/// 初期化を行う処理.
	/// </summary>
	/// <param name="itemData">設定したいアイテムの情報.</param>
	/// <param name="formationItemArray">設定したいアイテムの編成データ郡.</param>
	/// <param name="isNowSelect">編成中かどうか.</param>
	/// <param name="nowIndex">作戦情報の中での自分が何個目かを示す数字.</param>
	private void Initialize(DRData.DRDataBattleItemOwned itemData, DRData.DRDataBattleItemManager.FormationItem[] formationItemArray, bool isNowSelect, int nowIndex) {
		ItemData				= itemData;
		NowIndex				= nowIndex;

		// Takes the first non-null entry with the same item ID, or null when none matches or the
		// array is empty.
		FormationItemData		= Array.Find(formationItemArray, delegate (DRData.DRDataBattleItemManager.FormationItem data) {
			return (data != null && data.Item.ID == ItemData.Item.ID);
		});

		RefItemNameLabel.text				= ItemData.Item.Name;
		RefItemDescriptionLabel.text		= ItemData.Item.Skill.Description.Replace("\\n", "\n");

		// For example, 5 owned with 3 formed shows 2. With no formation entry, the full owned
		// amount is shown.
		int itemValue						= (FormationItemData != null) ? (ItemData.Amount - FormationItemData.Amount) : ItemData.Amount;
		RefItemPossessionValueLabel.text	= Localization.Format("Common_Multiplier_Value", itemValue);

		RefItemReuseTimeValueLabel.text		= Localization.Format("Common_Seconds_Small", ItemData.Item.CoolTime);

		// The colour range is 0 to the item's MaxAmount, and it uses the remaining value rather
		// than the owned total.
		DRCommonUIUtility.SwitchMinMaxLabelColor(RefItemPossessionValueLabel, itemValue, 0, ItemData.Item.MaxAmount);

		IsFormation							= FormationItemData != null;
		if (RefSetIconSprite.gameObject.activeSelf != IsFormation) {
			RefSetIconSprite.gameObject.SetActive(IsFormation);
		}
		if (RefSelectFrameSprite.gameObject.activeSelf != isNowSelect) {
			RefSelectFrameSprite.gameObject.SetActive(isNowSelect);
		}

		// A formed item with nothing left over, such as 3 owned and 3 formed, disables the
		// collider and greys the button out.
		bool isUseToFormationMax	= IsFormation && itemValue <= 0;
		// The button parts are optional references, and each is updated only when assigned.
		if (RefSelectButtonCollider != null) {
			// ボタンとして使用できるかどうか（所持数が0の場合、使用はできない）
			RefSelectButtonCollider.enabled		= !isUseToFormationMax;
		}
		if (RefSelectButtonObj != null) {
			DRCommonUIUtility.ChangeButtonGrayOut(isUseToFormationMax, !isUseToFormationMax, RefSelectButtonObj);
		}
		if (RefSelectButtonLabel != null) {
			// 編成してあるかどうか
			RefSelectButtonLabel.text			= (IsFormation == true) ? Localization.Get("Item_Supplementation") : Localization.Get("Common_Select");
		}
		if (RefSelectButtonSprite != null) {
			// 編成してあるかどうか
			RefSelectButtonSprite.spriteName	= (IsFormation == true) ? "Cmn_Button_Mini04" : "Cmn_Button_Mini01";
		}



		// テクスチャ類の描画
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexBattleItem, ItemData.Item, RefItemIconTexture);
	}
}
