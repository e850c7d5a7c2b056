/*
 * Shows the player's stored invite code, or a localized hyphen when none is saved. Clicking its
 * link button opens the configured URL.
 */
using UnityEngine;

public class DRCommunicationServiceClosePopUpWindow : DRPopUpWindowBase
{
    #region PRIVATE_VARIABLES

    [SerializeField]
    private UILabel RefInviteCodeLabel;
    [SerializeField]
    private string url = string.Empty;

    #endregion PRIVATE_VARIABLES

    #region PUBLIC_METHODS

    public void Init()
    {
        
        if(DRPlayerPrefs.HasKey("InviteCode"))    // 설정값 있으면
        {
            string code = DRPlayerPrefs.GetString("InviteCode");
            RefInviteCodeLabel.text = code;
        }
        else
        {
            RefInviteCodeLabel.text = Localization.Get("Common_Hyphen");
        }
    }

    public void OnLinkButtonClick()
    {
        // url comes only from the serialized field, so it stays empty unless it is set on the
        // component.
        Application.OpenURL(url);
    }

    #endregion PUBLIC_METHODS
}
