/*
 * Tracks the timed debuff that an enemy skill puts on shot change time, and shows it as a fill
 * icon placed by the player manager's shield icon position manager. Start subtracts a leader-skill
 * effect time from the given duration and begins only if something remains. Update counts down
 * with player-unit delta time, and Cancel cuts the time by a given amount; either one ends in
 * Finish, which zeroes Time and removes the icon. Resume rebuilds the state and the icon at a
 * saved x position, which pairs with IconPositionX. ShotTime is only stored for callers.
 */
using UnityEngine;

// 敵キャラのスキル発動時の効果
// ショットチェンジ時間低下
public class DREnemySkillDecreaseShotChangeTimeCtrl
{
	// スキルは発動中のみしかない
	private const string SpriteName	= "Battle_Icon_EnemySkill_Debuff_DecreaseShotChangeTime";		// スキル名から呼ばれるアイコン

	// 音声関連
	private const string StartSE	= "SE_Btl_Enm_Skill_DecreaseShotChangeTime_Start";
	private const string EndSE		= "SE_Btl_Enm_Skill_DecreaseShotChangeTime_End";
	
	private DRRecycleShieldIcon Icon;
	
	// ゲッター
	public float ShotTime { get; private set; }
	public float MaxTime { get; private set; }
	public float Time { get; private set; }
	public float IconPositionX
	{
		get
		{
			if ( Icon == null )
			{
				// Sentinel x returned when no icon exists.
				return -10000.0f;
			}
			return Icon.MyTransform.localPosition.x;
		}
	}
	
	// リデュース時間分だけスキルの持続時間を減らす
	public void Cancel( float time )
	{
		// Ending through Cancel calls Finish(true), which plays the end SE. Natural expiry in
		// Update finishes without it.
		if ( Time <= 0.0f )
		{
			return;
		}
		
		Time	=	Mathf.Max( 0.0f, Time - time );
		UpdateIcon();
		
		if ( Time <= 0.0f )
		{
			Finish( true );
		}
	}
	
	// 終了
	public void Finish( bool IsPlaySE = false )
	{
		Time	= 0;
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
		// The null check lets ShowIcon call HideIcon unconditionally. The icon's x is removed from
		// the position manager before the icon is despawned.
		if(Icon == null) {
			return;
		}

		// アイコン位置最マネージャー
		DRPlayerManager.Inst.ShieldSkillIconPositionManager.Remove( Icon.MyTransform.localPosition.x );
		
		Icon.Despawn();
		Icon	= null;
	}
	
	// スキル効果中かどうか
	public bool IsValid()
	{
		return 0.0f < Time;
	}
	
	// スキルの再開
	public void Resume( float maxTime, float remainingTime, float positionX, float shotTime )
	{
		// Remaining time of 0 or less leaves the current state untouched.
		if ( remainingTime <= 0 )
		{
			return;
		}
		
		ShotTime = shotTime;
		MaxTime = maxTime;
		Time = remainingTime;
		ShowIcon( positionX );
		UpdateIcon();
	}
	
	// スキルアイコン生成
	public void ShowIcon( bool resume = false )
	{
		// 二重生成防止( 生成中なら一度解放する )
		HideIcon();
		
		Icon						= DRObjectRecycleManager.Inst.GetDecreaseShotChangeTimeIconObject();
		Icon.MyTransform.parent		= DRPlayerManager.Inst.RefSkill2DParent.transform;
		Icon.Anim.IsNextUpdate		= true;
		Icon.Anim.IsInPositionEnable= false;
		Icon.MainSprite.fillAmount	= 1.0f;
		Icon.Start();
		Icon.SetSpriteName( SpriteName );
		
		// 中断からの再開以外は位置調整する
		if ( resume == false )
		{
			// Registering without an x lets the manager choose the slot. ShowIcon(float) registers
			// at a given x instead.
			DRPlayerManager.Inst.ShieldSkillIconPositionManager.Add( Icon.MyTransform );
		}
	}
	
	// スキルアイコン生成
	public void ShowIcon( float x )
	{
		// Passing true skips the automatic registration, so the icon is added only once, at x.
		ShowIcon( true );
		DRPlayerManager.Inst.ShieldSkillIconPositionManager.Add( Icon.MyTransform, x );
	}
	
	// スキルの使用開始
	public void Start( float time, float shotTime )
	{
		// サポートアビリティでスキルの持続時間と演出の長さが変わるのでここで計算
		MaxTime		= time - DRLeaderSkillUtility.EffectTimeForDecreaseShotChangeTime();
		
		// スキルの持続時間が演出の長さより短かったら演出しない
		if ( MaxTime <= 0 )
		{
			// Example: time 5 with an effect time of 1.5 gives MaxTime 3.5. Time 1 gives -0.5, and
			// the method returns with Time and the icon unchanged.
			return;
		}
		
		Time		= MaxTime;
		ShotTime	= shotTime;
		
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
		
		float time = DRTime.deltaTime[ (int)DRTime.Group.PlayerUnit ];
		// Clamped at 0 so that Finish runs once.
		Time	=	Mathf.Max( 0.0f, Time - time );
		UpdateIcon();
		
		if ( Time <= 0.0f )
		{
			Finish();
		}
	}

	// アイコン更新
	private void UpdateIcon()
	{
		// Example: 1 of 4 seconds left gives a fill of 0.25.
		Icon.MainSprite.fillAmount = Time / MaxTime;			// Iconの残り時間を反映
	}
}
