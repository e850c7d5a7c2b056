/*
 * Each frame after the wait, swings the parent around TurnCenterPos in the XY plane, keeping its
 * distance from the center, and can also push it outward by SpreadSpd. It calls End once EndTime
 * is positive and LocalTime, which counts only from the end of the wait, reaches it.
 */
using UnityEngine;

/// <summary>
/// 親のObjectを回転させる
/// </summary>
public class DRDecorateTurnParentObject : DRDecorateSimpleUpdate
{
	public enum TurnType
	{
		TurnRight,  //右に回転
		TurnLeft    //左に回転
	}

	public TurnType Type;
	public Vector3 TurnCenterPos = new Vector3( 0, 0, 0 );
	public float Angle = 15f;
	public bool IsSpread = false;
	public float SpreadSpd = 1.0f;
	public float EndTime = -1; //終了時間、-1ならずっと
	private float LocalTime = 0f;

	protected override void LatterAction()
	{
		//終了時間を超えていた場合は終了
		if( EndTime > 0 && LocalTime >= EndTime )
		{
			End();
			return;
		}

		//回転させたい中心座標から
		Vector3 dir = ( transform.parent.localPosition - TurnCenterPos );

		//向き
		Vector3 vec = dir.normalized;
		// The step in degrees is Angle plus the dot of the direction with up, which lies in -1..1.
		// With Angle 15, a parent straight above the center turns 16 degrees per frame and one
		// straight below turns 14; TurnLeft negates the step.
		float tmpAngle = Vector3.Dot( vec, new Vector3(0, 1, 0) ) + Angle;
		if( Type == TurnType.TurnLeft ) tmpAngle *= -1;

		//向きと大きさから移動量をだす
		Vector3 axis = new Vector3( 0, 0, -1 );
		// Rotating the unit direction and rescaling it by dir.magnitude keeps the radius
		// unchanged.
		Vector3 turnDir = TurnCenterPos + Quaternion.AngleAxis( tmpAngle, axis ) * vec * dir.magnitude;
		
		//拡大指定
		if( IsSpread )
		{
			Vector3 spreadDir = ( turnDir - TurnCenterPos );
			transform.parent.localPosition = turnDir + spreadDir.normalized * SpreadSpd;
		}
		else
		{
			transform.parent.localPosition = turnDir;
		}
		LocalTime += Time.deltaTime;
    }
}
