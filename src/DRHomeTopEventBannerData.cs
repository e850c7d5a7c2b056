/*
 * Holds one home-top banner. SettingBannerData stores the event data and its position index and
 * starts loading the banner texture. A tap runs the event's action type: it opens the URL in the
 * in-app web view, runs the scene name as a game command, confirms before opening the URL in the
 * external browser, or does nothing. The static OpenUrlByBrowser builds a two-button
 * system-priority popup. Its click and close handlers share a local flag: Yes sets the flag and
 * closes, and the close handler opens the URL only when the flag is set.
 */
using UnityEngine;

/// <summary>
/// イベントバナーの情報を格納するクラス.
/// </summary>
public class DRHomeTopEventBannerData : MonoBehaviour
{
#pragma warning disable 0649
    public UITexture RefBannerTexture;
#pragma warning restore 0649


    private DRData.DRDataHomeEvent HomeEventData;
    private int NowIndex;


    //-------------------------------------------------------------
    // 静的関数.
    //-------------------------------------------------------------
    /// <summary>
    /// 外部ブラウザを開く前に確認のポップアップを開いて、OKだったら指定のURLを外部ブラウザで開く.
    /// </summary>
    /// <param name="url">移動先のURL</param>
    public static void OpenUrlByBrowser( string url )
    {
        // Captured by both lambdas below; it carries the Yes choice from the click handler to the
        // close handler, so the browser opens only after the popup has closed.
        bool IsJump = false;                //ポップアップで飛ぶかどうか

        DRCommonPopUpMessageBox.Settings PopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();    //確認用ポップアップ作成

        PopUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;    //メッセージボックスの優先度はシステム（最高位）
        PopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;  //選択肢はYesかNo
        PopUpSetting.Message = Localization.Get( "Support_Open_Browser" );  //確認用メッセージ（別の外部ブラウザが出るよ）
        PopUpSetting.Button1Text = Localization.Get( "Common_Yes" );    //ボタン1（はい）
        PopUpSetting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;  //はいは緑に
        PopUpSetting.Button2Text = Localization.Get( "Common_No" );   //ボタン2（いいえ）
        PopUpSetting.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;   //いいえは青に
        PopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;    //バックキーはいいえに反応

        // ボタンが押されたとき.
        DRCommonPopUpFrameBase.OnClickDelegateType ButtonClickFunction = ( DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType ) =>
        {
            switch ( buttonType )
            {
            // ボタン1が押されたとき
            case DRCommonPopUpUIBase.EButtonType.Button1:
                IsJump = true;    //飛ぶフラグを有効に

                DRPopUpUtility.Close( PopUpSetting );   //確認用ポップアップを閉じて
                break;

            // ボタン2が押されたとき
            case DRCommonPopUpUIBase.EButtonType.Button2:
                DRPopUpUtility.Close( PopUpSetting );   //確認用ポップアップを閉じる
                break;
            }
        };
        PopUpSetting.OnClickDelegate = ButtonClickFunction;

        //ポップアップ閉じるイベント
        DRCommonPopUpUIBase.OnCloseDelegateType OnClosefunction = () =>
        {
            if ( IsJump )                   //飛ぶフラグが有効なら
            {
                // Cleared before opening, so a second close notification cannot open the URL
                // again.
                IsJump = false;             //フラグを解除して
                Application.OpenURL( url ); //外部ブラウザで指定のリンクを開く
            }
        };
        PopUpSetting.OnCloseDelegate = OnClosefunction;

        DRPopUpUtility.Add( PopUpSetting );     //確認用ポップアップを出す
    }


    /// <summary>
    /// HomeEvent情報を設定する.
    /// </summary>
    public void SettingBannerData( DRData.DRDataHomeEvent homeEventData, int nowIndex )
    {
        // Stored only so that GetNowIndex can return it.
        NowIndex = nowIndex;
        HomeEventData = homeEventData;
        DRUtility.AsyncLoadAssetBundle( DRConstant.DetailedAssetBundleType.TexHomeEvent,
                                       HomeEventData,
                                       RefBannerTexture,
                                       null );
    }


    /// <summary>
    /// バナーの画像のタップ処理.
    /// </summary>
    public void OnBannerTextureClick()
    {
        // タップしても何も起きない場合はここで返します.
        if ( HomeEventData == null )
        {
            // HomeEventData is null until SettingBannerData has run with non-null data.
            return;
        }

        // コマンドを実行する.
        switch ( HomeEventData.ActionType )
        {
        // WebView.
        case DRData.EHomeEventActionType.OpenURL:
            // URLを開く.
            DRWebViewSceneController.OpenWebViewScene( HomeEventData.URL,
                                                       Localization.Get( "Event_Information" ),
                                                       true );
            break;

        // シーン遷移.
        case DRData.EHomeEventActionType.ChangeScene:
            // シーンを変更する.
            bool isCorresponding = DRCommonUIUtility.GameCommandExecuted( HomeEventData.SceneName );
            break;

        // ブラウザでURLに飛ぶ.
        case DRData.EHomeEventActionType.OpenUrlByBrowser:
            // Uses the same confirmation popup as the static helper, so the browser opens only
            // after Yes.
            OpenUrlByBrowser( HomeEventData.URL );
            break;

        // タップしても何も起きない.
        case DRData.EHomeEventActionType.NoAction:
            break;
        }
    }

    /// <summary>
    /// 現在の添え字番号を取得します.
    /// </summary>
    /// <returns>現在の添え字番号.</returns>
    public int GetNowIndex()
    {
        // Returns the index passed to SettingBannerData, or 0 if it has not run.
        return NowIndex;
    }
}
