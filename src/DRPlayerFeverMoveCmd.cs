/*
 * Drives the player's fever run. Touch, mouse-button and drag events steer the lead unit on screen
 * and set a facing target, the following units walk a trail of recorded positions behind it, and
 * enemies touching its trigger take damage. Input handlers are attached in OnEnable and removed in
 * OnDisable; they only store targets or shift the lead directly. Update does the per-frame chase,
 * trail following, hit cooldown and turning. A hit starts a cooldown that clears after a
 * randomized time or after 0.5 units of drag travel, and any trigger contact requests a camera
 * shake on the next Update.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

//------------------------------------------------------------------------------
//  内容  :   	フィーバー(移動) コマンド
//------------------------------------------------------------------------------
public class DRPlayerFeverMoveCmd : DRPlayerCmdBase
{
	#region  定義
	/// <summary>移動履歴の保存数</summary>
	const int MEMCOUNT_MAX = 500;
	/// <summary>移動と回転のメモリの管理用定義(座標と回転)</summary>
	private struct PositionRotation
	{
		public Vector3 Position;
		public Quaternion Rotation;
		public PositionRotation(Vector3 position, Quaternion rotation)
		{
			Position = position;
			Rotation = rotation;
		}
	}
	#endregion

	/// <summary>
	/// Spacing between successive units along the trail, in local units.
	/// </summary>
	const float Dist = 1.5f;

	/// <summary>
	/// Set by TriggerStay and consumed by the next Update to start a camera shake.
	/// </summary>
	private bool IsTriggered = false;

	/// <summary>貫通系当たり判定が連続して捕捉して「MEMCOUNT_MAX」ものダメージ受けないように管理するフラグ</summary>
	private bool IsAttackHitInterval = false;

	/// <summary>貫通系(数秒以内)当たり判定が連続して捕捉して「MEMCOUNT_MAX」ものダメージ受けないように管理する時間</summary>
	private float AttackHitIntervalTimer = 0.0f;

	/// <summary>貫通系(数メートル以内)当たり判定が連続して捕捉して「MEMCOUNT_MAX」ものダメージ受けないように管理する時間</summary>
	private float AttackHitIntervalDistance = 0.0f;

	/// <summary>RefPlayerObjの飛んでる間の終点</summary>
	Vector2 DragPos = new Vector2(0.0f, 0.0f);

	/// <summary>コライダーの元のスケール</summary>
	private Vector3 colliderScaleOrig = Vector3.zero;

	/// <summary>移動履歴(座標)の保存</summary>
	private List<PositionRotation> HistoryPosRot = new List<PositionRotation>();

	/// <summary>
	/// Set by any tap, press or charge. Update chases DragPos only while this is true, and
	/// OnStartCmd clears it.
	/// </summary>
	private bool IsDrag = false;

	/// <summary>
	/// Stays zero until the first turn request; Update skips turning while it is zero.
	/// </summary>
	private Vector3 targetFaceDirection = Vector3.zero;
	private Quaternion targetFaceDirectionRotation;
	/// <summary>
	/// A drag retargets the facing only after the unit has moved at least this far from the last
	/// retarget point.
	/// </summary>
	private float minDistanceForRotation = 0.5f;
	/// <summary>
	/// Update keeps turning only while the angle gap is larger than this many degrees.
	/// </summary>
	private float minAngleForRotation = 20f;
	/// <summary>
	/// Fixed turning rate in degrees per second, applied while the gap exceeds minAngleForRotation.
	/// </summary>
	private float rotationSpeed = 480;

	/// <summary>最後に回転した際のポジション</summary>
	private Vector3 lastRotationPosition = Vector3.zero;

	public Animation PlayerAnim { get; protected set; }

	//--------------------------------------------------
	// 制御関連処理
	//--------------------------------------------------
	#region オーバーライド処理

	private void OnEnable()
	{
		Gesture.onDraggingE += OnDragging;
		Gesture.onTouchDownE += OnInputUpDown;
		Gesture.onTouchUpE += OnInputUpDown;
		Gesture.onMouse1DownE += OnInputUpDown;
		Gesture.onMouse1UpE += OnInputUpDown;
		Gesture.onChargingE += OnCharging;

		// Restarts at zero, so the first cooldown ends on the first Update that checks it. Only
		// then is a random 0.5 to 1.5 second interval drawn.
		AttackHitIntervalTimer = 0.0f;
	}

	protected override void OnDisable()
	{
		Gesture.onDraggingE -= OnDragging;
		Gesture.onTouchDownE -= OnInputUpDown;
		Gesture.onTouchUpE -= OnInputUpDown;
		Gesture.onMouse1DownE -= OnInputUpDown;
		Gesture.onMouse1UpE -= OnInputUpDown;
		Gesture.onChargingE -= OnCharging;

		// Collision is switched on in OnStartCmd and switched off whenever the command is
		// disabled.
		PlayerCtrl.IsCollision = false;
	}

	private void OnDragging(DragInfo di)
	{
		if (DRTime.Paused) 
		{ 
			return; 
		}

		// The move animation starts on any drag, even when this unit is not allowed to steer.
		if (PlayerCtrl.AnimCtrl.RefLowPriorityCurrentType != DRConstant.AnimType.NextWaveMove)
		{
			PlayerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.NextWaveMove, false);
		}

		if (PlayerCtrl.IsFeverMoveHeadUnit == false || PlayerCtrl.IsFeverAttack == false) 
		{ 
			return; 
		}

		DragPos = di.pos;

		// The drag moves the unit by the pointer delta in screen space: project to the screen, add
		// the delta, and project back. The projected z keeps the camera depth, so the unit stays
		// at the same distance from the camera.
		Vector3 playerOldLocalpos = PlayerTrans.localPosition;
		Vector3 nowScreenPos = DRPhaseManager.Inst.Ref3DCamera.WorldToScreenPoint(PlayerTrans.position);
		nowScreenPos.x += di.delta.x;
		nowScreenPos.y += di.delta.y;
		PlayerTrans.position = DRPhaseManager.Inst.Ref3DCamera.ScreenToWorldPoint(nowScreenPos);

		// 3Dワールド上で移動したPlayerの位置を移動範囲内に収める
		var localPos = DRPlayerManager.Inst.FeverMoveTrackPlayer[0].PlayerObjTrans.localPosition;
		localPos.x = Mathf.Clamp(localPos.x, -5.0f, 5.0f);
		localPos.y = 0.0f;
		localPos.z = Mathf.Clamp(localPos.z, -7.0f, 10.0f);
		PlayerTrans.localPosition = localPos;

		var currentPosition = PlayerTrans.localPosition;
		// The facing is retargeted to the drag direction only after 0.5 units of travel, so small
		// jitter does not swing the unit around.
		var movedDistance = Vector3.Distance(lastRotationPosition, currentPosition);
		if (movedDistance >= minDistanceForRotation)
		{
			lastRotationPosition = currentPosition;
			SetRotationToDirection(di.delta);
		}

		// The accumulated travel feeds MoveDistanceCalculate, which ends a hit cooldown after 0.5
		// units.
		AttackHitIntervalDistance += Vector3.Distance(playerOldLocalpos, PlayerTrans.localPosition);
	}

	/// <summary>
	/// ドラッグ移動中の処理
	/// </summary>
	private void OnCharging(ChargedInfo cInfo)
	{
		if (DRTime.Paused)
		{
			return;
		}

		// Only the first charge event records a position; later ones leave DragPos to the tap and
		// drag handlers.
		if (!IsDrag)
		{
			IsDrag = true;
			DragPos = cInfo.pos;
		}	
	}

	/// <summary>
	/// タップした（入力が行われた）時の処理
	/// </summary>
	/// <param name="pos">タップ座標</param>
	private void OnInputUpDown(Vector2 pos)
	{
		if (DRTime.Paused)
		{
			return;
		}

		// Set before the steering check, so any tap or press arms the chase. Update itself checks
		// the same steering flags.
		IsDrag = true;

		if (PlayerCtrl.IsFeverMoveHeadUnit == false || PlayerCtrl.IsFeverAttack == false)
		{
			return;
		}

		DragPos = pos;

		// プレイヤーGameObjectの座標から見たタップ入力座標の角度を算出
		Vector3 nowScreenPos = DRPhaseManager.Inst.Ref3DCamera.WorldToScreenPoint(PlayerTrans.position);
		// Turns the unit toward the tapped point as seen from its own screen position.
		SetRotationToScreenPosition(nowScreenPos, DragPos);
	}
	//------------------------------------------------------------------------------
	//	開始処理
	//------------------------------------------------------------------------------
	/// <summary>
	/// コマンド実行前の処理を行う
	/// </summary>
	public override void OnStartCmd(DRCharacterCtrlBase ctrl)
	{
		// While paused, the start is skipped entirely, including the base setup and the trail
		// reset.
		if (DRTime.Paused)
		{
			return;
		}
		//CharacterCommandBaseの統合処理を。
		//Set Reference to base class
		base.OnStartCmd(ctrl);

		IsDrag = false;

		PlayerCtrl.IsCollision = true;
		if (PlayerAnim == null)
		{
			PlayerAnim = PlayerCtrl.RefPlayerObj.GetComponentInChildren<Animation>();
		}
		// 移動履歴(座標と回転)の保存
		PositionRotation positionRotation = new PositionRotation();
		positionRotation.Position = PlayerTrans.localPosition;
		positionRotation.Rotation = PlayerTrans.localRotation;

		HistoryPosRot.Clear();
		// The trail is prefilled with 500 copies of the start pose, so the following logic has a
		// full buffer before any real movement is recorded.
		for (int i = 0; i < MEMCOUNT_MAX; i++)
		{
			HistoryPosRot.Add(positionRotation);
		}
	}
	//------------------------------------------------------------------------------
	//	コマンド利用中の処理を行う
	//------------------------------------------------------------------------------
	protected override void Update()
	{
		if (DRTime.Paused)
		{
			return;
		}
		base.Update();

		// Chasing and trail following run only for the steering head unit during a fever attack.
		// Cooldown handling and turning run on every unpaused frame.
		if (IsDrag && PlayerCtrl.IsFeverMoveHeadUnit && PlayerCtrl.IsFeverAttack)
		{
			//　タップ位置への移動処理
			MovingTapPosition();
			//	後続ユニット類の追従(離れ過ぎた場合のみ処理)
			TakeAlongOtherUnit();
		}

		// 貫通系当たり判定が連続して捕捉して「MEMCOUNT_MAX」ものダメージ受けないように制御
		AttackHitIntervalCalculate();

		// 貫通系当たり判定が連続して捕捉して「MEMCOUNT_MAX」ものダメージ受けないように制御
		MoveDistanceCalculate();

		if (IsTriggered)
		{
			IsTriggered = false;
			ShakeCamera();
		}

		if (targetFaceDirection != Vector3.zero)
		{
			// Playerが向いている角度に初期角度分を補正して正面を向いているように算出
			var fromDirection = DRConstant.InitialPlayerRotationInv * PlayerTrans.forward;
			fromDirection.y = 0f;
			fromDirection.Normalize();

			// 目標方向との角度を算出
			float targetAngle = DRUtility.ClockwiseAngleBetweenVectors(fromDirection, targetFaceDirection, Vector3.up);

			// The gap must exceed 20 degrees. Each frame turns by a fixed 480 degrees per second,
			// for example 8 degrees at 1/60 s, toward the side chosen by whether the clockwise
			// angle is at most 180.
			if (targetAngle > minAngleForRotation)
			{
				var relativeSide = targetAngle <= 180 ? 1f : -1f;
				if (10 < targetAngle)
				{
					// 算出した角度分の度合いに回転させる
					var newRot = PlayerTrans.localRotation;
					newRot *= Quaternion.AngleAxis(relativeSide * rotationSpeed * Time.deltaTime, DRConstant.PlayerAxisUp);
					PlayerTrans.localRotation = newRot;
				}
			}
		}
	}
	#endregion

	//--------------------------------------------------
	// 制御関連処理
	//--------------------------------------------------
	// 制御関連の末端処理
	//------------------------------------------------------------------------------
	//  トリガー内に入ったEnemy処理
	//------------------------------------------------------------------------------
	public void TriggerEnter(DREnemyCtrlBase enemy)
	{
		if (DRTime.Paused)
		{
			return;
		}

		// Entering does nothing beyond these checks; damage is dealt in TriggerStay.
		if (IsAttackHitInterval) { return; }
	}
	//------------------------------------------------------------------------------
	//  トリガー内にいるEnemy処理
	//------------------------------------------------------------------------------
	public void TriggerStay(DREnemyCtrlBase enemy)
	{
		if (DRTime.Paused) 
		{ 
			return; 
		}
		// A shake is requested on every contact, even during the cooldown.
		IsTriggered = true;

		if (IsAttackHitInterval) { return; }
		// The cooldown is set before damage, so further contacts are ignored until the timer or
		// 0.5 units of travel clears it. The travel count restarts from zero.
		IsAttackHitInterval = true;
		AttackHitIntervalDistance = 0.0f;

		// ダメージ処理
		bool isHit = false;
		if (DamageEnemy(enemy))
		{
			isHit = true;//DamageEnemy内のイベント実行で対象が除外され、命中判定が不明になる講習があるので
		}
		if (isHit)
		{	// 命中時の演出処理
			Transform parentObj = DRBattleUtility.Inst.RefFeverEffectParentObj.transform;
			// The hit effect is spawned only when this option allows it; the voice, sound effect
			// and shot animation play on every hit.
			if (DRBattleUtility.Inst.IsCreateEffectFromReductionOption)
			{
				// Fever攻撃エフェクト
				var effect = DRObjectRecycleManager.Inst.GetFeverPlayerAttackEffect();
				effect.Setup(DRTime.Group.Item, parentObj, PlayerCtrl.MyTransform.position);
				effect.Play();
			}
			SysGame.Sound.PlayVoicePlayer(DRData.EVoiceType.FeverCheer, cueName: "VO_Ply_Fever_Cheer", playerObject: PlayerCtrl.gameObject, playerUnitData: PlayerCtrl.UnitData);
			SysGame.Sound.PlaySE(cueName: "SE_Btl_Ply_Fever", parentObj: PlayerCtrl.gameObject);

			PlayerCtrl.AnimCtrl.PlayHighPriorityAnim(DRConstant.AnimType.Shot, false, -1);
		}
	}

	#region 移動方向と回転
	/// <summary>
	/// プレイヤーのスクリーン座標からドラッグ場所に向かって回転するよう設定する
	/// </summary>
	/// <param name="playerScreenPosition"></param>
	/// <param name="targetScreenPosition"></param>
	private void SetRotationToScreenPosition(Vector3 playerScreenPosition, Vector2 targetScreenPosition)
	{
		// Screen x maps to world x and screen y to world z, giving a flat direction on the ground
		// plane.
		targetFaceDirection.x = targetScreenPosition.x - playerScreenPosition.x;
		targetFaceDirection.y = 0.0f;
		targetFaceDirection.z = targetScreenPosition.y - playerScreenPosition.y;
		targetFaceDirection.Normalize();
		UpdateRotationToTargetFaceDirection();
	}

	/// <summary>
	/// 指定した方向に向くよう設定する
	/// </summary>
	/// <param name="direction"></param>
	private void SetRotationToDirection(Vector2 direction)
	{
		targetFaceDirection.x = direction.x;
		targetFaceDirection.y = 0.0f;
		targetFaceDirection.z = direction.y;
		targetFaceDirection.Normalize();
		UpdateRotationToTargetFaceDirection();
	}

	/// <summary>
	/// 目標方向を向いた回転を算出する
	/// </summary>
	private void UpdateRotationToTargetFaceDirection()
	{
		// Playerが向いている角度に初期角度分を補正して正面を向いているように算出
		var fromDirection = DRConstant.InitialPlayerRotationInv * PlayerTrans.forward;
		fromDirection.y = 0f;
		fromDirection.Normalize();

		// 目標方向との角度を算出
		var deltaAngle = DRUtility.ClockwiseAngleBetweenVectors(fromDirection, targetFaceDirection, Vector3.up);

		// The stored rotation is the current one plus the clockwise gap. TakeAlongOtherUnit
		// records it with each trail point, and followers copy it.
		targetFaceDirectionRotation = PlayerTrans.localRotation;
		targetFaceDirectionRotation *= Quaternion.AngleAxis(deltaAngle, DRConstant.PlayerAxisUp);
	}
	#endregion


	//------------------------------------------------------------------------------
	//  Enemy ダメージ
	//------------------------------------------------------------------------------
	private bool DamageEnemy(DREnemyCtrlBase enemy)
	{
		enemy.TakeDamage(
			causeObj: null,
			damage: GetDamageValue(enemy),
			isMinimumDamage: null,
			comboGauge: 0.1f,
			advantage: DRConstant.AttributeRelativeMeritsType.None,
			isCleanHit: false,
			isDamageAmplifyEnable: false,
			dieAnimType: DRConstant.AnimType.ShotDie00
			);
		// The result is fixed at true, so every call counts as a hit.
		return true;
	}
	//------------------------------------------------------------------------------
	//  ダメージ計算
	//------------------------------------------------------------------------------
	private int GetDamageValue(DREnemyCtrlBase enemyCtrl)
	{
		int damage = 0;

		foreach (var player in DRPlayerManager.Inst.RefPlayerCtrls)
		{
			// Each unit adds its level times the correction, cast to int, plus the base damage.
			// The sum is then averaged with integer division.
			damage += (int)(player.UnitData.Level * DRData.DRDataManager.Instance.ParameterManager.BattleParameters.FeverDamageUnitLevelCorrection)
					+ DRData.DRDataManager.Instance.ParameterManager.BattleParameters.FeverBaseDamage;
		}

		damage = damage / DRPlayerManager.Inst.RefPlayerCtrls.Length;
		// Example: levels 10 and 20 with correction 0.5 and base 10 give (5+10)+(10+10)=35, and
		// 35/2=17. A defense of 5 leaves 12, and the random bonus then gives 13 or 14.
		damage -= enemyCtrl.EnemyBattleInfo.Defense;

		// If defense is at or above the average, the hit still deals 1 damage, with no random
		// bonus.
		if (damage <= 0)
		{
			damage = 1;
		}
		else
		{
			// The integer Range excludes its upper bound, so this adds 1 or 2.
			damage += UnityEngine.Random.Range(1, 3);
		}

		return damage;
	}
	//------------------------------------------------------------------------------
	//  後続ユニット類の追従
	//------------------------------------------------------------------------------
	private void TakeAlongOtherUnit()
	{
		// A new trail point is recorded only after the head has moved 0.1 units from the newest
		// point.
		if (Vector3.Distance(HistoryPosRot[0].Position, PlayerTrans.localPosition) < 0.1f)
		{
			return;
		}

		// 移動履歴(座標と回転)の保存
		HistoryPosRot.Insert(0, new PositionRotation(
			new Vector3(PlayerTrans.localPosition.x, 0.0f, PlayerTrans.localPosition.z),
			targetFaceDirectionRotation
			)
		);
		// The trail is capped at 501 entries by dropping the oldest one.
		if (MEMCOUNT_MAX + 1 < HistoryPosRot.Count)
		{
			HistoryPosRot.RemoveAt(HistoryPosRot.Count - 1);
		}

		// メモリ数上限まで到達しているか
		if (HistoryPosRot.Count <= MEMCOUNT_MAX)
		{
			return;
		}

		// 追従指定
		for (int i = 1; i < DRPlayerManager.Inst.FeverMoveTrackPlayer.Length; i++)
		{
			// ひとつ前に先行しているユニット座標から現状位置の座標を算出
			Vector3 targetPosition = DRPlayerManager.Inst.FeverMoveTrackPlayer[i - 1].PlayerObjTrans.localPosition;
			float subDistance = 0.0f;
			for (int j = 0; j < HistoryPosRot.Count - 1; j++)
			{
				float distance = Vector3.Distance(HistoryPosRot[(j + 1)].Position, targetPosition);
				float remainderDistance = (Dist) - (distance + subDistance);

				//算出した距離よりも余剰移動距離が長いか
				if (remainderDistance < 0)
				{
					float deltaTime = DRTime.deltaTime[(int)DRTime.Group.Item];

					// 移動。ここのみフィールド角度0単位の処理適用を行う
					var targetDistance = Vector3.Normalize(HistoryPosRot[(j + 1)].Position);
					var moveTrackPlayerTrans = DRPlayerManager.Inst.FeverMoveTrackPlayer[i].PlayerObjTrans;

					var x = Mathf.MoveTowards(targetPosition.x, targetDistance.x, deltaTime);
					var z = Mathf.MoveTowards(targetPosition.z, targetDistance.z, deltaTime);

					var newPosition = new Vector3(x, 0f, z);
					// The follower moves toward that point at up to 30 units per second on each
					// axis and copies the facing recorded with the trail point.
					var newX = Mathf.MoveTowards(moveTrackPlayerTrans.localPosition.x, newPosition.x, deltaTime * 30.0f);
					var newZ = Mathf.MoveTowards(moveTrackPlayerTrans.localPosition.z, newPosition.z, deltaTime * 30.0f);

					moveTrackPlayerTrans.localPosition = new Vector3(newX, 0.0f, newZ);
					moveTrackPlayerTrans.localRotation = HistoryPosRot[(j + 1)].Rotation;

					// The walk restarts from this trail point for the next follower. ++i moves on
					// to that follower, and the walk stops after the last one.
					targetPosition = HistoryPosRot[(j + 1)].Position;
					subDistance = 0.0f;

					if (DRPlayerManager.Inst.FeverMoveTrackPlayer.Length <= ++i)
					{
						break;
					}
				}
				// 次の履歴点まで距離を加算
				else
				{
					// The segment is shorter than the remaining spacing, so the walk point moves
					// onto the trail point and the segment length is added.
					targetPosition += Vector3.Normalize(HistoryPosRot[(j + 1)].Position - targetPosition) * distance;
					subDistance += distance;
				}
			}
		}
	}

	//------------------------------------------------------------------------------
	//  貫通型の攻撃が連打するように当たらないように判定をクールダウンさせる
	//------------------------------------------------------------------------------
	private void AttackHitIntervalCalculate()
	{
		if (!IsAttackHitInterval) 
		{
			return;
		}

		AttackHitIntervalTimer -= DRTime.deltaTime[(int)DRTime.Group.Item];
		if (AttackHitIntervalTimer <= 0)
		{
			// The next cooldown lasts 1 second plus a random -0.5 to 0.5. Adding to the negative
			// leftover carries the overshoot into the new interval.
			AttackHitIntervalTimer += 1.0f + UnityEngine.Random.Range(-0.5f, 0.5f);
			IsAttackHitInterval = false;
		}
	}
	//------------------------------------------------------------------------------
	//  一定距離移動したら貫通判定のクールダウンを解除する
	//------------------------------------------------------------------------------
	private void MoveDistanceCalculate()
	{
		if (!IsAttackHitInterval) 
		{
			return;
		}

		// Moving more than 0.5 units since the hit ends the cooldown early.
		if (AttackHitIntervalDistance > 0.5f)
		{
			AttackHitIntervalDistance = 0.0f;
			IsAttackHitInterval = false;
		}
	}
	//------------------------------------------------------------------------------
	//  タップ位置への移動処理
	//------------------------------------------------------------------------------
	private void MovingTapPosition()
	{
		var deltaTime = DRTime.deltaTime[(int)DRTime.Group.Item];

		// This is a screen-space chase at 300 pixels per second on each axis; at 1/60 s, each axis
		// closes up to 5 pixels per frame.
		var speed = deltaTime * 300.0f;
		Vector3 _nowScreenPos = DRPhaseManager.Inst.Ref3DCamera.WorldToScreenPoint(PlayerTrans.position);
		_nowScreenPos.x = Mathf.MoveTowards(_nowScreenPos.x, DragPos.x, speed);
		_nowScreenPos.y = Mathf.MoveTowards(_nowScreenPos.y, DragPos.y, speed);
		PlayerTrans.position = DRPhaseManager.Inst.Ref3DCamera.ScreenToWorldPoint(_nowScreenPos);

		// 移動範囲内に収める
		var clampPos = PlayerTrans.localPosition;
		clampPos.x = Mathf.Clamp(clampPos.x, -5.0f, 5.0f);
		clampPos.y = 0.0f;
		clampPos.z = Mathf.Clamp(clampPos.z, -7.0f, 10.0f);
		PlayerTrans.localPosition = clampPos;
	}
	//------------------------------------------------------------------------------
	//  カメラアニメーション
	//------------------------------------------------------------------------------
	private void ShakeCamera()
	{
		// If a 3D camera animation is already playing, it is left alone and no new shake starts
		// over it.
		if (DRUtility.IsPlayCameraAnimation(DRUtility.SetAnimCameraType.All3D))
		{
			return;
		}
		DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.All3D, DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.Fever));
	}
	

}
