/*
 * Shows the single and continuous summon buttons and their cost panels for a gacha table. When a
 * table update arrives, OnModifiedGachaTableData asks the economy manager whether a discount or
 * daily reset applies for each currency and draw size. It then lays out the buttons, picks the
 * cost panel each button shows and places the discount icons. Update runs every frame and copies
 * one TweenScale value onto all four discount icons, so they pulse together whether they are shown
 * or hidden.
 */
using UnityEngine;

public class DRGachaTableSummonButtons : MonoBehaviour
{
    #region 定義
    /// <summary>
    /// Cost display objects for one button: one instance serves the single summon, another the
    /// continuous summon. DailyMagicStoneObj may be left unset; the other objects are used without
    /// null checks.
    /// </summary>
    [System.Serializable]
    public class NeedData
    {
        public GameObject RingAndMagicStoneDataObj;
        public GameObject RingDataObj;
        public GameObject MagicStoneObj;
        public GameObject DailyMagicStoneObj;
        public Transform RingDiscountIconTransform;
        public Transform MagicStoneDiscountIconTransform;
    }
    #endregion 定義

    #region メンバ変数
    /// <summary>召喚ボタンオブジェクトのトランスフォーム</summary>
    [SerializeField]
    private Transform OnceButtonTransform;
    /// <summary>連続召喚ボタンオブジェクトのトランスフォーム</summary>
    [SerializeField]
    private Transform ContinuationButtonTransform;
    /// <summary>召喚必要データ</summary>
    [SerializeField]
    private NeedData OnceGachaNeedData;
    /// <summary>連続召喚必要データ</summary>
    [SerializeField]
    private NeedData ContinuationGachaNeedData;
    /// <summary>割引アニメ用TweenScale</summary>
    [SerializeField]
    private TweenScale DiscountTweenScale;
    #endregion メンバ変数

    #region 更新
    void Update()
    {
        // The shared tween's scale is pushed to the icons every frame, so all four icons keep one
        // scale and the tween alone drives the animation.
        OnceGachaNeedData.MagicStoneDiscountIconTransform.localScale = DiscountTweenScale.value;
        OnceGachaNeedData.RingDiscountIconTransform.localScale = DiscountTweenScale.value;
        ContinuationGachaNeedData.MagicStoneDiscountIconTransform.localScale = DiscountTweenScale.value;
        ContinuationGachaNeedData.RingDiscountIconTransform.localScale = DiscountTweenScale.value;
    }
    #endregion 更新

    #region メッセージ

    #region データ更新
    /// <summary>ガチャテーブルデータ更新通知</summary>
    void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
    {
        // Each discount and daily flag starts false and changes only when the matching cost
        // exists. isVariable and consumeAmount are overwritten by each call and not read
        // afterwards.
        bool isVariable = false;
        int consumeAmount = 0;
        bool isOnceMagicStoneDiscount = false;
        bool isOnceRingDiscount = false;
        bool isContinueMagicStoneDiscount = false;
        bool isContinueRingDiscount = false;
        bool isDailyReset = false;
        bool isContinueDailyReset = false;

        // サーバーからの情報
        if (data.CostPerDraw != null)
        {
            // Single-draw checks use a count of 1 and continuous checks use data.MaxDrawCount.
            // When both costs exist, isDailyReset holds the ring call's result, because the ring
            // call runs second.
            DRData.DRDataManager.Instance.EconomyManager.CalculateGachaConsumptionAmount(data.ID, DRData.EGachaConsumptionAmountConsumeType.MagicStone, 1, out isVariable, out consumeAmount, out isOnceMagicStoneDiscount, out isDailyReset);
        }
        if (data.RingCostPerDraw != null)
        {
            DRData.DRDataManager.Instance.EconomyManager.CalculateGachaConsumptionAmount(data.ID, DRData.EGachaConsumptionAmountConsumeType.Ring, 1, out isVariable, out consumeAmount, out isOnceRingDiscount, out isDailyReset);
        }
        if (data.CostPerDraw != null)
        {
            DRData.DRDataManager.Instance.EconomyManager.CalculateGachaConsumptionAmount(data.ID, DRData.EGachaConsumptionAmountConsumeType.MagicStone, data.MaxDrawCount, out isVariable, out consumeAmount, out isContinueMagicStoneDiscount, out isContinueDailyReset);
        }
        if (data.RingCostPerDraw != null)
        {
            DRData.DRDataManager.Instance.EconomyManager.CalculateGachaConsumptionAmount(data.ID, DRData.EGachaConsumptionAmountConsumeType.Ring, data.MaxDrawCount, out isVariable, out consumeAmount, out isContinueRingDiscount, out isContinueDailyReset);
        }

        // Icons for a currency without a cost stay hidden, because their flags keep the false
        // start value.
        OnceGachaNeedData.MagicStoneDiscountIconTransform.gameObject.SetActive(isOnceMagicStoneDiscount);
        OnceGachaNeedData.RingDiscountIconTransform.gameObject.SetActive(isOnceRingDiscount);
        ContinuationGachaNeedData.MagicStoneDiscountIconTransform.gameObject.SetActive(isContinueMagicStoneDiscount);
        ContinuationGachaNeedData.RingDiscountIconTransform.gameObject.SetActive(isContinueRingDiscount);

        SwitchGachaDrawButton(data);
        // The single panel shows both currencies when a ring cost exists and the ring draw type
        // includes single draws; otherwise it shows the magic stone panel alone. The ring-only
        // panel is turned off in both calls.
        bool isOnceBoth = (data.RingCostPerDraw != null &&
                           ((data.RingDrawType == DRData.EDrawType.SingleDraw) ||
                            data.RingDrawType == DRData.EDrawType.BothDraw));
        SwitchGachaNeedData(OnceGachaNeedData, isOnceBoth, !isOnceBoth, false, isDailyReset);

        // The continuous button makes the same choice, but the ring draw type must include
        // multiple draws, and false is passed so the daily panel is never used here.
        bool isContinueBoth = (data.RingCostPerDraw != null && (data.RingDrawType == DRData.EDrawType.MultipleDraw || data.RingDrawType == DRData.EDrawType.BothDraw));
        SwitchGachaNeedData(ContinuationGachaNeedData, isContinueBoth, !isContinueBoth, false, false);

        // デイリーの場合レイアウトが変わるのでStuffIconのポジションを変更
        OnceGachaNeedData.MagicStoneDiscountIconTransform.localPosition = (isOnceBoth && !isDailyReset) ? new Vector3(27, 50, -10) : new Vector3(-53, 50, -10);
        // With both currencies and no daily reset, the ring icon sits at x -110 and the magic
        // stone icon at x 27; otherwise both icons share x -53.
        OnceGachaNeedData.RingDiscountIconTransform.localPosition = (isOnceBoth && !isDailyReset) ? new Vector3(-110, 50, -10) : new Vector3(-53, 50, -10);
        // This runs after the lines above, so a daily reset moves the magic stone icon to x -110.
        // For example, both currencies plus a daily reset leave the magic stone icon at -110 and
        // the ring icon at -53.
        if (isDailyReset) { OnceGachaNeedData.MagicStoneDiscountIconTransform.localPosition = new Vector3(-110, 50, -10) ; }
        ContinuationGachaNeedData.MagicStoneDiscountIconTransform.localPosition = isContinueBoth ? new Vector3(27, 50, -10) : new Vector3(-53, 50, -10);
        ContinuationGachaNeedData.RingDiscountIconTransform.localPosition = isContinueBoth ? new Vector3(-110, 50, -10) : new Vector3(-53, 50, -10);
    }
    #endregion データ更新
    #endregion メッセージ

    #region レイアウト設定
    /// <summary>ガチャの召喚ボタンの位置を切り替える</summary>
    /// <param name="data">データ</param>
    private void SwitchGachaDrawButton(DRData.DRDataGachaTable data)
    {
        // Button visibility depends only on CostPerDraw, so a table with only a ring cost hides
        // the buttons. A DrawType outside these three cases leaves both buttons as they were.
        switch (data.DrawType)
        {
            case DRData.EDrawType.SingleDraw:
                OnceButtonTransform.gameObject.SetActive(data.CostPerDraw != null);
                OnceButtonTransform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                ContinuationButtonTransform.gameObject.SetActive(false);
                break;
            case DRData.EDrawType.MultipleDraw:
                OnceButtonTransform.gameObject.SetActive(false);
                ContinuationButtonTransform.gameObject.SetActive(data.CostPerDraw != null);
                ContinuationButtonTransform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                break;
            case DRData.EDrawType.BothDraw:
                OnceButtonTransform.gameObject.SetActive(data.CostPerDraw != null);
                OnceButtonTransform.localPosition = new Vector3(-160.0f, 0.0f, 0.0f);
                ContinuationButtonTransform.gameObject.SetActive(data.CostPerDraw != null);
                ContinuationButtonTransform.localPosition = new Vector3(160.0f, 0.0f, 0.0f);
                break;
        }
    }

    /// <summary>ガチャの召喚必要データの表示を切り替える</summary>
    /// <param name="data">データ</param>
    /// <param name="isBoth">魔晶石と指輪の必要データを表示するフラグ</param>
    /// <param name="isMagicStone">魔晶石の必要データを表示するフラグ</param>
    /// <param name="isRing">指輪の必要データを表示するフラグ</param>
    /// <param name="isDailyReset">ランチ召喚の魔晶石ガチャチケットの必要データを表示するフラグ</param>
    private void SwitchGachaNeedData(NeedData data, bool isBoth, bool isMagicStone, bool isRing, bool isDailyReset)
    {
        // デイリーリセットのデイリーの魔晶石ガチャの表示フラグが立ってるときは
        // 残りの表示フラグはfalseにして表示をデイリー魔晶石ガチャに切り替え
        if (isDailyReset)
        {
            data.RingAndMagicStoneDataObj.SetActive(false);
            data.MagicStoneObj.SetActive(false);
            data.RingDataObj.SetActive(false);
            // DailyMagicStoneObj is null-checked, so a NeedData without it never shows a daily
            // panel.
            if (data.DailyMagicStoneObj != null)
            {
                data.DailyMagicStoneObj.SetActive(true);
            }
        }
        else
        {
            // Without a daily reset, each panel follows its own flag. The callers here show
            // exactly one of the both-currency and magic stone panels.
            data.RingAndMagicStoneDataObj.SetActive(isBoth);
            data.MagicStoneObj.SetActive(isMagicStone);
            data.RingDataObj.SetActive(isRing);
            if (data.DailyMagicStoneObj != null)
            {
                data.DailyMagicStoneObj.SetActive(false);
            }
        }
    }
    #endregion レイアウト設定
}
