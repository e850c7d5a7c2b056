/*
 * Requests the last update time of each master table through the DRNetworkCtrl hooks GetWWW,
 * DeserializeJSON and Finish. On an OK response, Success builds a map from table name to update
 * time. It also records the server's last master update time and passes the map to the event data.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using WebApi;
using DRData;

public class DRGetUpdateMasterNetworkCtrl : DRNetworkCtrl
{
	WWWTemplete.MasterTableUpdate template = new WWWTemplete.MasterTableUpdate();
	//--------------------------
	//--- 初期化メソッド
	//--------------------------
	
	/// <summary>
	/// マスター更新日時取得初期化処理
	/// </summary>
	public void Init (  DRNetworkEvent<Dictionary<string, DateTime>> eventData )
	{
		EventData = eventData;

		ConnectionErrorBefavior = NetworkBase.EConnectionErrorBehavior.Retry;

		// Starts the request at once, so the event data must be set first.
		StartCommunication();
	}

	public override void Retry ()
	{
		base.Retry ();
		// Sends the same parameterless request again after the base reset.
		StartCommunication();
	}

	protected override WWW GetWWW ()
	{
		// WWW Call
		return template.GetWWW();
	}
	
	protected override WebApi.HttpResponse DeserializeJSON (WWW www)
	{
		// パース
		return template.DeserializeJSON(www);
	}

	/// <summary>
	/// エラー処理結果によって呼ばれるメソッドの選択
	/// </summary>
	protected override void Finish ()
	{
		// コマンドの結果確認
		if (json != null && json.isOk<GetMasterTableUpdate> ())
		{
			SuccessEvent += Success;
			// Success runs when the base class handles OnSuccess.
			OnSuccess(true, false, false);
		}
		else
		{
			OnFailed();
		}
	}

	/// <summary>
	/// 成功時に呼ばれる
	/// </summary>
	private void Success ()
	{
		// If last_master_update is missing, the stored time falls back to the local last master
		// update time.
		GetMasterTableUpdate resp = json as GetMasterTableUpdate;

		// マスターデータテーブルの更新日時をレスポンスから取得
		Dictionary<string, DateTime> dateDictionary = new Dictionary<string, DateTime>();
		
		foreach( GetMasterTableUpdate.DataVersion table in resp.data_versions )
		{
			// Dictionary.Add throws if the response repeats a table_name.
			dateDictionary.Add(table.table_name, table.updated_at);
		}
		
		// マスターアップデートのための鯖時間メモリ確保
		if (json.last_master_update.HasValue)
			DRTemporaryGameData.DownloadData.LastUpdateMasterServerTime = json.last_master_update.Value;
		else
			DRTemporaryGameData.DownloadData.LastUpdateMasterServerTime = DRNetworkUtility.Master.GetLastLocalMasterUpdateTime();

		(EventData as DRNetworkEvent<Dictionary<string, DateTime>>).OnSuccess(dateDictionary);
	}
}
