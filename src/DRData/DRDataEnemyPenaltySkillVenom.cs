/*
 * Adds poison damage-over-time parameters to an enemy penalty skill. InitializeFromDB first runs
 * the base initialization, then builds a query for this ID in the shared static statement builder,
 * reads the five dot_ columns of the first matching row, and converts each stored integer to a
 * float. When no row matches or the query throws, the five values keep their default of 0.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
    /// <summary>敵ペナルティスキル(毒)のデータクラス</summary>
    public class DRDataEnemyPenaltySkillVenom : DRDataEnemyPenaltySkill
    {
        public DRDataEnemyPenaltySkillVenom(long id)
            : base(id)
        {
        }
        
        #region フィールド・プロパティ
    
        #region 外部参照不可
        
        /*――――――――――――――――――――――――*
         * Get
         *――――――――――――――――――――――――*/
        /// <summary>DoT DamageRatio</summary>    	
    	public float DotDamageRatio
    	{
    		get;
    		private set;
    	}
        public float DotFirstDamageTiming
        {
            get;
            private set;

        }
        public float DotDamageInterval
        {
            get;
            private set;
        }
        public float DotAreaRadius
        {
            get;
            private set;
        }
        public float DotAreaSpeed
        {
            get;
            private set;
        }
        #endregion

        #endregion


        public override void InitializeFromDB()
        {
            base.InitializeFromDB();
            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;
            try
            {   
                // The builder is shared static state, so it is emptied before each statement;
                // leftover text from an earlier query would otherwise end up in this one.
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT dot_damage_ratio , dot_first_damage_timing , dot_damage_interval , dot_area_radius , dot_area_speed ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM enemy_penalty_skills WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(this.ID);
                SqliteDataReader reader = dbMgr.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());

                if (reader.HasRows)
                {
                  
                    int i = 0;
                    // Only the first row is read, and its columns are taken in the order listed in
                    // the SELECT.
                    reader.Read();

                    this.DotDamageRatio = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(i++));
                    this.DotFirstDamageTiming = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(i++));
                    this.DotDamageInterval = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(i++));
                    this.DotAreaRadius = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(i++));
                    this.DotAreaSpeed = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(i++));
                }
                else
                {
                    // 存在しない
                }
                reader.Dispose();
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// No references to other data exist for this type, so linking has nothing to do.
        /// </summary>
        public override void LinkDataReferences()
        {      
        }


    }
}
