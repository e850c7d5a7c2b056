/*
 * Animates an item effect that travels from a target's position to an enemy user and destroys
 * itself when it arrives or when the user is gone. Setup must run first: it caches the transforms,
 * picks a random start delay of up to 0.2 seconds and sets the sideways swing. Update waits out
 * that delay in enemy-unit time, spawns the item effect, then moves the object toward the user's
 * current position and calls End on arrival. Nothing moves while a static skill is in use or
 * enemy-unit time is not running.
 */
using System;
using UnityEngine;

public class DREnemyDrainSpItem : MonoBehaviour
{
	private const float MoveSpeed = 1.2f;

	private DREnemyCtrlBase User;

	private DRRecycleEffect SpItemEffect;

	private Transform MyTransform;

	private Transform TargetTransform;

	private float ActTime;

	private float WaitTime;

	private float AddX;

	private bool IsCreated;

	private Vector3 StartPos = Vector3.zero;

	private void Update()
	{
		// A missing or dying user ends the flight at the current position without a catch.
		if (this.User == null || this.User.IsDying)
		{
			this.End(false, this.MyTransform.localPosition);
			return;
		}
		if (DREnemyManager.Inst.IsUseStaticSkill)
		{
			return;
		}
		float deltaTime = DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
		if (deltaTime <= 0f)
		{
			return;
		}
		if (!this.IsCreated)
		{
			this.WaitTime -= deltaTime;
			if (this.WaitTime > 0f)
			{
				return;
			}
			this.CreateItemEffect();
			this.IsCreated = true;
			this.WaitTime = 0f;
		}
		// At 1.2 per second the flight lasts about 0.83 seconds of enemy-unit time.
		this.ActTime += deltaTime * MoveSpeed;
		bool isArrived = false;
		if (this.ActTime >= 1f)
		{
			this.ActTime = 1f;
			isArrived = true;
		}
		// Lerping to the user's current position each frame makes the item follow a moving user.
		this.MyTransform.localPosition = Vector3.Lerp(this.StartPos, this.User.MyTransform.localPosition, this.ActTime);
		this.MyTransform.LookAt(this.User.MyTransform);
		// LookAt has to run first so that right points across the path; the cosine is centred on
		// ActTime 0.5, so the swing is AddX at the halfway point and symmetric on both sides.
		this.MyTransform.localPosition += this.MyTransform.right * (this.AddX * Mathf.Cos((this.ActTime - 0.5f) * DRConstant.Rad180));
		if (isArrived)
		{
			this.End(true, Vector3.zero);
		}
	}

	private void CreateItemEffect()
	{
		Vector3 localPosition = this.TargetTransform.localPosition;
		localPosition.z += 1f;
		this.MyTransform.localPosition = localPosition;
		this.StartPos = localPosition;
		this.CreateCatchEffect(false, localPosition);
		this.SpItemEffect = DRObjectRecycleManager.Inst.GetItemEffect(5, DRObjectRecycleManager.ItemType.Item);
		this.SpItemEffect.Setup(DRTime.Group.EnemyUnit, this.MyTransform, this.MyTransform.position);
		this.SpItemEffect.MyTransform.localPosition = Vector3.zero;
		this.SpItemEffect.Play(false);
	}

	private void End(bool isCatch, Vector3 pos)
	{
		// If End runs before the effect was created, no catch effect or sound plays and only the
		// object is destroyed.
		if (this.SpItemEffect != null)
		{
			this.CreateCatchEffect(isCatch, pos);
			if (this.User != null)
			{
				SysGame.Sound.PlaySE("SE_Btl_Skill_DrainSpItem", this.User.RefModelObject, 0f);
			}
			this.SpItemEffect.Despawn();
			this.SpItemEffect = null;
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void CreateCatchEffect(bool isCatch, Vector3 pos)
	{
		if (!DRBattleUtility.Inst.IsCreateEffectFromReductionOption)
		{
			return;
		}
		DRRecycleEffect itemEffect = DRObjectRecycleManager.Inst.GetItemEffect(1, DRObjectRecycleManager.ItemType.ItemCatch);
		itemEffect.TimeGroup = DRTime.Group.EnemyUnit;
		// A catch parents the effect under the user at the given position; otherwise it goes under
		// the shared item parent.
		itemEffect.MyTransform.parent = ((!isCatch) ? DRBattleUtility.Inst.RefItemParentTrans : this.User.MyTransform);
		itemEffect.MyTransform.localPosition = pos;
		itemEffect.Play(false);
	}

	public void Setup(DREnemyCtrlBase user, Transform target)
	{
		this.MyTransform = base.transform;
		this.User = user;
		this.TargetTransform = target;
		this.WaitTime = UnityEngine.Random.Range(0f, 0.2f);
		// The swing width is half of the target's local x.
		this.AddX = target.localPosition.x * 0.5f;
	}
}
