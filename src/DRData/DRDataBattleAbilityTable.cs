/*
 * Loads each enemy's HP-stage ability table from enemy_battle_abilities. The rows sharing one
 * group_id, ordered by numbering, form one DRDataBattleAbilityTable whose ID is that group id.
 * CreateInstance walks every row and appends each column to a parallel private list, so index i
 * describes row i, and it also sets the summary flags. SetDamageDown turns the row's JSON params
 * into a DamageDownAtBreak at the same index. LinkDataReferences then turns each index into an
 * HPAbilityDivision and a shoot-back gun set.
 */
using System;
using System.Collections.Generic;

using Mono.Data.Sqlite;
using MiniJSON;

namespace DRData
{
    /// <summary>
    /// Holds one HP stage's break-time damage reduction, built by SetDamageDown from a row's
    /// params.
    /// </summary>
    public struct DamageDownAtBreak
    {
        public int constant;
        public float ratio;
        public float time;

        public DamageDownAtBreak(float time, float ratio, int constant)
        {
            this.time = time;
            this.ratio = ratio;
            this.constant = constant;
        }

        /// <summary>
        /// Example: damage 100 with ratio 0.25 and constant 5 gives (int)25 - 5 = 20. Damage 10
        /// with the same values gives 2 - 5 = -3, which is returned as 0. The time field is not
        /// used here.
        /// </summary>
        public int Damage(int damage)
        {
            int result = (int)(damage * ratio) - constant;
            return 0 < result ? result : 0;
        }
    }

    public class DRDataBattleAbilityTable : ADRDatabaseInitializedData
    {
        #region Constructors

        public DRDataBattleAbilityTable(long id) : base(id)
        {
            // Both lists start empty and are filled only by LinkDataReferences.
            HPAbilityDivisionList = new List<DRDataBattleAbilityTable.HPAbilityDivision>();
            ShootBackGunSetList = new List<DRDataGunSet>();
        }

        #endregion


        #region Load From Database

        private static readonly string SELECT_ALL =
            "SELECT id , numbering , hp_percentage , battle_ability_set_id , transformation_element , transformation_weight , enemy_react_skill_group_id , enemy_penalty_skill_id , params " +
            "FROM enemy_battle_abilities ";

        /// <summary>
        /// Runs one query for the distinct group ids, then a separate query per group through
        /// LoadFromDB(groupID), storing each table under its group id. If the first query throws,
        /// the exception is caught and only the ids collected before it are loaded.
        /// </summary>
        public static void LoadFromDB(ref DRDataDictionary<long, DRDataBattleAbilityTable> _battleAbilityTableDict)
        {
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

            List<long> groupList = new List<long>();
            try
            {
                using (SqliteDataReader result = databaseManager.ExecuteQuery("SELECT DISTINCT group_id FROM enemy_battle_abilities"))
                {
                    if (result.HasRows)
                    {
                        while (result.Read())
                        {
                            long group_id = result.GetInt64(0);
                            groupList.Add(group_id);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

            // Groups are loaded one at a time, and each call reuses the shared builder.
            foreach (long id in groupList)
            {
                DRDataBattleAbilityTable data = LoadFromDB(id);

                _battleAbilityTableDict.Add(data.ID, data);
            }
        }

        /// <summary>
        /// Returns a linked table holding every row of one group, or null when the group has no
        /// rows or an exception is caught.
        /// </summary>
        public static DRDataBattleAbilityTable LoadFromDB(long groupID)
        {

            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            DRDataBattleAbilityTable data = null;
            try
            {
                data = null;

                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append(SELECT_ALL);
                CommandStatementBuilder.AppendFormat("WHERE group_id = {0} ORDER BY numbering", groupID); // 世代（Nthgen）に関わらず常に順序は 1, 2, 3 のつもり
                //sets strings into "CommandStatementBuilder"

                using (SqliteDataReader result = databaseManager.ExecuteQuery(CommandStatementBuilder.ToString()))
                {
                    // CreateInstance runs its own Read loop, so no row is consumed here before it.
                    // ORDER BY numbering makes the list indexes follow numbering.
                    if (result.HasRows)
                    {
                        data = CreateInstance(result, groupID);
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

        /// <summary>
        /// Consumes every remaining row of the reader. Each row adds exactly one element to each of
        /// the nine private lists, which keeps them index-aligned.
        /// </summary>
        private static DRDataBattleAbilityTable CreateInstance(SqliteDataReader reader, long groupID)
        {
            DRDataBattleAbilityTable data = new DRDataBattleAbilityTable(groupID);

            // These count rows with a null element or a null weight. After the loop they are
            // compared with the list counts to decide HasElementTransformation.
            int emptyElementTransformationCount = 0;
            int emptyWeightTransformationCount = 0;

            while (reader.Read())
            {
                int i = 0;
                long id = reader.GetInt64(i++);
                int numbering = reader.GetInt32(i++);
                float hpRatio = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(i++));
                long battleAbilitySetID = reader.GetInt64(i++);
                int? transformationElement = reader.IsDBNull(i) ? null : (int?)reader.GetInt32(i); i++;
                int? transformationWeight = reader.IsDBNull(i) ? null : (int?)reader.GetInt32(i); i++;
                long? enemyReactSkillGroupID = reader.IsDBNull(i) ? null : (long?)reader.GetInt64(i); i++;
                long? enemyPenaltySkillID = reader.IsDBNull(i) ? null : (long?)reader.GetInt64(i); i++;
                string jsonString = reader.IsDBNull(i) ? null : reader.GetString(i); i++;

                // A penalty skill id of 0 is stored as null, so both null and 0 mean no penalty
                // skill and neither one sets HasPenaltySkill.
                if (enemyPenaltySkillID != null && (long)enemyPenaltySkillID == 0)
                {
                    enemyPenaltySkillID = null;
                }
                
                data._id.Add(id);
                data._numbering.Add(numbering);
                data._hpRatio.Add(hpRatio);
                data._abilitySetID.Add(battleAbilitySetID);
                data._transformationElement.Add(transformationElement);
                data._transformationWeight.Add(transformationWeight);
                data._enemyReactSkillGroupID.Add(enemyReactSkillGroupID);
                data._enemyPenaltySkillID.Add(enemyPenaltySkillID);

                // 属性変化の有無チェック
                if (transformationElement == null) emptyElementTransformationCount++;
                if (transformationWeight == null) emptyWeightTransformationCount++;

                // HasReactSkill and HasPenaltySkill become true if any row of the group has the
                // id, and once true they stay true.
                if (enemyReactSkillGroupID != null && data.HasReactSkill == false)
                {
                    data.HasReactSkill = true;
                }
                if (enemyPenaltySkillID != null && data.HasPenaltySkill == false)
                {
                    data.HasPenaltySkill = true;
                }

                // When the params don't deserialize to a dictionary, the as cast gives null and
                // SetDamageDown adds the neutral entry.
                var abilityParams = Json.Deserialize(jsonString) as IDictionary<string, object>;


                SetDamageDown(data, abilityParams);
            }

            // Example: in three rows, element is null in all three and weight is null in two,
            // giving counts 3 and 2 against list sizes of 3, so the flag is true. Only rows with
            // both columns null everywhere give false.
            if (emptyElementTransformationCount == data._transformationElement.Count
                && emptyWeightTransformationCount == data._transformationWeight.Count)
            {
                // 属性変化が無い場合は false
                data.HasElementTransformation = false;
            }
            else
            {
                data.HasElementTransformation = true;
            }

            return data;
        }
        
        #endregion


        #region Class

        /// <summary>
        /// One HP stage of the table, built by LinkDataReferences from a single row. Every property
        /// is set once in the constructor.
        /// </summary>
        public class HPAbilityDivision
        {
            private DRDataBattleAbilitySet _battleAbilitySet;

            public HPAbilityDivision(int numbering, float hpRatio, DRDataBattleAbilitySet abilitySet, EElement? transformationElement, int? transformationWeight, List<DRDataEnemyReactSkill> reactSkillList, DRDataEnemyPenaltySkill penaltySkill, DamageDownAtBreak damageDownAtBreak)
            {
                Numbering = numbering;
                HPRatio = hpRatio;
                _battleAbilitySet = abilitySet;
                TransformationElement = transformationElement;
                TransformationWeight = transformationWeight;
                EnemyReactSkillList = reactSkillList;
                EnemyPenaltySkill = penaltySkill;
                DamageDown = damageDownAtBreak;
            }


            public int Numbering { get; private set; }

            public float HPRatio { get; private set; }

            /// <summary>
            /// Reads through to the set's BattleAbilityList, so it reflects whatever linking that
            /// set has had. It is null when the division was built without a set.
            /// </summary>
            public List<DRDataBattleAbility> AbilityList
            {
                get
                {
                    return _battleAbilitySet == null ? null
                          : _battleAbilitySet.BattleAbilityList;
                }
            }

            public EElement? TransformationElement { get; private set; }

            public int? TransformationWeight { get; private set; }

            public List<DRDataEnemyReactSkill> EnemyReactSkillList { get; private set; }

            public DRDataEnemyPenaltySkill EnemyPenaltySkill { get; private set; }

            public DamageDownAtBreak DamageDown { get; private set; }

            public void CheckWeaponData()
            {
                if (AbilityList != null)
                {
                    foreach (var ability in AbilityList)
                    {
                        if (ability.GunSet != null)
                        {
                            var gunList = ability.GunSet.GunList;
                        }
                    }
                }
            }

        }
        #endregion


        #region Property

        public List<DRDataBattleAbilityTable.HPAbilityDivision> HPAbilityDivisionList { get; private set; }

        public List<DRDataGunSet> ShootBackGunSetList { get; private set; }

        public bool HasElementTransformation { get; private set; }

        public bool HasReactSkill { get; private set; }

        public bool HasPenaltySkill { get; private set; }

        #endregion


        #region ADRDatabaseInitializedData implements

        public override void InitializeFromDB()
        { }

        /// <summary>
        /// Rebuilds both lists from the parallel row lists. Index i of HPAbilityDivisionList and
        /// index i of ShootBackGunSetList refer to the same row. ShootBackGunSetList holds null for
        /// a row without shoot-back data.
        /// </summary>
        public override void LinkDataReferences()
        {
            HPAbilityDivisionList.Clear();
            ShootBackGunSetList.Clear();

            DRDataUnitManager unitManager = DRDataManager.Instance.UnitManager;
            DRDataSkillManager skillManager = DRDataManager.Instance.SkillManager;

            DRDataEnemyShootBack enemyShootBack = null;
            DRDataGunSet gunSet = null;

            long? enemReactGroupId = null;
            List<DRDataEnemyReactSkill> reactList = null;
            List<long> counterAttackIDList = null;
            for (int i = 0; i < _abilitySetID.Count; i++)
            {
                // リアクションスキル
                enemReactGroupId = _enemyReactSkillGroupID[i];
                // Reset for each row so a row without a react group doesn't inherit the previous
                // row's list.
                reactList = null;
                if (enemReactGroupId != null)
                {
                    counterAttackIDList = skillManager.GetEnemyCounterAttackIDList((long)enemReactGroupId);
                    // An empty id list leaves reactList null, so a division gets either null or a
                    // non-empty list, never an empty one.
                    if (counterAttackIDList.Count > 0) reactList = new List<DRDataEnemyReactSkill>();

                    for (int j = 0; j < counterAttackIDList.Count; j++)
                    {
                        DRDataEnemyReactSkill enemyReactSkill = skillManager.GetEnemyReactSkill(counterAttackIDList[j]);
                        reactList.Add(enemyReactSkill);
                    }
                }

                // ペナルティスキル
                DRDataEnemyPenaltySkill enemyPenaltySkill = null;
                long? enemyPenaltySkillID = _enemyPenaltySkillID[i];
                if (enemyPenaltySkillID != null)
                {
                    enemyPenaltySkill = skillManager.GetEnemyPenaltySkill((long)enemyPenaltySkillID);
                }

                // The stored int element is cast to EElement only when present. The damage-down
                // entry at the same index comes from SetDamageDown.
                HPAbilityDivisionList.Add(new DRDataBattleAbilityTable.HPAbilityDivision(_numbering[i],
                                                                                         _hpRatio[i],
                                                                                         unitManager.GetBattleAbilitySet(_abilitySetID[i]),
                                                                                         _transformationElement[i] == null ? null : (EElement?)(EElement)_transformationElement[i],
                                                                                         _transformationWeight[i],
                                                                                         reactList,
                                                                                         enemyPenaltySkill,
                                                                                         _damageDownAtBreak[i]));

                // 反撃
                gunSet = null;
                // The shoot-back lookup uses the row's own id, not the group id that serves as
                // this table's ID.
                enemyShootBack = unitManager.GetEnemyShootBack(_id[i]);
                if (enemyShootBack != null)
                {
                    gunSet = enemyShootBack.ShootBackGunSet;
                }

                ShootBackGunSetList.Add(gunSet);
            }
        }

        #endregion


        #region internal Methods

        /// <summary>
        /// Appends exactly one DamageDownAtBreak per call, which keeps the damage list aligned with
        /// the other row lists. Null params give time 0, ratio 1 and constant 0, which leave
        /// non-negative damage unchanged.
        /// </summary>
        private static void SetDamageDown(DRDataBattleAbilityTable data, IDictionary<string, object> abilityParams)
        {
            if ( abilityParams == null )
            {
                data._damageDownAtBreak.Add(new DamageDownAtBreak(0.0f, 1.0f, 0));
                return;
            }

            // データが存在しない場合は、攻撃がそのまま通るように設定
            float ratio = abilityParams.ContainsKey("damage_down_ratio") ? float.Parse(abilityParams["damage_down_ratio"].ToString()) : 1000f;
            // Ratio and time are stored in thousandths: damage_down_ratio 250 gives 0.25 and
            // damage_down_time 3000 gives 3.0. A missing ratio key defaults to 1000, which gives
            // 1.0.
            float damageDownRatio = ratio / 1000f;

            float time = abilityParams.ContainsKey("damage_down_time") ? float.Parse(abilityParams["damage_down_time"].ToString()) / 1000f : 0.0f;
            // The constant is used as given, with no scaling, and a missing key gives 0.
            int damageDownConstant = abilityParams.ContainsKey("damage_down_constant") ? int.Parse(abilityParams["damage_down_constant"].ToString()) : 0;

            data._damageDownAtBreak.Add(new DamageDownAtBreak(time, damageDownRatio, damageDownConstant));
        }

        #endregion

        #region internal Fields

        /// <summary>
        /// Holds one entry per row, in numbering order. These lists are filled by CreateInstance
        /// and read by index in LinkDataReferences.
        /// </summary>
        private List<long> _id = new List<long>();

        private List<int> _numbering = new List<int>();

        private List<float> _hpRatio = new List<float>();

        private List<long> _abilitySetID = new List<long>();

        private List<int?> _transformationElement = new List<int?>();

        private List<int?> _transformationWeight = new List<int?>();

        private List<long?> _enemyReactSkillGroupID = new List<long?>();

        private List<long?> _enemyPenaltySkillID = new List<long?>();

	    private List<DamageDownAtBreak> _damageDownAtBreak = new List<DamageDownAtBreak>();

        #endregion
    }

    /// <summary>
    /// 行動妨害スキル
    /// </summary>
    public abstract class DRDataEnemyPenaltySkill : ADRDatabaseInitializedData
    {
        /// <summary>
        /// InitializeFromDB is virtual, so this call runs the most derived override, and each
        /// subclass override shown first runs this base version. All of this happens before the
        /// subclass constructor body runs.
        /// </summary>
        public DRDataEnemyPenaltySkill(long id) : base(id)
        {
            InitializeFromDB();
        }

        public EPenaltyType PenaltyType { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }

        /// <summary>
        /// Reads the penalty kind, name and description of the row whose id equals ID. With no
        /// matching row, the properties keep their defaults.
        /// </summary>
        public override void InitializeFromDB()
        {
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            try
            {
                // The shared builder is emptied first. Subclasses reuse it for their second query
                // only after this method returns.
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT penalty_kind , name , description ");
                CommandStatementBuilder.Append("FROM enemy_penalty_skills WHERE id = ");
                CommandStatementBuilder.Append(ID);

                SqliteDataReader result = databaseManager.ExecuteQuery(CommandStatementBuilder.ToString());
                if (result.HasRows)
                {
                    int i = 0;

                    result.Read();

                    // penalty_kind is stored as an integer and cast directly to EPenaltyType.
                    this.PenaltyType = (EPenaltyType)result.GetInt32(i++);
                    this.Name = result.GetString(i++);
                    this.Description = result.GetString(i++);
                }

                result.Dispose();
                result = null;
            }
            catch (Exception ex)
            {
            }
        }

        public override void LinkDataReferences()
        { }
    }

    /// <summary>
    /// 行動妨害スキル：呪い（武器変更）
    /// </summary>
    public class DRDataEnemyPenaltySkillCurse : DRDataEnemyPenaltySkill
    {
        /// <summary>
        /// 武器Set
        /// </summary>
        public DRDataGunSet GunSet { get; private set; }

        //------------------------
        //DB登録値
        //------------------------
        private long _weaponSetID;

        public DRDataEnemyPenaltySkillCurse(long id) : base(id)
        {
        }

        /// <summary>
        /// Runs the base query first, then a second query on the same row for weapon_set_id. That
        /// value stays 0 when no row matches or an exception is caught.
        /// </summary>
        public override void InitializeFromDB()
        {
            base.InitializeFromDB();

            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            try
            {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT weapon_set_id ");
                CommandStatementBuilder.Append("FROM enemy_penalty_skills WHERE id = ");
                CommandStatementBuilder.Append(ID);
                

                SqliteDataReader result = databaseManager.ExecuteQuery(CommandStatementBuilder.ToString());
                if (result.HasRows)
                {
                    int i = 0;

                    result.Read();

                    this._weaponSetID = result.GetInt64(i++);
                }

                result.Dispose();
                result = null;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// GunSet is assigned only here, so it stays null until LinkDataReferences is called after
        /// construction.
        /// </summary>
        public override void LinkDataReferences()
        {
            DRDataWeaponManager weaponManager = DRDataManager.Instance.WeaponManager;
            this.GunSet = weaponManager.GetGunSet(this._weaponSetID);
        }
    }






    /// <summary>
    /// 行動妨害スキル：灼熱（ダメージ増加）
    /// </summary>
    public class DRDataEnemyPenaltySkillHeat : DRDataEnemyPenaltySkill
    {
        public DRDataEnemyPenaltySkillHeat(long id) : base(id)
        {
        }

        public float ShotDamageRatio { get; private set; }

        /// <summary>
        /// Adds the shot_damage_ratio column, converted by DRUtility.Data.DBIntegerToFloat, after
        /// the base fields are read.
        /// </summary>
        public override void InitializeFromDB()
        {
            base.InitializeFromDB();

            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            try
            {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT shot_damage_ratio ");
                CommandStatementBuilder.Append("FROM enemy_penalty_skills WHERE id = ");
                CommandStatementBuilder.Append(ID);
                

                SqliteDataReader result = databaseManager.ExecuteQuery(CommandStatementBuilder.ToString());
                if (result.HasRows)
                {
                    int i = 0;

                    result.Read();

                    this.ShotDamageRatio = DRUtility.Data.DBIntegerToFloat(result.GetInt32(i++));
                }

                result.Dispose();
                result = null;
            }
            catch (Exception ex)
            {
            }
        }

        public override void LinkDataReferences()
        { }
    }
}
