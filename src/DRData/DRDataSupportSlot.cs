/*
 * Loads one support-slot row from user_support_slot_units by ID, keeping the party id, an optional
 * unit id and the 1-based row and column. LinkDataReferences then resolves the party and the unit
 * through the unit manager, so it must run after the constructor's load.
 */
using Mono.Data.Sqlite;
using System;
using System.Linq;
namespace DRData {
    public class DRDataSupportSlot : ADRDatabaseInitializedData {
        public DRDataSupportSlot(long id) : base(id) {
            this.InitializeFromDB();
        }

        public DRDataParty Party { get; private set; }
        public DRDataPlayerUnitInstance PlayerUnit { get; private set; }

        /// <summary>
        /// スロット行番号 手動スロットに依存、先頭を1とする
        /// </summary>
        /// <value>スロット行番号</value>
        public int SlotRowNumber { get; private set; }

        /// <summary>
        /// スロット列番号 手動スロットに依存、先頭を1とする
        /// </summary>
        /// <value>スロット列番号</value>
        public int SlotColumnNumber { get; private set; }

        // インスタンス変数

        private long _partyId;
        /// <summary>
        /// Null when the row's user_unit_id is NULL, in which case LinkDataReferences leaves
        /// PlayerUnit null.
        /// </summary>
        private long? _playerUnitId;

        /// <summary>
        /// DBから初期化を行う
        /// </summary>
        public override void InitializeFromDB() {
            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            try {
                // The shared static builder is emptied before the query is assembled.
                DRDataSupportSlot.CommandStatementBuilder.Length = 0;
                DRDataSupportSlot.CommandStatementBuilder.Append("SELECT user_party_id , user_unit_id , slot_row_number , slot_column_number ");
                DRDataSupportSlot.CommandStatementBuilder.Append("FROM user_support_slot_units WHERE id = ");
                DRDataSupportSlot.CommandStatementBuilder.Append(this.ID);

                using (SqliteDataReader reader = dbManager.ExecuteQuery(DRDataSupportSlot.CommandStatementBuilder.ToString())) {
                    // With no row or any exception the ids keep their defaults, so linking looks
                    // up party 0 and leaves PlayerUnit null.
                    if (reader.HasRows) {
                        // Reads follow the SELECT column order through a running index.
                        Int32 column = 0;
                        reader.Read();
                        this._partyId = reader.GetInt64(column++);
                        this._playerUnitId = reader.IsDBNull(column) ? (long?)null : reader.GetInt64(column);
                        column++;
                        this.SlotRowNumber = reader.GetInt32(column++);
                        this.SlotColumnNumber = reader.GetInt32(column++);
                    } else {
                        return;
                    }
                }
            } catch (Exception) {
                return;
            }
        }

        /// <summary>
        /// マスターデータとの紐付け
        /// </summary>
        public override void LinkDataReferences() {
            var manager = DRDataManager.Instance.UnitManager;
            // パーティ
            this.Party = manager.GetPlayerParty(_partyId);
            // ユニット
            this.PlayerUnit
                = !_playerUnitId.HasValue
                ? null : manager.GetPlayerUnitOwned(_playerUnitId.Value, true);
        }
    }
}
