/*
 * Boss introduction UI. On enable it resets its flags and timer and shows the name of the first
 * boss among the wave's appeared enemies. Update sets IsFinished after DispTime seconds. The
 * buttons set IsNext or IsFinished for the caller to poll.
 */
using UnityEngine;

/// <summary>
/// ボス紹介のUI。ボスの名前を出し、次へボタン（IsNext）か表示時間の経過（IsFinished）で終わる。
/// </summary>
public class DRIntroductionBossManager : MonoBehaviour
{
	/// <summary> ボスの名前 </summary>
	[SerializeField]
	private UILabel RefBossNameLabel;
	/// <summary> 表示している時間 </summary>
	[SerializeField]
	private float DispTime = 4.0f;

	/// <summary> 表示し終わったか </summary>
	public bool IsFinished { get; private set; }
	/// <summary> 次へが押されたか </summary>
	public bool IsNext { get; private set; }

	private float Timer;

	void OnEnable()
	{
		IsFinished = false;
		IsNext = false;
		Timer = 0.0f;

		// Without a label or an enemy manager, the flags are still reset and the timer runs, but
		// the name is left unchanged.
		if (RefBossNameLabel == null || DREnemyManager.Inst == null)
		{
			return;
		}
		foreach (DREnemyManager.EnemyCtrlInfo info in DREnemyManager.Inst.WaveInfo.AppearedInfos)
		{
			if (info != null && info.Ctrl != null && info.Ctrl.IsBoss)
			{
				RefBossNameLabel.text = info.Ctrl.EnemyUnitData.UnitBase.Name;
				break;
			}
		}
	}

	/// <summary> 次へボタン </summary>
	protected void OnIntroductionNext()
	{
		IsNext = true;
	}

	/// <summary> スキップボタン </summary>
	protected void OnIntroductionSkip()
	{
		IsFinished = true;
	}

	void Update()
	{
		if (IsFinished)
		{
			return;
		}
		// Uses Time.deltaTime, so the display time follows Time.timeScale.
		Timer += Time.deltaTime;
		if (Timer >= DispTime)
		{
			IsFinished = true;
		}
	}
}
