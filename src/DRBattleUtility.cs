/*
 * Acts as the battle scene's shared hub, reached through the static Inst and holding
 * Inspector-assigned references to the scene's cameras, UI panels and parent objects. Other battle
 * code reads those references through read-only properties, and it also uses the helpers here:
 * nearest-target searches, shot launch positions and the damage-amplify owner checks. OnStartScene
 * and OnFinishScene are private and not Unity messages, so they run only when sent by name. They
 * bracket a battle: the first resets the 3D cameras, reactivates the shot and item parents and
 * loads the effect and voice options, and the second destroys what the battle spawned. A static
 * shot-viewer flag survives the scene push in StartShotViewer, which lets OnStartScene build or
 * remove the red and blue marker cubes.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;


public class DRBattleUtility : MonoBehaviour
{
	#region シリアライズ変数

	/// <summary>
	/// Every Ref* field below is set in the Inspector and exposed unchanged through a matching
	/// read-only property. Nothing in this class checks them for null, so a field left unassigned
	/// only fails when the code that uses it runs.
	/// </summary>
	[SerializeField]
	protected GameObject RefRootCtrlParentObj;

	[SerializeField]
	protected Transform RefRootShotParentTrans;

	[SerializeField]
	protected Transform RefRootShotHitParentTrans;

	[SerializeField]
	protected Transform RefRootShotEffectTrans;

	[SerializeField]
	protected GameObject RefRoot2DItemParentObj;
	
	[SerializeField]
	protected GameObject RefRoot3DCameraObj;

	[SerializeField]
	protected GameObject RefRoot3DMiddleCameraObj;

	[SerializeField]
	protected GameObject RefRoot3DForegroundCameraObj;

	[SerializeField]
	protected GameObject RefRoot3DBackgroundCameraObj;

	[SerializeField]
	protected GameObject RefRootPlayerParentObj;

	[SerializeField]
	protected GameObject RefRootSkill2DParentObj;

	[SerializeField]
	protected GameObject RefRootSkill3DParentObj;

	[SerializeField]
	protected GameObject RefRootSkillStartPopParentObj;

	[SerializeField]
	protected GameObject RefRootUnitDropTargetObj;

	[SerializeField]
	protected GameObject RefRootUnitSoulIconObj;

	[SerializeField]
	protected Transform RefRootItemParentTrans;

	[SerializeField]
	protected GameObject RefRootEquipItemIconObj;

	[SerializeField]
	protected GameObject RefRootPrefQuestStartDemo;

	[SerializeField]
	protected GameObject RefRootDemoParent;

	[SerializeField]
	protected GameObject RefRootDemo2DParent;
	
	[SerializeField]
	protected GameObject RefWaveNumLabelPf;
	
	[SerializeField]
	protected GameObject RefRootTemp2DDefaultObj;

	[SerializeField]
	protected GameObject RefRootTemp2DMiddleObj;

	[SerializeField]
	protected GameObject RefRootTemp2DForegroundObj;

	[SerializeField]
	protected UIPanel RefRoot2DDefaultUIPanel;

	[SerializeField]
	protected UIPanel RefRoot2DMiddleUIPanel;

	[SerializeField]
	protected UIPanel RefRoot2DForegroundUIPanel;

	[SerializeField]
	protected Camera	RefRoot2DDefaultCamera;

	[SerializeField]
	protected Camera	RefRoot2DMiddleCamera;

	[SerializeField]
	protected Camera	RefRoot2DForegroundCamera;

	[SerializeField]
	protected GameObject RefRootBattleTrashParentObj;

	[SerializeField]
	protected Transform RefRootSkillRangeParentTrans;

	[SerializeField]
	protected Transform RefRootEnemiesShadowParentTrans;

	[SerializeField]
	protected Transform RefRootTargetIconParentTrans;

	[SerializeField]
	protected GameObject RefUnitShadowObj;

	[SerializeField]
	protected GameObject RefRootFeverEffectParentObj;

	[SerializeField]
	protected Camera	RefRoot3DDefaultCamera;

	[SerializeField]
	protected Camera	RefRoot3DMiddleCamera;

	[SerializeField]
	protected Camera	RefRoot3DForegroundCamera;

	[SerializeField]
	protected Camera	RefRoot3DBackgroundCamera;

	#endregion

	#region フィールド変数

	/// <summary>
	/// Created in Awake, so each instance holds its own manager, and it is reachable through
	/// SpecialClearConditionManager.
	/// </summary>
	private DRSpecialClearConditionManager SpccManager;

	#endregion

	#region プロパティ

	/// <summary>
	/// Assigned in Awake with no guard. If two instances wake, the later one replaces the earlier,
	/// and the value is never cleared when the object is destroyed.
	/// </summary>
	public static DRBattleUtility Inst { get; protected set; }

	#region 外部参照
	public GameObject	RefCtrlParentObj 			{ get{ return this.RefRootCtrlParentObj; } }

	public Transform	RefShotParentTrans			{ get{ return this.RefRootShotParentTrans; } }

	public Transform	RefShotHitParentTrans		{ get{ return this.RefRootShotHitParentTrans; } }

	public Transform	RefShotEffectTrans			{ get{ return this.RefRootShotEffectTrans; } }

	public GameObject	Ref2DItemParentObj			{ get{ return this.RefRoot2DItemParentObj; } }

	public GameObject	Ref3DCameraObj				{ get{ return this.RefRoot3DCameraObj; } }

	public GameObject	Ref3DMiddleCameraObj		{ get{ return this.RefRoot3DMiddleCameraObj; } }

	public GameObject	Ref3DForegroundCameraObj	{ get{ return this.RefRoot3DForegroundCameraObj; } }

	public GameObject	Ref3DBackgroundCameraObj	{ get{ return this.RefRoot3DBackgroundCameraObj; } }

	public GameObject	RefPlayerParentObj			{ get{ return this.RefRootPlayerParentObj; } }

	public GameObject	RefSkill2DParentObj			{ get{ return this.RefRootSkill2DParentObj; } }

	public GameObject	RefSkill3DParentObj			{ get{ return this.RefRootSkill3DParentObj; } }

	public GameObject	RefSkillStartPopParentObj	{ get{ return this.RefRootSkillStartPopParentObj; } }

	public GameObject	RefUnitDropTargetObj		{ get{ return this.RefRootUnitDropTargetObj; } }

	public GameObject	RefUnitSoulIconObj			{ get{ return this.RefRootUnitSoulIconObj; } }

	public Transform	RefItemParentTrans			{ get{ return this.RefRootItemParentTrans; } }

	public GameObject	RefEquipItemIconObj			{ get{ return this.RefRootEquipItemIconObj; } }

	public GameObject	RefPrefQuestStartDemo		{ get{ return this.RefRootPrefQuestStartDemo; } }

	public GameObject	RefDemoParent				{ get{ return this.RefRootDemoParent; } }

	public GameObject	RefDemo2DParent				{ get{ return this.RefRootDemo2DParent; } }
	
	public GameObject	RefWaveNumLabel				{ get{ return this.RefWaveNumLabelPf; } }

	public GameObject	RefTemp2DDefaultObj			{ get{ return this.RefRootTemp2DDefaultObj; } }

	public GameObject	RefTemp2DMiddleObj			{ get{ return this.RefRootTemp2DMiddleObj; } }

	public GameObject	RefTemp2DForegroundObj		{ get{ return this.RefRootTemp2DForegroundObj; } }

	public UIPanel		Ref2DDefaultUIPanel			{ get{ return this.RefRoot2DDefaultUIPanel; } }

	public UIPanel		Ref2DMiddleUIPanel			{ get{ return this.RefRoot2DMiddleUIPanel; } }

	public UIPanel		Ref2DForegroundUIPanel		{ get{ return this.RefRoot2DForegroundUIPanel; } }
	
	public Camera		Ref2DDefaultCamera			{ get{ return this.RefRoot2DDefaultCamera; } }

	public Camera		Ref2DMiddleCamera			{ get{ return this.RefRoot2DMiddleCamera; } }

	public Camera		Ref2DForegroundCamera		{ get{ return this.RefRoot2DForegroundCamera; } }

	public GameObject	RefBattleTrashParentObj		{ get{ return this.RefRootBattleTrashParentObj; } }

	public Transform	RefSkillRangeParentTrans	{ get{ return this.RefRootSkillRangeParentTrans; } }

	public Transform	RefEnemiesShadowParentTrans	{ get{ return this.RefRootEnemiesShadowParentTrans; } }

	public Transform	RefTargetIconParentTrans	{ get{ return this.RefRootTargetIconParentTrans; } }

	public GameObject	RefUnitShadow				{ get{ return this.RefUnitShadowObj; } }

	public GameObject	RefFeverEffectParentObj		{ get{ return this.RefRootFeverEffectParentObj; } }

	public Camera		Ref3DDefaultCamera			{ get{ return this.RefRoot3DDefaultCamera; } }

	public Camera		Ref3DMiddleCamera			{ get{ return this.RefRoot3DMiddleCamera; } }

	public Camera		Ref3DForegroundCamera		{ get{ return this.RefRoot3DForegroundCamera; } }

	public Camera		Ref3DBackgroundCamera		{ get{ return this.RefRoot3DBackgroundCamera; } }

	public DRSpecialClearConditionManager SpecialClearConditionManager { get{ return this.SpccManager; } }

	/// <summary>
	/// Counts only direct children of the shot parent. Children removed with Destroy, as in
	/// ClearAllShots, are still counted until Unity actually destroys them at the end of the frame.
	/// </summary>
	public bool			AreAllShotsClear 			{ get{ return (RefShotParentTrans.childCount <= 0); } }
	
	#endregion

	/// <summary>バトル中の各種データの初期化処理が全て終わっているか</summary>
	public bool			IsEndAllInitializeSetting
	{
		get
		{
			// Each manager is read once into a local, so the null test and the flag reads below
			// see the same instances.
			DREnemyManager			enemyMng	= DREnemyManager.Inst;
			DRPlayerManager			playerMng	= DRPlayerManager.Inst;
			DRBGCtrl				bgCtrl		= DRBGCtrl.Inst;
			DRPhaseManager			phaseMng	= DRPhaseManager.Inst;
			DRObjectRecycleManager	objReMng	= DRObjectRecycleManager.Inst;
			DRBattleItemManager		itemMng		= DRBattleItemManager.Inst;

			// A manager that has not woken yet reports the battle as not ready rather than
			// throwing.
			if (enemyMng  == null ||
				playerMng == null ||
				bgCtrl    == null ||
				phaseMng  == null ||
				objReMng  == null ||
				itemMng   == null)
			{
				return false;
			}

			// The phase manager is judged by IsLoadedSound, while the others report
			// IsEndInitializeSetting. The && chain stops at the first manager that is not ready.
			bool bRet = enemyMng.IsEndInitializeSetting &&
						playerMng.IsEndInitializeSetting &&
						bgCtrl.IsEndInitializeSetting &&
						phaseMng.IsLoadedSound &&
						objReMng.IsEndInitializeSetting &&
						itemMng.IsEndInitializeSetting;

			return bRet;
		}
	}

	/// <summary>アクティブ状態の進捗更新処理が可能かどうか</summary>
	/// <remarks>
	/// [アクティブのタイミング]
	///  ・プレイヤーのユニットリーダーのスキル発動が終わっていて
	///  ・プレイヤーのユニットの装備スキル発動が終わっていて
	///  ・バトルフェイズがアクティブの状態で
	///  ・アクティブ操作可能なプレイヤーユニットがいて
	///  ・動的な敵スキルが使われていない
	/// 場合にアクティブタイムの進捗を更新
	/// </remarks>
	public bool			IsCanUpdateActiveTimer
	{
		get
		{
			// The checks run in order and the first failing one returns false. PauseActiveTime is
			// also checked, although the remarks do not list it. None of the singletons are
			// null-checked here, so this must only be read once the managers exist.
			if (!DRPlayerManager.Inst.IsInitLeaderSkill)
			{
				return false;
			}


			if (!DRPlayerManager.Inst.IsInitEquipmentSkill)
			{
				return false;
			}


			if (DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active)
			{
				return false;
			}


			if (DRPlayerManager.Inst.ActivePlayerCtrl == null)
			{
				return false;
			}


			if (DREnemyManager.Inst.IsUseStaticSkill)
			{
				return false;
			}


			if (DRPlayerManager.Inst.PauseActiveTime)
			{
				return false;
			}


			return true;
		}
	}

	/// <summary>
	/// ショット確認モード
	/// </summary>
	static public bool IsShotViewerMode { get; set; }
	
	/// <summary>
	/// 3Dキャラクタ/ショット座標 と 2D座標 のズレを表示するダミーの立方体
	/// </summary>
	public GameObject DummyObj { get; set; }
	public GameObject DummyObj2 { get; set; }

	/// <summary>
	/// ショット確認シーンの表示（通常時OFF）
	/// </summary>
	static public void StartShotViewer()
	{
		if (DRSceneTransCtrl.Inst == null)
		{
			return ;
		}

		// The flag is set before the scene push, so OnStartScene in the new scene sees viewer mode
		// and creates the dummy cubes.
		IsShotViewerMode = true;
		// The callback receives the loaded scene root and switches off its phase, player and enemy
		// controllers, the spawn pools, the 3D player part and the common 2D UI by hierarchy path.
		// It then attaches DebugShotViewer, so the viewer runs without the normal battle flow.
		DRSceneTransCtrl.Inst.PushScene( "BattleScene", (scene) =>
		{
			scene.transform.FindChild("Controllers/Phase").gameObject.SetActive(false);
			scene.transform.FindChild("Controllers/Player").gameObject.SetActive(false);
			scene.transform.FindChild("Controllers/Enemy").gameObject.SetActive(false);
			scene.transform.FindChild("SpawnPools").gameObject.SetActive(false);
			scene.transform.FindChild("X2000 - 3D/Part - Players").gameObject.SetActive(false);
			scene.transform.FindChild("X4000 - 2DCommonUI/2DUI").gameObject.SetActive(false);
			scene.AddComponent<DebugShotViewer>();
		},
		DRFadeManager.FadeType.DarkFade );
	}


	/// <summary>
	/// Local position of the near-side marker, shared by OnStartScene and the two EnableShotViewer*
	/// methods.
	/// </summary>
	static private Vector3 DummyPlayerPos = new Vector3(0.0f, 0.0f, -7.0f);


	/// <summary>
	/// Local position of the far-side marker, which is turned 180 degrees about Y when placed by
	/// the EnableShotViewer* methods.
	/// </summary>
	static private Vector3 DummyEnemyPos = new Vector3(0.0f, 0.0f, 3.0f);


	/// <summary>
	/// Places DummyObj on the near side facing forward and DummyObj2 on the far side turned around.
	/// It relies on both dummies having been set by OnStartScene in viewer mode, otherwise DummyObj
	/// is null.
	/// </summary>
	public void EnableShotViewerPlayerPos()
	{
		DummyObj.transform.localPosition = DummyPlayerPos;
		DummyObj.transform.localRotation = Quaternion.identity;
		DummyObj2.transform.localPosition = DummyEnemyPos;
		DummyObj2.transform.localRotation = Quaternion.Euler( new Vector3(0.0f, 180.0f, 0.0f) );
	}


	/// <summary>
	/// Mirror of EnableShotViewerPlayerPos: the two dummies swap places, so DummyObj2 takes the
	/// near side and DummyObj the far, turned side.
	/// </summary>
	public void EnableShotViewerEnemyPos()
	{
		DummyObj2.transform.localPosition = DummyPlayerPos;
		DummyObj2.transform.localRotation = Quaternion.identity;
		DummyObj.transform.localPosition = DummyEnemyPos;
		DummyObj.transform.localRotation = Quaternion.Euler( new Vector3(0.0f, 180.0f, 0.0f) );
	}

	/// <returns>戦闘エフェクトを生成するかどうか</returns>
	public bool IsCreateEffectFromReductionOption	{ get; private set; }


	/// <returns>音声を有効にするかどうか</returns>
	public bool IsPlayVoiceFromReductionOption		{ get; private set; }

	#endregion

	#region コンポーネント標準関数

	/// <summary>
	/// Runs before any OnStartScene call on this object, so Inst and the clear-condition manager
	/// exist by the time the scene starts.
	/// </summary>
	private void Awake()
	{
		Inst = this;
		
		SpccManager = new DRSpecialClearConditionManager();
	}

	
	// Use this for initialization
	private void OnStartScene()
	{
		/*
		 * メモ：3D背景用、3Dカメラをオンオフさせた時に
		 * 		 CC2Cameraのパーティクルアニメが強制戻しされないように関連componentを削除しておく
		 */
		{
			// Object.Destroy removes these components only at the end of the frame, so they are
			// still attached during the rest of this method.
			DestroyCameraAnimComp(Ref3DCameraObj);
			DestroyCameraAnimComp(Ref3DMiddleCameraObj);
			DestroyCameraAnimComp(Ref3DForegroundCameraObj);
			DestroyCameraAnimComp(Ref3DBackgroundCameraObj);
			
			DestroyAnimComp(Ref3DDefaultCamera);
			DestroyAnimComp(Ref3DMiddleCamera);
			DestroyAnimComp(Ref3DForegroundCamera);
			DestroyAnimComp(Ref3DBackgroundCamera);
			
			// After their animation components are gone, the four camera rigs are given the same
			// default local position and rotation.
			Ref3DCameraObj.transform.localPosition				= DRConstant.Battle3DCameraDefaultPosition;
			Ref3DMiddleCameraObj.transform.localPosition		= DRConstant.Battle3DCameraDefaultPosition;
			Ref3DForegroundCameraObj.transform.localPosition	= DRConstant.Battle3DCameraDefaultPosition;
			Ref3DBackgroundCameraObj.transform.localPosition	= DRConstant.Battle3DCameraDefaultPosition;
			
			Ref3DCameraObj.transform.localRotation				= DRConstant.Battle3DCameraDefaultRotation;
			Ref3DMiddleCameraObj.transform.localRotation		= DRConstant.Battle3DCameraDefaultRotation;
			Ref3DForegroundCameraObj.transform.localRotation	= DRConstant.Battle3DCameraDefaultRotation;
			Ref3DBackgroundCameraObj.transform.localRotation	= DRConstant.Battle3DCameraDefaultRotation;
		}

		/*
		 * 2Dと3Dの操作・エフェクトで衝突（ネタ：加速で切り裂かれる）するように
		 * カメラ内にある各Camera.transform情報を初期化する
		 */ 
		{
			// Each Camera under a rig is reset to the rig's origin, with identity rotation and
			// unit scale, so all four layers render from the same transform.
			ResetBattle3DCamera(Ref3DDefaultCamera);
			ResetBattle3DCamera(Ref3DMiddleCamera);
			ResetBattle3DCamera(Ref3DForegroundCamera);
			ResetBattle3DCamera(Ref3DBackgroundCamera);
		}

		// These parents are switched off in OnFinishScene or elsewhere, and they must be active
		// again before shots, hits, effects and items are spawned under them.
		RefShotEffectTrans	.gameObject.SetActive( true );
		RefShotParentTrans	.gameObject.SetActive( true );
		RefShotHitParentTrans.gameObject.SetActive( true );
		RefItemParentTrans	.gameObject.SetActive( true );
		RefTemp2DDefaultObj	.SetActive( true );
		RefTemp2DMiddleObj	.SetActive( true );

		// 特定のUtilityからのオプションによる設定がされていなかったらゲーム側から値を入れる
		InitIsCreateEffectFromReductionOption();
		// InitIsPlayVoiceFromReductionOption is public, so other code can call it again to reread
		// the voice setting.
		InitIsPlayVoiceFromReductionOption();

		// NGUI call that releases draw calls which are not active, which clears those left by the
		// previous scene.
		UIDrawCall.ReleaseInactive();

		// With no current quest the hint hash keeps its previous value, which is string.Empty for
		// a fresh instance.
		if (DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest != null)
		{
			HintsAndTipsPageHash = DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Group.HintsAndTipsPageHash;
			DRCommonUIUtility.SettingOrca(HintsAndTipsPageHash, DRData.DRDataManager.Instance.UserManager.Player, null);
		}

		// ショット確認モードは球体を設置する
		if (IsShotViewerMode)
		{
			// Looks for a dummy left by an earlier viewer run under the 3D camera's parent and
			// reuses it, which avoids stacking duplicates when the viewer scene is reopened.
			Transform componentTransform = Ref3DCameraObj.transform.parent.FindChild("DummyObj");
			if (componentTransform == null)
			{
				// Built as an empty parent with a child cube tilted 45 degrees about X. The cube
				// is put on the "3DBackground" layer and colored red; DummyObj2 below gets the
				// same setup in blue.
				DummyObj = new GameObject("DummyObj");
				DummyObj.transform.SetParent(Ref3DCameraObj.transform.parent, false);
				GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
				cube.name = "cube";
				cube.transform.Rotate(45.0f, 0.0f, 0.0f);
				cube.transform.SetParent(DummyObj.transform, false);
				cube.layer = LayerMask.NameToLayer( "3DBackground" );
				cube.renderer.material.color = new Color(1.0f, 0.0f, 0.0f);
				cube.renderer.material.shader = Shader.Find("BRASALIO/Common/VertexColored");
			} 
			else
			{
				DummyObj  = componentTransform.gameObject;
			}
			// Both the reused and the new dummy are moved to the player-side position with no
			// rotation.
			DummyObj.transform.localPosition = DummyPlayerPos;			
			DummyObj.transform.localRotation = Quaternion.identity;


			componentTransform = Ref3DCameraObj.transform.parent.FindChild("DummyObj2");
			if (componentTransform == null)
			{
				DummyObj2 = new GameObject("DummyObj2");
				DummyObj2.transform.SetParent(Ref3DCameraObj.transform.parent, false);
				GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
				cube.name = "cube";
				cube.transform.Rotate(45.0f, 0.0f, 0.0f);
				cube.transform.SetParent(DummyObj2.transform, false);
				cube.layer = LayerMask.NameToLayer( "3DBackground" );
				cube.renderer.material.color = new Color(0.0f, 0.0f, 1.0f);
				cube.renderer.material.shader = Shader.Find("BRASALIO/Common/VertexColored");
			} 
			else
			{
				DummyObj2  = componentTransform.gameObject;
			}
			DummyObj2.transform.localPosition = DummyEnemyPos;			
			// DummyObj2 gets identity rotation here, while EnableShotViewerPlayerPos later turns
			// it 180 degrees about Y.
			DummyObj2.transform.localRotation = Quaternion.identity;			
		}
		else
		{
			Transform componentTransform = Ref3DCameraObj.transform.parent.FindChild("DummyObj");
			if (componentTransform != null)
			{
				// DestroyImmediate removes the leftover dummies at once, so a FindChild for them
				// later in the same frame no longer finds them.
				DestroyImmediate(componentTransform.gameObject);
			}
			componentTransform = Ref3DCameraObj.transform.parent.FindChild("DummyObj2");
			if (componentTransform != null)
			{
				DestroyImmediate(componentTransform.gameObject);
			}
		}
	}


	// Update is called once per frame
	private void Update()
	{
	}
	
	private void DestroyCameraAnimComp(GameObject cameraObj)
	{
		// Removes the DRCameraAnimCtrl component from a camera rig, if one is present, and does
		// nothing when there is none.
		var animComp = cameraObj.GetComponent<DRCameraAnimCtrl>();
		if (animComp != null) {
			Object.Destroy(animComp);
			animComp = null;
		}
	}
	
	private void DestroyAnimComp(Camera cam)
	{
		// Same as DestroyCameraAnimComp, but it removes the legacy Animation component from a
		// Camera's own GameObject.
		var animComp = cam.GetComponent<Animation>();
		if (animComp != null) {
			Object.Destroy(animComp);
			animComp = null;
		}
	}
	
	private void ResetBattle3DCamera(Camera cam)
	{
		cam.transform.localPosition = Vector3.zero;
		cam.transform.localRotation = Quaternion.identity;
		cam.transform.localScale	= Vector3.one;
	}

	/// <summary>
	/// Also private and not a Unity message. The clears use Destroy, so the children vanish only at
	/// the end of the frame, and the parents themselves stay active except for the two hidden
	/// below.
	/// </summary>
	private void OnFinishScene()
	{
		ClearAllShotEffects();
		ClearAllShotHits();
		ClearAllShots();
		ClearAllItems();
		ClearAll2DTempObj();
		ClearAllTrashObj();

		RefSkillRangeParentTrans		.gameObject.SetActive( false );
		// This hides the parent of the target icon root, not the root itself, so everything under
		// that parent disappears.
		RefTargetIconParentTrans.parent	.gameObject.SetActive( false );

		UIDrawCall.ReleaseInactive();
	}
	
	/// <summary>
	///  戦闘エフェクトを生成するかどうかのPlayerPrefsをチェックして初期化
	/// </summary>
	private void InitIsCreateEffectFromReductionOption()
	{
		// 特定のUtilityからのオプションによる設定がされていなかったらゲーム側から値を入れる
		if (!DRPlayerPrefs.HasKey(DRCommonUIUtility.IsCreateBattleEffectSaveKey))
		{
			// A missing key is saved as 1, so a fresh install creates battle effects.
			DRPlayerPrefs.SetInt(DRCommonUIUtility.IsCreateBattleEffectSaveKey, 1);
			DRPlayerPrefs.Save();
		}
		
		// 戦闘エフェクトフラグを更新
		IsCreateEffectFromReductionOption = (DRPlayerPrefs.GetInt(DRCommonUIUtility.IsCreateBattleEffectSaveKey) == 1);
	}

	/// <summary>
	///  音声を有効にするかどうかのPlayerPrefsをチェックして初期化
	/// </summary>
	public void InitIsPlayVoiceFromReductionOption()
	{
		// 特定のUtilityからのオプションによる設定がされていなかったらゲーム側から値を入れる
		if (!DRPlayerPrefs.HasKey(DRCommonUIUtility.ExclusiveUseVoiceSaveKey))
		{
			// Same defaulting as for effects: with no saved key, voice is stored as on (1) and
			// written out.
			DRPlayerPrefs.SetInt(DRCommonUIUtility.ExclusiveUseVoiceSaveKey, 1);
			DRPlayerPrefs.Save();
		}
		
		// ボイスフラグを更新
		IsPlayVoiceFromReductionOption = (DRPlayerPrefs.GetInt(DRCommonUIUtility.ExclusiveUseVoiceSaveKey) == 1);
	}

	public void BroadcastMessageForControllers(string methodName, SendMessageOptions options)
	{
		// BroadcastMessage reaches RefCtrlParentObj and all its descendants. The options decide
		// whether a missing receiver raises an error.
		RefCtrlParentObj.BroadcastMessage(methodName, options);
	}

	public void BroadcastMessageForControllers(string methodName, object parameter, SendMessageOptions options)
	{
		RefCtrlParentObj.BroadcastMessage(methodName, parameter, options);
	}

	#endregion

	#region UpdateEventManage処理

	/// <summary>UpdateからDRBattleUtilityの関数オブジェクトを呼ぶ処理定義</summary>
	public delegate void BattleUtilityUpdateDelegate();

	/// <summary>UpdateからDRBattleUtilityの関数呼ぶイベント</summary>
  	public event BattleUtilityUpdateDelegate BattleUtilityUpdateEventHandler
	{
		// Subscriptions are forwarded to the private backing event below; outside code can add and
		// remove handlers but cannot raise it.
		add		{ _battleUtilityUpdateEventHandler += value; }
		remove	{ _battleUtilityUpdateEventHandler -= value; }
	}

	private event BattleUtilityUpdateDelegate _battleUtilityUpdateEventHandler;
	

	#endregion


	#region その他のメソッド
    /// <summary>
    /// PosH and PosW are grid offsets that are shifted into the BattleFields array. For example,
    /// PosH 0 and PosW 0 read FieldInfo[2, 1]. Values below -2 or -1, or past the array's bounds,
    /// throw IndexOutOfRangeException.
    /// </summary>
    public Vector3 GetEnemyArrangePos( int PosH, int PosW )
    {
		DRDataBattleField[,] FieldInfo = DRData.DRDataManager.Instance.MiscManager.BattleFields;
        return FieldInfo[ PosH + 2, PosW + 1 ].Pos; ;
    }


    /// <summary>
    /// サイズ毎の中心位置のオフセットを取得する
    /// </summary>
    /// <param name="size">サイズ</param>
    /// <returns>中心位置のオフセット</returns>
    public Vector3 GetModelCenterOffset( EUnitSize size )
    {
        // Any size not listed, including values added to EUnitSize later, falls through to
        // Vector3.zero, the same as S.
        switch( size )
        {
		case EUnitSize.S		: return new Vector3( 0f, 0f, 0f );
		case EUnitSize.M		: return new Vector3( 0.5f, 0f, -0.5f );
		case EUnitSize.L		: return new Vector3( 1.5f, 0f, -1f );
		case EUnitSize.LL		: return new Vector3( 3.5f, 0f, -1.5f );
        }

        return Vector3.zero;
    }
	

    public void ClearAllShots()
    {
        // Iterates the direct children only. Destroy is deferred, so changing the hierarchy during
        // this loop does not skip children.
        foreach( Transform child in RefShotParentTrans ) {
            Destroy( child.gameObject );
        }
    }
    public void ClearAllShotEffects()
    {
        foreach( Transform child in RefShotEffectTrans ) {
            Destroy( child.gameObject );
        }
    }

    public void ClearAllShotHits()
    {
        foreach( Transform child in RefShotHitParentTrans ) {
            Destroy( child.gameObject );
        }
    }

    public void ClearAllItems()
    {
        foreach (Transform child in RefItemParentTrans)
        {
            Destroy(child.gameObject);
        }
    }

	/// <summary>
	/// Clears all three temp 2D layers, including the foreground one that OnStartScene does not
	/// reactivate.
	/// </summary>
	public void ClearAll2DTempObj()
    {
        foreach (Transform child in RefTemp2DDefaultObj.transform)
        {
            Destroy(child.gameObject);
        }
		foreach (Transform child in RefTemp2DMiddleObj.transform)
        {
            Destroy(child.gameObject);
        }
		foreach (Transform child in RefTemp2DForegroundObj.transform)
        {
            Destroy(child.gameObject);
        }
    }
	
	public void ClearAllTrashObj()
    {
        foreach (Transform child in RefBattleTrashParentObj.transform)
        {
            Destroy(child.gameObject);
        }
    }


    public Transform GetShotTransform(int Index)
    {
        // Returns null when Index is past the last child. A negative Index is not caught by this
        // check and is passed on to GetChild.
        if (RefShotParentTrans.childCount <= Index)
        {
            return null;
        }
        return RefShotParentTrans.GetChild(Index);
    }

    public Transform GetItemTransform(int Index)
    {
        if (RefRootItemParentTrans.childCount <= Index)
        {
            return null;
        }
        return RefRootItemParentTrans.GetChild(Index);

    }

    public Transform GetItemTransformbyType(DRConstant.ItemType Type)
    {
        Transform Target = null;
        DRItemObserver ObserverItem = null;
        // Checks only the DRItemObserver on each direct child and returns the first whose ItemType
        // matches, in hierarchy order.
        for (int i = 0; i < RefRootItemParentTrans.childCount; i++)
        {
            Target = RefRootItemParentTrans.GetChild(i);
            if (Target)
            {
                ObserverItem = Target.GetComponent<DRItemObserver>();
                if (ObserverItem && ObserverItem.ItemType == Type)
                    return Target;
            }
        }
        return null;
    }

    public Transform GetGreadShotItem()
    {
        foreach (Transform child in RefRootItemParentTrans)
        {
            // GetComponentInChildren also searches the child itself and its descendants. The
            // direct item child is returned, not the object carrying the component.
            var comp = child.GetComponentInChildren<DRItemCompBase>();
            if (comp && comp.RefItemMaster != null && comp.RefItemMaster.Type == EDropType.ComboShot) {
                return child;
            }
        }

        return null;
    }
	
	public Transform GetGreadShot()
    {
		foreach (Transform child in RefRootShotParentTrans)
		{
            // Unlike GetGreadShotItem, this returns the transform of the object that carries
            // DRPlayerComboShot, which may be a descendant of the direct shot child.
            var comp = child.GetComponentInChildren<DRPlayerComboShot>();
            if (comp) {
                return comp.transform;
            }
		}
		
		return null;
    }

	/// <summary>
	/// 一番近い敵に標的を定める
	/// </summary>
	public DREnemyCtrlBase NowNearestEnemy(Transform ObjTransform)
	{
		// Outside the Active phase, or with no reference transform, there is no target.
		if (DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active)
		{
			return null;
		}
		if (ObjTransform == null)
		{
			return null;
		}

		// -1 marks "nothing found yet", so the first living candidate is always taken. After that
		// only a strictly shorter distance replaces it, so on a tie the enemy seen earlier wins.
		// The lists are scanned in the order placed, escaped, servants, then pop-in. For example,
		// placed enemies at 3 and 2 and a servant at 2 give the placed enemy at 2.
		float nowChecked = -1.0f;
		DREnemyCtrlBase targetEnemy = null;
		DREnemyManager enemyMng = DREnemyManager.Inst;
		List<DREnemyManager.EnemyCtrlInfo> enemyInfos = enemyMng.WaveInfo.AppearedInfos;
		foreach( DREnemyManager.EnemyCtrlInfo info in enemyInfos )
		{
			if (info.Ctrl.IsDying)
			{
				continue ;
			}
			// Distances use local positions, which assumes the enemies and ObjTransform share a
			// parent space.
			float checkValue = Vector3.Distance(info.Ctrl.MyTransform.localPosition, ObjTransform.localPosition);
			if (nowChecked < 0.0f || nowChecked > checkValue)
			{
				targetEnemy = info.Ctrl;
				nowChecked = checkValue;
			}
		}

		// 脱走している敵もチェックの対象となる
		if (enemyMng.WaveInfo.EscapeInfos.Count > 0)
		{
			// EscapeInfos holds controllers directly, unlike the other lists, which wrap them in
			// .Ctrl.
			foreach( var info in enemyMng.WaveInfo.EscapeInfos )
			{
				if (info.IsDying)
				{
					continue ;
				}
				
				float checkValue = Vector3.Distance(info.MyTransform.localPosition, ObjTransform.localPosition);
				if (nowChecked < 0.0f || nowChecked > checkValue)
				{
					targetEnemy = info;
					nowChecked = checkValue;
				}
			}
		}

		// サーバントのリストにいる敵に当たるかチェック
		if (enemyMng.WaveInfo.AppearedServants.Count > 0)
		{
			foreach( var info in enemyMng.WaveInfo.AppearedServants )
			{
				if (info.Ctrl.IsDying)
				{
					continue ;
				}
				
				float checkValue = Vector3.Distance(info.Ctrl.MyTransform.localPosition, ObjTransform.localPosition);
				if (nowChecked < 0.0f || nowChecked > checkValue)
				{
					targetEnemy = info.Ctrl;
					nowChecked = checkValue;
				}
			}
		}
		
		// 途中出現する敵に当たるかチェック
		if (enemyMng.WaveInfo.AppearedPopInfos.Count > 0)
		{
			foreach( var info in enemyMng.WaveInfo.AppearedPopInfos )
			{
				if (info.Ctrl.IsDying)
				{
					continue ;
				}
				// Only pop-in enemies must also have collision enabled to be chosen. Placed,
				// escaped and servant enemies are not checked for it.
				if (!info.Ctrl.IsCollision)
				{
				   continue ;
				}
				float checkValue = Vector3.Distance(info.Ctrl.MyTransform.localPosition, ObjTransform.localPosition);
				if (nowChecked < 0.0f || nowChecked > checkValue)
				{
					targetEnemy = info.Ctrl;
					nowChecked = checkValue;
				}
			}
		}
		
		return targetEnemy;
	}
	
	/// <summary>
	/// 飛んでくる敵弾に標的を定める
	/// </summary>
	public DREnemySpecialShot NowNearestEnemySpecialShot(Transform ObjTransform)
	{
		if (DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active)
		{
			return null;
		}
		if (ObjTransform == null)
		{
			return null;
		}

		float nowChecked = -1.0f;
		DREnemySpecialShot targetInstance = null;
		// Collects every DREnemySpecialShot under the shot parent at any depth, so this allocates
		// a new array on each call.
		foreach(DREnemySpecialShot info in Inst.RefShotParentTrans.GetComponentsInChildren<DREnemySpecialShot>())
		{
			if (!info.IsCollision)
			{
				continue ;
			}
			if (info.IsDying)
			{
				continue ;
			}
			// Shots with a smaller local Z than ObjTransform are skipped, so only shots at or
			// beyond the reference point's depth are candidates. The nearest is then chosen with
			// the same -1 and strictly-shorter rule as NowNearestEnemy.
			if (info.MyTransform.localPosition.z < ObjTransform.localPosition.z)
			{
				continue ;
			}
			float checkValue = Vector3.Distance(info.MyTransform.localPosition, ObjTransform.localPosition);
			if (nowChecked < 0.0f || nowChecked > checkValue)
			{
				targetInstance = info;
				nowChecked = checkValue;
			}
		}
		
		return targetInstance;
	}
	
	/// <summary>
	/// キャラクタ座標 + GunDataのオフセット座標で射出点を計算
	/// </summary>
	public Vector3 CalcCharacterShootPosition(DRCharacterCtrlBase Ctrl, DRDataGun GunData)
	{
		// The base point is the character's local position. With no character it is DummyObj's
		// position in viewer mode, otherwise the origin. GunData must not be null.
		Vector3 ret = Vector3.zero;
		if (Ctrl != null)  {
			ret = Ctrl.MyTransform.localPosition;
		} else if (IsShotViewerMode) {
			ret = Inst.DummyObj.transform.localPosition;
		}
		// X and Y are resolved separately. None keeps the base value, Relative adds the offset,
		// Absolute replaces it, and RelativePlayer offsets from the active player. For example, a
		// character at (1, 0, 4) with X Relative 2 and Y Absolute 6 gives (3, BattleShotHeight,
		// 6).
		switch (GunData.CoordinateXType) {
			case ECoordinateType.None:
				break;
			case ECoordinateType.Relative:
				ret.x += GunData.LaunchingCoordinatesX;
				break;
			case ECoordinateType.Absolute:
				ret.x = GunData.LaunchingCoordinatesX;
				break;
			case ECoordinateType.RelativePlayer:
				// While active time is paused, RelativePlayer leaves the coordinate at the base
				// value instead of reading ActivePlayerCtrl.
				if (DRPlayerManager.Inst.PauseActiveTime)
				{
					break;
				}

				DRPlayerCtrl nowActive = DRPlayerManager.Inst.ActivePlayerCtrl;
				ret.x = nowActive.transform.localPosition.x + GunData.LaunchingCoordinatesX;
				break;
		}
		// The gun's Y values are applied to the world Z axis, because shots travel on the ground
		// plane.
		switch (GunData.CoordinateYType) {
			case ECoordinateType.None:
				break;
			case ECoordinateType.Relative:
				ret.z += GunData.LaunchingCoordinatesY;
				break;
			case ECoordinateType.Absolute:
				ret.z = GunData.LaunchingCoordinatesY;
				break;
			case ECoordinateType.RelativePlayer:
				if (DRPlayerManager.Inst.PauseActiveTime)
				{
					break;
				}

				DRPlayerCtrl nowActive = DRPlayerManager.Inst.ActivePlayerCtrl;
				ret.z = nowActive.transform.localPosition.z + GunData.LaunchingCoordinatesY;
				break;
		}
		
		// The height is always overwritten, so the source's Y never carries through.
		ret.y = DRConstant.BattleShotHeight;
		
		return ret;
	}
	
	/// <summary>
	/// 敵フィールドと攻撃界率が有効にヒットしているか確認する
	/// </summary>
	public bool IsDamageAmplifyEnable( DRPlayerCtrl playerCtrl, DREnemyCtrlBase enemyCtrl )
	{
		// True only when the enemy is inside an amplify field and that field's owner ID equals
		// this player's GetInstanceID, so a field owned by another player does not count.
		return enemyCtrl.IsInDamageAmplifyField && enemyCtrl.DamageAmplifyFieldOwnerID == playerCtrl.GetInstanceID();
	}
	
	/// <summary>
	/// 敵フィールドと攻撃界率が有効にヒットしているか確認する
	/// </summary>
	public bool IsDamageAmplifyEnable( DRPlayerCtrl playerCtrl, DREnemySpecialShot enemySpecialShot )
	{
		return enemySpecialShot.IsInDamageAmplifyField && enemySpecialShot.DamageAmplifyFieldOwnerID == playerCtrl.GetInstanceID();
	}
	
	/// <summary>
	/// 敵フィールドと攻撃界率が有効にヒットしているか確認する
	/// </summary>
	public bool IsDamageAmplifyEnable( DRPlayerCtrl playerCtrl, DREnemyBarrierManager.BarrierObject barrierObj )
	{
		// A barrier without a collision controller is never amplified.
		if( barrierObj.CollisionCtrl == null )
		{
			return false;
		}

		return barrierObj.CollisionCtrl.IsInDamageAmplifyField && barrierObj.CollisionCtrl.DamageAmplifyFieldOwnerID == playerCtrl.GetInstanceID();
	}


	/// <summary>
	/// Moves the skill icons of enemies other than skillUser into the given parent and panel by
	/// calling SetLayer on each icon animation. Placed enemies are filtered by active skill, self
	/// and coop membership. Escaped, servant and pop-in enemies are only null-checked.
	/// </summary>
	public void SwitchUnfocusedEnemySkillIconLayer( DREnemyCtrlBase skillUser, Transform parent, UIPanel outPanel, UIPanel inPanel )
	{
		// 敵
		DREnemyManager Mng = DREnemyManager.Inst;

		for( int i = 0; i < Mng.WaveInfo.AppearedInfos.Count; ++i )
		{
			// 配置敵
			DREnemyManager.EnemyCtrlInfo target = Mng.WaveInfo.AppearedInfos[i];
			if( target.Ctrl.UseSkill == null )
			{
				// 発動中のスキルがなければ今回アイコン表示対象にならない
				continue;
			}

			if( target.Ctrl == skillUser )
			{
				// 自分自身が発動者ならスルー
				continue;
			}

		   // skillUser uses Unity's object-to-bool test, so with a null or destroyed skillUser the
		   // coop members are not skipped.
		   if( skillUser && target.Ctrl.IsCoopMember )
		   {
			   // 今回発動している敵がスキル発動者なら、協力者のアイコンもスルー
			   continue;
		   }

			target.Ctrl.SkillIconAnim.SetLayer( parent, outPanel, inPanel );
		}

		for( int i = 0; i < Mng.WaveInfo.EscapeInfos.Count; ++i )
		{
			// 脱走敵
			if( Mng.WaveInfo.EscapeInfos[i].SkillIconAnim != null )
			{
				Mng.WaveInfo.EscapeInfos[i].SkillIconAnim.SetLayer( parent, outPanel, inPanel );
			}
		}

		for( int i = 0; i < Mng.WaveInfo.AppearedServants.Count; ++i )
		{
			// 援軍（配置）
			DREnemyCtrlBase target = Mng.WaveInfo.AppearedServants[i].Ctrl;
			// Placed enemies are assumed to always have SkillIconAnim, while escaped, servant and
			// pop-in enemies are null-checked.
			if( target.SkillIconAnim != null ) 
			{
				Mng.WaveInfo.AppearedServants[i].Ctrl.SkillIconAnim.SetLayer( parent, outPanel, inPanel );
			}
		}

		for( int i = 0; i < Mng.WaveInfo.AppearedPopInfos.Count; ++ i )
		{
			// 援軍（出現）
			DREnemyCtrlBase target = Mng.WaveInfo.AppearedPopInfos[i].Ctrl;
			if( target.SkillIconAnim != null )
			{
				Mng.WaveInfo.AppearedPopInfos[i].Ctrl.SkillIconAnim.SetLayer( parent, outPanel, inPanel );
			}
		}
	}


	/// <summary>
	/// outPanel is not used here, and only inPanel's layer is applied.
	/// </summary>
	public void SetNGUIObjectLayer( GameObject target, Transform parent, UIPanel outPanel, UIPanel inPanel )
	{
		Transform targetTrans = target.transform;

		targetTrans.parent = parent;
		// The layer is applied through DRUtility.SetLayer to the reparented transform.
		DRUtility.SetLayer( targetTrans, inPanel.gameObject.layer );

		// Turning an active object off and on again runs OnDisable and OnEnable on its components
		// after the move. An inactive object stays inactive.
		if( target.activeSelf )
		{
			target.SetActive( false );
			target.SetActive( true );
		}
	}

	#endregion

	/// <summary>
	/// バトルに入った際の初期化処理
	/// </summary>
	public void InitializeCommonUIBattleSetting()
	{
		// Before the tutorial is finished, or with no tutorial data, the common system UI is left
		// as it is.
		DRDataTutorial tutorialData = DRDataManager.Instance.MiscManager.Tutorial;
		if (tutorialData == null || !tutorialData.IsFinishedTutorial) {
			return;
		}

		// Hides the background, shared and tutorial system UI for the battle.
		DRIntegrationUISystemUtility.SetActiveCommonSystemUI( DRIntegrationUISystemUtility.CommonSystemUIType.BackgroundUI, false );
		DRIntegrationUISystemUtility.SetActiveCommonSystemUI( DRIntegrationUISystemUtility.CommonSystemUIType.SharedUI, false );
		DRIntegrationUISystemUtility.SetActiveCommonSystemUI( DRIntegrationUISystemUtility.CommonSystemUIType.TutorialUI, false );
	}

	/// <summary>
	/// バトルを終了する際の初期化処理
	/// </summary>
	public void FinalizeCommonUIBattleSetting()
	{
		DRDataTutorial tutorialData = DRDataManager.Instance.MiscManager.Tutorial;
		if (tutorialData == null || !tutorialData.IsFinishedTutorial) {
			return;
		}

		// Restores only the background and shared UI, so the tutorial UI hidden on entry stays
		// off.
		DRIntegrationUISystemUtility.SetActiveCommonSystemUI( DRIntegrationUISystemUtility.CommonSystemUIType.BackgroundUI, true );
		DRIntegrationUISystemUtility.SetActiveCommonSystemUI( DRIntegrationUISystemUtility.CommonSystemUIType.SharedUI, true );
	}

	/// <summary>
	/// バトルでコンティニューした際の処理
	/// </summary>
	public void InitializeCommonUIBattleSettingOnContinue()
	{
		DRDataTutorial tutorialData = DRDataManager.Instance.MiscManager.Tutorial;
		if (tutorialData == null || !tutorialData.IsFinishedTutorial) {
			return;
		}
	}

	/// <summary>
	/// バトルでコンティニューした際の処理終了化
	/// </summary>
	public void FinalizeCommonUIBattleSettingOnContinue()
	{
		DRDataTutorial tutorialData = DRDataManager.Instance.MiscManager.Tutorial;
		if (tutorialData == null || !tutorialData.IsFinishedTutorial) {
			return;
		}
	}

	/// <summary>
	/// バトル結果を開く際の処理
	/// </summary>
	public void InitializeCommonUIBattleSettingOnResult()
	{
		DRDataTutorial tutorialData = DRDataManager.Instance.MiscManager.Tutorial;
		if (tutorialData == null || !tutorialData.IsFinishedTutorial) {
			return;
		}
	}

	/// <summary>
	/// スキル発動予告を開始する際の処理
	/// </summary>
	public void InitializeCommonUIBattleSettingOnSkillWarning()
	{
		DRDataTutorial tutorialData = DRDataManager.Instance.MiscManager.Tutorial;
		if (tutorialData == null || !tutorialData.IsFinishedTutorial) {
			return;
		}
	}

	/// <summary>
	/// スキル発動予告を終了する際の処理
	/// </summary>
	public void FinalizeCommonUIBattleSettingOnSkillWarning()
	{
		DRDataTutorial tutorialData = DRDataManager.Instance.MiscManager.Tutorial;
		if (tutorialData == null || !tutorialData.IsFinishedTutorial) {
			return;
		}
	}

	/// <summary>
	/// ヒントを表示しているかどうか.
	/// </summary>
	public string HintsAndTipsPageHash = string.Empty;


	/// <summary>
	/// Interpolates the X tilt linearly with depth: the result equals InnerEnemyRotateX +
	/// ratioDistanceZ * (positionZ - 9.5). So positionZ 9.5 gives InnerEnemyRotateX, and positionZ
	/// -6 (9.5 - 15.5) gives ThisSideEnemyRotateX. Positions outside that range extrapolate past
	/// both values. Y is fixed at 180 degrees and Z is taken as given.
	/// </summary>
	public Quaternion EnemyAngle(float positionZ, float rotationZ)
	{
		// 奥行きの距離
		float distanceZ = 15.5f;
		
		// 回転の差分を計算。
		float diffRotateX = DRConstant.InnerEnemyRotateX - DRConstant.ThisSideEnemyRotateX;
		
		// 角度の比率を計算
		float ratioDistanceZ = diffRotateX / distanceZ;

		// ネジレさせたくないので右からZ座標を計算していく
		float rotationX = DRConstant.InnerEnemyRotateX - (ratioDistanceZ *  9.5f);
		
		// positionZに応じて回転値を求める。
		float currentRotationX = ratioDistanceZ * positionZ + rotationX;
		
		// 回転させる
		return Quaternion.Euler (currentRotationX, 180.0f, rotationZ);
	}
}
