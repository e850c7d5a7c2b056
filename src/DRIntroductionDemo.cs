/*
 * Timed state machine for the boss wave introduction, running Start, Main and End before ending at
 * None. Awake disables the component so Update stays off until StartDemo. Each state lasts its
 * configured time, with ChangeType resetting StateTime. Finishing End, or reaching the None case,
 * disables the component again. Skipping is driven by the caller, which advances SkipTime, checks
 * IsAbleSkip and IsTouchEnded, and calls SkipDemo.
 */
using UnityEngine;

/// <summary>
/// ボスウェーブの紹介演出の進行。開始→本編→終了と進み、本編は一定時間たつとスキップできる。
/// 終わったら自分を無効にする（待機フェーズはそれを待つ）。
/// </summary>
public class DRIntroductionDemo : MonoBehaviour
{
	public enum IntroductionType
	{
		None,
		IntroduceStart,
		IntroduceMain,
		IntroduceEnd,
	}

	/// <summary> 開始演出の時間 </summary>
	public float StartTime = 1.0f;
	/// <summary> 本編の長さ（スキップしなければここで終わる） </summary>
	public float MainTime = 5.0f;
	/// <summary> 終了演出の時間 </summary>
	public float EndTime = 0.5f;
	/// <summary> 本編をスキップできるようになるまでの時間 </summary>
	public float SkipWaitTime = 1.0f;

	/// <summary> 演出の準備ができたか </summary>
	public bool IsLoaded { get; private set; }

	private IntroductionType Type = IntroductionType.None;
	private float StateTime;
	private float SkipTime;

	void Start()
	{
		IsLoaded = true;
	}

	void Awake()
	{
		// 紹介を始めるまでは動かない
		enabled = false;
		IsLoaded = true;
	}

	/// <summary>
	/// 紹介演出を始める
	/// </summary>
	public void StartDemo()
	{
		Type = IntroductionType.IntroduceStart;
		StateTime = 0.0f;
		SkipTime = 0.0f;
		enabled = true;
	}

	public IntroductionType GetIntroductionType()
	{
		return Type;
	}

	/// <summary> 本編をスキップできるか </summary>
	public bool IsAbleSkip()
	{
		// Example: with SkipWaitTime 1, skipping opens once the caller has called UpdateSkipTime
		// for a second's worth of frames while in Main.
		return Type == IntroductionType.IntroduceMain && SkipTime >= SkipWaitTime;
	}

	/// <summary> スキップできるまでの時間を進める </summary>
	public void UpdateSkipTime()
	{
		// SkipTime grows only here, not in Update. StartDemo and ClearDemo reset it.
		SkipTime += Time.deltaTime;
	}

	/// <summary> 画面のタッチが離されたか </summary>
	public bool IsTouchEnded()
	{
		return Input.GetMouseButtonUp(0);
	}

	/// <summary> 本編を飛ばして終了演出へ </summary>
	public void SkipDemo()
	{
		// Moves to End rather than None, so the end animation still plays for EndTime.
		ChangeType(IntroductionType.IntroduceEnd);
	}

	/// <summary> シーン終了：演出を消す </summary>
	public void ClearDemo()
	{
		Type = IntroductionType.None;
		StateTime = 0.0f;
		SkipTime = 0.0f;
		enabled = false;
	}

	/// <summary> 演出を全て飛ばして終える </summary>
	public void SkipDemoAll()
	{
		Type = IntroductionType.None;
		enabled = false;
	}

	void Update()
	{
		// StateTime grows before the check, so a state ends on the first frame its total reaches
		// its time.
		StateTime += Time.deltaTime;
		switch (Type)
		{
			case IntroductionType.IntroduceStart:
				if (StateTime >= StartTime)
				{
					ChangeType(IntroductionType.IntroduceMain);
				}
				break;
			case IntroductionType.IntroduceMain:
				if (StateTime >= MainTime)
				{
					ChangeType(IntroductionType.IntroduceEnd);
				}
				break;
			case IntroductionType.IntroduceEnd:
				if (StateTime >= EndTime)
				{
					SkipDemoAll();
				}
				break;
			default:
				enabled = false;
				break;
		}
	}

	private void ChangeType(IntroductionType type)
	{
		Type = type;
		StateTime = 0.0f;
	}
}
