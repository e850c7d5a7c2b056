/*
 * Sets up the unit and equipment list screen when it starts, and routes its back button. On return
 * from a detail scene, only the unit list is refreshed and the slide animation replayed; any other
 * entry resets the tabs, the slide UI and both lists.
 */
using DRData;

using UnityEngine;



/// <summary>
/// ユニットリスト画面クラス
/// </summary>
public class DRFormationDataListManager : MonoBehaviour
{

    #region Field

    /// <summary>
    /// タブ管理クラス
    /// </summary>
    [SerializeField]
    private DRFormationListTabManager RefListTabManager;

    /// <summary>
    /// スライドフェード対象UIの動作データ
    /// </summary>
    [SerializeField]
    private DRUIMoveSceneStart RefSlideFadeUIData;

    /// <summary>
    /// 戻るボタン管理クラス
    /// </summary>
    [SerializeField]
    private DRSceneChange RefSceneChange;

    /// <summary>
    /// ユニットリスト管理クラス
    /// </summary>
    [SerializeField]
    private DRUnitSelectUIManager RefUnitSelectManager;

    /// <summary>
    /// 装備リスト管理クラス
    /// </summary>
    [SerializeField]
    private DREquipmentListManager RefEquipmentListManager;

    #endregion //Field



    #region Function

    /// <summary>
    /// シーン開始時処理
    /// </summary>
    private void OnStartScene()
    {
        // 前回のシーンがユニット画面から開始されていればユニット、装備リストだけリフレッシュして表示させる.
        if (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "UnitDetailScene" && DRTemporaryGameData.EvolutionData.IsEvolutionAfter == false ||
            DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "EquipmentDetailScene")
        {
            // The && binds tighter than ||, so this fast path runs after UnitDetailScene only
            // while IsEvolutionAfter is false, and after EquipmentDetailScene regardless of that
            // flag.
            this.RefUnitSelectManager.RefreshUnitGroupListData();

            this.RefSlideFadeUIData.StartMoveUI();

            return;
        }
        // Clearing the flag here lets a later return from UnitDetailScene take the refresh path
        // above.
        DRTemporaryGameData.EvolutionData.IsEvolutionAfter = false;
        RefListTabManager.Initialize();
        RefSlideFadeUIData.InitializeMoveUI();
        RefUnitSelectManager.Initialize(true);
        RefEquipmentListManager.Initialize();
        RefSlideFadeUIData.StartMoveUI();
    }

    #region ButtonEvent

    /// <summary>
    /// トップに戻るボタンを押された時処理
    /// </summary>
    public void OnBackButtonClick()
    {
        // Back is ignored while the sort window of either list is open.
        if(this.RefUnitSelectManager.RefSortWindowData.SortButtonManager.IsOpenSortWindow() == true)
        {
            return;
        }

        if(this.RefEquipmentListManager.RefSortButtonManager.IsOpenSortWindow() == true)
        {
            return;
        }

        this.RefUnitSelectManager.BackScene();
    }

    #endregion //ButtonEvent

    #endregion //Function
}
