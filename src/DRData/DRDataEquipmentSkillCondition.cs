/*
 * Holds one row of equipment_skill_conditions: optional per-element and per-class flag arrays plus
 * an and/or rule, and tests a player unit against them. Instances are built only from query rows
 * by CreateInstance, either all at once into a dictionary or one at a time by id. InitializeFromDB
 * and LinkDataReferences do nothing, because the constructor receives every value.
 */
using System;
using System.Text;
using System.Linq;
using Mono.Data.Sqlite;

namespace DRData
{
    public class DRDataEquipmentSkillCondition : ADRDatabaseInitializedData
	{
		/// <summary>
		/// Null when target_class is NULL, in which case the class test always passes.
		/// </summary>
		public bool[] TargetClassFlags { get; protected set; }
		
		public bool[] TargetElementFlags { get; protected set; }
		
		/// <summary>
		/// Decides how the element and class results are combined in IsMetCondition.
		/// </summary>
		public EConditionType		Condition { get; protected set; }

		/// <summary>
		/// CreateInstance reads these columns by index in this order, so element flags
		/// (target_trademark) come before class flags.
		/// </summary>
		private static readonly string SELECT_ALL = "SELECT id , target_trademark , target_class , and_or FROM equipment_skill_conditions ";

		public DRDataEquipmentSkillCondition(long id, bool[] targetClass, bool[] targetElement, EConditionType type) : base(id)
		{
			TargetClassFlags = targetClass;
			TargetElementFlags = targetElement;
			Condition = type;
		}

		public override void InitializeFromDB()
		{
		}

		public override void LinkDataReferences()
		{
		}

		/// <summary>
		/// Returns false for a null unit, or for an element or class value outside its flag array;
		/// otherwise it combines the two tests by Condition.
		/// </summary>
		public bool IsMetCondition(DRDataPlayerUnitInstance unit)
		{
			if (unit == null)
			{
				return (false);
			}

			bool elementConditionMet = true;
			if (TargetElementFlags != null)
			{
				// Enum values are read as 1-based, so element 1 uses flag 0. An element of 0, or
				// one past the array length, is out of range and gives false.
				int index = ((int) unit.Element) - 1;
				if (index < 0 || index >= TargetElementFlags.Count())
				{
					DRDebug.LogWarning("DRDataUnit.Element not valid");
					return (false);
				}
				// Example: flags [true, false, true] with element 2 give index 1, so the element
				// test is false.
				elementConditionMet = TargetElementFlags[index];
			}

			bool classConditionMet = true;
			if (TargetClassFlags != null)
			{
				int index = ((int) unit.Class) - 1;
				if (index < 0 || index >= TargetClassFlags.Count())
				{
					DRDebug.LogWarning("DRDataUnit.Class not valid");
					return (false);
				}
				classConditionMet = TargetClassFlags[index];
			}

			// And is also the result for any Condition value other than And or Or.
			bool value = elementConditionMet && classConditionMet;
			switch (Condition)
			{
			case EConditionType.And:
					value = elementConditionMet && classConditionMet;
					break;
			case EConditionType.Or:
					// Example: an element test of false and a class test of true give false under
					// And but true under Or.
					value = elementConditionMet || classConditionMet;
					break;
			}

			return (value);
		}

		public static void LoadFromDB(ref DRDataDictionary<long, DRDataEquipmentSkillCondition> equipmentSkillConditionDict)
		{
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			try
			{
				using (SqliteDataReader reader = dbManager.ExecuteQuery(SELECT_ALL))
				{
					if (reader.HasRows)
					{
						// Each row becomes one entry keyed by its id; a failure partway through
						// keeps the entries already added.
						while (reader.Read())
						{
							DRDataEquipmentSkillCondition entry = CreateInstance(reader);
							equipmentSkillConditionDict.Add(entry.ID, entry);
						}
					}
					else
					{
						DRDebug.LogWarning("No rows found in table equipment_skill_conditions");
					}
				}
			}
			catch (Exception e)
			{
				DRDebug.LogError("DRDataEquipmentSkillCondition::LoadAllFromDB() failed on query: " + SELECT_ALL);
				DRDebug.LogException(e);
			}
		}

		public static DRDataEquipmentSkillCondition LoadFromDB(long id)
		{
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			DRDataEquipmentSkillCondition result = null;
			try
			{
				StringBuilder queryBuilder = new StringBuilder(SELECT_ALL);
				queryBuilder.AppendFormat("WHERE id = {0} ", id);
				using (SqliteDataReader reader = dbManager.ExecuteQuery(queryBuilder.ToString()))
				{
					if (reader.HasRows)
					{
						reader.Read();
						result = CreateInstance(reader);
					}
					else
					{
						DRDebug.LogWarning("LoadFromDB given id not found in equipment_skill_conditions. id = " + id);
					}
				}
			}
			catch (Exception e)
			{
				DRDebug.LogError("Exception loading from database: equipment_skill_conditions");
				DRDebug.LogException(e);
			}

			return (result);
		}

		private static DRDataEquipmentSkillCondition CreateInstance(SqliteDataReader reader)
		{
			int index							= 0;
			long id 							= reader.GetInt64	(index); index++;
			// NULL columns give null arrays, which IsMetCondition treats as no restriction.
			bool[] targetElement				= reader.IsDBNull(index) ? null : DRUtility.Data.BoolListStringToArray(reader.GetString(index)); index++;
			bool[] targetClass					= reader.IsDBNull(index) ? null : DRUtility.Data.BoolListStringToArray(reader.GetString(index)); index++;
			EConditionType condition			= (EConditionType)		reader.GetInt32	(index); index++;

			// The constructor takes class then element, the reverse of the read order above.
			DRDataEquipmentSkillCondition entry = new DRDataEquipmentSkillCondition(id, targetClass, targetElement, condition);
			return (entry);
		}
	}
}
