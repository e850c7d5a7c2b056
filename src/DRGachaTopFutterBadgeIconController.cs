/*
 * Shows or hides the rare gacha, ticket gacha and exchange reward badges on the footer buttons, at
 * scene start and whenever the selected footer button type changes.
 */
using DRData;
using UnityEngine;

public class DRGachaTopFutterBadgeIconController : MonoBehaviour
{
    [SerializeField]
    private GameObject RefRareGachaBadgeIconObj;
    [SerializeField]
    private GameObject RefTicketGachaBadgeIconObj;
    [SerializeField]
    private GameObject RefExchangeRewardBadgeIconObj;

    private void OnStartScene()
    {
        CheckBadgeIcon();
    }

    private void OnModifiedFutterButtonType(DRGachaSceneConstants.ModifiedFutterButtonMessageArgument arg)
    {
        // Opening a footer tab marks it as checked. Rare list and fragment soul store the current
        // server time under their last-check keys, and the ticket tab deletes its pending key;
        // other types save nothing.
        switch (arg.NewType)
        {
            case DRConstant.GachaFutterButtonType.RareList:
                DRPlayerPrefs.SetString(DRCommonUIUtility.LastRareGachaCheckDateSaveKey, DRServerTime.Time.ToString());
                break;
            case DRConstant.GachaFutterButtonType.Ticket:
                if (DRPlayerPrefs.HasKey(DRCommonUIUtility.TicketGetCheckSaveKey))
                {
                    DRPlayerPrefs.DeleteKey(DRCommonUIUtility.TicketGetCheckSaveKey);
                }
                break;
            case DRConstant.GachaFutterButtonType.FragmentSoul:
                DRPlayerPrefs.SetString(DRCommonUIUtility.LastExchangeRewardCheckDateSaveKey, DRServerTime.Time.ToString());
                break;
            default:
                break;
        }
        // Badges are checked again after the saved state has changed, and then the shared gacha
        // badge is updated as well.
        CheckBadgeIcon();
        DRSharedUIUtility.ChangeGachaBadge();
    }

    private void CheckBadgeIcon()
    {
        bool active = true;
        RefRareGachaBadgeIconObj.SetActive(DRSharedUIUtility.CheckActiveStartRareGacha() == active);
        RefExchangeRewardBadgeIconObj.SetActive(DRSharedUIUtility.CheckActiveStartExchangeReward() == active);
        // The ticket badge stays visible for as long as the ticket key exists in the player prefs.
        RefTicketGachaBadgeIconObj.SetActive(DRPlayerPrefs.HasKey(DRCommonUIUtility.TicketGetCheckSaveKey));
    }
}
