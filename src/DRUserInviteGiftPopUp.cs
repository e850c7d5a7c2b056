/*
 * Popup that shows the inviting player's data. Closing it by button or by the Android back key
 * tells the owning invite window, when linked, to disable the invite confirm button and return to
 * the gift tab. Opening the unit detail closes it without that step.
 */
using UnityEngine;

public class DRUserInviteGiftPopUp : DRPopUpWindowBase
{
    /// <summary>
    /// 招待者の情報
    /// </summary>
    [SerializeField] private DRUserDataWindowBase RefUserData;

    /// <summary>
    /// ユーザー招待とプレゼント応募の制御
    /// </summary>
    [HideInInspector]
    public DRUserInviteandSpecialGift InviteandGiftWindow;

    void Update()
    {
        if (this.IsPushingAndroidBackButton()) {
            this.OnCloseButton();
        }
    }

    public void SetInviteUserData(DRData.DRDataPlayer inviteUser)
    {
        RefUserData.SetUpUnitData(null, inviteUser, inviteUser.LeaderUnits);
    }

    /// <summary>
    /// 招待者の情報を見る
    /// </summary>
    public void OnUnitDetail()
    {
        RefUserData.ChangeUnitDetail();
        this.ClosePopUpWindow();
    }

    /// <summary>
    /// ポップアップを閉じる
    /// </summary>
    public void OnCloseButton()
    {
        //招待を無効にする
        if (this.InviteandGiftWindow != null) {
            this.InviteandGiftWindow.DisableInviteWindow(false);
        }
        this.ClosePopUpWindow();
    }
}
