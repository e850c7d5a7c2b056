/*
 * Loads leader skill definitions from unit_leader_skills. A listing query reads each id and
 * leader_skill_type, CreateInstance picks the subclass, and the constructor calls
 * InitializeFromDB, whose base version fills the shared columns. Besides the passive flag, it
 * records LeaderOnly from the params JSON. Condition ids are resolved lazily through the skill
 * manager's leader condition lookup the first time Conditions is read, and the static
 * CommandStatementBuilder is cleared before every query built in it.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// Abstract, so concrete objects come from CreateInstance or subclass constructors.
	/// </summary>
	public abstract class DRDataLeaderSkill : ADRDatabaseInitializedData
	{
		/// <summary>
		/// The trailing space lets the single-id LoadFromDB append its WHERE clause.
		/// </summary>
		private static readonly string SELECT_ALL = "SELECT id , leader_skill_type FROM unit_leader_skills ";

		public ELeaderSkillType Type { get; protected set; }

		public string Name { get; protected set; }

		public string Description { get; protected set; }

		public EConditionType ConditionType { get; protected set; }
		
		/// <summary>
		/// Parsed from target_class; InitializeFromDB warns when the length differs from
		/// EUnitClass.NUM.
		/// </summary>
		public bool[] TargetClassFlags { get; protected set; }

		/// <summary>
		/// Parsed from target_trademark and checked against EUnitElement.NUM.
		/// </summary>
		public bool[] TargetElementFlags { get; protected set; }

		private List<DRDataLeaderSkillCondition> _conditions;
		/// <summary>
		/// A null list triggers LinkDataReferences on first read, so leader conditions must already
		/// be loaded in the manager; later reads return the cached list.
		/// </summary>
		public List<DRDataLeaderSkillCondition> Conditions { get { if (_conditions == null) { LinkDataReferences(); } return (_conditions); } }

		/// <summary>
		/// Null when unit_leader_skill_condition_ids is NULL, which makes Conditions empty.
		/// </summary>
		private long[] _conditionIds;
		public long[] DisableSkillIds { get; private set; }
		public bool IsPassive { get; private set; }
		/// <summary>
		/// True only when params has a "leader" key that parses as true; it stays false when params
		/// is missing.
		/// </summary>
		public bool LeaderOnly { get; private set; }

		/// <summary>
		/// The virtual call runs the most-derived override, so subclass fields are filled before
		/// the subclass constructor body runs.
		/// </summary>
		public DRDataLeaderSkill(long id) : base(id)
		{
			InitializeFromDB();
		}

		public override void InitializeFromDB()
		{
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			try
			{
				// The builder is static and shared, so it is reset before each query.
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT leader_skill_type , name , description , and_or , target_class , target_trademark , unit_leader_skill_condition_ids , unit_leader_skill_disable_ids ,  params ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM unit_leader_skills WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

				using (SqliteDataReader reader = dbManager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString()))
				{
					if (reader.HasRows)
					{
						int index = 0;
						reader.Read();
						// Reads follow the SELECT column order, and index advances after each
						// read, so the two must change together.
						Type					= (ELeaderSkillType) reader.GetInt32	(index); index++;
						Name					= reader.GetString		(index); index++;
						Description				= reader.GetString		(index); index++;
						ConditionType			= (EConditionType)		reader.GetInt32	(index); index++;
						// The flag columns have no NULL check; a NULL throws into the catch and
						// leaves the later fields unset.
						TargetClassFlags		= DRUtility.Data.BoolListStringToArray(reader.GetString(index)); index++;
						TargetElementFlags		= DRUtility.Data.BoolListStringToArray(reader.GetString(index)); index++;
						_conditionIds			= reader.IsDBNull(index) ? null : DRUtility.Data.StringCSVToLongArray(reader.GetString(index)); index++;
						DisableSkillIds			= reader.IsDBNull(index) ? null : DRUtility.Data.StringCSVToLongArray(reader.GetString(index)); index++;
						string paramStr			= reader.IsDBNull(index) ? null : reader.GetString(index); index++;
						// The as cast makes anything other than a string-keyed dictionary null,
						// and both setters below then return without change.
						var skillParams			= MiniJSON.Json.Deserialize(paramStr) as IDictionary<string, object>;
						SetPassiveSkill(skillParams);
						SetLeaderCondition(skillParams);
						// Mismatched lengths are only logged; the arrays are kept.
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
				DRDebug.LogError("Could not find database entry for DRDataLeaderSkill.id = " + ID);
				DRDebug.LogException(e);
			}
		}

		public override void LinkDataReferences()
		{
			// Assigned before the null check, so missing ids still give an empty, non-null list.
			_conditions = new List<DRDataLeaderSkillCondition>();
			if (_conditionIds == null)
			{
				return;
			}

			DRDataSkillManager manager = DRDataManager.Instance.SkillManager;
			foreach (long conditionId in _conditionIds)
			{
				var condition = manager.GetLeaderSkillCondition(conditionId);
				// Unresolved ids are skipped, so Conditions can be shorter than the id list.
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

			IsPassive	= skillParams.ContainsKey("passive") ? bool.Parse(skillParams["passive"].ToString()) : false;
		}
		
		public void SetLeaderCondition(IDictionary<string, object> skillParams)
		{
			if (skillParams == null)
			{
				return;
			}
			

			// bool.Parse accepts "true" or "false" in any letter case; other text throws, and the
			// catch in InitializeFromDB logs it.
			LeaderOnly	= skillParams.ContainsKey("leader") ? bool.Parse(skillParams["leader"].ToString()) : false;
		}

		public static void LoadFromDB(ref DRDataDictionary<long, DRDataLeaderSkill> leaderSkillDict)
		{
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			// Ids and types are gathered first and instances are built after the reader is
			// disposed, since each constructor runs its own queries.
			List<long> idList = new List<long>();
			List<ELeaderSkillType> list = new List<ELeaderSkillType>();
			try
			{
				using (SqliteDataReader reader = dbManager.ExecuteQuery(SELECT_ALL))
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							idList.Add(reader.GetInt64(0));
							list.Add((ELeaderSkillType) reader.GetInt32(1));
						}
					}
					else
					{
						DRDebug.LogWarning("No rows found in table 'unit_leader_skills'");
					}
				}
			}
			catch (Exception e)
			{
				DRDebug.LogError("Exception loading from database: unit_leader_skills");
				DRDebug.LogError("Query: " + SELECT_ALL);
				DRDebug.LogException(e);
			}

			// Rows read before an exception still get instances; a type with no case in
			// CreateInstance stores null.
			for (int i = 0; i < idList.Count; i++)
			{
				long id = idList[i];
				ELeaderSkillType type = list[i];
				leaderSkillDict.Add(id, CreateInstance(id, type));
			}
		}

		public static DRDataLeaderSkill LoadFromDB(long id)
		{
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			DRDataLeaderSkill result = null;
			try
			{
				StringBuilder queryBuilder = new StringBuilder(SELECT_ALL);
				// For example, id 7 gives "SELECT id , leader_skill_type FROM unit_leader_skills
				// WHERE id = 7 ".
				queryBuilder.AppendFormat("WHERE id = {0} ", id);
				using (SqliteDataReader reader = dbManager.ExecuteQuery(queryBuilder.ToString()))
				{
					if (reader.HasRows)
					{
						reader.Read();
						// Column 1 is leader_skill_type; the id in column 0 is not read.
						ELeaderSkillType type = (ELeaderSkillType) reader.GetInt32(1);

						result = CreateInstance(id, type);
					}
					else
					{
						DRDebug.LogWarning("LoadFromDB given id not found in 'unit_leader_skills'. id = " + id);
					}
				}
			}
			catch (Exception e)
			{
				DRDebug.LogError("Exception loading from database: unit_leader_skills");
				DRDebug.LogException(e);
			}

			return result;
		}

		/// <summary>
		/// Maps each of the 15 listed types to its subclass; any other value returns null.
		/// </summary>
		private static DRDataLeaderSkill CreateInstance(long id, ELeaderSkillType type)
		{
			DRDataLeaderSkill instance = null;
			switch (type)
			{
			case ELeaderSkillType.BuffParty:
				instance = new DRDataLeaderSkillBuffParty(id);
				break;
			case ELeaderSkillType.DamageReduction:
				instance = new DRDataLeaderSkillDamageReduction(id);
				break;
			case ELeaderSkillType.SkillGaugeExtension:
				instance = new DRDataLeaderSkillSkillGaugeExtension(id);
				break;
			case ELeaderSkillType.SkillGaugeCharge:
				instance = new DRDataLeaderSkillSkillGaugeCharge(id);
				break;
			case ELeaderSkillType.WaitReduction:
				instance = new DRDataLeaderSkillWaitReduction(id);
				break;
			case ELeaderSkillType.SkillGaugeChargeFromRecover:
				instance = new DRDataLeaderSkillSkillGaugeChargeFromRecover(id);
				break;
			case ELeaderSkillType.RecoverFromSkillResouce:
				instance = new DRDataLeaderSkillRecoverFromSkillResouce(id);
				break;
			case ELeaderSkillType.SuperRiseProbability:
				instance = new DRDataLeaderSkillSuperRiseProbability(id);
				break;
			case ELeaderSkillType.BuffLeader:
				instance = new DRDataLeaderSkillBuffLeader(id);
				break;
			case ELeaderSkillType.IncreaseAttackSkillDamage:
				instance = new DRDataLeaderSkillIncreaseAttackSkillDamage(id);
				break;
			case ELeaderSkillType.Endurance:
				instance = new DRDataLeaderSkillEndurance(id);
				break;
			case ELeaderSkillType.BuffPartyByHpRatio:
				instance = new DRDataLeaderSkillBuffPartyHpRatio(id);
				break;
			case ELeaderSkillType.SkillGaugeChargeFromNormalShot:
				instance = new DRDataLeaderSkillSkillGaugeChargeFromNormalShot(id);
				break;
			case ELeaderSkillType.CancelDecreaseShotChangeTime:
				instance = new DRDataLeaderSkillCancelDecreaseShotChangeTime(id);
				break;
			case ELeaderSkillType.IgnoreDamageDisadvantage:
				instance = new DRDataLeaderSkillIgnoreDamageDisadvantage(id);
				break;
			}

			return instance;
		}
	}
}
