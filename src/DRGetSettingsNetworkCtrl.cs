/*
 * Downloads game settings and overwrites local database tables with them. Init enables retry on
 * connection errors and sends the request. After an OK GetSettings response, Success walks the
 * listed table names, empties each table and inserts that table's records from the response.
 */
using UnityEngine;

using static WWWTemplete;
using WebApi;



/// <summary>
/// ゲームの設定情報取得
/// </summary>
public class DRGetSettingsNetworkCtrl : DRNetworkCtrl
{
	private Settings template = new Settings();
	
	
	//======================================================================
	// function
	//======================================================================
    public void Init(DRNetworkEventDefault eventData)
	{
		this.EventData = eventData;
		
		this.ConnectionErrorBefavior = NetworkBase.EConnectionErrorBehavior.Retry;
		
		StartCommunication();
	}
	
	
    public override void Retry()
	{
		base.Retry();
		
        StartCommunication();
	}
		
	
	protected override WWW GetWWW()
	{
		return this.template.GetWWW();
	}
	
	protected override HttpResponse DeserializeJSON(WWW www)
	{
		return this.template.DeserializeJSON(www);
	}
	
    protected override void Finish()
    {
        if(this.json != null && this.json.isOk<GetSettings>()){
			this.SuccessEvent += new FinishEvent(this.Success);
			this.OnSuccess(true, false, false);
		}else{
			this.OnFailed();
		}
    }
    
	private void Success()
	{
        GetSettings response = (GetSettings)this.json;
		
		// Only tables named in table_names are rewritten; every other table is left as it was.
		// Each table is cleared before insertion, so the table ends up holding only the records
		// from this response.
		foreach(string key in response.table_names){
           DRDatabaseManager.Instance.ClearTable(key);
           DRDatabaseManager.Instance.InsertRecordWithColumnName(key, response.records[key] );
		}
        
        (this.EventData as DRNetworkEventDefault).OnSuccess.Invoke();
	}
}
