/*
 * Tracks the player's progress on one quest from a user_quests row. LoadFromDB collects the row
 * IDs for the current player. It builds one object per ID, and each constructor queries its own
 * row through InitializeFromDB. LinkDataReferences must run afterwards, once quests are loaded. It
 * resolves Quest and derives the special-clear, daily and all-complete flags, which Status and
 * DailyStatus read.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Text;

namespace DRData
{
    public class DRDataQuestStatus : ADRDatabaseInitializedData
    {

        public DRDataQuestStatus(long id) : base(id)
        {
            this.InitializeFromDB();
        }

        private EQuestDailyStatus _dailyStatus;

        /// <summary>
        /// Best time in ticks, or null when no record was stored.
        /// </summary>
        private long? _bestRecord;

        /// <summary>
        /// Stays -1 when no row is found.
        /// </summary>
        private long _questID = -1;

        private bool _isNew;

        private bool _isSpecialCleared;

        private bool _isAllCompleted;

        public EQuestStatus Status
        {
            get
            {
                // Priority is New, then Complete, then SpecialCleared, then Cleared; e.g. a quest
                // cleared 5 times and fully completed reports Complete.
                EQuestStatus result = EQuestStatus.NotCleared;
                if (this._isNew)
                {
                    result = EQuestStatus.New;
                }
                else if (this._isAllCompleted)
                {
                    result = EQuestStatus.Complete;
                }
                else if (this._isSpecialCleared)
                {
                    result = EQuestStatus.SpecialCleared;
                }
                else if (this.ClearCount > 0)
                {
                    result = EQuestStatus.Cleared;
                }
                return result;
            }
        }

        /// <summary>クエストのクリア回数</summary>
        public int ClearCount
        {
            get;
            private set;
        }

        /// <summary>クエスト</summary>
        public DRDataQuest Quest
        {
            get;
            private set;
        }

        public TimeSpan? BestRecord
        {
            get
            {
                TimeSpan? result;
                if (!this._bestRecord.HasValue)
                {
                    result = null;
                }
                else
                { 
                    // The stored value is read as TimeSpan ticks of 100 ns, so 10,000,000 becomes
                    // one second.
                    result = new TimeSpan(this._bestRecord.Value);
                }
                return result;
            }
        }

        /// <summary>受け取ったベストレコード報酬IDのリスト</summary>
        public List<long> ReceivedBestRecordRewardIds { get; private set; }

        /// <summary>デイリークエストのクリア状況</summary>
        public EQuestDailyStatus DailyStatus
        {
            get
            {
                // A Cleared daily reverts to NotCleared once the server date passes the manager's
                // last daily update, and the reset is written back to the field. The year test
                // handles rollover: last update on day 365 and today on day 1 fails the day test
                // but passes the year test.
                if (this._dailyStatus == EQuestDailyStatus.Cleared)
                {
                    DRDataQuestManager qMan = DRDataManager.Instance.QuestManager;
                    if ((qMan.LastUpdateDailyQuestStatus.DayOfYear < DRServerTime.Time.Date.DayOfYear)
                        || (qMan.LastUpdateDailyQuestStatus.Year < DRServerTime.Time.Date.Year))
                    {
                        this._dailyStatus = EQuestDailyStatus.NotCleared;
                    }
                }
                return this._dailyStatus;
            }
        }

        public override void InitializeFromDB()
        {
            DRDatabaseManager dbMan = DRDatabaseManager.Instance;
            try
            {
                // The shared builder is emptied before each use so no earlier statement remains in
                // it.
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT quest_id , clear_count , best_record , received_best_record_reward_ids FROM user_quests WHERE id = ");
                CommandStatementBuilder.Append(this.ID);
                using (SqliteDataReader reader = dbMan.ExecuteQuery(CommandStatementBuilder.ToString()))
                {
                    if (reader.HasRows)
                    {
                        int readIndex = 0;
                        reader.Read();
                        this._questID = reader.GetInt64(readIndex);
                        readIndex++;
                        this.ClearCount = reader.GetInt32(readIndex);
                        readIndex++;
                        this._bestRecord = reader.IsDBNull(readIndex) ? null : (long?)reader.GetInt64(readIndex);
                        readIndex++;
                        // 受け取ったベストレコード報酬IDのリストDBから取得する
                        this.ReceivedBestRecordRewardIds = new List<long>();
                        if (!reader.IsDBNull(readIndex))
                        {
                            // Brackets are stripped and the rest is split on commas, each piece
                            // converted to a long.
                            string receivedBestRecordRewardIds = reader.GetString(readIndex);
                            //receivedBestRecordRewardIdsは"[104,105]"のような文字列
                            receivedBestRecordRewardIds = receivedBestRecordRewardIds.Replace("[", string.Empty);
                            receivedBestRecordRewardIds = receivedBestRecordRewardIds.Replace("]", string.Empty);
                            string[] itemArray = receivedBestRecordRewardIds.Split(new char[]{ ','});
                            foreach (string item in itemArray)
                            {
                                this.ReceivedBestRecordRewardIds.Add(Convert.ToInt64(item));
                            }
                        }
                        readIndex++;
                    }
                    else
                    {

                    }
                }
            }
            catch (Exception ex)
            {
            }

            // Runs even when the query found nothing or threw; a negative stored clear count marks
            // the quest as new and is stored as 0.
            if ( ClearCount < 0 )
            {
                this._isNew = true;
                ClearCount = 0;
            }
            else
            {
                this._isNew = false;
            }
        }

        public override void LinkDataReferences()
        {
            // Quest must be assigned first, because the three update methods dereference it.
            this.Quest = DRDataManager.Instance.QuestManager.GetQuest(this._questID);
            this.UpdateSpecialClearStatus();
            this.UpdateDailyStatus();
            this.UpdateCompleteStatus();
        }

        private void UpdateSpecialClearStatus()
        {
            this._isSpecialCleared = false;
            // A null or empty list leaves the flag false; the count check matters because
            // TrueForAll on an empty list returns true.
            if (this.Quest.SpecialClearConditionRewardList != null && this.Quest.SpecialClearConditionRewardList.Count > 0)
            {
                this._isSpecialCleared = this.Quest.SpecialClearConditionRewardList.TrueForAll(x => x.Status == DRDataQuest.ESpecialClearConditionStatus.Cleared);
            }
        }

        private void UpdateCompleteStatus()
        {
            this._isAllCompleted = this.Quest.IsAllCleared;
        }

        private void UpdateDailyStatus()
        {
            // Non-daily quests report NotDaily. Daily quests default to Finished and become
            // Cleared or NotCleared only if the manager's ID lists contain them, with the cleared
            // list checked first.
            this._dailyStatus = EQuestDailyStatus.NotDaily;
            if (Quest.IsDaily)
            {
                this._dailyStatus = EQuestDailyStatus.Finished;
                DRDataQuestManager qMan = DRDataManager.Instance.QuestManager;
                if (qMan.ClearedDailyQuestIDs != null && qMan.ClearedDailyQuestIDs.Contains(this.Quest.ID))
                {
                    this._dailyStatus = EQuestDailyStatus.Cleared;
                }
                else if (qMan.NotClearedDailyQuestIDs != null && qMan.NotClearedDailyQuestIDs.Contains(this.Quest.ID))
                {
                    this._dailyStatus = EQuestDailyStatus.NotCleared;
                }
            }
        }

        public static void LoadFromDB(ref DRDataDictionary<long, DRDataQuestStatus> questStatusDict)
        {
            DRDatabaseManager dbMan = DRDatabaseManager.Instance;
            List<long> ids = new List<long>();
            try
            {
                // The player ID is appended straight into the query text.
                long playerId = DRDataUserManager.PlayerID;
                using (SqliteDataReader reader = dbMan.ExecuteQuery("SELECT id FROM user_quests WHERE user_id = " + playerId))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            ids.Add(reader.GetInt64(0));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

            // Built outside the try; each constructor runs one more query, so N rows cost N+1
            // queries.
            foreach(long id in ids)
            {
                questStatusDict.Add(id, new DRDataQuestStatus(id));
            }
        }
    }
}
