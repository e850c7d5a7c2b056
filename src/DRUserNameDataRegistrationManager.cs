/*
 * At scene start, resets the user-name registration scene's tutorial data from the DRTutorialData
 * on the assigned object, then starts that scene's conversation list.
 */
using UnityEngine;

public class DRUserNameDataRegistrationManager : MonoBehaviour
{
	public GameObject RefTutorialConversationDataObj = null;

	//-----------------------------------------------------
	public void OnStartScene()
	{
		DRTutorialUtility.ResetTutorialData(DRConstant.Scene.UserNameRegistrationScene.ToString(), RefTutorialConversationDataObj.GetComponent<DRTutorialData>());
		DRTutorialUtility.StartTutorial(DRConstant.Scene.UserNameRegistrationScene.ToString(), RefTutorialConversationDataObj.GetComponent<DRTutorialData>().ConversationDataList);
	}
}
