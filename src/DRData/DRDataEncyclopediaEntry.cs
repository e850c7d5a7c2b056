/*
 * Builds one collection-record entry per unit by merging the user's saved records with the full
 * unit list. LoadFromDB first reads user_unit_records, then adds an Undiscovered entry with Trusty
 * 0 for every base_unit_id in units that has no record yet. The player unit object is attached
 * only later by LinkDataReferences, so it stays null until the unit manager has loaded its units
 * and linking runs.
 */
using System;

namespace DRData
{
    public class DRDataEncyclopediaEntry : ADRDatabaseInitializedData
    {
        /// <summary>
        /// Raw unit ID kept from construction until LinkDataReferences resolves it to PlayerUnit.
        /// </summary>
        private long _unitID;

        public DRDataEncyclopediaEntry(long base_unit_id, ECollectionStatus status, int trusty)
            : base(base_unit_id)
        {
            // the unit is only linked later, once all units are loaded
            _unitID = base_unit_id;

            CollectionStatus = status;
            Trusty = trusty;
        }

        #region public properties
        public DRDataPlayerUnitBase PlayerUnit { get; private set; }
        public ECollectionStatus CollectionStatus { get; private set; }
        public int Trusty { get; private set; }
        #endregion


        #region public methods
        public void UpdateTrusty( int value )
        {
            Trusty = value;
        }
        #endregion


        #region ADRDatabaseInitializedData override
        public override void InitializeFromDB()
        {
        }

        /// <summary>
        /// Must run after player unit bases are loaded, because it resolves _unitID through the
        /// unit manager; before that, PlayerUnit is null.
        /// </summary>
        public override void LinkDataReferences()
        {
            PlayerUnit = DRDataManager.Instance.UnitManager.GetPlayerUnitBase(_unitID);
        }


        /// <summary>
        /// Both queries share one try, so an exception in the first query also skips the second and
        /// leaves the dictionary holding only the entries added so far.
        /// </summary>
        public static void LoadFromDB(ref DRDataDictionary<long, DRDataEncyclopediaEntry> encyclopediaEntryDict)
        {
            DRDatabaseManager databaseMgr = DRDatabaseManager.Instance;
            try
            {
                using (Mono.Data.Sqlite.SqliteDataReader reader = databaseMgr.ExecuteQuery("SELECT base_unit_id , status , trusty FROM user_unit_records "))
                {
                    if (reader.HasRows == true)
                    {

                        while (reader.Read() == true)
                        {
                            long base_unit_id = reader.GetInt64(0);
                            ECollectionStatus status = (ECollectionStatus)reader.GetInt32(1);
                            int trusty = reader.GetInt32(2);
                            DRDataEncyclopediaEntry entry = new DRDataEncyclopediaEntry(base_unit_id, status, trusty);
                            encyclopediaEntryDict.Add(entry.ID, entry);
                        }
                    }
                    else
                    {
                        DRDebug.Log("no encyclopedia_entries_table entries found on database");
                    }
                }

                using (Mono.Data.Sqlite.SqliteDataReader reader = databaseMgr.ExecuteQuery("SELECT DISTINCT base_unit_id FROM units "))
                {
                    if (reader.HasRows == true)
                    {

                        while (reader.Read() == true)
                        {
                            long base_unit_id = reader.GetInt64(0);
                            // Checking for an existing key keeps a saved record from being
                            // replaced by the Undiscovered default; units that appear several
                            // times are reduced by DISTINCT.
                            if (encyclopediaEntryDict.ContainsKey(base_unit_id) == false)
                            {
                                DRDataEncyclopediaEntry entry = new DRDataEncyclopediaEntry(base_unit_id, ECollectionStatus.Undiscovered, 0);
                                encyclopediaEntryDict.Add(entry.ID, entry);
                            }
                        }
                    }
                    else
                    {
                        DRDebug.Log("no encyclopedia_entries_table entries found on database");
                    }
                }


            }
            catch( Exception e )
            {
                DRDebug.LogError("encyclopedia_entries table not found in database" + e.ToString());
            }
        }
        #endregion
    }
}
