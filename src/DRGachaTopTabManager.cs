/*
 * Keeps track of which gacha tab is showing and slides tabs in and out with TweenPosition
 * animations. On scene start it picks the starting tab from the saved index, the previous scene
 * and the selected rare gacha table, parks every tab offscreen except the current one, and
 * announces the selection. Slide buttons, swipes and footer presses all go through ChangeId, which
 * clamps, checks for a date change, saves the index and broadcasts OnModifiedFutterButtonType;
 * when that message reaches this component, ChangeTab starts the slides, bracketed by
 * OnStartTabMove and OnCompleteTabMove.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static DRConstant;
using DRData;

/// <summary>
/// ガチャ上のTabを管理するクラス.
/// </summary>
public class DRGachaTopTabManager : DRUIMonoBehaviour
{
    #region SerializeField
    
    /// <summary>
    /// 画面外位置.
    /// </summary>
    [SerializeField]
    private Vector3 slideInStartScreenPosition;

    /// <summary>
    /// 画面内位置.
    /// </summary>
    [SerializeField]
    private Vector3 slideOutEndScreenPosition;

    /// <summary>
    /// 上Tab管理用ガチャ画面配列.
    /// </summary>
    [SerializeField]
    private List<TweenPosition> refTabObjectList;

    /// <summary>
    /// 何番目のタブが押されているかを表す
    /// </summary>
    private int currentTabIndex;

    /// <summary>
    /// ショップボタンのリストバナースプライト制御オブジェクト参照.
    /// </summary>
    [SerializeField]
    private GameObject refShopButtonRareGachaList;

     /// <summary>
    /// ショップボタンのガチャバナースプライト制御オブジェクト参照.
    /// </summary>
    [SerializeField]
    private GameObject refShopButtonRareGacha;
    #endregion

    /// <summary>
    /// 画面中央位置.
    /// </summary>
    private readonly Vector3 CenterPosition = Vector3.zero;
    
    #region Accessor

    /// <summary>
    /// タブ数.
    /// </summary>
    public int TabCount
    {
        // Also the upper bound for tab indices: ChangeId clamps to TabCount - 1, and
        // DRGachaTopSlideButtonActiveSetter hides the right arrow at that value.
        get { return refTabObjectList.Count; }
    }

    /// <summary>
    /// 現在のタブインデックスを返却する.
    /// </summary>
    public int CurrentTabIndex
    {
        get { return currentTabIndex; }
    }

    #endregion
    
    #region MessageReceiver

    /// <summary>
    /// シーン開始時呼び出しメソッド.
    /// </summary>
    private void OnStartScene()
    {
        // Three exclusive paths set currentTabIndex: the tutorial forces a fixed tab, a pending
        // forced selection is used unchanged, and otherwise the saved index is checked against the
        // scene the player came from.
        if (!DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
        {
            // In the tutorial the selected rare table is replaced with the tutorial table, and the
            // fixed index 2 is both saved and used.
            DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData = DRDataManager.Instance.EconomyManager.GachaTutorialTable;
            DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = 2;
            this.currentTabIndex = DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex;
        }
        else if (DRTemporaryGameData.GachaTopData.IsForcingSelectGachaIndex)
        {
            // A forced index bypasses every previous-scene check; the flag is cleared below, so
            // the force applies to one scene start only.
            this.currentTabIndex = DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex;
        }
        else
        {
            // Each case keeps the saved tab only when the previous scene is one that may return to
            // it and falls back to RareList otherwise; a value matching no case is kept as it is.
            switch (DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex)
            {
                case (int)DRConstant.GachaFutterButtonType.Friend:
                    // レアガチャトップに遷移できるのは連続ガチャ結果画面、ユニット詳細、アイテム獲得演出くらい.
                    if ((DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "ContinuityGachaResultScene")
                        && (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "UnitDetailScene")
                        && (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "ItemAcquisitionScene"))
                    {
                        DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = (int)DRConstant.GachaFutterButtonType.RareList;
                    }

                    break;
                case (int)DRConstant.GachaFutterButtonType.RareList:
                    // どの画面からでもリスト.
                    DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = (int)DRConstant.GachaFutterButtonType.RareList;
                    break;
                // Rare needs a remembered table that is still active at server time and still
                // present in ActiveGachaPaidTableList, and even then survives only when returning
                // from one of five listed scenes.
                case (int)DRConstant.GachaFutterButtonType.Rare:
                    if (DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData != null)
                    {
                        if (!DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData.IsActive(DRServerTime.Time))
                        {
                            DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = (int)DRConstant.GachaFutterButtonType.RareList;
                        }
                        else if (DRDataManager.Instance.EconomyManager.ActiveGachaPaidTableList.Find(data => data.ID == DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData.ID) == null)
                        {
                            DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = (int)DRConstant.GachaFutterButtonType.RareList;
                        }
                        else
                        {
                            // The condition is true for any scene outside the list, which picks
                            // RareList; only the five listed previous scenes keep Rare.
                            DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex =
                            (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "UnitDetailScene")
                            && (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "PurchaseMagicStoneScene")
                            && (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "WebViewScene")
                            && (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "ItemAcquisitionScene")
                            && (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "ContinuityGachaResultScene")
                            ? (int)DRConstant.GachaFutterButtonType.RareList
                            : (int)DRConstant.GachaFutterButtonType.Rare;
                        }
                    }
                    else
                    {
                        DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = (int)DRConstant.GachaFutterButtonType.RareList;
                    }

                    break;
                case (int)DRConstant.GachaFutterButtonType.Ticket:
                    // チケットガチャトップに遷移できるのは連続ガチャ結果画面、ユニット詳細、アイテム獲得演出くらい.
                    if ((DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "ContinuityGachaResultScene")
                        && (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "UnitDetailScene")
                        && (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "ItemAcquisitionScene"))
                    {
                        DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = (int)DRConstant.GachaFutterButtonType.RareList;
                    }
                    break;
                case (int)DRConstant.GachaFutterButtonType.FragmentSoul:
                    // 欠片交換チケットに遷移できるのはユニット詳細、Webviewくらい.
                    if ((DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "UnitDetailScene")
                        && (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "WebViewScene"))
                    {
                        DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = (int)DRConstant.GachaFutterButtonType.RareList;
                    }
                    break;
            }
            this.currentTabIndex = DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex;
        }

        // Cleared on every path so a forced selection never carries over to the next scene start.
        DRTemporaryGameData.GachaTopData.IsForcingSelectGachaIndex = false;
        // Must run after currentTabIndex is settled, since it indexes refTabObjectList with it; an
        // index outside the list throws.
        this.InitTabPosition();

        //ショップボタンガチャバナーの表示設定(可や不可)
        if (!DRDataManager.Instance.ParameterManager.UserParameters.DisablePayment)
        {
            refShopButtonRareGachaList.SetActive(true);
            refShopButtonRareGacha.SetActive(true);            
        }
        else
        {
            refShopButtonRareGachaList.SetActive(false);
            refShopButtonRareGacha.SetActive(false);
        }
    }

    /// <summary>
    /// ガチャスワイプ(右が押された)用のタブ入力.
    /// </summary>
    private void OnClickTabSlideRightButton()
    {
        // The right arrow moves to the next index and the left arrow to the previous one; ChangeId
        // clamps both at the ends.
        this.ChangeId(this.currentTabIndex + 1);
    }

    /// <summary>
    /// ガチャスワイプ(左が押された)用のタブのバック入力.
    /// </summary>
    private void OnClickTabSlideLeftButton()
    {
        this.ChangeId(this.currentTabIndex - 1);
    }

    /// <summary>
    /// フッターボタン変更時のメッセージ入力用.
    /// </summary>
    /// <param name="arg">手で入れ替えられた新しいフッターボタン入力.</param>
    private void OnModifiedFutterButtonType(DRGachaSceneConstants.ModifiedFutterButtonMessageArgument arg)
    {
        // OldType is the tab being left; by now currentTabIndex already holds the new one, set by
        // ChangeId or OnStartScene.
        int oldIndex = (int)arg.OldType;
        this.ChangeTab(oldIndex);
    }

    /// <summary>
    /// 右スワイプ時の処理.
    /// </summary>
    private void OnRightSwipe()
    {
        // A rightward swipe goes back one tab while a leftward swipe goes forward, the opposite of
        // how the arrow buttons map.
        this.ChangeId(this.currentTabIndex - 1);
    }

    /// <summary>
    /// 左スワイプ時の処理.
    /// </summary>
    private void OnLeftSwipe()
    {
        this.ChangeId(this.currentTabIndex + 1);
    }

    /// <summary>
    /// 古いタブが移動した際に呼び出される.
    /// </summary>
    /// <param name="tab">呼び出し元.</param>
    private void OnCompleteOldTabMove(TweenPosition tab)
    {
        // Each departing tab is parked back at slideInStartScreenPosition when its tween ends,
        // whichever side it left toward, so later slides start from a known place.
        tab.cachedTransform.localPosition = this.slideInStartScreenPosition;
    }

    /// <summary>
    /// 新しいタブが移動した際に呼び出される.
    /// </summary>
    /// <param name="tab">呼び出し元.</param>
    private void OnCompleteNewTabMove(TweenPosition tab)
    {
        // Signals the end of the slide so DRGachaTopSwipeController allows swipes again.
        BroadcastMessage(this.gameObject, "OnCompleteTabMove", SendMessageOptions.DontRequireReceiver);
    }
    #endregion

    #region PublicFunction

    /// <summary>
    /// 一番下のフッターを押してタブを遷移させる
    /// </summary>
    /// <param name="type">遷移させたいタブの種類</param>
    public void ClickFutterButton(DRConstant.GachaFutterButtonType type)
    {
        this.ChangeId((int)type);
    }

    #endregion

    #region PrivateFunction

    /// <summary>
    /// タブ初期化処理.
    /// </summary>
    private void InitTabPosition()
    {
        // Every tab starts at slideInStartScreenPosition and only the current one is placed at the
        // centre, without animation.
        this.refTabObjectList.ForEach(t => { t.transform.localPosition = this.slideInStartScreenPosition; });
        this.refTabObjectList[this.currentTabIndex].transform.localPosition = Vector3.zero;
        // Passes Rare as the old type and the current index as the new one, which also lets
        // DRGachaTopSlideButtonActiveSetter set the arrows for the starting tab.
        this.BroadcastModifiedFutterButtonTypeMessage((int)DRConstant.GachaFutterButtonType.Rare, this.currentTabIndex);
    }

    /// <summary>
    /// タブチェンジ処理.
    /// </summary>
    /// <param name="oldIndex">古いタブのインデックス.</param>
    private void ChangeTab(int oldIndex)
    {
        // Both tweens start together; when OnStartTabMove reaches DRGachaTopSwipeController it
        // blocks swipes until OnCompleteNewTabMove re-enables them.
        this.MoveOldTab(oldIndex);
        this.MoveNewTab(oldIndex);

        // タブスワイプ不可.
        BroadcastMessage(this.gameObject, "OnStartTabMove", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// 移動した古いタブの見た目を、移動後の見た目にセットする.
    /// </summary>
    /// <param name="oldIndex">古いタブのインデックス.</param>
    private void MoveOldTab(int oldIndex)
    {
        // Moving forward (current above old) sends the old tab from the centre to
        // slideOutEndScreenPosition, moving back sends it to slideInStartScreenPosition; with old
        // 1 and current 2 it exits to slideOutEndScreenPosition.
        Vector3 from = this.currentTabIndex > oldIndex ? this.slideOutEndScreenPosition : this.slideInStartScreenPosition;
        this.MoveTab(this.refTabObjectList[oldIndex], this.CenterPosition, from, "OnCompleteOldTabMove");
    }

    /// <summary>
    /// 移動した現在のタブの見た目を、移動後の見た目にセットする.
    /// </summary>
    /// <param name="oldIndex">古いタブのインデックス。</param>
    private void MoveNewTab(int oldIndex)
    {
        // The new tab enters from the opposite side: from slideInStartScreenPosition when moving
        // forward, from slideOutEndScreenPosition when moving back, always ending at the centre.
        Vector3 to = this.currentTabIndex < oldIndex ? this.slideOutEndScreenPosition : this.slideInStartScreenPosition;
        this.MoveTab(this.refTabObjectList[this.currentTabIndex], to, this.CenterPosition, "OnCompleteNewTabMove");
    }

    /// <summary>
    /// タブを指定位置から指定位置に移動させる.
    /// </summary>
    /// <param name="tab">移動させるタブ.</param>
    /// <param name="from">移動前の位置.</param>
    /// <param name="to">移動後の位置.</param>
    /// <param name="callWhenFinished">移動がFinishした際に送られるメッセージ.</param>
    private void MoveTab(TweenPosition tab, Vector3 from, Vector3 to, string callWhenFinished)
    {
        tab.from = from;
        tab.to = to;
        tab.duration = 0.2f;
        tab.ResetToBeginning();
        tab.Play(true);
        // Names the completion message, OnCompleteOldTabMove or OnCompleteNewTabMove, whose
        // handlers here take the finished tween as their argument.
        tab.callWhenFinished = callWhenFinished;
    }

    /// <summary>
    /// 変更されるIndex変更メソッド.
    /// </summary>
    /// <param name="id">変更先のインデックス.</param>
    private void ChangeId(int id)
    {
        // Clamping makes presses past either end harmless: with 4 tabs, index 3 plus 1 gives 4,
        // clamped to 3, which then equals the current index and returns.
        id = Mathf.Clamp(id, 0, this.refTabObjectList.Count - 1);

        // 同じ場合は変更しない.
        if (this.currentTabIndex == id)
        {
            return;
        }

        // 日にちが変わっていた場合、遷移できない.
        if (DRDateChangeCheck.Inst.CheckDateChange())
        {
            // On a date change the index stays as it was and nothing is broadcast.
            return;
        }

        int oldIndex = this.currentTabIndex;
        this.currentTabIndex = id;
        // Saving the index lets the next OnStartScene start from this tab, subject to the
        // previous-scene checks there.
        DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = id;
        DRDateChangeCheck.Inst.UpdateSceneOpenTime();

        // The broadcast is what actually slides the tabs; ChangeId itself moves nothing.
        this.BroadcastModifiedFutterButtonTypeMessage(oldIndex, this.currentTabIndex);
    }

    /// <summary>
    /// フッターボタンの変更メッセージをフッターに配信する.
    /// </summary>
    /// <param name="oldType">変更前のタブインデックス.</param>
    /// <param name="newType">変更後のタブインデックス.</param>
    private void BroadcastModifiedFutterButtonTypeMessage(int oldType, int newType)
    {
        // Both indices are cast to GachaFutterButtonType, so tab index and footer type share one
        // numbering.
        BroadcastMessage(this.gameObject, "OnModifiedFutterButtonType", new DRGachaSceneConstants.ModifiedFutterButtonMessageArgument((DRConstant.GachaFutterButtonType)oldType, (DRConstant.GachaFutterButtonType)newType), SendMessageOptions.DontRequireReceiver);
    }
    #endregion
}
