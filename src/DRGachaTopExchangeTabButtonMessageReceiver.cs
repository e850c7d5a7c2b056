/*
 * Turns taps on the hero, material and ticket exchange tab buttons into an
 * OnModifiedExchangeTabType broadcast that carries the new type.
 */
using UnityEngine;

public class DRGachaTopExchangeTabButtonMessageReceiver : DRUIMonoBehaviour
{
    public void _OnClickExchangeTabHeroButton(GameObject button)
    {
        ChangeTabType(button, DRData.EExchangeType.Hero);
    }

    public void _OnClickExchangeTabMaterialButton(GameObject button)
    {
        ChangeTabType(button, DRData.EExchangeType.Material);
    }

    public void _OnClickExchangeTabTicketButton(GameObject button)
    {
        ChangeTabType(button, DRData.EExchangeType.Ticket);
    }

    public void _OnClickExchangeTabItemButton(GameObject button)
    {
        //今は何にも表示する予定がない
    }

    private static void ChangeTabType(GameObject button, DRData.EExchangeType type)
    {
        // A tap on the tab that is already selected sends nothing, so the list is not rebuilt.
        if (DRTemporaryGameData.GachaTopData.CurrentFragmentSoulTabType == type)
        {
            return;
        }

        // The broadcast starts from the tapped button's object.
        BroadcastMessage(button, "OnModifiedExchangeTabType", type);
    }

}
