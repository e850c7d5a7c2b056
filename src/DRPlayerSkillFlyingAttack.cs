/*
 * Starts a flying attack for a player. The MonoBehaviour part waits, then sets the user's
 * IsFlyingAttack and IsShotChange flags and destroys itself. The nested FlyingAttack class carries
 * the flight: its constructor reads the flying-attack skill data from the player's chained skills
 * or current skill, and Init switches the player to the flying layer and turns collision off.
 * Move, called with each frame's delta, sends the player forward and back along curves in y and z
 * within an x range that widens mid-flight. PrepareGoingBack creates a copy of the model, the
 * GoBack coroutine moves that copy to the end position, and Reset restores layer, collision,
 * rotation and shadow.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// 飛翔攻撃スキルクラス
/// </summary>
public class DRPlayerSkillFlyingAttack : DRPlayerSkillShotChange
{
	/// <summary>
	/// 飛翔攻撃にかかわるクラス
	/// </summary>
	public class FlyingAttack
	{
		/// <summary>
		/// 折り返したかどうか
		/// </summary>
		private bool ArrivedBackOfEnemies = false;

		/// <summary>
		/// 飛翔攻撃のスキルデータ
		/// </summary>
		private DRData.DRDataActiveSkillActionPlayerFlyingAttack SkillData;

		/// <summary>
		/// プレイヤーのコントローラ
		/// </summary>
		private DRPlayerCtrl PlayerCtrl;

		/// <summary>
		/// プレイヤーのトランスフォーム
		/// </summary>
		private Transform PlayerTrans;

		/// <summary>
		/// 経過時間
		/// </summary>
		private float DeltaTime;

		/// <summary>
		/// 飛翔攻撃がスタートしてからの時間
		/// </summary>
		private float CurTime;

		/// <summary>
		/// x座標の画面端の最大値
		/// </summary>
		private float CurMaxX = 5.0f;

		/// <summary>
		/// x座標の画面端の最小値
		/// </summary>
		private float CurMinX = -5.0f;

		/// <summary>
		/// 新しいx座標
		/// </summary>
		private float NewX;

		/// <summary>
		/// ユニットのオブジェクト
		/// </summary>
		private GameObject Unit;

		/// <summary>
		/// 滞空中かどうか
		/// </summary>
		public bool KorinMode;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="playerCtrl">プレイヤーコントローラー</param>
		/// <param name="playerTrans">プレイヤートランスフォーム</param>
		public FlyingAttack(DRPlayerCtrl playerCtrl, Transform playerTrans)
		{
			// PlayerCtrl has to be assigned before SetSkillData, because SetSkillData reads the
			// player's skills.
			PlayerCtrl = playerCtrl;
			PlayerTrans = playerTrans;
			SetSkillData();
			KorinMode = SkillData.KorinMode;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			// Undone by Reset, which puts back layer 0 and turns collision on again.
			SetPlayerLayer(true);
			ArrivedBackOfEnemies = false;
			CurTime = 0.0f;
			PlayerCtrl.IsCollision = false;
			PlayerCtrl.IsKorin = KorinMode;
		}

		/// <summary>
		/// 固定した飛翔攻撃かどうか
		/// </summary>
		/// <returns>飛翔攻撃固定か</returns>
		public bool IsFixedAttack()
		{
			return SkillData.IsFixed;
		}

		/// <summary>
		/// 移動
		/// </summary>
		/// <param name="deltaTime">経過時間</param>
		public void Move(float deltaTime)
		{
			// Passes the current local x, so x changes only through the clamp in CommonMove.
			Move(deltaTime, PlayerTrans.localPosition.x);
		}

		/// <summary>
		/// 移動
		/// </summary>
		/// <param name="deltaTime">経過時間</param>
		/// <param name="newX">スキル前のx座標</param>
		public void Move(float deltaTime, float newX)
		{
			DeltaTime = deltaTime;
			// When a StartPosition is set, only the delta is stored and the player is not moved
			// along the flight path.
			if (SkillData.StartPosition.HasValue == true)
			{
				return;
			}
			CurTime += deltaTime;
			NewX = newX;
			float timeForMovingForward = SkillData.TimeForMovingForward;
			// One cycle lasts 2T, where T is TimeForMovingForward: forward up to T, then back
			// until 2T, after which 2T is subtracted and the cycle starts again. With T = 1,
			// CurTime 1.1 moves back and CurTime 2.05 becomes 0.05 and moves forward.
			if (ArrivedBackOfEnemies == true && timeForMovingForward * 2.0f < CurTime)
			{
				ArrivedBackOfEnemies = false;
				CurTime -= timeForMovingForward * 2.0f;
			}
			else if (ArrivedBackOfEnemies == false && CurTime > timeForMovingForward)
			{
				ArrivedBackOfEnemies = !ArrivedBackOfEnemies;
			}
			if (ArrivedBackOfEnemies == true)
			{
				MoveBackward();
			}
			else
			{
				MoveForward();
			}
		}

		/// <summary>
		/// 帰る準備
		/// </summary>
		/// <returns>trueの場合は、移動処理を止める</returns>
		public bool PrepareGoingBack()
		{
			// Returns false when there is no EndPosition or when the copy already exists, so the
			// copy is created only once.
			if (SkillData.EndPosition.HasValue == false || Unit != null)
			{
				return false;
			}

			Unit = DRUtility.Instantiate(PlayerCtrl.Model, PlayerCtrl.MyTransform.parent.transform);
			Unit.transform.localPosition = SkillData.DstPosition.Value;
			Unit.transform.localRotation = PlayerCtrl.Model.transform.localRotation;

			if (PlayerCtrl.MyTransform.localPosition != SkillData.StartPosition.Value)
			{
				float distance = Vector3.Distance(SkillData.EndPosition.Value, SkillData.DstPosition.Value);

				// The return time is distance divided by speed: a distance of 6 at a BackSpeed of
				// 3 gives 2 s.
				float time = distance / SkillData.BackSpeed;

				PlayerCtrl.MoveWaitingPosForFlyingAttack(time);
			}

			Reset();
			return true;
		}

		/// <summary>
		/// リセット
		/// </summary>
		public void Reset()
		{
			SetPlayerLayer(false);
			ArrivedBackOfEnemies = false;
			CurTime = 0.0f;
			PlayerTrans.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
			PlayerCtrl.IsCollision = true;
			PlayerCtrl.ShadowObject.transform.localPosition = Vector3.zero;
			PlayerCtrl.ShadowObject.transform.localRotation = DRConstant.InitialShadowRotation;
		}

		/// <summary>
		/// GO BACK
		/// </summary>
		public IEnumerator GoBack()
		{
			if (Unit == null)
			{
				yield break;
			}
			// MoveTowards never moves past its target, so the copy stops exactly on EndPosition
			// and the loop ends there.
			while (Unit.transform.localPosition != SkillData.EndPosition.Value)
			{
				float step = SkillData.BackSpeed * Time.deltaTime;
				Unit.transform.localPosition = Vector3.MoveTowards(Unit.transform.localPosition, SkillData.EndPosition.Value, step);
				yield return null;
			}
			Destroy(Unit);
			PlayerCtrl.IsKorin = false;
			// The player is sent back to DstPosition only when the player is still at
			// StartPosition.
			if (PlayerCtrl.MyTransform.localPosition == SkillData.StartPosition)
			{
				PlayerCtrl.GoToSkillTriggerPosition(SkillData.DstPosition.Value, 0, SkillData.EntrySpeed);
			}
		}

		#region パラメータ計算とローカルメソッド
		/// <summary>
		/// 移動させる
		/// </summary>
		/// <param name="y">y</param>
		private void CommonMove(float y)
		{
			// Free flight keeps the last x range; otherwise the range is recalculated from
			// CurTime.
			if (SkillData.IsFree == false)
			{
				SetRangeOfX();
			}

			Vector3 destination = SkillData.Destination;
			float timeForMovingForward = SkillData.TimeForMovingForward;

			float newX = Mathf.Clamp(NewX, CurMinX, CurMaxX);
			float newZ = NextZ();

			PlayerTrans.localPosition = new Vector3(newX, y, newZ);

			if (SkillData.IsSpin == true)
			{
				// Spinning turns the player around the model's up axis at SpinAnglePerSec degrees
				// per second; without spin the player faces the center point.
				PlayerTrans.RotateAround(PlayerTrans.position, PlayerCtrl.ModelTrans.up, -1.0f * SkillData.SpinAnglePerSec * DeltaTime);
			}
			else
			{
				LookCenter();
			}

			MoveShadow();
		}

		/// <summary>
		/// プレイヤーを、画面中央を向かせる
		/// </summary>
		private void LookCenter()
		{
			Vector2 centerPoint = SkillData.CenterPoint;
			Vector2 playerPoint = new Vector2(PlayerTrans.localPosition.x, PlayerTrans.localPosition.z);
			// The look target is raised by tan(ElevationAngle) times the horizontal distance, and
			// Mathf.Tan takes radians. An angle of 0 keeps the gaze level.
			float adjustY = Mathf.Tan(SkillData.ElevationAngle) * Vector2.Distance(playerPoint, centerPoint);
			Vector3 point = new Vector3(centerPoint.x, PlayerTrans.localPosition.y + adjustY, centerPoint.y);
			Vector3 zero = PlayerTrans.parent.position;
			PlayerTrans.LookAt(zero + point);
		}

		/// <summary>
		/// 後ろに移動
		/// </summary>
		private void MoveBackward()
		{
			Vector3 destination = SkillData.Destination;
			float timeForMovingForward = SkillData.TimeForMovingForward;

			// y falls in a straight line from Destination.y at time T down to 0 at 2T, the mirror
			// image of MoveForward.
			float y = destination.y - (destination.y / timeForMovingForward) * (CurTime - timeForMovingForward);
			CommonMove(y);
		}

		/// <summary>
		/// 前に移動
		/// </summary>
		private void MoveForward()
		{
			// y rises in a straight line from 0 at CurTime 0 to Destination.y at time T.
			float y = (SkillData.Destination.y / SkillData.TimeForMovingForward) * CurTime;
			CommonMove(y);
		}

		/// <summary>
		/// プレイヤーの影を移動
		/// </summary>
		private void MoveShadow()
		{
			PlayerCtrl.ShadowObject.transform.position = new Vector3(PlayerTrans.position.x, 0.0f, PlayerTrans.position.z);
			PlayerCtrl.ShadowObject.transform.rotation = Quaternion.Euler(-90.0f, 0.0f, 0.0f);
		}

		/// <summary>
		/// 次のZを計算
		/// </summary>
		private float NextZ()
		{
			Vector3 destination = SkillData.Destination;
			float timeForMovingForward = SkillData.TimeForMovingForward;
			// z follows a parabola that peaks at Destination.z at time T and equals -7 at times 0
			// and 2T.
			return destination.z - (((destination.z - (-7.0f))) / (timeForMovingForward * timeForMovingForward)) * Mathf.Pow(CurTime - timeForMovingForward, 2.0f);
		}

		/// <summary>
		/// Xの範囲を設定
		/// </summary>
		private void SetRangeOfX()
		{
			float straightTime = SkillData.StraightTime;
			float timeForMovingForward = SkillData.TimeForMovingForward;

			float clampedTime;

			if (CurTime < timeForMovingForward)
			{
				// Clamping keeps the range from closing fully during the first and last
				// StraightTime of each half. With T = 2 and StraightTime = 0.5, CurTime 0.2 is
				// clamped to 0.5, the ratio is 0.25, sin 45° is about 0.707 and x is limited to
				// ±3.54; at CurTime 1 the limit is ±5.
				clampedTime = Mathf.Clamp(CurTime, straightTime, timeForMovingForward - straightTime);
			}
			else
			{
				clampedTime = Mathf.Clamp(CurTime, timeForMovingForward + straightTime, timeForMovingForward * 2 - straightTime);
			}

			float ratio = clampedTime / timeForMovingForward;

			float angle = 180.0f * ratio * (Mathf.PI / 180);

			// -x - xの距離
			float distance = Mathf.Abs(Mathf.Sin(angle));

			// 最大値
			CurMaxX = distance * 5.0f;

			// 最小値
			CurMinX = distance * -5.0f;
		}

		/// <summary>
		/// プレイヤーのレイヤーを設定
		/// </summary>
		/// <param name="isFlying">trueは飛翔中にする</param>
		private void SetPlayerLayer(bool isFlying)
		{
			// The layer is 20 while flying and 0 otherwise, applied through DRUtility.SetLayer.
			int layer = isFlying == true ? 20 : 0;
			DRUtility.SetLayer(PlayerTrans, layer);
		}

		/// <summary>
		/// スキルデータを設定
		/// </summary>
		private void SetSkillData()
		{
			var activeSkillList = PlayerCtrl.ChainedActiveSkillList();

			if (activeSkillList == null || activeSkillList.Count == 0)
			{
				SkillData = PlayerCtrl.CurrentActiveSkill() as DRData.DRDataActiveSkillActionPlayerFlyingAttack;
			}
			else
			{
				// LINQ Single throws unless the chained list holds exactly one FlyingAttack skill.
				SkillData = activeSkillList.Single(x => x.Type == DRData.EPlayerSkillType.FlyingAttack) as DRData.DRDataActiveSkillActionPlayerFlyingAttack;
			}
		}
		#endregion
	}

	public DRPlayerSkillFlyingAttack()
		: base()
	{
	}

	/// <summary>スキルラベルに記載されている飛翔攻撃のプレイヤースキル</summary>
	public DRData.DRDataActiveSkillActionPlayerFlyingAttack SkillFlyingAttackData { get; protected set; }

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		ActTime += Time.deltaTime;

		switch (State)
		{
			case 0:
				// After the wait, only the two user flags are set and this object is destroyed;
				// the flight itself is run through FlyingAttack.
				if (ActTime >= WaitTime)
				{
					SkillUser.IsFlyingAttack = true;

					SkillUser.IsShotChange = true;

					Destroy(gameObject);
				}
				break;
		}
	}

	public override void Setting(DRData.DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice)
	{
		base.Setting(skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice);

		// The cast result is null when the skill data is not flying-attack data.
		SkillFlyingAttackData = skill as DRData.DRDataActiveSkillActionPlayerFlyingAttack;
	}
}
