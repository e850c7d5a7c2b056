using UnityEngine;
using System.Collections.Generic;

// １つのカテゴリノードに相当するクラス

public class SysDebugNodeList {
	internal string name;				// nameが想定。最初のフィールド
	internal string comment;			// commentは説明。上から１,２番目で
	internal List <SysDebugNode> nodeList;

	internal SysDebugNodeList ( string nm, string cm, List<SysDebugNode> nl ) {
		name = nm;
		comment = cm;
		nodeList = nl;
	}
}
// １つのボタンに相当するクラス
public class SysDebugNode {
	public enum CtrlTypes {
		Button,		// 普通のボタン
		Toggle,		// Toggle
		Slider,		// Slider
		Select,		// Select
	}
	// public fields
	public string comment;
	/// <summary>
	/// Key into SysDebug's handler table; empty means the control calls nothing.
	/// </summary>
	public string funcName;		// CSV中から呼び出されるメソッド名
	public CtrlTypes ctrlType;	// コントロールスタイル
	// Select
	public string[] seltext;
	// Toggle
	public bool toggle;
	// Slider
	public float sldValue;
	public float sldMin = 0.0f;
	public float sldMax = 100.0f;
	// Select
	public int selIdx;
	public string selState;
	// public int[4] state is for Flag Status
	public int[] state = new int[4];
	// コンストラクタもあってよい。
	public SysDebugNode ( CtrlTypes ct, string cm, string fnc ) {
		ctrlType = ct;
		comment = cm;
		funcName = fnc;
	}
}
