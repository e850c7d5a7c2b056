/*
 * Chooses which face a DRFacialAnimation shows from three layers: a normal face, a timed
 * high-priority face, and a timed, ranked most-priority face, with each higher layer masking the
 * ones below. Init must run first, and Update must be called each frame. Update counts down only
 * the top active layer, so a high-priority timer pauses while a most-priority face runs. When a
 * layer ends, the next lower face still in force is reapplied through Apply.
 */
using UnityEngine;
using FacialAnimType = DRConstant.FacialAnimType;

/// <summary>
/// 表情アニメーションの管理。通常・高優先（時間指定）・最優先（ランクと時間指定）の三段で表情を決める。
/// </summary>
public class DRFacialAnimationCtrl
{
	/// <summary> 最優先表情のランク。高いランクの表情は低いランクで上書きされない </summary>
	public enum MostPriorityRank
	{
		None,
		Low,
		Middle,
		High,
	}

	/// <summary> 表情コンポーネント </summary>
	public DRFacialAnimation Facial { get; private set; }
	/// <summary> 経過時間に使う時間グループ </summary>
	public DRTime.Group TimeGroup { get; private set; }

	/// <summary> 通常の表情 </summary>
	public FacialAnimType NormalType { get; private set; }
	/// <summary> 現在表示している表情 </summary>
	public FacialAnimType CurrentType { get; private set; }

	/// <summary> 高優先表情の残り時間（0以下で無効） </summary>
	public float HighPriorityTime { get; private set; }
	private FacialAnimType HighPriorityType;

	/// <summary> 最優先表情のランク </summary>
	public MostPriorityRank NowMostPriorityRank { get; private set; }
	/// <summary> 最優先表情の残り時間 </summary>
	public float MostPriorityTime { get; private set; }
	private FacialAnimType MostPriorityType;

	public void Init(DRFacialAnimation facial, DRTime.Group timeGroup)
	{
		Facial = facial;
		TimeGroup = timeGroup;
		NormalType = FacialAnimType.Default;
		HighPriorityTime = 0.0f;
		MostPriorityTime = 0.0f;
		NowMostPriorityRank = MostPriorityRank.None;
		Apply(FacialAnimType.Default);
	}

	/// <summary>
	/// 時間を進め、終わった優先表情を解除する
	/// </summary>
	public void Update()
	{
		float deltaTime = DRTime.deltaTime[(int)TimeGroup];
		// The early return keeps the high-priority time from being consumed while a most-priority
		// face is shown.
		if (NowMostPriorityRank != MostPriorityRank.None)
		{
			MostPriorityTime -= deltaTime;
			if (MostPriorityTime <= 0.0f)
			{
				StopMostPriorityAnim();
			}
			return;
		}
		if (HighPriorityTime > 0.0f)
		{
			HighPriorityTime -= deltaTime;
			if (HighPriorityTime <= 0.0f)
			{
				HighPriorityTime = 0.0f;
				Apply(NormalType);
			}
		}
	}

	/// <summary>
	/// 通常の表情。優先表情中は終わった後に表示する
	/// </summary>
	public void PlayAnim(FacialAnimType type)
	{
		NormalType = type;
		// The type is stored even while masked, so it is the face that comes back once both timers
		// run out.
		if (NowMostPriorityRank == MostPriorityRank.None && HighPriorityTime <= 0.0f)
		{
			Apply(type);
		}
	}

	/// <summary>
	/// 指定時間だけ表示する表情
	/// </summary>
	public void PlayHighPriorityAnim(FacialAnimType type, float time)
	{
		HighPriorityType = type;
		HighPriorityTime = time;
		// Under a most-priority face, the type and time are only stored. If time remains when
		// StopMostPriorityAnim runs, this face is shown then.
		if (NowMostPriorityRank == MostPriorityRank.None)
		{
			Apply(type);
		}
	}

	/// <summary>
	/// 最優先の表情。現在より低いランクの要求は無視する
	/// </summary>
	public void PlayMostPriorityAnim(FacialAnimType type, MostPriorityRank rank, float time)
	{
		// An equal rank replaces the current face and restarts its time. With Middle active, a Low
		// request is ignored, while a Middle or High request takes over.
		if (rank < NowMostPriorityRank)
		{
			return;
		}
		NowMostPriorityRank = rank;
		MostPriorityType = type;
		MostPriorityTime = time;
		Apply(type);
	}

	/// <summary>
	/// 最優先の表情をやめる
	/// </summary>
	public void StopMostPriorityAnim()
	{
		NowMostPriorityRank = MostPriorityRank.None;
		MostPriorityTime = 0.0f;
		// Falls back to the high-priority face if its timer is still running, otherwise to the
		// normal face.
		Apply(HighPriorityTime > 0.0f ? HighPriorityType : NormalType);
	}

	private void Apply(FacialAnimType type)
	{
		CurrentType = type;
		if (Facial != null)
		{
			Facial.ChangeFace(type);
		}
	}
}
