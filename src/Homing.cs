/*
 * Steers a player shot toward the nearest live enemy, enemy special shot or barrier, turning only
 * around the vertical axis with a turn rate that grows each step up to a cap. The constructor
 * picks a target from the player's transform and records its aim point. Each UpdateLocation call
 * picks again when the held target is gone, turns the shot, moves it forward with growing speed,
 * snaps onto the aim point if the step would pass it, and destroys the shot once it passes a fixed
 * forward point with no target. The aim point is the target's collision position plus a random
 * sideways offset, or a fixed point ahead when nothing is locked.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;
using DRData;

public class Homing {
	// 回転速度の上限(度/秒)
	private const float RotationSpeedMax = 1800f;

	/// <summary>
	/// Fallback aim point when no target is locked, 18 units ahead on z; it is also the z past
	/// which an untargeted shot is destroyed.
	/// </summary>
	static readonly Vector3 NoLockTargetPosition = new Vector3(0f, 0f, 18.0f);

	DREnemyCtrlBase TargetEnemy;
	DREnemySpecialShot TargetSpecialShot;
	DREnemyBarrierManager.BarrierObject TargetBarrier;
	Transform TargetTransform;

	DRRecycleEffect _effectShot;
	
	/// <summary>
	/// Base turn rate in degrees per second, multiplied by HomingCoefficient on every rotation step
	/// and capped at RotationSpeedMax.
	/// </summary>
	float RotationSpeed = 100f;
	float MovementSpeed;
	Vector3 ImpactOffset = Vector3.zero;
	/// <summary>
	/// Random extra rate of 0 to 199 degrees per second, fixed for each shot.
	/// </summary>
	float RandomRotationSpeed;
	/// <summary>
	/// Speed multiplier starting at 1 and rising by 5 per second, e.g. 2 after 0.2 seconds.
	/// </summary>
	float AccelSpeed = 1f;
	private const float AccelerationSpeed = 5f;
	/// <summary>
	/// Aim point from the end of the previous update, used when TargetTransform is null.
	/// </summary>
	Vector3 PrevTargetLocalPosition;
	float HomingCoefficient;

	float DeltaTime;
	
	DRPlayerShotBase PlayerShot;

	public Homing(DRData.DRDataShot dataShot, DRPlayerShotBase playerShot, Transform playerTransform) {
		PlayerShot = playerShot;
		HomingCoefficient = DRConstant.DefaultHomingCoefficient;
		MovementSpeed = dataShot.Speed;
		SetTargetTransform(playerTransform);
		RandomRotationSpeed = Random.Range(0, 200);
		UpdatePrevTargetLocalPosition();
	}

	Vector3 TargetCollisionPosition {
		get {
			Vector3 pos = Vector3.zero;
			// Only the kind whose transform equals TargetTransform supplies the point, so leftover
			// references to the other kinds are ignored.
			if (TargetBarrier != null && TargetBarrier.TargetObject != null && TargetTransform == TargetBarrier.TargetObject.transform) { 
				pos = TargetBarrier.CollisionPosition + ImpactOffset;
			}
			else if(TargetSpecialShot != null && TargetTransform == TargetSpecialShot.transform) {
				pos = TargetSpecialShot.MyTransform.localPosition + TargetSpecialShot.CollisionOffset + ImpactOffset;
			}
			else if(TargetEnemy != null && TargetTransform == TargetEnemy.transform) {
				
				pos = TargetEnemy.CollisionPosition + ImpactOffset;
			}
			else {
				pos = NoLockTargetPosition;
			}
			return pos;
		}
	}

	/// <summary>
	/// Squared distance; comparing two squared values gives the same order as comparing distances,
	/// without a square root.
	/// </summary>
	float CalcDistanceNotSqrt(Vector3 target, Vector3 now) {

		float x = target.x - now.x;
		float y = target.y - now.y;
		float z = target.z - now.z;

		return (x*x) + (y*y) + (z*z);
	}

	void CalclateDirection() {

		var targetPosition = PrevTargetLocalPosition;

		if (TargetTransform != null) {
			targetPosition = TargetCollisionPosition;
		}

		if (PlayerShot.MyTransform == null) {
			return;
		}

		UpdateRotation(targetPosition);
	}

	float CalcRotationSpeed() {
		return RandomRotationSpeed + RotationSpeed;
	}

	void SetTargetTransform(Transform myTransform) {
		TargetEnemy = DRBattleUtility.Inst.NowNearestEnemy(myTransform);
		TargetSpecialShot = DRBattleUtility.Inst.NowNearestEnemySpecialShot(myTransform);
		TargetBarrier = DREnemyBarrierManager.Inst.NowNearestBarrier(myTransform);
		
		Vector3 nowPosition = myTransform.localPosition;
		// Missing candidates get float.MaxValue so they never win; ties keep the earlier index, so
		// at equal distance an enemy wins over a special shot, and a special shot over a barrier.
		float[] lengthArr = {
			   TargetEnemy != null ? Vector3.SqrMagnitude(TargetEnemy.MyTransform.localPosition - nowPosition) : float.MaxValue
			 , TargetSpecialShot != null ? Vector3.SqrMagnitude(TargetSpecialShot.MyTransform.localPosition - nowPosition) : float.MaxValue
			 , TargetBarrier != null ? Vector3.SqrMagnitude(TargetBarrier.LocalPosition - nowPosition) : float.MaxValue
		};
		int resultIndex = 0;
		float minDistanceSqrt = float.MaxValue;
		for(int i=0; i < lengthArr.Length; i++ ) {
			if (lengthArr[i] < minDistanceSqrt) {
				resultIndex = i;
				minDistanceSqrt = lengthArr[i];
			}
		}
		
		// Only the nearest candidate is checked for being alive; if it is dead or inactive nothing
		// is locked even when a farther one is alive, and TargetTransform keeps its previous
		// value.
		bool isLocked = false;
		switch(resultIndex) {
		case 0:
			if(TargetEnemy != null && TargetEnemy.InstanceData.Hp > 0) { isLocked = true; }
			break;
		case 1:
			if(TargetSpecialShot != null && !TargetSpecialShot.IsDying && TargetSpecialShot.IsCollision) { isLocked = true; }
			break;
		case 2:
			if (TargetBarrier != null && TargetBarrier.IsActive) { isLocked = true; }
			break;
		}
		if(isLocked) {
			float radius = 0f;
			switch(resultIndex) {
				case 0:
					TargetTransform = TargetEnemy.MyTransform;
					TargetSpecialShot = null; TargetBarrier = null;
					radius = TargetEnemy.SphereRadius;
					break;
				case 1:
					TargetTransform = TargetSpecialShot.MyTransform;
					TargetEnemy = null; TargetBarrier = null;
					radius = TargetSpecialShot.ShotRadius;
					break;
				case 2:
					TargetTransform = TargetBarrier.TargetObject.transform;
					TargetEnemy = null; TargetSpecialShot = null;
					radius = TargetBarrier.Radius;
					break;
			}
			// Sideways impact offset within the target's radius, e.g. radius 2 gives an x offset
			// between -2 and 2.
			float offsetX = Random.Range(-radius, radius);
			ImpactOffset = new Vector3(offsetX, 0, 0);
		}
		PlayerShot.MyTransform.Rotate(new Vector3(PlayerShot.MyTransform.localRotation.x, 0 ,PlayerShot.MyTransform.localRotation.z));
	}

	/// <summary>
	/// Keeps the current target while any held reference is still alive; only when all are gone
	/// does it search again from the shot's own transform.
	/// </summary>
	void UpdateHomingTargetTransform() {
		if(TargetEnemy != null && TargetEnemy.InstanceData.Hp > 0) {
			return;
		}
		if(TargetSpecialShot != null && !TargetSpecialShot.IsDying && TargetSpecialShot.IsCollision) {
			return;
		}
		if (TargetBarrier != null && TargetBarrier.IsActive) {
			return;
		}
		SetTargetTransform(PlayerShot.MyTransform);
	}

	public void UpdateLocation(float deltaTime) {

		DeltaTime = deltaTime;
		UpdateHomingTargetTransform();
		if (TargetEnemy != null && TargetEnemy.InstanceData.Hp > 0) 
		 {
			CalclateDirection();
		} else if(TargetSpecialShot != null && !TargetSpecialShot.IsDying && TargetSpecialShot.IsCollision) 
		 {
			CalclateDirection();
		} else if(TargetBarrier != null && TargetBarrier.IsActive) {
			CalclateDirection();
		} else if(PrevTargetLocalPosition.z > PlayerShot.MyTransform.localPosition.z) {
			CalclateDirection();
		}


		// ターゲットが見つかってないものの、移動するはずの距離が目標座標を超えていないか
		Vector3 MovementVector = PlayerShot.MyTransform.forward * MovementSpeed * DeltaTime * AccelSpeed;
		float distancePossibleToMove = CalcDistanceNotSqrt(MovementVector + PlayerShot.MyTransform.localPosition, PlayerShot.MyTransform.localPosition);
		float distanceToTarget = CalcDistanceNotSqrt( TargetCollisionPosition, PlayerShot.MyTransform.localPosition);

		// Both sides are squared, so this compares the step length with the remaining distance; if
		// the step would reach or pass the aim point, the shot lands exactly on it.
		if(distancePossibleToMove < distanceToTarget)
		{
			PlayerShot.MyTransform.localPosition += MovementVector;
		}
		else
		{
			PlayerShot.MyTransform.localPosition = TargetCollisionPosition;
		}

		AccelSpeed += AccelerationSpeed * DeltaTime;
		UpdatePrevTargetLocalPosition();

		// ターゲットが見つからず且つ画面上まで上がったら弾を消滅しゃす
		if (TargetTransform == null) {
			if(NoLockTargetPosition.z <= PlayerShot.MyTransform.localPosition.z) {
				GameObject.Destroy(PlayerShot.gameObject);
			}
		}
		
	}

	void UpdatePrevTargetLocalPosition() {
		PrevTargetLocalPosition = TargetCollisionPosition;
	}

	void UpdateRotation(Vector3 TargetPosition) {
		Vector3 TargetDestDir = TargetPosition - PlayerShot.MyTransform.localPosition;

		TargetDestDir.y = 0;
		TargetDestDir.Normalize();

		Vector3 CurrentForward = PlayerShot.MyTransform.forward;
		CurrentForward.y = 0;
		CurrentForward.Normalize();

		float clockwiseAngle = DRUtility.ClockwiseAngleBetweenVectors(CurrentForward,TargetDestDir, Vector3.up);

		// Clockwise angles up to 180 turn one way and larger ones turn the other, so the shot
		// always takes the shorter side.
		float directionValue = clockwiseAngle <= 180f ? 1f : -1f;

		float angle = Vector3.Angle(CurrentForward, TargetDestDir);

		// Grows geometrically on each call, e.g. a coefficient of 1.1 takes 100 to 110 and then
		// 121, until it reaches 1800.
		RotationSpeed *= HomingCoefficient;
		if (RotationSpeed > RotationSpeedMax) {
			RotationSpeed = RotationSpeedMax;
		}

		// If this step's turn would overshoot, the shot turns exactly the remaining angle, so it
		// lines up without swinging past the target.
		if (CalcRotationSpeed() * DeltaTime > angle) {
			PlayerShot.MyTransform.localRotation *= Quaternion.AngleAxis(angle * directionValue, Vector3.up);
		} else {
			PlayerShot.MyTransform.localRotation *= Quaternion.AngleAxis(directionValue * CalcRotationSpeed() * DeltaTime, Vector3.up);

		}
	}

}
