/*
 * Runs a tutorial whose scene start resets and starts it from a template object. Its event methods
 * either advance at once when the player is already signed in to the games service or open a
 * guidance popup whose closing advances the tutorial.
 */
using UnityEngine;

public class UserDataRegistrationManager : MonoBehaviour
{
	#region 変数定義
	// チュートリアルシーンのひな形となるチュートリアルデータ
	public GameObject RefTutorialConversationDataObj;
	// チュートリアル名
	public string TutorialName;

	// GooglePlayGameService登録案内のポップアップ
	public GameObject RefRecommendedGooglePlayGamePopUpObj;
	#endregion

	public void OnStartScene()
	{
		// Reset runs before start, and both read the same template's tutorial data.
		DRTutorialUtility.ResetTutorialData( TutorialName, RefTutorialConversationDataObj.GetComponent<DRTutorialData>( ) );

		DRTutorialUtility.StartTutorial( TutorialName, RefTutorialConversationDataObj.GetComponent<DRTutorialData>( ).ConversationDataList );
	}

	void Update( )
	{
	}
	#region チュートリアルのイベント

	// サインイン済みならチュートリアルを進め、未サインインなら登録案内画面を開く
	public void TryCreateGooglePlayGameServicePopup ()
	{
		// Both branches end in NextTutorial: directly here, or through the popup's close delegate.
		if ( DRGpgsUtility.Inst.RefGpgsModel.isSignedIn() ) {
			NextTutorial();
		}
		else {
			CreateGooglePlayGameServicePopup();
		}
	}

	// チュートリアル遷移を自動化を無効にする
	public void DisableTutorial()
	{
		DRTutorialUtility.DisableTutorial();
	}


	// チュートリアル遷移を自動化を有効にする
	public void EnableTutorial()
	{
		DRTutorialUtility.EnableTutorial();
	}

	/// <summary>
	/// GooglePlayGameService登録案内画面を開く
	/// </summary>
	private void CreateGooglePlayGameServicePopup( )
	{
		//==== ポップアップを生成 ====//
		GameObject	RefPopUp	= DRUtility.Instantiate( RefRecommendedGooglePlayGamePopUpObj, transform );

		//==== 基本データ作成 ====//
		DRPopUpOriginalBox.Settings	RefSettings		= DRPopUpUtility.GetDefaultOriginalPopupSettings( );

		RefSettings.PriorityLevel					= DRCommonPopUpUIBase.EPriorityLevel.Game;
		// No centering, dark fade or input mask is used, and the popup's own UIPanel serves as its
		// panel.
		RefSettings.CenterPanel						= false;
		RefSettings.Panel							= RefPopUp.GetComponent<UIPanel>( );
		RefSettings.UseDarkFade						= false;
		RefSettings.UseInputMask					= false;
		RefSettings.OnCloseDelegate					= NextTutorial;

		//==== 案内画面クラスにデータを登録 ====//
		DRRecommendedGooglePlayGame					RefGPGSPopUp		= RefPopUp.GetComponent<DRRecommendedGooglePlayGame>( );

		RefGPGSPopUp.Settings				= RefSettings;

		//==== ポップアップを登録 ====//
		DRPopUpUtility.Add( RefSettings );
	}

	#endregion

	// チュートリアルを自動送りする
	private void NextTutorial()
	{
		DRTutorialUtility.NextTutorial();
	}
}
