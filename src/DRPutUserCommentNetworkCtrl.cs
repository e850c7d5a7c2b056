/*
 * Sends the player's profile comment to the server and, once it is accepted, writes the same text
 * into the player's users row locally. Init refuses to send during a master data update. Finish
 * treats any non-null response without an error as success, without checking its type. Success
 * then stores the Comment held by this controller rather than anything read from the response.
 */
using UnityEngine;


public class DRPutUserCommentNetworkCtrl : DRNetworkCtrl
{
    private string Comment = string.Empty;

    WWWTemplete.UserComment template = new WWWTemplete.UserComment();

    public void Init(string comment, DRNetworkEventDefault eventData)
    {
        // Stored for GetWWW, which Retry also reaches, and for Success, which writes it locally.
        this.Comment = comment;
        this.EventData = eventData;

        if (IsMasterDataUpdate)
        {
            OnFailed(FailMode.MasterUpdate);
        }
        else
        {
            StartCommunication();
        }
    }

    public override void Retry()
    {
        base.Retry();
        StartCommunication();
    }

    protected override UnityEngine.WWW GetWWW()
    {
        return template.GetWWW(Comment);
    }

    protected override WebApi.HttpResponse DeserializeJSON(WWW www)
    {
        return template.DeserializeJSON(www);
    }

    protected override void Finish()
    {
        if (null != json && !json.isError())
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
        DRData.DRDataDictionary<string, string> dict = new DRData.DRDataDictionary<string, string>();

        dict.Add("comment", Comment);

        long id = DRData.DRDataManager.Instance.UserManager.Player.ID;

        // Only the comment column of the player's own users row is updated.
        DRData.DRDataManager.Instance.UserManager.UpdateRecord("users", id, dict);

        (EventData as DRNetworkEventDefault).OnSuccess();
    }
}
