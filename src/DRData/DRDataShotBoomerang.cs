/*
 * Adds boomerang settings to the common shot data. After the base class has read the shared
 * columns, InitializeFromDB runs a second query on the same row for effect, range and multi-hit
 * timing. Its Effect property hides DRDataShot.Effect, so code that holds the object as a
 * DRDataShot reads the base value.
 */
using System;
using Mono.Data.Sqlite;
using UnityEngine;

namespace DRData
{
	#region DRDataShotBoomerang
	/// <summary>ブーメラン弾のショットデータを参照するクラス。</summary>
	public class DRDataShotBoomerang : DRDataShot
	{
		/// <summary>ブーメラン弾演出種別。</summary>
		public EShotBoomerangEffect Effect
		{
			get;
			protected set;
		}

		/// <summary>弾の射程距離。</summary>
		public float Range
		{
			get;
			protected set;
		}

		/// <summary>複数回対象を捕捉するか。</summary>
		public bool IsMultihit
		{
			get;
			protected set;
		}

		/// <summary>複数回対象に当てる、等間隔の測定時間。</summary>
		public float MultihitInterval
		{
			get;
			protected set;
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		public DRDataShotBoomerang(long id) : base(id)
		{
		}

		#region ADRDatabaseInitializedData
		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		public override void InitializeFromDB()
		{
			// The base read runs first and uses CommandStatementBuilder, which is then reset for
			// this query.
			base.InitializeFromDB();

			DRDatabaseManager drDatabaseManager		= DRDatabaseManager.Instance;

			// Exceptions are caught and dropped, leaving the boomerang fields at their defaults.
			try
			{
				CommandStatementBuilder.Length						= 0;
				CommandStatementBuilder.Append("SELECT effect_shot , range , multi_hit , multi_hit_decision_time FROM shots WHERE id = ");
				CommandStatementBuilder.Append(ID);

				var reader = drDatabaseManager.ExecuteQuery(CommandStatementBuilder.ToString());
				{
					if (reader.HasRows)
					{
						var index	= 0;

						//	集める
						reader.Read();
						// As in the base class, only the first integer of effect_shot is used,
						// here as a boomerang effect kind.
						Effect = (EShotBoomerangEffect)(DRUtility.Data.StringCSVToIntArray(reader.GetString(index)))[0];	index++;
						Range = reader.IsDBNull(index) ? 0.0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));	index++;
						// NULL columns give no multi-hit and a zero interval.
						IsMultihit = reader.IsDBNull(index) ? false : DRUtility.Data.DBIntegerToBool(reader.GetInt32(index));	index++;
						MultihitInterval = reader.IsDBNull(index) ? 0.0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));	index++;
					}
				}
				reader.Dispose();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
		}
		#endregion
	}
	#endregion
}
