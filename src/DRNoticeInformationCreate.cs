/*
 * On scene start, opens the announcements page in a web view popup and starts the user mission
 * request, whose success handler does nothing. Closing the web view moves to the next queued scene
 * or to the home scene.
 */
using UnityEngine;

/// <summary>
/// お知らせ表示
/// </summary>
public class DRNoticeInformationCreate : MonoBehaviour
{
	public GameObject RefWebViewPopUpObj;
	public DRUIMoveSceneStart RefMoveUIController;

	/// <summary>
	/// シーン表示が開始された
	/// </summary>
	private void OnStartScene()
	{
		// WebViewシーンPopup生成
		DRCommonPopUpUIBase.OnCloseDelegateType callbackFunc = new DRCommonPopUpUIBase.OnCloseDelegateType( OnTapCloseBtn );
		// Closing this popup calls OnTapCloseBtn, which is where the scene change happens.
		DRWebViewSceneController.CreateWebViewPopUp( DRCommonUIUtility.AnnouncementsPageUrl, Localization.Get("Common_Notice"), RefWebViewPopUpObj, gameObject.transform, false, callbackFunc);

		// ゲーム進捗フラグを取ってくる
		DRGetUserMissionNetworkCtrl missionNetworkCtrl = DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.GetUserMission, true ) as DRGetUserMissionNetworkCtrl;
		
		DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
		networkEvent.OnSuccess = new DRNetworkEventDefault.SuccessEvent( OnSuccessMission );
		
		missionNetworkCtrl.Init( networkEvent );
	}

	/// <summary>
	/// お知らせの閉じるボタンが押下された
	/// </summary>
	public void OnTapCloseBtn()
	{
		//シーン遷移
		if ( null != DRTemporaryGameData.SceneSchedule.Scenes && DRTemporaryGameData.SceneSchedule.Scenes.Count > 0 )
		{
			// The queue is checked for null before its count is read. A scene taken from it is
			// removed by Dequeue.
			DRCommonUIUtility.ChangeScene( DRTemporaryGameData.SceneSchedule.Scenes.Dequeue() );
		}
		else
		{
			DRCommonUIUtility.ChangeScene( "HomeScene" );
		}
	}

	private void OnSuccessMission()
	{
	}

}
