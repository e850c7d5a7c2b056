/*
 * Pauses and resumes the battle. OnUIPause sets DRTime.Paused, pauses sound, hides unit command
 * buttons and shows the pause menu; OnUIUnpause reverses this. IsPause turns repeated pause or
 * unpause calls into no-ops.
 */
using UnityEngine;

/// <summary>
/// バトルの一時停止（メニュー）。止めると時間を止めてポーズメニューを出し、
/// 再開・諦めるでメニューを閉じて時間を戻す。
/// </summary>
public class DRPauseCtrl : MonoBehaviour
{
	/// <summary> ポーズメニュー </summary>
	[SerializeField]
	private DRBattlePauseManager RefPauseManager;

	/// <summary> 一時停止中か </summary>
	public bool IsPause { get; private set; }

	/// <summary>
	/// メニューボタン（戻るキー）：時間を止めてメニューを出す
	/// </summary>
	public void OnUIPause()
	{
		if (IsPause)
		{
			return;
		}
		IsPause = true;
		SysGame.Sound.PauseBattle();
		DRTime.Paused = true;
		DRPlayerManager.Inst.ShowUnitCommandButtons(false, false);
		if (RefPauseManager != null)
		{
			RefPauseManager.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// メニューを閉じて再開する
	/// </summary>
	public void OnUIUnpause()
	{
		if (!IsPause)
		{
			return;
		}
		IsPause = false;
		if (RefPauseManager != null)
		{
			RefPauseManager.gameObject.SetActive(false);
		}
		DRTime.Paused = false;
		SysGame.Sound.ResumeBattle();
	}

	/// <summary>
	/// 諦めてバトルを抜ける：時間だけ戻す（シーン移動はメニュー側）
	/// </summary>
	public void OnUIGiveup()
	{
		// Only IsPause and DRTime.Paused are reset here; the menu object and battle sound are left
		// as they are.
		IsPause = false;
		DRTime.Paused = false;
	}
}
