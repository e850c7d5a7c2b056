/*
 * Loads charge-skill data for a player skill. After the base fields, one query on the same
 * unit_skills row reads the target flags, the condition type, a charge amount and a presence flag.
 * From whether any target flags were given, it then derives IsUserOnly.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// チャージスキルのデータ.
	/// </summary>
	public class DRDataActiveSkillActionPlayerChargeSkill
	: DRDataActiveSkillActionPlayer
	{
		/// <summary>
		/// Set true only when both flag columns are null.
		/// </summary>
		public bool IsUserOnly { get; private set; }

		/// <summary>どのようなカード属性に作用させるか.</summary>
		public bool[] TargetElementFlags { get; private set; }
		/// <summary>どのようなカードカテゴリに作用させるか.</summary>
		public bool[] TargetClassFlags { get; private set; }
		/// <summary>作用対象が複数いる場合の妥当性の判定基準.</summary>
		public EConditionType ConditionType { get; protected set; }

		public int ChargeAmount { get; private set; }

		/// <summary>リーダー自身がチャージされるかどうか.</summary>
		public bool IsIncludeOneself { get; private set; }

		public DRDataActiveSkillActionPlayerChargeSkill(Int64 id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

			try
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.
				Append("SELECT target_class , target_trademark , target_number , recover , addsub_value ");
				ADRDatabaseInitializedData.CommandStatementBuilder.
				Append("FROM unit_skills WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.
				Append(ID);

				using (SqliteDataReader reader = databaseManager.ExecuteQuery
				                                 (ADRDatabaseInitializedData.
				                                  CommandStatementBuilder.ToString()))
				{
					if (reader.HasRows)
					{
						int readCount = 0;
						reader.Read();
						// Unlike the barrier-break and break-time records, null flag columns give
						// null here rather than all-false arrays, and IsUserOnly depends on that.
						TargetClassFlags = reader.IsDBNull(readCount) ? null : DRUtility.Data.BoolListStringToArray(reader.GetString(readCount));
						readCount++;
						TargetElementFlags = reader.IsDBNull(readCount) ? null : DRUtility.Data.BoolListStringToArray(reader.GetString(readCount));
						readCount++;
						ConditionType = (EConditionType)(reader.IsDBNull(readCount) ? (int)EConditionType.Or : reader.GetInt32(readCount));
						readCount++;
						// recover has no null check. A null there throws, and the catch leaves
						// ChargeAmount at 0 and IsIncludeOneself and IsUserOnly at false.
						ChargeAmount = reader.GetInt32(readCount);
						readCount++;
						// Only the presence of addsub_value counts: a stored 0 still sets this
						// true.
						IsIncludeOneself = reader.IsDBNull(readCount) ? false : true;
						readCount++;

						if (TargetClassFlags == null && TargetElementFlags == null)
							IsUserOnly = true;
						else IsUserOnly = false;
					}
					else
					{
						// Error
					}
				}
			}
			catch (Exception)
			{
				// 例外.
			}
		}

		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
		}
	}
}
