/*
 * Fills a column of arousal ability icons for the unit under detail and opens a scaled popup
 * describing whichever ability is selected. OnStartScene closes the popup, hides every arrow
 * marker and loads the ability list from the owned-unit or picture-book source, then
 * SettingArousalAbility hands each entry to an icon slot. SwitchArousalAbilityWindow stores the
 * chosen ability, writes its title, lock state and description, sizes the scroll bar to the text
 * and plays the open animation. IsOpenWindow and IsTweenWindow are shared by the open and close
 * paths so that no request starts while an animation runs.
 */
using System.Collections.Generic;
using DRData;
using UnityEngine;
using System;
/// <summary>
/// 覚醒能力UI管理
/// </summary>
public class DRUnitDetailArousalAbilityManager : MonoBehaviour
{
    #region 定義列挙
    /// <summary>
    /// 覚醒能力データ
    /// </summary>
    [Serializable]
    public class ArousalAbilityData
    {
        // アイコンオブジェクト
        public DRUnitDetailArousalAbilityData AbilityIconData;
        // サンカクマーク
        public GameObject WindowArrowObj;
    }

    /// <summary>
    /// 覚醒能力ウィンドウデータ
    /// </summary>
    [Serializable]
    public class AbilityWindowData
    {
        // データエリアオブジェクト
        public GameObject DataObj;
        // ロックアイコンオブジェクト
        public UISprite LockStatusIconSprite;
        // タイトル
        public UILabel TitleLabel;
        // 説明文
        public UILabel DescriptionLabel;
    }
    #endregion 定義列挙

    #region Public変数
    // 閉じるボタンオブジェクト参照用
    [SerializeField] GameObject RefCloseButtonObj = null;
    // ウインドウ用参照
    [SerializeField] TweenScale RefWindowTweenScale = null;
    // 覚醒能力アイコンの参照データ
    [SerializeField] List<ArousalAbilityData> RefArousalAbilityDataList = new List<ArousalAbilityData>();
    // 覚醒能力ウィンドウ
    [SerializeField] AbilityWindowData RefAbilityData = null;
    // スクロールバー
    [SerializeField] UIScrollBar _scrollBar = null;
    // スクロールビュー
    [SerializeField] UIScrollView _scrollView = null;
    // スクロールビューのドラッグ用
    [SerializeField] UIDragScrollView _uiDragScrollView = null;
    #endregion Public変数

    #region Private変数
    // ウィンドウを開いているかどうか
    bool IsOpenWindow = false;
    // ウィンドウ演出中かどうか
    bool IsTweenWindow = false;
    // 覚醒能力アイコンのオブジェクト間の距離
    float ArousalAbilityHeightInterval = 58.0f;
    // 現在ユニットの覚醒能力一覧
    List<DRDataArousalAbility> ArousalAbilityList = new List<DRDataArousalAbility>();
    // 現在選択している覚醒技能のデータ
    DRDataArousalAbility NowSelectArousalAbilityData;
    #endregion Private変数

    #region Monobehaviourメソッド
    /// <summary>
    /// シーン開始時処理
    /// </summary>
    void OnStartScene()
    {
        IsOpenWindow = false;
        IsTweenWindow = false;

        RefWindowTweenScale.gameObject.SetActive(false);
        RefWindowTweenScale.ResetToBeginning();

        RefCloseButtonObj.SetActive(false);

        //サンカクの表示リセット
        RefreshWindowArrow(0, true);

        // Each initializer returns early when its source is null; if both sources return data, the
        // picture-book call runs second and rebuilds the icons from its own list.
        InitializePlayerUnitDetail();
        InitializePictorialBoolUnitDetail();
    }
    #endregion Monobehaviourメソッド

    #region public メソッド
    /// <summary>
    /// ウィンドウ閉じるボタンクリック時
    /// </summary>
    public void OnWindowCloseButtonClick()
    {
        // ウィンドウ演技中の場合は処理を行わない
        if(IsTweenWindow)
        {
            return;
        }

        // Set before the tween so clicks arriving mid-animation are dropped;
        // OnFinishedWindowCloseTween, named in the call, clears it and hides the popup.
        IsTweenWindow = true;
        DRCommonUIUtility.PlayTweenScale(RefWindowTweenScale,
            Vector3.one,
            Vector3.zero,
            this.gameObject,
            "OnFinishedWindowCloseTween");
    }

    /// <summary>
    /// 覚醒能力ウィンドウ開く
    /// </summary>
    public void SwitchArousalAbilityWindow(DRDataArousalAbility selectArousalAbility, bool isLock)
    {
        // ウィンドウ演技中の場合は処理を行わない
        if(IsTweenWindow)
        {
            return;
        }

        if(RefCloseButtonObj.activeSelf == false)
        {
            RefCloseButtonObj.SetActive(true);
        }

        if(RefWindowTweenScale.gameObject.activeSelf == false)
        {
            RefWindowTweenScale.gameObject.SetActive(true);
        }

        // データのセッティング
        NowSelectArousalAbilityData = selectArousalAbility;
        // This must run before SetScrollBarVisibility, which decides on the scroll bar from the
        // description label's height.
        SettingArousalAbilityData(isLock);
        // スクロールバーの表示切替
        SetScrollBarVisibility();

        // ウィンドウを開いている場合は演技を行わずに開く
        if(IsOpenWindow == true)
        {
            // When the popup is already open, picking another ability swaps the text in place and
            // only runs the finished handler, which returns the scroll bar and view to the top.
            OnFinishedWindowOpenTween();
            return;
        }

        IsOpenWindow = true;
        IsTweenWindow = true;
        DRCommonUIUtility.PlayTweenScale(
            RefWindowTweenScale,
            Vector3.zero ,
            Vector3.one ,
            this.gameObject,
            "OnFinishedWindowOpenTween"
        );
    }

    /// <summary>
    /// サンカクの表示リフレッシュ
    /// </summary>
    public void RefreshWindowArrow(int targetIconIndex, bool isForceDisable = false)
    {
        for(int i = 0; i < RefArousalAbilityDataList.Count; i++)
        {
            // Only the slot whose index equals targetIconIndex gets its arrow, and only when not
            // forced off; target 2 lights slot 2 alone, while isForceDisable or an index outside
            // the list leaves every arrow off.
            bool nowArrowActive = (i == targetIconIndex && isForceDisable != true) ? true : false;
            if(RefArousalAbilityDataList[i].WindowArrowObj.activeSelf != nowArrowActive)
            {
                RefArousalAbilityDataList[i].WindowArrowObj.SetActive(nowArrowActive);
            }
        }
    }
    #endregion public メソッド

    #region privateメソッド
    /// <summary>
    ///  ユニット詳細呼び出し表示処理
    /// </summary>
    private void InitializePlayerUnitDetail()
    {
        // プレイヤーユニットの情報
        DRDataPlayerUnitInstance playerUnitDetail = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
        if(playerUnitDetail == null)
        {
            return;
        }

        // 覚醒能力リストのコピー
        ArousalAbilityList.Clear();
        ArousalAbilityList = new List<DRDataArousalAbility>(playerUnitDetail.PlayerUnitBase.ArousalAbilities);

        SettingArousalAbility(playerUnitDetail.PlayerUnitBase.OverRank);
    }

    /// <summary>
    /// 図鑑呼び出し表示処理
    /// </summary>
    private void InitializePictorialBoolUnitDetail()
    {
        // プレイヤーユニットの情報
        DRDataPlayerUnitBase playerUnitDetail = DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail();
        if(playerUnitDetail == null)
        {
            return;
        }

        // 覚醒能力リストのコピー
        ArousalAbilityList.Clear();
        ArousalAbilityList = new List<DRDataArousalAbility>(playerUnitDetail.ArousalAbilities);

        SettingArousalAbility(playerUnitDetail.OverRank);
    }

    /// <summary>
    /// 全ての覚醒能力データのセッティング
    /// </summary>
    private void SettingArousalAbility(int nowUnitOverRank)
    {
        // 表示位置の関係で参照データの先頭が空の場合がある為、ディフェンスの差分をカウントしておく
        int difference = RefArousalAbilityDataList.Count - ArousalAbilityList.Count;

        // 覚醒器官がない場合
        bool emptyArousal = ArousalAbilityList.Count <= 0 ? true : false;
        float nowY = ArousalAbilityList.Count * ArousalAbilityHeightInterval;

        int arousalAbilityListIndex = 0;
        // ずらしたデータを持った現在値検索
        for(int i = 0; i < RefArousalAbilityDataList.Count; i++)
        {
            // Abilities fill the last slots: difference is slots minus abilities, and slots below
            // it stay hidden. With 5 slots and 3 abilities, slots 0 and 1 are hidden and slots 2,
            // 3 and 4 show abilities numbered 1 to 3. An empty ability list hides every slot; with
            // more abilities than slots, difference is negative, nothing is skipped and only the
            // first slot-count abilities are shown.
            if(i < difference  || emptyArousal)
            {
                // 必要な分以外は非表示
                RefArousalAbilityDataList[i].AbilityIconData.gameObject.SetActive(false);
                continue;
            }
            else if(arousalAbilityListIndex > ArousalAbilityList.Count - 1)
            {
                // 必要な分以外は非表示
                RefArousalAbilityDataList[i].AbilityIconData.gameObject.SetActive(false);
                continue;
            }

            // An ability is locked when the unit's over rank is 0 or below the ability's OverRank;
            // a unit at rank 2 shows rank 1 and 2 abilities unlocked and rank 3 locked. Initialize
            // then receives this manager, the slot index, the 1-based ability number and the lock
            // flag.
            RefArousalAbilityDataList[i].AbilityIconData.gameObject.SetActive(true);

            // アンロックフラグ
            bool isLock = (nowUnitOverRank == 0 || nowUnitOverRank < ArousalAbilityList[arousalAbilityListIndex].OverRank);

            // 取得
            RefArousalAbilityDataList[i].AbilityIconData.Initialize(this, i, arousalAbilityListIndex + 1, ArousalAbilityList[arousalAbilityListIndex], isLock);

            nowY -= ArousalAbilityHeightInterval;
            arousalAbilityListIndex++;
        }
    }

    /// <summary>
    /// ウインドウの開演出終了時
    /// </summary>
    private void OnFinishedWindowOpenTween()
    {
        IsTweenWindow = false;

        //リセット
        _scrollBar.value = 0.0f;
        // Scroll bar and view go back to the top so a new description starts from its first line.
        _scrollView.ResetPosition();
    }

    /// <summary>
    /// ウインドウの閉演出終了時
    /// </summary>
    private void OnFinishedWindowCloseTween()
    {
        IsTweenWindow = false;
        IsOpenWindow = false;

        RefCloseButtonObj.SetActive(false);
        RefWindowTweenScale.gameObject.SetActive(false);
    }

    /// <summary>
    /// 覚醒能力データの情報適用
    /// </summary>
    private void SettingArousalAbilityData(bool isLock)
    {
        // With no selection the data area is hidden and the labels keep their previous text.
        RefAbilityData.DataObj.SetActive( NowSelectArousalAbilityData != null );
        if(NowSelectArousalAbilityData == null)
        {
            return;
        }

        RefAbilityData.TitleLabel.text = NowSelectArousalAbilityData.Title;
        // The lock image is picked from isLock; MakePixelPerfect then resizes the sprite to the
        // chosen image's own pixel size.
        RefAbilityData.LockStatusIconSprite.spriteName = isLock ? "Card_Arousal_Txt_Lock" : "Card_Arousal_Txt_UnLock";
        RefAbilityData.LockStatusIconSprite.MakePixelPerfect();

        // Replace turns each stored two-character backslash-n sequence into a real line break.
        RefAbilityData.DescriptionLabel.text = NowSelectArousalAbilityData.Description.Replace( @"\n", "\n");

        //一回非表示にして再度表示することで強制再描画
        RefAbilityData.DescriptionLabel.gameObject.SetActive(false);
        RefAbilityData.DescriptionLabel.gameObject.SetActive(true);
    }

    /// <summary>
    /// スクロールバー参照設定
    /// </summary>
    private void SetScrollBarVisibility()
    {
        // The value is zeroed both before and after the active toggle, so the bar reads the top
        // position whether it was already shown or has just been shown.
        if(_scrollBar.gameObject.activeSelf)
        {
            _scrollBar.value = 0.0f;
        }

        // The scroll bar appears only when the description is taller than 126; a height of 150
        // shows it and enables dragging, while 100 hides it and disables dragging.
        bool canShow = RefAbilityData.DescriptionLabel.height > 126 ? true : false;
        _scrollBar.gameObject.SetActive(canShow);

        if(_scrollBar.gameObject.activeSelf)
        {
            _scrollBar.value = 0.0f;
        }
        _scrollView.ResetPosition();
        _uiDragScrollView.enabled = canShow;
    }
    #endregion privateメソッド
}
