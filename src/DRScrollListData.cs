/*
 * A serializable bundle of NGUI scroll references that sets up a recycling UIWrapContent list in
 * either orientation. RefreshList sizes a dummy widget to listCount times itemSize, sets the wrap
 * index bounds and resets the scroll position. The scroll view's drag events feed IsDragging,
 * which IsDraggingScroll exposes. AddDragNotification and RemoveDragNotification must be called in
 * pairs so the handlers are not added twice.
 */
using UnityEngine;
using System;

/// <summary>
/// Horizontal・Scroll共用データ.
/// </summary>
[Serializable]
public class DRScrollListData 
{
	/// <summary> UIWrapContent.</summary>
	public UIWrapContent WrapContent = null;

	/// <summary> UIScrollBar.</summary>
	public UIScrollBar ListScrollBar = null;
	
	/// <summary> UIScrollView.</summary>
	public UIScrollView ListScrollView = null;

	/// <summary> スクロールダミー要素.</summary>
	public UIWidget DammyElementWidget = null;
	
	/// <summary>
	/// The number of items that fit without scrolling; at or below it dragging is disabled and the
	/// bar is hidden.
	/// </summary>
	public int FitElementNum;

	/// <summary> ドラッグ中かどうか. </summary>
	private bool IsDragging = false;

	/// <summary> UIScrollViewのドラッグ通知の登録.</summary>
	public void AddDragNotification()
	{
		ListScrollView.onStoppedMoving += RefreshScrollList;
		ListScrollView.onDragStarted += DragStarted;
		ListScrollView.onDragFinished += DragFinished;
		if(ListScrollBar != null) {
			ListScrollBar.onDragFinished += RefreshScrollBar;
		}
		// Starts from a known state so a drag that began before registration does not leave the
		// flag stuck.
		IsDragging = false;
	}

	/// <summary> UIScrollViewのドラッグ通知の解除.</summary>
	public void RemoveDragNotification()
	{
		ListScrollView.onStoppedMoving -= RefreshScrollList;
		ListScrollView.onDragStarted -= DragStarted;
		ListScrollView.onDragFinished -= DragFinished;
		if(ListScrollBar != null) {
			ListScrollBar.onDragFinished -= RefreshScrollBar;
		}
		IsDragging = false;
	}
	
	/// <summary>スクロールリストを更新する.</summary>
	public void RefreshList(ListType listType, int listCount, UIWrapContent.OnInitializeItem wrapInitializeItem, bool isLimited, bool isIgnoreResetScroll = false)
	{
		//フィットするときはスクロールしない
		ListScrollView.disableDragIfFits = listCount <= FitElementNum;

		IsDragging = false;
		if(ListScrollBar != null) {
			// The bar shows only for a limited list that overflows, for example 12 items with
			// FitElementNum 8.
			ListScrollBar.backgroundWidget.gameObject.SetActive(isLimited && (listCount > FitElementNum));
			ListScrollBar.foregroundWidget.gameObject.SetActive(isLimited && (listCount > FitElementNum));
		}

		switch(listType) {
		case ListType.Horizontal:
			if(ListScrollView.horizontalScrollBar != null) {
				ListScrollView.horizontalScrollBar.value = 0.0f;
			}
			if(DammyElementWidget != null) {
				// The dummy width gives the scroll view its full extent: 8 items at itemSize 100
				// make 800.
				DammyElementWidget.width = listCount * WrapContent.itemSize;
			}
			WrapContent.minIndex = 0;
			if(isLimited) {
				// Indices run from 0 to count-1; UIWrapContent treats equal min and max as
				// unbounded, so a single item uses 1 to stay bounded, and the unlimited branch
				// sets both to 0.
				WrapContent.maxIndex = listCount == 1 ? 1 : (listCount - 1);
			} else {
				WrapContent.maxIndex = 0;
			}

			break;
		case ListType.Vertical:
			if(ListScrollView.verticalScrollBar != null) {
				ListScrollView.verticalScrollBar.value = 0.0f;
			}
			if(DammyElementWidget != null) {
				DammyElementWidget.height = listCount * WrapContent.itemSize;
			}
			if(isLimited) {
				// Vertical indices run downward into negatives: 5 items give -4 to 0, and a single
				// item gives -1 to avoid equal bounds.
				WrapContent.minIndex = listCount == 1 ? -1 : (- listCount + 1);
			} else {
				WrapContent.minIndex = 0;
			}
			WrapContent.maxIndex = 0;
			break;
		}
		WrapContent.onInitializeItem = wrapInitializeItem;

		// Sorting children by position is skipped when the caller wants the current layout kept;
		// WrapContent then repositions the items and calls onInitializeItem.
		if(!isIgnoreResetScroll) {
			WrapContent.SortBasedOnScrollMovement();
		}
		WrapContent.WrapContent();
	}

	/// <summary> ドラッグ中かどうかを返却する. </summary>
	public bool IsDraggingScroll()
	{
		return IsDragging;
	}

	/// <summary>スクロールイベント時に、要素更新を呼ぶ.</summary>
	private void RefreshScrollList()
	{
		WrapContent.WrapContent();
	}
	
	/// <summary>スクロールイベント時に、リストの再設定.</summary>
	private void RefreshScrollBar()
	{
		ListScrollView.panel.Refresh();
	}
	
	/// <summary> ドラッグ通知が開始したことを通知する.</summary>
	private void DragStarted()
	{
		IsDragging = true;
	}
	
	/// <summary> ドラッグ通知が終了したことを通知する.</summary>
	private void DragFinished()
	{
		IsDragging = false;
	}

	#region Enum

	/// <summary> UIWrapContentの並び方向. </summary>
	public enum ListType
	{
		///<summary> 水平方向. </summary>
		Horizontal,
		///<summary> 垂直方向. </summary>
		Vertical,
	}

	#endregion

}
