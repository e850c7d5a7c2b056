/*
 * Evolves a player unit using material units of a pattern. After the tutorial, the request is sent
 * with retry on connection error and a 60-second timeout. On a PutEvolution success, UpdateData
 * removes consumed equipment and units, writes the new unit, records, parties and totals, and
 * moves the hero to the new unit ID. Before the tutorial ends, nothing is sent: TutorialEvolution
 * rebuilds units and party units from bundled resources, deducts the evolution cost from gold
 * locally and reports success. The first-evolution achievement is then unlocked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRData;
using UnityEngine;
using WebApi;

/// ユニットデータ 覚醒操作
public class DRPutUnitsEvolvedNetworkCtrl : DRNetworkCtrl
{
    // ユニットID
    private long UnitID;
    // 進化用ユニットパターンID
    private long ElementPatternID;
    // 進化用ユニットID
    private List<long> ElementUnitID;

	private WWWTemplete.Evolution template = new WWWTemplete.Evolution();
	
	public DRPutUnitsEvolvedNetworkCtrl()
	{
    }

	// 初期化
	public void Init( long unitId, long elementPatternId, List<long> elementUnitId, DRNetworkEvent<DRDataPlayerUnitInstance> eventData )
	{
		// 非常に時間がかかった場合に復旧できない問題が起きている。
		// リトライを有効にしてみる。
		ConnectionErrorBefavior = EConnectionErrorBehavior.Retry;

        UnitID = unitId;
        ElementPatternID = elementPatternId;
		ElementUnitID = elementUnitId;
        EventData = eventData;

        // チュートリアルが終了していれば通信する
        if ( DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial ) {
            // マスターデータの更新が必要な場合には、通信はしない
            if ( IsMasterDataUpdate ) {
	            OnFailed( FailMode.MasterUpdate );
	        } else {
	            // 通信開始
	            StartCommunication();
	        }
		} else {
			// 覚醒チュートリアルは通信しない
			TutorialEvolution();

            // Runs only on the tutorial path, after TutorialEvolution has already reported success
            // to the caller.
            DRGpgsUtility.Inst.UnlockAchievement(DRConstant.GpgsAchievementId.EvolvedFirstTime);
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


	// Timeは60秒に延長。非常に時間がかかった場合に復旧できない現象が起きているため。
	protected override float? TimeoutDiration { get { return 60.0f; } }


	/// <summary>
	/// WWWのテンプレート関数
	/// </summary>
	/// <returns></returns>
	protected override WWW GetWWW()
	{
        // IsRetry goes into the request along with the unit, pattern and material IDs, so a resend
        // is marked as such.
        return template.GetWWW( UnitID, ElementPatternID, ElementUnitID, IsRetry );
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
        if ( json != null && json.isOk<WebApi.PutEvolution>() ) {
            SuccessEvent += UpdateData;
            OnSuccess( true, true, true );
        } else {
            OnFailed();
        }
	}
    #endregion
    
    #region 副処理
    private void UpdateData()
    {
		WebApi.PutEvolution evData = (WebApi.PutEvolution)json;
		DRDataUnitManager unitMng = DRDataManager.Instance.UnitManager;
		DRDataUserManager userMng = DRDataManager.Instance.UserManager;
		DRDataEquipmentManager eqMng = DRDataManager.Instance.EquipmentManager;
		
		//武器
		eqMng.DeleteUserEquipments( evData.consumed_user_equipment_ids, true );
		// Removed equipment is kept and only switched to OFF, unlike the consumed IDs above, which
		// are deleted.
		eqMng.UpdateUserEquipments( evData.removed_user_equipment_ids, EEquipmentState.OFF );

		//ユニット情報を更新
		unitMng.DeletePlayerUnits( evData.consumed_user_unit_id );
		// Consumed units are deleted before the returned unit rows and records are written.
		unitMng.ReplacePlayerUnit( evData.user_units );
		unitMng.ReplaceUserUnitRecords(evData.user_unit_records);

		//パーティー情報を更新
		unitMng.UpdateParties( null, evData.user_party_units, evData.user_support_slot_units,true );
		
		//ゴールド・ユニット 数量更新
		DRDataDictionary<string,string> dic = new DRDataDictionary<string,string>();
		dic.Add( "gold_amount", evData.gold_amount.ToString() );
		dic.Add( "unit_amount", evData.unit_amount.ToString() );
		userMng.UpdateRecord("users", userMng.Player.ID, dic);
        // 通貨情報をリセット
        DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();
        
		//ヒーロの新ユニットIDを取得
		long new_unit_id = DRUtility.Data.GetIDFromCsv( evData.user_units );

		// The new unit ID comes from the returned unit CSV, and the instance is fetched after
		// every write above so the caller gets the updated unit.
		var unit = unitMng.GetPlayerUnitOwned( new_unit_id, true );

        // 主人公の更新
        UpdateMyHero(UnitID, new_unit_id);
        
        ( EventData as DRNetworkEvent<DRDataPlayerUnitInstance> ).OnSuccess( unit );
    }

    /// <summary>
    /// 主人公の使用ユニットIDを更新します。
    /// </summary>
    /// <param name="oldUserUnitId"></param>
    /// <param name="newUserUnitId"></param>
    private void UpdateMyHero(long oldUserUnitId, long newUserUnitId)
    {
        // Swaps the unit ID given to Init for the new one, so the hero keeps pointing at the
        // evolved unit.
        DRMyHero.Instance.UpdateUserUnitId(oldUserUnitId, newUserUnitId);
    }
    
    /// <summary>
    /// 主人公の情報更新
    /// </summary>
	private void TutorialEvolution()
	{
		string path = "Database/TutorialDatas/4";
		TextAsset txt = null;
		string[] split = null;
		string playerName = null;
		
		// Name and secret type are read before any table is cleared, and they are written back to
		// the users record further down.
		DRDataUserManager dataMgr = DRDataManager.Instance.UserManager;
		if ( dataMgr != null ) {
			playerName = dataMgr.Player.Name;
		}

		int secret_type = 0;
		if ( dataMgr != null ) {
			secret_type = dataMgr.Player.SecretType;
		}
		
		DRDatabaseManager dbMag = DRDatabaseManager.Instance;
		//ユニットテーブル
		dbMag.ClearTable( "user_units" );
		
		//ユニット情報
		List<long> deleteIDList = new List<long>();
		// IDs are gathered first, then all owned units are deleted in one call, so the collection
		// is not changed during enumeration.
		foreach (var item in DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict)
		{
			deleteIDList.Add( item.Value.ID );
		}
		
		DRDataManager.Instance.UnitManager.DeletePlayerUnits( deleteIDList.ToArray() );
		
		//ユニットパーティー情報
		List<string> sqlDataList = new List<string>();
		txt = Resources.Load( path + "/user_party_units" ) as TextAsset;
		
		if ( txt != null && !string.IsNullOrEmpty(txt.text) ) {
			split = txt.text.Split(new char[]{'\n'});
			for( int i=0; i<split.Length; i++ ) {
				if ( string.IsNullOrEmpty(split[i]) ) {
					continue;
				}
				// The first value after the first '(' is the ID, and integer division by 1000
				// gives its prefix: 4012 gives 4, and the row is kept only if 4 matches the leader
				// unit's element or Fire.
				string[] lineParts = split[i].Split(new char[]{'('});
				string[] colVal= lineParts[1].Split(new char[]{','});
				long id = long.Parse( colVal[0] );
				//ユニット
				if ( id / 1000 != (int)DRDataManager.Instance.UserManager.Player.LeaderUnit.Element
				     && id / 1000 != (int)EElement.Fire ) {
					continue;
				}
				
				string partySql = DRUtility.Data.TutorialDeleteSQLFormat( split[i] );
				sqlDataList.Add( partySql );
			}
		}
		
		//ユニット情報
		txt = Resources.Load( path + "/user_units" ) as TextAsset;
		if ( txt != null && !string.IsNullOrEmpty(txt.text) ) {
			split = txt.text.Split(new char[]{'\n'});
			for( int i=0; i<split.Length; i++ ) {
				if ( string.IsNullOrEmpty(split[i]) ) {
					continue;
				}
				string[] lineParts = split[i].Split(new char[]{'('});
				string[] colVal= lineParts[1].Split(new char[]{','});
				long id = long.Parse( colVal[0] );
				//ユニット
				if ( id / 1000 != (int)DRDataManager.Instance.UserManager.Player.LeaderUnit.Element
				     && id / 1000 != (int)EElement.Fire ) {
					continue;
				}
				
				// Unit rows pass the same filter and are written one by one, whereas party rows
				// are only collected and applied at the end.
				string unitSql = DRUtility.Data.TutorialDeleteSQLFormat( split[i] );
				DRDataManager.Instance.UnitManager.ReplacePlayerUnit( unitSql );
			}
		}
		
		//主人公名を入力
		DRDataDictionary<string,string> nameRecord = new DRDataDictionary<string, string>();
		nameRecord.Add( "name", playerName.ToString() );
		dataMgr.UpdateRecord( "users", DRDataUserManager.PlayerID, nameRecord );
		
		// 秘密結社を入力
		DRDataDictionary<string,string> secretTypeRecord = new DRDataDictionary<string, string>();
		secretTypeRecord.Add( "secret_type", secret_type.ToString() );
		dataMgr.UpdateRecord( "users", DRDataUserManager.PlayerID, secretTypeRecord );
		
		// 覚醒費用分のゴールドを減算
		DRDataDictionary<string,string> goldRecord = new DRDataDictionary<string, string>();
		// The cost is looked up by the rank of the unit held in the temporary evolution data; e.g.
		// 1000 gold and a cost of 300 store 700.
		int evolutionCost = DRDataManager.Instance.ParameterManager.UnitParameters.EvolutionCostDict.DRGetValue( DRTemporaryGameData.EvolutionData.EvolutionUnitData.Rank, true );
		int gold = DRDataManager.Instance.EconomyManager.Gold - evolutionCost;
		goldRecord.Add( "gold_amount", gold.ToString() );
		DRDataManager.Instance.EconomyManager.UpdateData( "users", DRDataUserManager.PlayerID, goldRecord );
		
		// ユニット所持数を更新
		DRDataDictionary<string,string> unitAmountRecord = new DRDataDictionary<string, string>();
		// Stores two fewer than the units now owned, e.g. 5 owned give 3.
		int unit_num = DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Count - 2;
		unitAmountRecord.Add( "unit_amount", unit_num.ToString() );
		DRDataManager.Instance.UserManager.UpdateRecord( "users", DRDataUserManager.PlayerID, unitAmountRecord );
        // 通貨情報をリセット
        DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();
		
		// The leader unit is fetched before the parties are rebuilt and is passed to the caller as
		// the result.
		var unit = DRDataManager.Instance.UnitManager.GetPlayerUnitOwned(DRDataManager.Instance.UserManager.Player.LeaderUnit.ID, true);

		//初期編成
		DRDataManager.Instance.UnitManager.UpdateParties( null, sqlDataList.ToArray(), null, true );
		( EventData as DRNetworkEvent<DRDataPlayerUnitInstance> ).OnSuccess( unit );
		// The caller has already been notified above; this then completes the base controller with
		// all three flags false, as no response was received.
		OnSuccess( false, false, false );
    }
    #endregion
}
