/*
 * Keeps an enemy laser attached to its shooter: each frame, Update moves it to the shooter's shoot
 * position and destroys it once Duration has passed or the shooter is dying. Contact hits once on
 * entry, then again each time HitListResetInterval is exceeded while the player stays inside. Each
 * hit stops the player's shot and spawns a blast effect with a sound. A looping effect follows the
 * beam while it lives, and OnDestroy spawns an end effect at its last position.
 */
using UnityEngine;
using DRData;

public class DREnemyLaserShot : DREnemyShotBase
{
    protected DRDataShotLaser ShotLaserData;		//黒いビーム弾データ
	private Vector3 MovePosition;					//移動後の位置
	private float HitIntervalTimer;					//当たり判定リセットタイミング用タイマー
	private float HitCollisionDestroyTimer;			//当たり判定消滅タイマー
	/// <summary>
	/// Assigned from outside through SettingLaserForetasteEffect; this class despawns it only when
	/// the shooter is gone.
	/// </summary>
	private DRRecycleEffect _laserForetasteEffect;	//黒ビーム予兆エフェクト


	private DRRecycleEffect _shotEffect;		//エフェクト
	private DRRecycleEffect _hitEffect;		//ヒットエフェクト



	protected override void Start()
    {
		base.Start();

		ShotLaserData = GunData.Shot as DRDataShotLaser;

		//エフェクト生成
		_shotEffect = DRObjectRecycleManager.Inst.GetLaserShotForetasteEffect(DRObjectRecycleManager.LaserEffectID.EnemyLaserLoop);
		// Parented to this transform so it follows the beam as Update repositions it.
		_shotEffect.Setup(DRTime.Group.EnemyShot, _myTransform, _myTransform.position, _myTransform.rotation);
		_shotEffect.SetParticleStartSize(ShotLaserData.EffectScale);
		NGUITools.SetLayer(_shotEffect.Effect , DRConstant.BattleLayerShotEffectEnemy);
		_shotEffect.Play();

		//バーストの瞬間と同じ向きに補正
		_myTransform.rotation = FireAngle;
		
		MovePosition = _myTransform.localPosition;

		IsCollision = true;
		ShotRadius = ShotLaserData.CollisionRadius;
		CollisionOffset = new Vector3(0,0, ShotLaserData.CollisionOffset);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		//生成エフェクトは消去
		if(_shotEffect != null)
		{
			_shotEffect.Despawn();
			_shotEffect = null;
		}
		if(_hitEffect != null)
		{
			_hitEffect.Despawn();
			_hitEffect = null;
		}

		//終了エフェクト
		Transform parent = DRBattleUtility.Inst.RefShotEffectTrans;
		// The end effect attaches to the shooter when one still exists, otherwise to the shared
		// shot-effect transform.
		if(Ctrl != null)
		{
			parent = Ctrl.MyTransform;
		}
		DRRecycleEffect end = DRObjectRecycleManager.Inst.GetLaserShotForetasteEffect(DRObjectRecycleManager.LaserEffectID.EnemyLaserEnd);
		end.Setup(DRTime.Group.EnemyShot, parent, _myTransform.position, _myTransform.rotation);
		NGUITools.SetLayer(end.Effect , DRConstant.BattleLayerShotEffectEnemy);
		end.Play();
	}

	protected override void Update()
    {
		base.Update();

		float deltatime = DRTime.deltaTime[(int)DRTime.Group.EnemyShot];

		// Without a shooter, the laser skips repositioning and its duration check, leaving only
		// the warning effect cleanup.
		if(Ctrl == null)
		{
			if(_laserForetasteEffect != null)
			{
				_laserForetasteEffect.Despawn();
				_laserForetasteEffect = null;
			}
			return;
		}

		Vector3 shootPos = DRBattleUtility.Inst.CalcCharacterShootPosition(Ctrl, GunData);
		// The beam's origin is re-snapped to the shooter every frame rather than travelling.
		_myTransform.localPosition = shootPos;

		Vector3 addMovePosition = _myTransform.forward * ShotLaserData.Speed * deltatime;
		MovePosition += addMovePosition;

		//衝突判定を外す
		//必殺終了、死亡で消える
		HitCollisionDestroyTimer += deltatime;
		// For example, a Duration of 3 ends the beam on the first frame after 3 seconds, while a
		// dying shooter ends it at once.
		if ((HitCollisionDestroyTimer > ShotLaserData.Duration)  || (Ctrl.IsDying ))
		{
			IsCollision = false;
			Destroy(gameObject);
		}


		DestroyOnDuration();
		DestroyOnDisappearPosition();


    }
	//-------------------------------------------------------------------------
    public override void TriggerEnter(DRPlayerCtrl player)
    {
        base.TriggerEnter(player);

		StopPlayerShot(player);

		Hit();
    }
    public override void TriggerStay(DRPlayerCtrl player)
    {
        base.TriggerEnter(player);

		float deltatime = DRTime.deltaTime[(int)DRTime.Group.EnemyShot];

		// The timer carries over between contacts and resets only after a repeat hit; with an
		// interval of 0.2 and 0.05 second frames, the fifth stay frame hits again (0.25 > 0.2).
		HitIntervalTimer += deltatime;
		if(HitIntervalTimer > ShotLaserData.HitListResetInterval )
		{
			StopPlayerShot(player);

			Hit();

			HitIntervalTimer = 0;
		}
    }

	/// <summary> 黒ビーム予兆設定 </summary>
	public void SettingLaserForetasteEffect(DRRecycleEffect foretasteEffect)
	{
		_laserForetasteEffect = foretasteEffect;
	}

	private void Hit()
	{
		// Collision is re-enabled on every hit.
		IsCollision = true;

		GameObject hit = CreateDefaultHitBlastEffect(_myTransform.position, DRConstant.EnemyShotHitEffectColor);
		//se...
		SysGame.Sound.PlaySE("SE_Btl_Skill_Atk_Hit_Laser" , hit, 0.0f);
	}
    
}
