/*
 * Builds, for one quest group, an ordered list of point thresholds and their reward sets from
 * special_quest_group_points, and works out which reward the player reaches next. Construction
 * loads the raw rows into parallel lists. LinkDataReferences must follow: it turns those rows into
 * PointReward entries behind a zero-point entry with no rewards, fetches the group's
 * DRDataQuestGroupSpecialPoints and derives the next-reward properties. GetPointRange gives the
 * nearest rewarded thresholds below and above any point. The second class holds the player's
 * earned and rewarded point totals for a group, read from user_quest_group_special_points.
 */
using System.Collections.Generic;
using DRData;

namespace DRData
{
  public class DRDataQuestGroupSpecialPointTable : ADRDatabaseInitializedData
  {
    /// <summary>
    /// One threshold row: a fixed reward at Points, or, when IsLooping, a reward granted at Points
    /// and again every LoopPoints after it.
    /// </summary>
    public class PointReward
    {
      public int Points { get; private set; }
      public DRDataRewardSet RewardSet { get; private set; }
      public bool IsLooping { get; private set; }
      public int LoopPoints { get; private set; }

      public PointReward(int points, bool isLooping, int loopPoints, DRDataRewardSet rewardSet)
      {
        Points = points;
        IsLooping = isLooping;
        LoopPoints = loopPoints;
        RewardSet = rewardSet;
      }

      public override string ToString()
      {
        return string.Format("Points:[{0}],IsLooping=[{1}],LoopPoints=[{2}],Reward=[{3}]", Points, IsLooping, LoopPoints, RewardSet);
      }
    }

    /// <summary>
    /// Nearest rewarded thresholds at or below a given point (Prev) and above it (Next), each with
    /// the rewards of every entry sharing that threshold.
    /// </summary>
    public class PointRange
    {
      public int PrevPoint { get; private set; }
      public int NextPoint { get; private set; }
      public List<DRReward> PrevRewards { get; private set; }
      public List<DRReward> NextRewards { get; private set; }

      public PointRange(int point, List<PointReward> pointRewards)
      {
        PrevRewards = new List<DRReward>();
        NextRewards = new List<DRReward>();
        SetRange(point, pointRewards);
      }

      /// <summary>
      /// Rescans the whole list each call. A null or empty list returns before the reset and leaves
      /// the previous values. Only entries whose reward set has at least one reward are adopted, so
      /// the zero-point entry added in LinkDataReferences never becomes Prev.
      /// </summary>
      public void SetRange(int point, List<PointReward> pointRewards)
      {
        if (pointRewards == null || pointRewards.Count == 0)
        {
          return;
        }

        PrevPoint = 0;
        PrevRewards.Clear();
        NextPoint = 0;
        NextRewards.Clear();

        foreach (PointReward pointReward in pointRewards)
        {
          // Entries strictly above point compete for Next, and the lowest threshold wins. A
          // looping entry that is still above point also lands here, as a plain future threshold.
          if (pointReward.Points > point)
          {
            if (NextRewards.Count == 0 || pointReward.Points <= NextPoint)
            {
              // A strictly closer threshold discards rewards gathered for a farther one. An equal
              // threshold keeps them, so both reward lists are merged.
              if (pointReward.Points < NextPoint)
              {
                NextRewards.Clear();
              }
              if (pointReward.RewardSet != null && pointReward.RewardSet.RewardList != null && pointReward.RewardSet.RewardList.Count > 0)
              {
                NextRewards.AddRange(pointReward.RewardSet.RewardList);
                NextPoint = pointReward.Points;
              }
            }
          }
          else if (pointReward.IsLooping == false)
          {
            // Fixed entries at or below point compete for Prev, and the highest threshold wins.
            if (PrevRewards.Count == 0 || pointReward.Points >= PrevPoint)
            {
              if (pointReward.Points > PrevPoint)
              {
                PrevRewards.Clear();
              }
              if (pointReward.RewardSet != null && pointReward.RewardSet.RewardList != null && pointReward.RewardSet.RewardList.Count > 0)
              {
                PrevRewards.AddRange(pointReward.RewardSet.RewardList);
                PrevPoint = pointReward.Points;
              }
            }
          }
          else
          {
            // Here Points <= point, so n is the number of whole loops passed and is not negative.
            // Example: Points 100, LoopPoints 50 and point 230 give n = 130 / 50 = 2, prevPoint
            // 200 and nextPoint 250. At point 250 they give 250 and 300, so reaching a loop step
            // counts as Prev.
            int n = (point - pointReward.Points) / pointReward.LoopPoints;
            int prevPoint = pointReward.Points + pointReward.LoopPoints * n;
            int nextPoint = pointReward.Points + pointReward.LoopPoints * (n + 1);

            // The loop's passed step competes with the fixed entries for Prev, and its coming step
            // competes for Next, under the same merge rules.
            if (PrevRewards.Count == 0 || prevPoint >= PrevPoint)
            {
              if (prevPoint > PrevPoint)
              {
                PrevRewards.Clear();
              }
              if (pointReward.RewardSet != null && pointReward.RewardSet.RewardList != null && pointReward.RewardSet.RewardList.Count > 0)
              {
                PrevRewards.AddRange(pointReward.RewardSet.RewardList);
                PrevPoint = prevPoint;
              }
            }
            if (NextRewards.Count == 0 || nextPoint <= NextPoint)
            {
              if (nextPoint < NextPoint)
              {
                NextRewards.Clear();
              }
              if (pointReward.RewardSet != null && pointReward.RewardSet.RewardList != null && pointReward.RewardSet.RewardList.Count > 0)
              {
                NextRewards.AddRange(pointReward.RewardSet.RewardList);
                NextPoint = nextPoint;
              }
            }
          }
        }
      }

      public override string ToString()
      {
        System.Text.StringBuilder prevBuilder = new System.Text.StringBuilder();
        foreach (DRReward prevReward in PrevRewards)
        {
          prevBuilder.Append("[" + prevReward + "]");
        }
        System.Text.StringBuilder nextBuilder = new System.Text.StringBuilder();
        foreach (DRReward prevReward in NextRewards)
        {
          nextBuilder.Append("[" + prevReward + "]");
        }
        return string.Format("Prev({0}):[{1}],Next({2})=[{3}]", PrevPoint, prevBuilder.ToString(), NextPoint, nextBuilder.ToString());
      }
    }

    /// <summary>
    /// Parallel lists with one element per row, in point order; index i of each list describes the
    /// same row until LinkDataReferences combines them.
    /// </summary>
    private List<int> _pointList = new List<int>();
    private List<bool> _loopList = new List<bool>();
    private List<int> _loopPointsList = new List<int>();
    private List<long> _rewardSetIDList = new List<long>();

    public DRDataQuestGroupSpecialPointTable(long id)
      : base(id)
    {
      PointRewardList = new List<PointReward>();
      InitializeFromDB();
    }

    /// <summary>
    /// Empty until LinkDataReferences runs. After that, index 0 is the zero-point entry with no
    /// reward set, followed by the rows in point order.
    /// </summary>
    public List<PointReward> PointRewardList { get; private set; }

    private DRDataQuestGroupSpecialPoints _specialPoints;

    /// <summary>
    /// Zero when the player has no special-points record for this group.
    /// </summary>
    public int CurrentPoints { get { return _specialPoints == null ? 0 : _specialPoints.Points; } }
    public DRDataRewardSet NextRewardSet { get; private set; }
    public int NextRewardPoints { get; private set; }
    public int NowPointRewardIndex { get; private set; }
    public int NextPointRewardIndex { get; private set; }
    public bool IsComplete { get; private set; }
    /// <summary>
    /// Index of the last looping entry in PointRewardList, or null when there is none.
    /// </summary>
    public int? LoopRewardIndex { get; private set; }

    /// <summary>
    /// Rebuilds the parallel lists from this group's rows, ordered by point; SyncWithSpecialPoints
    /// relies on that order when it stops at the first unpassed threshold. Columns are read by
    /// position, so the index i must follow the SELECT order.
    /// </summary>
    public override void InitializeFromDB()
    {
      DRDatabaseManager dbm = DRDatabaseManager.Instance;
      _pointList.Clear();
      _loopList.Clear();
      _loopPointsList.Clear();
      _rewardSetIDList.Clear();

      try
      {
        CommandStatementBuilder.Length = 0;
        CommandStatementBuilder.Append("SELECT point , is_loop , increment_amount , reward_set_id ");
        CommandStatementBuilder.Append("FROM special_quest_group_points ");
        CommandStatementBuilder.Append("WHERE quest_group_id = ");
        CommandStatementBuilder.Append(ID);
        CommandStatementBuilder.Append(" ORDER BY point");

        using (Mono.Data.Sqlite.SqliteDataReader reader = dbm.ExecuteQuery(CommandStatementBuilder.ToString()))
        {
          if (reader.HasRows == true)
          {
            while (reader.Read() == true)
            {
              int i = 0;

              _pointList.Add(reader.GetInt32(i)); ++i;
              _loopList.Add(DRUtility.Data.DBIntegerToBool(reader.GetInt32(i))); ++i;
              // A NULL increment_amount is stored as 0.
              _loopPointsList.Add(reader.IsDBNull(i) ? 0 : reader.GetInt32(i)); ++i;
              _rewardSetIDList.Add(reader.GetInt64(i)); ++i;
            }
          }
          else
            DRDebug.Assert.RaiseException("未開放クエスト群に必要な特殊加算ポイントの実績情報テーブルのデータ要素数が0件です。　quest_group_id=" + ID);
        }
      }
      catch (System.Exception e)
      {
        DRDebug.Assert.RaiseException("未開放クエスト群に必要な特殊加算ポイントの実績情報テーブルの取得に失敗しました。　quest_group_id=" + ID, e);
      }
    }

    /// <summary>
    /// Resolves each stored reward set ID through the economy manager. The zero-point entry is
    /// added only when rows exist, so a group with no rows ends up with an empty list and no next
    /// reward.
    /// </summary>
    public override void LinkDataReferences()
    {
      DRDataEconomyManager em = DRDataManager.Instance.EconomyManager;

      PointRewardList.Clear();
      if (0 < _pointList.Count)
      {
        PointRewardList.Add(new PointReward(0, false, 0, null));
      }
      for (int i = 0; i < _pointList.Count; ++i)
      {
        DRDataRewardSet rewardSet = em.GetRewardSet(_rewardSetIDList[i]);
        PointRewardList.Add(new PointReward(_pointList[i], _loopList[i], _loopPointsList[i], rewardSet));
      }

      _specialPoints = DRDataManager.Instance.QuestManager.GetQuestGroupSpecialPoints(ID);
      SyncWithSpecialPoints();
    }

    /// <summary>
    /// Walks PointRewardList in order to find the first fixed threshold above RewardedPoints;
    /// NowPointRewardIndex is the entry before it. Example with thresholds 0, 100 and 200 and
    /// RewardedPoints 150: entries 0 and 100 are passed, which raises NextPointRewardIndex to 2, so
    /// NextRewardPoints is 200 and NowPointRewardIndex is 1.
    /// </summary>
    private void SyncWithSpecialPoints()
    {
      IsComplete = false;
      NextPointRewardIndex = 0;
      LoopRewardIndex = null;
      for (int i = 0; i < PointRewardList.Count; ++i)
      {
        PointReward item = PointRewardList[i];
        if (item.IsLooping == true)
        {
          LoopRewardIndex = i;
        }
      }
      // NowPointRewardIndex is not reset on this path and keeps any earlier value.
      if (_specialPoints == null || PointRewardList.Count == 0)
      {
        NextRewardSet = null;
        NextRewardPoints = 0;
      }
      else
      {
        for (int i = 0; i < PointRewardList.Count; ++i)
        {
          PointReward item = PointRewardList[i];
          if (item.IsLooping == false)
          {
            if (_specialPoints.RewardedPoints < item.Points)
            {
              NextRewardPoints = item.Points;
              NextRewardSet = item.RewardSet;
              NowPointRewardIndex = NextPointRewardIndex - 1;
              break;
            }
            else
            {
              ++NextPointRewardIndex;
              // Reached only when every entry so far is fixed and passed. IsComplete is then set
              // and both indices clamp to the last entry.
              if (PointRewardList.Count <= NextPointRewardIndex)
              {
                IsComplete = true;
                NextPointRewardIndex = PointRewardList.Count - 1;
                NowPointRewardIndex = NextPointRewardIndex;
              }
            }
          }
          else
          {
            // A looping entry neither stops the walk nor advances NextPointRewardIndex. It
            // measures against CurrentPoints rather than RewardedPoints.
            NextRewardSet = item.RewardSet;
            NowPointRewardIndex = NextPointRewardIndex - 1;
            if (CurrentPoints < item.Points)
            {
              NextRewardPoints = item.Points;
            }
            else
            {
              // Next loop step strictly above CurrentPoints. Example: Points 100, LoopPoints 50
              // and CurrentPoints 230 give remainPoint 130 and 130 / 50 = 2, so (2 + 1) * 50 + 100
              // = 250. At exactly 250 the result is 300.
              int remainPoint = CurrentPoints - item.Points;
              NextRewardPoints = ((remainPoint / item.LoopPoints) + 1) * item.LoopPoints + item.Points;
            }
          }
        }
      }
    }

    /// <summary>
    /// Builds a new range on each call from PointRewardList. Before LinkDataReferences the list is
    /// empty, so the range keeps zero points and no rewards.
    /// </summary>
    public PointRange GetPointRange(int point)
    {
      return new PointRange(point, PointRewardList);
    }


    #region Adaptor


    /// <summary>
    /// Collects every quest group ID that has rows, then constructs one table per ID after the
    /// reader is closed. The tables are not linked here, so LinkDataReferences still has to run on
    /// each.
    /// </summary>
    public static void LoadFromDB(ref DRDataDictionary<long, DRDataQuestGroupSpecialPointTable> specialPointTableDict)
    {
      DRDatabaseManager dbm = DRDatabaseManager.Instance;
      List<long> idList = new List<long>();
      try
      {
        using (Mono.Data.Sqlite.SqliteDataReader reader = dbm.ExecuteQuery("SELECT DISTINCT quest_group_id FROM special_quest_group_points "))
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
        DRDebug.Assert.RaiseException("未開放クエスト群の全特殊加算ポイントの実績情報テーブルクエリに失敗しました。", e);
      }
      foreach (long id in idList)
      {
        specialPointTableDict.Add(id, new DRDataQuestGroupSpecialPointTable(id));
      }
    }

    /// <summary>
    /// Returns a table for the first matching row. It falls through to null when no row matches, or
    /// when the query fails and the assertion call returns.
    /// </summary>
    public static DRDataQuestGroupSpecialPointTable LoadFromDB(long id)
    {
      DRDatabaseManager dbm = DRDatabaseManager.Instance;

      try
      {
        using (Mono.Data.Sqlite.SqliteDataReader reader = dbm.ExecuteQuery("SELECT DISTINCT quest_group_id FROM special_quest_group_points WHERE quest_group_id = " + id))
        {
          if (reader.HasRows == true)
          {
            while (reader.Read() == true)
            {
              long questGroupID = reader.GetInt64(0);
              return new DRDataQuestGroupSpecialPointTable(questGroupID);
            }
          }
        }
      }
      catch (System.Exception e)
      {
        DRDebug.Assert.RaiseException("未開放クエスト群の全特殊加算ポイントの実績情報テーブルクエリに失敗しました。", e);
      }

      return null;
    }

    #endregion
  }
}



namespace DRData
{
  /// <summary>
  /// Player's totals for one quest group: Points earned and RewardedPoints already rewarded, both
  /// read on construction.
  /// </summary>
  public class DRDataQuestGroupSpecialPoints : ADRDatabaseInitializedData
  {
    public DRDataQuestGroupSpecialPoints(long questGroupID)
      : base(questGroupID)
    {
      InitializeFromDB();
    }

    public int Points { get; private set; }
    public int RewardedPoints { get; private set; }

    /// <summary>
    /// Reads only the first row for this group. With no row, both totals remain at their default 0
    /// if the assertion call returns.
    /// </summary>
    public override void InitializeFromDB()
    {
      DRDatabaseManager dbm = DRDatabaseManager.Instance;

      try
      {
        CommandStatementBuilder.Length = 0;
        CommandStatementBuilder.Append("SELECT point , rewarded_point FROM user_quest_group_special_points ");
        CommandStatementBuilder.Append("WHERE quest_group_id=");
        CommandStatementBuilder.Append(ID);

        using (Mono.Data.Sqlite.SqliteDataReader reader = dbm.ExecuteQuery(CommandStatementBuilder.ToString()))
        {
          if (reader.HasRows == true)
          {
            reader.Read();

            Points = reader.GetInt32(0);
            RewardedPoints = reader.GetInt32(1);
          }
          else
            DRDebug.Assert.RaiseException(
              "未開放クエストのプレイヤー情報テーブルクエリの結果が０件です。　test_quest_group_id=" + ID
              );
        }
      }
      catch (System.Exception e)
      {
        DRDebug.Assert.RaiseException("未開放クエスト群の戦闘情報テーブルの取得に失敗しました。　test_quest_group_id=" + ID, e);
      }
    }

    public override void LinkDataReferences()
    {
      base.LinkDataReferences();

      // 関連データが存在しない。
    }

    #region Adaptor
    /// <summary>
    /// Unlike the table loader, this constructs each record while its own reader is still open, so
    /// each constructor runs its query inside the loop.
    /// </summary>
    public static void LoadFromDB(ref DRDataDictionary<long, DRDataQuestGroupSpecialPoints> specialPointDict)
    {
      DRDatabaseManager dbm = DRDatabaseManager.Instance;

      try
      {
        using (Mono.Data.Sqlite.SqliteDataReader reader = dbm.ExecuteQuery("SELECT quest_group_id FROM user_quest_group_special_points "))
        {
          if (reader.HasRows == true)
          {
            while (reader.Read() == true)
            {
              long id = reader.GetInt64(0);
              specialPointDict.Add(id, new DRDataQuestGroupSpecialPoints(id));
            }
          }
        }
      }
      catch (System.Exception e)
      {
        DRDebug.Assert.RaiseException("未開放クエスト群の特殊加算ポイントテーブルクエリに失敗しました。", e);
      }
    }

    /// <summary>
    /// Returns a record for the first matching row, or null when none matches or the assertion call
    /// returns after a failure.
    /// </summary>
    public static DRDataQuestGroupSpecialPoints LoadFromDB(long id)
    {
      DRDatabaseManager dbm = DRDatabaseManager.Instance;

      try
      {
        using (Mono.Data.Sqlite.SqliteDataReader reader = dbm.ExecuteQuery("SELECT quest_group_id FROM user_quest_group_special_points WHERE quest_group_id=" + id))
        {
          if (reader.HasRows == true)
          {
            while (reader.Read() == true)
            {
              long questGroupID = reader.GetInt64(0);
              return new DRDataQuestGroupSpecialPoints(questGroupID);
            }
          }
        }
      }
      catch (System.Exception e)
      {
        DRDebug.Assert.RaiseException("未開放クエスト群の特殊加算ポイントクエリに失敗しました。", e);
      }
      return null;
    }
    #endregion
  }
}
