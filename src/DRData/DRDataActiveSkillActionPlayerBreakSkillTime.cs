/*
 * Loads skill-break time data for a player skill. After the base fields, one query on the same
 * unit_skills row reads two target sets, a main one and a delay one. Each set has class flags,
 * element flags and a condition type, and the row also gives an optional drop magnification and a
 * delay time.
 */
using Mono.Data.Sqlite;
using System;

namespace DRData
{
	/// <summary>
	/// スキルブレイク時間付与のデータ.
	/// </summary>
	public class DRDataActiveSkillActionPlayerBreakSkillTime
	: DRDataActiveSkillActionPlayer
	{
		/// <summary>どのようなカード属性に作用させるか.</summary>
		public bool[] TargetElementFlags { get;private set; }
		/// <summary>どのようなカードカテゴリに作用させるか.</summary>
		public bool[] TargetClassFlags { get;private set; }
		/// <summary>作用対象が複数いる場合の妥当性の判定基準.</summary>
		public EConditionType ConditionType { get; protected set; }

		public int? DropMagnification { get; private set; }

		public bool[] DelayTargetElementFlags { get; private set; }
		public bool[] DelayTargetClassFlags { get; private set; }
		public EConditionType DelayConditionType { get; private set; }
		public float DelayTime { get; private set; }

		public DRDataActiveSkillActionPlayerBreakSkillTime(Int64 id) : base(id)
		{
		}

		public override void
		InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

			try
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.
				Append("SELECT target_class , target_trademark , target_number , addsub_value , ");
				ADRDatabaseInitializedData.CommandStatementBuilder.
				Append("extra_target_trademark , extra_target_class , extra_target_number , dec_turn ");
				ADRDatabaseInitializedData.CommandStatementBuilder.
				Append("FROM unit_skills WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.
				Append(ID);

				SqliteDataReader reader = databaseManager.ExecuteQuery
				                          (ADRDatabaseInitializedData.
				                           CommandStatementBuilder.ToString());

				if (reader.HasRows)
				{
					int readCount = 0;
					// The same two all-false arrays serve as the null fallback for both target
					// sets. When a main column and its delay column are both null, the two
					// properties share one array, so a write through one shows in the other.
					var falseCards = new Boolean[15];
					var falseElements = new Boolean[6];
					reader.Read();
					TargetClassFlags = reader.IsDBNull(readCount) ? falseCards : DRUtility.Data.BoolListStringToArray(reader.GetString(readCount));
					readCount++;
					TargetElementFlags = reader.IsDBNull(readCount) ? falseElements : DRUtility.Data.BoolListStringToArray(reader.GetString(readCount));
					readCount++;
					ConditionType = (EConditionType)(reader.IsDBNull(readCount) ? (int)EConditionType.Or : reader.GetInt32(readCount));
					readCount++;
					DropMagnification = reader.IsDBNull(readCount) ? 
					                    null : (int?)reader.GetInt32(readCount);
					readCount++;
					// The extra columns are selected element first, then class, the reverse of the
					// main pair, and each read here follows that order.
					DelayTargetElementFlags = reader.IsDBNull(readCount) ? falseElements : DRUtility.Data.BoolListStringToArray(reader.GetString(readCount));
					readCount++;
					DelayTargetClassFlags = reader.IsDBNull(readCount) ? falseCards : DRUtility.Data.BoolListStringToArray(reader.GetString(readCount));
					readCount++;
					// As with the main set, a null extra_target_number defaults to Or.
					DelayConditionType = (EConditionType)(reader.IsDBNull(readCount) ? (int)EConditionType.Or : reader.GetInt32(readCount));
					readCount++;
					// A null dec_turn gives a delay of 0; otherwise DBIntegerToFloat converts the
					// stored integer.
					DelayTime
					= reader.IsDBNull(readCount) ?
					  0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readCount));
					readCount++;
				}
				else
				{
					// Error
				}
				reader.Dispose();
			}
			catch (Exception)
			{
				// 例外.
			}
		}

		/// <summary>
		/// Nothing of this subclass is resolved at link time; only the base ActiveSkillList is.
		/// </summary>
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
		}
	}
}
