/*
 * Adds barrier-break targeting to a player skill record. After the base class fills the shared
 * fields, a second query on the same unit_skills row reads the class and element flag lists, the
 * condition type and an optional drop magnification.
 */
using Mono.Data.Sqlite;
using System;

namespace DRData
{
	public class DRDataActiveSkillActionPlayerBarrierBreak : DRDataActiveSkillActionPlayer
	{
		/// <summary>どのようなカード属性に作用させるか.</summary>
		public bool[] TargetElementFlags { get;private set; }
		/// <summary>どのようなカードカテゴリに作用させるか.</summary>
		public bool[] TargetClassFlags { get;private set; }
		/// <summary>作用対象が複数いる場合の妥当性の判定基準.</summary>
		public EConditionType ConditionType { get; protected set; }

		public int? DropMagnification { get;private set; }

		public DRDataActiveSkillActionPlayerBarrierBreak(Int64 id) : base(id)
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
				Append("SELECT target_class , target_trademark , target_number , addsub_value ");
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
						// Null flag columns fall back to all-false arrays, 15 class entries and 6
						// element entries. The arrays are made fresh on each call, so no two
						// instances share one.
						var falseCards = new Boolean[15];
						var falseElements = new Boolean[6];
						reader.Read();
						// target_class feeds TargetClassFlags and target_trademark feeds
						// TargetElementFlags, following the SELECT column order.
						TargetClassFlags = reader.IsDBNull(readCount) ? falseCards : DRUtility.Data.BoolListStringToArray(reader.GetString(readCount));
						readCount++;
						TargetElementFlags = reader.IsDBNull(readCount) ? falseElements : DRUtility.Data.BoolListStringToArray(reader.GetString(readCount));
						readCount++;
						// A null target_number defaults to Or (one of class and element is needed).
						ConditionType = (EConditionType)(reader.IsDBNull(readCount) ? (int)EConditionType.Or : reader.GetInt32(readCount));
						readCount++;
						// A null addsub_value stays null, so a missing magnification can be told
						// apart from 0.
						DropMagnification = reader.IsDBNull(readCount) ? 
						                    null : (int?)reader.GetInt32(readCount);
						readCount ++;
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

		/// <summary>
		/// Only delegates to the base, which resolves ActiveSkillList.
		/// </summary>
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
		}
	}
}
