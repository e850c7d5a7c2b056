/*
 * Builds and draws an in-game debug menu using Unity's immediate-mode GUI, and runs it only in
 * debug builds. Start first stores the inspector objects in statics. It then parses a text
 * resource into tabs (SysDebugNodeList) holding controls (SysDebugNode). Finally it clears the
 * static function table and lets DRDebugSetting register handlers by name through AddFunc. Nodes
 * hold only a funcName and are matched to handlers when drawn. Each OnGUI frame draws the log,
 * then the top bar if Draw is on, and, while the menu is active, the profiler line, tab strip and
 * the selected tab's controls. Each drawn control goes through CallFunc every frame, and ChangeTab
 * sends Init to every control of the new tab.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class SysDebug : MonoBehaviour {

	// 定数 -----------------------------------------------
	private const int MENU_NUM = 4; // １画面で表示するタブメニューの数
	// デバッグデータ(テキスト)
	private const string DEBUG_SETTING_TEXT = "Debug/DebugSetting";
	// プロファイル表示部分
	private const string PROFILE_TEXT_FORMAT =  "{0} / {1} MB : {2:f1} %";
	/// <summary>
	/// Virtual 640x960 canvas that GetScreenMatrix scales to the real screen; it sizes the dimming
	/// backdrop and places the menu rows.
	/// </summary>
	private static readonly Rect SCREEN_RECT = new Rect(0f, 0f, 640f, 960f);
	// インスペクタ設定 -----------------------------------
	[SerializeField]
	private GameObject SysProfile;	// プロファイラ
	[SerializeField]
	private GameObject GestureData;	// プロファイラ
	[SerializeField]
	private GUISkin skin;			// インスペクタでメニュースキンを指定する
	// static ---------------------------------------------
	private static GameObject profile;

	private static GameObject gesture;

	/// <summary>
	/// Maps the funcName from the settings text to its handler; it is static so handlers can
	/// register through the static AddFunc. Start clears it before DRDebugSetting registers, so
	/// anything added before Start is dropped.
	/// </summary>
	private static Dictionary<string, DebugFunc> funcTbl =
		new Dictionary<string, DebugFunc>();

	/// <summary>
	/// True while the full menu is open; the DBG button toggles it and OnGUI forces it off when
	/// drawing is turned off.
	/// </summary>
	private static bool activate = false;
	/// <summary>
	/// When false, OnGUI draws only the log and skips the whole debug bar, including the DBG
	/// button.
	/// </summary>
	private static bool draw = true;
	// クラス定義 -----------------------------------------
	public enum DebugFuncAct {
		None,	// 何もしない
		Init,	// 状態を更新する
		Act,	// 機能を実行する
	};

	/// <summary>
	/// A handler receives the node whose control was drawn, so it can read or write toggle,
	/// sldValue, selIdx or selState, plus the reason for the call.
	/// </summary>
	public delegate void DebugFunc ( SysDebugNode node, DebugFuncAct act );
	// プロパティ -----------------------------------------
	public static SysDebug Instance  { get; private set; }

	public static bool Activate {
		// Reports false in non-debug builds even if activate was set.
		get { return (Debug.isDebugBuild && activate); }
		set { activate = value; }
	}
	public static bool Draw {
		get { return draw; }
		set { draw = value; }
	}
	public static GameObject ProfileDataObj {
		get { return profile; }
	}
	
	public static GameObject GestureDataObj {
		get { return gesture; }
	}
	
	public GUISkin Skin {
		get { return skin; }
	}
	// デバッグ処理を登録する
	public static void AddFunc( string funcName, DebugFunc func ) {
		// Dictionary.Add throws an ArgumentException if funcName is already registered.
		funcTbl.Add(funcName, func);
	}
	// system ---------------------------------------------
	void Awake(){
		// Instance is assigned before the debug-build check in Start, so it is set in every build.
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		// デバッグビルド以外でこのクラスがあってはならない
		if( !Debug.isDebugBuild ) {
			// Removes only this component, not its GameObject; the return skips loading the menu
			// and registering handlers.
			Destroy(this);
			return;
		}
		gesture = GestureData;
		profile = SysProfile;
		SetupNodeList();
		funcTbl.Clear();
		// デバッグ処理を追加
		DRDebugSetting drdebug = new DRDebugSetting();
		drdebug.Add();
		// 背景用の半透明テクスチャ
		fadeTex = new Texture2D(1, 1);
		fadeTex.SetPixel(0, 0, new Color(0f, 0f, 0f, 0.5f));
		fadeTex.Apply();
	}

	// Update is called once per frame
	void Update () {
		// The keyboard shortcut is polled every frame, independently of the GUI.
		SwichDebugMenu();
	}
	/// <summary>
	/// Empty means no server label is drawn; SetServerName fills it.
	/// </summary>
	private string serverName = string.Empty;
	// GUI
	void OnGUI() {
		//ログを描画する
		LogDraw();
		if( !draw ) {
			// Turning drawing off closes an open menu and re-enables the gesture object, as
			// closing with the DBG button does.
			if( activate ) {
				activate = false;
				gesture.SetActive(true);
			}
			return;
		}
		DrawGUI();
	}
	// メンバ ---------------------------------------------
	private List <SysDebugNodeList> nodeList;	// メニューリスト
	private Texture2D fadeTex;						// 背景
	/// <summary>
	/// First tab of the visible window of MENU_NUM tabs; it ranges from 0 to nodeList.Count -
	/// MENU_NUM when there are more tabs than fit.
	/// </summary>
	private int menuIdx;							// 表示中のTabMenu先頭のIndex
	/// <summary>
	/// Absolute index into nodeList, not relative to menuIdx.
	/// </summary>
	private int sel = 0;							// 現在表示中のtabMenuIndex
	// プロファイル表示部分
	private int frame;
	private float frameRate;
	private float totalTime;
	/// <summary>
	/// Counts consecutive frames an OFF or TITLE button has been held; one counter serves both
	/// buttons.
	/// </summary>
	private int presses;

    /// <summary>
    /// Looks up the node's handler by funcName and calls it. Nodes with no funcName are ignored. An
    /// unknown name is logged on every call, which for a drawn control means every frame.
    /// </summary>
    void CallFunc ( SysDebugNode node, DebugFuncAct act ) {
		if( string.IsNullOrEmpty(node.funcName) ) {
			return;
		}
		DebugFunc func;
		funcTbl.TryGetValue(node.funcName, out func);
		if( func == null ) {
			Debug.Log( "SysDebug: Not fount " + node.funcName );
			return;
		}
		func(node, act);
	}

	/// <summary>
	/// Parses the settings text into tabs and their controls; a missing resource leaves nodeList
	/// empty.
	/// </summary>
	void SetupNodeList() {
		nodeList = new List <SysDebugNodeList>();
		TextAsset textAsset = Resources.Load(DEBUG_SETTING_TEXT) as TextAsset;
		if( textAsset == null ) {
			return;
		}
		List < string > list = new List < string > ( textAsset.text.Split('\n') );
		list.RemoveAll(delegate(string arg) {
			return string.IsNullOrEmpty(arg);
		});
		// TABを作る
		int n = list.FindIndex( delegate(string arg){
			return arg.Contains( "TAB" );
		});
		for( int i=0; i<n; i++ ) {
			string[] item = list[i].Split (',');
			// Each tab's control list starts null and is filled by the second pass.
			SysDebugNodeList node = new SysDebugNodeList( item[0], item[1], null);
			nodeList.Add(node);
		}
		// 要素を作る
		foreach( SysDebugNodeList node in nodeList ) {
			int lineIndex;
			// A tab's block begins at the first line containing "TAB:" plus its name. A tab
			// without such a line keeps a null nodeList.
			lineIndex = list.FindIndex( delegate( string arg ){
				return arg.Contains("TAB:"+node.name);
			});
			if( lineIndex == -1 ) {
				continue;
			}
			// TAB行の次へ
			lineIndex++;
			List<SysDebugNode> nl = new List<SysDebugNode>();
            // Reads control lines "comment,funcName,type[,extra...]" until the next line
            // containing "TAB" or the end of the list.
            while (!list[lineIndex].Contains("TAB"))
            {
				string[] item = list[lineIndex].Split (',');
				// Lines with fewer than three fields (comment, funcName, type) are skipped.
				if( item.Length < 3 ) {
					// 長さが足りない行は飛ばして次へ
					lineIndex++;
					if( lineIndex >= list.Count ) {
						break;
					}
					continue;
				}
				// ctrl type
				SysDebugNode.CtrlTypes ct = SysDebugNode.CtrlTypes.Button;
				// Any type text other than Toggle, Slider or Select gives a Button.
				switch(item[2]) {
					case "Toggle":
						ct = SysDebugNode.CtrlTypes.Toggle;
						break;
					case "Slider":
						ct = SysDebugNode.CtrlTypes.Slider;
						break;
					case "Select":
						ct = SysDebugNode.CtrlTypes.Select;
						break;					
				}
				SysDebugNode sdn = new SysDebugNode( ct, item[0], item[1]);
				// additonal parm
				switch( sdn.ctrlType ) {
					case SysDebugNode.CtrlTypes.Toggle:
						// The fourth field is the initial state, and only the exact text "true"
						// turns it on.
						sdn.toggle = (item[3] == "true") ? true : false;
						break;
					case SysDebugNode.CtrlTypes.Slider:
						// Min, max and start value follow the type: "Speed,SetSpeed,Slider,0,10,5"
						// runs from 0 to 10 starting at 5. float.Parse throws on text that is not
						// a number.
						sdn.sldMin = float.Parse(item[3]);
						sdn.sldMax = float.Parse(item[4]);
						sdn.sldValue = float.Parse(item[5]);
						break;
					case SysDebugNode.CtrlTypes.Select:
						// Every field after the type becomes a button label, so
						// "Mode,SetMode,Select,A,B" gives the two options A and B.
						sdn.seltext = new string[ item.Length - 3 ];
						for(int i=0; i<item.Length - 3; i++ ) {
							sdn.seltext[i] = item[i+3];
						}
						break;
				}
				nl.Add( sdn );
				// 次へ
				lineIndex++;
				if( lineIndex >= list.Count ) {
					// 最後に達したらループを抜ける
					break;
				}
			}
			node.nodeList = nl;
		}
		// 2回目以降はReload対策でnull入れてからResource.UnloadUnusedAssets();
		textAsset = null;
		list.Clear ();
		Resources.UnloadUnusedAssets ();
	}
	void DrawGUI () {
		// Forces ChangeTab on the frame the DBG button opens the menu, so the current tab's
		// handlers get Init. When the button closes the menu, the early return comes before it.
		bool quick_draw = false;	// クイック表示 
		// Every Rect below is in the 640x960 virtual space that this matrix maps onto the screen.
		GUI.matrix = GetScreenMatrix (640, 960);
		GUI.color = new Color(1f, 1f, 1f, 1f);
		GUI.skin = skin;
		// A lower depth draws in front of OnGUI scripts with a higher depth.
		GUI.depth = -11;
		if( serverName != string.Empty ) {
			GUI.Button (new Rect (80, 0, 90, 35), serverName);
		}
        // Debug Menu
        if (GUI.Button(new Rect(0, 0, 70, 60), "DBG")) {
			activate = !activate;
			quick_draw = true;
			// The gesture object is off while the menu is open and back on when it closes.
			gesture.SetActive(!activate);
		}
		if( Event.current.type == EventType.MouseUp ) {
			// Release resets the hold counter, so a new hold starts from zero.
			presses = 0;
		}
		// Set Draw to Off
		if( GUI.RepeatButton(new Rect(180, 0, 50, 30), "OFF") ) {
			presses++;
			// RepeatButton reports true every frame it is held, so 60 frames of holding are
			// needed; presses is reset on release, so each hold counts from zero.
			if( presses == 60 ) {
				Draw = !Draw;
			}
		}
		// Back to Title
		if( GUI.RepeatButton(new Rect(250, 0, 50, 30), "TITLE") ) {
			presses++;
			// TITLE needs 30 held frames, half of OFF's 60, and it unpauses DRTime before changing
			// scene.
			if( presses == 30 ) {
				DRTime.Paused = false;
				DRCommonUIUtility.ChangeScene("BootTitleScene");
			}
		}
		
		// ここから先はactivate中のみ表示
		if( !activate ) return;

		// GUI
		GUI.DrawTexture(SCREEN_RECT, fadeTex);
	// profile
		frame++;
		totalTime += Time.deltaTime;
		// FPS is resampled every quarter second as frames divided by elapsed time; 15 frames in
		// 0.25 s gives 60.00.
		if( totalTime >= 0.25f ) {
			frameRate = (float)frame / totalTime;
			frame = 0;
			totalTime = 0.0f;
		}
		float totalMemory = SystemInfo.systemMemorySize;
		// usedHeapSize is in bytes and systemMemorySize in megabytes, and the integer division
		// truncates. 300,000,000 bytes gives 286 MB, and with 2048 MB total the label reads 14.0
		// %.
		uint usedMemory = Profiler.usedHeapSize / 1048576;   // byte to megabyte
		float memPercent = (float)usedMemory / totalMemory * 100f;
		GUI.Label(new Rect(260, 20, 320, 40), frameRate.ToString("f2") + " FPS");
		GUI.Label(new Rect(360, 20, 320, 40), String.Format(PROFILE_TEXT_FORMAT,usedMemory,totalMemory,memPercent) );
		// The left arrow acts only when tabs are scrolled off to the left; otherwise an empty
		// button keeps the layout.
		if( menuIdx > 0 ) {
			if( GUI.Button (new Rect(0, 70, 60, 70), "<") ){
				menuIdx--;
			}
		} else {
			// 空のボタン
			GUI.Button (new Rect(0, 70, 60, 70), string.Empty);
		}
		// TAB制御（左右スクロール）
		if( menuIdx < nodeList.Count - MENU_NUM) {
			if( GUI.Button (new Rect(580, 70, 60, 70), "  >") ){
				menuIdx++;
			}
		} else {
			// 空のボタン
			GUI.Button (new Rect(580, 70, 60, 70), string.Empty);
		}
		// TAB作成
		List <string> names = new List <string>();
		for(int i=0; i<MENU_NUM; i++ ) {
			if( i + menuIdx >= nodeList.Count ){
				break;
			}
			names.Add (nodeList[i+menuIdx].name);
		}
		// 作ったTAB
		int s = sel - menuIdx;
		int n = GUI.Toolbar (new Rect(60, 70, 520, 70), s, names.ToArray());
		// A click changes n, and menuIdx + n turns it back into an absolute tab index.
		if( n != s || quick_draw ) {
			// 何かを選択したので、そのタブに移動
			ChangeTab(menuIdx + n);
		}
		// コメント表示
		GUI.Label (new Rect (80, 20, 640, 40), nodeList[sel].comment);
		// Rows start at y 180, span the middle 80% of the width (512 units) and are 8% of the
		// height tall; each control moves the next row down by 10% (96 units).
		Rect pos = new Rect(SCREEN_RECT.width * 0.1f, 180, SCREEN_RECT.width * 0.8f, SCREEN_RECT.height * 0.08f);
		// メニュー
		foreach( SysDebugNode node in nodeList[sel].nodeList ) {
			// Each control calls its handler every frame, with Act only on the frame the user
			// changed it and None otherwise.
			DebugFuncAct act = DebugFuncAct.None;
			switch( node.ctrlType ) {
				case SysDebugNode.CtrlTypes.Toggle:
					Rect pos2 = pos;
					pos2.y += 15.0f;
					bool on = GUI.Toggle( pos2, node.toggle, " " + node.comment );
					if( on != node.toggle) {
						node.toggle = on;
						act = DebugFuncAct.Act;
					}
					CallFunc( node, act);
					break;
				case SysDebugNode.CtrlTypes.Slider:
					// 値表示
					int previousValue = (int)node.sldValue;
					// 値表示
					Rect pos3 = pos;
					pos3.x -= 20.0f;
					pos3.y += 15.0f;
					GUI.Label(pos3, node.comment + ":" + previousValue.ToString() );
					// スライダー
					pos3.x += 150.0f;
					pos3.y += 10.0f;
					pos3.width -= 130.0f;
					node.sldValue = GUI.HorizontalSlider(pos3, node.sldValue, node.sldMin, node.sldMax);
					if( previousValue != (int)node.sldValue) {
						act = DebugFuncAct.Act;
					}
					CallFunc( node, act);
					break;
				case SysDebugNode.CtrlTypes.Select:
					// 値表示
					Rect pos4 = pos;
					pos4.x -= 40.0f;
					pos4.y += 15.0f;
					// selState is shown as-is after the comment; this class never writes it.
					GUI.Label(pos4, node.comment + node.selState );
					pos4.x += 120.0f;
					pos4.y -= 15.0f;
					// Splits the row width minus 40 evenly among the options: a 512-wide row with
					// 2 options gives buttons 236 wide.
					pos4.width = (pos4.width - 40.0f) / node.seltext.Length;
					for(int i=0; i<node.seltext.Length; i++ ) {
						if( GUI.Button(pos4, node.seltext[i]) ) {
							node.selIdx = i;
							act = DebugFuncAct.Act;
						}
						pos4.x += pos4.width;
					}
					CallFunc( node, act);
					break;
				case SysDebugNode.CtrlTypes.Button:
				default:
					if( GUI.Button(pos, node.comment) ) {
						act = DebugFuncAct.Act;
					}
					CallFunc( node, act);
					break;
			}
			pos.y += SCREEN_RECT.height * 0.1f;
		}
	}

	/// <summary>
	/// Fits the w x h layout inside the screen with one uniform scale and centres it on the other
	/// axis. On 1080x1920, 640/1080 = 0.593 exceeds 960/1920 = 0.5. The scale is then 1080/640 =
	/// 1.6875 and ty = (1920 - 1620) / 2 = 150.
	/// </summary>
	Matrix4x4 GetScreenMatrix ( float w, float h ) {
		float scale = 1f;
		float tx = 0.0f;
		float ty = 0.0f;
		if( w / Screen.width > h / Screen.height ) {
			// adjust height
			scale = (float)Screen.width / w;
			ty = (Screen.height - h*scale) * 0.5f;
		} else {
			// adjust width
			scale = (float)Screen.height / h;
			tx = (Screen.width - w*scale) * 0.5f;
		}

		return Matrix4x4.TRS(new Vector3 (tx, ty, 0), Quaternion.identity, new Vector3(scale, scale, 1));
	}
	// TABを変更する
	public void ChangeTab( int index ) {
		// Sets sel without touching menuIdx and sends Init to each control of the new tab.
		sel = index;
		foreach( SysDebugNode node in nodeList[sel].nodeList ) {
			CallFunc( node, DebugFuncAct.Init);
		}
	}

	public void ChangeTab( string tabName ) {
		// Matches the tab by exact name, unlike the Contains test SetupNodeList uses to find
		// blocks.
		ChangeTab( nodeList.FindIndex (delegate(SysDebugNodeList n) {
			return n.name == tabName;
		} ));
	}
	/// <summary>
	/// Draws the log overlay whenever SysDebugLog.LogDrawSw is on, even when Draw is off, using the
	/// same virtual-screen matrix and skin.
	/// </summary>
	private void LogDraw () {
		if (!SysDebugLog.LogDrawSw)
			return;
		GUI.matrix = GetScreenMatrix (640, 960);
		GUI.color = Color.white;
		GUI.skin = skin;
		SysDebugLog.Draw ();
	}
	//デバッグメニューの開閉
	private void SwichDebugMenu()
	{

		// Shift+V toggles Draw from the keyboard.
		if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
		{
			//shift + V
			if(Input.GetKeyDown(KeyCode.V))
			{

				Draw = !Draw;
			}
		}
	}

	/// <summary>
	/// DrawGUI shows this in the top bar; SysDebugAccountSelect passes the chosen server's name
	/// here.
	/// </summary>
	public void SetServerName( string serverName ) {
		this.serverName = serverName;
	}
}
