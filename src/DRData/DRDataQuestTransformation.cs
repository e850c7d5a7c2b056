/*
 * Models a range of clear counts for a quest, with the name tied to that range. A null
 * clear_count_to marks the range as having no upper end. LoadFromDB reads every
 * quest_transformations row through CreateInstance and adds it to the caller's dictionary, keyed
 * by ID.
 */
using Mono.Data.Sqlite;
using System;
using System.Text;

namespace DRData {
	public class DRDataQuestTransformation : ADRDatabaseInitializedData {
    private static readonly string SELECT_ALL = "SELECT id , quest_id , clear_count_from , clear_count_to , name " +
                                                    "FROM quest_transformations ";

    /// <summary>クエストID</summary>
    public long QuestID { get; private set; }

    /// <summary>クリア回数From</summary>
    public int ClearCountFrom { get; private set; }

    /// <summary>クリア回数To</summary>
    public int ClearCountTo { get; private set; }

    /// <summary>名前</summary>
    public string Name { get; private set; }

    /// <summary>無限か</summary>
    public bool IsEndless { get; private set; }

		/// <summary>
		/// clearCountTo is nullable so a missing upper bound can be told apart from any number.
		/// </summary>
		public DRDataQuestTransformation(long id,
                                     long questID,
                                     int clearCountFrom,
                                     int? clearCountTo,
                                     string name) : base(id) {
      this.QuestID = questID;
      this.ClearCountFrom = clearCountFrom;
      this.Name = name;
      // Example: from 10 with a null upper bound gives IsEndless true and ClearCountTo 0, so
      // IsEndless must be checked before ClearCountTo is used as a bound.
      if(clearCountTo == null) {
        this.IsEndless = true;
        this.ClearCountTo = 0;//通常使用されないので。
      } else {
        this.IsEndless = false;
        this.ClearCountTo = (int)clearCountTo;
      }
		}

		public override void InitializeFromDB()
		{
		}

		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
		}

    public static void LoadFromDB(ref DRDataDictionary<long, DRDataQuestTransformation> transformDict)
    {
      DRDatabaseManager dbMan = DRDatabaseManager.Instance;
      try {
        using(SqliteDataReader reader = dbMan.ExecuteQuery(SELECT_ALL)) {
          if(reader.HasRows) {
            while(reader.Read()) {
              DRDataQuestTransformation transform = CreateInstance(reader);

              transformDict.Add(transform.ID, transform);
            }
          } else {
          }
        }
      } catch(System.Exception ex) {
      }
    }

    private static DRDataQuestTransformation CreateInstance(SqliteDataReader reader)
    {
      int readIndex = 0;
      // The ID and quest ID are read as 32-bit integers and widened to long.
      long id = reader.GetInt32(readIndex);
      readIndex++;
      long questID = reader.GetInt32(readIndex);
      readIndex++;
      int clearCountFrom = reader.GetInt32(readIndex);
      readIndex++;
      // A null column becomes a null upper bound, which the constructor turns into an endless
      // range.
      int? clearCountTo = reader.IsDBNull(readIndex) ? null : (int?)reader.GetInt32(readIndex);
      readIndex++;
      string name = reader.GetString(readIndex);
      readIndex++;

      DRDataQuestTransformation dataObj = new DRDataQuestTransformation(id,
                                                                        questID,
                                                                        clearCountFrom,
                                                                        clearCountTo,
                                                                        name 
                                                                        );

      return dataObj;
    }
    
  }
}
