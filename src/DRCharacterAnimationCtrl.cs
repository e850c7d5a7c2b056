/*
 * Plays a character's clips through Unity's Animation component in three tiers. A normal request
 * either plays at once or, while a higher-tier clip is set, is only recorded in
 * LowPriorityCurrentType; high and most-priority requests play immediately.
 * DRCharacterCtrlBase.Update calls Update each frame, which waits for the higher-tier clip to end
 * and then cross-fades back to the last recorded normal clip. A temporary half-speed slowdown runs
 * only on a normal clip, and any new play request cancels it. Init must run first, since clip
 * lookup and clip names both go through the owner.
 */
using UnityEngine;
using DRData;
using AnimType = DRConstant.AnimType;

/// <summary>
/// バトルキャラクターのアニメーション管理。通常・高優先・最優先の三段で再生し、
/// 優先アニメーションが終わると最後に要求された通常アニメーションへ戻す。
/// </summary>
public class DRCharacterAnimationCtrl
{
	#region ﾌﾟﾛﾊﾟﾃｨ
	/// <summary>ｵｰﾅｰのｺﾝﾄﾛｰﾗ</summary>
	public DRCharacterCtrlBase OwnerCtrl { get; protected set; }

	/// <summary>クラスタイプ</summary>
	public EClass ClassType { get; protected set; }

	/// <summary>スケルトンID</summary>
	public int SkeletonID { get; protected set; }

	/// <summary>現在のアニメーション</summary>
	public AnimType CurrentType { get; protected set; }

	/// <summary>現在の高い優先度のアニメーション</summary>
	public AnimType HighPriorityCurrentType { get; protected set; }

	/// <summary>低い優先度の現在アニメーション</summary>
	protected AnimType LowPriorityCurrentType;
	public AnimType RefLowPriorityCurrentType
	{
		get { return LowPriorityCurrentType; }
		set { LowPriorityCurrentType = value; }
	}

	/// <summary>遅延されたアニメーション中は true</summary>
	public bool IsWhileDelayCoroutine { get; protected set; }
	/// <summary>遅延されたアニメーション時間</summary>
	public float DelayCoroutineTime { get; protected set; }
	/// <summary>一番優先度が高いアニメーション再生中</summary>
	public bool IsMostPriority { get; protected set; }

	protected Animation Anim { get; set; }

	/// <summary>アニメーションを取得するだけ</summary>
	public Animation RefAnim
	{
		get
		{
			if (Anim == null)
			{
				// The component is looked up on first use and again on each access while none is
				// found. AlwaysAnimate keeps clips advancing even when the renderer is off screen,
				// so end-of-clip checks still fire.
				Anim = OwnerCtrl.GetComponentInChildren<Animation>();
				if (Anim != null)
				{
					Anim.cullingType = AnimationCullingType.AlwaysAnimate;
				}
			}
			return Anim;
		}
	}

	/// <summary>現在のアニメーション名</summary>
	public string NowAnimName
	{
		get { return GetAnimName(CurrentType); }
	}

	/// <summary>再生時の速度</summary>
	public float PlaySpeed { get; set; }

	float _playSpeedScale = 1f;
	public float PlaySpeedScale
	{
		get { return _playSpeedScale; }
		set
		{
			if (_playSpeedScale == value)
			{
				return;
			}
			_playSpeedScale = value;
			if (RefAnim == null)
			{
				return;
			}
			foreach (AnimationState state in RefAnim)
			{
				state.speed = _playSpeedScale * PlaySpeed;
			}
		}
	}
	#endregion

	#region メソッド
	/// <param name="ctrl">所有者</param>
	public void Init(DRCharacterCtrlBase ctrl)
	{
		OwnerCtrl = ctrl;
		PlaySpeed = 1f;
		DRCustomCharacterLoader loader = ctrl.GetComponent<DRCustomCharacterLoader>();
		if (loader != null && loader.CharacterInfo != null)
		{
			ClassType = loader.CharacterInfo.Class;
			SkeletonID = loader.CharacterInfo.SkeletonID;
		}
		CurrentType = AnimType.Noting;
		HighPriorityCurrentType = AnimType.Noting;
		LowPriorityCurrentType = AnimType.Noting;
	}

	/// <summary>
	/// アニメーション更新
	/// </summary>
	public void Update()
	{
		// While the most-priority clip is on, the slowdown timer is not counted down and the
		// high-priority check is skipped.
		if (IsMostPriority)
		{
			CheckStopMostPriorityAnim();
			return;
		}
		CheckStopDelayAnimSpeed();
		CheckStopHighPriorityAnim();
	}

	/// <summary>
	/// アニメーション再生中かどうか
	/// </summary>
	public bool IsPlayingAnim()
	{
		return RefAnim != null ? RefAnim.isPlaying : false;
	}

	/// <summary>
	/// 標準のｱﾆﾒｰｼｮﾝを再生
	/// </summary>
	public void PlayAnim(AnimType animType, bool cross = false)
	{
		string animName = GetAnimName(animType);
		if (!HasClip(animName))
		{
			return;
		}

		// Cancels a slowdown on the clip being replaced and puts PlaySpeed back to 1, before Play
		// applies PlaySpeed to the new clip.
		StopDelayAnimSpeed();

		// 優先再生中だったら再生せず、終了後に再生する
		if (HighPriorityCurrentType != AnimType.Noting)
		{
			// Only the request is stored; CheckStopHighPriorityAnim or CheckStopMostPriorityAnim
			// cross-fades to it when the higher clip ends.
			LowPriorityCurrentType = animType;
			return;
		}

		Play(animName, cross, -1.0f);
		CurrentType = animType;
		LowPriorityCurrentType = animType;
		StopDelayAnimSpeed();
	}

	/// <summary>
	/// 優先度の高いアニメーションの再生
	/// </summary>
	/// <param name="fadeLength">クロスフェード時間。負ならデフォルト</param>
	public void PlayHighPriorityAnim(AnimType animType, bool cross = false, float fadeLength = -1.0f)
	{
		// A high-priority request is dropped while a most-priority clip is set, and it never
		// changes the recorded normal clip.
		if (IsMostPriority)
		{
			return;
		}
		string animName = GetAnimName(animType);
		if (!HasClip(animName))
		{
			return;
		}
		StopDelayAnimSpeed();
		Play(animName, cross, fadeLength);
		CurrentType = animType;
		HighPriorityCurrentType = animType;
		StopDelayAnimSpeed();
	}

	/// <summary>
	/// 最優先アニメーションの再生
	/// </summary>
	public void PlayMostPriorityAnim(AnimType animType, bool cross = false, float fadeLength = -1.0f)
	{
		string animName = GetAnimName(animType);
		if (!HasClip(animName))
		{
			return;
		}
		StopDelayAnimSpeed();
		Play(animName, cross, fadeLength);
		CurrentType = animType;
		// HighPriorityCurrentType is set here as well, so normal requests made in the meantime are
		// queued instead of played.
		HighPriorityCurrentType = animType;
		StopDelayAnimSpeed();
		IsMostPriority = true;
	}

	/// <summary>
	/// 最優先アニメーションをやめて通常アニメーションに戻す
	/// </summary>
	public void StopMostPriorityAnim()
	{
		if (!IsMostPriority)
		{
			return;
		}
		IsMostPriority = false;
		HighPriorityCurrentType = AnimType.Noting;
		PlayAnim(LowPriorityCurrentType, true);
	}

	/// <summary>
	/// アニメーションの速度を0.5にして、指定時間後に元に戻す
	/// </summary>
	public void StartDelayAnimSpeed(float delayTime)
	{
		// No slowdown while a higher-tier clip is set. Only the current clip's state is slowed,
		// e.g. PlaySpeedScale 1 gives speed 0.5 until the timer runs out.
		if (HighPriorityCurrentType != AnimType.Noting)
		{
			return;
		}
		string animName = GetAnimName(CurrentType);
		if (!HasClip(animName))
		{
			return;
		}
		StopDelayAnimSpeed();
		PlaySpeed = 0.5f;
		RefAnim[animName].speed = PlaySpeedScale * PlaySpeed;
		IsWhileDelayCoroutine = true;
		DelayCoroutineTime = delayTime;
	}

	/// <summary>
	/// 遅延させたアニメーションを元の速度にする
	/// </summary>
	public void StopDelayAnimSpeed()
	{
		if (CurrentType == AnimType.Noting)
		{
			return;
		}
		string animName = GetAnimName(CurrentType);
		if (!HasClip(animName))
		{
			return;
		}
		PlaySpeed = 1;
		RefAnim[animName].speed = PlaySpeedScale * PlaySpeed;
		IsWhileDelayCoroutine = false;
		DelayCoroutineTime = 0;
	}

	/// <summary>
	/// anm_s{id:D3}_{武器}_{接尾辞}
	/// </summary>
	public string GetAnimName(AnimType animType)
	{
		// With SkeletonID 7 the name starts "anm_s007_", because the D3 format pads to at least
		// three digits. Only SkillActionAttack takes the attack weapon type; every other type
		// takes the shot weapon type.
		string type = animType == AnimType.SkillActionAttack ? OwnerCtrl.AttackWeaponType : OwnerCtrl.ShotWeaponType;
		return "anm_s" + SkeletonID.ToString("D3") + "_"
			+ DRUIViewUnitAnimationCtrl.GetAnimNameWeaponString(animType, ClassType, type, SkeletonID)
			+ "_" + DRUIViewUnitAnimationCtrl.GetAnimNameSuffix(animType);
	}
	#endregion

	#region 函数
	protected bool HasClip(string animName)
	{
		// Animation's indexer yields null for a name it does not hold, so a missing clip turns
		// every play call into a no-op.
		return RefAnim != null && RefAnim[animName] != null;
	}

	protected void Play(string animName, bool cross, float fadeLength)
	{
		if (cross)
		{
			if (fadeLength < 0.0f)
			{
				RefAnim.CrossFade(animName);
			}
			else
			{
				RefAnim.CrossFade(animName, fadeLength);
			}
		}
		else
		{
			// Without a cross-fade, every playing clip is stopped first, so the new clip starts
			// alone.
			RefAnim.Stop();
			RefAnim.Play(animName);
		}
		RefAnim[animName].speed = PlaySpeedScale * PlaySpeed;
	}

	protected void CheckStopDelayAnimSpeed()
	{
		if (IsWhileDelayCoroutine)
		{
			// Counts down once per Update and must drop below zero, so 0.25 at 0.1 s per frame
			// restores the speed on the third Update.
			DelayCoroutineTime -= Time.deltaTime;
			if (DelayCoroutineTime < 0.0f)
			{
				StopDelayAnimSpeed();
			}
		}
	}

	/// <summary> 高い優先度のアニメーションが終わったら通常に戻す </summary>
	protected void CheckStopHighPriorityAnim()
	{
		if (HighPriorityCurrentType == AnimType.Noting)
		{
			return;
		}
		// With no normal clip recorded there is nothing to return to, so the tier state is cleared
		// and no clip is played.
		if (LowPriorityCurrentType == AnimType.Noting)
		{
			CurrentType = AnimType.Noting;
			HighPriorityCurrentType = AnimType.Noting;
			return;
		}
		// CurrentType still names the high-priority clip here, so the end of that clip triggers
		// the cross-fade back.
		if (IsEndAnim(GetAnimName(CurrentType)))
		{
			HighPriorityCurrentType = AnimType.Noting;
			PlayAnim(LowPriorityCurrentType, true);
			CurrentType = LowPriorityCurrentType;
		}
	}

	/// <summary> 最優先のアニメーションが終わったら通常に戻す </summary>
	protected void CheckStopMostPriorityAnim()
	{
		if (IsEndAnim(GetAnimName(CurrentType)))
		{
			HighPriorityCurrentType = AnimType.Noting;
			PlayAnim(LowPriorityCurrentType, true);
			CurrentType = LowPriorityCurrentType;
			IsMostPriority = false;
		}
	}

	protected bool IsEndAnim(string animName)
	{
		if (!HasClip(animName))
		{
			// A clip that cannot be found counts as ended, so the tier state is released instead
			// of waiting on it.
			return true;
		}
		AnimationState state = RefAnim[animName];
		return state.length <= state.time || RefAnim.IsPlaying(animName) == false;
	}
	#endregion
}
