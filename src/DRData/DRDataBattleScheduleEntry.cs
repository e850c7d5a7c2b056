namespace DRData {
using System.Text;
using DRData;
using Mono.Data.Sqlite;

public class DRDataBattleScheduleEntry : ADRDatabaseInitializedData {
  #region properites
  private static readonly string SELECT_ALL = "SELECT id , line , enemy_count , unit_priority FROM battle_schedule_lots ";

  private DRDataEnemyUnit _priorityUnit;
  private long? _priorityUnitID;
  #endregion
  #region constructor
  public DRDataBattleScheduleEntry(long id, int rowNumber, int unitCount, long? priorityUnitID)
  : base(id) {
    this.RowNumber = rowNumber;
    this.UnitCount = unitCount;
    _priorityUnitID = priorityUnitID;
  }
  #endregion
  #region method
  #region getters and setters
  public int RowNumber { get; private set; }

  public int UnitCount { get; private set; }

  public DRDataEnemyUnit PriorityUnit {
    get {
      if(_priorityUnit == null && _priorityUnitID != null) {
        LinkDataReferences();
      }
      return _priorityUnit;
    }
  }
  #endregion
  #region Implementation of ADRDatabaseInitializedData

  public override void InitializeFromDB() {
  }

  public override void LinkDataReferences() {
    DRDataManager dataManager = DRDataManager.Instance;
    if(_priorityUnitID != null) {
      _priorityUnit = dataManager.UnitManager.GetEnemyUnit((long) _priorityUnitID);
    } else {
      #if DEBUG
      DRDebug.Log("No priority unit!");
      #endif
    }
  }

  #endregion
  #endregion
  #region static method
  public static void LoadFromDB(ref DRDataDictionary<long, DRDataBattleScheduleEntry> battleScheduleEntryDict) {
    DRDatabaseManager dbManager = DRDatabaseManager.Instance;

    try {
      using(SqliteDataReader reader = dbManager.ExecuteQuery(SELECT_ALL)) {
        if(reader.HasRows) {
          while(reader.Read()) {
            DRDataBattleScheduleEntry battleScheduleEntry = CreateInstance(reader);
            battleScheduleEntryDict.Add(battleScheduleEntry.ID, battleScheduleEntry);
          }
        } else {
          #if DEBUG
          DRDebug.Log("No battle schedule entries!");
          #endif
        }
      }
    } catch(System.Exception exception) {
      #if DEBUG
      DRDebug.LogError("AD.DRDataBattleScheduleEntry.LoadFromDB : " + exception.Message + " : " + exception.StackTrace);
      #endif
    }
  }

  public static DRDataBattleScheduleEntry LoadFromDB(long id) {
    DRDatabaseManager dbManager = DRDatabaseManager.Instance;

    DRDataBattleScheduleEntry battleScheduleEntry = null;

    try {
      StringBuilder statementBuilder = new StringBuilder(SELECT_ALL);
      statementBuilder.AppendFormat(" WHERE id={0} ", id);
      using(SqliteDataReader reader = dbManager.ExecuteQuery(statementBuilder.ToString())) {
        if(reader.HasRows) {
          reader.Read();
          battleScheduleEntry = CreateInstance(reader);
        } else {
          #if DEBUG
          DRDebug.Log("No battle schedule entry!");
          #endif
        }
      }
    } catch(System.Exception exception) {
      #if DEBUG
      DRDebug.LogError("AD.DRDataBattleScheduleEntry.LoadFromDB : " + exception.Message + " : " + exception.StackTrace);
      #endif
    }

    return battleScheduleEntry;
  }

  private static DRDataBattleScheduleEntry CreateInstance(SqliteDataReader reader) {
    int offset = 0;

    long entryID = reader.GetInt64(offset++);
    int rowNumber = reader.GetInt32(offset++);
    int unitCount = reader.GetInt32(offset++);
    long? priorityUnitID = (reader.IsDBNull(offset)) ? (long?) null : reader.GetInt64(offset);
    offset++;

    return new DRDataBattleScheduleEntry(entryID, rowNumber, unitCount, priorityUnitID);
  }

  #endregion
}
}
