/*
 * Runs one lock-on laser volley in two phases: target shots are registered first, then each one
 * reports its end through OnDestroyTargetShot, passing the target it locked, if any. Once
 * OnAttachedAllTargetShots has been called and no target shot is pending, Update counts
 * _remainSeconds down on the owner's time group. When the countdown runs out, Fire turns every
 * collected target into a damage shot, orders the shots by target position and fans them out by
 * angle. The player and enemy paths build shots the same way but differ in shot type, collision
 * registration, sound source, start position and the player-only lock-count bonus. The object
 * destroys itself after firing, and OnDestroy removes any target shots and targets it still holds.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRLockLaserTargetSetCtrl : MonoBehaviour {
    /// <summary>
    /// Spread bounds in degrees. Only their difference sets the step between shots on one side,
    /// while FireAngleMax is the first angle on each side.
    /// </summary>
    const float FireAngleMin = 100.0f;
    const float FireAngleMax = 150.0f;
    const float LaserFlyDuration = 1.0f;
    /// <summary>
    /// Tolerance in local units for treating two targets as sharing an x column or sitting at the
    /// same height when ordering shots.
    /// </summary>
    const float PositionError = 0.1f;

    [SerializeField]
    bool _isAttachedAllTargetShots; // レーザー元が遅れてくると、この時点で発射されないレーザーが存在するかもしれない
    [SerializeField]
    float _remainSeconds;
    [SerializeField]
    DRData.DRDataGun _gunData;
    [SerializeField]
    bool _isNormalShot;
    [SerializeField]
    DRCharacterCtrlBase _character;
    [SerializeField]
    DRTime.Group _timeGroup;

    [SerializeField]
    List<DRPlayerLockLaserTargetShot> _lockLaserTargetShots = new List<DRPlayerLockLaserTargetShot>();
    [SerializeField]
    List<DRLockLaserTarget> _lockLaserTargets = new List<DRLockLaserTarget>();

    public bool ReadyForBurstDamageShot {
        get {
            return _isAttachedAllTargetShots && _lockLaserTargetShots.Count == 0 && _remainSeconds <= 0.0f;
        }
    }

    /// <summary>
    /// Must run before Update so the countdown and time group are set. The group is PlayerUnit only
    /// for a DRPlayerCtrl owner and EnemyUnit otherwise. Resetting the attached flag makes a new
    /// volley wait for OnAttachedAllTargetShots again.
    /// </summary>
    public void Init(DRCharacterCtrlBase character, float remainSeconds, DRData.DRDataGun gunData, bool isNormalShot) {
        _character = character;
        _timeGroup = _character is DRPlayerCtrl ? DRTime.Group.PlayerUnit : DRTime.Group.EnemyUnit;
        _remainSeconds = remainSeconds;
        _gunData = gunData;
        _isNormalShot = isNormalShot;
        _isAttachedAllTargetShots = false;
    }

    public void OnAttachTargetShot(DRPlayerLockLaserTargetShot targetShot) {
        _lockLaserTargetShots.Add(targetShot);
    }

    /// <summary>
    /// Until this is called, Update never counts down, even if every target shot registered so far
    /// has ended.
    /// </summary>
    public void OnAttachedAllTargetShots() {
        _isAttachedAllTargetShots = true;
    }

    public void OnDestroyTargetShot(DRPlayerLockLaserTargetShot targetShot, DRLockLaserTarget target = null) {
        // Removes every reference to this shot, so a duplicate registration cannot leave the set
        // waiting forever. A null target means the shot locked nothing and adds no damage shot.
        _lockLaserTargetShots.RemoveAll(t => t == targetShot);
        if (target != null) {
            _lockLaserTargets.Add(target);
        }
    }

	public void Update() {
        if (!_isAttachedAllTargetShots || _lockLaserTargetShots.Count > 0) {
            return;
        }
        // Time is taken from the owner's DRTime group rather than Unity's frame delta.
        _remainSeconds -= DRTime.deltaTime[(int)_timeGroup];

        // Fire destroys this object, which ends further updates.
        if (_remainSeconds <= 0.0f) {
            Fire();
        }
	}

    public void OnDestroy() {
        // Leftovers are destroyed here. Targets already handed to damage shots were cleared in
        // Fire, so they survive.
        foreach (var targetShot in _lockLaserTargetShots) {
            Destroy(targetShot.gameObject);
        }
        foreach (var target in _lockLaserTargets) {
            // Destroys the target component, not its GameObject.
            Destroy(target);
        }
        if (gameObject != null) {
            Destroy(gameObject);
        }
    }

    void Fire() {
        // With no targets nothing fires, but the object is still destroyed.
        if (_lockLaserTargets.Count > 0) {
            if (_character is DRPlayerCtrl) {
                Fire(_character as DRPlayerCtrl);
            }
            else if (_character is DREnemyCtrlBase) {
                Fire(_character as DREnemyCtrlBase);
            }
            // Clearing keeps OnDestroy from destroying targets that the new damage shots now
            // reference.
            _lockLaserTargets.Clear();
        }
        Destroy(gameObject);
    }

    void Fire(DRPlayerCtrl player) {
        // Runs before any shot is built, so each target knows how many lasers lock it.
        SetDamageBonusLockCount();

        var damageShots = new List<DRPlayerLockLaserDamageShot>();
        var parentTrans = DRBattleUtility.Inst.RefShotParentTrans;
        var layer = DRBattleUtility.Inst.RefShotParentTrans.gameObject.layer;
        for (int i = 0; i < _lockLaserTargets.Count; ++i) {
            var target = _lockLaserTargets[i];
            if (target == null) {
                continue;
            }
            var shotObject = new GameObject("Shot");
            shotObject.transform.parent = parentTrans;
            shotObject.layer = layer;
            var damageShot = shotObject.AddComponent<DRPlayerLockLaserDamageShot>();
            damageShot.Init(player, _gunData);
            damageShot.IsNormalShot = _isNormalShot;
            damageShot.LockLaserTarget = target;
            // Direction alternates by index in the target list, counting skipped null entries,
            // before any sorting.
            damageShot.ShotDirection = (i % 2 == 0) ? DRShotCtrl.LaserDirection.Right : DRShotCtrl.LaserDirection.Left;
            DRCollisionManager.Inst.AddPlayerShot(damageShot, _gunData.Shot.Type);

            if (damageShots.Count == 0) {
                damageShots.Add(damageShot);
                continue;
            }
            // Insertion sort: the new shot goes before the first shot whose target lies clearly to
            // the right (x larger by more than PositionError), or sits in the same column but
            // lower by more than PositionError. The result runs left to right, and from top to
            // bottom within a column. For example, targets at (0,1) and then (0,2) share a column,
            // and the second is higher, so it is inserted at index 0.
            int index = 0;
            var position = target.transform.localPosition;
            for (index = 0; index < damageShots.Count; ++index) {
                var nextPosition = damageShots[index].LockLaserTarget.transform.localPosition;
                if (position.x < nextPosition.x - PositionError) {
                    break;
                } else if (position.x < nextPosition.x + PositionError && position.y > nextPosition.y + PositionError) {
                    break;
                }
            }
            damageShots.Insert(index, damageShot);
        }
        
        SysGame.Sound.PlaySE("SE_Btl_LockonLaser_Fire", player.RefPlayerObj);

        // The first half, rounded down, gets negative angles and the rest get positive ones, so
        // the larger side is the left. With 5 shots: right 2, left 3, step (150-100)/2 = 25,
        // giving angles -150, -175, 150, 175 and 200.
        var rightShotNum = damageShots.Count / 2;
        var leftShotNum = damageShots.Count - rightShotNum;
        // 角度の変分
        var angleStep = 0.0f;
        // With one shot on the left side, the step stays 0 so there is no division by zero.
        if (leftShotNum > 1) {
            angleStep = (FireAngleMax - FireAngleMin) / (leftShotNum - 1);
        }
        for (int i = 0; i < damageShots.Count; ++i) {
            var damageShot = damageShots[i];
            var tf = damageShot.transform;
            // 角度をつける
            float angle = 0.0f;
            if (i < rightShotNum) {
                angle = -FireAngleMax + (i * -angleStep);
            } else {
                angle = FireAngleMax + ((i - rightShotNum) * angleStep);
            }
            // Rotates from the current orientation; the y component carries the spread angle.
            tf.Rotate(new Vector3(tf.localRotation.x, angle, tf.localRotation.z));
            // プレイヤーの初期位置から発射
            var defaultPosition = player.PlayerObjTrans.localPosition;
            // Starts the shot half a unit above the player's position.
            defaultPosition.y += 0.5f;
            tf.localPosition = defaultPosition;
        }
    }

    /// <summary>
    /// Same build, sort and fan as the player path, but without the lock-count bonus or
    /// IsNormalShot.
    /// </summary>
    void Fire(DREnemyCtrlBase enemy) {
        var damageShots = new List<DREnemyLockLaserDamageShot>();
        var parentTrans = DRBattleUtility.Inst.RefShotParentTrans;
        var layer = DRBattleUtility.Inst.RefShotParentTrans.gameObject.layer;
        for (int i = 0; i < _lockLaserTargets.Count; ++i) {
            var target = _lockLaserTargets[i];
            if (target == null) {
                continue;
            }
            var shotObject = new GameObject("Shot");
            shotObject.transform.parent = parentTrans;
            shotObject.layer = layer;
            var damageShot = shotObject.AddComponent<DREnemyLockLaserDamageShot>();
            damageShot.Init(enemy, _gunData);
            damageShot.LockLaserTarget = target;
            // Enemy shots start at the enemy's position with no height offset, and this is set
            // before sorting.
            damageShot.transform.localPosition = enemy.transform.localPosition;
            damageShot.ShotDirection = (i % 2 == 0) ? DRShotCtrl.LaserDirection.Right : DRShotCtrl.LaserDirection.Left;
            DRCollisionManager.Inst.AddEnemyShot(damageShot, _gunData.Shot.Type);

            if (damageShots.Count == 0) {
                damageShots.Add(damageShot);
                continue;
            }
            int index = 0;
            var position = target.transform.localPosition;
            for (index = 0; index < damageShots.Count; ++index) {
                var nextPosition = damageShots[index].LockLaserTarget.transform.localPosition;
                if (position.x < nextPosition.x - PositionError) {
                    break;
                } else if (position.x < nextPosition.x + PositionError && position.y > nextPosition.y + PositionError) {
                    break;
                }
            }
            damageShots.Insert(index, damageShot);
        }

        SysGame.Sound.PlaySE("SE_Btl_LockonLaser_Fire", enemy.RefModelObject);

        var rightShotNum = damageShots.Count / 2;
        var leftShotNum = damageShots.Count - rightShotNum;
        // 角度の変分
        var angleStep = 0.0f;
        if (leftShotNum > 1) {
            angleStep = (FireAngleMax - FireAngleMin) / (leftShotNum - 1);
        }
        for (int i = 0; i < damageShots.Count; ++i) {
            var damageShot = damageShots[i];
            var tf = damageShot.transform;
            // 角度をつける
            float angle = 0.0f;
            if (i < rightShotNum) {
                angle = -FireAngleMax + (i * -angleStep);
            }
            else {
                angle = FireAngleMax + ((i - rightShotNum) * angleStep);
            }
            tf.Rotate(new Vector3(tf.localRotation.x, angle, tf.localRotation.z));
        }
    }

    /// <summary>
    /// 何本これから発射されるか
    /// </summary>
    void SetDamageBonusLockCount() {
        // Counts entries per target GameObject, then writes each count back to every entry on that
        // object. For example, entries A, A, B give A a count of 2 and B a count of 1. Null
        // entries are skipped in both passes.
        var memo = new Dictionary<GameObject, int>(_lockLaserTargets.Count);
        for (int i = 0; i < _lockLaserTargets.Count; ++i) {
            if (_lockLaserTargets[i] == null) {
                continue;
            }
            var target = _lockLaserTargets[i].gameObject;
            int lockedCount;
            if (memo.TryGetValue(target, out lockedCount)) {
                memo[target] = lockedCount + 1;
            }
            else {
                memo.Add(target, 1);
            }
        }
        for (int i = 0; i < _lockLaserTargets.Count; ++i) {
            if (_lockLaserTargets[i] == null) {
                continue;
            }
            var target = _lockLaserTargets[i];
            target.DamageBonusLockCount = memo[target.gameObject];
        }
    }

    /// <summary>
    /// Shows remaining seconds, collected targets and pending target shots.
    /// </summary>
    public override string ToString() {
        return string.Format("[{0}s ({1}/{2}) ]", _remainSeconds, _lockLaserTargets.Count, _lockLaserTargetShots.Count);
    }
}
