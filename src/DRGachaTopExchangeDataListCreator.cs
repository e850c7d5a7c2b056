/*
 * Builds the gacha top's exchange reward list, showing either ring rewards or fragment-soul
 * rewards for the current exchange tab type and sliding the rows into place. Initialize refreshes
 * both currency totals and, once the tutorial is finished, calls Create. Create copies the chosen
 * source into ExchangeData entries, sorts them by Priority, spawns one node per entry and queues
 * slide-in moves on refUIMoveSceneStart. Every rebuild calls Clear first, which also resets the
 * queued moves. Tab changes, successful exchanges and the switch button all end in Clear followed
 * by Initialize or Create, and completion methods named to the move component drive the rest of
 * the cycle.
 */
using DRData;
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Rows come from the inherited CreateNode, are initialized against the inherited refListPanel, and
/// the inherited refEmptyListVisibleObjectList supplies the objects shown when there are no rows.
/// </summary>
public class DRGachaTopExchangeDataListCreator : DRGachaTopListCreatorBase
                                                {
                                                    //-------------------------
                                                    //! @private メンバ変数
                                                    //-------------------------
                                                    [SerializeField]
                                                    private DRUIMoveSceneStart refUIMoveSceneStart;
                                                    /// <summary>
                                                    /// Create shows this view's vertical scroll bar only
                                                    /// when there is at least one row, and
                                                    /// UpdateScrollBar adjusts it every frame while
                                                    /// isUpdateScrollBar is set.
                                                    /// </summary>
                                                    [SerializeField]
                                                    private UIScrollView refScrollView;
                                                    /// <summary>
                                                    /// Shows the fragment-soul total after
                                                    /// CheckValueCountStop has turned it into a display
                                                    /// value; the count-stop label below it is active
                                                    /// exactly when CheckOverValueCountStop returns true
                                                    /// for the same balance.
                                                    /// </summary>
                                                    [SerializeField]
                                                    private UILabel refTotalFragmentNumValueLabel;
                                                    [SerializeField]
                                                    private UILabel refTotalFragmentNumCountStopLabel;
                                                    /// <summary>
                                                    /// Ring counterpart of the fragment-soul labels,
                                                    /// using the Ring_Long check type and the ring
                                                    /// balance.
                                                    /// </summary>
                                                    [SerializeField]
                                                    private UILabel refTotalRingNumValueLabel;
                                                    [SerializeField]
                                                    private UILabel refTotalRingNumCountStopLabel;
                                                    /// <summary>
                                                    /// After each switch tap the list is rebuilt first,
                                                    /// and then this switcher is given the new
                                                    /// isShowRingList value.
                                                    /// </summary>
                                                    [SerializeField]
                                                    private ExchangeDataAmountSwitcher _amountSwitcher;

                                                    /// <summary>
                                                    /// Selects the source Create reads: true reads ring
                                                    /// rewards and false reads fragment-soul rewards. The
                                                    /// list starts on rings, and only
                                                    /// OnTapSwitchRingAndFragmentSoul flips it.
                                                    /// </summary>
                                                    private bool isShowRingList = true;
                                                    /// <summary>
                                                    /// Set when a tab change or a switch tap starts a
                                                    /// rebuild, and cleared when the slide-in move
                                                    /// completes; while it is true, Update adjusts the
                                                    /// scroll bar every frame.
                                                    /// </summary>
                                                    private bool isUpdateScrollBar = false;

                                                    // Update is called once per frame
                                                    void Update()
                                                    {
                                                        // Runs every frame, but UpdateScrollBar returns at
                                                        // once unless isUpdateScrollBar is set.
                                                        UpdateScrollBar();
                                                    }

                                                    //反転移動終了イベント
                                                    private void OnModifiedExchangeTabType()
                                                    {
                                                        // The flag goes up before the move ends, so the
                                                        // scroll bar keeps being adjusted through the
                                                        // rebuild that follows.
                                                        isUpdateScrollBar = true;
                                                        // Ends the running temporary move on this object and
                                                        // passes the name of
                                                        // OnCompleteExchangeDataListReverseMove, the method
                                                        // here that rebuilds the list.
                                                        refUIMoveSceneStart.EndTempMoveUIDataMove(gameObject, "OnCompleteExchangeDataListReverseMove");
                                                    }

                                                    //反転移動終了->作り直し
                                                    private void OnCompleteExchangeDataListReverseMove()
                                                    {
                                                        // Clear runs before Create so the old rows and their
                                                        // queued moves are reset before the new tab's rows
                                                        // are queued.
                                                        Clear();
                                                        // The tab type is read from the shared temporary
                                                        // game data, not from the message, so whatever tab
                                                        // is stored there at this moment is the one built.
                                                        Create(DRTemporaryGameData.GachaTopData.CurrentFragmentSoulTabType);
                                                    }

                                                    //移動終了イベント
                                                    private void OnCompleteExchangeDataListStartMove()
                                                    {
                                                        // Stops the per-frame scroll bar adjustment once the
                                                        // rows have finished moving in.
                                                        isUpdateScrollBar = false;
                                                        // Passes the finish on as
                                                        // OnCompleteExchangeDataListVisibleMove. Row
                                                        // controllers and tab-button collider controllers
                                                        // handle that message name by re-enabling their
                                                        // colliders.
                                                        DRUIMonoBehaviour.BroadcastMessage(this.gameObject, "OnCompleteExchangeDataListVisibleMove");
                                                    }

                                                    /// <summary>
                                                    /// After a fragment-soul exchange succeeds, refreshes
                                                    /// the fragment-soul total and its count-stop marker,
                                                    /// then rebuilds the list from the new state.
                                                    /// </summary>
                                                    private void OnSuccessFragmentSoulExchangeCommunication(List<DRData.DRDataPresent> list)
                                                    {
                                                        refTotalFragmentNumValueLabel.text =
                                                                            DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.FragmentSoul_Long, DRDataManager.Instance.EconomyManager.FragmentSoul).ToString();
                                                        bool is_counrstop = DRCommonUIUtility.CheckOverValueCountStop(DRCommonUIUtility.CountStopCheckType.FragmentSoul_Long, DRDataManager.Instance.EconomyManager.FragmentSoul);
                                                        // Unlike Initialize, this sets the marker's active
                                                        // state without first comparing it with activeSelf.
                                                        refTotalFragmentNumCountStopLabel.gameObject.SetActive(is_counrstop);

                                                        // Clear then Initialize rebuilds the rows for the
                                                        // new balance; Initialize also rewrites both totals
                                                        // again.
                                                        Clear();
                                                        Initialize();
                                                    }

                                                    /// <summary>
                                                    /// Ring counterpart of the fragment-soul success
                                                    /// handler: it refreshes the ring total and its
                                                    /// marker, then rebuilds.
                                                    /// </summary>
                                                    private void OnSuccessRingExchangeCommunication(List<DRData.DRDataPresent> list)
                                                    {
                                                        refTotalRingNumValueLabel.text =
                                                            DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.Ring_Long, DRDataManager.Instance.EconomyManager.Ring).ToString();
                                                        bool is_counrstop = DRCommonUIUtility.CheckOverValueCountStop(DRCommonUIUtility.CountStopCheckType.Ring_Long, DRDataManager.Instance.EconomyManager.Ring);
                                                        refTotalRingNumCountStopLabel.gameObject.SetActive(is_counrstop);

                                                        Clear();
                                                        Initialize();
                                                    }

                                                    // スイッチボタンタップ
                                                    public void OnTapSwitchRingAndFragmentSoul()
                                                    {
                                                        // Flipped before Initialize, so the Create call
                                                        // inside it reads the newly chosen source.
                                                        isShowRingList = !isShowRingList;
                                                        // Turns on scroll bar adjustment for the rebuild
                                                        // that follows; OnCompleteExchangeDataListStartMove
                                                        // turns it off again.
                                                        isUpdateScrollBar = true;
                                                        Clear();
                                                        Initialize();
                                                        // The amount switcher is updated last, once the new
                                                        // rows have been queued.
                                                        _amountSwitcher.Switch(isShowRingList);
                                                    }

                                                    //-------------------------
                                                    //! @protected メンバ関数
                                                    //-------------------------
                                                    protected override void Initialize()
                                                    {
                                                        // Both totals are written on every call, whichever
                                                        // list is shown, using CheckValueCountStop for the
                                                        // display value.
                                                        refTotalFragmentNumValueLabel.text =
                                                            DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.FragmentSoul_Long, DRDataManager.Instance.EconomyManager.FragmentSoul).ToString();
                                                        refTotalRingNumValueLabel.text =
                                                            DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.Ring_Long, DRDataManager.Instance.EconomyManager.Ring).ToString();

                                                        // Each marker flag is computed from the same current
                                                        // balance and check type as its label.
                                                        bool is_counrstop1 = DRCommonUIUtility.CheckOverValueCountStop(DRCommonUIUtility.CountStopCheckType.FragmentSoul_Long, DRDataManager.Instance.EconomyManager.FragmentSoul);
                                                        bool is_counrstop2 = DRCommonUIUtility.CheckOverValueCountStop(DRCommonUIUtility.CountStopCheckType.Ring_Long, DRDataManager.Instance.EconomyManager.Ring);
                                                        // SetActive is called only when the marker's current
                                                        // state differs from the computed flag.
                                                        if (refTotalFragmentNumCountStopLabel.gameObject.activeSelf != is_counrstop1)
                                                            refTotalFragmentNumCountStopLabel.gameObject.SetActive(is_counrstop1);
                                                        if (refTotalRingNumCountStopLabel.gameObject.activeSelf != is_counrstop2)
                                                            refTotalRingNumCountStopLabel.gameObject.SetActive(is_counrstop2);

                                                        // Before the tutorial is finished no rows are built
                                                        // and no move is started, although the totals above
                                                        // have already been refreshed.
                                                        if (DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == false)
                                                        {
                                                            return;
                                                        }

                                                        // Builds rows for the tab type stored in the shared
                                                        // temporary game data.
                                                        Create(DRTemporaryGameData.GachaTopData.CurrentFragmentSoulTabType);
                                                    }

                                                    protected override bool IsEmptyList
                                                    {
                                                        get
                                                        {
                                                            // True only when both the fragment-soul and the ring
                                                            // reward lists are empty, so a single non-empty
                                                            // source makes it false whatever isShowRingList
                                                            // says.
                                                            return (DRDataManager.Instance.EconomyManager.IsFragmentSoulExchangeRewardEmpty && DRDataManager.Instance.EconomyManager.IsRingExchangeRewardEmpty);
                                                        }
                                                    }

                                                    //-------------------------
                                                    //! @private メンバ関数
                                                    //-------------------------
                                                    private void Create(DRData.EExchangeType type)
                                                    {

                                                        // Builds one ExchangeData per reward of the selected
                                                        // source for the given tab type, sorts them, and
                                                        // queues a slide-in for each row. Rows start 800
                                                        // units to the right of their resting local
                                                        // position, while empty-state objects move from
                                                        // (800, 0, 0) to the origin.
                                                        Vector3 offScreenPos = Vector3.right * 800f;

                                                        //交換アイテムデータリスト作成
                                                        List<ExchangeData> ExchangeDataList = new List<ExchangeData>();
                                                        // Only one source is read per call, so every entry
                                                        // in a given list has either RingData or
                                                        // FragmentSoulData set, never both.
                                                        if (isShowRingList)
                                                        {
                                                            //リング
                                                            var DataList_Ring = DRDataManager.Instance.EconomyManager.GetRingExchangeRewardList(type, true);
                                                            // Each ring reward from GetRingExchangeRewardList
                                                            // becomes a new ExchangeData.
                                                            for (int i = 0; i < DataList_Ring.Count; i++)
                                                            {
                                                                ExchangeData Data = new ExchangeData();
                                                                DRDataRingExchangeReward Content = DataList_Ring[i];
                                                                // Keeps the source record so the row can later hand
                                                                // it to ExchangeRewardChecker and its overlay as an
                                                                // IExchangeReward.
                                                                Data.RingData = Content;
                                                                Data.TimeConditionGroupSet = Content.TimeConditionGroupSet;
                                                                Data.BannerID = Content.BannerID;
                                                                Data.EndDateTime = Content.EndDateTime;
                                                                Data.Priority = Content.Priority;
                                                                Data.ExchangeType = Content.ExchangeType;
                                                                // The two sources name their cost field differently,
                                                                // so the ring cost is mapped into the shared
                                                                // NeedConsume.
                                                                Data.NeedConsume = Content.ConsumeRing;
                                                                Data.RewardSet = Content.RewardSet;
                                                                Data.IsAlwaysHolding = Content.IsAlwaysHolding;
                                                                // The holding flags and EndDateTime are copied as
                                                                // they are; no filtering on them happens here.
                                                                Data.IsHolding = Content.IsHolding;
                                                                ExchangeDataList.Add(Data);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            //フラグメントソウル
                                                            var DataList_FragmentSoul = DRDataManager.Instance.EconomyManager.GetFragmentSoulExchangeRewardList(type, true);
                                                            // Each fragment-soul reward from
                                                            // GetFragmentSoulExchangeRewardList becomes a new
                                                            // ExchangeData.
                                                            for (int i = 0; i < DataList_FragmentSoul.Count; i++)
                                                            {
                                                                ExchangeData Data = new ExchangeData();
                                                                DRDataFragmentSoulExchangeReward Content = DataList_FragmentSoul[i];
                                                                // The fragment-soul record is kept for the row, and
                                                                // it also marks the entry as a fragment-soul entry
                                                                // for the tie-break in the sort.
                                                                Data.FragmentSoulData = Content;
                                                                Data.TimeConditionGroupSet = Content.TimeConditionGroupSet;
                                                                Data.BannerID = Content.BannerID;
                                                                Data.EndDateTime = Content.EndDateTime;
                                                                Data.Priority = Content.Priority;
                                                                Data.ExchangeType = Content.ExchangeType;
                                                                // The fragment-soul cost is mapped into the same
                                                                // NeedConsume field that ring entries use.
                                                                Data.NeedConsume = Content.ConsumeFragmentSoul;
                                                                Data.RewardSet = Content.RewardSet;
                                                                Data.IsAlwaysHolding = Content.IsAlwaysHolding;
                                                                Data.IsHolding = Content.IsHolding;
                                                                ExchangeDataList.Add(Data);
                                                            }
                                                        }

                                                        //表示リストが空ならスクロールバー非表示
                                                        refScrollView.verticalScrollBar.gameObject.SetActive(ExchangeDataList.Count > 0);

                                                        //ソート
                                                        ExchangeDataList.Sort((ExchangeData data1, ExchangeData data2) =>
                                                        {
                                                            // Lower Priority values come first; for example,
                                                            // priorities 3, 1, 2 come out as 1, 2, 3.
                                                            int compare = data1.Priority.CompareTo(data2.Priority);

                                                            //表示優先順位が同じならリングを先に表示する
                                                            int type1 = data1.FragmentSoulData == null ? 0 : 1;
                                                            // Ring entries get type 0 and fragment-soul entries
                                                            // get type 1. On equal Priority the code compares
                                                            // type2 with type1: with data1 a ring entry (0) and
                                                            // data2 a fragment-soul entry (1), 1.CompareTo(0) is
                                                            // 1, so data1 sorts after data2. Because each call
                                                            // fills the list from one source, the types are
                                                            // equal here and a tie returns 0.
                                                            int type2 = data2.FragmentSoulData == null ? 0 : 1;
                                                            compare = compare == 0 ? type2.CompareTo(type1) : compare;
                                                            return compare;
                                                        }
                                                                                  );

                                                        // リスト要素構築
                                                        for (int i = 0; i < ExchangeDataList.Count; i++)
                                                        {
                                                            // One node is created per sorted entry. The callback
                                                            // passes the node its panel and entry, then queues
                                                            // the node's slide-in.
                                                            CreateNode
                                                                ((node) =>
                                                                {
                                                                    // The row controller stores this entry and fills its
                                                                    // item details and period overlay from it.
                                                                    node.GetComponent<DRGachaTopExchangeDataListNodeController>().Initialize(refListPanel, ExchangeDataList[i]);

                                                                    // The move target is the node's localPosition at
                                                                    // this point, and the start point is that position
                                                                    // plus the 800-unit offset.
                                                                    refUIMoveSceneStart.AddMoveUI(node.gameObject, false, node.localPosition + offScreenPos, node.localPosition, node);
                                                                }
                                                                );
                                                        }

                                                        // With no entries, the empty-state objects are shown
                                                        // and slid in in place of rows.
                                                        if (ExchangeDataList.Count == 0)
                                                        {
                                                            refEmptyListVisibleObjectList.ForEach(e =>
                                                            {
                                                                // Activated before its move is queued, so it is
                                                                // visible while it slides in.
                                                                e.SetActive(true);
                                                                refUIMoveSceneStart.AddMoveUI(e, false, offScreenPos, Vector3.zero, e.transform);
                                                            }
                                                                                                 );
                                                        }
                                                        else
                                                        {
                                                            // With at least one row, every empty-state object is
                                                            // hidden.
                                                            refEmptyListVisibleObjectList.ForEach(e => e.SetActive(false));
                                                        }

                                                        //移動開始
                                                        refUIMoveSceneStart.StartTempMoveUIDataMove(gameObject, "OnCompleteExchangeDataListStartMove");
                                                    }

                                                    protected override void Clear()
                                                    {
                                                        // The base cleanup runs first; after it, the move
                                                        // component's queue is reset so that Create starts
                                                        // from an empty set of moves.
                                                        base.Clear();
                                                        refUIMoveSceneStart.InitializeMoveUI();
                                                    }

                                                    /// <summary>
                                                    /// 値を弄って、スクロールバーの揺れを防ぐ
                                                    /// </summary>
                                                    private void UpdateScrollBar()
                                                    {
                                                        // Outside a rebuild nothing is touched, so the
                                                        // scroll bar keeps whatever value the user left.
                                                        if (isUpdateScrollBar == false)
                                                        {
                                                            return;
                                                        }

                                                        // Alternates the value between 0 and 0.000001 on
                                                        // each frame: 0 becomes 0.000001, and on the next
                                                        // frame it returns to 0. This keeps the bar changing
                                                        // by a negligible amount while the rows move.
                                                        refScrollView.verticalScrollBar.value = refScrollView.verticalScrollBar.value == 0 ? 0.000001f : 0;
                                                    }

                                                    /// <summary>
                                                    /// Common row model built from either reward type, so
                                                    /// sorting and the row controller can treat ring and
                                                    /// fragment-soul rewards the same way; Create fills
                                                    /// exactly one of FragmentSoulData and RingData.
                                                    /// </summary>
                                                    public class ExchangeData
                                                                                                    {
                                                                                                        public DRDataFragmentSoulExchangeReward FragmentSoulData;// 交換獲得物がフラグメントソウルの時
                                                                                                        public DRDataRingExchangeReward RingData;// 交換獲得物がリングの時
                                                                                                        /// <summary>
                                                                                                        /// The row controller reads the first reward in this
                                                                                                        /// set to show item or unit details.
                                                                                                        /// </summary>
                                                                                                        public DRDataRewardSet RewardSet;

                                                                                                        public DRDataTimeConditionGroupSet TimeConditionGroupSet;// 時限設定データ
                                                                                                        public EExchangeType ExchangeType;// 交換カテゴリー
                                                                                                        public int NeedConsume;// 交換に必要なアイテム数
                                                                                                        public System.DateTime EndDateTime;// 交換終了日
                                                                                                        public int BannerID;// バナーID

                                                                                                        //ソート用
                                                                                                        public int Priority;// 表示順
                                                                                                        public bool IsAlwaysHolding;
                                                                                                        public bool IsHolding;
                                                                                                    }
                                                }
