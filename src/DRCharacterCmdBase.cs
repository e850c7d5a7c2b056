/*
 * Base for commands kept on a character's command stack. OnStartCmd binds the command to its
 * character and marks it running. OnFinishCmd, called when the character pops the command, clears
 * the running flag and disables the component.
 */
using UnityEngine;

//------------------------------------------------------------------------------
//  内容  :   	キャラクターコマンドの基底
//  キャラクターのコマンドスタックに積まれ、有効な間だけ Update される
//------------------------------------------------------------------------------
public abstract class DRCharacterCmdBase : MonoBehaviour
{
	/// <summary> コマンドを実行しているキャラクター </summary>
	public DRCharacterCtrlBase CharacterCtrl { get; protected set; }

	/// <summary> コマンド実行中かどうか </summary>
	public bool IsRunning { get; protected set; }

	//------------------------------------------------------------------------------
	//	コマンド実行前の処理を行う
	//------------------------------------------------------------------------------
	public virtual void OnStartCmd(DRCharacterCtrlBase ctrl)
	{
		// Enabling is not done here, so a command disabled by OnFinishCmd stays disabled after
		// this call alone.
		CharacterCtrl = ctrl;
		IsRunning = true;
	}

	//------------------------------------------------------------------------------
	//	コマンド終了時の処理を行う（スタックから降ろされた時）
	//------------------------------------------------------------------------------
	public virtual void OnFinishCmd()
	{
		IsRunning = false;
		// 降ろされたコマンドは次に積まれるまで Update されない
		enabled = false;
	}

	/// <summary>
	/// Empty virtual Unity message methods, so subclasses can override them.
	/// </summary>
	protected virtual void Start()
	{
	}

	//------------------------------------------------------------------------------
	//	コマンド実行中の処理を行う
	//------------------------------------------------------------------------------
	protected virtual void Update()
	{
	}

	protected virtual void LateUpdate()
	{
	}

	protected virtual void OnDisable()
	{
	}
}
