/*
 * Computes a normalised slider value that brings a target cell of a row-major grid into view, then
 * tweens a slider from 0 to that value. Nothing happens when the list fits the visible grid or the
 * target lies in the first rows.
 */
using UnityEngine;


public static class DRScrollTweener {

	private static float ScrollTo = 0;



	//Scrollさせる関数
	public static void Scroll(int TargetIndex, int ListItemNum, int WidthLimitCount, int HeightLimitCount, TweenSlider Tween, bool StartWithZeroIndex = true) {

		if (!StartWithZeroIndex) {
			ListItemNum--;
		}

		// Scrolling is needed only when there are more items than visible cells.
		bool ScrollFlag = (ListItemNum > (WidthLimitCount * HeightLimitCount)) ? true : false;

		if(ScrollFlag) {
			//最大スクロール数を出す。
			int ScrollMaxCount =  Mathf.FloorToInt((float)(ListItemNum / WidthLimitCount)) - HeightLimitCount;

			if ((ListItemNum % WidthLimitCount) > 0) {
				ScrollMaxCount++;
			}
		
			
			// Target 14 gives 14/4=3 minus 1, so 2, and 2/2 scrolls fully; targets in the first
			// two rows give 0 or less and no tween.
			int InWidthLimitCount = Mathf.FloorToInt((float)(TargetIndex / WidthLimitCount)) - 1;
			if(!StartWithZeroIndex && TargetIndex % WidthLimitCount == 0) {
				InWidthLimitCount--;
			}
			//スクロールが必要な場合（InWidthLimitCountは見た目上の下から２行目以上）
			if (InWidthLimitCount > 0) {
				
				ScrollTo = (float)InWidthLimitCount / (float)ScrollMaxCount;

				//スクロールの加減
				if (ScrollTo > 1.0f) {
					ScrollTo = 1.0f;
				}

				if(Tween != null) {
					Tween.from = 0.0f;
					Tween.to = ScrollTo;
					Tween.delay = 0.5f;
					Tween.duration = 0.6f;
					Tween.enabled = true;
				}
			}
		}
	}
}
