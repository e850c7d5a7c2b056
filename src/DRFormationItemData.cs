/*
 * Displays one formation item slot. SetUpItemData fills the quantity label, the cooldown label and
 * the icon from a FormationItem, or shows the no-item object when given null, and it toggles the
 * optional selection frame. The item is kept in FormationItemData, so a later icon click can pass
 * that item, or null for an empty slot, to the OnItemSelectDelegate subscriber. The slot's
 * inspector-set SlotType goes along with it. The getters return the icon texture and that slot
 * type.
 */
using System;
using UnityEngine;

public class DRFormationItemData : MonoBehaviour
{
	#region Private Field.

	/// <summary>
	/// Inspector - アイテムタイプ
	/// </summary>
	[SerializeField]
	private SlotType RefSlotType;

	/// <summary>
	/// Inspector - アイテムアイコンテクスチャ
	/// </summary>
	[SerializeField]
	private UITexture RefItemIconTexture;

	/// <summary>
	/// Inspector - アイテムなしオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject RefNoItemDataObj;

	/// <summary>
	/// Inspector - アイテムの所持数ラベル
	/// </summary>
	[SerializeField]
	private UILabel RefBringingItemNumLabel;

	/// <summary>
	/// Inspector - 再使用時間の値ラベル
	/// </summary>
	[SerializeField]
	private UILabel RefReuseTimeValueLabel;

	/// <summary>
	/// Optional selection frame; SetUpItemData toggles it only when it is assigned, so slots
	/// without a frame skip that step.
	/// </summary>
	[SerializeField]
	private UISprite RefFrameSprite;

	/// <summary>
	/// Item from the last SetUpItemData call; null means the slot is empty, and
	/// OnItemIconButtonClick reads it to decide which item to report.
	/// </summary>
	private DRData.DRDataBattleItemManager.FormationItem FormationItemData;

	#endregion Private Field.

	#region Delegate.

	/// <summary>
	/// アイテム選択デリゲート
	/// </summary>
	/// <param name="itemData">アイテムのデータ</param>
	/// <param name="slotType">ボタンがついているフレームのスロットタイプ</param>
	public delegate void ItemSelectDelegate(DRData.DRDataBattleItem itemData, SlotType slotType);

	/// <summary>
	/// When no subscriber is assigned, clicks on the icon do nothing.
	/// </summary>
	public ItemSelectDelegate OnItemSelectDelegate;

	#endregion Delegate.

	#region Public Enum.

	/// <summary>
	/// フレームのアイテムタイプ
	/// </summary>
	public enum SlotType
	{
		Left = 0,
		Center,
		Right
	}

	#endregion Public Enum.

	#region Public Method.

	/// <summary>
	/// 編成に持っていくアイテムのデータをセットする
	/// </summary>
	/// <param name="formationItemData">編成に持っていくアイテム</param>
	/// <param name="isSelectFrameEnable">選択フレームを表示するかどうか</param>
	public void SetUpItemData(DRData.DRDataBattleItemManager.FormationItem formationItemData, bool isSelectFrameEnable)
	{
		FormationItemData = formationItemData;
		if (FormationItemData != null)
		{
			RefBringingItemNumLabel.text = Localization.Format("Common_Multiplier_Value", FormationItemData.Amount);
			RefReuseTimeValueLabel.text = Localization.Format("Common_Seconds_Small", FormationItemData.Item.CoolTime);
			// Colors the count label by where Amount lies in the range 0 to the item's
			// MaxFormationAmount.
			DRCommonUIUtility.SwitchMinMaxLabelColor(RefBringingItemNumLabel, FormationItemData.Amount, 0, FormationItemData.Item.MaxFormationAmount);
			RefItemIconTexture.gameObject.SetActive(true);
			RefNoItemDataObj.SetActive(false);
			// Starts loading the item's icon into RefItemIconTexture only after that texture
			// object has been activated.
			DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexBattleItem, FormationItemData.Item, RefItemIconTexture);
		}
		else
		{
			// For an empty slot the labels are cleared and the icon object is hidden, but the
			// texture already assigned to RefItemIconTexture is left in place.
			RefBringingItemNumLabel.text = string.Empty;
			RefReuseTimeValueLabel.text = string.Empty;
			RefItemIconTexture.gameObject.SetActive(false);
			RefNoItemDataObj.SetActive(true);
		}

		// 選択フレームをActiveにする処理
		if (RefFrameSprite != null)
		{
			RefFrameSprite.gameObject.SetActive(isSelectFrameEnable);
		}
	}

	/// <summary>
	/// アイテムアイコンボタンを押したらアイテム選択ポップアップに遷移する
	/// </summary>
	public void OnItemIconButtonClick()
	{
		// An empty slot reports null as the item, so subscribers must handle null to react to a
		// click on an empty frame.
		DRData.DRDataBattleItem itemData = FormationItemData != null ? FormationItemData.Item : null;
		if (OnItemSelectDelegate != null)
		{
			OnItemSelectDelegate(itemData, RefSlotType);
		}
	}

	/// <summary>
	/// アイテムアイコンのテクスチャを取得する
	/// </summary>
	/// <returns>アイテムアイコンのテクスチャ</returns>
	public Texture GetItemIconTexture()
	{
		return RefItemIconTexture.mainTexture;
	}

	/// <summary>
	/// どのフレームの要素か取得する
	/// </summary>
	/// <returns>フレームの要素タイプ</returns>
	public SlotType GetSlotType()
	{
		return RefSlotType;
	}

	#endregion Public Method.
}
