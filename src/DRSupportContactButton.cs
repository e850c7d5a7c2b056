/*
 * Button handlers that open the data recovery page and the FAQ page in the external browser, using
 * URLs from DRUtility.
 */
using UnityEngine;

public class DRSupportContactButton : MonoBehaviour
{
    /// <summary>
    /// ブート画面:データ復旧方法はこちら　ボタンタップ時の処理
    /// </summary>
    public void OnPushBootTitleContactButton()
    {
        Application.OpenURL(DRUtility.GetDataRecoveryUrl());
    }

    /// <summary>
    /// よくある質問ボタンタップ時の処理
    /// </summary>
    public void OnPushFAQButton()
    {
        Application.OpenURL(DRUtility.GetDataFAQUrl());
    }
}
