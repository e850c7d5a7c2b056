/*
 * Treasure name balloon popup; the Android back button closes it the same way the close button
 * does.
 */
using UnityEngine;

public class DRMissionPopUpGetTreasure : DRPopUpWindowBase
{
    public GameObject RefBalloonArrow = null;
    public UILabel RefTreasurNameLabel = null;

    private void Update()
    {
        if (IsPushingAndroidBackButton())
        {
            OnPushCloseButton();
        }
    }

    public void SetBalloonArrowPos(float PosX)
    {
        Vector3 ArrowPos = RefBalloonArrow.transform.localPosition;
        // The arrow's x is placed 9 units left of PosX, so 100 gives 91; y and z are kept.
        ArrowPos.x = PosX - 9;
        RefBalloonArrow.transform.localPosition = ArrowPos;
    }

    public void OnPushCloseButton()
    {
        ClosePopUpWindow();
    }
}
