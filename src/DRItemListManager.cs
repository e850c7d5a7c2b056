/*
 * Lists the player's owned battle items by category tab, with a slide-in animation. A tab change
 * loads the sorted owned list into ItemOwnedDataList, then hands the slide UI the name of
 * Initialize to call back. Initialize copies the count into NowListCount and rebuilds the rows,
 * the empty-list notice and the scroll position. IsListOnlySlideMove carries the tab-switch case
 * into InitializeListData, which then plays the temporary move instead of the full start
 * animation. The scroll list fills rows as they become visible through OnItemElementVisible, and a
 * separate button opens the item formation popup.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アイテム一覧のマネージャークラス.
/// </summary>
public class DRItemListManager : MonoBehaviour {
	/// <summary>
	/// アイテムリストのタブタイプ.
	/// </summary>
	public enum ItemTabType {
		Recovery,
		Enhance,
		Weaken,
		Attack,
		Other,
		All,
	}

	/// <summary>
	/// アイテムリストのタブ情報クラス.
	/// </summary>
	[System.Serializable]
	public class ItemTabButtonData {
		public ItemTabType		ButtonTabType;
		public Transform		ButtonTransform;
		public UISprite			ButtonBackgroundSprite;
	}

	[SerializeField]
	private DRUIMoveSceneStart				RefSlideFadeUIData;
	[SerializeField]
	private Transform						RefItemTabArrowTransform;
	[SerializeField]
	private List<ItemTabButtonData>			RefItemTabButtonDataList = new List<ItemTabButtonData>();
	[SerializeField]
	private GameObject						RefNoDataNotifyObj;
	[SerializeField]
	private UILabel							RefNoDataNotifyLabel		= null;
	[SerializeField]
	private	GameObject						RefItemFormationButtonObj	= null;
	[SerializeField]
	private	GameObject						RefItemFormationPopUpObj	= null;

	[SerializeField]
	private List<DRSelectItemData>			RefPossessionItemDataElementList = new List<DRSelectItemData>();
	[SerializeField]
	private DRScrollListData				RefPossessionItemListData	= null;
	private List<DRData.DRDataBattleItemOwned>	ItemOwnedDataList			= new List<DRData.DRDataBattleItemOwned>();
	private int								NowListCount				= 0;
	private bool							IsListOnlySlideMove			= false;

	private ItemTabType						NowSelectItemTabType		= ItemTabType.Recovery;


	void OnEnable()
	{
		RefPossessionItemListData.AddDragNotification();
	}

	void OnDisable()
	{
		RefPossessionItemListData.RemoveDragNotification();
	}

	/// <summary>
	/// シーンが開始したら行う処理.
	/// </summary>
	private void OnStartScene() {
		// The list must be loaded before Initialize, because Initialize reads its count.
		SwitchItemListType(ItemTabType.Recovery, DRData.EBattleItemType.Recover);
		Initialize();
	}

	/// <summary>
	/// 回復アイテムタブを押したら行う処理.
	/// </summary>
	public void OnRecoveryTabButtonClick() {
		// Pressing the tab that is already selected does nothing, so the list is not reloaded or
		// re-animated.
		if (NowSelectItemTabType == ItemTabType.Recovery) {
			return;
		}

		SwitchItemListType(ItemTabType.Recovery, DRData.EBattleItemType.Recover);
		EndMoveItemDataList();
	}

	/// <summary>
	/// 強化アイテムタブを押したら行う処理.
	/// </summary>
	public void OnEnhanceTabButtonClick() {
		if (NowSelectItemTabType == ItemTabType.Enhance) {
			return;
		}

		SwitchItemListType(ItemTabType.Enhance, DRData.EBattleItemType.Enhance);
		EndMoveItemDataList();
	}

	/// <summary>
	/// 弱体アイテムタブを押したら行う処理.
	/// </summary>
	public void OnWeakenTabButtonClick() {
		if (NowSelectItemTabType == ItemTabType.Weaken) {
			return;
		}

		SwitchItemListType(ItemTabType.Weaken, DRData.EBattleItemType.Weaken);
		EndMoveItemDataList();
	}

	/// <summary>
	/// 攻撃アイテムタブを押したら行う処理.
	/// </summary>
	public void OnAttackTabButtonClick() {
		if (NowSelectItemTabType == ItemTabType.Attack) {
			return;
		}

		SwitchItemListType(ItemTabType.Attack, DRData.EBattleItemType.Attack);
		EndMoveItemDataList();
	}

	/// <summary>
	/// その他アイテムタブを押したら行う処理.
	/// </summary>
	public void OnOtherTabButtonClick() {
		if (NowSelectItemTabType == ItemTabType.Other) {
			return;
		}

		SwitchItemListType(ItemTabType.Other, DRData.EBattleItemType.Etc);
		EndMoveItemDataList();
	}

	/// <summary>
	/// 全て表示タブを押したら行う処理.
	/// </summary>
	public void OnAllTabButtonClick() {
		if (NowSelectItemTabType == ItemTabType.All) {
			return;
		}

		// The item type passed here is ignored, because the All tab fetches the unfiltered sorted
		// list.
		SwitchItemListType(ItemTabType.All, DRData.EBattleItemType.Etc);
		EndMoveItemDataList();
	}

	/// <summary>
	/// アイテム編成ボタンを押したら行う処理.
	/// </summary>
	public void OnItemFormationButtonClick() {
		// The popup is created as a child of this object and gets the default popup settings,
		// placed off centre at (0, 5).
		GameObject formationPopUpObj = DRUtility.Instantiate(RefItemFormationPopUpObj, this.gameObject.transform);

		DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		settings.Panel         = formationPopUpObj.GetComponent<UIPanel>();
		settings.CenterPanel   = false;
		settings.Location      = new Vector2(0.0f, 5.0f);
		DRItemFormationPopUp popUp = formationPopUpObj.GetComponent<DRItemFormationPopUp>();
		popUp.Settings               = settings;
		popUp.SetUpItemFormation(null);	// 表示待機中ではないためここでセットアップを完了しておく
		DRPopUpUtility.Add(settings);
	}


	/// <summary>
	/// 所持アイテム一覧のパネルを取得する.
	/// </summary>
	/// <returns></returns>
	public UIPanel GetPossessionItemListPanel() {
		return RefPossessionItemListData.ListScrollView.panel;
	}

	/// <summary>
	/// 初期化を行う処理.
	/// </summary>
	private void Initialize() {
		// アイテム所持数を保持した作戦情報を取得する
		NowListCount = ItemOwnedDataList.Count;

		// This must follow the NowListCount update, since every row, the notice and the scroll bar
		// depend on that count.
		InitializeListData();
		OnResetListScroll();
	}

	/// <summary>
	/// リストのデータを初期化する.
	/// </summary>
	private void InitializeListData() {
		// 非アクティブ化予定の情報を非表示化する（クラス内最初に用意すること）
		RefSlideFadeUIData.InitializeMoveUI();

		// With an empty list, this adds the no-data notice to the slide moves before any rows are
		// added.
		CheckListNum();

		// 作戦情報の初期化
		InitializePossessionItemList();

		// 所持アイテム一覧を初期化
		RefPossessionItemListData.ListScrollView.verticalScrollBar.gameObject.SetActive(NowListCount > 0);
		RefPossessionItemListData.DammyElementWidget.height = 1;
		// RefreshList is skipped for an empty list, leaving the scroll bar hidden and only the
		// notice showing.
		if (NowListCount > 0) {
			RefPossessionItemListData.RefreshList(DRScrollListData.ListType.Vertical, NowListCount, OnItemElementVisible, true);
		}

		// 移動UI群並び替えの追加UIの高さをソート
		RefSlideFadeUIData.SortingAdditionalUIDataHeight();


		// 更新アニメーション開始
		if (IsListOnlySlideMove == false) {
			RefSlideFadeUIData.StartMoveUI();
		} else {
			// After a tab switch only the temporary move starts. The flag is then cleared so the
			// next full initialization plays the normal start animation.
			RefSlideFadeUIData.StartTempMoveUIDataMove(string.Empty);
		}
		IsListOnlySlideMove = false;
	}

	/// <summary>
	/// 作戦情報のリスト初期化を行う処理.
	/// </summary>
	private void InitializePossessionItemList() {
		float	TopPosY		= 0.0f;

		// Rows are stacked downward by the wrap item size. With itemSize 100, row i sits at y =
		// -100 * i, so row 2 is at -200.
		for (int i = 0; i < RefPossessionItemDataElementList.Count; i++) {
			// This is the same as i < NowListCount: with 3 items and 5 row objects, rows 0 to 2
			// are shown and rows 3 and 4 are hidden.
			bool	isIndexValid	= (i <= NowListCount - 1);

			// 座標、アクティブ状態の更新
			RefPossessionItemDataElementList[i].gameObject.transform.localPosition	= new Vector3(0, TopPosY, 0);
			RefPossessionItemDataElementList[i].gameObject.SetActive(isIndexValid);



			// 来るアニメーションをセットする前の最終的な情報を保持しておく
			if (isIndexValid == true) {
				// ターゲットとなるTransformの情報を取得
				Transform	targetTransform		= RefPossessionItemDataElementList[i].GetTweenParentTransform();
				// Each visible row slides in from x 800 to x 0 at its tween parent's current y.
				// The finish callback is looked up by the method name OnFinishSlideInMove on the
				// row object.
				Vector3		moveStartPosition	= new Vector3(800.0f, targetTransform.localPosition.y, 0.0f);
				Vector3		moveEndPosition		= new Vector3(0.0f,   targetTransform.localPosition.y, 0.0f);

				// 来るアニメーションをセットする
				RefSlideFadeUIData.AddMoveUI
				(
					RefPossessionItemDataElementList[i].GetTweenParentTransform().gameObject, 
					false, 
					moveStartPosition, 
					moveEndPosition, 
					RefPossessionItemDataElementList[i].gameObject, "OnFinishSlideInMove",
					RefPossessionItemDataElementList[i].transform
				);
			}

			// 次の位置を設定増加
			TopPosY -= RefPossessionItemListData.WrapContent.itemSize;
		}
	}

	/// <summary>
	/// 作戦リストの項目が表示される際に行われる処理.
	/// </summary>
	/// <param name="elementObject">対象の項目のオブジェクト.</param>
	/// <param name="wrapIndex">リストに追加できるインデックス.</param>
	/// <param name="realIndex">対象のインデックス.</param>
	private void OnItemElementVisible(GameObject elementObject, int wrapIndex, int realIndex) {
		// メッセージを受けたのが上向きのみなことを前提とする？？
		realIndex = Mathf.Abs(realIndex);

		// realIndex was made non-negative above, so an index of -3 reads entry 3. Objects without
		// DRSelectItemData, and indices past the end of the list, are skipped.
		DRSelectItemData selectItemData = elementObject.GetComponent<DRSelectItemData>();
		if (selectItemData == null) {
			return;
		}

		if (realIndex >= ItemOwnedDataList.Count) {
			return;
		}

		// An empty formation array is passed, so the row shows the full owned amount and is never
		// treated as formed.
		selectItemData.SetUpItemData(ItemOwnedDataList[realIndex], new DRData.DRDataBattleItemManager.FormationItem[0], realIndex);

		// 章情報の追加UIを再確保する
		RefSlideFadeUIData.RefreshAdditionalUIDataPosition(elementObject);
	}

	/// <summary>
	/// リストのスクロールを元の位置に戻す処理.
	/// </summary>
	private void OnResetListScroll() {
		// スクロールバーを一番上にする
		RefPossessionItemListData.ListScrollBar.value		= 0.0f;
	}

	/// <summary>
	/// アイテム欄のタブ（現在のアイテムの種類）を入れ替える.
	/// </summary>
	/// <param name="tabType">指定したいアイテム達のタブ種類.</param>
	/// <param name="itemType">指定したいアイテム達のアイテム種類.</param>
	private void SwitchItemListType(ItemTabType tabType, DRData.EBattleItemType itemType) {
		NowSelectItemTabType	= tabType;

		for (int i = 0; i < RefItemTabButtonDataList.Count; i++) {
			// Every other tab gets the normal background. The matching tab gets the selected
			// sprite, and the arrow moves to its x position.
			if (NowSelectItemTabType != RefItemTabButtonDataList[i].ButtonTabType) {
				RefItemTabButtonDataList[i].ButtonBackgroundSprite.spriteName = "Cmn_Button_Sub01";
			} else {
				RefItemTabButtonDataList[i].ButtonBackgroundSprite.spriteName = "Cmn_Button_Sub02";
				RefItemTabArrowTransform.localPosition = new Vector3(RefItemTabButtonDataList[i].ButtonTransform.localPosition.x, 0.0f, 0.0f);

				// The list is loaded only inside the matching branch, so a tab type with no entry
				// in RefItemTabButtonDataList leaves the previous list in place.
				if (tabType == ItemTabType.All) {
					ItemOwnedDataList = DRData.DRDataManager.Instance.BattleItemManager.GetSortedBattleItemOwnedList();
				} else {
					ItemOwnedDataList = DRData.DRDataManager.Instance.BattleItemManager.GetSortedBattleItemOwnedList(itemType);
				}
			}
		}
	}

	/// <summary>
	/// アイテム欄のラベルの移動処理を終了する.
	/// </summary>
	private void EndMoveItemDataList() {
		IsListOnlySlideMove	= true;

		// Initialize is passed by name to the slide UI, which calls it back, so renaming
		// Initialize breaks tab switching.
		RefSlideFadeUIData.EndTempMoveUIDataMove(this.gameObject, "Initialize");
	}

	/// <summary>
	/// 表示できるアイテムの数をチェックする.
	/// </summary>
	private void CheckListNum() {
		// For zero items, the notice is shown and slides in from x 800 to x 0 at y -70. In either
		// case the label ends up holding the localized no-possession text.
		if (NowListCount <= 0) {
			RefNoDataNotifyObj.SetActive(true);
			RefSlideFadeUIData.AddMoveUI(RefNoDataNotifyObj, false, new Vector3(800.0f, -70.0f, 0.0f), new Vector3(0.0f, -70.0f, 0.0f), RefNoDataNotifyObj.transform);
		}
		else {
			RefNoDataNotifyObj.SetActive(false);
			RefNoDataNotifyLabel.text = string.Empty;
		}

		RefNoDataNotifyLabel.text = Localization.Get("Item_No_Possession");
	}
}
