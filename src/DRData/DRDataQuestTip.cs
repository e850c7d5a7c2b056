/*
 * Models a quest tip, which is an ID and a URL from quest_tips. The bulk LoadFromDB fills the
 * caller's dictionary with every row. The ID overload returns one tip, or null when no row is
 * found or an error is caught. Both build instances through CreateInstance, which reads columns in
 * the order of SELECT_ALL.
 */
using Mono.Data.Sqlite;
using System;
using System.Text;

namespace DRData {
	public class DRDataQuestTip : ADRDatabaseInitializedData {
    private static readonly string SELECT_ALL = "SELECT id , url " +
                                                    "FROM quest_tips ";

    public string URL { get; private set; }

		public DRDataQuestTip(long id, string url) : base(id) 
    {
      this.URL = url;
		}

		public override void InitializeFromDB()
		{
		}

		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
		}

    public static void LoadFromDB(ref DRDataDictionary<long, DRDataQuestTip> questTipsDict)
    {
      DRDatabaseManager dbMan = DRDatabaseManager.Instance;
      try {
        using(SqliteDataReader reader = dbMan.ExecuteQuery(SELECT_ALL)) {
          if(reader.HasRows) {
            while(reader.Read()) {
              // Reads the reader's current row, so it must follow a successful Read.
              DRDataQuestTip questTip = CreateInstance(reader);

              questTipsDict.Add(questTip.ID, questTip);
            }
          } else {
          }
        }
      } catch(System.Exception ex) {
      }
    }

    /// <summary>
    /// Returns null when the row is missing or any exception is caught.
    /// </summary>
    public static DRDataQuestTip LoadFromDB(long id)
    {
      DRDatabaseManager dbMan = DRDatabaseManager.Instance;
      DRDataQuestTip retInstance = null;
      try {
        StringBuilder sb = new StringBuilder(SELECT_ALL);
        sb.AppendFormat(" WHERE id={0} ", id);

        using(SqliteDataReader reader = dbMan.ExecuteQuery(sb.ToString())) {
          if(reader.HasRows) {
            reader.Read();
            retInstance = CreateInstance(reader);

          } else {
          }
        }
      } catch(System.Exception ex) {
      }
      return retInstance;
    }

    /// <summary>
    /// Column positions 0 and 1 match the id and url order in SELECT_ALL.
    /// </summary>
    private static DRDataQuestTip CreateInstance(SqliteDataReader reader)
    {
      int readIndex = 0;
      long id = reader.GetInt64(readIndex++);
      string url = reader.GetString(readIndex++);

      DRDataQuestTip dataObj = new DRDataQuestTip(id, url);

      return dataObj;
    }
    
  }
}
