/*
 * Decides disposal from the name of the upcoming scene, returning true when list membership equals
 * isDisposeWhenContains.
 */
using UnityEngine;
using System.Collections.Generic;

///<summary>
/// 次のシーン指定による破棄条件クラス.
///</summary>
public class DRSNSUtilityDisposeConditionNextSceneSpecify : DRSNSUtilityDispoaseConditionBase
{
	#region Inspector member

	///<summary>次のシーン名.</summary>
	[SerializeField]
	List<string> sceneNameList = null;

	///<summary>指定シーンにTUREで破棄 FALSEで非破棄.</summary>
	[SerializeField]
	bool isDisposeWhenContains = false;

	#endregion

	#region Method

	///<summary>継承先の条件クラスだった場合の破棄実行メソッド.</summary>
	public override bool IsDispose()
	{
		// Exact match against NextSceneName: with the list {"Home"}, a next scene of "Home" and
		// the flag false, the result is false and the instance is kept.
		bool isContains = sceneNameList.FindIndex(s => s == DRSceneTransCtrl.Inst.NextSceneName) != -1;

		//フラグがONかつ、所持リストに含まれているか フラグがOFFかつ含まれていないか
		return isContains == isDisposeWhenContains;
	}

	#endregion
}
