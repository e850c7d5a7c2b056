/*
 * Handles stopping play during battle. Escape either ends a stop-play or opens the UI pause when
 * the menu button is active. Sending the app to the background triggers stop-play while the battle
 * is running. Stop-play shows a dark overlay, pauses battle sound and sets the time scale to 0;
 * restart undoes all three and sets the time scale to 1.
 */
using UnityEngine;

/// <summary>
/// ストッププレイ（一時停止）処理
/// </summary>
public class DRStopPlay : MonoBehaviour
{
	public DRPauseCtrl	RefPauseCtrl;			// ポーズ管理クラス
	public GameObject	RefStopPlayDarkFadeObj;	// ストッププレイ中の画面暗幕

	private bool		IsStopPlay = false;		// ストッププレイ中か

	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		// チュートリアルが終わっていない
		if ( !DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial )
		{
			return;
		}

		// 戦闘の一時停止
		if ( Input.GetKeyUp( KeyCode.Escape ) )
		{
			// ポップアップが表示されているならば一時停止機能を無効化する
			if ( DRPopUpUtility.IsCreatedPopUp )
			{
				return;
			}
			
			// コンティニュー中は一時停止しない
			if (DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Continue)
			{
				return;
			}

			if( IsStopPlay )
			{
				OnRestartButton();			// ストッププレイを終了
			}
            else if(DRBattleMenuButtonActiveCtrl.Inst.IsButtonActive())
            {
                RefPauseCtrl.OnUIPause();
            }
		}
	}

	/// <summary>
	/// OS一時停止/再開モードのハンドル処理
	/// </summary>
	private void OnApplicationPause(bool isPause)
	{
		// Only the transition into pause acts; on return the game stays stopped until the player
		// restarts it.
		if( isPause == false )
			return;

		// 戦闘がアクティブでない、または時間が止まっている場合は何もしない
		if( DRPhaseManager.Inst == null )		{ return; }
		if( DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active )	{ return; }
		if( DRTime.GetTimeScale(DRTime.Group.PlayerUnit) <= 0.0f )			{ return; }
		if( Time.timeScale <= 0.0f )										{ return; }

		OnStopPlayButton();
	}

	/// <summary>
	/// ストッププレイを実行
	/// ※アプリ内ストッププレイボタンに登録されている
	/// </summary>
	public void OnStopPlayButton()
	{
		// Until every tutorial is done, the button does nothing.
		if( DRTutorialUtility.IsEndAllTutorial() )
		{
			RefStopPlayDarkFadeObj.SetActive(true);
		    SysGame.Sound.PauseBattle();
			Time.timeScale = 0.0f;
			IsStopPlay = true;
		}
	}

	/// <summary>
	/// ストッププレイを終了
	/// </summary>
	public void OnRestartButton()
	{
		RefStopPlayDarkFadeObj.SetActive(false);
		SysGame.Sound.ResumeBattle();
		// Sets 1 regardless of the time scale that was in effect before stop-play.
		Time.timeScale = 1.0f;
		IsStopPlay = false;
	}
}
