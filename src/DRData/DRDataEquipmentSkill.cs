/*
 * Loads equipment skill definitions from the equipment_skills table and builds one typed subclass
 * per row. LoadFromDB reads only each id and equipment_skill_type, and CreateInstance picks the
 * subclass. That subclass's constructor chain calls InitializeFromDB, whose override runs this
 * base version first to fill the shared columns and then its own query for type-specific columns.
 * Every query is built in the static CommandStatementBuilder, which each step clears before
 * appending. Conditions are resolved lazily through the skill manager the first time Conditions is
 * read.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// Abstract, so objects of this type only come from CreateInstance or a subclass constructor.
	/// </summary>
	public abstract class DRDataEquipmentSkill : ADRDatabaseInitializedData
	{
		/// <summary>
		/// The trailing space lets the single-id LoadFromDB append a WHERE clause directly.
		/// </summary>
		private static readonly string SELECT_ALL = "SELECT id , equipment_skill_type FROM equipment_skills ";

		public EEquipmentSkillType Type { get; protected set; }

		public string Name { get; protected set; }

		public string Description { get; protected set; }

		public EConditionType ConditionType { get; protected set; }
		
		/// <summary>
		/// One flag per unit class, parsed from target_class; InitializeFromDB warns when the
		/// length differs from EUnitClass.NUM.
		/// </summary>
		public bool[] TargetClassFlags { get; protected set; }

		/// <summary>
		/// One flag per unit element, parsed from target_trademark; InitializeFromDB compares the
		/// length with EUnitElement.NUM.
		/// </summary>
		public bool[] TargetElementFlags { get; protected set; }

		private List<DRDataEquipmentSkillCondition> _conditions;
		/// <summary>
		/// Built on first read: a null list triggers LinkDataReferences, so the manager's
		/// conditions must already be loaded. After that the cached list is returned, even when it
		/// is empty.
		/// </summary>
		public List<DRDataEquipmentSkillCondition> Conditions { get { if (_conditions == null) { LinkDataReferences(); } return (_conditions); } }

		/// <summary>
		/// Raw ids from equipment_skill_condition_ids; null when the column is NULL, which makes
		/// Conditions an empty list.
		/// </summary>
		private long[] _conditionIds;
		public long[] DisableSkillIds { get; private set; }
		public bool IsPassive { get; private set; }

		/// <summary>
		/// Calling the virtual InitializeFromDB here runs the most-derived override, so a
		/// subclass's fields are filled before its own constructor body runs.
		/// </summary>
		public DRDataEquipmentSkill(long id) : base(id)
		{
			InitializeFromDB();
		}

		public override void InitializeFromDB()
		{
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			try
			{
				// The builder is static and shared, so it is cleared before each query; subclass
				// overrides reuse it as soon as this method returns.
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT equipment_skill_type , name , description , and_or , target_class , target_trademark , equipment_skill_condition_ids , equipment_skill_disable_ids ,  params ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM equipment_skills WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

				using (SqliteDataReader reader = dbManager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString()))
				{
					if (reader.HasRows)
					{
						int index = 0;
						reader.Read();
						// Columns are read in the order of the SELECT above, and index advances
						// after each read, so adding or moving a column means changing both
						// together.
						Type					= (EEquipmentSkillType) reader.GetInt32	(index); index++;
						Name					= reader.GetString		(index); index++;
						Description				= reader.GetString		(index); index++;
						ConditionType			= (EConditionType)		reader.GetInt32	(index); index++;
						// target_class and target_trademark are read without a NULL check. A NULL
						// there throws and lands in the catch, leaving the later fields unset.
						TargetClassFlags		= DRUtility.Data.BoolListStringToArray(reader.GetString(index)); index++;
						TargetElementFlags		= DRUtility.Data.BoolListStringToArray(reader.GetString(index)); index++;
						_conditionIds			= reader.IsDBNull(index) ? null : DRUtility.Data.StringCSVToLongArray(reader.GetString(index)); index++;
						DisableSkillIds			= reader.IsDBNull(index) ? null : DRUtility.Data.StringCSVToLongArray(reader.GetString(index)); index++;
						string paramStr			= reader.IsDBNull(index) ? null : reader.GetString(index); index++;
						// The as cast turns any result that is not a string-keyed dictionary into
						// null, which SetPassiveSkill treats as having no parameters.
						var skillParams			= MiniJSON.Json.Deserialize(paramStr) as IDictionary<string, object>;
						SetPassiveSkill(skillParams);
						// These length checks only log; mismatched flag arrays are kept as read.
						if (TargetElementFlags != null && (TargetElementFlags.Length != (int) EUnitElement.NUM))
						{
							DRDebug.LogWarningFormat("[FATAL]ELEMENT && Data Mismatch!! id:{0}", ID);
						}

						if (TargetClassFlags != null && (TargetClassFlags.Length != (int) EUnitClass.NUM))
						{
							DRDebug.LogWarningFormat("[FATAL]CLASS && Data Mismatch!! id:{0}", ID);
						}
					}
					else
					{
						DRDebug.LogWarning("InitializeFromDB given id not found. id = " + ID);
					}
				}
			}
			catch (Exception e)
			{
				DRDebug.LogError("Could not find database entry for DRDataEquipmentSkill.id = " + ID);
				DRDebug.LogException(e);
			}
		}

		public override void LinkDataReferences()
		{
			// A fresh list is assigned before the null check, so a repeated call rebuilds it and a
			// missing id list still yields an empty, non-null list.
			_conditions = new List<DRDataEquipmentSkillCondition>();
			if (_conditionIds == null)
			{
				return;
			}

			DRDataSkillManager manager = DRDataManager.Instance.SkillManager;
			foreach (long conditionId in _conditionIds)
			{
				var condition = manager.GetEquipmentSkillCondition(conditionId);
				// Ids the manager does not resolve are skipped, so Conditions can hold fewer
				// entries than _conditionIds.
				if (condition != null)
				{
					_conditions.Add(condition);
				}
			}
		}

		public void SetPassiveSkill(IDictionary<string, object> skillParams)
		{
			if (skillParams == null)
			{
				return;
			}

			// bool.Parse accepts "true" or "false" in any letter case; other text throws
			// FormatException, which the catch in InitializeFromDB logs.
			IsPassive	= skillParams.ContainsKey("passive") ? bool.Parse(skillParams["passive"].ToString()) : false;
		}

		public static void LoadFromDB(ref DRDataDictionary<long, DRDataEquipmentSkill> equipmentSkillDict)
		{
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			// Ids and types are collected first, and instances are built only after the reader is
			// disposed, because each constructor runs its own queries.
			List<long> idList = new List<long>();
			List<EEquipmentSkillType> list = new List<EEquipmentSkillType>();
			try
			{
				using (SqliteDataReader reader = dbManager.ExecuteQuery(SELECT_ALL))
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							idList.Add(reader.GetInt64(0));
							list.Add((EEquipmentSkillType) reader.GetInt32(1));
						}
					}
					else
					{
						DRDebug.LogWarning("No rows found in table 'equipment_skills'");
					}
				}
			}
			catch (Exception e)
			{
				DRDebug.LogError("Exception loading from database: equipment_skills");
				DRDebug.LogError("Query: " + SELECT_ALL);
				DRDebug.LogException(e);
			}

			// Rows read before an exception are still instantiated. A type with no case in
			// CreateInstance yields null, and that null is stored as the value.
			for (int i = 0; i < idList.Count; i++)
			{
				long id = idList[i];
				EEquipmentSkillType type = list[i];
				equipmentSkillDict.Add(id, CreateInstance(id, type));
			}
		}

		public static DRDataEquipmentSkill LoadFromDB(long id)
		{
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			DRDataEquipmentSkill result = null;
			try
			{
				StringBuilder queryBuilder = new StringBuilder(SELECT_ALL);
				// For example, id 42 gives "SELECT id , equipment_skill_type FROM equipment_skills
				// WHERE id = 42 ".
				queryBuilder.AppendFormat("WHERE id = {0} ", id);
				using (SqliteDataReader reader = dbManager.ExecuteQuery(queryBuilder.ToString()))
				{
					if (reader.HasRows)
					{
						reader.Read();
						// Column 1 is equipment_skill_type; column 0 only repeats the requested
						// id.
						EEquipmentSkillType type = (EEquipmentSkillType) reader.GetInt32(1);

						result = CreateInstance(id, type);
					}
					else
					{
						DRDebug.LogWarning("LoadFromDB given id not found in 'equipment_skills'. id = " + id);
					}
				}
			}
			catch (Exception e)
			{
				DRDebug.LogError("Exception loading from database: equipment_skills");
				DRDebug.LogException(e);
			}

			return result;
		}

		/// <summary>
		/// Maps a skill type to its subclass; a type with no case returns null.
		/// </summary>
		private static DRDataEquipmentSkill CreateInstance(long id, EEquipmentSkillType type)
		{
			DRDataEquipmentSkill instance = null;
			switch (type)
			{
			case EEquipmentSkillType.BuffParty:
				instance = new DRDataEquipmentSkillBuffParty(id);
				break;
			case EEquipmentSkillType.SkillGaugeExtension:
				instance = new DRDataEquipmentSkillSkillGaugeExtension(id);
				break;
			case EEquipmentSkillType.SkillGaugeCharge:
				instance = new DRDataEquipmentSkillSkillGaugeCharge(id);
				break;
			case EEquipmentSkillType.WaitReduction:
				instance = new DRDataEquipmentSkillWaitReduction(id);
				break;
			case EEquipmentSkillType.SkillGaugeChargeFromRecover:
				instance = new DRDataEquipmentSkillSkillGaugeChargeFromRecover(id);
				break;
			case EEquipmentSkillType.SuperRiseProbability:
				instance = new DRDataEquipmentSkillSuperRiseProbability(id);
				break;
			case EEquipmentSkillType.Buff:
				instance = new DRDataEquipmentSkillBuff(id);
				break;
			case EEquipmentSkillType.IncreaseAttackSkillDamage:
				instance = new DRDataEquipmentSkillIncreaseAttackSkillDamage(id);
				break;
			}

			return instance;
		}
	}
}
