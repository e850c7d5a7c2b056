/*
 * Treasure balloon that holds the mission quest panel; DRMissionTreasure fills its references, and
 * it closes on a close press or the Android back button.
 */
using static DRConstant;

/// <summary>ミッション宝箱ポップアップ</summary>
public class DRMissionPopUpTreasure : DRPopUpWindowBase
{
    /// <summary>吹き出しテクスチャ</summary>
    public UnityEngine.GameObject RefBalloonArrow;
    public DRSceneChange RefSceneChanager;
    public UILabel RefTreasureNameLabel;
    public UILabel RefQuestGroupNameLabel;
    public UISprite RefQuestGroupIconSprite;
    public DRMissionPopUpQuestData RefQuestData;

    /// <summary>登録されたミッション情報(シーンが違うのでこうする)</summary>
    public DRMissionDataListManager ListManager;



    // Update is called once per frame
    void Update()
    {
        if(IsPushingAndroidBackButton() == true)
        {
            OnPushCloseButton();
        }
    }

    public void OnPushCloseButton()
    {
        // Unlike the reward balloon, this closes through the base ClosePopUpWindow.
        ClosePopUpWindow();
    }

    public void SetBalloonArrowPos(float PosX)
    {
        UnityEngine.Vector3 pos = RefBalloonArrow.transform.localPosition;
        // The arrow is offset 9 units to the left; for example, a PosX of 40 gives 31.
        pos.x = PosX - 9;
        RefBalloonArrow.transform.localPosition = pos;
    }
}
