/*
 * Forwards each footer button tap to the tab manager's ClickFutterButton with the matching type:
 * friend, rare list, ticket or fragment soul.
 */
using UnityEngine;

public class DRGachaTopFutterButtonMessageReceiver : DRUIMonoBehaviour
{
    [SerializeField]
    private DRGachaTopTabManager refTabManager;

    public void _OnClickFriendGachaFutterButton()
    {
        refTabManager.ClickFutterButton(DRConstant.GachaFutterButtonType.Friend);
    }

    public void _OnClickRareGachaFutterButton()
    {
        refTabManager.ClickFutterButton(DRConstant.GachaFutterButtonType.RareList);
    }

    public void _OnClickTicketGachaFutterButton()
    {
        refTabManager.ClickFutterButton(DRConstant.GachaFutterButtonType.Ticket);
    }

    public void _OnClickFragmentSoulFutterButton()
    {
        refTabManager.ClickFutterButton(DRConstant.GachaFutterButtonType.FragmentSoul);
    }
}
