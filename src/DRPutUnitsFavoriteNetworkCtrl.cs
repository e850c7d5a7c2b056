/*
 * Sets or clears the favorite flag on one player unit. Init sends the unit ID and the state as an
 * int unless master data needs updating. Success is subscribed on a PutFavorite success; it writes
 * the server's favorite value into the local user_units row and notifies the caller.
 */
using DRData;
using UnityEngine;
using WebApi;

/// ユニットデータ お気に入り設定操作
public class DRPutUnitsFavoriteNetworkCtrl : DRNetworkCtrl
{
	/// <summary>
	/// Values are sent as integers, so UnFavorite goes out as 0 and Favorite as 1.
	/// </summary>
	public enum EState
	{
		UnFavorite = 0,
		Favorite,
	}
	
	private long ID;
	private EState FavState;
	
	private WWWTemplete.UnitFavorite template = new WWWTemplete.UnitFavorite();
	
	public DRPutUnitsFavoriteNetworkCtrl()
	{
	}
	
	// 初期化
	public void Init( long id, EState favorite, DRNetworkEventDefault eventData )
    {
		ID = id;
		FavState = favorite;
        EventData = eventData;

        // マスターデータの更新が必要な場合には、通信はしない
        if ( IsMasterDataUpdate ) {
            OnFailed( FailMode.MasterUpdate );
        } else {
            // 通信開始
            StartCommunication();
        }
	}
	
	#region リトライ
	/// <summary>
	/// 通信失敗時のリトライ
	/// </summary>
	public override void Retry()
	{
        base.Retry();
		StartCommunication();
	}
	#endregion
	
	#region 通信関数
	/// <summary>
	/// WWWのテンプレート関数
	/// </summary>
	/// <returns></returns>
	protected override WWW GetWWW()
	{
        return template.GetWWW( ID, (int)FavState );
	}
	/// <summary>
	/// DeserializeJSONのテンプレート関数
	/// </summary>
	/// <param name="www"></param>
	/// <returns></returns>
    protected override WebApi.HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON( www );
	}
	
    /// <summary>
    /// 通信が終わった時に呼び出される
    /// </summary>
    protected override void Finish() // 通信終了
    {
        if ( json != null && json.isOk<WebApi.PutFavorite>() ) {
            SuccessEvent += Success;
			OnSuccess( true, true, true );
		} else {
			OnFailed();
		}
	}
	
	private void Success()
	{
		WebApi.PutFavorite resp = (WebApi.PutFavorite)json;
		// The unit is looked up by the ID the server returned, not the ID passed to Init.
		DRDataPlayerUnitInstance unit = DRDataManager.Instance.UnitManager.GetPlayerUnitOwned( resp.id, true );
		
		DRDataDictionary<string,string> dic = new DRDataDictionary<string,string>();
		dic.Add( "favorite", resp.favorite.ToString() );
		// Trusty and status point are copied from the current local unit, so the row update
		// rewrites them with their existing values alongside the new favorite.
		dic.Add( "trusty", unit.Trusty.ToString() );
		dic.Add( "status_point", unit.StatusPoint.ToString() );
		DRDataManager.Instance.UnitManager.UpdateRecord( "user_units", resp.id, dic );
		
		( EventData as DRNetworkEventDefault ).OnSuccess();
	}
	#endregion
}
