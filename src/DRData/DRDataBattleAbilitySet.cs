/*
 * Loads battle ability sets, where each set is a list of battle ability ids stored in one
 * comma-separated column, and links those ids to DRDataBattleAbility objects. CreateInstance
 * parses the column into an array and passes it to the constructor. LinkDataReferences resolves
 * each id through the unit manager into BattleAbilityList. The bulk loader only creates and stores
 * sets, so their lists stay empty until LinkDataReferences is called. The single-id loader links
 * immediately.
 */
using System;
using System.Collections.Generic;

using Mono.Data.Sqlite;

namespace DRData
{
    public class DRDataBattleAbilitySet : ADRDatabaseInitializedData
    {
        #region Constructors

        public DRDataBattleAbilitySet(long id, long[] abilityIDs) : base(id)
        {
            // BattleAbilityList starts empty and is filled only by LinkDataReferences.
            _abilityIDArray = abilityIDs;
            BattleAbilityList = new List<DRDataBattleAbility>();
        }

        #endregion


        #region Load From Database

        private static readonly string SELECT_ALL =
            "SELECT id , battle_ability_ids " +
            "FROM battle_ability_sets ";

        /// <summary>
        /// Loads all sets without linking; a duplicate id or read error is logged and leaves a
        /// partial dictionary.
        /// </summary>
        public static void LoadFromDB(ref DRDataDictionary<long, DRDataBattleAbilitySet> _battleAbilitySetDict)
        {
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            try
            {
                using (SqliteDataReader result = databaseManager.ExecuteQuery(SELECT_ALL))
                {
                    if (result.HasRows)
                    {
                        while (result.Read())
                        {
                            DRDataBattleAbilitySet data = CreateInstance(result);
                            data.InitializeFromDB();

                            _battleAbilitySetDict.Add(data.ID, data);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Builds SELECT_ALL plus a WHERE on id in the shared builder and reads the first matching
        /// row. It returns a linked set, or null when no row matches or an exception is caught.
        /// </summary>
        public static DRDataBattleAbilitySet LoadFromDB(long id)
        {
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            DRDataBattleAbilitySet data = null;
            try
            {
                data = null;

                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append(SELECT_ALL);
                CommandStatementBuilder.AppendFormat("WHERE id = {0} ", id);

                using (SqliteDataReader result = databaseManager.ExecuteQuery(CommandStatementBuilder.ToString()))
                {
                    if (result.HasRows)
                    {
                        result.Read();
                        data = CreateInstance(result);
                        data.InitializeFromDB();
                        data.LinkDataReferences();
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return data;
        }

        private static DRDataBattleAbilitySet CreateInstance(SqliteDataReader reader)
        {
            int i = 0;
            // Column 0 is the set id and column 1 is the battle_ability_ids text, matching the
            // SELECT_ALL order.
            long id = reader.GetInt64(i++);
            long[] abilityIDArray = DRUtility.Data.StringCSVToLongArray(reader.GetString(i++));

            return new DRDataBattleAbilitySet(id, abilityIDArray);
        }

        #endregion


        #region Property

        public List<DRDataBattleAbility> BattleAbilityList { get; private set; }

        #endregion


        #region ADRDatabaseInitializedData implements

        public override void InitializeFromDB()
        { }

        public override void LinkDataReferences()
        {
            // Clearing first keeps repeated linking from appending the same abilities twice.
            BattleAbilityList.Clear();

            if (_abilityIDArray != null)
            {
                DRDataUnitManager unitManager = DRDataManager.Instance.UnitManager;

                // One entry is added per array element, in array order, so a repeated id yields a
                // repeated entry.
                foreach (long abilityID in _abilityIDArray)
                {
                    BattleAbilityList.Add(unitManager.GetBattleAbility(abilityID));
                }
            }
        }

        #endregion


        #region internal Fields

        /// <summary>
        /// Set once by the constructor. LinkDataReferences reads it, and a null array leaves
        /// BattleAbilityList empty.
        /// </summary>
        private long[] _abilityIDArray;

        #endregion
    }
}
