namespace DRData {
using System.Collections.Generic;
using System.Text;
using DRData;
using Mono.Data.Sqlite;

public class DRDataBattleSchedule : DRDataSchedule<DRDataBattleScheduleEntry> {
  #region properites
  private static readonly string SELECT_ALL = "SELECT id , battle_schedule_id FROM battle_schedule_lots ";
  #endregion
  #region constructor
  public DRDataBattleSchedule(long id, List<long> entryIDList)
  : base(id) {
    _entryIDList = entryIDList;
  }
  #endregion
  #region method

  #region Implementation of ADRDatabaseInitializedData

  public override void InitializeFromDB() {
  }

  public override void LinkDataReferences() {
    _entryList = new List<DRDataBattleScheduleEntry>();

    DRDataQuestManager questManager = DRDataManager.Instance.QuestManager;
    for(int i = 0; i < _entryIDList.Count; i++) {
      _entryList.Add(questManager.GetBattleScheduleEntry(_entryIDList[i]));
    }
  }

  #endregion
  #endregion
  #region static method

  public static void LoadFromDB(ref DRDataDictionary<long, DRDataBattleSchedule> battleScheduleDict) {
    DRDatabaseManager dbManager = DRDatabaseManager.Instance;

    DRDataDictionary<long, List<long>> scheduleIDDict = new DRDataDictionary<long, List<long>>();
    try {
      using(SqliteDataReader reader = dbManager.ExecuteQuery(SELECT_ALL)) {
        if(reader.HasRows) {
          while(reader.Read()) {
            long id = reader.GetInt64(0);
            long battleScheduleID = reader.GetInt64(1);

            //DBから取得したID同士を紐付けるために使う
            List<long> idList = scheduleIDDict.DRGetValue(battleScheduleID, false);
            if(idList == null) {
              idList = new List<long>();
              scheduleIDDict.Add(battleScheduleID, idList);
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
      DRDebug.LogError("AD.DRDataBattleSchedule.LoadFromDB : " + exception.Message + " : " + exception.StackTrace);
      #endif
    }

    //リストのリストに入ったID群からそれぞれのスケジュールを作る
    foreach(var kvp in scheduleIDDict) {
      DRDataBattleSchedule battleSchedule = new DRDataBattleSchedule(kvp.Key, kvp.Value);
      //調整した配列をマスターに与える
      battleScheduleDict.Add(battleSchedule.ID, battleSchedule);
    }
  }

  public static DRDataBattleSchedule LoadFromDB(long battleScheduleID) {
    DRDatabaseManager dbManager = DRDatabaseManager.Instance;
    DRDataBattleSchedule battleSchedule = null;

    try {
      StringBuilder statementBuilder = new StringBuilder(SELECT_ALL);
      statementBuilder.AppendFormat(" WHERE battle_schedule_id={0} ", battleScheduleID);
      using(SqliteDataReader reader = dbManager.ExecuteQuery(statementBuilder.ToString())) {
        if(reader.HasRows) {
          List<long> scheduleIDList = new List<long>();
          while(reader.Read()) {
            scheduleIDList.Add(reader.GetInt64(0));
          }
          battleSchedule = new DRDataBattleSchedule(battleScheduleID, scheduleIDList);
        } else {
          #if DEBUG
          DRDebug.Log("No battle schedule!");
          #endif
        }
      }
    } catch(System.Exception exception) {
      #if DEBUG
      DRDebug.LogError("AD.DRDataBattleSchedule.LoadFromDB : " + exception.Message + " : " + exception.StackTrace);
      #endif
    }
    return battleSchedule;
  }
  #endregion
}
}
