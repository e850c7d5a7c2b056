namespace DRData {
using System.Linq;
using System.Text;
using DRData;
using Mono.Data.Sqlite;

public abstract class DRDataWave : ADRDatabaseInitializedData {
  #region properites
  // ReSharper disable once InconsistentNaming
  private static readonly string SELECT_ALL = "SELECT id , wave_type FROM waves ";

  private DRDataWaveEnemyPopSet _enemyPopSet;
  #endregion

  #region constructor
  public DRDataWave(long id) : base(id) {
    InitializeFromDB();
  }
  #endregion
  #region method

  #region getters and setters
  public EWaveType Type { get; private set; }

  private long _formationID;
  public DRDataBattleFormation Formation { get { return DRDataManager.Instance.QuestManager.GetBattleFormation(_formationID); } }

  private DRDataBattleScheduleSet _battleScheduleSet;
  public System.Collections.Generic.List<DRDataBattleSchedule> BattleScheduleList {
    get {
      if(_battleScheduleSet == null) {
        LinkDataReferences();
      }
      return _battleScheduleSet == null ? null : _battleScheduleSet.ScheduleList;
    }
  }

  public int BGMID { get; private set; }

  public int Experience { get; private set; }

  public float SpeedHorizontal { get; private set; }

  public float SpeedVertical { get; private set; }

  public int DeadlineDamage { get; private set; }

  public int StartRenditionID { get; private set; }

  public string StartRenditionText { get; private set; }

  public int AppearanceRendition { get; private set; }

  public float BattleScheduleInterval { get; private set; }

  private long? _enemyPopSetID;
  public DRDataWaveEnemyPopSet EnemyPopSet {
    get {
      if(_enemyPopSet == null) {
        LinkDataReferences();
      }
      return _enemyPopSet;
    }
  }

  /// <summary>
  /// 行動終了後にまたその手前から抽出し始めるか否か
  /// </summary>
  /// <value><c>true</c> if this instance is start position loop; otherwise, <c>false</c>.</value>
  public bool IsNoChange { get; private set; }

  #endregion

  #region Implementation of ADRDatabaseInitializedData

  public override void InitializeFromDB() {
    DRDatabaseManager dbManager = DRDatabaseManager.Instance;

    try {
      CommandStatementBuilder.Length = 0;
      CommandStatementBuilder.Append("SELECT wave_type , bgm_id , start_rendition , start_rendition_text , appearance_rendition , ");
      CommandStatementBuilder.Append("battle_schedule_interval , wave_speed_x , wave_speed_y , exp , dead_line_damage , enemy_pop_set_id, ");
      CommandStatementBuilder.Append("no_change ");
      CommandStatementBuilder.Append("FROM waves WHERE id = ");
      CommandStatementBuilder.Append(this.ID);

      using(SqliteDataReader reader = dbManager.ExecuteQuery(CommandStatementBuilder.ToString())) {
        if(reader.HasRows) {
          int entryIndex = 0;
          reader.Read();
          this.Type = (EWaveType) reader.GetInt32(entryIndex);
          entryIndex++;

          this.BGMID = reader.GetInt32(entryIndex);
          entryIndex++;

          this.StartRenditionID = reader.IsDBNull(entryIndex) ? 0 : reader.GetInt32(entryIndex);
          entryIndex++;
          this.StartRenditionText = reader.IsDBNull(entryIndex) ? null : reader.GetString(entryIndex);
          entryIndex++;
          this.AppearanceRendition = reader.IsDBNull(entryIndex) ? 0 : reader.GetInt32(entryIndex);
          entryIndex++;
          this.BattleScheduleInterval = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(entryIndex));
          entryIndex++;
          this.SpeedHorizontal = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(entryIndex));
          entryIndex++;
          this.SpeedVertical = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(entryIndex));
          entryIndex++;
          this.Experience = reader.GetInt32(entryIndex);
          entryIndex++;
          this.DeadlineDamage = reader.GetInt32(entryIndex);
          entryIndex++;

          _enemyPopSetID = reader.IsDBNull(entryIndex) ? (long?) null : reader.GetInt64(entryIndex);
          entryIndex++;

          IsNoChange = DRUtility.Data.DBIntegerToBool(reader.GetInt32(entryIndex));
          entryIndex++;
        }
      }
    } catch(System.Exception exception) {

    }
    _formationID = ID;
  }

  public override void LinkDataReferences() {
    DRDataManager dataManager = DRDataManager.Instance;

    _battleScheduleSet = dataManager.QuestManager.GetBattleScheduleSet(this.ID);

    if(_enemyPopSetID != null) {
      _enemyPopSet = dataManager.QuestManager.GetWaveEnemyPopSet((long) _enemyPopSetID);
      _enemyPopSet.LinkDataReferences();
    }
  }

  #endregion
  #endregion
  #region static method
  public static void LoadFromDB(ref DRDataDictionary<long, DRDataWave> waveDict) {
    DRDatabaseManager dbManager = DRDatabaseManager.Instance;

    try {
      using(SqliteDataReader idReader = dbManager.ExecuteQuery(SELECT_ALL)) {
        if(idReader.HasRows) {
          while(idReader.Read()) {
            long id = idReader.GetInt64(0);
            EWaveType type = (EWaveType) idReader.GetInt32(1);

            DRDataWave wave = CreateInstance(id, type);
            waveDict.Add(wave.ID, wave);
          }
        } else {
          #if DEBUG
          DRDebug.Log("No waves!");
          #endif
        }
      }
    } catch(System.Exception exception) {
      #if DEBUG
      DRDebug.LogError("AD.DRDataWave.LoadFromDB : " + exception.Message + " : " + exception.StackTrace);
      #endif
    }
  }

  public static DRDataWave LoadFromDB(long id) {
    DRDatabaseManager dbManager = DRDatabaseManager.Instance;

    DRDataWave wave = null;
    try {
      StringBuilder statementBuilder = new StringBuilder(SELECT_ALL);
      statementBuilder.AppendFormat(" WHERE id={0} ", id);
      using(SqliteDataReader reader = dbManager.ExecuteQuery(statementBuilder.ToString())) {
        if(reader.HasRows) {
          reader.Read();
          EWaveType type = (EWaveType) reader.GetInt32(1);
          wave = CreateInstance(id, type);
        } else {
          #if DEBUG
          DRDebug.Log("No wave!");
          #endif
        }
      }
    } catch(System.Exception exception) {
      #if DEBUG
      DRDebug.LogError("AD.DRDataWave.LoadFromDB : " + exception.Message + " : " + exception.StackTrace);
      #endif
    }
    return wave;
  }

  private static DRDataWave CreateInstance(long id, EWaveType type) {
    DRDataWave wave = null;

    switch(type) {
    case EWaveType.BonusRareMonster:
      wave = new DRDataWaveBonusRareMonster(id);
      break;
    case EWaveType.BonusSweep:
      wave = new DRDataWaveBonusSweep(id);
      break;
    case EWaveType.Boss:
      wave = new DRDataWaveBoss(id);
      break;
    case EWaveType.Elite:
      wave = new DRDataWaveElite(id);
      break;
    case EWaveType.Legion:
      wave = new DRDataWaveLegion(id);
      break;
    case EWaveType.Annihilation:
      wave = new DRDataWaveAnnihilation(id);
      break;
    }
    return wave;
  }

  #region wave type

  /// <summary>
  ///ボス相当であるか？ trueならボス扱いが必要
  /// </summary>
  /// <returns></returns>
  public bool IsBossWave() {
    switch(Type) {
    case EWaveType.Legion:
    case EWaveType.Annihilation:
      return false;
    default:
      return true;
    }
  }

  /// <summary>
  /// デモが必要か？
  /// </summary>
  /// <returns></returns>
  public bool IsNeedDemoWave() {
    return IsBossWave();
  }

  #endregion

  #endregion
}
}
