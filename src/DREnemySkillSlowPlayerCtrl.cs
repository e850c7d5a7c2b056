/*
 * Tracks the timed movement-slow debuff that an enemy skill puts on the player. Rate holds the
 * speed multiplier set by Start or Resume and reset to 1 by Finish. Update counts Time down with
 * player-unit delta time, and Cancel cuts it by a given amount; both refresh the icon fill and
 * call Finish at zero. The icon is registered with the player manager's shield icon position
 * manager and removed from it in HideIcon. Resume restores Rate, the times and the icon at a saved
 * x position read earlier from IconPositionX.
 */
using UnityEngine;

// 敵キャラのスキル発動時の効果
// プレイヤーの移動速度低下
public class DREnemySkillSlowPlayerCtrl
{
	// スキルは発動中のみしかない
	private const string SpriteName	= "Battle_Icon_EnemySkill_Debuff_SlowPlayer";				// スキル名から呼ばれるアイコン

	// 音声関連
	private const string StartSE	= "SE_Btl_Enm_Skill_SlowPlayer_Start";
	private const string EndSE		= "SE_Btl_Enm_Skill_SlowPlayer_End";

	private DRRecycleShieldIcon Icon;

	public DREnemySkillSlowPlayerCtrl()
	{
		// Rate starts at the same value Finish restores, so it reports no slowdown before any
		// Start.
		Rate	= 1.0f;
	}

	// ゲッター
	public float Rate { get; private set; }
	public float MaxTime { get; set; }
	public float Time { get; set; }
	public float IconPositionX
	{
		get
		{
			if ( Icon == null )
			{
				// Sentinel x returned when no icon exists.
				return -10000;
			}
			return Icon.MyTransform.localPosition.x;
		}
	}

	// リデュース時間分だけスキルの効果の持続時間を減らす
	public void Cancel( float time )
	{
		if ( Time <= 0.0f )
		{
			return;
		}

		Time	=	Mathf.Max( 0.0f, Time - time );
		UpdateIcon();

		if ( Time <= 0.0f )
		{
			// The end SE plays only when a cancel ends the effect. Update's expiry passes false.
			Finish( true ); 
		}
	}

	// 終了
	public void Finish( bool IsPlaySE = false )
	{
		Time	= 0;
		Rate	= 1; // 速度低下スキルの効果無しの値

		HideIcon();

		if ( IsPlaySE )
		{
			// 終了ＳＥ
			SysGame.Sound.PlaySE( EndSE );
		}
	}

	// スキルアイコン削除
	public void HideIcon()
	{
		if(Icon == null) {
			return;
		}

		// アイコン位置最マネージャー
		DRPlayerManager.Inst.ShieldSkillIconPositionManager.Remove(Icon.MyTransform.localPosition.x);

		Icon.Despawn();
		Icon = null;
	}

	// スキル効果中かどうか
	public bool IsValid()
	{
		return 0.0f < Time;
	}

	// スキルの再開
	public void Resume(float maxTime, float remainingTime, float positionX, float rate)
	{
		// A remaining time of 0 or less leaves the current state untouched.
		if(remainingTime <= 0) {
			return;
		}

		Rate		= rate;
		MaxTime		= maxTime;
		Time		= remainingTime;
		ShowIcon(positionX);
		UpdateIcon();
	}

	// スキルアイコン生成
	public void ShowIcon(bool resume = false)
	{
		// 二重生成防止( 生成中なら一度解放する )
		HideIcon();

		Icon						= DRObjectRecycleManager.Inst.GetSlowPlayerIconObject();
		Icon.MyTransform.parent		= DRPlayerManager.Inst.RefSkill2DParent.transform;
		Icon.Anim.IsNextUpdate		= true;
		Icon.Anim.IsInPositionEnable= false;
		Icon.MainSprite.fillAmount	= 1;
		Icon.Start();
		Icon.SetSpriteName( SpriteName );

		// 中断からの再開以外は位置調整する
		if ( resume == false )
		{
			// The manager picks the slot here. ShowIcon(float) adds at an explicit x instead.
			DRPlayerManager.Inst.ShieldSkillIconPositionManager.Add( Icon.MyTransform );
		}
	}
	
	// スキルアイコン生成
	public void ShowIcon(float x)
	{
		// true skips the automatic add, so the icon is registered once, at x.
		ShowIcon(true);
		DRPlayerManager.Inst.ShieldSkillIconPositionManager.Add(Icon.MyTransform, x);
	}

	// スキルの使用開始
	public void Start(float time, float rate)
	{
		// Unlike the shot-change debuff, the full time is used with no deduction.
		MaxTime		= time;
		Time		= time;
		Rate		= rate;
		ShowIcon();

		// 開始ＳＥ
		SysGame.Sound.PlaySE( StartSE );
	}
	
	// 更新
	public void Update()
	{
		if ( Time <= 0.0f )
		{
			return;
		}

		float time	=	DRTime.deltaTime[ (int)DRTime.Group.PlayerUnit ];
		// Clamped at 0. For example, Time 0.02 with a 0.03 frame becomes 0 and triggers Finish
		// once.
		Time		=	Mathf.Max( 0.0f, Time - time );
		UpdateIcon();

		if ( Time <= 0.0f )
		{
			Finish();
		}
	}

	// アイコン更新
	private void UpdateIcon()
	{
		// Example: 2 of 8 seconds left gives a fill of 0.25.
		Icon.MainSprite.fillAmount = Time / MaxTime;			// Iconの残り時間を反映
	}
}
