/*
 * Fills one event banner. SettingEventInfoData stores the event and its manager, starts loading
 * the banner texture, shows or hides the countdown label and builds the end-date text once. Start
 * runs CheckEventBannerTime immediately and then every 10 seconds through InvokeRepeating. Each
 * run adds a remaining-time phrase in days and hours, in hours, or in minutes to that end-date
 * text. A banner tap passes the event URL and action type to the manager's ClosePopUp, and
 * OnDestroy cancels the repeating call.
 */
using UnityEngine;
using System;
using System.Text;

/// <summary>
/// イベントバナー情報を格納するクラス.
/// </summary>
public class DREventInfoData : MonoBehaviour
{
#pragma warning disable 0649
    public UITexture RefEventBanner;                //イベントバナーを差し込む対象.
    public UILabel RefCountDownLabel;               //イベント期間と残り時間の表示ラベル.
#pragma warning restore 0649

    /// <summary>
    /// Null until SettingEventInfoData runs; CheckEventBannerTime returns early while it is null,
    /// so a tick that comes first leaves the label untouched.
    /// </summary>
    private DRData.DRDataEvent EventData;           //イベントデータ.
    private DREventInformationManager EventInformationManager;  //イベント情報マネージャー.

    /// <summary>
    /// Built once in SettingEventInfoData and reused as the prefix of every countdown text, so the
    /// 10-second ticks do not reformat the date.
    /// </summary>
    private string EventEndDateString    = string.Empty;   //イベント終了日時の表示文字列.

    // 自身のTransform.
    private Transform MyTransform;

    //-------------------------------------------------------------
    // Mono関数.
    //-------------------------------------------------------------
    /// <summary>
    /// 開始時に呼ばれます.
    /// </summary>
    private void Start()
    {
        // 定期的に残り時間を更新します.
        InvokeRepeating("CheckEventBannerTime", 10.0f, 10.0f);

        // バナー初期化設定.
        CheckEventBannerTime();
    }

    /// <summary>
    /// 破棄された際に呼ばれる.
    /// </summary>
    private void OnDestroy()
    {
        // Cancels the 10-second repeat scheduled in Start.
        if ( IsInvoking("CheckEventBannerTime") )
        {
            CancelInvoke("CheckEventBannerTime");
        }
    }

    //-------------------------------------------------------------
    // 関数.
    //-------------------------------------------------------------
    /// <summary>
    /// イベント情報の初期化.
    /// </summary>
    /// <param name="eventData">イベントデータ.</param>
    /// <param name="eventInformationManager">イベント情報マネージャー.</param>
    public void SettingEventInfoData( DRData.DRDataEvent eventData, DREventInformationManager eventInformationManager )
    {
        // Cached here, so CheckEventBannerTime resets the x position only after this method has
        // run.
        MyTransform = gameObject.transform;

        EventData = eventData;
        EventInformationManager = eventInformationManager;

        // Only the label's visibility depends on IsHideTime; CheckEventBannerTime still rewrites
        // the text while the label is hidden.
        if ( eventData.IsHideTime )
        {
            RefCountDownLabel.gameObject.SetActive( false );
        }
        else
        {
            RefCountDownLabel.gameObject.SetActive( true );
        }

        // バナー画像設定.
        DRUtility.AsyncLoadAssetBundle( DRConstant.DetailedAssetBundleType.TexEvent,
                                       EventData,
                                       RefEventBanner,
                                       null );

        // 終了時間を記載しておく.
        DateTime eventEndDate = EventData.GetEndDate();
        // An end time on an exact minute is moved back 2 seconds before formatting. An end of
        // 15:00:00 is shown as 14:59, and one at midnight shows the previous day's 23:59.
        if ( eventEndDate.Second == 0 )
        {
            eventEndDate = eventEndDate.AddSeconds( -2 );
        }
        // Any {0} in the localized period text is replaced with the formatted end date by Replace
        // rather than by string.Format.
        EventEndDateString = Localization.Get( "Event_Period" ).Replace( "{0}", eventEndDate.ToString( "MM/dd HH:mm" ) );
    }

    /// <summary>
    /// イベントバナーをクリックした際の処理.
    /// </summary>
    public void OnEventBannerButtonClick()
    {
        // Needs EventData and EventInformationManager, which SettingEventInfoData sets.
        EventInformationManager.ClosePopUp( EventData.URL,
                                            EventData.EventActionType );
    }

    /// <summary>
    /// バナーのイベント終了時刻を随時更新します.
    /// </summary>
    private void CheckEventBannerTime()
    {
        if ( MyTransform != null )
        {
            // Every tick forces the banner's local x back to 0 and keeps y and z.
            MyTransform.localPosition = new Vector3( 0.0f, MyTransform.localPosition.y, MyTransform.localPosition.z );
        }

        if ( EventData == null )
        {
            return;
        }

        // Uses the unadjusted end date against server time; the 2-second shift above affects only
        // the displayed end date.
        TimeSpan remain = EventData.GetEndDate() - DRServerTime.Time;

        StringBuilder eventMessage = new StringBuilder();
        eventMessage.Append( EventEndDateString );
        eventMessage.Append( " " );

        // The branch is chosen from TimeSpan components. 2 days 5 hours shows days 2 and hours 5,
        // 3 hours 40 minutes shows hours 3, 45 minutes shows 45, and 30 seconds shows 1.
        if ( remain.Days > 0 )
        {
            // 残り時間が一日以上の時.
            eventMessage.Append( string.Format( Localization.Get( "Event_RemainingTime" ), remain.Days.ToString(), remain.Hours.ToString() ) );
            RefCountDownLabel.text = eventMessage.ToString();
        }
        else if ( remain.Hours > 0 )
        {
            // 残り時間が一時間以上の時.
            eventMessage.Append( string.Format( Localization.Get( "Event_RemainingTimeHour" ), remain.Hours.ToString() ) );
            RefCountDownLabel.text = eventMessage.ToString();
        }
        else
        {
            // 残り時間が一時間未満の時.
            // 残り時間が１分未満の時は１分と表示する.
            int tempMinute = remain.Minutes >= 1 ? remain.Minutes : 1;

            // After the end has passed, the TimeSpan is negative: Days and Hours are not positive
            // and Minutes is at most 0, so this branch shows 1 minute.
            eventMessage.Append( string.Format( Localization.Get( "Event_RemainingTimeMinute" ), tempMinute.ToString() ) );
            RefCountDownLabel.text = eventMessage.ToString();
        }
    }
}
