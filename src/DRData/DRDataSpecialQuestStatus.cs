/*
 * Reads the player's special quest point for the quest group whose ID is this object's ID. The
 * read comes from user_quest_groups when the object is constructed. Point stays 0 when no row
 * exists or an error is caught.
 */
using System;
namespace DRData {
  public class DRDataSpecialQuestStatus : ADRDatabaseInitializedData {
    public DRDataSpecialQuestStatus(long id) : base(id) {
      InitializeFromDB();
    }

    /// <summary>レアクエストポイント</summary>
    public int Point { get; private set; }

    public override void InitializeFromDB() {
      DRDatabaseManager dbMan = DRDatabaseManager.Instance;
      try {
        CommandStatementBuilder.Length = 0;
        CommandStatementBuilder.Append("SELECT special_quest_point " +
                                        "FROM user_quest_groups " +
                                        "WHERE quest_group_id = ");
        CommandStatementBuilder.Append(ID);
        var reader = dbMan.ExecuteQuery(CommandStatementBuilder.ToString());
        if(reader.HasRows) {
          reader.Read();
          // Only the first matching row is read.
          Point = reader.GetInt32(0);
        } else {

        }
        reader.Dispose();
      } catch(Exception ex) {
      }
    }

    public override void LinkDataReferences() {
    }
  }
}
