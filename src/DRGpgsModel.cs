/*
 * Wraps Google Play Games sign-in, sign-out, the achievements UI and achievement unlocking behind
 * button callbacks. Awake activates the Play Games platform so that Unity's Social calls below are
 * served by it. Each action first checks Social.localUser.authenticated. Sign-in shows an
 * already-signed-in popup when authenticated and otherwise starts authentication without reading
 * the result. Unlocking maps the enum value to one of five achievement ids and reports full
 * progress. The connection-error popup sends its retry button back into sign-in.
 */
using UnityEngine;

using GooglePlayGames;

/// <summary>
/// GPGSの認証、データの送信を管理
/// </summary>

public class DRGpgsModel : MonoBehaviour
{
    /// <summary>
    /// Each constant is the id reported for one GpgsAchievementId value in
    /// callBackUnlockAchievement.
    /// </summary>
    private const string ACHIEVEMENT_ID_TUTORIAL_CLEAR_1 = "<achievement-id-1>";
    private const string ACHIEVEMENT_ID_TUTORIAL_CLEAR_2 = "<achievement-id-2>";
    private const string ACHIEVEMENT_ID_TUTORIAL_CLEAR_3 = "<achievement-id-3>";
    private const string ACHIEVEMENT_ID_TUTORIAL_CLEAR_4 = "<achievement-id-4>";
    private const string ACHIEVEMENT_ID_TUTORIAL_CLEAR_5 = "<achievement-id-5>";


    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        // Must run before any Social call here, since those calls reach Play Games only once it is
        // the active platform.
        GooglePlayGames.PlayGamesPlatform.Activate();
    }

    /// <summary>
    /// 初期化遅延
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
    }

    /// <summary>
    /// 通信エラー表示
    /// </summary>
    private void showCommunicationErrorPopup()
    {
        string str = Localization.Get("Gpgs_Error_ConnectionError");

        // Of the three callbacks, only retry acts: it re-enters callBackShowSigninButton; the
        // no-retry and close callbacks do nothing.
        DRCommunicationPopUpUtility.Inst.CreateRetryErrorPopUp(
        str,
        onClickNoRetry,
        onClickRetry,
        onClosePopup);
    }

    /// <summary>
    /// GooglePlayService非導入エラー表示
    /// </summary>
    private void showNoGooglePlayServiceApplicationErrorPopup()
    {
        string str = Localization.Get("Gpgs_Error_NoGooglePlayServiceApplication");

        DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(str);
    }

    /// <summary>
    /// すでにSignin済エラー表示
    /// </summary>
    private void showAlreadySigninErrorPopup()
    {
        string str = Localization.Get("Gpgs_Error_AlreadySignin");

        DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(str);
    }

    /// <summary>
    /// Noリトライ押下
    /// </summary>
    private void onClickNoRetry()
    {
        // なにもしない
    }

    /// <summary>
    /// リトライ押下
    /// </summary>
    private void onClickRetry()
    {
        // Retrying goes through the same authenticated check, so a user who signed in meanwhile
        // gets the already-signed-in popup.
        callBackShowSigninButton();
    }

    /// <summary>
    /// ポップアップを閉じる際の処理
    /// </summary>
    private void onClosePopup()
    {
        // なにもしない
    }

    /// <summary>
    /// Signボタン押下時処理
    /// </summary>
    public void callBackShowSigninButton()
    {
        if (Social.localUser.authenticated == true)
        {
            // エラー ポップアップ表示
            showAlreadySigninErrorPopup();
        }
        else
        {
            // The result callback is empty, so success is learned only by polling isSignedIn, as
            // DROptionSceneGpgsController does.
            Social.localUser.Authenticate((bool success) => { });
        }
    }

    /// <summary>
    /// Signoutボタン押下時処理
    /// </summary>
    public void callBackShowSignoutButton()
    {
        if (Social.localUser.authenticated == true)
        {
            // Signing out is attempted only when authenticated; otherwise the call does nothing.
            PlayGamesPlatform.Instance.SignOut();
        }
        // 未接続の場合何もしない
    }

    /// <summary>
    /// Achievementボタン押下時処理
    /// </summary>
    public void callBackShowAchievementButton()
    {
        if (Social.localUser.authenticated == true)
        {
            // Nothing is shown when not authenticated; callers sign in first.
            Social.ShowAchievementsUI();
        }
    }

    /// <summary>
    /// 実績解除
    /// </summary>
    public void callBackUnlockAchievement(DRConstant.GpgsAchievementId achievementId )
    {
        if (Social.localUser.authenticated == true)
        {
                  
            // An enum value not matched below leaves id as string.Empty, and that value is passed
            // to ReportProgress unchanged.
            string id = string.Empty;
            switch (achievementId)
            {
                case DRConstant.GpgsAchievementId.ClearBattleFirstTime:
                    id = ACHIEVEMENT_ID_TUTORIAL_CLEAR_1;
                    break;
                case DRConstant.GpgsAchievementId.UnitGrownFirstTime:
                    id = ACHIEVEMENT_ID_TUTORIAL_CLEAR_2;
                    break;
                case DRConstant.GpgsAchievementId.FerverFirstTime:
                    id = ACHIEVEMENT_ID_TUTORIAL_CLEAR_3;
                    break;
                case DRConstant.GpgsAchievementId.EvolvedFirstTime:
                    id = ACHIEVEMENT_ID_TUTORIAL_CLEAR_4;
                    break;
                case DRConstant.GpgsAchievementId.ClearTutorial:
                    id = ACHIEVEMENT_ID_TUTORIAL_CLEAR_5;
                    break;
            }

            // Progress 100 marks the achievement as fully complete in Unity's Social API; the
            // success flag is ignored.
            Social.ReportProgress(id, 100, (bool success) => { });
        }
    }

    // 連携状態取得
    public bool isSignedIn()
    {
        // Becomes true only after an Authenticate call has succeeded, and is false again after
        // sign-out.
        return Social.localUser.authenticated;
    }
}
