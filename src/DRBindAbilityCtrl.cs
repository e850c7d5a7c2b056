/*
 * Tracks a timed bind effect on one player. Start records the duration, spawns a recycled effect
 * and icon, plays the start and loop SEs, suppresses rule-based changes, puts the active slider
 * into bind mode and moves the player model to layer 0. Update, which uses enemy-unit delta time,
 * and ReduceTime both count Time down, refresh the icon fill, and call Finish at zero. Finish
 * undoes each of those steps and restores the saved layer. Suspend drops the effect, the change
 * suppression and the loop SE but keeps Time and the icon, so that Restart can bring them back.
 */
using UnityEngine;
using System.Linq;

// 拘束アビリティ API
public class DRBindAbilityCtrl
{
	public DRBindAbilityCtrl( int id, DRPlayerCtrl player )
	{
		Id	 = id;
		Player = player;
	}

	/// <summary>
	/// Remaining bind time in seconds. Every method treats Time &lt;= 0 as inactive and returns
	/// early.
	/// </summary>
	public float Time { get; set; }
	/// <summary>
	/// Full duration set by Start. UpdateIcon divides Time by it to get the icon fill ratio.
	/// </summary>
	public float MaxTime;

	private int						Id;
	private DRRecycleEffect			Effect;
	private DRRecycleShieldIcon		BindIcon;
	private DRPlayerCtrl			Player;
	/// <summary>
	/// Model layer captured in Start and written back in Finish.
	/// </summary>
	private int						OriginalLayer;

	// アイコンをスライドさせる為の値( ４番目移行 = 106 でキャラが被らなくなる )
	const float PlayerIconSlideValue			= 106.0f;

	// 効果音
	const string BindSE					= "SE_Btl_Enm_Skill_Bind";
	const string BindStartSE			= "SE_Btl_Enm_Skill_Bind_Start";
	const string BindEndSE				= "SE_Btl_Enm_Skill_Bind_End";

	// 終了
	public void Finish()
	{
		Time	=	0;													// 発動時間を減らす

		DRPlayerManager.Inst.SetTempNoChange( false );					// ゲームルールに基づくチェンジを抑制しない
		DRPlayerManager.Inst.RefActiveSliderCtrl.SetBindMode( false );	// プレイヤーのスライダーを拘束モードにしない
		SysGame.Sound.StopSE( BindSE, SysSound.FadeTimeType.None );		// 拘束ＳＥが鳴っていたら止める

		if ( Effect != null )
		{
			Effect.Despawn();											// エフェクトをUnActiveにする
			Effect	=	null;											// Effectを null にする
		}

		if ( BindIcon != null )
		{
			BindIcon.Despawn();
			BindIcon	=	null;
		}
		
		// Puts the player model back on the layer saved in Start, then clears the saved value.
		DRUtility.SetLayer( Player.ModelTrans, OriginalLayer );
		OriginalLayer = 0;
	}
	
	// エフェクトを無条件で発生させる
	private void PlayEffect()
	{
		// Returns when an effect already exists, so calling Restart or Start again never spawns a
		// second effect.
		if ( Effect != null )
		{
			return;
		}

		// アクティブではなかったら、生成
		DRObjectRecycleManager	recycleMgr	=	DRObjectRecycleManager.Inst;
		Effect								=	recycleMgr.GetBindEffect( 0 );
		Effect.Setup( DRTime.Group.PlayerUnit, Player.PlayerObjTrans, Player.PlayerObjTrans.position, DRConstant.PlayerSkillEffectRotation );
		Effect.SetParticleStartSize( DRUtility.GetEffectSize( DRData.EUnitSize.M ));
		Effect.SetLayer( DRConstant.Layer3DMiddle );
		Effect.Play();
	}

	// 更新
	public void ReduceTime( float time )
	{
		if ( Time <= 0.0f )
		{
			return;
		}
		// The subtraction is clamped. With Time 0.5 and time 2.0 the result is 0, not -1.5, so the
		// end branch below runs once and then the early return blocks later calls.
		Time	=	Mathf.Max( 0.0f, Time - time );
		UpdateIcon();

		if ( Time <= 0.0f )
		{
			// Effect is null after Suspend, so the end SE plays only when an effect is present.
			if ( Effect != null )
			{
				SysGame.Sound.PlaySE( BindEndSE, Effect.Effect );				// 拘束エフェクトがあったら、終了ＳＥを再生する
			}
			Finish();
		}
	}

	// 演出を中止した演出を再開する時に呼ぶ
	public void Restart()
	{
		OriginalLayer = 0;

		// Once the bind has expired, Restart does nothing beyond clearing OriginalLayer.
		if ( Time <= 0.0f )
		{
			return;
		}

		PlayEffect();
		DRPlayerManager.Inst.SetTempNoChange( true );
		DRPlayerManager.Inst.RefActiveSliderCtrl.SetBindMode( true );
		// Effect is non-null here because PlayEffect has just run.
		SysGame.Sound.PlaySE( BindSE, Effect.Effect );
	}


	// スキルアイコンを生成(中止した場合は、再生成しない)
	public void ShowIcon()
	{
		// スキル持続時間が０以下になっていたら、処理を行わない
		if ( Time <= 0.0f )
		{
			return;
		}

		// Despawns any previous icon first, so a repeated ShowIcon leaves only one icon.
		if(BindIcon != null) {
			BindIcon.Despawn();
		}

		BindIcon											= DRObjectRecycleManager.Inst.GetShieldIconObject();
		BindIcon.MyTransform.parent							= DRPlayerManager.Inst.RefSkill2DParent.transform;
		BindIcon.Anim.IsNextUpdate							= true;
		BindIcon.Anim.IsInPositionEnable					= false;
		BindIcon.SetSpriteName( "Battle_Icon_EnemySkill_Bind" );
		// Each player's icon sits 106 units to the right of the previous one. For example, Id 2
		// gives x = -295 + 212 = -83.
		BindIcon.MyTransform.localPosition					= new Vector3( -295, -428, -150 ) + PlayerIconSlideValue * Id * Vector3.right;
		UpdateIcon();
		BindIcon.Start();
	}


	// 拘束アビリティ開始
	public void Start( float time )
	{
		// Time and MaxTime start equal, so the icon's first fill is 1.
		MaxTime			=	Time	=	time;

		PlayEffect();
		SysGame.Sound.PlaySE( BindStartSE, Effect.Effect );

		ShowIcon();
		
		// ルールのチェンジを抑制させる
		DRPlayerManager.Inst.SetTempNoChange( true );

		// プレイヤーのスライダーをピクピクさせる
		DRPlayerManager.Inst.RefActiveSliderCtrl.SetBindMode( true );
		
		// 拘束ＳＥ
		SysGame.Sound.PlaySE( BindSE, Effect.Effect );
		
		// アルティメットの際に取得している、元のレイヤーナンバーを初期化
		OriginalLayer = Player.ModelTrans.gameObject.layer;
		
		// プレイヤーキャラ の レイヤー変更
		DRUtility.SetLayer( Player.ModelTrans, 0 );
	}

	// 拘束アビリティ中断
	public void Suspend()
	{
		// Suspend keeps Time and BindIcon so Restart can resume the remaining duration. Only the
		// effect, the change suppression, the slider mode and the loop SE are cleared.
		if ( Time <= 0.0f )
		{
			return;
		}

		// エフェクトを中断
		if ( Effect != null )
		{
			Effect.Despawn();
			Effect					= null;
		}

		// ルールのチェンジの抑制を解除する
		DRPlayerManager.Inst.SetTempNoChange( false );
		// プレイヤーのスライダーのピクピクを止める
		DRPlayerManager.Inst.RefActiveSliderCtrl.SetBindMode( false );
		// 拘束ＳＥを止める
		SysGame.Sound.StopSE( BindSE, SysSound.FadeTimeType.None );
	}

	// 更新
	public void Update()
	{
		// スキル持続時間が０以下になっていたら、処理を行わない
		if ( Time <= 0.0f )
		{
			return;
		}

		float time = DRTime.deltaTime[ (int)DRTime.Group.EnemyUnit ];					// 拘束アビリティ発生中は敵キャラの拘束リングが動いているので、敵キャラのDTを使う
		// Clamped at 0 so that the end check below runs exactly once.
		Time	=	Mathf.Max( 0.0f, Time - time );
		UpdateIcon();

		// スキル持続時間が０になったら、終了処理を行う
		if ( Time <= 0.0f )
		{
			SysGame.Sound.PlaySE( BindEndSE, Effect.Effect );				// 終了ＳＥを再生する
			Finish();
		}
	}
	
	/// <summary>
	/// アイコンを更新
	/// </summary>
	private void UpdateIcon()
	{
		// Example: 3 of 10 seconds left gives a fill of 0.3.
		BindIcon.MainSprite.fillAmount										= Time / MaxTime;
	}
}
