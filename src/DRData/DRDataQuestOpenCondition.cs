/*
 * Models a rule that a quest opens once another quest has been cleared a set number of times.
 * LoadFromDB reads every row of quest_open_conditions and adds each to the caller's dictionary,
 * keyed by ID. IsCleared and QuestName load the referenced quest through LinkDataReferences the
 * first time either is read. They then compare that quest's clear count with the requirement, or
 * ask the quest for a name.
 */
using Mono.Data.Sqlite;
using System;
namespace DRData {
  public class DRDataQuestOpenCondition : ADRDatabaseInitializedData {

    private DRDataQuest _quest;

    public DRDataQuestOpenCondition(long id,long questID,int clearCount) : base(id) {
      this.QuestID= questID;
      this.ClearCount = clearCount;
    }

    /// <summary>クエストID</summary>
    public long QuestID {
      get;
      private set;
    }

    /// <summary>オープンに必要なクリア回数</summary>
    public int ClearCount {
      get;
      private set;
    }


    /// <summary>条件が達成されているか</summary>
    public bool IsCleared {
      get {
        if(_quest == null) {
          LinkDataReferences();
        }
        // True once the referenced quest's clear count reaches the requirement; e.g. ClearCount 3
        // with the quest cleared 3 times gives 3 >= 3, which is true.
        return _quest.ClearCount >= ClearCount;
      }
    }

    /// <summary>メッセージ表示用のクエスト名</summary>
    public string QuestName {
      get {
        if(_quest == null) {
          LinkDataReferences();
        }
        // The name is looked up at ClearCount-1, so a requirement of 1 clear asks the quest for
        // the name at index 0.
        return _quest.GetName(this.ClearCount-1);
      }
    }

    public override void InitializeFromDB() {
    }

    public override void LinkDataReferences() {
      _quest = DRDataManager.Instance.QuestManager.GetQuest(this.QuestID);
    }

    public static void LoadFromDB(ref DRDataDictionary<long,DRDataQuestOpenCondition> openConditionDict) {
      DRDatabaseManager dbMan = DRDatabaseManager.Instance;
      // Any exception ends the read and is discarded; rows added before it stay in the dictionary.
      try {
        using(SqliteDataReader reader = dbMan.ExecuteQuery("SELECT id , quest_id , clear_count FROM quest_open_conditions ")) {
          if(reader.HasRows) {
            while(reader.Read()) {
              int readIndex = 0;
              long id = reader.GetInt64(readIndex++);
              long questID = reader.GetInt64(readIndex++);
              int clearCount = reader.GetInt32(readIndex++);

              DRDataQuestOpenCondition openConditionData = new DRDataQuestOpenCondition(id,questID,clearCount);
              openConditionDict.Add(openConditionData.ID,openConditionData);
            }
          } else {

          }
        }
      } catch(System.Exception ex) {
      }
    }
  }
}
