/*
 * Loads one user party from the SQLite user tables in two phases. The constructor runs
 * InitializeFromDB, which reads the party row and fills private lists with the ids of its units,
 * support slots and possessions. LinkDataReferences later turns those ids into objects from the
 * DRDataManager managers, registers the party on each unit and recomputes Cost from scratch.
 * LinkDataReferences therefore relies on the id lists already being filled, and on the unit, table
 * and economy managers holding every referenced id. SortieQuest and SortieTime are not stored;
 * they are worked out from the quest id and feedback time on each read.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;

namespace DRData
{
    // ユーザーパーティのデータ。
    public class DRDataParty : ADRDatabaseInitializedData
    {
        /// <summary>
        /// Grid size for support slots: SupportSlots holds SupportSlotColumnMax lists of
        /// SupportSlotRowMax entries, so it is indexed [column][row].
        /// </summary>
        public const int SupportSlotRowMax = 3;
        /// <summary>
        /// Also the number of null placeholders PlayerUnitList gets when the party has no units.
        /// </summary>
        public const int SupportSlotColumnMax = 5;

        /// <summary>
        /// Stays null when sortie_quest_id is NULL or no party row is found; SortieQuest resolves
        /// it through the quest manager on each read.
        /// </summary>
        private long? _sortieQuestId;

        private List<long> _playerUnitIDList = new List<long>();
        private List<long> _supportSlotIDList = new List<long>();
        /// <summary>
        /// Kept in step with _supportSlotIDList: entry i of both comes from the same row, and a
        /// slot without a unit stores null here.
        /// </summary>
        private List<long?> _supportPlayerUnitIDList = new List<long?>();
        private List<long> _possessionIDList = new List<long>();

        //------------------------------------------------------------

        //コンストラクタ。
        public DRDataParty(long id) : base(id)
        {
            Cost = 0;
            Order = 0;
            PlayerUnitList = new List<DRDataPlayerUnitInstance>();
            SupportSlots = new List<List<DRDataSupportSlotInfo>>();
            PossessionList = new List<DRDataPartyPossession>();

            // Fills only the id lists; the object lists stay empty until LinkDataReferences runs.
            this.InitializeFromDB();
        }

        public int Cost { get; private set; }

        public int Order { get; private set; }

        public List<DRDataPlayerUnitInstance> PlayerUnitList { get; private set; }

        public List<List<DRDataSupportSlotInfo>> SupportSlots { get; private set; }

        public List<DRDataPartyPossession> PossessionList { get; private set; }

        public DRDataQuest SortieQuest
        {
            get
            {
                // The quest is looked up again on every read, not cached.
                if(_sortieQuestId.HasValue)
                    return DRDataManager.Instance.QuestManager.GetQuest(_sortieQuestId.Value);

                return null;
            }
        }

        public ESortieStatus? SortieStatus { get; set; }
        public DateTime? SortieTime
        {
            get
            {
                // Null unless both the feedback time and the quest are known.
                if (FeedbackScheduledTime == null || SortieQuest == null)
                {
                    return null;
                }
                // Counts back StaminaRequired hours from the feedback time; for example, feedback
                // at 18:00 with StaminaRequired 3 gives a sortie time of 15:00.
                return FeedbackScheduledTime.Value.AddHours(-SortieQuest.StaminaRequired);
            }
        }
        public DateTime? FeedbackScheduledTime { get; set; }

        /// <summary>
        /// Needs LinkDataReferences to have built SupportSlots, and columnNumber must be 0 to 4.
        /// Each released slot that holds a unit adds its level correction and its skill-level
        /// correction; locked or empty slots add nothing. For example, corrections of 0.5 and 0.25
        /// in one slot and 1.0 and 0 in another give 1.75.
        /// </summary>
        public float CalculateSupportUnitCorrectionSum(int columnNumber)
        {
            float sum = 0;
            List<DRDataSupportSlotInfo> slots = SupportSlots[columnNumber];

            foreach(DRDataSupportSlotInfo slot in slots)
            {
                if (slot.IsReleased && slot.DBData.PlayerUnit != null)
                {
                    sum += slot.DBData.PlayerUnit.SupportUnitLevelCorrection;
                    sum += slot.DBData.PlayerUnit.SupportUnitSkillLevelCorrection;
                }
            }

            return sum;
        }

        //データベースから初期化。
        public override void InitializeFromDB()
        {
            //一旦クリア。
            _playerUnitIDList.Clear();
            _supportSlotIDList.Clear();
            _supportPlayerUnitIDList.Clear();
            _possessionIDList.Clear();

            //DBアクセス。
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

            // Any exception is swallowed here, so the id lists keep whatever was read before the
            // failure and no error reaches the caller.
            try
            {
                //データベースクエリ用の文字列作成。
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
                // The builder is a static shared by the base class, so Length is set to 0 before
                // each query. The numeric ID is appended straight into the SQL text.
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT order_number , sortie_quest_id , sortie_status , feedback_scheduled_time ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM user_parties WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(this.ID);

                SqliteDataReader reader = databaseManager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());
                // With no matching row, Order and the sortie fields keep their current values.
                if (reader.HasRows)
                {
                    int index = 0;

                    reader.Read();
                    // index moves through the columns in SELECT order, so the reads must follow
                    // the column list.
                    this.Order = reader.GetInt32(index++);
                    // The quest id is read with GetInt32 and then widened to long.
                    this._sortieQuestId = reader.IsDBNull(index) ? (long?)null : (long?)reader.GetInt32(index);++index;
                    this.SortieStatus = reader.IsDBNull(index) ? (ESortieStatus?)null : (ESortieStatus?)reader.GetInt32(index); ++index;
                    this.FeedbackScheduledTime = reader.IsDBNull(index)? (DateTime?)null: DRUtility.Data.StringToDateTime(reader.GetString(index)); ++index;
                }
                reader.Dispose();

                //プレイヤーユニットIDリスト。
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT user_unit_id FROM user_party_units ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("WHERE user_party_id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(this.ID);
                // ORDER BY order_number sets the order in which units appear in PlayerUnitList.
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(" ORDER BY order_number");
                reader = databaseManager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Rows with a NULL unit id are skipped, so the list can be shorter than
                        // the row count.
                        if (reader.IsDBNull(0)) continue; //IDが無い不整合。
                        _playerUnitIDList.Add(reader.GetInt64(0));
                    }
                }
                reader.Dispose();

                //サポートスロットリスト。
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT id , user_unit_id FROM user_support_slot_units ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("WHERE user_party_id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(this.ID);
                reader = databaseManager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());
                if(reader.HasRows)
                {
                    while (reader.Read())
                    {
                        int index = 0;
                        long id = reader.GetInt64(index); ++index;
                        // A NULL unit still adds an entry, which keeps the two support lists
                        // aligned by index.
                        long? userUnitId = (reader.IsDBNull(index)) ? null : (long?)reader.GetInt64(index); ++index;

                        _supportSlotIDList.Add(id);
                        _supportPlayerUnitIDList.Add(userUnitId);
                    }
                }
                reader.Dispose();

                //ポゼッションリスト。
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT id FROM user_party_possessions ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("WHERE user_party_id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(this.ID);
                reader = databaseManager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        int index = 0;
                        long id = reader.GetInt64(index); ++index;

                        _possessionIDList.Add(id);
                    }
                }
                reader.Dispose();
            }
            catch (Exception)
            {
            }
        }

        //参照を解決する。
        public override void LinkDataReferences()
        {
            DRDataUnitManager unitManager = DRDataManager.Instance.UnitManager;
            DRDataTableManager tableManager = DRDataManager.Instance.TableManager;
            DRDataEconomyManager economyManager = DRDataManager.Instance.EconomyManager;
            // Clearing the lists and resetting Cost lets linking run again without counting
            // anything twice.
            this.PlayerUnitList.Clear();
            this.SupportSlots.Clear();
            this.PossessionList.Clear();
            this.Cost = 0;

            // An empty party still gets SupportSlotColumnMax null entries, so callers can index
            // every position.
            if(this._playerUnitIDList.Count <= 0)
            {
                for(int i = 0 ; i < DRDataParty.SupportSlotColumnMax ; ++i)
                    this.PlayerUnitList.Add(null);
            }
            else
            {
                for (int i = 0; i < _playerUnitIDList.Count; ++i)
                {
                    // Cost adds up the cost of each party unit; for example, units costing 10 and
                    // 12 plus one support unit costing 5 give 27.
                    DRDataPlayerUnitInstance unit = unitManager.PlayerUnitOwnedDict.DRGetValue(_playerUnitIDList[i], true);
                    this.PlayerUnitList.Add(unit);
                    unit.PartyAdd(this);
                    this.Cost += unit.Cost;
                }
            }

            for (int i = 0; i < DRDataParty.SupportSlotColumnMax; ++i)
            {
                List<DRDataSupportSlotInfo> supportSlotRow = new List<DRDataSupportSlotInfo>();
                for (int j = 0; j < DRDataParty.SupportSlotRowMax; ++j)
                {
                    // The slot level comes from the table by row j and column i, before any saved
                    // slot data is applied.
                    int slotNumberLevel = tableManager.GetSlotNumberLevel(j, i);
                    DRDataSupportSlotInfo supportSlot = new DRDataSupportSlotInfo(slotNumberLevel);
                    supportSlotRow.Add(supportSlot);
                }
                this.SupportSlots.Add(supportSlotRow);
            }

            for(int i = 0 ; i < _supportSlotIDList.Count; ++i)
            {
                DRDataSupportSlot supportSlot = unitManager.GetSupportSlot(_supportSlotIDList[i]);
                int row = supportSlot.SlotRowNumber;
                int column = supportSlot.SlotColumnNumber;
                // The row and column stored on the slot decide where it goes in the grid, not its
                // place in the id list.
                this.SupportSlots[column][row].SetSuppotSlot(supportSlot);
                // Support units also add to Cost, and each one is registered on the party through
                // SupportUnitPartyAdd.
                if (_supportPlayerUnitIDList[i].HasValue)
                {
                    DRDataPlayerUnitInstance supportUnit = unitManager.PlayerUnitOwnedDict.DRGetValue(_supportPlayerUnitIDList[i].Value, true);
                    supportUnit.SupportUnitPartyAdd(this);
                    this.Cost += supportUnit.Cost;
                }
            }

            for(int i = 0 ; i < _possessionIDList.Count ; ++i)
            {
                // Possessions are added in the order the query returned them.
                DRDataPartyPossession possession = economyManager.GetPartyPossession(_possessionIDList[i]);
                this.PossessionList.Add(possession);
            }
        }
    }
}
