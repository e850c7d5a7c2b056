/*
 * Asks the server to clear the used-unit record for one quest group and stores the used-unit list
 * it returns in temporary user data. Init refuses to send while master data is updating and fails
 * with MasterUpdate instead. Otherwise the request goes out, and on a PutClearUsedUnits response
 * Success overwrites DRTemporaryGameData.User.UsedUnits before notifying the caller.
 */
using UnityEngine;


public class DRPutClearUsedUnitsNetworkCtrl : DRNetworkCtrl
{
    private long _questGroupId;

    WWWTemplete.ClearUsedUnits template = new WWWTemplete.ClearUsedUnits();

    /// <summary>
    /// 使用済みユニット情報を消去
    /// </summary>
    public void Init(long questGroupId, DRNetworkEventDefault eventData)
    {
        EventData = eventData;
        // Kept so that GetWWW, which Retry also reaches, rebuilds the request for the same quest
        // group.
        _questGroupId = questGroupId;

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
        return template.GetWWW(_questGroupId);
    }

    protected override WebApi.HttpResponse DeserializeJSON(WWW www)
    {
        return template.DeserializeJSON(www);
    }

    protected override void Finish()
    {
        if (null != json && json.isOk<WebApi.PutClearUsedUnits>())
        {
            SuccessEvent += Success;
            OnSuccess(true, false, false);
        }
        else
        {
            OnFailed();
        }
    }

    private void Success()
    {
        WebApi.PutClearUsedUnits data = json as WebApi.PutClearUsedUnits;

        DRTemporaryGameData.User.UsedUnits = data.used_units;

        (EventData as DRNetworkEventDefault).OnSuccess();
    }
}
