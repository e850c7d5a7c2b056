/*
 * Reads barrier settings for an enemy barrier action from the same enemy_skills row, converting
 * most stored integers with DBIntegerToFloat. It also derives the barrier's life and defense for a
 * given enemy level from a fixed base and two coefficients. InitializeFromDB must run before the
 * getters, since they use only the private fields it fills.
 */
using System;
using System.Data;
using System.Linq;
using Mono.Data.Sqlite;
using UnityEngine;
using DRData;

namespace DRData {
	// バリア
	public class DRDataActiveSkillActionEnemyBarrier : DRDataActiveSkillActionEnemy {
		public float EffectiveTime { get; private set; }
		public EBarrierPositionType BarrierPositionType { get; private set; }
		public float BarrierRadius { get; private set; }
		public float OffsetX { get; private set; }
		public float OffsetY { get; private set; }
		public float EffectSize { get; private set; }
		public bool IsEndlessEffectiveTime { get; private set; }
		/// <summary>
		/// Set to true when barrier_life_fixed is 0.
		/// </summary>
		public bool IsUnbreakable { get; private set; }
		/// <summary>
		/// Base values and coefficients for the life and defense formulas; the fixed bases stay raw
		/// integers while the coefficients are converted.
		/// </summary>
		private int _barrierLifeFixed;
		private float _barrierLifeCoefficient1;
		private float _barrierLifeCoefficient2;
		private int _barrierDefenseFixed;
		private float _barrierDefenseCoefficient1;
		private float _barrierDefenseCoefficient2;
		
		public DRDataActiveSkillActionEnemyBarrier(Int64 id) : base(id) {
		}
		
		public override void InitializeFromDB ()
		{
			base.InitializeFromDB();
			
			// enemy_skillsテーブルから追加の初期化
			DRDatabaseManager dbmanager = DRDatabaseManager.Instance;
			
			try
			{
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Length = 0;
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Append("SELECT effective_time , barrier_life_fixed , barrier_life_coefficient_1 , barrier_life_coefficient_2 , ");
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Append("barrier_defense_fixed , barrier_defense_coefficient_1 , barrier_defense_coefficient_2 , barrier_position_type , barrier_radius , ");
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Append("barrier_offset_x , barrier_offset_y , effect_size ");
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Append("FROM enemy_skills WHERE id = ");
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Append(this.ID);
				
				// Disposed explicitly after reading rather than by a using block.
				SqliteDataReader dataReader = dbmanager.ExecuteQuery(DRDataActiveSkillActionEnemy.CommandStatementBuilder.ToString());
				if ( dataReader.HasRows )
				{
					int idx = 0;

					dataReader.Read();
	
					// Kept as the raw integer so the zero test below runs before conversion.
					int effectiveTime = dataReader.GetInt32(idx++);
					
					_barrierLifeFixed = dataReader.GetInt32(idx++);
					_barrierLifeCoefficient1 = DRUtility.Data.DBIntegerToFloat(dataReader.GetInt32(idx++));
					_barrierLifeCoefficient2 = DRUtility.Data.DBIntegerToFloat(dataReader.GetInt32(idx++));
					_barrierDefenseFixed = dataReader.GetInt32(idx++);
					_barrierDefenseCoefficient1 = DRUtility.Data.DBIntegerToFloat(dataReader.GetInt32(idx++));
					_barrierDefenseCoefficient2 = DRUtility.Data.DBIntegerToFloat(dataReader.GetInt32(idx++));
					BarrierPositionType = (EBarrierPositionType)dataReader.GetInt32(idx++);
					BarrierRadius = DRUtility.Data.DBIntegerToFloat(dataReader.GetInt32(idx++));
					OffsetX = DRUtility.Data.DBIntegerToFloat(dataReader.GetInt32(idx++));
					OffsetY = DRUtility.Data.DBIntegerToFloat(dataReader.GetInt32(idx++));
					EffectSize = DRUtility.Data.DBIntegerToFloat(dataReader.GetInt32(idx++));

					// An effective_time of 0 marks an endless barrier; EffectiveTime then holds
					// the converted 0.
					EffectiveTime = DRUtility.Data.DBIntegerToFloat(effectiveTime);
					if ( effectiveTime == 0 ) {
						IsEndlessEffectiveTime = true;
					}
					else {
						IsEndlessEffectiveTime = false;
					}

					// With a zero base, GetBarrierLife also returns 0 at every level.
					if ( _barrierLifeFixed == 0 ) {
						IsUnbreakable = true;
					}
					else {
						IsUnbreakable = false;
					}
				}
				dataReader.Dispose();
				
			} catch (Exception) {
			}	
		}
		
		public override void LinkDataReferences ()
		{
			base.LinkDataReferences();

		}
		
		/// <summary>
		/// バリアの体力算出
		/// </summary>
		/// <param name='enemyLevel'>
		/// Enemy level.
		/// </param>
		public int GetBarrierLife(int enemyLevel)
		{
			// Base times the first coefficient, plus base times the second coefficient for each
			// level above 1, truncated to int. Example: base 1000, coefficients 1.0 and 0.1, level
			// 5: 1000 + 4 × 1000 × 0.1 = 1400.
			float result = 0f;
			result = ((float)_barrierLifeFixed * _barrierLifeCoefficient1) + 
				((float)(enemyLevel - 1) * (float)_barrierLifeFixed * _barrierLifeCoefficient2);
			return (int)result;
		}

		/// <summary>
		/// バリアの防御力算出
		/// </summary>
		/// <param name='enemyLevel'>
		/// Enemy level.
		/// </param>
		public int GetBarrierDefense(int enemyLevel)
		{
			float result = 0f;
			// Unlike life, the base is reduced by 1 and the first coefficient is added, not
			// multiplied. Example: base 11, coefficients 0.5 and 0.2, level 6: 10 + 0.5 + 5 × 0.2
			// × 10 = 20.5, truncated to 20.
			result = ((float)_barrierDefenseFixed - 1) + _barrierDefenseCoefficient1 + 
				((float)(enemyLevel - 1) * _barrierDefenseCoefficient2 * ((float)_barrierDefenseFixed - 1));
			return (int)result;
		}
	} // public class DRDataActiveSkillActionEnemyBarrier : DRDataActiveSkillActionEnemy
} // namespace DRData
