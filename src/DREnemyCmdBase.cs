/*
 * Base for enemy commands: on start it caches the enemy controller, its transform and the enemy
 * manager, and subclasses call base.OnStartCmd before they use them.
 */
using UnityEngine;

//------------------------------------------------------------------------------
//  内容  :   	敵コマンドの基底
//------------------------------------------------------------------------------
public abstract class DREnemyCmdBase : DRCharacterCmdBase
{
	/// <summary> 敵のコントローラー </summary>
	public DREnemyCtrlBase EnemyCtrl { get; protected set; }
	/// <summary> 敵のTransform </summary>
	public Transform EnemyTrans { get; protected set; }
	/// <summary> 敵の管理 </summary>
	public DREnemyManager EnemyManager { get; protected set; }

	public override void OnStartCmd(DRCharacterCtrlBase ctrl)
	{
		base.OnStartCmd(ctrl);
		// ctrl must be an enemy controller; otherwise EnemyCtrl is null and the next line throws.
		EnemyCtrl = ctrl as DREnemyCtrlBase;
		EnemyTrans = EnemyCtrl.MyTransform;
		EnemyManager = DREnemyManager.Inst;
	}

	public override void OnFinishCmd()
	{
		base.OnFinishCmd();
	}
}
