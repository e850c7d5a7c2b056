/*
 * Plays the quest-start demo when the component is enabled: it instantiates the demo prefab,
 * starts its camera Animation or Animator, and hides the 3D battle cameras while the demo is
 * shown. The prefab stays hidden until InitializeSettingWait sees battle setup done, the enemy
 * introduction loaded and the skill cut-in loaded, and only then does IsPlayAnim turn on so Update
 * can poll for the end of the camera animation. When it ends, Update broadcasts
 * OnFinishedStartDemo and asks the phase manager for the battle-start phase, and OnDisable
 * restores the 3D cameras and destroys the instantiated demo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DRQuestStartDemoPhaseCtrl : DRPhaseCtrlBase {

	public UnityEngine.GameObject RefQuestStartObj { get; protected set; } // クエストスタートの画面全体が入っているオブジェクト.
	public List<Camera> Ref3DCameras { get; protected set; }

	public Animation DemoAnim { get; protected set; } // クエストスタートで使われているカメラのアニメーション.
	public Animator DemoAnimator { get; protected set; } // クエストスタートで使われているカメラのアニメーター.
	public Camera DemoCamera { get; protected set; } // クエストスタートで使われているカメラ.
	/// <summary>
	/// Gates Update: only the coroutine sets it to true, and it is cleared again once the end has
	/// been handled, so the finish broadcast happens once per run of the coroutine.
	/// </summary>
	private bool IsPlayAnim;

	//オブジェクトの機能が無効になった時
	void OnFinishScene()
	{
		// Cancelling pending invokes also drops a CameraOn that has not fired yet, so the delayed
		// camera switch-on cannot run after the scene is finished.
		IsPlayAnim = false;
		CancelInvoke ();
	}

	protected override void OnEnable() {
		base.OnEnable();

		RefQuestStartObj = DRUtility.Instantiate( DRBattleUtility.Inst.RefPrefQuestStartDemo,
			DRBattleUtility.Inst.RefDemoParent.transform );
		DemoAnim = RefQuestStartObj.GetComponentInChildren<Animation>();
		DemoAnimator = RefQuestStartObj.GetComponentInChildren<Animator>();
		// The Animation takes priority, and the Animator is only started when the prefab has no
		// Animation; Stop before Play makes playback start over.
		if (DemoAnim != null) {
			DemoAnim.Stop();
			DemoAnim.Play();
		} else if (DemoAnimator != null) {
			DemoAnimator.enabled = true;
			for( int i = 0; i < DemoAnimator.layerCount; i++ ) {
				// Replays, by hash, the state each Animator layer is currently in.
				DemoAnimator.Play( DemoAnimator.GetCurrentAnimatorStateInfo(i).nameHash );
			}
		}
		IsPlayAnim = false;

		DemoCamera = RefQuestStartObj.transform.FindChild("Main Camera").GetComponent<Camera>();
		Ref3DCameras = new List<Camera>();
		Ref3DCameras.Add( DRBattleUtility.Inst.Ref3DDefaultCamera );
		Ref3DCameras.Add( DRBattleUtility.Inst.Ref3DMiddleCamera );
		Ref3DCameras.Add( DRBattleUtility.Inst.Ref3DForegroundCamera );
		Ref3DCameras.Add( DRBattleUtility.Inst.Ref3DBackgroundCamera );
		foreach ( Camera GetCamera in Ref3DCameras )
		{
			// Hidden while the demo plays; OnDisable turns all four back on.
			GetCamera.camera.enabled = false;
		}

		TweenAlpha TmpAlpha = RefQuestStartObj.GetComponentInChildren<TweenAlpha>();
		TmpAlpha.value = 1;
		// Kept inactive until InitializeSettingWait has finished waiting, so nothing of the demo
		// shows during loading.
		NGUITools.SetActive( RefQuestStartObj, false );

		DRBattleUtility.Inst.BroadcastMessageForControllers( "ChangeBG", RefQuestStartObj, SendMessageOptions.DontRequireReceiver );

		StartCoroutine( InitializeSettingWait() );

		DRStandbyPhaseCtrl standbyPhaseCtrl = DRPhaseManager.Inst.GetComponent<DRStandbyPhaseCtrl>();
		if (standbyPhaseCtrl != null) {
			standbyPhaseCtrl.InitEnemyIntroduction ();
		}
	}

	protected IEnumerator InitializeSettingWait()
	{
		// Each wait polls once per frame, and the three waits run in order: the skill cut-in is
		// only initialized after the enemy introduction has loaded.
		while (DRBattleUtility.Inst.IsEndAllInitializeSetting == false)
		{
			yield return 0;
		}

		DRStandbyPhaseCtrl standbyPhaseCtrl = DRPhaseManager.Inst.GetComponent<DRStandbyPhaseCtrl>();
		while (standbyPhaseCtrl.EnemyIntroduction.IsLoaded == false )
		{
			yield return 0;
		}

		DRActivePhaseCtrl activePhaseCtrl = DRPhaseManager.Inst.GetComponent<DRActivePhaseCtrl>();
		activePhaseCtrl.InitSkillCutin();

		while (activePhaseCtrl.SkillCutin.IsLoaded == false )
		{
			yield return 0;
		}

		NGUITools.SetActive( RefQuestStartObj, true );
		IsPlayAnim = true;
		// The demo camera stays off until CameraOn, invoked on the next line, turns it on together
		// with the 2D cameras.
		DemoCamera.enabled = false;
		Invoke( "CameraOn", 0.1f ); //Midカメラのマスク部分のUIを先に書くように、Defaultカメラをちょっと遅らせる
		DRBattleUtility.Inst.BroadcastMessageForControllers( "OnQuestStartDemoStarted", SendMessageOptions.DontRequireReceiver );

		DRBGCtrl.Inst.PlayDemoEffect (DRQuestDemoCreator.DemoType.WaveStartEffect);
		DRBGCtrl.Inst.PlayDemoEffect(DRQuestDemoCreator.DemoType.BattleStart);
		DRBGCtrl.Inst.PlayDemoEffect(DRQuestDemoCreator.DemoType.MainEffect);

		// When video capture is on, any saved video title, metadata and quest ID keys are removed,
		// each only if present.
		if (DRTemporaryGameData.BattleStatusData.VideoCapturingType != DRTemporaryGameData.BattleStatusData.CapturingType.NoCapturing) {
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.LobiVideoTitleSaveKey)) {
				DRPlayerPrefs.DeleteKey (DRCommonUIUtility.LobiVideoTitleSaveKey);
			}
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.LobiVideoMetaDataSaveKey)) {
				DRPlayerPrefs.DeleteKey (DRCommonUIUtility.LobiVideoMetaDataSaveKey);
			}
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.LobiVideoQuestIDSaveKey)) {
				DRPlayerPrefs.DeleteKey (DRCommonUIUtility.LobiVideoQuestIDSaveKey);
			}
		}
	}

	protected void CameraOn()
	{
		DemoCamera.enabled = true;
		DRBattleUtility tmpInst = DRBattleUtility.Inst;
		tmpInst.Ref2DDefaultCamera.enabled = true; //装飾
		tmpInst.Ref2DMiddleCamera.enabled = true; //UI
		tmpInst.Ref2DForegroundCamera.enabled = true; //エフェクト
		tmpInst.Ref2DForegroundCamera.clearFlags = CameraClearFlags.Depth;	//エフェクトカメラの下は描画しない.
	}

	protected override void OnDisable() {
		base.OnDisable();
		DemoAnim = null;
		foreach ( Camera GetCamera in Ref3DCameras )
		{
			GetCamera.camera.enabled = true;
		}
		DemoCamera.enabled = false;

		Destroy( RefQuestStartObj );
	}

	protected override void Update() {
		if ( IsPlayAnim == false ) {
			return;
		}
		base.Update();

		// Continues when either checker reports finished; if the prefab has neither an Animation
		// nor an Animator, both return false and Update keeps returning here.
		if ( !IsFinishedCameraAnimation()
			&& !IsFinishedCameraAnimator()
			) {
			return;
		}

		// 終了処理.
		IsPlayAnim = false;
		DRBattleUtility.Inst.BroadcastMessageForControllers( "OnFinishedStartDemo", gameObject, SendMessageOptions.DontRequireReceiver );
		DRPhaseManager.Inst.StartBattleStartPhase();
	}

	private bool IsFinishedCameraAnimation()
	{
		if ( DemoAnim == null ) {
			return false;
		}
		return !DemoAnim.isPlaying;
	}
	private bool IsFinishedCameraAnimator()
	{
		if ( DemoAnimator == null ) {
			return false;
		}
		for( int i = 0; i < DemoAnimator.layerCount; i++ ) {
			// Example: with layers at normalizedTime 1.0 and 0.8, the second layer makes this
			// return false; the method returns true only when every layer has reached 1.0, and at
			// once when there are no layers.
			if( DemoAnimator.GetCurrentAnimatorStateInfo(i).normalizedTime < 1.0f ) {
				return false;
			}
		}
		return true;
	}
}
