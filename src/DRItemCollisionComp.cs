/*
 * Detects when a collectable drop touches the unit it should go to and reports the pickup once
 * through DRItemObserver. LateUpdate asks DRItemMoveComp whether the item can be taken, targets
 * the homing unit or else the active one, and tests overlap with IsHitPlayer.
 */
using UnityEngine;

/// <summary>
/// ドロップアイテムの取得判定。取れる状態のアイテム（フィーバーのドロップ含む）が
/// 攻撃中のユニット（ホーミング先があればそのユニット）に触れたら取得を通知する。
/// </summary>
public class DRItemCollisionComp : DRItemCompBase
{
	/// <summary> 移動コンポーネント（取れる状態かを見る） </summary>
	public DRItemMoveComp ItemMove { get; private set; }

	private DRItemObserver Observer;
	private bool IsHit;

	public void SetItemMove(DRItemMoveComp move)
	{
		ItemMove = move;
	}

	public override void Setup()
	{
		base.Setup();
		IsHit = false;
		Observer = GetComponent<DRItemObserver>();
	}

	/// <summary>
	/// アイテムとユニットが触れているか
	/// </summary>
	public static bool IsHitPlayer(Vector3 itemPosition, DRPlayerCtrl playerCtrl, bool isFever)
	{
		// Distance is measured on the XZ plane only and compared squared. For example, item radius
		// 0.5 plus unit radius 1.0 gives 1.5, so an offset of (1, 0, 1) has squared length 2 ≤
		// 2.25 and hits.
		float radius = DRConstant.ItemCollisionRadius + (isFever ? playerCtrl.FeverCollisionRadius : playerCtrl.SphereRadius);
		Vector3 diff = playerCtrl.MyTransform.localPosition - itemPosition;
		diff.y = 0.0f;
		return diff.sqrMagnitude <= radius * radius;
	}

	void LateUpdate()
	{
		// ユニット・装備・報酬はUIへ飛んでいくので、ここでは取らない
		if (IsHit || Observer == null || ItemMove == null || (RefItemMaster == null && !IsFever))
		{
			return;
		}
		if (!ItemMove.IsAbleToGetItem || PlayerManager == null)
		{
			return;
		}

		DRPlayerCtrl target = ItemMove.MoveTargetPlayerCtrl != null ? ItemMove.MoveTargetPlayerCtrl : PlayerManager.ActivePlayerCtrl;
		if (target == null)
		{
			return;
		}
		if (IsHitPlayer(MyTransform.localPosition, target, PlayerManager.CatchedFever))
		{
			// IsHit stays true until the next Setup, so NotifyHit fires at most once per use of
			// the item.
			IsHit = true;
			Observer.NotifyHit(target);
		}
	}
}
