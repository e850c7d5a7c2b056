/*
 * Loads battle ability rows from the battle_abilities table and turns their stored ids into object
 * references. CreateInstance builds an instance from a row and keeps the raw skill, gun set and
 * servant ids in private fields. LinkDataReferences later resolves those ids through the data
 * manager's skill, weapon and unit managers. The bulk loader fills a dictionary without linking,
 * so its objects keep a null Skill, a null GunSet and an empty ServantList until
 * LinkDataReferences runs. The single-id loader links at once.
 */
using System;
using System.Collections.Generic;

using Mono.Data.Sqlite;

namespace DRData
{
    public class DRDataBattleAbility : ADRDatabaseInitializedData
    {
        #region Constructors

        public DRDataBattleAbility(long id) : base(id)
        {
            ServantList = new List<DRDataServant>();
        }

        #endregion


        #region Load From Database

        private static readonly string SELECT_ALL =
            "SELECT id , priority , count , enemy_skill_id , weapon_id , servant_ids , need_seconds " +
            "FROM battle_abilities ";

        public static void LoadFromDB(ref DRDataDictionary<long, DRDataBattleAbility> _battleAbilityDict)
        {
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            try
            {
                // Any exception from the query, a read or the dictionary add ends the whole loop.
                // Rows already added stay in the dictionary and the remaining rows are skipped.
                using (SqliteDataReader result = databaseManager.ExecuteQuery(SELECT_ALL))
                {
                    if (result.HasRows)
                    {
                        while (result.Read())
                        {
                            DRDataBattleAbility data = CreateInstance(result);
                            data.InitializeFromDB();

                            _battleAbilityDict.Add(data.ID, data);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        public static DRDataBattleAbility LoadFromDB(long id)
        {
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            DRDataBattleAbility data = null;
            try
            {
                data = null;

                // Setting Length to 0 empties the shared static builder, so no text from an
                // earlier query is carried into this one.
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append(SELECT_ALL);
                CommandStatementBuilder.AppendFormat("WHERE id = {0} ", id);

                using (SqliteDataReader result = databaseManager.ExecuteQuery(CommandStatementBuilder.ToString()))
                {
                    if (result.HasRows)
                    {
                        // Only the first matching row is read. data stays null when no row matches
                        // or when the query throws.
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

        private static DRDataBattleAbility CreateInstance(SqliteDataReader reader)
        {
            // Columns are read by position, so i must follow the SELECT_ALL column order. Each
            // nullable column is checked with IsDBNull before it is read, and i is advanced after
            // it.
            int i = 0;

            DRDataBattleAbility data = new DRDataBattleAbility(reader.GetInt64(i++));
            data.Priority = reader.GetInt32(i++);
            data.Count = reader.GetInt32(i++);
            data._enemySkillID = reader.IsDBNull(i) ? null : (long?)reader.GetInt64(i); i++;
            data._gunSetID = reader.IsDBNull(i) ? null : (long?)reader.GetInt64(i); i++;
            // A null servant_ids column leaves the array null, which LinkDataReferences treats as
            // having no servants.
            data._servantIDArray = reader.IsDBNull(i) ? null : DRUtility.Data.StringCSVToLongArray(reader.GetString(i));  i++;
            data.SkillTime = reader.IsDBNull(i) ? null : (float?)DRUtility.Data.DBIntegerToFloat(reader.GetInt32(i));  i++;

            return data;
        }

        #endregion


        #region Property

        public int Priority { get; private set; }

        public int Count { get; private set; }

        public DRDataActiveSkillEnemy Skill { get; private set; }

        public DRDataGunSet GunSet { get; private set; }

        public List<DRDataServant> ServantList { get; private set; }

        public float? SkillTime { get; private set; }

        #endregion


        #region ADRDatabaseInitializedData implements

        public override void InitializeFromDB()
        { }

        public override void LinkDataReferences()
        {
            // Clearing first lets LinkDataReferences run again without duplicating servants.
            ServantList.Clear();

            DRDataUnitManager unitManager;
            int i;

            Skill = _enemySkillID == null ? null : DRDataManager.Instance.SkillManager.GetEnemyActiveSkill((long)_enemySkillID);

            GunSet = _gunSetID == null ? null : DRDataManager.Instance.WeaponManager.GetGunSet((long)_gunSetID);

            if (_servantIDArray != null)
            {
                unitManager = DRDataManager.Instance.UnitManager;
                // One entry is added per array element, in column order, so a repeated id produces
                // a repeated entry.
                for (i = 0; i < _servantIDArray.Length; i++)
                {
                    ServantList.Add(unitManager.GetServant(_servantIDArray[i]));
                }
            }
        }

        #endregion


        #region internal Fields

        private long? _enemySkillID;

        private long? _gunSetID;

        private long[] _servantIDArray;

        #endregion
    }
}
