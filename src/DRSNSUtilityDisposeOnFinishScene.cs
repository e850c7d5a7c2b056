/*
 * On scene exit, disposes the DRSNSUtility singleton if it exists; an optional condition component
 * can veto this, and with no condition set the singleton is always disposed.
 */
using UnityEngine;

///<summary>
/// SNSクラスの破棄管理用.
///</summary>
public class DRSNSUtilityDisposeOnFinishScene : MonoBehaviour 
{
	#region Inspector member

	[SerializeField]
	DRSNSUtilityDispoaseConditionBase refConditioner = null;

	#endregion
	
	#region Method
	
	///<summary>Sceneを抜けた時の処理.</summary>
	void OnFinishScene()
	{
		// Checking IsExist first keeps Inst from creating an instance only to dispose it.
		if(!DRSNSUtility.IsExist) {
			return;
		}
		
		if(refConditioner != null && !refConditioner.IsDispose()) {
			return;
		}

		DRSNSUtility.Inst.Dispose();
	}
	
	#endregion
}
