/*
 * At scene start, resets the tutorial data for the character-registration scene from the
 * DRTutorialData on the assigned object, then starts that scene's tutorial with its conversation
 * list; the reset must come before the start.
 */
using UnityEngine;

/// <summary>
/// ユーザー登録におけるキャラクター選択画面
/// </summary>
public class DRUserCharacterDataRegistrationManager : MonoBehaviour
{
	public GameObject RefTutorialConversationDataObj;

	//-----------------------------------------------------
	public void OnStartScene()
	{
		// チュートリアルの再設定を行う
		// コード分析表　JKH1_02_040_T1001_000　対応追加
		DRTutorialUtility.ResetTutorialData(DRConstant.Scene.UserCharacterRegistrationScene.ToString(), RefTutorialConversationDataObj.GetComponent<DRTutorialData>());
		DRTutorialUtility.StartTutorial(DRConstant.Scene.UserCharacterRegistrationScene.ToString(), RefTutorialConversationDataObj.GetComponent<DRTutorialData>().ConversationDataList);
	}
}
