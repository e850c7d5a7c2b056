/*
 * Shifts a list row left according to how far it sits, in rows, from the panel's clip offset.
 * Index holds the row's height in row units; CalcSlidePosX compares it with the clip offset on
 * each update.
 */
using UnityEngine;

public class DRQuestDataSpecialMover : MonoBehaviour
{
	private float Index;

	private Transform CacheTransform;
	public DRQuestDataWindowBase RefQuestDataWindow;
	private bool IsEnableCalcPos = true;

	public void InitializeIndex()
	{ 
		if( CacheTransform == null )
		{
			CacheTransform = transform;
		}
		IsEnableCalcPos = true;
		// Index is the row's y in row heights; for example, y 244 with ListHeight 122 gives 2.
		Index = CacheTransform.localPosition.y / RefQuestDataWindow.RefListManager.ListHeight; 
	}

	public void PositionUpdate()
	{
		// Skips only when auto-calculation is off and the component is enabled.
		if( IsEnableCalcPos == false && this.enabled == true ) { return; }

		if( RefQuestDataWindow.RefListManager != false )
		{
			CalcSlidePos(); 
		}
	}

	public void SetAutoCalcPos( bool Enable )
	{
		IsEnableCalcPos = Enable;
	}
	 
	public void CalcSlidePos()
	{ 
		if( CacheTransform == null )
		{
			CacheTransform = transform;
		}

		//画面外に行ったら気にしない
		if( CacheTransform.localPosition.x <= -800.0f ) { return; }

		CacheTransform.localPosition = new Vector3( CalcSlidePosX(), CacheTransform.localPosition.y, CacheTransform.localPosition.z ); 
	}

	public float CalcSlidePosX()
	{ 
		// Example: Index 2 and clip offset y 0 give Weight -244 and PosScale 6,588,000, whose
		// natural log is about 15.70, so x is about -244 * 0.022 * 15.70 = -84.3.
		float Scale = Index - ( RefQuestDataWindow.RefListManager.RefQuestPanel.clipOffset.y / RefQuestDataWindow.RefListManager.ListHeight ); 
		Scale = ( Scale < 0.0f ) ? -Scale : Scale; 
		float Weight = -Scale * RefQuestDataWindow.RefListManager.ListHeight; 
		float PosScale = Weight * 27000.0f;
		PosScale = ( PosScale < 0.0f ) ? -PosScale : PosScale; 
		// Move is never positive and is clamped at -150, so far rows stop at a fixed inset; at
		// zero distance Log(0) would give negative infinity, so the row stays at x 0.
		if( PosScale <= 0.0f ) { return 0.0f; }
		float Move = Weight * 2.0f * ( 0.011f * Mathf.Log( PosScale ) ); 
		if( Move < -150.0f ) { Move = -150.0f; } 
		return Move; 
	}
}
