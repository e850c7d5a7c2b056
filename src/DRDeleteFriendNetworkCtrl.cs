/*
 * Sends a deletion request for one friend user ID. On an OK DeleteFriend reply it removes the
 * user_friends rows the reply names and that friend's record, then reports success through the
 * event data. Init fails at once with MasterUpdate instead of sending while master data needs
 * updating, and Retry sends the same request again.
 */
using DRData;
using UnityEngine;
using WebApi;

/// フレンド削除
public class DRDeleteFriendNetworkCtrl : DRNetworkCtrl
{
    private long FriendUserID;

    private WWWTemplete.UserFriendsDelete template = new WWWTemplete.UserFriendsDelete();

    // 初期化
    public void Init( long friendUserId, DRNetworkEventDefault eventData )
    {
        FriendUserID = friendUserId;
        EventData = eventData;

        // マスターデータの更新が必要な場合には、通信はしない
        if ( IsMasterDataUpdate ) {
            OnFailed( FailMode.MasterUpdate );
        } else {
            StartCommunication();
        }
    }

    /// <summary>
    /// 通信失敗時のリトライ
    /// </summary>
    public override void Retry()
    {
        base.Retry();
        StartCommunication();
    }

    protected override WWW GetWWW()
    {
        return template.GetWWW( FriendUserID );
    }

    protected override WebApi.HttpResponse DeserializeJSON(WWW www)
    {
        return template.DeserializeJSON( www );
    }

    /// <summary>
    /// 通信が終わった時に呼び出される
    /// </summary>
    protected override void Finish()
    {
        if ( json != null && json.isOk<WebApi.DeleteFriend>() ) {
            // UpdateData is hooked before OnSuccess is called, so the data changes are tied to
            // SuccessEvent rather than made here.
            SuccessEvent += UpdateData;
            OnSuccess( true, true, true );
        } else {
            OnFailed();
        }
    }

    private void UpdateData()
    {
        // The user_friends rows that the reply names leave the database, the friend leaves memory.
        foreach ( long id in ( json as WebApi.DeleteFriend ).user_friends ) {
            DRDataManager.Instance.UserManager.DeleteRecord( "user_friends", id );
        }
        // The friend record is found by the ID given to Init, not by the reply.
        DRDataManager.Instance.UserManager.DeleteFriendRecord( FriendUserID );

        (EventData as DRNetworkEventDefault).OnSuccess();
    }
}
