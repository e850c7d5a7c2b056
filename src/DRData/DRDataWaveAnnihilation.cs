namespace DRData {
using System.Linq;
using DRData;
using Mono.Data.Sqlite;

public class DRDataWaveAnnihilation : DRDataWave {
  #region properites
  #endregion
  #region constructor

  public DRDataWaveAnnihilation(long id) : base(id) {
  }

  #endregion

  #region method

  #region getters and setters
  public int ServantLevel { get; private set; }

  #endregion
  public override void InitializeFromDB() {
    base.InitializeFromDB();
    DRDatabaseManager dbManager = DRDatabaseManager.Instance;

    try {
      CommandStatementBuilder.Length = 0;
      CommandStatementBuilder.Append("SELECT servant_level FROM waves WHERE id = ");
      CommandStatementBuilder.Append(this.ID);

      using(SqliteDataReader reader = dbManager.ExecuteQuery(CommandStatementBuilder.ToString())) {
        if(reader.HasRows) {
          reader.Read();
          ServantLevel = reader.GetInt32(0);
        } else {
          #if DEBUG
          DRDebug.Log("No wave!");
          #endif
        }
      }
    } catch(System.Exception exception) {
      #if DEBUG
      DRDebug.LogError("AD.DRDataWaveAnnihilation.InitializeFromDB : " + exception.Message + " : " + exception.StackTrace);
      #endif
    }
  }

  #endregion
}
}
