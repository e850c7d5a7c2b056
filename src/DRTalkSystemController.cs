/*
 * Plays a talk timeline step by step. Initialize copies the entries and shows the UI. Each
 * NextTimeLine advances a tap counter and pushes every entry with that TapCount into a window
 * keyed by WindowID, creating the window on first use. Clicks run ClickActionFunc, which
 * InternalInitialize points at NextTimeLine, and IsEnd reports whether another step exists.
 * EndTalk destroys the windows and hides the UI; Instance holds the last controller to awake.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DRData;

public class DRTalkSystemController : MonoBehaviour {
    public static DRTalkSystemController Instance;

    [SerializeField] Transform refPanelTransform;//生成したオブジェクトの親窓口
    [SerializeField] DRTalkTimeLineObserver prefabWindow;//会話ウィンドウのオブジェクト
    [SerializeField] GameObject refTalkUIObj;//会話システムUIをアクティブにしたり非アクティブにするためのオブジェクト

    /// <summary>
    /// Starts at -1 so the first NextTimeLine shows step 0; only NextTimeLine, the skip handler and
    /// InternalInitialize change it.
    /// </summary>
    private int tapCount = -1;

    /// <summary>
    /// 会話を再生するのに必要なデータのリスト
    /// </summary>
    List<DRDataTalkTimeline> talkTimeLineList = new List<DRDataTalkTimeline>();

    /// <summary>
    /// ウィンドウの実態リスト
    /// </summary>
    List<DRTalkTimeLineObserver> windowList = new List<DRTalkTimeLineObserver>();

    public List<DRDataTalkTimeline> TalkTimeLineList {
        get { return this.talkTimeLineList; }
    }

    public Action ClickActionFunc { get; set; }

    /// <summary>
    /// Awake.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 会話システムUIのボタンを押したときの処理
    /// </summary>
    public void OnClickTalkSystemWindow(GameObject button)
    {
        // ClickActionFunc stays null until InternalInitialize runs, so a click before Initialize
        // throws.
        this.ClickActionFunc();
    }

    /// <summary>
    /// 再生、会話データのセットなどなど、会話システムを開始するための処理
    /// </summary>
    public void Initialize(List<DRDataTalkTimeline> talkTimeLineList)
    {
        if (refTalkUIObj != null) {
            this.refTalkUIObj.SetActive(true);
        }

        // 内部状態初期化
        this.InternalInitialize();

        // 設定できる物を設定
        this.talkTimeLineList = new List<DRDataTalkTimeline>(talkTimeLineList);

        // 最初のタイムラインを再生
        this.NextTimeLine();
    }

    public void OnSkipButtonClick()
    {
        // Needs a non-empty list. The last list entry, not the largest TapCount, sets the jump;
        // nothing is shown here, and the next NextTimeLine moves to that count plus one.
        var lastTimeLine = this.talkTimeLineList[this.talkTimeLineList.Count - 1];
        this.tapCount = lastTimeLine.TapCount; // 最後のタップ数へ飛ぶ
    }

    /// <summary>
    /// 会話システムを終了する
    /// </summary>
    public void EndTalk() {
        this.InternalInitialize();
        this.talkTimeLineList.Clear();

        if (refTalkUIObj != null) {
            this.refTalkUIObj.SetActive(false);
        }
    }

    /// <summary>
    /// 動いて話して止めて動かしてを続けるように
    /// </summary>
    public void NextTimeLine()
    {
        this.tapCount++;

        //TapCountが一致する会話データのリストを抽出
        var query = this.talkTimeLineList.FindAll(t => t.TapCount == this.tapCount); //linq使わないで人はツライのでこっちかな

        //抽出したものをWindowにセットする
        query.ForEach(c => {

            ModifiedWindowData(c);

        });
    }

    /// <summary>
    /// 終わったかどうかを比較
    /// ここのバリエーションが結構多くなったりする可能性もあるかもです
    /// </summary>
    public bool IsEnd
    {
        get {
            //タップ数が現在のTapCount AKA tapCount+1がなかったらクエリが空
            var query = this.talkTimeLineList.FindIndex(t => t.TapCount == this.tapCount + 1);
            if (query == -1)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 当たり判定用のUIのステータスを変更
    /// </summary>
    void ModifiedWindowData(DRDataTalkTimeline data)
    {
        //対象Windowを取得
        var ui = GetWindow(data);
        //ステータス変更
        ui.Content = data;
    }

    /// <summary>
    /// 与えられた会話データのWindowIDを元に、話すべきWindowの検索と生成をする
    /// </summary>
    DRTalkTimeLineObserver GetWindow(DRDataTalkTimeline data)
    {
        // Windows are matched by the WindowID of the content they last showed, so one window per
        // WindowID is reused across steps.
        var findWindow = windowList.Find(t => t.Content.WindowID == data.WindowID);

        if (findWindow == null) {
            findWindow = CreateWindow(data);
            this.windowList.Add(findWindow);
        }

        return findWindow;

    }

    /// <summary>
    /// 与えられた会話データのWindowIDを元にして、Windowを生成
    /// </summary>
    DRTalkTimeLineObserver CreateWindow(DRDataTalkTimeline data)
    {
        var ui = DRUtility.Instantiate(this.prefabWindow.gameObject, this.refPanelTransform);
        ui.name = "Window[" + data.WindowID + "]";
        return ui.GetComponent<DRTalkTimeLineObserver>();
    }

    /// <summary>
    /// 内部状態を初期化
    /// </summary>
    private void InternalInitialize() {
        this.tapCount = -1;
        // Any click action a caller assigned is replaced here on every Initialize and EndTalk.
        this.ClickActionFunc = this.NextTimeLine;

        //すべてのWindowを破棄してWindow初期化
        windowList.ForEach(w => {

                Destroy(w.gameObject);

            });

        windowList.Clear();
    }
}
