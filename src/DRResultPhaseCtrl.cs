/*
 * Sets up the battle result screen in one pass when the component is enabled, then disables itself
 * so Update does not run. It logs each player's unit data, resets gauges, icons, shield skills and
 * attack boosts, broadcasts OnResultStarted, instantiates the end demo prefab and starts it with
 * the phase manager's 3D camera, turns off the four 3D cameras, gives each player a scripted move
 * and starts the win BGM. Teardown is left to OnFinishScene, which turns the 3D cameras back on,
 * destroys the demo and hides the phase UI, since OnDisable here only calls the base.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRResultPhaseCtrl : DRPhaseCtrlBase {

	[SerializeField]
	private GameObject RefTestQuestEndDemoPf;
	/// <summary>
	/// One entry per player slot, matched by index to DRPlayerManager.RefPlayerCtrls, so the array
	/// needs an entry for each slot that holds a player.
	/// </summary>
	[SerializeField]
	private PlayerActionParam[] PlayerActionParams;

	/// <summary>
	/// Shared turn end time for every player in the result demo; AnimStartBeforeTurnEnd is
	/// subtracted from it to get the time passed as the third argument of the move command.
	/// </summary>
	[SerializeField]
	private float TurnEndTime;
	[SerializeField]
	private float AnimStartBeforeTurnEnd;

	private GameObject TestQuestEndDemoObj;
	private DRQuestEndDemo QuestEndDemo;	// リザルト演出の情報.

	//オブジェクトの機能が無効になった時
	protected void OnFinishScene()
	{
		List<Camera> cameras = new List<Camera>();
		cameras.Add( DRBattleUtility.Inst.Ref3DCameraObj.GetComponentInChildren<Camera>() );
		cameras.Add( DRBattleUtility.Inst.Ref3DMiddleCameraObj.GetComponentInChildren<Camera>() );
		cameras.Add( DRBattleUtility.Inst.Ref3DForegroundCameraObj.GetComponentInChildren<Camera>() );
		cameras.Add( DRBattleUtility.Inst.Ref3DBackgroundCameraObj.GetComponentInChildren<Camera>() );
		foreach ( Camera camera in cameras )
		{
			camera.enabled = true;
		}

		DestroyEndDemo();
		NGUITools.SetActive( RefPhaseUIObj, false );
	}
	// プレイヤーのアクション情報.
	[System.Serializable]
	private class PlayerActionParam
	{
		public float PosX;
		public float PosZ;
		public float RotY;
		public float TurnStartTime;
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		//プレイヤーの情報を保存.
		foreach(DRPlayerCtrl player in DRPlayerManager.Inst.RefPlayerCtrls)
		{
			if(player == null) continue;
			DRTemporaryGameData.DRActionLogData.SetUsedUnitInfo(player.UnitData.ID,
			                                            player.UnitData.UnitBase.ID,
			                                            player.UnitData.HP,
			                                            player.UnitData.Attack, 
			                                            player.NowSortOrder);
		}

		//アイコンの表示を消す.
		DRPlayerManager playerManager = DRPlayerManager.Inst;
		// Like the loop above, empty RefPlayerCtrls entries are skipped.
		for( int i = 0; i < playerManager.RefPlayerCtrls.Length; i ++ ) {
			if( playerManager.RefPlayerCtrls[i] == null ) continue;
			playerManager.RefPlayerCtrls[i].ResetActiveGauge( false );
			playerManager.RefPlayerCtrls[i].FadeInFaceIconColor();
		}

		//盾スキルのリセット.
		DRShieldSkillManager.Inst.AllReset();

		//アイコンの表示を消す.
		DRPlayerManager.Inst.HideEnduranceIcon();
		DRPlayerManager.Inst.HideBindIcon();
		DRPlayerManager.Inst.UnbindTimeCtrl.Finish();
		DRPlayerManager.Inst.ElementCounterShieldCtrl.Finish();
		DRPlayerManager.Inst.HideIncreaseWaitTimeIcon();
		DRPlayerManager.Inst.HideSlowPlayerIcon();
		DRPlayerManager.Inst.HideDecreaseShotChangeTimeIcon();

		//属性強化のリセット.
		DRReinforceAttackManager.Inst.AllReset();

		//UI系で消していないものをここで消しておく.
		//属性強化のリセットで属性強化のUIを消すため、その後に実行.
		DRPlayerManager.Inst.ShowUnitSelectionUI( false );

		// バトルの共通UIの表示設定を行います
		DRBattleUtility.Inst.InitializeCommonUIBattleSettingOnResult();

		// 各コントロールへの通知.
		DRBattleUtility.Inst.BroadcastMessageForControllers( "OnResultStarted", SendMessageOptions.DontRequireReceiver );

		// リザルト演出の準備.
		TestQuestEndDemoObj = DRUtility.Instantiate( RefTestQuestEndDemoPf, DRPhaseManager.Inst.TestDemoParent.transform );
		QuestEndDemo = TestQuestEndDemoObj.GetComponent<DRQuestEndDemo>();
		QuestEndDemo.StartDemo( DRPhaseManager.Inst.Ref3DCamera );

		DRBGCtrl.Inst.PlayDemoEffect(DRQuestDemoCreator.DemoType.BattleEnd);
		DRBGCtrl.Inst.StopDemoEffect(DRQuestDemoCreator.DemoType.BattleLoop);

		List<Camera> cameras = new List<Camera>();
		cameras.Add( DRBattleUtility.Inst.Ref3DCameraObj.GetComponentInChildren<Camera>() );
		cameras.Add( DRBattleUtility.Inst.Ref3DMiddleCameraObj.GetComponentInChildren<Camera>() );
		cameras.Add( DRBattleUtility.Inst.Ref3DForegroundCameraObj.GetComponentInChildren<Camera>() );
		cameras.Add( DRBattleUtility.Inst.Ref3DBackgroundCameraObj.GetComponentInChildren<Camera>() );
		foreach( Camera camera in cameras ) {
			camera.enabled = false;
		}

		for(int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; ++i)
		{
			if(DRPlayerManager.Inst.RefPlayerCtrls[i] == null) continue;
			// Example: TurnEndTime 2.0 and AnimStartBeforeTurnEnd 0.5 pass 2.0 and 1.5; the target
			// position takes PosX and PosZ with Y fixed at 0.
			DRPlayerManager.Inst.RefPlayerCtrls[i].SetQuestEndDemoMoveCmd(PlayerActionParams[i].TurnStartTime,
																		  TurnEndTime, TurnEndTime - AnimStartBeforeTurnEnd, 
																		  new Vector3(PlayerActionParams[i].PosX,0,PlayerActionParams[i].PosZ),
																		  PlayerActionParams[i].RotY);
		}

		//BGMを再生.
		DRData.DRDataQuest nowQuest = DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest;
		// WinBgmId is nullable: without one, the default win track is used, switched to the second
		// track when at least one special clear condition succeeded; otherwise the quest's own win
		// BGM plays.
		if( nowQuest.WinBgmId == null )
		{
			string bgm = "BGM_Battle_Win00";
			// 特殊クリア条件を達成していれば別のBGM.
			if (0 < DRBattleUtility.Inst.SpecialClearConditionManager.GetSucceedSpecialClearConditionIDs().Length) {
				bgm = "BGM_Battle_Win01";
			}
			SysGame.Sound.PlayBGM( bgm, 1.0f );
		} else {
			SysGame.Sound.PlayWinBGM( nowQuest.WinBgmId.Value );
		}

		//ヒットコンボの表示者をSEリストに反映
		DRHitComboManager.Inst.OnResultStarted();

		NGUITools.SetActive( RefPhaseUIObj, true );

		// Disabling here runs OnDisable, which only calls the base, so the result UI and the end
		// demo stay up until OnFinishScene or DestroyEndDemo removes them.
		this.enabled = false;
	}


	protected override void OnDisable()
	{
		base.OnDisable();
	}

	protected override void Update()
	{
		 base.Update();
	}

	#region リザルト演出関連.
	public void DestroyEndDemo() {
		Destroy( TestQuestEndDemoObj );
		// Cleared so the field no longer refers to the destroyed demo object.
		TestQuestEndDemoObj = null;
	}
	#endregion
}
