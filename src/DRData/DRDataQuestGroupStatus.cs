/*
 * Holds the player's progress record for one quest group from user_quest_groups and derives the
 * group's overall status from its quests. Construction reads the group ID, the clear flag and any
 * entered ranking quest. LinkDataReferences must then resolve the group, because Status reads
 * QuestGroup.FullQuestList.
 */
using System.Collections.Generic;
using DRData;


namespace DRData
{
  /// <summary>
  /// クエスト群攻略情報
  /// </summary>
  public class DRDataQuestGroupStatus : ADRDatabaseInitializedData
  {
    public DRDataQuestGroupStatus(long id)
      :base(id)
    {
      InitializeFromDB();
    }

    /// <summary>
    /// Only quests available at the current server time are counted. Each flag starts true and is
    /// cleared by any counted quest not in that state, except isNewCleared, which any New quest
    /// sets. With no counted quest the result is Unavailable. Precedence is Unavailable, New,
    /// Complete, SpecialCleared, Cleared, else NotCleared. Example: counted statuses Cleared and
    /// SpecialCleared give Cleared, because not all of them are SpecialCleared.
    /// </summary>
    public EQuestStatus Status
    {
      get
      {
        EQuestStatus status = EQuestStatus.NotCleared;
        bool isNewCleared = false;
        bool isUnAvailable = true;
        bool isAllCleared = true;
        bool isSpecialCleared = true;
        bool isComplete = true;

        List<DRDataQuest> groupQuestList = QuestGroup.FullQuestList;
        for (int i = 0; i < groupQuestList.Count; i++)
        {
          DRDataQuest item = groupQuestList[i];
          if (item.IsAvailable(DRServerTime.Time) == false)
          {
            continue;
          }
          EQuestStatus itemStatus = item.Status;
          if (itemStatus != EQuestStatus.Unavailable)
          {
            isUnAvailable = false;
          }
          if (itemStatus == EQuestStatus.New)
          {
            isNewCleared = true;
          }
          if (itemStatus != EQuestStatus.SpecialCleared)
          {
            isSpecialCleared = false;
          }
          if (itemStatus != EQuestStatus.Cleared && itemStatus != EQuestStatus.SpecialCleared)
          {
            isAllCleared = false;
          }
          if (itemStatus != EQuestStatus.Complete)
          {
            isComplete = false;
          }
        }

        if (isUnAvailable == true)
        {
          status = EQuestStatus.Unavailable;
        }
        else if (isNewCleared == true)
        {
          status = EQuestStatus.New;
        }
        else if (isComplete == true)
        {
          status = EQuestStatus.Complete;
        }
        else if (isSpecialCleared == true)
        {
          status = EQuestStatus.SpecialCleared;
        }
        else if (isAllCleared == true)
        {
          status = EQuestStatus.Cleared;
        }

        return status;
      }
    }

    public bool Cleared { get; private set; }
    public DRDataQuestGroup QuestGroup { get; private set; }
    public long? EntriedRankingQuestID { get; private set; }

    /// <summary>
    /// Quest group ID read from the row and resolved into QuestGroup by LinkDataReferences.
    /// </summary>
    private long _groupID;

    /// <summary>
    /// Reads the single row whose id is this record's ID. Columns are read by position in SELECT
    /// order.
    /// </summary>
    public override void InitializeFromDB()
    {
      DRDatabaseManager dbm = DRDatabaseManager.Instance;

      try
      {
        CommandStatementBuilder.Length = 0;
        CommandStatementBuilder.Append("SELECT quest_group_id , clear , entried_ranking_quest_id FROM user_quest_groups WHERE id=");
        CommandStatementBuilder.Append(ID);

        using (Mono.Data.Sqlite.SqliteDataReader reader = dbm.ExecuteQuery(CommandStatementBuilder.ToString()))
        {
          if (reader.HasRows == true)
          {
            reader.Read();
            int i = 0;
            
            _groupID = reader.GetInt64(i); ++i;
            Cleared = DRUtility.Data.DBIntegerToBool(reader.GetInt32(i)); ++i;
            // A NULL entried_ranking_quest_id becomes null rather than 0.
            EntriedRankingQuestID = reader.IsDBNull(i) ? (long?)null : reader.GetInt64(i); ++i;
          }
          else
            DRDebug.Assert.RaiseException("クエスト群攻略情報テーブルのデータ要素数が0件です。　id=" + ID);
        }
      }
      catch (System.Exception e)
      {
        DRDebug.Assert.RaiseException("クエスト群攻略情報テーブルの取得に失敗しました。　id=" + ID, e);
      }
    }

    public override void LinkDataReferences()
    {
      QuestGroup = DRDataManager.Instance.QuestManager.GetQuestGroup(_groupID);
    }

    #region Adaptor
    /// <summary>
    /// Loads only the current player's rows and constructs each status after the reader is closed.
    /// LinkDataReferences still has to run on each before Status is read.
    /// </summary>
    public static void LoadFromDB(ref DRDataDictionary<long, DRDataQuestGroupStatus> questGroupStatusDict)
    {
      DRDatabaseManager dbm = DRDatabaseManager.Instance;
      List<long> idList = new List<long>();

      try
      {
        long playerID = DRDataUserManager.PlayerID;
        using (Mono.Data.Sqlite.SqliteDataReader reader = dbm.ExecuteQuery("SELECT id FROM user_quest_groups WHERE user_id=" + playerID))
        {
          if (reader.HasRows == true)
          {
            while (reader.Read() == true)
            {
              idList.Add(reader.GetInt64(0));
            }
          }
        }
      }
      catch (System.Exception e)
      {
        DRDebug.Assert.RaiseException("クエスト群攻略情報テーブルの取得に失敗しました。", e);
      }

      foreach (long id in idList)
      {
        questGroupStatusDict.Add(id, new DRDataQuestGroupStatus(id));
      }
    }

    #endregion
  }
}
