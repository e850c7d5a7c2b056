/*
 * Plays a chosen gun set's shots for inspection. Update steps a state machine from Load through
 * Select, Init and Play to End and back to Select. OnGUI draws the controls for each state: its
 * buttons move Select on to Init and can cut Play short. Inst points to the live viewer between
 * Awake and OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugShotViewer : MonoBehaviour
{
	enum State
	{
		Load,
		Select,
		Init,
		Play,
		End,
	}
	public static DebugShotViewer Inst;

	List<DRShotCtrl> shotCtrlList;
	List<DRShotOptionCtrl> shotOptionCtrlList;

	float updateTime;
	float maxTime;


	State state;
	long gunSetId;
	Vector2 scrollViewVector = Vector2.zero;

	int shotPosIndex;
	string[] shotPos = new string[] {"player", "enemy"};

	void Awake ()
	{
		Inst	=	this;
	}
	// Use this for initialization
	void Start ()
	{
		DRBGCtrl.Inst.ChangeBG(14);
	}

	void OnDestroy ()
	{
		Inst	=	null;
	}

	/// <summary>
	/// Scales a virtual w by h canvas to fit the screen without distortion and centres it; for 640
	/// by 960 on a 1080 by 1920 screen, scale is 1.6875 and offY is (1920 - 1620) / 2 = 150.
	/// </summary>
	Matrix4x4 GetScreenMatrix(float w, float h)
	{
		float scale = 1f;
		float offX = 0f;
		float offY = 0f;
		
		//不足量が多い方に合わせる
		if (w/Screen.width > h/Screen.height) {
			scale = Screen.width/w;
			offY = (Screen.height - h*scale)*0.5f;
		}else{
			scale = Screen.height/h;
			offX = (Screen.width - w*scale)*0.5f;
		}
		//スクリーンマトリクスを返す
		Matrix4x4 ret = Matrix4x4.TRS(	new Vector3(offX, offY, 0), 
		                              	Quaternion.identity, 
		                              	new Vector3(scale, scale, 1));
		return ret;
	}

	void OnGUI(){
		
		GUIStyle buttonGUIStyle = new GUIStyle( GUI.skin.button );
		buttonGUIStyle.fontSize = 24;
		GUI.skin.verticalScrollbar.fixedWidth = 40f;
		
		int w = 220;
		// Layout uses 640 by 960 virtual units, so x = 640 - 220 - 50 = 370.
		int x = 640 - w - 50;
		int y = 50;
		int w2 = 200;
		int h = 40;
		int valx = 5;
		
		switch(state){
		case State.Select:
		{
			GUI.matrix	=	GetScreenMatrix( 640, 960 );
			GUI.color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
			GUI.depth = -11;
			int gunSetCount = DRData.DRDataManager.Instance.WeaponManager.GunSetDict.Count;
			Rect r1, r2;
			r1 = new Rect( x, y, w + 40, 600 );
			// The content height fits the 45-unit header plus one 45-unit row (h + valx) for each
			// gun set.
			r2 = new Rect( x, y, w2, gunSetCount * (h + valx) + 45);
			scrollViewVector = GUI.BeginScrollView (r1, scrollViewVector, r2, false, true);
			GUI.Box( new Rect( x, y, w2, 40 ), "weapon sets id" , buttonGUIStyle);
			y += 45;
			foreach(KeyValuePair<long, DRData.DRDataGunSet> dic in DRData.DRDataManager.Instance.WeaponManager.GunSetDict) {
				if( GUI.Button( new Rect( x, y, w2, h ), dic.Key.ToString(), buttonGUIStyle ) ) {
					gunSetId = dic.Key;
					state = State.Init;
				}
				y += h + valx;
			}		
			GUI.EndScrollView ();

			GUILayout.BeginArea ( new Rect(x - 200, 50, 100, 100));
			// Runs on every OnGUI call while selecting, so the chosen shot position is applied
			// again and again.
			shotPosIndex = GUILayout.SelectionGrid( shotPosIndex, shotPos, 1, buttonGUIStyle);	
			if(shotPosIndex==0){
				DRBattleUtility.Inst.EnableShotViewerPlayerPos();
			}else{
				DRBattleUtility.Inst.EnableShotViewerEnemyPos();
			}
			GUILayout.EndArea ();
		}
		break;
		case State.Play:
		{
			GUI.matrix	=	GetScreenMatrix( 640, 960 );
			GUI.color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
			GUI.depth = -11;
			if( GUI.Button( new Rect( x, y, w2, h ), "cancel " + gunSetId.ToString(), buttonGUIStyle ) )
				state = State.End;
			GUI.Label( new Rect( x - w2 - 20, y, w2, h ), updateTime.ToString("00.00") + " / " + maxTime.ToString("00.00"), buttonGUIStyle);
		}
		break;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch(state) {
		case State.Load:
		{
			// Waits for both managers to finish initializing before it switches cameras and allows
			// selection.
			if(DRObjectRecycleManager.Inst.IsEndInitializeSetting && DRBGCtrl.Inst.IsEndInitializeSetting){
				DRBattleUtility.Inst.Ref2DForegroundCamera.enabled = false;
				DRBattleUtility.Inst.Ref3DMiddleCamera.enabled = true;
				DRBattleUtility.Inst.Ref3DBackgroundCamera.enabled = true;
				state = State.Select;
			}
		}
		break;
		case State.Select:
		{
		}
		break;
		case State.Init:
		{
			shotCtrlList = new List<DRShotCtrl>();
			shotOptionCtrlList = new List<DRShotOptionCtrl>();
			DRData.DRDataGunSet gunSet = DRData.DRDataManager.Instance.WeaponManager.GetGunSet(gunSetId);
			DRPlayerActivePhaseAttackCmd.SetupGun(shotCtrlList, shotOptionCtrlList, null, gunSet.GunList, false, false, false, gunSet);
			updateTime = 0;
			maxTime = 0;
			foreach(DRShotCtrl shotCtrl in shotCtrlList) {
				shotCtrl.IsEnbaleRapidShotAction = true;
				foreach(DRShotStateMachine.DRShotStateElem elem in shotCtrl.StateMachine.ShotStateList) {
					// maxTime becomes the largest Delay + Duration across all shot states; a state
					// with Delay 0.5 and Duration 2 needs 2.5 seconds.
					float leftTime = elem.Delay+elem.Duration;
					if(maxTime < leftTime){
						maxTime = leftTime;
					}
				}
			}
			state = State.Play;
		}
		break;
		case State.Play:
		{
			DRPlayerActivePhaseAttackCmd.UpdateShotCtrl(shotCtrlList, shotOptionCtrlList, false);
			foreach(DRShotCtrl shotCtrl in shotCtrlList) {
				// Controllers get the elapsed time before this frame's deltaTime is added.
				shotCtrl.StateMachine.ViewerLeftTime = updateTime;
			}
			updateTime += Time.deltaTime;
			// Clamped so the label never shows more than maxTime; with maxTime 0, Play ends on its
			// first frame.
			if(updateTime >= maxTime) {
				updateTime = maxTime;
				state = State.End;
			}
			
		}
		break;
		case State.End:
		{
			// Null checks skip controllers already destroyed, and both lists are emptied before
			// going back to Select.
			foreach(DRShotCtrl shotCtrl in shotCtrlList) {
				if(shotCtrl != null)
					shotCtrl.OnDisable();
			}
			shotCtrlList.Clear();
			foreach(DRShotOptionCtrl shotOptionCtrl in shotOptionCtrlList) {
				if(shotOptionCtrl != null)
					shotOptionCtrl.OnDisable();
			}
			shotOptionCtrlList.Clear();
			state = State.Select;
		}
		break;
		}
	}
}
