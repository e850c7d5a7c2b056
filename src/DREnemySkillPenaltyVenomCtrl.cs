/*
 * Runs a venom field that follows the active player along the x axis and deals periodic damage
 * while the player stands inside it. Initialize must run first: it reads the venom skill data and
 * creates the pooled field and hit effects. On each active-phase frame, Update refreshes DeltaTime
 * from the EnemyShot group, moves both effects, recomputes the two circle tests, and advances
 * ActTime only while the player is in the damage circle. A three-state machine then turns that
 * timer into a first hit and repeated hits. OnDestroy returns both effects to the pool.
 */
using UnityEngine;

public class DREnemySkillPenaltyVenomCtrl : MonoBehaviour
{
	/// <summary>
	/// アクト時間
	/// </summary>
	private float								ActTime;

	/// <summary>
	/// 待機時間
	/// </summary>
	private float								WaitTime;

	/// <summary>
	/// 更新時間
	/// </summary>
	private float								DeltaTime;

	/// <summary>
	/// 毒エリアがプレイヤーに触れているか
	/// </summary>
	private bool								IsHitDamageCircle;

	/// <summary>
	/// 追跡エリアがプレイヤーに触れているか
	/// </summary>
	private bool								IsHitFollowCircle;

	/// <summary>
	/// 毒フィールド
	/// </summary>
	private DRRecycleEffect						VenomField;

	/// <summary>
	/// バブル
	/// </summary>
	private DRRecycleEffect						VenomHit;


	/// <summary>
	/// 追跡エリア半径
	/// </summary>
	private readonly float							FollowCircleRadius			= 0.1f;

	/// <summary>
	/// 毒エフェクトの初期位置
	/// </summary>
	private readonly Vector3						DefaultPosition				= new Vector3( 0.0f, 0.0f, -7.0f );

	/// <summary>
	/// ダメージエフェクトのサイズ
	/// </summary>
	private readonly float							VenomDamageEffectSize		= 1.8f;


	/// <summary>
	/// 毒状態
	/// </summary>
	private enum EActionState
	{
		/// <summary>
		/// 毒フィールドの範囲外
		/// </summary>
		OutOfRange,

		/// <summary>
		/// 初回ダメージを受けるまでの待機時間
		/// </summary>
		WaitFirstDotDamage,

		/// <summary>
		/// 継続ダメージを受ける
		/// </summary>
		ContinuationDamage,
	}
	/// <summary>
	/// 毒状態
	/// </summary>
	private EActionState						ActState					= EActionState.WaitFirstDotDamage;


	/// <summary>
	/// 毒カスキルデータ
	/// </summary>
	public DRData.DRDataEnemyPenaltySkillVenom	PenaltySkillData
	{
		get;
		private set;
	}

	/// <summary>
	/// 毒の座標
	/// </summary>
	public Vector3								VenomPosition
	{
		get;
		private set;
	}


	private void Update()
	{
		// Any enemy static skill, such as a penalty skill's time stop, freezes the venom
		// completely.
		if( DREnemyManager.Inst.IsUseStaticSkill ) {
			return;
		}

		// ゲームが止められているか
		if( DRPlayerManager.Inst.PauseActiveTime ) {
			return;
		}

		// ゲームが動いているか
		if( !DRPlayerManager.Inst.PauseActiveTime &&
			DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active &&
			DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Deadline &&
			DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Continue ) {

			// UpdateVenomFieldPosition reads IsHitFollowCircle before CalculateCollision refreshes
			// it, so the field moves on the previous frame's result.
			UpdateTimeScale();					// 再生速度更新
			UpdateVenomFieldPosition();			// 毒発生フィールドの座標更新
			UpdateVenomHitPosition();			// ヒットエフェクトの座標更新
			CalculateCollision();				// 当たり判定

			// 経過時間を加算
			if( IsHitDamageCircle ) {
				ActTime		+= DeltaTime;
			}
		}

		// 毒の状態に応じて処理分け
		switch( ActState )
		{
		case EActionState.OutOfRange:
			ExecuteOutOfRangeState();
			break;
		case EActionState.WaitFirstDotDamage:
			ExecuteWaitFirstDotDamageState();
			break;
		case EActionState.ContinuationDamage:
			ExecuteContinuationDamageState();
			break;
		}
	}

	private void OnDestroy()
	{
		if( VenomField != null ) {
			// 解除時はエフェクトをデスポーンする
			VenomField.Despawn();
			VenomField	= null;
		}

		if( VenomHit != null ) {
			// 解除時はエフェクトをデスポーンする
			VenomHit.Despawn();
			VenomHit	= null;
		}
	}

	/// <summary>
	/// ダメージを与えるエフェクトに使用するエフェクト
	/// </summary>
	private enum CreateEffectType
	{
		VenomDamage,
		VenomField,
		VenomHit,
	}


	/// <summary>
	/// 毒フィールドの座標更新
	/// </summary>
	private void UpdateVenomFieldPosition()
	{
		DRPlayerCtrl	activePlayerCtrl	= DRPlayerManager.Inst.ActivePlayerCtrl;

		// 毒場が猶予時間を超えている
		if( !IsHitFollowCircle ) {
			Vector3		direction;
			float		distance	= 0.0f;
			float		speed		= 0.0f;
			distance				= Mathf.Abs( VenomPosition.x - activePlayerCtrl.CollisionPosition.x );
			// The step is speed times DeltaTime, capped at the remaining x gap so the field never
			// overshoots. For example, speed 2 at 0.02 s gives 0.04, but a gap of 0.01 moves only
			// 0.01.
			speed					= PenaltySkillData.DotAreaSpeed * DeltaTime;
			if( distance < speed ) {
				speed				= distance;
			}
			if( VenomPosition.x > activePlayerCtrl.CollisionPosition.x ) {
				direction			= new Vector3( -1.0f, 0.0f, 0.0f );
			} else {
				direction			= new Vector3(  1.0f, 0.0f, 0.0f );
			}
			// Only x changes, so z stays at the -7 of DefaultPosition.
			VenomPosition			+= ( direction * speed );
			VenomField.MyTransform.localPosition	= VenomPosition;
		}
	}

	/// <summary>
	/// プレイヤーに毒がヒットしているか
	/// </summary>
	private void UpdateVenomHitPosition()
	{
		// The hit effect tracks the player only while it is shown, which is while the player is in
		// range.
		if( VenomHit.Effect.activeSelf ) {
			DRPlayerCtrl	activePlayerCtrl	= DRPlayerManager.Inst.ActivePlayerCtrl;
			VenomHit.MyTransform.localPosition	= activePlayerCtrl.CollisionPosition;
		}
	}

	/// <summary>
	/// 毒の範囲外
	/// </summary>
	private void ExecuteOutOfRangeState()
	{
		// Re-entering restarts the full first-damage delay, so stepping in and out postpones the
		// first hit.
		if( IsHitDamageCircle ) {
			ActTime				= 0.0f;
			WaitTime			= PenaltySkillData.DotFirstDamageTiming;
			ActState			= EActionState.WaitFirstDotDamage;
			VenomHit.Effect.SetActive( true );
		}
	}

	/// <summary>
	/// 初回ダメージを受けるまでの待機
	/// </summary>
	private void ExecuteWaitFirstDotDamageState()
	{
		if( IsHitDamageCircle ) {
			// The comparison is strict: with an interval of 1.0, an ActTime of exactly 1.0 still
			// waits another frame.
			if( ActTime > WaitTime ) {
				CalculateDamage();
				ActTime				= 0.0f;
				WaitTime			= PenaltySkillData.DotDamageInterval;
				ActState			= EActionState.ContinuationDamage;
			}
		} else {
			ActTime					= 0.0f;
			WaitTime				= 0.0f;
			ActState				= EActionState.OutOfRange;
			VenomHit.Effect.SetActive( false );
		}
	}

	/// <summary>
	/// 継続ダメージを受ける状態
	/// </summary>
	private void ExecuteContinuationDamageState()
	{
		if( IsHitDamageCircle ) {
			if( ActTime > WaitTime ) {
				CalculateDamage();
				ActTime				= 0.0f;
				WaitTime			= PenaltySkillData.DotDamageInterval;
			}
		} else {
			ActTime					= 0.0f;
			WaitTime				= 0.0f;
			ActState				= EActionState.OutOfRange;
			VenomHit.Effect.SetActive( false );
		}
	}

	/// <summary>
	/// 当たり判定の計算
	/// </summary>
	private void CalculateCollision()
	{
		DRPlayerCtrl	activePlayerCtrl	= DRPlayerManager.Inst.ActivePlayerCtrl;
		// A player whose PenaltyTarget flag at their sort order is false never counts as inside
		// the damage circle, but the field still follows them.
		if( DRPlayerPenaltyManager.Inst.PenaltyTarget[ activePlayerCtrl.NowSortOrder ] ) {
			IsHitDamageCircle		=
			CalculateHitCircleCircle(
				VenomPosition,						PenaltySkillData.DotAreaRadius,
				activePlayerCtrl.CollisionPosition,	activePlayerCtrl.SphereRadius
				);
		} else {
			IsHitDamageCircle		= false;
		}
		// A radius of zero for the player makes this a point-in-circle test.
		IsHitFollowCircle			=
		CalculateHitCircleCircle(
			VenomPosition,						FollowCircleRadius,
			activePlayerCtrl.CollisionPosition,	0.0f
			);
	}

	/// <summary>
	/// 円と円の当たり判定
	/// </summary>
	/// <returns></returns>
	private bool CalculateHitCircleCircle( Vector3 circleAPosition, float circleARadius, Vector3 circleBPosition, float circleBRadius )
	{
		// Only x and z count. Comparing squared distance to the squared radius sum avoids a square
		// root; for example, dx 0.3 and dz 0.4 give 0.25, which is a hit with radii 0.3 and 0.2
		// since 0.5 squared is 0.25.
		float	dx		= circleAPosition.x - circleBPosition.x;
		float	dz		= circleAPosition.z - circleBPosition.z;
		float	distance	= dx * dx + dz * dz;
		float	hitRenge	= circleARadius + circleBRadius;

		return distance <= hitRenge * hitRenge;
	}

	/// <summary>
	/// ダメージの計算
	/// </summary>
	private void CalculateDamage()
	{
		// ダメージの計算
		int			dotDamage		= ( int )( DRPlayerManager.Inst.PlayerHPMax * PenaltySkillData.DotDamageRatio );
		// Damage is PlayerHPMax times DotDamageRatio, truncated to int; for example, 1000 × 0.05 =
		// 50. When TakeDamage returns true, penalty damage is logged as the reason of death for
		// the current wave.
		if( DRPlayerManager.Inst.TakeDamage( null, dotDamage, true, DRConstant.AnimType.Noting, true, DRConstant.DamageSoundType.VenomDamage, false ) ){
			DRTemporaryGameData.DRActionLogData.SetReasonOfDeath( DRPhaseManager.Inst.NowWaveData.ID, RequestActionLog.ReasonOFDeath.byPenaltyDamage );
		}
		// ダメージエフェクトの生成
		CreateVenomDamageEffect();
	}

	/// <summary>
	/// タイムスケールを更新
	/// </summary>
	private void UpdateTimeScale()
	{
		// Reading the EnemyShot group ties the venom to that group's time scale, which the penalty
		// time stop also sets.
		DeltaTime			= DRTime.deltaTime[ ( int )DRTime.Group.EnemyShot ];
	}

	/// <summary>
	/// 毒ダメージエフェクトの作成
	/// </summary>
	private void CreateVenomDamageEffect()
	{
		// The CreateEffectType values 0, 1 and 2 serve as the venom effect indices.
		DRRecycleEffect	skillEffect	= DRObjectRecycleManager.Inst.GetVenomEffect( ( int )CreateEffectType.VenomDamage );
		skillEffect.Setup( DRTime.Group.EnemyShot, DRBattleUtility.Inst.RefShotEffectTrans, DRBattleUtility.Inst.RefShotEffectTrans.position );
		skillEffect.EffectColor	= DRConstant.PenaltyVenomDamageEffectColor;
		skillEffect.SetParticleStartSize( VenomDamageEffectSize );
		skillEffect.MyTransform.localPosition	= DRPlayerManager.Inst.ActivePlayerCtrl.CollisionPosition;
		skillEffect.Play();
	}

	/// <summary>
	/// 毒発動エフェクトの作成
	/// </summary>
	private void CreateVenomFieldEffect()
	{
		VenomField	= DRObjectRecycleManager.Inst.GetVenomEffect( ( int )CreateEffectType.VenomField );
		VenomField.Setup( DRTime.Group.EnemyShot, DRBattleUtility.Inst.RefShotEffectTrans, DRBattleUtility.Inst.RefShotEffectTrans.position );
		// The field's particle size comes from DotAreaRadius, the same value the damage test uses.
		VenomField.SetParticleStartSize( PenaltySkillData.DotAreaRadius );
		VenomField.Play();
		VenomField.MyTransform.localPosition	= VenomPosition;
	}

	/// <summary>
	/// プレイヤーへのヒットエフェクトの作成
	/// </summary>
	private void CreateVenomHitEffect()
	{
		VenomHit	= DRObjectRecycleManager.Inst.GetVenomEffect( ( int )CreateEffectType.VenomHit );
		VenomHit.Setup( DRTime.Group.EnemyShot, DRBattleUtility.Inst.RefShotEffectTrans, DRBattleUtility.Inst.RefShotEffectTrans.position );
		VenomHit.Play();
		// The hit effect is started but hidden, and ExecuteOutOfRangeState shows it once the
		// player enters the damage circle.
		VenomHit.Effect.SetActive( false );
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="penaltySkill"></param>
	public	void	Initialize( DRData.DRDataEnemyPenaltySkill penaltySkill )
	{
		// The skill must be the venom type; any other type leaves PenaltySkillData null.
		PenaltySkillData		= penaltySkill as DRData.DRDataEnemyPenaltySkillVenom;
		VenomPosition			= DefaultPosition;
		ActState				= EActionState.WaitFirstDotDamage;
		ActTime					= 0.0f;
		// Starting in WaitFirstDotDamage means a player who is already inside takes the first hit
		// once this delay has passed.
		WaitTime				= PenaltySkillData.DotFirstDamageTiming;
		CreateVenomFieldEffect();
		CreateVenomHitEffect();
	}
}
