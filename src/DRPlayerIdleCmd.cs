/*
 * Keeps the player idle: starting the command plays the natural animation, and each frame only
 * runs the base update.
 */
using UnityEngine;

//------------------------------------------------------------------------------
//  内容  :   	待機コマンド
//------------------------------------------------------------------------------
public class DRPlayerIdleCmd : DRPlayerCmdBase
{
	//------------------------------------------------------------------------------
	//	Start
	//------------------------------------------------------------------------------
	/// <summary>
	/// コマンド実行前の処理を行う
	/// </summary>
	public override void OnStartCmd(DRCharacterCtrlBase ctrl)
	{
		//CharacterCommandBaseの統合処理を。
		//Set Reference to base class
		base.OnStartCmd(ctrl);

		PlayerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Natual, true);
	}
	//------------------------------------------------------------------------------
	//	コマンド実行中の処理を行う
	//------------------------------------------------------------------------------
	protected override void Update()
	{
		base.Update();
	}
}
