/*
 * Builds the friend list screen. It copies the user manager's friend dictionary and sorts it by
 * the saved sort settings. It then shows one pooled element per friend, up to the pool size,
 * registers each for a slide-in, and sets up the scroll list, which binds data by index through
 * OnFriendElementVisible. ReplaceFriendList re-sorts the held list and rebinds the active elements
 * in place with no slide, and it is registered as the sort-start delegate while the manager is
 * enabled. OnStartScene sets the sort button state before building the list, because sorting reads
 * NowSortType and NowSortOrderType.
 */
using System.Collections.Generic;
using DRData;
using UnityEngine;

/// <summary>
/// フレンド一覧リスト管理クラス
/// </summary>
public class DRFriendListManager : MonoBehaviour
{
	/// <summary>
	/// スライドフェードUIデータ
	/// </summary>
	public DRUIMoveSceneStart RefSlideFadeUIData;

	/// <summary>
	/// シーンチェンジデータ
	/// </summary>
	public DRSceneChange RefSceneChange;

	/// <summary>
	/// ソートボタン
	/// </summary>
	public DRSortButtonManager RefSortButtonManager;

	/// <summary>
	/// ソートできる項目
	/// </summary>
	public List<DRSortUtility.SortTypeID> RefFriendSortTypeList = new List<DRSortUtility.SortTypeID>();

	/// <summary>
	/// フレンド詳細メニューオブジェクト
	/// </summary>
	public GameObject RefUnitMenuObj;

	public DRScrollListData RefFriendScrollListData;

	/// <summary>
	/// フレンド数表示ラベル
	/// </summary>
	public UILabel RefFriendNumLabel;

	/// <summary>
	/// 応援送信可能回数ラベル
	/// </summary>
	public UILabel RefYellCountLabel;

	/// <summary>
	/// フレンドがいない時の表示
	/// </summary>
	public GameObject RefNoFriendObj;

	/// <summary>
	/// フレンド一覧リスト要素管理クラスリスト
	/// </summary>
	public List<DRFriendUserDataWindow> RefFriendDataElementList = new List<DRFriendUserDataWindow>();

	/// <summary>
	/// 表示しているフレンドデータリスト
	/// </summary>
	private List<DRDataFriend> FriendDataList = new List<DRDataFriend>();

	private void OnEnable()
	{
		//ソート開始時の通知を登録
		DRSortUtility.AddStartSortingListDelegate(ReplaceFriendList);
		RefFriendScrollListData.AddDragNotification();
	}

	private void OnDisable()
	{
		// Unregistering keeps a disabled list from being re-sorted by later sort events.
		DRSortUtility.RemoveStartSortingListDelegate(ReplaceFriendList);
		RefFriendScrollListData.RemoveDragNotification();
	}

	/// <summary>
	/// シーン開始時の通知
	/// </summary>
	private void OnStartScene()
	{
		RefSlideFadeUIData.IsListPage = true;

		if (RefUnitMenuObj != null)
		{
			// Gives the menu a back-reference to this list and hides it at scene start.
			RefUnitMenuObj.GetComponent<DRFriendUnitMenuManager>().FriendListManager = this;
			RefUnitMenuObj.SetActive(false);
		}

		//ソートの設定
		RefSortButtonManager.ListType = DRSortUtility.ListTypeID.FriendList;
		RefSortButtonManager.NowSortType = DRSortUtility.GetSaveSortType(DRSortUtility.ListTypeID.FriendList);
		RefSortButtonManager.NowSortOrderType = DRSortUtility.GetSaveSortOrderType(DRSortUtility.ListTypeID.FriendList);
		RefSortButtonManager.SortActiveButtonList = RefFriendSortTypeList;
		RefSortButtonManager.RefreshButton();

		// The move UI is reset before, and started after, the list build, because
		// InitializeFriendListData registers each slide-in through AddMoveUI in between.
		RefSlideFadeUIData.InitializeMoveUI();
		InitializeFriendListData();
		RefSlideFadeUIData.StartMoveUI();
	}

	/// <summary>
	/// 戻るボタンが押された時
	/// </summary>
	public void OnPushBackButton()
	{
		// While the sort window is open, the back button does nothing.
		if (RefSortButtonManager.IsOpenSortWindow())
		{
			return;
		}
		RefSceneChange.OnSceneChange();
	}

	/// <summary>
	/// フレンドリストを再作成（削除・申請後）
	/// </summary>
	public void ReCreateFriendList()
	{
		RefSlideFadeUIData.InitializeMoveUI();
		InitializeFriendListData();
		RefSlideFadeUIData.StartTempMoveUIDataMove(string.Empty);
	}

	/// <summary>
	/// ソート後に表示中の要素を入れ替える
	/// </summary>
	public void ReplaceFriendList()
	{
		FriendDataList = DRSortUtility.SortFriendListData(RefSortButtonManager.NowSortType, RefSortButtonManager.NowSortOrderType, FriendDataList);
		for (int i = 0; i < RefFriendDataElementList.Count; ++i)
		{
			// Each element keeps its current list index, so after sorting the same slot shows
			// whichever friend now sits at that index. Inactive elements and indices past the list
			// end are skipped.
			int index = RefFriendDataElementList[i].GetNowListOrderIndex();
			if (!RefFriendDataElementList[i].gameObject.activeSelf || index >= FriendDataList.Count)
			{
				continue;
			}
			RefFriendDataElementList[i].SetUpFriendData(this, RefSlideFadeUIData, FriendDataList[index], index);
		}
	}

	/// <summary>
	/// お気に入り変更に成功した時
	/// </summary>
	public void OnSuccessFavorite()
	{
		ReplaceFriendList();
	}

	/// <summary>
	/// 応援送信可能回数の表示を更新
	/// </summary>
	public void RefreshYellCount()
	{
		if (RefYellCountLabel != null)
		{
			// A negative remaining count is shown as 0.
			RefYellCountLabel.text = Mathf.Max(0, DRCommonUIUtility.GetRestYellSendNum()).ToString();
		}
	}

	/// <summary>
	/// フレンドリストのデータを初期化
	/// </summary>
	private void InitializeFriendListData()
	{
		FriendDataList = new List<DRDataFriend>(DRDataManager.Instance.UserManager.FriendDict.Values);
		FriendDataList = DRSortUtility.SortFriendListData(RefSortButtonManager.NowSortType, RefSortButtonManager.NowSortOrderType, FriendDataList);
		int listCount = FriendDataList.Count;

		for (int i = 0; i < RefFriendDataElementList.Count; ++i)
		{
			// Shows elements with indices below listCount. With 3 friends and 10 elements,
			// elements 0 to 2 are shown.
			bool isShow = i <= listCount - 1;
			RefFriendDataElementList[i].gameObject.SetActive(isShow);
			if (isShow)
			{
				Transform tweenParentTransform = RefFriendDataElementList[i].GetTweenParentTransform();
				// Each shown element slides in from x 800 to 0 and keeps its y position.
				Vector3 startPosition = new Vector3(800, tweenParentTransform.localPosition.y, 0);
				Vector3 endPosition = new Vector3(0, tweenParentTransform.localPosition.y, 0);
				RefSlideFadeUIData.AddMoveUI(tweenParentTransform.gameObject, false, startPosition, endPosition,
				                             RefFriendDataElementList[i].gameObject, "OnFinishSlideInMove",
				                             RefFriendDataElementList[i].transform);
			}
		}

		if (RefNoFriendObj != null)
		{
			RefNoFriendObj.SetActive(listCount <= 0);
		}
		if (RefFriendNumLabel != null)
		{
			// Shown as current count over maximum, for example 12/50.
			RefFriendNumLabel.text = string.Format("{0}/{1}", listCount, DRDataManager.Instance.UserManager.FriendCountMyMax);
		}
		RefreshYellCount();

		RefFriendScrollListData.ListScrollView.verticalScrollBar.gameObject.SetActive(listCount > 0);
		RefFriendScrollListData.DammyElementWidget.height = 1;
		if (listCount > 0)
		{
			// With no friends, RefreshList is skipped, the scroll bar is hidden and the no-friend
			// object is shown.
			RefFriendScrollListData.RefreshList(DRScrollListData.ListType.Vertical, listCount, OnFriendElementVisible, true);
		}
		RefSlideFadeUIData.SortingAdditionalUIDataHeight();
	}

	/// <summary>
	/// フレンドリストの要素が表示された時
	/// </summary>
	private void OnFriendElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
	{
		// Abs maps the index the scroll list passes to a list index, for example -3 to 3.
		realIndex = Mathf.Abs(realIndex);
		DRFriendUserDataWindow element = elementObject.GetComponent<DRFriendUserDataWindow>();
		if (element == null || realIndex >= FriendDataList.Count)
		{
			return;
		}

		element.SetUpFriendData(this, RefSlideFadeUIData, FriendDataList[realIndex], realIndex);
		RefSlideFadeUIData.RefreshAdditionalUIDataPosition(elementObject);
	}
}
