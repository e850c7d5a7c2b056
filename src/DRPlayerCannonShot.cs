/*
 * Player shot that lobs from the z = -10 line, at the target point's x, down to the target's z
 * along a parabola, then hits when it drops below the ground. Start places it and records the
 * landing z. Each Update rewrites only y from the current z. Collisions are ignored until the
 * explosion exists.
 */
using UnityEngine;


public class DRPlayerCannonShot : DRPlayerExplosionShot
{
	private const float StartPosZ = -10f;

	private float EndPosZ;

	private float TopY = 9f;

	protected override void Start()
	{
		base.Start();
		Vector3 shotTargetPoint = DRShotManager.Inst.GetShotTargetPoint();
		this._myTransform.position = new Vector3(shotTargetPoint.x, 0f, -10f);
		this.EndPosZ = shotTargetPoint.z;
		this.LastPosition = this._myTransform.localPosition;
	}

	protected override void Update()
	{
		base.Update();
		float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];
		if (!this.IsBulletHit)
		{
			this._myTransform.position = new Vector3(this._myTransform.position.x, this.CalcY(), this._myTransform.position.z);
			if (this.Avatar != null)
			{
				this.Avatar.transform.localPosition = this._myTransform.localPosition;
			}
		}
		if (!this.IsCreatedExplosion && this._myTransform.position.y < 0f)
		{
			// Snaps y to exactly 0 before BulletHit, so the hit happens on the ground plane and
			// not below it.
			this._myTransform.position -= new Vector3(0f, this._myTransform.position.y, 0f);
			this.BulletHit();
		}
	}

	public override void TriggerEnter(DREnemyCtrlBase enemy, bool isCleanHit)
	{
		if (!this.IsCreatedExplosion)
		{
			return;
		}
		base.TriggerEnter(enemy, isCleanHit);
	}

	public override void TriggerEnter(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
	{
		if (!this.IsCreatedExplosion)
		{
			return;
		}
		base.TriggerEnter(barrier, isCleanHit);
	}

	public override void TriggerEnter(DREnemyShotBase enemyShot, bool isCleanHit)
	{
		if (!this.IsCreatedExplosion)
		{
			return;
		}
		base.TriggerEnter(enemyShot, isCleanHit);
	}

	private float CalcY()
	{
		// The parabola is 0 at z = -10 and at EndPosZ, and peaks at TopY halfway between them.
		// Example: EndPosZ 10 gives midZ 0 and a coefficient of -9/100, so y is 0 at z -10, 9 at z
		// 0 and 0 again at z 10.
		float midZ = (-10f + this.EndPosZ) / 2f;
		float coefficient = -1f * this.TopY / ((-10f - midZ) * (-10f - midZ));
		float z = this._myTransform.position.z;
		return coefficient * (z - midZ) * (z - midZ) + this.TopY;
	}
}
