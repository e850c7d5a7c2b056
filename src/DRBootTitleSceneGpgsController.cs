/*
 * Keeps one login/logout button in step with the sign-in state read from
 * DRGpgsUtility.Inst.RefGpgsModel. OnStartScene reads the state, wires the button and sets
 * IsInitialized, and OnFinishScene clears it. While initialized, Update polls the state every
 * frame and rewires the button only when it changes. OnApplicationPause rewires it on pause. The
 * click handlers forward to the model's sign-in or sign-out callbacks and do nothing outside the
 * OnStartScene to OnFinishScene window.
 */
using UnityEngine;

/// <summary>
/// 起動時シーンGPGSボタンのコントローラ
/// </summary>
public class DRBootTitleSceneGpgsController : MonoBehaviour
{
    [SerializeField]
    private UIButton	RefAuthenticationButton;
	[SerializeField]
	private UILabel 	RefAuthenticationButtonLabel;

	/// <summary>
	/// Sign-in state last applied to the button; Update compares against it so the button is
	/// rewired only on a change.
	/// </summary>
	private bool LastAuthenticationStatus;
	private bool IsInitialized;

    void Awake()
    {
        gameObject.SetActive(true);
    }
	
	//認証状況が変更された場合はボタンイベントを設定し直す（ログイン後ボタンイベントが設定されていないケース対応）
	void Update()
	{
		if(!IsInitialized) return;

		bool isSignedIn = DRGpgsUtility.Inst.RefGpgsModel.isSignedIn();
		if(LastAuthenticationStatus != isSignedIn)
		{
			LastAuthenticationStatus = isSignedIn;
			InitializeButtonEvent(isSignedIn);
		}
	}
	
	void OnApplicationPause(bool isPause)
	{
		if (isPause)
		{
			// Rewires from the current state without checking IsInitialized, so this also runs
			// before OnStartScene or after OnFinishScene.
			InitializeButtonEvent(DRGpgsUtility.Inst.RefGpgsModel.isSignedIn());
		}
	}

	private void OnStartScene()
	{
		// The state is cached before wiring, so the next Update sees no change and does not rewire
		// again.
		LastAuthenticationStatus = DRGpgsUtility.Inst.RefGpgsModel.isSignedIn();
		InitializeButtonEvent(LastAuthenticationStatus);
		IsInitialized = true;
	}

	private void OnFinishScene()
	{
		IsInitialized = false;
	}
	
	/// <summary>
	/// サインインボタン
	/// </summary>
	public void ShowSignin()
	{
		if(!IsInitialized) return;

        DRGpgsUtility.Inst.RefGpgsModel.callBackShowSigninButton();
	}
	
	/// <summary>
	/// サインアウトボタン
	/// </summary>
	public void ShowSignout()
	{
		if(!IsInitialized) return;

        DRGpgsUtility.Inst.RefGpgsModel.callBackShowSignoutButton();
	}

	/// <summary>
	/// ボタンイベント
	/// </summary>
	private void InitializeButtonEvent(bool isSignedIn)
	{
		if(isSignedIn)
		{
			// EventDelegate.Set replaces the existing onClick handlers, so switching state never
			// leaves both handlers attached.
			EventDelegate.Set( RefAuthenticationButton.onClick, ShowSignout );
			RefAuthenticationButtonLabel.text = Localization.Get("Common_Logout");
		}
		else
		{
			EventDelegate.Set( RefAuthenticationButton.onClick, ShowSignin );
			RefAuthenticationButtonLabel.text = Localization.Get("Common_Login");
		}
	}
}
