/*
 * Drives the magic stone shop list as a scene or in continue mode. In continue mode the list is
 * built each time the object is enabled and scene-start handling is skipped. Otherwise
 * OnStartScene builds it with a slide-in. Update polls a shared bonus-record flag and rebuilds the
 * list when needed. The back button returns to the previous scene.
 */
using UnityEngine;
using static DRConstant;

public class DRPurchaseMagicStoneListManager : DRPurchaseMagicStoneListBase
{
    public bool IsContinueMode = false;

    private int _updateCnt = 0;
    
    void OnEnable()
    {
        if (!IsContinueMode)
        {
            return;
        }

        Initialize();
    }

    void OnStartScene()
    {
        if (IsContinueMode)
        {
            return;
        }

        if (RefSlideFadeUIData != null)
        {
            RefSlideFadeUIData.InitializeMoveUI();
        }

        Initialize();

        if (RefSlideFadeUIData != null)
        {
            RefSlideFadeUIData.StartMoveUI();
        }

        // Restarts the polling counter from the scene start.
        _updateCnt = 0;
    }

    void Update()
    {
        // Checks on frames 100, 200, 300 and so on, and clears the shared flag after the check so
        // the same update is not handled twice.
        if (_updateCnt > 0 && _updateCnt % 100 == 0)
        {
            if (DRTemporaryGameData.ShopItemBonus.IsRecordUpdated)
            {
                CheckMagicStoneListIsValid();
                DRTemporaryGameData.ShopItemBonus.IsRecordUpdated = false;
            }
        }

        ++_updateCnt;
    }

    public void OnClickBackButton()
    {
        if (IsContinueMode)
        {
            return;
        }

        string prevSceneName = DRTemporaryGameData.DRSceneNameHistory.PrevSceneName;
        //サポートの時だけ、特別に挙動を分ける.
        if (prevSceneName == "SupportScene")
        {
            DRCommonUIUtility.ChangeScene("OtherTopScene", RefSlideFadeUIData);
            return;
        }
        
        if (prevSceneName == "OtherTopScene" || prevSceneName == "GachaTopScene")
        {
            DRCommonUIUtility.ChangeScene(prevSceneName, RefSlideFadeUIData);
        }
        else
        {
            DRCommonUIUtility.ChangeScene(prevSceneName);
        }
    }
}
