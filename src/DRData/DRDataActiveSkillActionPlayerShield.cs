using Boomlagoon.JSON;
using System;
using UnityEngine;

/*
    FormulaKind=23のスキルデータクラス
*/

namespace DRData
{
    public class DRDataActiveSkillActionPlayerShield : DRDataActiveSkillActionPlayer
    {
        public DRDataActiveSkillActionPlayerShield( long id)
            : base (id) 
        {
        }

        public EAmountType AmountType { get; private set; }
        public int Recover { get; private set; }
        public float RecoverPercentage { get; private set; }
        public bool[] ElementFlags { get; private set; }
        public float NumSeconds { get; private set; }
        public float ShieldAmount { get; private set; }

        public override void InitializeFromDB()
        {
            base.InitializeFromDB();

            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            try
            {
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
                ADRDatabaseInitializedData.CommandStatementBuilder.Append( "SELECT recover , recover_percentage , dec_turn , target_trademark , dec_percentage " );
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM unit_skills WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

                Mono.Data.Sqlite.SqliteDataReader sqlReader = dbManager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());

                if (sqlReader.HasRows)
                {
                    int idx = 0;
                    int? recoverNullable = null;
                    float? RecoverPercentageNullable = null;
                    sqlReader.Read();

                    recoverNullable = sqlReader.IsDBNull(idx) ? (int?)null : (int?)sqlReader.GetInt32(idx );
                    ++idx;
                    RecoverPercentageNullable = sqlReader.IsDBNull(idx) ? (float?)null : (float?)DRUtility.Data.DBIntegerToFloat(sqlReader.GetInt32(idx));
                    ++idx;
                    NumSeconds = DRUtility.Data.DBIntegerToFloat(sqlReader.GetInt32(idx));
                    ++idx;
                    this.ElementFlags = DRUtility.Data.BoolListStringToArray(sqlReader.GetString(idx));
                    ++idx;
                    this.ShieldAmount = sqlReader.IsDBNull(idx) ? 0 : DRUtility.Data.DBIntegerToFloat(sqlReader.GetInt32(idx));
                    ++idx;

                    if (recoverNullable == null && RecoverPercentageNullable ==null)
                    {
                        AmountType = EAmountType.None;
                        Recover = 0;
                        RecoverPercentage = 0;
                    }
                    else if (recoverNullable != null)
                    {
                        AmountType = EAmountType.Fixed;
                        Recover = (int)recoverNullable;
                        RecoverPercentage = RecoverPercentageNullable ?? 0;
                    }
                    else
                    {
                        AmountType = EAmountType.Ratio;
                        Recover = 0;
                        RecoverPercentage = (float)RecoverPercentageNullable;
                    }

                }
                else
                {
#if UNITY_EDITOR
                    Debug.LogWarning( "[DB] Data Not Found Skill (ID = " + ID + ")" );
#endif
                }

                sqlReader.Dispose();
            }
            catch (System.Exception e)
            {
                #if UNITY_EDITOR
                Debug.LogWarning( "[DB] Data Not Found Skill (ID = " + ID + ")" );
                #endif
            }
        }

        public override void LinkDataReferences()
        {
            base.LinkDataReferences();
        }
    }
}
