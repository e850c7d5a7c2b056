/*
 * Plays the looping idle motion when started and adds no per-frame behavior of its own.
 */
using UnityEngine;

//------------------------------------------------------------------------------
//  内容  :   	敵の待機（立ち止まり）コマンド
//  次のコマンドが積まれるまで立ちモーションのまま留まる
//------------------------------------------------------------------------------
public class DREnemyCmdIdle : DREnemyCmdBase
{
	public override void OnStartCmd(DRCharacterCtrlBase ctrl)
	{
		base.OnStartCmd(ctrl);

		EnemyCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Natual, true);
	}
}
