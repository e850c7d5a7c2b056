/*
 * Shows the Play Games achievements screen from the option scene and signs in first when needed.
 * When not signed in, it requests sign-in and starts a coroutine that checks the sign-in state
 * every frame for up to 20 seconds. The coroutine opens the achievements UI as soon as sign-in
 * succeeds and stops without any message on timeout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using GooglePlayGames;

public class DROptionSceneGpgsController : MonoBehaviour
{
    void Awake()
    {
        gameObject.SetActive(true);
    }

    // シーン終了
    public void OnFinishScene()
    {
        StopCoroutine("WaitForSignin");
    }

    //
    // アチーブメントボタンが選ばれたとき
    // 
    public void OnAchievementButtonClick()
    {
        // サインインしていない場合はサインインする
        var gpgsModel = DRGpgsUtility.Inst.RefGpgsModel;
        if (gpgsModel.isSignedIn() == true)
        {
            // Gpgsサインイン済
            gpgsModel.callBackShowAchievementButton();
        }
        else
        {
            // Authentication runs asynchronously, so the achievements screen cannot be opened
            // right after this call.
            gpgsModel.callBackShowSigninButton();

            // 一度タイマーをリセットし、認証が実施されるのを待って
            // アチーブメント画面の表示まで再試行する
            StopCoroutine("WaitForSignin");
            StartCoroutine(WaitForSignin());
        }
    }

    //
    // サインイン完了を一定時間待ってアチーブメント画面表示
    //
    IEnumerator WaitForSignin()
    {
        var gpgsModel = DRGpgsUtility.Inst.RefGpgsModel;

        //まずはタイムアウトになるまで
        float timeOutCount = 20.0f; // タイムアウト時間（暫定２０秒）
        // Time.deltaTime is subtracted each frame; at 60 fps that is roughly 1200 checks before
        // giving up.
        while (timeOutCount > 0.0f)
        {
            if (gpgsModel.isSignedIn() == true)
            {
                gpgsModel.callBackShowAchievementButton();
                yield break;
            }
            timeOutCount -= Time.deltaTime;
            yield return null;
        }
    }
}
