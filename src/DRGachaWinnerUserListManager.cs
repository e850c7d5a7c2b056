/*
 * Runs the horizontally wrapping list of gacha winners on the rare list tab. Switching to that tab
 * calls Initialize. It takes the winner list from EconomyManager, resets the scroll view, lays out
 * the pooled element objects and refreshes the wrap list, whose visibility callback maps each
 * wrapped position to a winner. With two or more entries, a repeating invoke centers the next
 * element every 7 seconds, and the left and right buttons step the center by one; both wrap at the
 * ends of the element list. The winner name switch reads its state from the player option settings
 * and sends changes to the server.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ガチャ当選者リストUIのスクロール管理をする.
/// </summary>
public class DRGachaWinnerUserListManager : MonoBehaviour
{
    // 参照用データ
    public DRScrollListData RefScrollListData;
    public UICenterOnChild RefUICenterOfChild;
    public GameObject RefLeftSlideButtonObj;
    public GameObject RefRightSlideButtonObj;
    public UILabel RefUpdateWinnerUserLabel;
    public DRSwitchButton RefWinnerSwitchButton;


    /// <summary>
    /// Pooled element objects in layout order; centering and slide steps index into this list, not
    /// into the winner data.
    /// </summary>
    public List<DRGachaWinnerUserData> RefGachaWinnerUserDataElementList = new List<DRGachaWinnerUserData>();

    // サーバーから送られてきた当選者のデータが入ったリスト.
    private List<DRData.DRGachaWinner> WinnerUserDataList = new List<DRData.DRGachaWinner>();

    // ループ用のフラグ.
    private bool IsLoopStart = false;
    /// <summary>
    /// Set when ListRightScroll starts a move and cleared by OnScrollMoveFinish, so automatic steps
    /// do not overlap; the slide buttons neither check nor set it.
    /// </summary>
    private bool IsMoving = false;

    // 自動スクロールの間隔時間.
    private float AutoScrollRepeatTime = 7.0f;


    //-------------------------------------------------------------
    // Mono関数.
    //-------------------------------------------------------------
    /// <summary>
    /// アクティブになった時に呼ばれます.
    /// </summary>
    private void OnEnable()
    {
        RefScrollListData.AddDragNotification();
        // Subscribed in OnEnable and removed in OnDisable, so each enabled period holds one
        // OnScrollMoveFinish handler.
        RefUICenterOfChild.onFinished += OnScrollMoveFinish;
    }

    /// <summary>
    /// 非アクティブになった時に呼ばれます.
    /// </summary>
    private void OnDisable()
    {
        RefScrollListData.RemoveDragNotification();
        RefUICenterOfChild.onFinished -= OnScrollMoveFinish;
    }

    /// <summary>
    /// シーンが終了したタイミングで呼び出されます。
    /// </summary>
    private void OnFinishScene()
    {
        IsLoopStart = false;
        IsMoving = false;
        EndAutoScroll();
    }


    //-------------------------------------------------------------
    // MonoBehaviourPlus（メッセージレシーバー）以下メッセージレシーバー関数.
    //-------------------------------------------------------------
    /// <summary>
    /// Futterのボタンの状態が変更されたメッセージを受け取ります.
    /// </summary>
    /// <param name="arg">変更内容.</param>
    private void OnModifiedFutterButtonType(DRGachaSceneConstants.ModifiedFutterButtonMessageArgument arg)
    {
        // レアリストタブに移行した時.
        if (arg.NewType == DRConstant.GachaFutterButtonType.RareList)
        {
            // Only the RareList type triggers a rebuild; other tab changes leave the list and its
            // auto scroll as they are.
            Initialize();
        }
    }

    /// <summary>
    /// スクロールの移動が終わった時の判定.
    /// </summary>
    public void OnScrollMoveFinish()
    {
        // Lets the next automatic step through once the current centering has finished.
        IsMoving = false;
    }


    //-------------------------------------------------------------
    // 関数.
    //-------------------------------------------------------------
    /// <summary>
    /// Fotter（フッター）部の右のスライドボタンを押された時の処理.
    /// </summary>
    public void OnFotterRightSlideButton()
    {
        // 当選者が１名以下の時は動かさない対応.
        if (WinnerUserDataList.Count <= 1) { return; }
        // 手でドラッグしている時は動かさない.
        if (RefScrollListData.ListScrollView.isDragging) { return; }

        // 現在、中央にあるオブジェクトの添え字番号を取得.
        int centerIndex = RefGachaWinnerUserDataElementList.IndexOf(RefUICenterOfChild.centeredObject.GetComponent<DRGachaWinnerUserData>());
        // 添え字番号を＋1して、次に表示したいオブジェクトの添え字番号にする.
        int newIndex = centerIndex + 1;
        // 添え字番号がリストの上限を超えていたら、添え字番号を初期化.
        if (newIndex >= RefGachaWinnerUserDataElementList.Count) { newIndex = 0; }

        // 中央に来るオブジェクトを更新.
        RefUICenterOfChild.CenterOn(RefGachaWinnerUserDataElementList[newIndex].transform);
    }

    /// <summary>
    /// Fotter（フッター）部の左のスライドボタンを押された時の処理.
    /// </summary>
    public void OnFotterLeftSlideButton()
    {
        // 当選者が１名以下の時は動かさない対応.
        if (WinnerUserDataList.Count <= 1) { return; }
        // 手でドラッグしている時は動かさない.
        if (RefScrollListData.ListScrollView.isDragging) { return; }

        // 現在、中央にあるオブジェクトの添え字番号を取得.
        int centerIndex = RefGachaWinnerUserDataElementList.IndexOf(RefUICenterOfChild.centeredObject.GetComponent<DRGachaWinnerUserData>());
        // 添え字番号を－１して、前に表示したいオブジェクトの添え字番号にする.
        int newIndex = centerIndex - 1;
        // 添え字番号が０より小さかったら、添え字番号を設定.
        if (newIndex < 0) { newIndex = RefGachaWinnerUserDataElementList.Count - 1; }

        // 中央に来るオブジェクトを更新.
        RefUICenterOfChild.CenterOn(RefGachaWinnerUserDataElementList[newIndex].transform);
    }

    /// <summary>
    /// 指定間隔でリストを右にスクロールさせるループを開始します.
    /// </summary>
    public void StartLoopList()
    {
        IsLoopStart = true;
        StartAutoScroll();
    }

    /// <summary>
    /// 『当選者名を表示する（チェックボックス）』の切り替え処理を行います.
    /// </summary>
    /// <param name="isActive">true... アクティブ状態. false... 非アクティブ.</param>
    public void OnChangeWinnerSwitch(bool isActive)
    {
        DRPutOptionSettingRegistNetworkCtrl comm = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutOptionSettingRegist,
                                                                                            false,
                                                                                            false) as DRPutOptionSettingRegistNetworkCtrl;
        DRNetworkEventFailed networkEvent = new DRNetworkEventFailed();
        networkEvent.OnSuccess = OnSuccessCommunication;
        networkEvent.OnFailed = null;
        // True is sent as 1 and false as 0 through Convert.ToInt32; Initialize treats any stored
        // nonzero value as on.
        comm.Init(DRData.EOptionSettingType.GachaWinnerUserName, Convert.ToInt32(isActive), networkEvent);
    }


    //-------------------------------------------------------------
    // 以下メソッド.
    //-------------------------------------------------------------
    /// <summary>
    /// 初期化を行います.
    /// </summary>
    private void Initialize()
    {
        // Read again on every Initialize, so returning to the tab picks up the current winner
        // list.
        WinnerUserDataList = DRData.DRDataManager.Instance.EconomyManager.GetGachaWinnerList;

        // 当選者が２名の時はループ表示用にデータを複製する.
        if (WinnerUserDataList.Count == 2)
        {
            // Two winners A and B become four entries A, B, A, B. One winner stays one entry and
            // gets neither auto scroll nor slide buttons; three or more are used as given.
            WinnerUserDataList.AddRange(new List<DRData.DRGachaWinner>(DRData.DRDataManager.Instance.EconomyManager.GetGachaWinnerList));
        }

        // 当選者がいない時はラベルを表示する.
        RefUpdateWinnerUserLabel.gameObject.SetActive(WinnerUserDataList.Count <= 0);

        // Any auto scroll from a previous visit stops before the rebuild; InitializeListData
        // restarts it when there are two or more entries.
        IsLoopStart = false;
        IsMoving = false;
        EndAutoScroll();

        // スクロール位置を初期状態に戻す.
        RefScrollListData.ListScrollView.panel.clipOffset = Vector2.zero;
        // The clip offset, the clip region's x and the scroll view's local position all return to
        // 0 before the elements are laid out again.
        Vector4 clipRegion = RefScrollListData.ListScrollView.panel.baseClipRegion;
        RefScrollListData.ListScrollView.panel.baseClipRegion = new Vector4(0.0f, clipRegion.y, clipRegion.z, clipRegion.w);
        RefScrollListData.ListScrollView.transform.localPosition = Vector3.zero;

        InitializeListData();
        // Runs after the elements have been repositioned and refreshed.
        RefUICenterOfChild.Recenter();

        // 当選者名表示スイッチの状態を設定する.
        if (RefWinnerSwitchButton != null)
        {
            Dictionary<DRData.EOptionSettingType, DRData.DRDataOptionSetting> settingDict = null;
            // The switch defaults to on; it is off only when a GachaWinnerUserName setting exists
            // with Value 0.
            bool isActive = !DRData.DRDataManager.Instance.MiscManager.PlayerOptionSettingDict.ContainsKey(DRData.EOptionSettingType.GachaWinnerUserName)
                            || DRData.DRDataManager.Instance.MiscManager.PlayerOptionSettingDict[DRData.EOptionSettingType.GachaWinnerUserName].Value != 0;
            RefWinnerSwitchButton.Initialize(isActive, OnChangeWinnerSwitch);
        }
    }

    /// <summary>
    /// リストを初期化します.
    /// </summary>
    private void InitializeListData()
    {
        bool isEmpty = WinnerUserDataList.Count <= 0;

        float x = 0.0f;
        // Elements are placed itemSize apart from x 0. With five elements and three entries,
        // elements 0 to 2 sit at 0, itemSize and twice itemSize and are shown, and elements 3 and
        // 4 are hidden.
        for (int i = 0; i < RefGachaWinnerUserDataElementList.Count; ++i)
        {
            // リストから参照しても問題ないかどうか.
            bool canGetElement = i <= WinnerUserDataList.Count - 1;

            // 要素を並べ、データがあるものだけ表示する.
            RefGachaWinnerUserDataElementList[i].gameObject.transform.localPosition = new Vector3(x, 0.0f, 0.0f);
            RefGachaWinnerUserDataElementList[i].gameObject.SetActive(canGetElement);
            x += RefScrollListData.WrapContent.itemSize;
        }

        // データが存在したら更新する.
        if (!isEmpty)
        {
            // Called only when there is at least one entry; the visibility callback takes indices
            // modulo that count.
            RefScrollListData.RefreshList(DRScrollListData.ListType.Horizontal, WinnerUserDataList.Count, OnWinnerUserElementVisible, false, false);
        }

        // データが２件以上ある時は自動スクロールを開始する.
        if (WinnerUserDataList.Count > 1)
        {
            // StartLoopList restarts the 7-second auto scroll.
            StartLoopList();
        }

        // データが１件以下の時はスライドボタンを消しておく.
        RefLeftSlideButtonObj.SetActive(WinnerUserDataList.Count > 1);
        RefRightSlideButtonObj.SetActive(WinnerUserDataList.Count > 1);
    }

    /// <summary>
    /// リストのスクロールが移動した時に呼ばれるものです.
    /// </summary>
    /// <param name="elementObject">WrapContentで参照しているオブジェクト.</param>
    /// <param name="wrapIndex">オブジェクトのWrapContent内での添え字番号.</param>
    /// <param name="realIndex">本来の添え字番号.</param>
    private void OnWinnerUserElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
    {
        // 最初に表示するデータの添え字番号を決める.
        int showIndex = 0;
        // 敢えて＋の時だけ添え字番号を求める.
        if (realIndex > 0)
        {
            // 最初に取得する添え字番号を求める.
            // ずれる数を求める.
            // 本来の添え字番号の絶対値（０に近づける）を、データの数で割る.
            showIndex = Mathf.Abs(realIndex) % WinnerUserDataList.Count;
        }
        else if (realIndex < 0)
        {
            // 最初の表示に変更するスクロールビューの内容だったら.

            // 最初に取得する添え字番号を求める.
            // ずれる数を求める.
            // 本来の添え字番号の絶対値（０に近づける）を、データの数で割る.
            showIndex = Mathf.Abs(realIndex) % WinnerUserDataList.Count;
            // データの数 - showIndex（求めた数分のずれ数） - 1（配列は最大値が－１になるので一つ分にする対応）
            showIndex = WinnerUserDataList.Count - 1 - showIndex;
        }

        // ウィナーユーザーデータ.
        DRGachaWinnerUserData element = elementObject.GetComponent<DRGachaWinnerUserData>();
        // The winner index is already chosen above. With 3 entries, realIndex 4 gives 4 % 3 = 1
        // and realIndex 0 gives 0. realIndex -3 gives 3 % 3 = 0 and then 3 - 1 - 0 = 2.
        if (element == null)
        {
            // Element objects without a DRGachaWinnerUserData component are left as they are.
            return;
        }

        // 仮対応（-１とか配列数を超えると落ちる対応）.
        if (showIndex < 0 || showIndex > WinnerUserDataList.Count - 1)
        {
            return;
        }

        // リストのデータを反映する.
        element.Initialize(WinnerUserDataList[showIndex].UserName, WinnerUserDataList[showIndex].GotUnit);
    }

    /// <summary>
    /// スクロールを自動で動かす処理を開始します.
    /// </summary>
    private void StartAutoScroll()
    {
        // Cancelling first keeps repeated calls from stacking a second 7-second repeat.
        EndAutoScroll();
        // The first automatic step comes 7 seconds after this call, and later steps every 7
        // seconds.
        if (WinnerUserDataList.Count > 1)
        {
            // 自動スクロールの処理を追加する.

            // 次のリストの右に進むように、インターバルをかけながらListRightScroll()を呼ぶ.
            InvokeRepeating("ListRightScroll", AutoScrollRepeatTime, AutoScrollRepeatTime);
        }
    }

    /// <summary>
    /// スクロールを自動で動かす処理を終了します.
    /// </summary>
    private void EndAutoScroll()
    {
        // Only the ListRightScroll invoke is cancelled.
        if (IsInvoking("ListRightScroll")) { CancelInvoke("ListRightScroll"); }
    }

    /// <summary>
    /// スクロールを一つ分右に移動させます.
    /// </summary>
    private void ListRightScroll()
    {
        // 手でドラッグしていたら、右に動かさない.
        if (RefScrollListData.ListScrollView.isDragging) { return; }
        // 移動中かどうか.
        if (IsMoving) { return; }
        // Set before centering and left true until UICenterOnChild reports that it has finished,
        // so ticks during a move are skipped.
        IsMoving = true;

        // 現在、中央にあるオブジェクトの添え字番号を取得.
        int centerIndex = RefGachaWinnerUserDataElementList.IndexOf(RefUICenterOfChild.centeredObject.GetComponent<DRGachaWinnerUserData>());
        // 添え字番号を＋1して、次に表示したいオブジェクトの添え字番号にする.
        int newIndex = centerIndex + 1;

        // 添え字番号がリストの上限を超えていたら、添え字番号を初期化.
        if (newIndex >= RefGachaWinnerUserDataElementList.Count)
        {
            // With four elements and element 3 centered, the step wraps to element 0.
            newIndex = 0;
        }

        // 中央に来るオブジェクトを更新.
        RefUICenterOfChild.CenterOn(RefGachaWinnerUserDataElementList[newIndex].transform);
    }

    /// <summary>
    /// 当選者を表示するサーバーへのセット終了時の処理.
    /// </summary>
    private void OnSuccessCommunication()
    {
    }
}
