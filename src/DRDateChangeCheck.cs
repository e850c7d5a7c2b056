//
//  DRDateChangeCheck.cs
//

using UnityEngine;
using System;
using System.Collections;
using DRData;


//------------------------------------------------------------------------------

public class DRDateChangeCheck : MonoBehaviour
{
	#region Variables

	/// 静的変数・静的定数
	private static DRDateChangeCheck	Instance;		///< シングルトンユーティリティ
	
	/// メンバ変数
	private DateTime					SceneOpenTime;	///< Sceneが開かれた時間を記録
	
	#endregion
	
	#region Properties
	
	//--------------------------------------------------------------------------
	/*!
	* @brief ユーティリティ参照(シングルトン)
	 * シーンのルートオブジェクトにコンポーネントを追加します。
	 */
	public static DRDateChangeCheck Inst
	{
		// Unity's == null check is also true once the component has been destroyed, so a fresh
		// component is then added to the current scene root.
		get {
			if( Instance == null )
			{
				// ルートにコンポーネントを追加する
				Instance = DRSceneManager.SceneRootObj.AddComponent<DRDateChangeCheck>();
			}
			
			return Instance;
		}
	}
	
	#endregion
	
	#region Public methods
	
	//--------------------------------------------------------------------------
	/*! 
	* @brief	日付が変わったかをチェックし、変わっていれば日付変更シーンを開く
	*/
	public bool CheckDateChange()
	{
		// チュートリアル中か チュートリアル開始前なら処理しない
		if( DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == false)
		{
			return false;
		}
		// Stays false unless a date change is detected or forced below, so callers can tell
		// whether the date-change scene was requested.
		bool retBool = false;
		// Server time is used both here and in UpdateSceneOpenTime, so both sides of the
		// comparison come from the same clock.
		DateTime curTime = DRServerTime.Time;
		
		if( DRTemporaryGameData.DateChangeCheck.DebugDateChange == false )
		{
			// SceneOpenTimeに記録されている時間で曜日変更チェック
			
			// 曜日変更基準時間を取得する
			DateTime changedTime = new DateTime( SceneOpenTime.Ticks );
			// Builds the boundary at DateChangeTime on the day the scene opened. With
			// DateChangeTime 4, opening at 02:00 gives 04:00 that same day. Opening at 09:00 gives
			// 04:00 the next day, through the step below.
			changedTime = new DateTime( changedTime.Year, changedTime.Month, changedTime.Day,
				DRData.DRDataManager.Instance.ParameterManager.ServerInfos.DateChangeTime, 0, 0, 0 );
			
			// SceneOpenTimeの時刻が日付変更時刻以降なら、翌日の日付変更時刻を基準にする
			if( DRData.DRDataManager.Instance.ParameterManager.ServerInfos.DateChangeTime <= SceneOpenTime.Hour )
			{
				changedTime = changedTime.AddDays( 1 );
			}
			
			// SceneOpenTime is reset before ChangeDate, so the next check measures from now and
			// each boundary triggers only one change.
			if( curTime >= changedTime )
			{
				retBool = true;
				
				UpdateSceneOpenTime();
				
				ChangeDate();
			}
		}
		else
		{
			// The debug flag skips the time comparison, so every call past the tutorial check
			// reports a change and pushes the scene.
			retBool = true;
			
			UpdateSceneOpenTime();
			
			ChangeDate();
		}
		
		
		return retBool;
	}
	
	//--------------------------------------------------------------------------
	/*!
	* @brief	現在のSceneの読み込まれた日を記録
	*/
	public void SetSceneOpenTime( DateTime sceneOpenTime )
	{
		// Until this is called, SceneOpenTime holds DateTime.MinValue, so any check made after the
		// tutorial would report a change.
		SceneOpenTime = sceneOpenTime;
	}
	
	//--------------------------------------------------------------------------
	/*!
	* @brief	現在の時間でSceneOpenTimeを更新する
	*/
	public void UpdateSceneOpenTime()
	{
		SceneOpenTime = DRServerTime.Time;
	}
	
	#endregion
	
	#region Private methods
	
	//--------------------------------------------------------------------------
	/*!
	* @brief	日付変更シーンを開くこと
	*/
	private void ChangeDate()
	{
		// While a popup exists, the scene push is deferred to a coroutine so it does not open
		// underneath the popup.
		if( DRPopUpUtility.IsCreatedPopUp == true )
		{
			StartCoroutine( WaitPopUpClose() );
		}
		else
		{
			DRSceneTransCtrl.Inst.PushScene(
				"DateChangeScene",
				DRFadeManager.FadeType.DarkFade,
				true,
				false
			);
		}
	}
	
	#region Coroutines
	
	private IEnumerator WaitPopUpClose()
	{
		while( DRPopUpUtility.IsCreatedPopUp == true )
		{
			// Yielding 0 waits one frame, so the popup flag is polled once per frame until it
			// clears.
			yield return 0;
		}
		
		DRSceneTransCtrl.Inst.PushScene(
			"DateChangeScene",
			DRFadeManager.FadeType.DarkFade,
			true,
			false
		);
	}
	
	#endregion

	#endregion
}
