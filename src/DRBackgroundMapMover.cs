/*
 * Moves the background map to a target position once a slide-out animation ends, then pushes the
 * next scene. MoveMapAnimation stores the scene name, target position, arrow flag and slide data
 * in fields and starts the StartSlideFadeOut coroutine. That coroutine waits until every slide UI
 * has finished moving, then calls OnFinishedDataSlide. OnFinishedDataSlide sets the focus arrow
 * and starts the map move with OnFinishedMoveMap as its completion callback. That callback
 * re-enables the shared UI and pushes the stored scene with no fade.
 */
using UnityEngine;
using System.Collections;

public class DRBackgroundMapMover : MonoBehaviour
{
	
	// ===========================================
	// variables
	// ===========================================
	//
	protected string NextSceneName;
	protected Vector3 TargetMapPos;
	protected bool UseForcusArrow;
	protected DRUIMoveSceneStart SlideFadeUIData = null;

	private static DRBackgroundMapMover Instance;

	// ===========================================
	// private methods
	// ===========================================
	//
	/// <summary>
	/// スライドアウトアニメ処理が終了した時
	/// </summary>
	private void OnFinishedDataSlide()
	{
		// フォーカスの設定
		DRBackgroundUIUtility.EnableMapFocusArrow(UseForcusArrow);

		// The callback is passed by name as a string with this gameObject, and OnFinishedMoveMap
		// is not called anywhere else here, so renaming that method requires changing this string
		// too.
		DRBackgroundUIUtility.MoveBackGroundUI(
			DRBackgroundUIUtility.GetBackgroundPos(),
			TargetMapPos,
			gameObject,
			"OnFinishedMoveMap");
	}
	
	/// <summary>
	/// マップ移動処理が終了した時
	/// </summary>
	private void OnFinishedMoveMap()
	{
		DRSharedUIUtility.EnableSharedUI( true, true, true, true, false );

		//シーンの遷移
		DRSceneTransCtrl.Inst.PushScene(NextSceneName, DRFadeManager.FadeType.None, true, false);
	}
	
	// ===========================================
	// public methods
	// ===========================================
	//
	/// <summary>
	/// 指定した範囲にマップ内を移動します
	/// </summary>
	public void MoveMapAnimation(DRSceneChange changer, DRUIMoveSceneStart slideFadeData, Vector3 targetPos, bool useArrow)
	{
		DRFadeUtility.SetEnableFadeCollision(true);
		NextSceneName = changer.NextSceneName;
		TargetMapPos = targetPos;
		UseForcusArrow = useArrow;

		// An unused arrow is hidden at once, before the slide; a used arrow is only enabled after
		// the slide ends, in OnFinishedDataSlide.
		if (!UseForcusArrow)
		{
			DRBackgroundUIUtility.EnableMapFocusArrow(false);
		}
		
		SlideFadeUIData = slideFadeData;
		
		StartCoroutine(StartSlideFadeOut());
	}
	
	/// <summary>
	/// スライドアニメが終了するまで待つ処理
	/// </summary>
	private IEnumerator StartSlideFadeOut()
	{
		// With no slide data the wait is skipped and the map move starts immediately.
		if(SlideFadeUIData)
		{
			//スライドアウト開始
			SlideFadeUIData.FinishScene();
		
			//スライドアニメが終了するまで待つ処理
			while( SlideFadeUIData.MoveFinishedUICount < SlideFadeUIData.GetMoveUIListNum() )
			{
				// Yields for one frame, then re-checks the count of UIs that have finished moving.
				yield return 0;
			}
		}

		//スライド終了
		OnFinishedDataSlide();

	}
	
}
