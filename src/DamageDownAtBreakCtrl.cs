/*
 * Holds a timed damage reduction triggered at break. Start or Resume stores a DamageDownAtBreak
 * value and a duration and spawns a recycled shield effect. While time is above 0, Damage routes
 * damage through that value. Update keeps the effect at the given position and, only during the
 * Active phase with no enemy skill time stop, counts down with player-unit delta time, calling
 * Finish at zero.
 */
using System.Linq;
using UnityEngine;

public class DamageDownAtBreakCtrl
{
	
	private const string INVOCATION_SOUND = "SE_Btl_Skill_Invoke_Super";

	// these variables are invalid if `time <= 0`.
	private DRData.DamageDownAtBreak? damageDownAtBreak	= null;
	public float time { get; private set; }
	private DRRecycleEffect effect						= null;

	public int Damage(int damage)
	{
		// With no stored value or no time left, damage passes through unchanged.
		if ( damageDownAtBreak == null || time <= 0 )
		{
			return damage;
		}
		return damageDownAtBreak.Value.Damage( damage );
	}

	public void Finish()
	{
		// time and the stored value are cleared only when an effect exists.
		if ( effect == null )
		{
			return;
		}
		
		effect.Despawn();
		effect		= null;

		time = 0.0f;
		damageDownAtBreak = null;
	}

	private void InitEffect(Vector3 position, DRData.EUnitSize unitSize )
	{
		// An existing effect is kept, so a second Start only refreshes the value and the time.
		if ( effect != null )
		{
			return;
		}

		effect	= DRObjectRecycleManager.Inst.GetShieldEffect( 0 ) ;
		effect.Setup( DRTime.Group.EnemyUnit, DRBattleUtility.Inst.RefSkill3DParentObj.transform, position ) ;		// 生成
		effect.SetParticleStartSize( DRUtility.GetEffectSize( unitSize ) ) ;
		effect.Play() ;
		effect.Effect.SetActive( true ) ;
	}

	public void Resume(DRData.DamageDownAtBreak damageDownAtBreak, Vector3 position, DRData.EUnitSize unitSize, float remainingTime)
	{
		// Resume needs both the configured time and the remaining time to be positive.
		if ( damageDownAtBreak.time <= 0.0f || remainingTime <= 0.0f )
		{
			return;
		}

		this.damageDownAtBreak = damageDownAtBreak;
		time = remainingTime;
		InitEffect( position, unitSize );
	}

	public void Start( DRData.DamageDownAtBreak damageDownAtBreak, Vector3 position, DRData.EUnitSize unitSize, GameObject parent )
	{
		if ( damageDownAtBreak.time <= 0.0f )
		{
			return;
		}

		this.damageDownAtBreak = damageDownAtBreak;
		time = damageDownAtBreak.time;
		InitEffect( position, unitSize );
		
		SysGame.Sound.PlaySE( INVOCATION_SOUND, parent );
	}

	public void Update( Vector3 position )
	{
		if ( effect != null )
		{
			effect.MyTransform.position = position;
		}
		// The position is set before the phase check, so the effect follows its target even while
		// the timer is paused.
		if ( DRPhaseManager.Inst == null || DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active )
		{
			return;
		}

		if ( time <= 0.0f || DREnemyManager.Inst.SkillTimeStopMode != DRConstant.EnemySkillTimeStopMode.None )
		{
			return;
		}

		float	deltaTime	= DRTime.deltaTime[(int) DRTime.Group.PlayerUnit];
		// Clamped at 0. For example, time 0.01 with a 0.02 frame becomes 0 and calls Finish.
		time = Mathf.Max( 0, time - deltaTime );
		if ( time <= 0.0f )
		{
			Finish();
		}
	}

}
