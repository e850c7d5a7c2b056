/*
 * Loads enemy definitions from the enemies table in two phases. CreateInstance reads one row by
 * fixed column position into stats, nullable tuning values and raw IDs. LinkDataReferences later
 * turns those IDs into a gun set, drop sets, a doped unit, a battle ability table, a resistance
 * list and voice lists sorted by type, all fetched through DRDataManager. The bulk LoadFromDB only
 * creates and initializes, so the caller must link afterwards; the single-id overload creates,
 * initializes and links at once. GetParametersForLevel and the voice lookups depend on these
 * loaded and linked values.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Mono.Data.Sqlite;
using UnityEngine;

namespace DRData
{
	public class DRDataEnemyUnit : DRDataUnit
	{
		// enemy template ID
		private long _templateID;

		// ID needed for linking reference with other data
		private long? _battleAbilityTableID;
        private long? _deathDropSetID;
		private long? _deathDropDopedUnitID;
		private long? _damageDropSetID;
        private long? _gunSetID;

        // other data referenced
        private DRDataDropSet _onDeathDropSet;
        private DRDataDropSet _onDamageDropSet;
		private DRDataDopedUnit _onDeathDropDopedUnit;

        // resistance data
        private long _resistanceSetID;

        // voice data
        private long? _voiceSetID;
        /// <summary>
        /// Filled in the constructor with an empty list for every EVoiceType value, so linking and
        /// GetVoiceList always find a list for a defined type.
        /// </summary>
        private DRDataDictionary<EVoiceType, List<DRDataVoice>> _voiceListDict;

        public DRDataEnemyUnit(long id)
			: base(id)
		{

			ResistanceValues = new List<DRDataEnemyResistanceValues>();

            _voiceListDict = new DRDataDictionary<EVoiceType, List<DRDataVoice>>();
            foreach (EVoiceType voiceType in Enum.GetValues(typeof(EVoiceType)))
            {
                _voiceListDict[voiceType] = new List<DRDataVoice>();
            }
        }

		/// <summary>
		/// Column order must match the index-based reads in CreateInstance exactly. The trailing
		/// space lets LoadFromDB(long) append a WHERE clause directly.
		/// </summary>
		private static readonly string SELECT_ALL = "SELECT id , base_unit_id , model_size , hp , attack , defense , hp_calculate_1 , hp_calculate_2 , attack_calculate_1 , attack_calculate_2 , defense_calculate_1 , defense_calculate_2 , enemy_battle_ability_id , move_type , move_speed , move_type_time , move_type_stop , drop_on_death_id , doping_unit_id , drop_on_hit_id , weapon_set_id , ellipse_radius_sin , ellipse_radius_cos , is_counterattack , is_invalid_penetrating , is_forced_battle_schedule , resistance_set_id , voice_set_id , params FROM enemies ";

		#region public properties
		/// <summary>
		/// Size of the unit.
		/// </summary>
		public EUnitSize Size { get; protected set; }

		/// <summary>
		/// Base HP.
		/// </summary>
		public int HPBase { get; protected set; }

		/// <summary>
		/// Base attack.
		/// </summary>
		public int AttackBase { get; protected set; }

		/// <summary>
		/// Base defense.
		/// </summary>
		public int DefenseBase { get; protected set; }

		/// <summary>
		/// First HP calculation factor.
		/// </summary>
		public float HPCalcFactor1 { get; protected set; }

		/// <summary>
		/// Second HP calculation factor.
		/// </summary>
		public float HPCalcFactor2 { get; protected set; }

		/// <summary>
		/// First attack calculation factor.
		/// </summary>
		public float AttackCalcFactor1 { get; protected set; }

		/// <summary>
		/// Second attack calculation factor.
		/// </summary>
		public float AttackCalcFactor2 { get; protected set; }

		/// <summary>
		/// First defense calculation factor.
		/// </summary>
		public float DefenseCalcFactor1 { get; protected set; }

		/// <summary>
		/// Second defense calculation factor.
		/// </summary>
		public float DefenseCalcFactor2 { get; protected set; }

		/// <summary>
		/// Movement type.
		/// </summary>
		public EMovementType? MovementType { get; protected set; }

		/// <summary>
		/// Speed.
		/// </summary>
		public float? Speed { get; protected set; }

		/// <summary>
		/// Rest time.
		/// </summary>
		public float? RestTime { get; protected set; }

		/// <summary>
		/// Move time.
		/// </summary>
		public float? MoveTime { get; protected set; }

		/// <summary>
		/// Used for interpolation.
		/// </summary>
		public float? EllipseRadiusSin { get; protected set; }

		/// <summary>
		/// Used for interpolation.
		/// </summary>
		public float? EllipseRadiusCos { get; protected set; }

		/// <summary>
		/// Does the enemy counterattack.
		/// </summary>
		public bool IsCanCounter { get; protected set; }

		/// <summary>
		/// Does attack override enemy guard?
		/// </summary>
		public bool IsInvalidPenetrating { get; protected set; }

		/// <summary>
		/// Forced battle schedule?
		/// </summary>
		public bool IsForcedBattleSchedule { get; protected set; }

		/// <summary>
		/// List of on death drops.
		/// </summary>
		public List<DRDataDrop> OnDeathDropList
		{
			// Null when the enemy has no death drop set, or before linking.
			get { return _onDeathDropSet == null ? null : _onDeathDropSet.DropList; }
		}

		/// <summary>
		/// Data playerUnitMaster to drop when enemy dies
		/// </summary>
		public DRDataPlayerUnitBase OnDeathDropPlayerUnitMaster
		{
			get { return _onDeathDropDopedUnit == null  ? null : _onDeathDropDopedUnit.Unit; }
		}

		/// <summary>
		/// List of drop on damage timings.
		/// </summary>
		public List<DRDataDrop> OnDamageDropList
		{
			get { return _onDamageDropSet == null ? null : _onDamageDropSet.DropList; }
		}

		/// <summary>
		/// Gets the battle ability table.
		/// </summary>
		/// <value>The battle ability table.</value>
		public DRDataBattleAbilityTable BattleAbilityTable { get; protected set; }
        #endregion

		/// <summary>
		/// Collection of enemy stats and compatibilities.
		/// </summary>
        public List<DRDataEnemyResistanceValues> ResistanceValues
        {
            get;
            protected set;
        }


		/// <summary>
		/// damage limit
		/// </summary>
		/// <value>The damage limit.</value>
		public int? DamageLimit { get; protected set; }

		/// <summary>
		/// calcs params for the unit at the specified level.
		/// </summary>
		public void GetParametersForLevel(int level, out int hp, out int attack, out int defense)
		{
			// Example: HPBase 100, factors 1.0 and 0.1, level 5 gives 100*1.0 + 4*100*0.1 = 140;
			// at level 1 the second term is zero. The cast truncates toward zero.
			hp = (int)(HPBase * HPCalcFactor1 + (level - 1) * HPBase * HPCalcFactor2);
			attack = (int)(AttackBase * AttackCalcFactor1 + (level - 1) * AttackBase * AttackCalcFactor2);
			// Defense scales from DefenseBase - 1 in both terms: DefenseBase 11, factors 1.0 and
			// 0.5, level 3 gives 10*1.0 + 2*(0.5*10) = 20.
			defense = (int)((DefenseBase - 1) * DefenseCalcFactor1 + (level - 1) * (DefenseCalcFactor2 * (DefenseBase - 1)));
		}

		#region public methods
		/// <summary>
		/// Initialize the enemy unit.
		/// </summary>
		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			// further initialization happens during linking phase
		}

		/// <summary>
		/// Links the enemy unit.
		/// </summary>
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();

			DRDataManager dataMgr = DRDataManager.Instance;
			DRDataUnitManager unitMgr = dataMgr.UnitManager;

			// Clearing first keeps repeated linking from duplicating the resistance entries.
			ResistanceValues.Clear();

			// link to unit base data
			UnitBase = DRDataManager.Instance.UnitManager.UnitBaseDict.DRGetValue(_templateID, true);

            // linking drop set IDs to data
            GunSet = _gunSetID == null ? null : dataMgr.WeaponManager.GetGunSet(_gunSetID.Value);
            _onDeathDropSet = _deathDropSetID == null ? null : unitMgr.GetDropSet(_deathDropSetID.Value);
            _onDamageDropSet = _damageDropSetID == null ? null : unitMgr.GetDropSet(_damageDropSetID.Value);
            BattleAbilityTable = _battleAbilityTableID == null ? null : unitMgr.GetBattleAbilityTable(_battleAbilityTableID.Value);
            _onDeathDropDopedUnit = _deathDropDopedUnitID == null ? null : unitMgr.GetDopedUnit(_deathDropDopedUnitID.Value);

			// A null result, which means no rows for this set ID, leaves ResistanceValues empty.
			List<DRDataEnemyResistanceValues> resistList = unitMgr.GetEnemyResistanceValueSet(_resistanceSetID, false);
            if (resistList != null)
            {
                // AddRange copies the references into this enemy's own list, so the Clear above
                // never empties the list stored in the unit manager.
                ResistanceValues.AddRange(resistList);
            }

            if (_voiceSetID != null)
            {
                List<DRDataVoice> voiceList = unitMgr.GetUnitVoices(_voiceSetID.Value);
                for (int iVoice = 0; iVoice < voiceList.Count; iVoice++)
                {
                    // Every defined EVoiceType already has a list from the constructor, so this
                    // check only drops voices whose Type falls outside the enum's defined values.
                    if (_voiceListDict.ContainsKey(voiceList[iVoice].Type) == true)
                    {
                        _voiceListDict[voiceList[iVoice].Type].Add(voiceList[iVoice]);
                    }
                }
            }
            
		}


        /// <summary>
        /// Returns the stored list itself for known types, so changes made by the caller affect
        /// this enemy. For any other type it returns a new empty list.
        /// </summary>
        public List<DRDataVoice> GetVoiceList(EVoiceType voiceType)
        {
            if (_voiceListDict.ContainsKey(voiceType) == true)
            {
                return _voiceListDict[voiceType];
            }

            return new List<DRDataVoice>();
        }

        public DRDataVoice GetVoiceRandom(EVoiceType voiceType)
        {
            List<DRDataVoice> result = GetVoiceList(voiceType);
            if (0 < result.Count)
            {
                // Random.Range with int arguments excludes the upper bound, so the index runs from
                // 0 to Count - 1.
                return result[UnityEngine.Random.Range(0, result.Count)];
            }

            return null;
        }

		/// <summary>
		/// Does nothing before linking, because BattleAbilityTable is only set in
		/// LinkDataReferences.
		/// </summary>
		public void CheckWeapons()
		{
			if (BattleAbilityTable != null)
			{
				foreach (DRDataBattleAbilityTable.HPAbilityDivision hpAbilityDivision in BattleAbilityTable.HPAbilityDivisionList)
				{
					hpAbilityDivision.CheckWeaponData();
				}
			}
		}

		/// <summary>
		/// Enemies are initialized but not linked here. One try wraps the whole loop, so an
		/// exception on a row stops the load but keeps the enemies already added.
		/// </summary>
		public static void LoadFromDB(ref DRDataDictionary<long, DRDataEnemyUnit> _enemyUnitDict )
		{
			DRDatabaseManager databaseMgr = DRDatabaseManager.Instance;

			try
			{
                using (Mono.Data.Sqlite.SqliteDataReader reader = databaseMgr.ExecuteQuery(SELECT_ALL))
                {
                    if (reader.HasRows == true)
                    {
                        while (reader.Read() == true)
                        {
                            // instantiate a new character
                            DRDataEnemyUnit curEnemy = CreateInstance(reader);

                            curEnemy.InitializeFromDB();
                            _enemyUnitDict.Add(curEnemy.ID, curEnemy);
                        }
                    }
                    else
                    {
                        DRDebug.Log("no enemies found in database");
                    }
                }
			}
            catch (Exception e)
            {
				DRDebug.LogError("no enemies table found in database" + e.ToString());
			}
		}

		/// <summary>
		/// Reads only the first matching row. Returns null when no row matches or when the query
		/// throws.
		/// </summary>
		public static DRDataEnemyUnit LoadFromDB(long id)
		{
			DRDatabaseManager databaseMgr = DRDatabaseManager.Instance;

			DRDataEnemyUnit foundEnemy = null;

			try
			{
				// Setting Length to 0 clears text left over from any earlier query before this one
				// is built.
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append(SELECT_ALL);
				CommandStatementBuilder.AppendFormat("WHERE id = {0} ", id);
				using (Mono.Data.Sqlite.SqliteDataReader reader = databaseMgr.ExecuteQuery(CommandStatementBuilder.ToString()))
				{
					if (reader.HasRows == true)
					{
						reader.Read();
						foundEnemy = CreateInstance(reader);
						foundEnemy.InitializeFromDB();
						foundEnemy.LinkDataReferences();
					}
				}
			}
			catch (Exception e)
			{
				DRDebug.LogError("no enemies table found in database" + e.ToString());
			}

			return foundEnemy;
		}

        /// <summary>
        /// columnIdx walks the columns in SELECT_ALL order; each read is followed by an increment,
        /// so adding or reordering a column means changing both places together.
        /// </summary>
        private static DRDataEnemyUnit CreateInstance(SqliteDataReader reader)
        {
            int columnIdx = 0;

            DRDataEnemyUnit curEnemy = new DRDataEnemyUnit(reader.GetInt64(columnIdx++));
            curEnemy._templateID = reader.GetInt64(columnIdx); columnIdx++;
            curEnemy.Size = (EUnitSize)reader.GetInt32(columnIdx); columnIdx++;
            curEnemy.HPBase = reader.GetInt32(columnIdx); columnIdx++;
            curEnemy.AttackBase = reader.GetInt32(columnIdx); columnIdx++;
            curEnemy.DefenseBase = reader.GetInt32(columnIdx); columnIdx++;
            curEnemy.HPCalcFactor1 = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(columnIdx)); columnIdx++;
            curEnemy.HPCalcFactor2 = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(columnIdx)); columnIdx++;
            curEnemy.AttackCalcFactor1 = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(columnIdx)); columnIdx++;
            curEnemy.AttackCalcFactor2 = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(columnIdx)); columnIdx++;
            curEnemy.DefenseCalcFactor1 = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(columnIdx)); columnIdx++;
            curEnemy.DefenseCalcFactor2 = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(columnIdx)); columnIdx++;
            curEnemy._battleAbilityTableID = reader.IsDBNull(columnIdx) ? null : (long?)reader.GetInt64(columnIdx); columnIdx++;
            curEnemy.MovementType = reader.IsDBNull(columnIdx) ? null : (EMovementType?)reader.GetInt32(columnIdx); columnIdx++;
            curEnemy.Speed = reader.IsDBNull(columnIdx) ? null : (float?)DRUtility.Data.DBIntegerToFloat(reader.GetInt32(columnIdx)); columnIdx++;
            // Following the SELECT order, move_type_time goes into MoveTime and move_type_stop
            // into RestTime.
            curEnemy.MoveTime = reader.IsDBNull(columnIdx) ? null : (float?)DRUtility.Data.DBIntegerToFloat(reader.GetInt32(columnIdx)); columnIdx++;
            curEnemy.RestTime = reader.IsDBNull(columnIdx) ? null : (float?)DRUtility.Data.DBIntegerToFloat(reader.GetInt32(columnIdx)); columnIdx++;
            curEnemy._deathDropSetID = reader.IsDBNull(columnIdx) ? null : (long?)reader.GetInt64(columnIdx); columnIdx++;
            curEnemy._deathDropDopedUnitID = reader.IsDBNull(columnIdx) ? null : (long?)reader.GetInt64(columnIdx); columnIdx++;
            curEnemy._damageDropSetID = reader.IsDBNull(columnIdx) ? null : (long?)reader.GetInt64(columnIdx); columnIdx++;
			curEnemy._gunSetID = reader.IsDBNull(columnIdx) ? null : (long?)reader.GetInt64(columnIdx); columnIdx++;
            curEnemy.EllipseRadiusSin = reader.IsDBNull(columnIdx) ? null : (float?)DRUtility.Data.DBIntegerToFloat(reader.GetInt32(columnIdx)); columnIdx++;
            curEnemy.EllipseRadiusCos = reader.IsDBNull(columnIdx) ? null : (float?)DRUtility.Data.DBIntegerToFloat(reader.GetInt32(columnIdx)); columnIdx++;
            // NULL flags default to false.
            curEnemy.IsCanCounter = reader.IsDBNull(columnIdx) ? false : DRUtility.Data.DBIntegerToBool(reader.GetInt32(columnIdx)); columnIdx++;
            curEnemy.IsInvalidPenetrating = reader.IsDBNull(columnIdx) ? false : DRUtility.Data.DBIntegerToBool(reader.GetInt32(columnIdx)); columnIdx++;
            curEnemy.IsForcedBattleSchedule = reader.IsDBNull(columnIdx) ? false : DRUtility.Data.DBIntegerToBool(reader.GetInt32(columnIdx)); columnIdx++;
            curEnemy._resistanceSetID = reader.GetInt64(columnIdx); columnIdx++;
            curEnemy._voiceSetID = reader.IsDBNull(columnIdx) ? null : (long?)reader.GetInt64(columnIdx); columnIdx++;

            string paramsString = reader.IsDBNull(columnIdx) ? null : reader.GetString(columnIdx); columnIdx++;
            // If params is not a JSON object, the cast yields null and DamageLimit stays null.
            IDictionary<string, object> paramsDict = MiniJSON.Json.Deserialize(paramsString) as IDictionary<string, object>;
            curEnemy.DamageLimit = null;
            if( paramsDict != null )
            {
                string dmgLimitText = paramsDict.ContainsKey("damage_limit") ? paramsDict["damage_limit"].ToString() : string.Empty;
                // Example: {"damage_limit": 5000} gives the text "5000" and a limit of 5000; a
                // missing key gives an empty string and a null limit.
                curEnemy.DamageLimit = dmgLimitText == string.Empty ? null : (int?)( int.Parse(dmgLimitText) );
            }
            
            return curEnemy;
        }
		#endregion
	}
}
