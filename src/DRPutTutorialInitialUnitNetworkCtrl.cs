/*
 * Chooses the starting units for the tutorial by sending the selected type to the server. On a
 * PutTutorial success, the local unit, party and user data are rebuilt from bundled text
 * resources, not from the response. TutorialInitialUnit clears and deletes the current units and
 * loads the unit and party-unit rows whose IDs match the chosen type or Fire. It also loads every
 * party row unfiltered, applies them through UpdateParties and writes the type as the trademark.
 * UpdateData then moves tutorial progress to Progress01 and notifies the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRData;
using UnityEngine;
using WebApi;

/// チュートリアル 初期ユニットの決定
public class DRPutTutorialInitialUnitNetworkCtrl : DRNetworkCtrl
{
    /// <summary>
    /// Cast to int both for the request and for the ID filter on the bundled rows, so a row is kept
    /// only when its ID prefix equals this enum value or Fire's.
    /// </summary>
    private EInitialUnitsType InitialUnitType;
    
    private WWWTemplete.TutorialInitialUnit template = new WWWTemplete.TutorialInitialUnit();
    
    public DRPutTutorialInitialUnitNetworkCtrl()
    {
    }
    
    /// <summary>
    /// No master-data check is made here, so the request starts immediately.
    /// </summary>
    public void Init( EInitialUnitsType type, DRNetworkEventDefault eventData  )
    {
        InitialUnitType = type;
        EventData = eventData;

        // 通信開始
        StartCommunication();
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
        return template.GetWWW( (int)InitialUnitType, 1 );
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
        if ( json != null && json.isOk<WebApi.PutTutorial>() ) {
            SuccessEvent += UpdateData;
            OnSuccess( true, false, false );
        } else {
            OnFailed();
        }
    }
    #endregion
    
    #region 副処理
    private void UpdateData()
    {
        //チュートリアルの初期編成
        TutorialInitialUnit();
        
        // チュートリアル
        var miscMag = DRDataManager.Instance.MiscManager;
        miscMag.SetTutorialProgress( ETutorialProgress.Progress01 );
        
        ( EventData as DRNetworkEventDefault).OnSuccess();
    }
    
    private void TutorialInitialUnit()
    {
        string path = "Database/TutorialDatas/1";
        TextAsset txt = null;
        string[] split = null;
        string sqlData = null;
        
        DRDataManager dataMgr = DRDataManager.Instance;
        
        // Defaults to 0 and takes the chosen type only when UserManager exists.
        int trademark = 0;
        
        if ( dataMgr.UserManager != null )
        {
            trademark = (int)InitialUnitType;
        }
        
        //テーブル初期化
        DRDatabaseManager.Instance.ClearTable( "user_units" );
        DRDatabaseManager.Instance.ClearTable( "user_party_units" );
        
        //ユニット情報
        List<long> deleteIDList = new List<long>();
        // IDs are collected first and deleted in one call afterwards, so the owned collection is
        // not altered while the loop is enumerating it.
        foreach( var item in dataMgr.UnitManager.PlayerUnitOwnedDict )
        {
            deleteIDList.Add( item.Value.ID );
        }
        dataMgr.UnitManager.DeletePlayerUnits( deleteIDList.ToArray() );
        deleteIDList.Clear();
        
        txt = Resources.Load( path + "/user_units" ) as TextAsset;
        if ( txt != null && !string.IsNullOrEmpty(txt.text) )
        {
            split = txt.text.Split(new char[]{'\n'});
            for( int i=0; i<split.Length; i++ )
            {
                if ( string.IsNullOrEmpty(split[i]) )
                {
                    continue;
                }
                // Each row is cut at the first '(' and the text after it is split on commas; the
                // first value is parsed as the unit ID, so a non-numeric value there makes
                // long.Parse throw.
                string[] lineParts = split[i].Split(new char[]{'('});
                string[] colVal= lineParts[1].Split(new char[]{','});
                long id = long.Parse( colVal[0] );
                
                // Integer division keeps the thousands prefix: an ID of 3005 gives 3, so the row
                // is kept only if 3 equals the chosen type's value or EElement.Fire's value.
                if ( id / 1000 != (int)InitialUnitType && id / 1000 != (int)EElement.Fire )
                {
                    continue;
                }
                
                // Each kept row is passed through TutorialDeleteSQLFormat before it is applied,
                // and the party rows below get the same treatment.
                sqlData = DRUtility.Data.TutorialDeleteSQLFormat( split[i] );
                dataMgr.UnitManager.ReplacePlayerUnit( sqlData );
            }
        }
        
        //ユニットパーティー情報
        List<string> sqlDataList = new List<string>();
        txt = Resources.Load( path + "/user_party_units" ) as TextAsset;
        split = txt.text.Split(new char[]{'\n'});
        for( int i=0; i<split.Length; i++ )
        {
            if ( string.IsNullOrEmpty(split[i]) )
            {
                continue;
            }
            
            string[] lineParts = split[i].Split(new char[]{'('});
            string[] colVal= lineParts[1].Split(new char[]{','});
            long id = long.Parse( colVal[0] );
            
            if ( id / 1000 != (int)InitialUnitType && id / 1000 != (int)EElement.Fire )
            {
                continue;
            }
            
            sqlData = DRUtility.Data.TutorialDeleteSQLFormat( split[i] );
            sqlDataList.Add( sqlData );
        }
        
        //パーティー情報
        List<string> partySqlData = new List<string>();
        // Party rows are taken without any ID filter, unlike the two loops above.
        txt = Resources.Load( path + "/user_parties" ) as TextAsset;
        split = txt.text.Split(new char[]{'\n'});
        for( int i=0; i<split.Length; i++ )
        {
            if ( string.IsNullOrEmpty(split[i]) )
            {
                continue;
            }
            
            sqlData = DRUtility.Data.TutorialDeleteSQLFormat( split[i] );
            partySqlData.Add( sqlData );
        }
        
        DRDataUnitManager unitMag = DRDataManager.Instance.UnitManager;
        // Both lists are only collected up to this point, so parties and their unit slots are
        // applied together in one call after all three resources have been read.
        unitMag.UpdateParties( partySqlData.ToArray(), sqlDataList.ToArray(), null, true );
        
        //主人公のトレードマークを更新
        DRDataDictionary<string, string> dic = new DRDataDictionary<string, string>();
        dic.Add( "trademark", trademark.ToString() );
        
        dataMgr.UserManager.UpdateRecord( "users", DRDataUserManager.PlayerID, dic );
    }
    #endregion
}
