/*
 * Each frame after the wait, moves the parent directly away from SpreadCenterPos by SpreadSpd
 * units per frame. A parent exactly at the center stays put, and End is never called.
 */
using UnityEngine;

/// <summary>
/// オブジェクトを一旦拡大させる
/// </summary>
public class DRDecorateSpreadParentObject : DRDecorateSimpleUpdate
{
	public Vector3 SpreadCenterPos = new Vector3( 0, 0, 0 );	
	public float SpreadSpd = 1.0f;

	protected override void LatterAction()
	{
		//拡大指定
		Vector3 dir = ( transform.parent.localPosition - SpreadCenterPos );
		Vector3 spreadDir = dir.normalized;
		transform.parent.localPosition += spreadDir * SpreadSpd;
    }
}
