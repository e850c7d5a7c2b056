/*
 * Models a quest route: grade, gold cap, an optional reward set and an ordered list of wave IDs.
 * Loading first builds a route-to-wave-IDs dictionary from quest_routes_waves, then reads
 * quest_routes rows and attaches each route's list. WaveList and GainGold are resolved on first
 * read through LinkDataReferences. It looks up each wave through the quest manager and takes the
 * first gold item reward from the reward set.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;

namespace DRData {
	public class DRDataRoute : ADRDatabaseInitializedData {
    private static readonly string SELECT_ALL = "SELECT id , grade , gold_amount_limit , reward_set_id " +
                                                    "FROM quest_routes ";

    private List<DRDataWave> _waveList;

    public List<DRDataWave> WaveList {
      get {
        // Resolved on first access; a later LinkDataReferences call replaces the list.
        if(_waveList == null) {
          LinkDataReferences();
        }
        return _waveList;
      }
    }

    /// <summary>グレード</summary>
    public int Grade { get; private set; }

    /// <summary>ゴールド獲得上限</summary>
    public int GoldMax { get; private set; }

    /// <summary>ウェーブの回数</summary>
    public int WaveCount {
      get {
        // Counts the stored IDs, so it needs no linking.
        return _waveIDs.Count;
      }
    }

    public DRRewardItem _gainGold;
    public DRRewardItem GainGold {
      get {
        // When the route has no reward set or the set has no gold item, the field stays null and
        // every read repeats LinkDataReferences.
        if(_gainGold == null) {
          LinkDataReferences();
        }
        return _gainGold;
      }
    }

    private System.Nullable<long> _gainGoldID;

    private List<long> _waveIDs;

    public DRDataRoute(long id,
                       int grade,
                       int goldMax,
                       long? gainGoldID,
                       List<long> waveIDs) : base(id) 
    {
      this.Grade = grade;
      this.GoldMax = goldMax;
      this._gainGoldID = gainGoldID;
      this._waveIDs = waveIDs;
    }

		public override void InitializeFromDB()
		{
		}

		public override void LinkDataReferences()
		{ 
      // A new list is built on each call, so repeated linking does not duplicate waves.
      _waveList = new List<DRDataWave>();
      DRDataQuestManager qMan = DRDataManager.Instance.QuestManager;
      for(int i = 0; i < _waveIDs.Count; i++) {
        _waveList.Add(qMan.GetWave(_waveIDs[i]));
      }

      if(_gainGoldID != null) {
        var eMan = DRDataManager.Instance.EconomyManager;
        DRDataRewardSet rewardSet = eMan.GetRewardSet((long)_gainGoldID);
        // Non-item rewards are skipped; the first item reward whose item type is Gold is kept and
        // the search stops.
        foreach(DRReward reward in rewardSet.RewardList) {
          if(reward is DRRewardItem == false) {
            continue;
          }
          DRRewardItem itemReward = reward as DRRewardItem;
          if(itemReward.Item.Type == EItemType.Gold) {
            _gainGold = itemReward;
            break;
          }
        }
      }
		}

    public static void LoadFromDB(ref DRDataDictionary<long, DRDataRoute> routeDict)
    {
      DRDatabaseManager dbMan = DRDatabaseManager.Instance;
      //先にウェーブIDリストの辞書を作る
      DRDataDictionary<long, List<long>> waveIDDict = new DRDataDictionary<long, List<long>>();
      // The wave dictionary must exist before CreateInstance reads each route's list from it.
      LoadWaveCountFromDB(ref waveIDDict);

      try {
        using(SqliteDataReader reader = dbMan.ExecuteQuery(SELECT_ALL)) {
          if(reader.HasRows) {
            while(reader.Read()) {
              DRDataRoute route = CreateInstance(reader, waveIDDict);
              route.InitializeFromDB();
              routeDict.Add(route.ID, route);
            }
          } else {
          }
        }
      } catch(System.Exception ex) {
        // Unlike the other loaders, errors here are logged before being discarded.
        DRDataDebug.LogException(ex);
      }
    }

    public static DRDataRoute LoadFromDB(long id)
    {
      DRDatabaseManager dbMan = DRDatabaseManager.Instance;
      DRDataDictionary<long, List<long>> waveIDDict = new DRDataDictionary<long, List<long>>();
      // The wave query is narrowed to this route only.
      LoadWaveCountFromDB(ref waveIDDict, id);

      DRDataRoute retInstance = null;
      try {
        // LoadWaveCountFromDB has already used the shared builder, so it is emptied before the
        // route query is built.
        CommandStatementBuilder.Length = 0;
        CommandStatementBuilder.Append(SELECT_ALL);
        CommandStatementBuilder.AppendFormat("WHERE id = {0} ", id);
        using(SqliteDataReader reader = dbMan.ExecuteQuery(CommandStatementBuilder.ToString())) {
          if(reader.HasRows) {
            reader.Read();
            retInstance = CreateInstance(reader, waveIDDict);
            retInstance.InitializeFromDB();
          } else {
          }
        }
      } catch(System.Exception ex) {
      }
      return retInstance;
    }

    private static DRDataRoute CreateInstance(SqliteDataReader reader,
                                              DRDataDictionary<long, List<long>> waveIDDict)
    {
      int readIndex = 0;
      long id = reader.GetInt64(readIndex);
      readIndex++;
      // The grade column is read here and passed on as the route's Grade.
      int weight = reader.GetInt32(readIndex);
      readIndex++;
      int goldMax = reader.GetInt32(readIndex);
      readIndex++;
      long? gainGoldID = reader.IsDBNull(readIndex) ? null : (long?)reader.GetInt64(readIndex);
      readIndex++;
      List<long> waveIDs = waveIDDict.DRGetValue(id, true);

      DRDataRoute dataObj = new DRDataRoute(id,
                                            weight,
                                            goldMax,
                                            gainGoldID,
                                            waveIDs);

      return dataObj;
    }

    public static void LoadWaveCountFromDB(ref DRDataDictionary<long, List<long>> waveIDDict,
                                           long? routeID = null)
    {
      DRDatabaseManager dbMan = DRDatabaseManager.Instance;
      // The shared builder is reset because callers may have used it just before.
      CommandStatementBuilder.Length = 0;
      CommandStatementBuilder.Append("SELECT quest_route_id , wave_id " + 
                              "FROM quest_routes_waves ");
      if(routeID != null) {
        CommandStatementBuilder.AppendFormat("WHERE quest_route_id = {0} ", routeID);
      }
      try {
        using(SqliteDataReader reader = dbMan.ExecuteQuery(CommandStatementBuilder.ToString())) {
          if(reader.HasRows) {
            // Example: rows (1,100), (1,101), (2,200) give {1: [100,101], 2: [200]}. The query has
            // no ORDER BY, so each list keeps the order in which rows come back.
            while(reader.Read()) {
              int readIndex = 0;
              long id = reader.GetInt64(readIndex);
              readIndex++;
              long waveID = reader.GetInt64(readIndex);
              readIndex++;

              // With false, a missing key yields null here, which starts a new list for that
              // route.
              List<long> waveIDArray = waveIDDict.DRGetValue(id, false);
              if(waveIDArray == null) {
                waveIDArray = new List<long>();
                waveIDDict.Add(id, waveIDArray);
              }
              waveIDArray.Add(waveID);
            }
          } else {
          }
        }
      } catch(System.Exception ex) {
        DRDataDebug.LogException(ex);
      }
    }
  }
}
