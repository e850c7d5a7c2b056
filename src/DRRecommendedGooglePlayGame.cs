/*
 * Popup suggesting Google Play Games sign-in. The Android back button and the close button both
 * just close it. The sign-in button starts sign-in only when the user is not already signed in,
 * and closes the popup either way.
 */
using UnityEngine;

/// <summary>
/// Google Play ゲームサービスへのサインインを勧める案内ポップアップ
/// </summary>
public class DRRecommendedGooglePlayGame : DRPopUpWindowBase
{
	/// <summary>サインイン処理を持つモデル</summary>
	public DRGpgsModel RefGpgsModel;

	void Update()
	{
		if (IsPushingAndroidBackButton())
		{
			OnCloseButtonClick();
		}
	}

	/// <summary>
	/// サインインボタン。サインインを始めて案内を閉じる（結果は閉じた後のフローで確認する）
	/// </summary>
	public void OnSignInButtonClick()
	{
		if (RefGpgsModel != null && !RefGpgsModel.isSignedIn())
		{
			RefGpgsModel.callBackShowSigninButton();
		}
		DRPopUpUtility.Close(Settings);
	}

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public void OnCloseButtonClick()
	{
		DRPopUpUtility.Close(Settings);
	}
}
