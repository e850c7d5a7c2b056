namespace DRData {
using System.Collections.Generic;
using System.Text;
using DRData;
using Mono.Data.Sqlite;

public class DRDataBattleScheduleSet : DRDataScheduleSet<DRDataBattleSchedule> {
  #region properites
  private static readonly string SELECT_ALL = "SELECT id , wave_id FROM battle_schedules ";
  #endregion
  #region constructor
  public DRDataBattleScheduleSet(long id, List<long> scheduleIDList)
  : base(id) {
    _scheduleIDList = scheduleIDList;
  }
  #endregion
  #region method

  #region Implementation of ADRDatabaseInitializedData

  public override void InitializeFromDB() {
  }

  public override void LinkDataReferences() {
    _scheduleList = new List<DRDataBattleSchedule>();

    DRDataQuestManager questManager = DRDataManager.Instance.QuestManager;
    for(int i = 0; i < _scheduleIDList.Count; i++) {
      _scheduleList.Add(questManager.GetBattleSchedule(_scheduleIDList[i]));
    }
  }

  #endregion
  #endregion
  #region static method

  public static void LoadFromDB(ref DRDataDictionary<long, DRDataBattleScheduleSet> battleScheduleSetDict) {
    DRDatabaseManager dbManager = DRDatabaseManager.Instance;

    DRDataDictionary<long, List<long>> scheduleIDDict = new DRDataDictionary<long, List<long>>();
    try {
      using(SqliteDataReader reader = dbManager.ExecuteQuery(SELECT_ALL)) {
        if(reader.HasRows) {
          while(reader.Read()) {
            long id = reader.GetInt64(0);
            long waveID = reader.GetInt64(1);

            //DBから取得したID同士を紐付けるために使う
            List<long> idList = scheduleIDDict.DRGetValue(waveID, false);
            if(idList == null) {
              idList = new List<long>();
              scheduleIDDict.Add(waveID, idList);
            }

            idList.Add(id);
          }
        } else {
          #if DEBUG
          DRDebug.Log("No battle schedule per waves!");
          #endif
        }
      }
    } catch(System.Exception exception) {
      #if DEBUG
      DRDebug.LogError("AD.DRDataBattleScheduleSet.LoadFromDB : " + exception.Message + " : " + exception.StackTrace);
      #endif
    }

    //リストのリストに入ったID群から決められたスケジュールを作る
    foreach(var kvp in scheduleIDDict) {
      DRDataBattleScheduleSet battleScheduleSet = new DRDataBattleScheduleSet(kvp.Key, kvp.Value);
      //調整した配列をマスターに与える
      battleScheduleSetDict.Add(battleScheduleSet.ID, battleScheduleSet);
    }
  }

  public static DRDataBattleScheduleSet LoadFromDB(long waveID) {
    DRDatabaseManager dbManager = DRDatabaseManager.Instance;
    DRDataBattleScheduleSet battleScheduleSet = null;

    try {
      StringBuilder statementBuilder = new StringBuilder(SELECT_ALL);
      statementBuilder.AppendFormat(" WHERE wave_id={0} ", waveID);
      using(SqliteDataReader reader = dbManager.ExecuteQuery(statementBuilder.ToString())) {
        if(reader.HasRows) {
          List<long> scheduleIDList = new List<long>();
          while(reader.Read()) {
            scheduleIDList.Add(reader.GetInt64(0));
          }
          battleScheduleSet = new DRDataBattleScheduleSet(waveID, scheduleIDList);
        } else {
          #if DEBUG
          DRDebug.Log("No battle schedule!");
          #endif
        }
      }
    } catch(System.Exception exception) {
      #if DEBUG
      DRDebug.LogError("AD.DRDataBattleScheduleSet.LoadFromDB : " + exception.Message + " : " + exception.StackTrace);
      #endif
    }
    return battleScheduleSet;
  }
  #endregion
}
}
