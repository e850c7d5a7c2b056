/*
 * Runs all battle hit tests by hand in each LateUpdate, using sphere overlaps on local positions.
 * Shots, enemies, barriers and skill fields are registered through the Add methods, and destroyed
 * shots, destroyed enemies and null barriers are pruned at the start of each pass. Each pairing
 * remembers what it touched on the previous pass, so a target gets Enter on its first overlap,
 * Stay while the overlap continues and Exit once they separate. Reset drops the enemy side between
 * waves, and OnFinishScene drops the player side as well. Inst points at the most recently awoken
 * instance.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトルの当たり判定。登録されたプレイヤーの弾と敵・敵の弾・敵のバリア、
/// 敵の弾とプレイヤーユニット、奥義フィールドと敵・敵の弾を毎フレーム球で判定し、
/// 触れ始め(TriggerEnter)・触れている間(TriggerStay)・離れた時(TriggerExit)を各ハンドラに通知する。
/// </summary>
public class DRCollisionManager : MonoBehaviour
{
	public static DRCollisionManager Inst { get; private set; }

	/// <summary>
	/// プレイヤーの弾一つ分の判定情報
	/// </summary>
	public class PlayerShotCollisionCtrl
	{
		public DRPlayerShotBase Shot { get; private set; }
		public DRData.EShotType ShotType { get; private set; }
		/// <summary> 前回判定時の位置 </summary>
		public Vector3 LastPosition { get; private set; }
		/// <summary> 触れている相手（敵・敵の弾・バリア）のインスタンスID </summary>
		public HashSet<int> HitEnemyIDs = new HashSet<int>();
		/// <summary>
		/// Same role as HitEnemyIDs, for enemy shots and for barriers respectively.
		/// </summary>
		public HashSet<int> HitShotIDs = new HashSet<int>();
		public HashSet<int> HitBarrierIDs = new HashSet<int>();

		public PlayerShotCollisionCtrl(DRPlayerShotBase shot, DRData.EShotType shotType)
		{
			Shot = shot;
			ShotType = shotType;
			// Records the starting position, so LastPosition is valid before the first pass.
			UpdateLastPostion();
		}

		/// <summary> 弾の現在位置を前回位置として覚える </summary>
		public void UpdateLastPostion()
		{
			if (Shot != null && Shot.MyTransform != null)
			{
				// Uses the local position, matching the local positions used in every overlap
				// test.
				LastPosition = Shot.MyTransform.localPosition;
			}
		}
	}

	/// <summary>
	/// 敵の弾一つ分の判定情報
	/// </summary>
	public class EnemyShotCollisionCtrl
	{
		public DREnemyShotBase Shot { get; private set; }
		public DRData.EShotType ShotType { get; private set; }
		/// <summary> プレイヤーユニットに触れているか </summary>
		public DRPlayerCtrl HitPlayer;
		/// <summary> 触れているスキル獲得フィールド </summary>
		public HashSet<DRUtmostSkillSkillGainFieldCtrl> HitSkillGainFields = new HashSet<DRUtmostSkillSkillGainFieldCtrl>();
		/// <summary> 触れているダメージ増加フィールド（技エネミー弾のみ） </summary>
		public HashSet<DRUtmostSkillDamageAmplifyFieldCtrl> HitDamageAmplifyFields = new HashSet<DRUtmostSkillDamageAmplifyFieldCtrl>();

		public EnemyShotCollisionCtrl(DREnemyShotBase shot, DRData.EShotType shotType)
		{
			Shot = shot;
			ShotType = shotType;
		}
	}

	/// <summary>
	/// 敵のバリアのダメージ増加フィールド情報
	/// </summary>
	public class EnemyBarrierCollisionCtrl
	{
		public bool IsInDamageAmplifyField { get; set; }
		public float DamageAmplifyFieldCoefficientAlpha { get; set; }
		public float DamageAmplifyFieldCoefficientBeta { get; set; }
		public int DamageAmplifyFieldOwnerID { get; set; }

		public EnemyBarrierCollisionCtrl()
		{
			// Both coefficients start at 1.0 instead of the float default of 0.
			DamageAmplifyFieldCoefficientAlpha = 1.0f;
			DamageAmplifyFieldCoefficientBeta = 1.0f;
		}
	}

	/// <summary>
	/// Registration lists; EnemyShots, EnemyCharacters and EnemyBarriers are emptied by Reset,
	/// while PlayerShots and the field lists survive it.
	/// </summary>
	private List<PlayerShotCollisionCtrl> PlayerShots = new List<PlayerShotCollisionCtrl>();
	private List<EnemyShotCollisionCtrl> EnemyShots = new List<EnemyShotCollisionCtrl>();
	private List<DREnemyCtrlBase> EnemyCharacters = new List<DREnemyCtrlBase>();
	private List<DREnemyBarrierManager.BarrierObject> EnemyBarriers = new List<DREnemyBarrierManager.BarrierObject>();
	private List<DRUtmostSkillSkillGainFieldCtrl> SkillGainFields = new List<DRUtmostSkillSkillGainFieldCtrl>();
	private List<DRUtmostSkillDamageAmplifyFieldCtrl> DamageAmplifyFields = new List<DRUtmostSkillDamageAmplifyFieldCtrl>();
	/// <summary> ダメージ増加フィールドに入っている敵 </summary>
	private Dictionary<DRUtmostSkillDamageAmplifyFieldCtrl, HashSet<DREnemyCtrlBase>> AmplifyFieldEnemies = new Dictionary<DRUtmostSkillDamageAmplifyFieldCtrl, HashSet<DREnemyCtrlBase>>();

	void Awake()
	{
		Inst = this;
	}

	void OnFinishScene()
	{
		// Reset clears the enemy side; the player shots and fields are cleared here as well, so a
		// new scene starts empty.
		Reset();
		PlayerShots.Clear();
		SkillGainFields.Clear();
		DamageAmplifyFields.Clear();
		AmplifyFieldEnemies.Clear();
	}

	#region 登録
	public PlayerShotCollisionCtrl AddPlayerShot(DRPlayerShotBase shot, DRData.EShotType shotType)
	{
		PlayerShotCollisionCtrl ctrl = new PlayerShotCollisionCtrl(shot, shotType);
		// There is no duplicate check, so adding the same shot twice gives it two records and two
		// tests per pass.
		PlayerShots.Add(ctrl);
		return ctrl;
	}

	public EnemyShotCollisionCtrl AddEnemyShot(DREnemyShotBase shot, DRData.EShotType shotType)
	{
		EnemyShotCollisionCtrl ctrl = new EnemyShotCollisionCtrl(shot, shotType);
		EnemyShots.Add(ctrl);
		return ctrl;
	}

	public void AddEnemyCharacter(DREnemyCtrlBase enemy)
	{
		// Enemies are kept unique, unlike shots and barriers.
		if (!EnemyCharacters.Contains(enemy))
		{
			EnemyCharacters.Add(enemy);
		}
	}

	public void AddEnemyBarrier(DREnemyBarrierManager.BarrierObject barrier)
	{
		EnemyBarriers.Add(barrier);
	}

	public void AddSkillGainField(DRUtmostSkillSkillGainFieldCtrl field)
	{
		SkillGainFields.Add(field);
	}

	public void AddDamageAmplifyField(DRUtmostSkillDamageAmplifyFieldCtrl field)
	{
		DamageAmplifyFields.Add(field);
		// Re-adding a field replaces its enemy set with an empty one, forgetting which enemies
		// were inside.
		AmplifyFieldEnemies[field] = new HashSet<DREnemyCtrlBase>();
	}

	/// <summary>
	/// フィールドの登録を外す。触れていた相手にはTriggerExitを送る
	/// </summary>
	public void RemoveSkillGainField(DRUtmostSkillSkillGainFieldCtrl field)
	{
		SkillGainFields.Remove(field);
		foreach (EnemyShotCollisionCtrl shotCtrl in EnemyShots)
		{
			// HashSet.Remove returns true only if the shot was touching the field, so only those
			// shots that still exist get TriggerExit.
			if (shotCtrl.HitSkillGainFields.Remove(field) && IsAlive(shotCtrl.Shot))
			{
				shotCtrl.Shot.TriggerExit(field);
			}
		}
	}

	public void RemoveDamageAmplifyField(DRUtmostSkillDamageAmplifyFieldCtrl field)
	{
		DamageAmplifyFields.Remove(field);
		HashSet<DREnemyCtrlBase> enemies;
		if (AmplifyFieldEnemies.TryGetValue(field, out enemies))
		{
			// Iterates a copy, so the set may change during the TriggerExit callbacks.
			foreach (DREnemyCtrlBase enemy in new List<DREnemyCtrlBase>(enemies))
			{
				if (enemy != null)
				{
					enemy.TriggerExit(field);
				}
			}
			AmplifyFieldEnemies.Remove(field);
		}
		foreach (EnemyShotCollisionCtrl shotCtrl in EnemyShots)
		{
			// Shots that are not special cast to null, which IsAlive rejects, so only special
			// shots are checked.
			DREnemySpecialShot special = shotCtrl.Shot as DREnemySpecialShot;
			if (shotCtrl.HitDamageAmplifyFields.Remove(field) && IsAlive(special))
			{
				special.TriggerExit(field);
			}
		}
	}

	/// <summary>
	/// ウェーブの切り替えで敵側の登録を消す
	/// </summary>
	public void Reset()
	{
		EnemyCharacters.Clear();
		EnemyShots.Clear();
		EnemyBarriers.Clear();
		// Player shots stay registered but forget their hits without any TriggerExit, so a shot
		// still overlapping something on the next pass gets a fresh TriggerEnter.
		foreach (PlayerShotCollisionCtrl shotCtrl in PlayerShots)
		{
			shotCtrl.HitEnemyIDs.Clear();
			shotCtrl.HitShotIDs.Clear();
			shotCtrl.HitBarrierIDs.Clear();
		}
		// Fields stay registered, and their inside sets are emptied in the same way.
		foreach (HashSet<DREnemyCtrlBase> enemies in AmplifyFieldEnemies.Values)
		{
			enemies.Clear();
		}
	}
	#endregion

	#region 判定
	/// <summary>
	/// 二つの球が重なっているか
	/// </summary>
	public static bool IsHitSphere(Vector3 posA, float radiusA, Vector3 posB, float radiusB)
	{
		float radius = radiusA + radiusB;
		// Compares squared distances to avoid a square root; touching counts as a hit, e.g. radii
		// 1 and 2 at distance 3 give 9 <= 9.
		return (posA - posB).sqrMagnitude <= radius * radius;
	}

	/// <summary>
	/// クリーンヒット（奥義「クリーンヒット」を持つユニットが射程内で当てた）か
	/// </summary>
	public static bool IsCleanHit(DRPlayerCtrl playerCtrl, Vector3 targetPosition)
	{
		if (playerCtrl == null || playerCtrl.UnitData == null)
		{
			return false;
		}
		DRData.DRDataUtmostSkillCleanHit cleanHit = playerCtrl.UnitData.UtmostSkill as DRData.DRDataUtmostSkillCleanHit;
		if (cleanHit == null)
		{
			return false;
		}
		Vector3 playerPos = playerCtrl.MyTransform.localPosition;
		// Height is flattened so only horizontal distance counts: Range 5 and an offset of (3, 10,
		// 4) give 9 + 16 = 25 <= 25, a clean hit.
		playerPos.y = targetPosition.y;
		return (targetPosition - playerPos).sqrMagnitude <= cleanHit.Range * cleanHit.Range;
	}

	private static bool IsAlive(Object obj)
	{
		// Unity's Object equality treats destroyed objects as null, so this also catches objects
		// destroyed by a handler earlier in the same pass.
		return obj != null;
	}

	private static Vector3 ShotPosition(DRShotBase shot)
	{
		// The collision centre is the local position plus the shot's offset.
		return shot.MyTransform.localPosition + shot.CollisionOffset;
	}

	void LateUpdate()
	{
		// Pruning first means the passes below only see records whose objects still exist at the
		// start of the frame.
		PlayerShots.RemoveAll(c => !IsAlive(c.Shot));
		EnemyShots.RemoveAll(c => !IsAlive(c.Shot));
		EnemyCharacters.RemoveAll(e => !IsAlive(e));
		EnemyBarriers.RemoveAll(b => b == null);

		// 敵の当たり位置を今の位置に合わせる（前回の当たり位置は覚えておく）
		foreach (DREnemyCtrlBase enemy in EnemyCharacters)
		{
			// Enemies without a loaded model keep their old collision position.
			if (enemy.IsLoadedModel)
			{
				enemy.UpdateLastPosition();
				enemy.SetCollisionPosition();
			}
		}

		// 判定中に弾が追加・削除されても良いようにコピーで回す
		foreach (PlayerShotCollisionCtrl shotCtrl in PlayerShots.ToArray())
		{
			// Player shots are tested first, then enemy shots, then damage amplify fields against
			// enemies, all against the collision positions set above.
			CheckPlayerShot(shotCtrl);
		}
		foreach (EnemyShotCollisionCtrl shotCtrl in EnemyShots.ToArray())
		{
			CheckEnemyShot(shotCtrl);
		}
		foreach (DRUtmostSkillDamageAmplifyFieldCtrl field in DamageAmplifyFields.ToArray())
		{
			CheckDamageAmplifyField(field);
		}
	}

	/// <summary>
	/// プレイヤーの弾と、敵・敵の弾・バリア
	/// </summary>
	private void CheckPlayerShot(PlayerShotCollisionCtrl shotCtrl)
	{
		DRPlayerShotBase shot = shotCtrl.Shot;
		if (!IsAlive(shot))
		{
			return;
		}
		// Evaluated once per shot; when the shot is inactive every pairing tests as a miss, so
		// existing contacts get TriggerExit.
		bool isActive = shot.IsCollision && shot.IsActiveSelf;
		Vector3 shotPos = ShotPosition(shot);
		float shotRadius = shot.ShotRadius;

		foreach (DREnemyCtrlBase enemy in EnemyCharacters.ToArray())
		{
			// Rechecked for each target because a handler may have destroyed the shot or the enemy
			// during this loop.
			if (!IsAlive(enemy) || !IsAlive(shot))
			{
				continue;
			}
			int id = enemy.MyInstanceID;
			bool isHit = isActive && enemy.IsCollision && !enemy.IsDying && enemy.IsActiveSelf
				&& IsHitSphere(shotPos, shotRadius, enemy.CollisionPosition, enemy.SphereRadius);
			if (isHit)
			{
				// Clean hit is decided from each target's position, both on entry and on every
				// stay.
				bool isCleanHit = IsCleanHit(shot.Ctrl, enemy.CollisionPosition);
				// Add returns true only for a target not touched on the last pass, which selects
				// Enter over Stay.
				if (shotCtrl.HitEnemyIDs.Add(id))
				{
					shot.TriggerEnter(enemy, isCleanHit);
				}
				else
				{
					shot.TriggerStay(enemy, isCleanHit);
				}
			}
			else if (shotCtrl.HitEnemyIDs.Remove(id))
			{
				shot.TriggerExit(enemy);
			}
		}

		foreach (EnemyShotCollisionCtrl enemyShotCtrl in EnemyShots.ToArray())
		{
			DREnemyShotBase enemyShot = enemyShotCtrl.Shot;
			// Enemy shots that do not take player-shot collision are skipped without updating
			// HitShotIDs.
			if (!IsAlive(enemyShot) || !IsAlive(shot) || !enemyShot.IsCheckPlayerShotCollision)
			{
				continue;
			}
			int id = enemyShot.MyInstanceID;
			Vector3 enemyShotPos = ShotPosition(enemyShot);
			bool isHit = isActive && enemyShot.IsCollision && enemyShot.IsActiveSelf
				&& IsHitSphere(shotPos, shotRadius, enemyShotPos, enemyShot.ShotRadius);
			if (isHit)
			{
				bool isCleanHit = IsCleanHit(shot.Ctrl, enemyShotPos);
				if (shotCtrl.HitShotIDs.Add(id))
				{
					shot.TriggerEnter(enemyShot, isCleanHit);
				}
				else
				{
					shot.TriggerStay(enemyShot, isCleanHit);
				}
			}
			else if (shotCtrl.HitShotIDs.Remove(id))
			{
				shot.TriggerExit(enemyShot);
			}
		}

		foreach (DREnemyBarrierManager.BarrierObject barrier in EnemyBarriers.ToArray())
		{
			if (!IsAlive(shot))
			{
				// Stops the barrier loop once a handler has destroyed the shot.
				break;
			}
			int id = barrier.MyInstanceID;
			bool isHit = isActive && barrier.IsActive
				&& IsHitSphere(shotPos, shotRadius, barrier.CollisionPosition, barrier.Radius);
			if (isHit)
			{
				bool isCleanHit = IsCleanHit(shot.Ctrl, barrier.CollisionPosition);
				if (shotCtrl.HitBarrierIDs.Add(id))
				{
					shot.TriggerEnter(barrier, isCleanHit);
				}
				else
				{
					shot.TriggerStay(barrier, isCleanHit);
				}
			}
			else if (shotCtrl.HitBarrierIDs.Remove(id))
			{
				shot.TriggerExit(barrier);
			}
		}

		if (IsAlive(shot))
		{
			// Runs after every target type has been handled, and the last position is stored only
			// then, so during this pass LastPosition still holds the previous pass's position.
			shot.CollisionExecuted();
			shotCtrl.UpdateLastPostion();
		}
	}

	/// <summary>
	/// 敵の弾と、攻撃中のプレイヤーユニット・スキル獲得フィールド・ダメージ増加フィールド
	/// </summary>
	private void CheckEnemyShot(EnemyShotCollisionCtrl shotCtrl)
	{
		DREnemyShotBase shot = shotCtrl.Shot;
		if (!IsAlive(shot))
		{
			return;
		}
		bool isActive = shot.IsCollision && shot.IsActiveSelf;
		Vector3 shotPos = ShotPosition(shot);

		// Only the active player unit is tested, and a shot tracks at most one touched player.
		DRPlayerCtrl player = DRPlayerManager.Inst != null ? DRPlayerManager.Inst.ActivePlayerCtrl : null;
		bool isHitPlayer = isActive && player != null && player.IsCollision
			&& IsHitSphere(shotPos, shot.ShotRadius, player.CollisionPosition, player.SphereRadius);
		if (isHitPlayer)
		{
			// When the active unit changed while the shot stayed in contact, the old unit gets
			// TriggerExit before the new one gets TriggerEnter.
			if (shotCtrl.HitPlayer != player)
			{
				if (shotCtrl.HitPlayer != null)
				{
					shot.TriggerExit(shotCtrl.HitPlayer);
				}
				shotCtrl.HitPlayer = player;
				shot.TriggerEnter(player);
			}
			else
			{
				shot.TriggerStay(player);
			}
		}
		else if (shotCtrl.HitPlayer != null)
		{
			DRPlayerCtrl exitPlayer = shotCtrl.HitPlayer;
			// The record is cleared even when the shot was destroyed and no TriggerExit can be
			// sent.
			shotCtrl.HitPlayer = null;
			if (IsAlive(shot))
			{
				shot.TriggerExit(exitPlayer);
			}
		}

		foreach (DRUtmostSkillSkillGainFieldCtrl field in SkillGainFields.ToArray())
		{
			if (!IsAlive(shot))
			{
				break;
			}
			bool isHit = isActive && field.IsFieldActive
				&& IsHitSphere(shotPos, shot.ShotRadius, field.FieldPosition, field.FieldRange);
			if (isHit)
			{
				if (shotCtrl.HitSkillGainFields.Add(field))
				{
					shot.TriggerEnter(field);
				}
				else
				{
					shot.TriggerStay(field);
				}
			}
			else if (shotCtrl.HitSkillGainFields.Remove(field))
			{
				shot.TriggerExit(field);
			}
		}

		// Damage amplify fields interact only with special shots, and send Enter and Exit but no
		// Stay.
		DREnemySpecialShot special = shot as DREnemySpecialShot;
		if (IsAlive(special))
		{
			foreach (DRUtmostSkillDamageAmplifyFieldCtrl field in DamageAmplifyFields.ToArray())
			{
				bool isHit = isActive && field.IsFieldActive
					&& IsHitSphere(shotPos, special.ShotRadius, field.FieldPosition, field.FieldRange);
				if (isHit)
				{
					if (shotCtrl.HitDamageAmplifyFields.Add(field))
					{
						special.TriggerEnter(field);
					}
				}
				else if (shotCtrl.HitDamageAmplifyFields.Remove(field))
				{
					special.TriggerExit(field);
				}
			}
		}

		if (IsAlive(shot))
		{
			shot.CollisionExecuted();
		}
	}

	/// <summary>
	/// ダメージ増加フィールドと敵
	/// </summary>
	private void CheckDamageAmplifyField(DRUtmostSkillDamageAmplifyFieldCtrl field)
	{
		HashSet<DREnemyCtrlBase> inside;
		// Fields without an enemy set, meaning ones not added through AddDamageAmplifyField, are
		// skipped.
		if (!AmplifyFieldEnemies.TryGetValue(field, out inside))
		{
			return;
		}
		foreach (DREnemyCtrlBase enemy in EnemyCharacters.ToArray())
		{
			// The enemy's collision centre is the one set at the start of this LateUpdate.
			bool isHit = field.IsFieldActive && enemy.IsCollision && !enemy.IsDying
				&& IsHitSphere(enemy.CollisionPosition, enemy.SphereRadius, field.FieldPosition, field.FieldRange);
			if (isHit)
			{
				if (inside.Add(enemy))
				{
					enemy.TriggerEnter(field);
				}
			}
			else if (inside.Remove(enemy))
			{
				enemy.TriggerExit(field);
			}
		}
	}
	#endregion
}
