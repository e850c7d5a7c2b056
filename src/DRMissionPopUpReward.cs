/*
 * Small reward balloon that shows an item name and places its arrow, and that closes through
 * DRPopUpUtility on a close press or the Android back button.
 */
using static DRConstant;

/// <summary>ミッション報酬ポップアップ</summary>
public class DRMissionPopUpReward : DRPopUpWindowBase
{
    /// <summary>吹き出しテクスチャ</summary>
    public UnityEngine.GameObject RefBalloonArrow;
    public UILabel               RefItemNameLabel;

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
        DRPopUpUtility.Close(Settings);
    }

    public void SetBalloonArrowPos(float PosX)
    {
        UnityEngine.Vector3 pos = RefBalloonArrow.transform.localPosition;
        // The arrow sits 21 units left of the given x; for example, a PosX of 100 gives 79.
        pos.x = PosX - 21;
        RefBalloonArrow.transform.localPosition = pos;
    }

    public void SetItemNameLabel(string ItemName)
    {
        RefItemNameLabel.text = ItemName;
    }
}
