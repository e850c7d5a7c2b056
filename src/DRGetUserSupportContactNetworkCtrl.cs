/*
 * Supplies the player's invite code, name and secret code for a support-contact screen without a
 * web request of its own. When the player is already loaded, Init fills UserData from it and
 * reports at once. Otherwise Init starts a PostLogin communication, and when that succeeds
 * OnSuccessLogin takes the secret code from temporary network data. On that login path ID and Name
 * keep their empty-string defaults.
 */
using System;

using UnityEngine;


public class DRGetUserSupportContactNetworkCtrl : NetworkBase
{
    private UserData User = new UserData();

    public void Init(DRNetworkEvent<UserData> eventData)
    {
        this.EventData = eventData;

        // Each link of the chain is checked, so a missing manager or player sends control to the
        // login path instead of throwing.
        if ((DRData.DRDataManager.Instance != null) &&
            (DRData.DRDataManager.Instance.UserManager != null) &&
            (DRData.DRDataManager.Instance.UserManager.Player != null))
        {
            DRData.DRDataPlayer data = DRData.DRDataManager.Instance.UserManager.Player;

            User.ID = data.InviteCode;
            User.Name = data.Name;
            User.SecretCode = data.SecretCode;

            (EventData as DRNetworkEvent<UserData>).OnSuccess(User);

            // The caller's event has already been notified before the base OnSuccess runs.
            OnSuccess(false, false, false);
        }
        else
        {
            DRPostLoginNetworkCtrl ctrl = DRCommunicationManager.StartCommunication
                (
                    DRConstant.ECommunicationType.PostLogin,
                    IgnoreCommunincationWaitPopUp,
                    IgnoreCloseSuccessCommunincationPopUp
                )
                as DRPostLoginNetworkCtrl;

            DRNetworkEventDefault loginEventData = new DRNetworkEventDefault();
            loginEventData.OnSuccess = OnSuccessLogin;
            // ctrl is used without a null check, so StartCommunication must return a
            // DRPostLoginNetworkCtrl for PostLogin.
            ctrl.Init(true, loginEventData);
        }
        
    }

    private void OnSuccessLogin()
    {
        this.User.SecretCode = DRTemporaryGameData.Network.SecretCode;

        (EventData as DRNetworkEvent<UserData>).OnSuccess(User);

        OnSuccess(true, false, false);
    }

    public class UserData
    {
        public UserData()
        {
            ID = string.Empty;
            Name = string.Empty;
            SecretCode = "999999999999999";
            // CurrentTime is the local clock at the moment this object is built, which for the
            // User field is when the controller is created.
            CurrentTime = System.DateTime.Now;
        }

        public string ID { get; set; }
        public string Name { get; set; }
        public string SecretCode { get; set; }
        public DateTime CurrentTime { get; set; }
    }
}
