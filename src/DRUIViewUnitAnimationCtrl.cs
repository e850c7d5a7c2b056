/*
 * Plays legacy Animation clips for a UI unit model owned by a DRUnitModelUIViewControlBase and
 * decides which request wins. Each clip name is built from the owner's skeleton ID, class, weapon
 * types and the requested AnimType. There are three tiers: PlayAnim for normal clips, and
 * PlayHighPriorityAnim and PlayMostPriorityAnim for clips that hold normal ones back. A normal
 * request made during a priority clip is stored in LowPriorityCurrentType and replayed with a
 * cross-fade once Update sees the priority clip end. StartDelayAnimSpeed halves the current clip's
 * speed for a time that Update counts down. Init must run first, because every name lookup reads
 * OwnerCtrl.
 */
using System;
using UnityEngine;
using DRData;
using AnimType = DRConstant.AnimType;

public class DRUIViewUnitAnimationCtrl
{

	#region ﾌﾟﾛﾊﾟﾃｨ
	/// <summary>ｵｰﾅｰのｺﾝﾄﾛｰﾗ</summary>
	public DRUnitModelUIViewControlBase OwnerCtrl
	{
		get ;
		protected set ;
	}

	/// <summary>クラスタイプ</summary>
	public EClass ClassType 
	{
		get ;
		protected set ;
	}

	/// <summary>ユニットサイズ</summary>
	public EUnitSize UnitSize
	{
		get ;
		protected set ;
	}

	/// <summary>ユニットタイプ</summary>
	public int Type
	{
		get ;
		protected set ;
	}
	
	/// <summary>現在のアニメーション</summary>
	public AnimType CurrentType
	{
		protected set ;
		get;
	}

	/// <summary>現在の高い優先度のアニメーション</summary>
	public AnimType HighPriorityCurrentType
	{
		protected set ;
		get;
	}
	
	/// <summary>低い優先度の現在アニメーション(アンロードしないアニメーションのみ対象)</summary>
	protected AnimType LowPriorityCurrentType ;
	/// <summary>LowPriorityCurrentType</summary>
	public AnimType RefLowPriorityCurrentType
	{
		// Lets outside code read or replace the clip that the priority checks fall back to;
		// setting it to Noting makes the next high-priority check drop the priority state without
		// starting any clip.
		get { return LowPriorityCurrentType ; }
		set { LowPriorityCurrentType = value ; }
	}

	/// <summary>遅延されたアニメーションのコルーチン中は true</summary>
	public bool IsWhileDelayCoroutine
	{
		protected set ;
		get;
	}
	
	/// <summary>遅延されたアニメーション時間</summary>
	public float DelayCoroutineTime
	{
		// Seconds left of the slowdown, reduced by Time.deltaTime in each Update; the slowdown
		// ends once it drops below zero, so a delayTime of 0 ends it on the first Update.
		protected set ;
		get;
	}

	/// <summary>一番優先度が高い。onlyFinishPriorityはスルー</summary>
	public bool IsMostPriority
	{
		// Set only by PlayMostPriorityAnim and cleared only by CheckStopMostPriorityAnim; while
		// true, PlayHighPriorityAnim is ignored and Update runs only the most-priority end check.
		protected set ;
		get;
	}

	/// <summary>アニメーション</summary>
	protected Animation Anim
	{
		get ;
		set ;
	}
	
	/// <summary>アニメーションを取得するだけ</summary>
	public Animation RefAnim
	{
		get
		{
			// Fetched lazily from the owner's children on first use and then cached; AlwaysAnimate
			// keeps clips advancing even when off screen, so the end-of-clip checks in Update
			// still see clip time move.
			if( Anim == null )
			{
				// アニメーション取得
				Anim = OwnerCtrl.GetComponentInChildren<Animation>() ;
				Anim.cullingType = AnimationCullingType.AlwaysAnimate ;
			}
			return Anim ;
		}
	}
	
	
	/// <summary>再生時の速度</summary>
	public float PlaySpeed
	{
		// Base multiplier, 1 normally and 0.5 during a delay; a clip's effective speed is
		// PlaySpeedScale * PlaySpeed.
		set ;
		get ;
	}


	float _playSpeedScale = 1f ;
	public float PlaySpeedScale
	{
		get
		{
			return _playSpeedScale ;
		}

		set
		{
			// Returns early on an unchanged value, so the loop over every clip state runs only on
			// a real change.
			if ( _playSpeedScale == value )
			{
				return ;
			}
			
			_playSpeedScale = value ;
			
			// Applies to every state, not only the current clip; for example, scale 2 with
			// PlaySpeed 0.5 gives each state speed 1.
			foreach( AnimationState state in RefAnim )
			{
				state.speed = _playSpeedScale * PlaySpeed ;
			}
		}
	}
	#endregion

	#region メソッド
	/// <param name="ctrl">所有者</param>
	public void Init( DRUnitModelUIViewControlBase ctrl )
	{
		OwnerCtrl = ctrl ;
		// ClassType is read from whichever data object NowUnitModelType selects, so the owner must
		// have that type and its data set before Init; UnitSize and Type are then fixed to M and 0
		// whatever the unit data says.
		if( OwnerCtrl.NowUnitModelType == DRUnitModelUIViewControlBase.UnitModelTypeID.InstanceUnitData )
		{
			//ユニットデータ
			ClassType = OwnerCtrl.UnitData.Class;
		}
		else if( OwnerCtrl.NowUnitModelType == DRUnitModelUIViewControlBase.UnitModelTypeID.BaseUnitData )
		{
			//ユニットベースデータ
			ClassType = OwnerCtrl.UnitBaseData.Class;
		}
		UnitSize = EUnitSize.M;
		Type = 0;
	}

	/// <summary>
	/// アニメーション更新
	/// </summary>
	public void Update()
	{
		// While a most-priority clip runs, the delay countdown and the high-priority check are
		// suspended and only that clip's end is watched.
		if( IsMostPriority )
		{
			CheckStopMostPriorityAnim();
			return ;
		}

		CheckStopDelayAnimSpeed() ;
		CheckStopHighPriorityAnim() ;
		
	}

	/// <summary>
	/// アニメーション再生中かどうか
	/// </summary>
	public bool IsPlayingAnim()
	{
		// Goes through the lazy RefAnim getter, so this call can also trigger the first Animation
		// lookup.
		return RefAnim != null ? RefAnim.isPlaying : false ;
	}


	/// <summary>
	/// 標準のｱﾆﾒｰｼｮﾝを再生再生
	/// </summary>
	/// <param name="animType">再生するｱﾆﾒｰｼｮﾝ</param>
	/// <param name="cross">ｸﾛｽﾌｪｰﾄﾞするか</param>
	public void PlayAnim(AnimType animType, bool cross = false )
	{
		// A request for a clip the model lacks is dropped silently, and the current, priority and
		// fallback state stay untouched.
		string animName = GetAnimName( animType ) ;

		// 該当するｱﾆﾒｰｼｮﾝがなかったら返す
		if ( RefAnim[animName] == null )
		{
			return ;
		}
		
		// The slowdown is cancelled before the priority check, so even a request that ends up
		// deferred restores the normal speed.
		StopDelayAnimSpeed() ;
		
		// 優先再生中だったら再生しない。
		if ( HighPriorityCurrentType != AnimType.Noting )
		{
			// Deferred, not played: stored as the fallback that a priority check starts with a
			// cross-fade when the priority clip ends.
			LowPriorityCurrentType = animType ;
			return ;
		}

		// アニメーションの再生
		if ( cross == true )
		{
			RefAnim.CrossFade( animName ) ;
		}
		else
		{
			// Stop clears every playing state, so Play starts this clip alone and with no blend.
			RefAnim.Stop();
			RefAnim.Play( animName ) ;
		}
		
		CurrentType = animType ;

		// 低い優先度は、アンロードしないアニメーションのみ対象
		LowPriorityCurrentType = animType ;
		
		// 遅延アニメーションをストップ
		StopDelayAnimSpeed() ;
	}
	
	
	/// <summary>
	/// 優先度の高い「アニメーション」の再生、CrossFade
	/// </summary>
	/// <param name="animType">再生するｱﾆﾒｰｼｮﾝ</param>
	public void PlayHighPriorityAnim(AnimType animType, bool cross = false )
	{
		// 一番優先度が高いものが設定されている。置き換えない
		if ( IsMostPriority == true )
		{
			// Ignored entirely, not even stored as a fallback, while a most-priority clip runs.
			return ;
		}

		string animName = GetAnimName( animType ) ;
		// 該当するｱﾆﾒｰｼｮﾝがなかったら返す
		if ( RefAnim[animName] == null )
		{
			return ;
		}

		StopDelayAnimSpeed() ;
		
		// アニメーションの再生
		if ( cross == true )
		{
			RefAnim.CrossFade( animName ) ;
		}
		else
		{
			RefAnim.Stop();
			RefAnim.Play( animName ) ;
		}
		CurrentType = animType ;
		// Once this is set, later PlayAnim calls are deferred until Update sees this clip finish
		// and clears it.
		HighPriorityCurrentType = animType ;

		// 遅延アニメーションをストップ
		StopDelayAnimSpeed() ;
	}
	
	/// <summary>
	/// 最優先「アニメーション」の再生、CrossFade
	/// </summary>
	/// <param name="animType">再生するｱﾆﾒｰｼｮﾝ</param>
	/// <param name="cross">ｸﾛｽﾌｪｰﾄﾞするか</param>
	public void PlayMostPriorityAnim(AnimType animType, bool cross = false )
	{
		// Unlike PlayHighPriorityAnim, there is no IsMostPriority check here, so one most-priority
		// clip can replace another.
		string animName = GetAnimName( animType ) ;
		// 該当するｱﾆﾒｰｼｮﾝがなかったら返す
		if ( RefAnim[animName] == null )
		{
			return ;
		}
		
		StopDelayAnimSpeed() ;
		
		// アニメーションの再生
		if ( cross == true )
		{
			RefAnim.CrossFade( animName ) ;
		}
		else
		{
			RefAnim.Stop();
			RefAnim.Play( animName ) ;
		}
		CurrentType = animType ;
		HighPriorityCurrentType = animType ;
		
		// 遅延アニメーションをストップ
		StopDelayAnimSpeed() ;
		
		// Set only after the clip has started; from the next Update on, only this clip's end is
		// watched.
		IsMostPriority = true ;
	}
	/// <summary>
	/// アニメーションLTの時間を遅延させて速度を0.5にして０にする順番付けをする、
	/// この後ではアニメーションのPLayは呼ばないでください。
	/// </summary>
	/// <param name="delayTime">遅延時間</param>
	public void StartDelayAnimSpeed( float delayTime )
	{
		// 優先再生中だったら遅らせず、再生しない。
		if ( HighPriorityCurrentType != AnimType.Noting )
		{
			// Skipped while a priority clip runs, so a slowdown only ever applies to normal clips.
			return ;
		}
		
		// Acts on CurrentType, so a clip must already have been started through one of the Play
		// methods.
		string animName = GetAnimName( CurrentType ) ;
		if ( RefAnim[animName] == null )
		{
			return ;
		}
		
		// Resets any running slowdown first, so a new call restarts the countdown rather than
		// adding to it.
		StopDelayAnimSpeed() ;
		
		PlaySpeed = 0.5f ;
		// Only the current clip's state is slowed; with PlaySpeedScale 1 it runs at 0.5, and other
		// states keep their speed.
		RefAnim[animName].speed = PlaySpeedScale * PlaySpeed ;
		IsWhileDelayCoroutine = true ;
		DelayCoroutineTime = delayTime ;
	}
	/// <summary>
	/// StartDelayAnimSpeedメソッドで、0.5倍の速度にしたアニメーションを
	/// 元の速度にする
	/// </summary>
	public void StopDelayAnimSpeed()
	{
		if ( CurrentType == AnimType.Noting )
		{
			// With no clip recorded, nothing is reset, IsWhileDelayCoroutine and
			// DelayCoroutineTime included.
			return ;
		}
		 
		string animName = GetAnimName( CurrentType ) ;
		if ( RefAnim[animName] == null )
		{
			return ;
		}
		
		// Restores the base multiplier, so the effective speed becomes PlaySpeedScale alone.
		PlaySpeed = 1 ;
		RefAnim[animName].speed = PlaySpeedScale * PlaySpeed ;
		IsWhileDelayCoroutine = false ;
		DelayCoroutineTime = 0 ;
	}

	/// <summary>
	/// anm_s{id:D3}_{武器}_{接尾辞}
	/// idは、PlayerUnitData内のSkeletonID
	/// </summary>
	/// <param name="animType">AnimType.Shot等　**'UnitModelUIViewControlBase'参照</param>
	/// <returns>string</returns>
	public string GetAnimName(AnimType animType)
	{
		int id = 0;
		if( OwnerCtrl.NowUnitModelType == DRUnitModelUIViewControlBase.UnitModelTypeID.InstanceUnitData )
		{
			//ユニットデータ
			id = OwnerCtrl.UnitData.SkeletonID ;
		}
		else if( OwnerCtrl.NowUnitModelType == DRUnitModelUIViewControlBase.UnitModelTypeID.BaseUnitData )
		{
			//ユニットベースデータ
			id = OwnerCtrl.UnitBaseData.SkeletonID ;
		}
		
		// Only SkillActionAttack passes AttackWeaponType; every other type passes ShotWeaponType,
		// which GetAnimNameWeaponString uses only for Shot.
		string type = animType == AnimType.SkillActionAttack ? OwnerCtrl.AttackWeaponType : OwnerCtrl.ShotWeaponType ;
		// The ID is zero-padded to three digits. For example, SkeletonID 7 with AnimType.Walk, for
		// a class outside the basic-only list, gives "anm_s007_bsc_walk", and AnimType.Shot gives
		// "anm_s007_" + ShotWeaponType + "_shot_atk". A type with no suffix case makes the name
		// end in "_".
		return string.Format("anm_s{0:D3}_",id.ToString("D3")) + GetAnimNameWeaponString(animType, ClassType, type, id) + "_" + GetAnimNameSuffix(animType);
	}
	#endregion

	#region 函数
	/// <summary>
	/// 遅延アニメーションストップ
	/// </summary>
	protected void CheckStopDelayAnimSpeed()
	{
		// 遅延アニメーションの場合
		if ( IsWhileDelayCoroutine == true )
		{
			// Counted with Time.deltaTime, so the delay follows the time scale.
			DelayCoroutineTime -= Time.deltaTime ;
			if ( DelayCoroutineTime < 0.0f )
			{
				StopDelayAnimSpeed() ;
				// Cleared here as well, because StopDelayAnimSpeed returns before clearing it when
				// CurrentType is Noting or its clip is missing.
				IsWhileDelayCoroutine = false ;
			}
		}
	}
	
	/// <summary>
	/// 高い優先度 「アニメーション」ストップ
	/// </summary>
	protected void CheckStopHighPriorityAnim()
	{
		if ( HighPriorityCurrentType != AnimType.Noting )
		{
			// No fallback is recorded, so the priority state is dropped and no other clip is
			// started.
			if ( LowPriorityCurrentType == AnimType.Noting )
			{
				CurrentType = AnimType.Noting ;
				HighPriorityCurrentType = AnimType.Noting ;
				return ;
			}
			
			string animName = GetAnimName( CurrentType ) ;
			
			AnimationState state = RefAnim[animName] ;
			// A clip counts as finished when its time has reached its length or it is no longer
			// playing.
			if ( state.length <= state.time || RefAnim.IsPlaying( animName ) == false )
			{
				// Cleared before PlayAnim so that PlayAnim starts the fallback instead of
				// deferring it back into LowPriorityCurrentType.
				HighPriorityCurrentType = AnimType.Noting ;

				// 低い優先度のアニメーションの現在の型
				PlayAnim( LowPriorityCurrentType , true ) ;
				CurrentType = LowPriorityCurrentType ;
			}
		}
		
	}
	
	/// <summary>
	/// ｱﾆﾒｰｼｮﾝ名武器文字を取得
	/// </summary>
	/// <param name="animType">ｱﾆﾒｰｼｮﾝﾀｲﾌﾟ</param>
	/// <param name="classType">ｸﾗｽﾀｲﾌﾟ</param>
	/// <param name="type">weaponType</param>
	/// <returns>ｱﾆﾒｰｼｮﾝ名前に追加する文字列</returns>
	public static string GetAnimNameWeaponString(AnimType animType, EClass classType, string type, int skeletonID)
	{
		// Default weapon segment of the clip name.
		string returnValue = "bsc" ;
		// Skeleton ID 11 is exempt from the class rule below, so its clips can use weapon strings
		// for any class.
		if( skeletonID != 11 )
		{
			if ( 
				classType == EClass.Golem ||
				classType == EClass.Dragon ||
				classType == EClass.ReinforcementSacrifice ||
				classType == EClass.EvolutionSacrificeA ||
				classType == EClass.EvolutionSacrificeB ||
				classType == EClass.EvolutionSacrificeC ||
				classType == EClass.EvolutionSacrificeD
				)
			{
				// bscしか認めない
				return returnValue ;
			}
		}
		
		// For example, a Dragon with skeleton 5 playing Shot still gets "bsc", while skeleton 11
		// gets the weapon string passed in; all other types keep "bsc".
		if ( animType == AnimType.Shot || animType == AnimType.SkillActionAttack )
		{
			returnValue = type ;
		}

		return returnValue ;
	}

	/// <summary>
	/// ｱﾆﾒｰｼｮﾝ名接尾辞を得る
	/// </summary>
	/// <param name="animType">ｱﾆﾒｰｼｮﾝﾀｲﾌﾟ</param>
	/// <returns>"ｱﾆﾒｰｼｮﾝ名前に追加する文字列</returns>
	public static string GetAnimNameSuffix(AnimType animType)
	{
		// Types with no case return an empty string. FeverSkillWalk and NextWaveMove share
		// "run_wav", and several enemy and skill types share a suffix, so they play the same clip.
		string suffix = string.Empty ;
		switch(animType)
		{
		case AnimType.Natual:
			suffix = "nutral" ;
			break ;
		case AnimType.Walk:
			suffix = "walk" ;
			break ;
		case AnimType.SkillWalk:
			suffix = "walk_skl" ;
			break ;
		case AnimType.FeverWalk:
			suffix = "walk_fev" ;
			break ;
		case AnimType.FeverSkillWalk:
			suffix = "run_wav" ;
			break ;
		case AnimType.Run:
			suffix = "run" ;
			break ;
		case AnimType.NextWaveMove:
			suffix = "run_wav" ;
			break ;
		case AnimType.NextWaveAccent00:
			suffix = "run_emo_0" ;
			break ;
		case AnimType.NextWaveAccent01:
			suffix = "run_emo_1" ;
			break ;
		case AnimType.NextWaveAccent02:
			suffix = "run_emo_2" ;
			break ;
		case AnimType.Shot:
			suffix = "shot_atk" ;
			break ;
		case AnimType.ShotDamage:
			suffix = "shot_dmg" ;
			break ;

		case AnimType.SkillEnemyAttackInCount:
		case AnimType.SkillEnemySupportInCount:
			suffix = "skill_cou" ;
			break ;
		case AnimType.SkillStartCritical:
			suffix = "skill_tri_spc" ;
			break ;
		case AnimType.SkillStartEnemyCoop:
			suffix = "skill_tri_coo" ;
			break ;
		case AnimType.SkillActionAttack:
			suffix = "skill_act_atk_a" ;		// 遠隔
			break ;
		case AnimType.SkillActionSupport:
		case AnimType.SkillActionShotChange:
		case AnimType.SkillActionSummon:
			suffix = "skill_act_sup_a" ;
			break ;
		case AnimType.SkillInfluenceDamage:
			suffix = "skill_inf_dmg" ;
			break ;
		case AnimType.SkillInfluencePositive:
			suffix = "skill_inf_sup" ;
			break ;
			
		case AnimType.SkillEnemyFeverInCount:
			suffix = "fever_cou" ;
			break ;
		case AnimType.SkillStartEnemyFever:
			suffix = "fever_tri" ;
			break ;
		case AnimType.FeverShout:
			suffix = "fbf_tri" ;
			break ;
		case AnimType.EnemyLaugh:
		case AnimType.EnemyWinAccentL:
		case AnimType.EnemyWinAccentR:
			suffix = "enemy_win_0" ;
			break ;
		case AnimType.ShotDie00:
			suffix = "die_siz_s" ;
			break;
		case AnimType.ShotDie01:
			suffix = "die_siz_m" ;
			break ;
		case AnimType.ShotDie02:
			suffix = "die_siz_l" ;
			break ;
		case AnimType.ShotDie03:
			suffix = "die_siz_ll" ;
			break ;
		case AnimType.Rare:
			suffix = "rare" ;
			break ;
		}
		return suffix ;
	}

	/// <summary>
	/// 一番優先動画を置くストッパー
	/// </summary>
	protected void CheckStopMostPriorityAnim()
	{
		// Uses the same end test as CheckStopHighPriorityAnim, but calls PlayAnim without first
		// checking whether a fallback is recorded.
		string animName = GetAnimName( CurrentType ) ;
		
		AnimationState state = RefAnim[animName] ;
		if ( state.length <= state.time || RefAnim.IsPlaying( animName ) == false )
		{
			// HighPriorityCurrentType is cleared first so that PlayAnim starts the fallback;
			// IsMostPriority is cleared last, so the next Update returns to the normal checks.
			HighPriorityCurrentType = AnimType.Noting ;

			// 低い優先度のアニメーションの現在の型
			PlayAnim( LowPriorityCurrentType , true ) ;
			CurrentType = LowPriorityCurrentType ;
			IsMostPriority = false ;
		}
	}


	#endregion
}
