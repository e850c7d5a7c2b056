/*
 * Opens the announcements web page in a pop-up titled with the localized "Common_Notice" text when
 * the button is clicked.
 */
using UnityEngine;

/// <summary>
/// MaintenanceScene、TitleScene、NavigationBarに配置されているお知らせポップアップ起動用スクリプト
/// </summary>
public class DRAnnouncement : MonoBehaviour
{
    public GameObject RefNoticePopUpObj;

    public void OnAnnouncementPopUpButtonClick()
    {
        // The pop-up is built from RefNoticePopUpObj, parented under this object's transform and
        // given the Game priority level, with a null callback argument.
        DRWebViewSceneController.CreateWebViewPopUp(DRCommonUIUtility.AnnouncementsPageUrl,
                                                                         Localization.Get("Common_Notice"),
                                                                         RefNoticePopUpObj,
                                                                         gameObject.transform,
                                                                         true,
                                                                         null,
                                                                         DRCommonPopUpUIBase.EPriorityLevel.Game);
    }



}
