/*
 * Keeps a DRGachaTableObserver showing the rare gacha table selected on the gacha top screen,
 * setting it at scene start and again whenever the tab manager's tab changes.
 */
using UnityEngine;
using DRData;

public class DRRareGachaTableObserverSetter : MonoBehaviour
{
    #region メンバ変数
    [SerializeField]
    DRGachaTableObserver refObserver;
    [SerializeField]
    DRGachaTopTabManager refTabManager;
    int cacheLastSelectTab;
    #endregion // メンバ変数

    #region システム
    void Update()
    {
        // The tab index is polled every frame. cacheLastSelectTab starts at 0, so a starting tab
        // of 0 triggers nothing here and OnStartScene covers it; a null selection keeps the old
        // content.
        if (refTabManager.CurrentTabIndex != cacheLastSelectTab)
        {
            cacheLastSelectTab = refTabManager.CurrentTabIndex;

            if (DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData != null)
            {
                refObserver.Content = DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData;
            }
        }
    }

    void OnStartScene()
    {
        if (DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData == null) { return; }

        refObserver.Content = DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData;
    }
    #endregion // システム
}
