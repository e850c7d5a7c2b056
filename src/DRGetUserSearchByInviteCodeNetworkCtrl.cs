/*
 * Looks up another player by invite code. Init uppercases and validates the code, and an invalid
 * one shows an error popup and stops this communication without sending anything. A valid code is
 * sent by GetWWW. On a GetUserSearchBasedOnInviteCode response, Success stores the returned user,
 * leader unit and equipment, then reads that player back by ID and hands it to the caller.
 */
using UnityEngine;


public class DRGetUserSearchByInviteCodeNetworkCtrl : DRNetworkCtrl
{
    private string InviteCode;

    WWWTemplete.UserSearchBasedOnInviteCode template = new WWWTemplete.UserSearchBasedOnInviteCode();

    public void Init(string inviteCode, DRNetworkEvent<DRData.DRDataPlayer> eventData)
    {
        // Uppercasing happens before validation, so the code is checked and sent in upper case
        // whatever the user typed.
        this.InviteCode = DRUtility.ToUpperCase(inviteCode);
        this.EventData = eventData;

        //フレンドIDの形式が正しいかを判定
        if (!DRUtility.Communication.ValidationInviteCode(this.InviteCode))
        {
            this.StartErrorPopUp(Localization.Get("Communication_Invalidate_InviteCode"));
            // The method returns right after stopping, so StartCommunication is never reached for
            // an invalid code.
            DRCommunicationManager.StopCommunication(this);

            return;
        }
       
        StartCommunication();
    }

    public override void Retry()
    {
        base.Retry();
        StartCommunication();
    }



    protected override UnityEngine.WWW GetWWW()
    {
        return template.GetWWW(InviteCode);
    }

    protected override WebApi.HttpResponse DeserializeJSON(WWW www)
    {
        return template.DeserializeJSON(www);
    }

    protected override void Finish()
    {
        if (null != json && json.isOk<WebApi.GetUserSearchBasedOnInviteCode>())
        {
            SuccessEvent += Success;
            OnSuccess(true, true, true);
        }
        else
        {
            OnFailed();
        }
    }

    private void Success()
    {
        WebApi.GetUserSearchBasedOnInviteCode data = json as WebApi.GetUserSearchBasedOnInviteCode;

        DRNetworkUtility.User.ReplaceOtherPlayerData(data.user, data.leader_unit, data.leader_unit_equipment, false);

        // The ID is the first CSV field of the user row just stored, so the lookup below finds the
        // record that was replaced a line earlier.
        long id = DRUtility.Data.GetIDFromCsv(data.user);

        DRData.DRDataPlayer targetPlayer = DRData.DRDataManager.Instance.UserManager.GetOtherPlayer(id);

        (EventData as DRNetworkEvent<DRData.DRDataPlayer>).OnSuccess(targetPlayer);
    }
}
