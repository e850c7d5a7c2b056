/*
 * Extends the common wave data with an optional fever skill and an optional helper wave, both read
 * as nullable IDs from the same waves row and turned into objects on demand. Construction in
 * DRDataWave calls InitializeFromDB, which runs the base query first and then this one. While
 * either object is unresolved, its getter calls LinkDataReferences, which also relinks the base
 * wave's schedule set and enemy pop set.
 */
namespace DRData {
using System.Linq;
using DRData;
using Mono.Data.Sqlite;

public abstract class DRDataWaveBasic : DRDataWave {
  #region properites

  private DRDataWave _userHelperWave;
  private DRDataActiveSkillEnemy _feverSkill;

  private long? _useHelperWaveID;
  private long? _feverSkillID;
  #endregion

  #region constructor
  public DRDataWaveBasic(long id) : base(id) {
  }
  #endregion

  #region method

  #region getters and setters
  public DRDataWave UseHelperWave {
    get {
      // Links only when an ID exists, so a null ID leaves the property null without any lookup.
      if(_userHelperWave == null && _useHelperWaveID != null) {
        LinkDataReferences();
      }
      return _userHelperWave;
    }
  }

  /// <summary>
  /// フィーバー
  /// </summary>
  /// <value>The fever skill.</value>
  public DRDataActiveSkillEnemy FeverSkill {
    get {
      if(_feverSkill == null && _feverSkillID != null) {
        LinkDataReferences();
      }
      return _feverSkill;
    }
  }

  #endregion
  #region Implementation of ADRDatabaseInitializedData

  public override void InitializeFromDB() {
    base.InitializeFromDB();
    DRDatabaseManager dbManager = DRDatabaseManager.Instance;

    try {
      // Cleared because the base query left its own text in the shared CommandStatementBuilder.
      CommandStatementBuilder.Length = 0;
      CommandStatementBuilder.Append("SELECT fever_enemy_skill_id , discreate_wave_id ");
      CommandStatementBuilder.Append("FROM waves WHERE id = ");
      CommandStatementBuilder.Append(this.ID);

      using(SqliteDataReader reader = dbManager.ExecuteQuery(CommandStatementBuilder.ToString())) {
        if(reader.HasRows) {
          int entryIndex = 0;
          reader.Read();

          // NULL columns become null IDs, which the getters treat as no fever skill or no helper
          // wave.
          _feverSkillID = reader.IsDBNull(entryIndex) ? (long?) null : reader.GetInt64(entryIndex);
          entryIndex++;

          _useHelperWaveID = reader.IsDBNull(entryIndex) ? (long?) null : reader.GetInt64(entryIndex);
          entryIndex++;
        }
      }
    } catch(System.Exception exception) {

    }
  }

  public override void LinkDataReferences() {
    base.LinkDataReferences();
    DRDataManager dataManager = DRDataManager.Instance;

    if(_feverSkillID != null) {
      _feverSkill = dataManager.SkillManager.GetEnemyActiveSkill((long) _feverSkillID);
    }

    if(_useHelperWaveID != null) {
      _userHelperWave = dataManager.QuestManager.GetWave((long) _useHelperWaveID);
    }
  }

  #endregion
  #endregion
}
}
