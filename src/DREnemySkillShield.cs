/*
 * Runs an enemy shield skill as a timed state machine. Initialize plays the caster's animation and
 * voice, arms the first wait and copies the enabled shield elements. Update then moves State from
 * 0 to 1 to SkillEndState each time ActTime passes WaitTime. State 0 spawns the send effect on the
 * caster, state 1 calls Take, which picks targets and places shield icons on them, and the end
 * state calls Finish. Setting must run before Initialize, because every later step reads
 * SkillShieldData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DREnemySkillShield : DREnemySkillBase
{
	// 対象属性
	private bool[] TargetAttribute = new bool[ 6 ];

	// スキルデータ
	public DRData.DRDataActiveSkillActionEnemyShield SkillShieldData
	{
		get; protected set;
	}

	public DREnemySkillShield()
	{
	}

	private void Update()
	{
		// While another static skill runs, this skill freezes completely: neither the timer nor
		// the state advances.
		if ( IsOtherStaticSkill )
		{
			return;
		}
		
		if ( this.CheckSkillEnd() )
		{
			Finish();
			return;
		}
		// ActTime is reset to zero at each state change, so each WaitTime is measured from the
		// start of its own state.
		ActTime += DeltaTime;

		switch ( State )
		{
			// 送信エフェクト中
			case 0:
				// Initialize set WaitTime to 0.5 s, so the send effect appears half a second after
				// the skill starts. The receive phase that follows waits 1.0 s.
				if ( ActTime >= WaitTime )
				{
					CreateSendEffect();
					SetWaitTime( WaitType.InReceiveEffect );
					ActTime = 0.0f;
					State++;
				}
				break;

			// 受信エフェクト中
			case 1:
				if ( ActTime >= WaitTime )
				{
					// Take switches State to SkillEndState itself, so this branch runs only once.
					Take();
				}
				break;

			// 演出終了
			case SkillEndState:
				if ( ActTime >= WaitTime )
				{
					Finish();
				}
				break;
		}
	}

	#region 処理

	// ターゲット選定
	private void SelectTarget( int[] targetId = null )
	{
		TargetList = new List<DRCharacterCtrlBase>();

		// With explicit ids, each id picks the first living appeared enemy whose MyNumber matches.
		// An id with no living match adds nothing, and a repeated id adds the same enemy twice.
		if ( targetId != null )
		{
			for ( int i = 0; i < targetId.Length; ++i )
			{
				foreach ( var info in DREnemyManager.Inst.WaveInfo.AppearedInfos )
				{
					if ( info.Ctrl == null || info.Ctrl.IsDying )
					{
						continue;
					}
					if ( targetId[ i ] != info.Ctrl.MyNumber )
					{
						continue;
					}
					TargetList.Add( info.Ctrl );
					break;
				}
			}
		}
		else
		{
			foreach ( var info in DREnemyManager.Inst.WaveInfo.AppearedInfos )
			{
				if ( info.Ctrl == null || info.Ctrl.IsDying )
				{
					continue;
				}
				TargetList.Add( info.Ctrl );
			}
			// A TargetCount of 0 means no limit, so every living appeared enemy is kept.
			if ( SkillShieldData.TargetCount.Value != 0 )
			{
				// シャッフル
				if ( TargetList.Count > SkillShieldData.TargetCount.Value )
				{
					// 最大感染数が、対象数より小さい場合
					// ターゲットをシャッフルして、対象数になるまで削る
					for ( int i = 0; i < TargetList.Count; ++i )
					{
						// Each index is swapped with a random index anywhere in the list (Range's
						// int upper bound is exclusive), and then the surplus is cut from the
						// front. For example, 5 candidates with TargetCount 2 are shuffled, then
						// RemoveRange(0, 3) keeps the last 2.
						int r = UnityEngine.Random.Range( 0, TargetList.Count );
						var work = TargetList[ i ];
						TargetList[ i ] = TargetList[ r ];
						TargetList[ r ] = work;
					}
					TargetList.RemoveRange( 0, TargetList.Count - SkillShieldData.TargetCount.Value );
				}
			}
		}
	}

	// アニメーション再生
	private void PlayAnimation()
	{
		var animType = DRConstant.AnimType.Natual;
		var motion = SkillShieldData.Motion;
		animType = DRConstant.AnimType.SkillActionSupport;
		// The facial animation below lasts as long as the clip named by NowAnimName, which is read
		// after this call.
		PlaySkillUserAnim( animType, true );

		// ボイス再生
		SysGame.Sound.PlayVoiceEnemy( DRData.EVoiceType.EnemySkill, "VO_Enm_Skill", SkillUser.RefModelObject, SkillUser.EnemyUnitData, SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder );

		// 表情アニメーション再生
		SkillUser.FacialAnimCtrl.PlayMostPriorityAnim(
			DRConstant.FacialAnimType.Default,
			DRFacialAnimationCtrl.MostPriorityRank.Middle,
			SkillUser.AnimCtrl.RefAnim[ SkillUser.AnimCtrl.NowAnimName ].length );

		// 自分がコープ時は、全てのコープメンバのアニメーションを再生する
		if ( SkillUser.IsCoopParent )
		{
			PlayAllCoopMemberAnim( DRConstant.AnimType.SkillStartEnemyCoop );
		}
	}

	// 送信エフェクト作成
	private void CreateSendEffect()
	{
		// 最初に有効な属性の色を使う
		int element = 0;
		// If no flag is set, element stays 0 and the effect takes the colour of the first element.
		for ( int i = 0; i < SkillShieldData.ShieldElementFlags.Length; ++i )
		{
			if ( SkillShieldData.ShieldElementFlags[ i ] )
			{
				element = i;
				break;
			}
		}

		DRTime.Group? timeGroup = DRTime.Group.EnemyUnit;
		if ( SkillUser.IsUseCounterSkill )
		{
			// A counter skill passes no time group to the effect, instead of the EnemyUnit group
			// used otherwise.
			timeGroup = null;
		}
		// The x angle is 360 minus that of EnemyRotation, which reverses the enemies' x tilt for
		// the effect.
		var rot = Quaternion.Euler( new Vector3( 360f - DRConstant.EnemyRotation.eulerAngles.x, 0f, 0f ) );

		var effect = DRObjectRecycleManager.Inst.GetSkillEffect( DRObjectRecycleManager.SkillEffectID.ShieldSendNormal );
		effect.Setup( timeGroup, SkillUserTransform, SkillUserTransform.position, rot );
		effect.SetLayer( IsStaticSkill ? DRConstant.Layer3DForeground : DRConstant.Layer3DMiddle );
		effect.SetParticleStartSize( GetEffectSize( SkillUser.EnemyUnitData.Size ) );
		// Flag indices are zero-based, but IntToAttribute is given index + 1, matching the element
		// cast in CreateIcon.
		effect.EffectColor = DRUtility.AttributeToColor( DRUtility.IntToAttribute( element + 1 ) );
		effect.Play( false );

		SysGame.Sound.PlaySE( "SE_Btl_Skill_Shield", effect.Effect, 0f );
	}

	// 受信エフェクト作成
	private void CreateReceiveEffect( int element )
	{
		SysGame.Sound.PlaySE( "SE_Btl_Skill_Shield_FX", null, 0f );

		var shieldReceiveColor = DRUtility.AttributeToColor( DRUtility.IntToAttribute( element + 1 ) );
		var layer = IsStaticSkill ? 11 : 10;

		DRObjectRecycleManager manager = DRObjectRecycleManager.Inst;
		for ( int i = 0; i < TargetList.Count; ++i )
		{
			if ( TargetList[ i ] == null )
			{
				continue;
			}
			// Targets come from the enemy manager's AppearedInfos, so the cast to DREnemyCtrlBase
			// is expected to hold.
			var enemyCtrl = ( DREnemyCtrlBase )TargetList[ i ];

			DRTime.Group? timeGroup = DRTime.Group.EnemyUnit;
			if ( SkillUser.IsUseCounterSkill )
			{
				timeGroup = null;
			}
			var rot = Quaternion.Euler( new Vector3( 360f - DRConstant.EnemyRotation.eulerAngles.x, 0f, 0f ) );

			var effect = manager.GetSkillEffect( DRObjectRecycleManager.SkillEffectID.ShieldReceive );
			effect.Setup( timeGroup, enemyCtrl.MyTransform, enemyCtrl.MyTransform.position, rot );
			effect.SetLayer( layer );
			effect.SetParticleStartSize( GetEffectSize( enemyCtrl.EnemyUnitData.Size ) );
			effect.EffectColor = shieldReceiveColor;
			effect.Play( false );

			// In a static skill, each target is set to ignore the time scale and its model is
			// passed to SetLayer.
			if ( IsStaticSkill )
			{
				enemyCtrl.IsIgnoreTimeScale = true;
				SetLayer( enemyCtrl.ModelTrans, true );
			}
		}
	}

	// スキルに必要な属性配列作成
	private void SetTargetAttributeNum()
	{
		// With no flags, TargetAttribute stays all false, so CreateIcon later places no icons and
		// returns false.
		if ( SkillShieldData.ShieldElementFlags == null )
		{
			return;
		}
		for ( int i = 0; i < SkillShieldData.ShieldElementFlags.Length; ++i )
		{
			TargetAttribute[ i ] = SkillShieldData.ShieldElementFlags[ i ];
		}
	}

	// シールドダウンアイコン作成
	private bool CreateIcon( float lag = 0f )
	{
		// A coop parent's amount comes from EnemyCoopSkillShield with the current coop member
		// count; any other caster uses AmountChainless. The icon time is that amount minus lag, so
		// the lag of 0 passed by Take leaves it unchanged.
		float amount = ( SkillUser.IsCoopParent ) ? DRDamageUtility.EnemyCoopSkillShield( SkillShieldData, DREnemyManager.Inst.GetNowCoopMemberCount() ) : SkillShieldData.AmountChainless;
		float time = amount - lag;

		const DRConstant.AnimType animType = DRConstant.AnimType.SkillInfluencePositive;

		DRShieldSkillManager manager = DRShieldSkillManager.Inst;
		// 一時にすべて作成すると重くなるので、1つずつ
		for ( int i = 0; i < TargetAttribute.Length; ++i )
		{
			// Each call handles only the lowest-index enabled element. It gives every non-null
			// target an icon, clears the slot, plays effects and animations, and returns true.
			// Once every slot is clear, the method returns false. Take calls it once.
			if ( !TargetAttribute[ i ] )
			{
				continue;
			}
			for ( int j = 0; j < TargetList.Count; ++j )
			{
				if ( TargetList[ j ] == null )
				{
					continue;
				}
				var enemyCtrl = ( DREnemyCtrlBase )TargetList[ j ];
				manager.CreateEnemyShieldIcon( enemyCtrl, ( DRData.EElement )( i + 1 ), time, SkillShieldData.ShieldAmount, IsStaticSkill );
			}
			TargetAttribute[ i ] = false;
			CreateReceiveEffect( i );

			// モーション&表情アニメーション再生
			PlaySkillTargetAnim( animType, false );

			for ( int j = 0; j < TargetList.Count; j++ )
			{
				TargetList[ j ].FacialAnimCtrl.PlayMostPriorityAnim(
					DRConstant.FacialAnimType.Laugh,
					DRFacialAnimationCtrl.MostPriorityRank.Low,
					TargetList[ j ].AnimCtrl.RefAnim[ TargetList[ j ].AnimCtrl.NowAnimName ].length );
			}

			return true;
		}
		return false;
	}

	// アイテムドロップの瞬間
	protected override void Take()
	{
		ItemDropCancel();
		SelectTarget( null );	// null以外を渡すと、その番号の敵にのみスキルが適用されます（コープスキルの場合など）
		CreateIcon( 0.0f );
		// The end-state wait is 1.5 s for a coop parent and 0.6 s otherwise.
		SetWaitTime( WaitType.SkillEnd );
		ActTime = 0.0f;
		State = SkillEndState;
	}

	#endregion

	#region 初期化

	// スキル演出の時間帯
	private enum WaitType
	{
		InSendEffect,	// 送信エフェクト中
		InReceiveEffect,// 受信エフェクト中
		SkillEnd,		// スキル終了
	}

	// 時間設定
	private void SetWaitTime( WaitType type )
	{
		switch ( type )
		{
			case WaitType.InSendEffect:
				WaitTime = 0.5f;
				break;

			case WaitType.InReceiveEffect:
				WaitTime = 1.0f;
				break;

			case WaitType.SkillEnd:
				WaitTime = SkillUser.IsCoopParent ? 1.5f : 0.6f;
				break;
		}
	}

	public override void Setting( DRData.DRDataActiveSkillActionEnemy skill, DRCharacterCtrlBase user, bool isStatic )
	{
		base.Setting( skill, user, isStatic );
		// An as cast yields null when the data is another skill type, and every later read of
		// SkillShieldData depends on this succeeding.
		SkillShieldData = skill as DRData.DRDataActiveSkillActionEnemyShield;
	}

	public override void Initialize( bool isResume = false )
	{
		// PlayAnimation starts the caster's clip before the timer is armed. SetTargetAttributeNum
		// must run here so the flags exist when Take reaches CreateIcon.
		PlayAnimation();
		SetWaitTime( WaitType.InSendEffect );
		SetTargetAttributeNum();
	}

	#endregion
}
