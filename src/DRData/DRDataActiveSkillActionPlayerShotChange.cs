using System;
using Boomlagoon.JSON;
using UnityEngine;
/*
    FormulaKind=8/同時使用可能(in Quest=33)のスキルデータクラス
*/

namespace DRData
{
    public class DRDataActiveSkillActionPlayerShotChange : DRDataActiveSkillActionPlayer
    {
        public DRDataActiveSkillActionPlayerShotChange(long id)
            : base(id)
        {

        }
        public DRDataGunSet GunSet { get; protected set; }

        private long _gunSetID;

        public override void InitializeFromDB()
        {
            base.InitializeFromDB();

            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            try
            {
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT weapon_id FROM unit_skills WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

                Mono.Data.Sqlite.SqliteDataReader sqlReader = dbManager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());

                if (sqlReader.HasRows)
                {
                    sqlReader.Read();
                    _gunSetID = sqlReader.GetInt64(0);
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

            GunSet = DRDataManager.Instance.WeaponManager.GetGunSet(_gunSetID);
        }
    }
}
