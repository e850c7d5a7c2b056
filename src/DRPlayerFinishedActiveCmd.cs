/*
 * Walks the player to a given point over the time distance/speed. Position and yaw are both eased
 * with SmoothStep, so the unit ends facing yaw 0. UnitInit sets up the move and Update advances it
 * each frame. On arrival the command pops itself, calls RefreshStartPosX, and resets rotation and
 * shadow when the unit data's DownAfterAS is set. Arriving during the wait phase also shows the
 * unit selection UI.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

//------------------------------------------------------------------------------
//  内容  :   	撤退中コマンド
//------------------------------------------------------------------------------
public class DRPlayerFinishedActiveCmd : DRPlayerCmdBase
{
	// 撤退移動中の変数
	public class MoveInfoData
	{
		/// <summary>移動開始</summary>
		public bool Inited;
		/// <summary>移動完了</summary>
		public bool Arrived;
		/// <summary>移動開始位置</summary>
		public Vector3 From;
		/// <summary>移動位置（到着地点）</summary>
		public Vector3 To;
		/// <summary>移動速度</summary>
		public float Speed;
		/// <summary>到着地点までに訪れる秒数</summary>
		public float SecendForReachTargetPos;
		/// <summary>移動アングル</summary>
		public float Angle;
	}

	public float MovedTime { get; protected set; }

	public MoveInfoData UnitData { get; protected set; }

	//------------------------------------------------------------------------------
	//	Start
	//------------------------------------------------------------------------------
	/// <summary>
	/// コマンド実行前の処理を行う
	/// </summary>
	public override void OnStartCmd(DRCharacterCtrlBase ctrl)
	{
		//Set Reference to base class
		base.OnStartCmd(ctrl);
	}
	//------------------------------------------------------------------------------
	//	Init
	//------------------------------------------------------------------------------
	public void UnitInit(float speed, Vector3 from, Vector3 to,bool walk=true)
	{
		UnitData = new MoveInfoData();
		UnitData.From = from;
		UnitData.To = to;
		UnitData.Speed = speed;
		// Duration in seconds; for example, 6 units at speed 3 gives 2 s.
		UnitData.SecendForReachTargetPos = Vector3.Distance(from, to) / speed;
		// DeltaAngle maps the yaw into -180..180, so 270 becomes -90 and easing to 0 turns the
		// short way.
		UnitData.Angle = Mathf.DeltaAngle(0f, PlayerTrans.localRotation.eulerAngles.y);
		UnitData.Arrived = false;
		UnitData.Inited = true;
		MovedTime = 0.0f;

		// When start and end are equal, the command ends at once without playing the walk
		// animation.
		if (UnitData.From == UnitData.To)
		{
			AllMoveEnd();
			return;
		}

		if (walk)
		{
			PlayerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Walk, false);
		}
	}
	//------------------------------------------------------------------------------
	//	Update
	//------------------------------------------------------------------------------
	protected override void Update()
	{
		base.Update();

		// Nothing moves until UnitInit has run, and OnDisable clears the flag again.
		if (!UnitData.Inited) { return; }

		MovedTime += DRTime.deltaTime[(int)DRTime.Group.Item];

		// 移動の制御
		Move(UnitData, ref PlayerCtrl.RefPlayerObj);

		if (UnitData.Arrived)
		{
			AllMoveEnd();
		}
	}
	//------------------------------------------------------------------------------
	//	OnDisable
	//------------------------------------------------------------------------------
	protected override void OnDisable()
	{
		base.OnDisable();
		UnitData.Inited = false;
	}

	//------------------------------------------------------------------------------
	//	キャラの移動処理
	//------------------------------------------------------------------------------
	protected void Move(MoveInfoData moveInfo, ref GameObject moveObj)
	{
		// Rate grows past 1 after the duration, and SmoothStep clamps it. The final frame
		// therefore lands exactly on To with yaw 0.
		float Rate = MovedTime / moveInfo.SecendForReachTargetPos;

		// SmoothStepで算出
		float X = Mathf.SmoothStep(moveInfo.From.x, moveInfo.To.x, Rate);
		float Z = Mathf.SmoothStep(moveInfo.From.z, moveInfo.To.z, Rate);
		// Rotation and position are written to the passed object, with height flattened to 0.
		moveObj.transform.localRotation = Quaternion.AngleAxis(Mathf.SmoothStep(UnitData.Angle, 0f, Rate), DRConstant.PlayerAxisUp);
		moveObj.transform.localPosition = new Vector3(X, 0.0f, Z);

		if (Rate >= 1.0f)
		{
			moveInfo.Arrived = true;

			if (DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Wait)
			{//待機フェーズ中ならユニット選択UIを表示する
				DRPlayerManager.Inst.ShowUnitSelectionUI(true);
			}
		}
	}
	/// <summary> 移動終了時の処理 </summary>
	private void AllMoveEnd()
	{
		PlayerCtrl.PopCmd();

		// 初期位置に戻る
		PlayerCtrl.RefreshStartPosX();

		if(PlayerCtrl.UnitData.DownAfterAS)
		{
			PlayerCtrl.ResetPlayerRotationAndShadow();
		}
	}
}
