using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;

namespace DRData
{
    public class DRDataUserEquipmentRecords : ADRDatabaseInitializedData
    {
        long _equipment_id;

        public long EquipmentId { get { return _equipment_id; } private set { _equipment_id = value; } }

        public DRDataUserEquipmentRecords(long id)
            : base(id)
        {
            InitializeFromDB();
        }

        public override void InitializeFromDB()
        {
            DRDatabaseManager DBMan = DRDatabaseManager.Instance;
            try
            {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT equipment_id  ");
                CommandStatementBuilder.Append("FROM user_equipment_records WHERE id = ");
                CommandStatementBuilder.Append(ID);
                using (SqliteDataReader reader = DBMan.ExecuteQuery(CommandStatementBuilder.ToString()))
                {
                    if (reader.HasRows)
                    {
                        int colmn = 0;
                        reader.Read();
                        EquipmentId = reader.GetInt64(colmn); colmn++;
                    }
                    else
                    {
#if DEBUG
                        DRDebug.Log("No Data Exist; user_equipments");
#endif
                    }
                }
            }
            catch (Exception ex)
            {
#if DEBUG
                DRDebug.Log("Caute Exception : " + DBManagerConstDefine.TABLE_USER_EQUIPMENTS + " it is not exist." + ex.Message);
#endif
            }



        }

        public override void LinkDataReferences()
        {
        }


        public static void LoadFromDB(ref DRDataDictionary<long, DRDataUserEquipmentRecords> equipmentRecordDict)
        {

            DRDatabaseManager DBMan = DRDatabaseManager.Instance;

            List<long> idList = new List<long>();

            try
            {
                using (SqliteDataReader reader =
                    DBMan.ExecuteQuery("SELECT id FROM user_equipment_records WHERE user_id = " + DRDataUserManager.PlayerID))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            idList.Add(reader.GetInt64(0));
                        }
                    }
                    else
                    {
#if DEBUG
                        DRDebug.Log("No Data Exist; user_equipments");
#endif
                    }
                }
            }
            catch (Exception ex)
            {
#if DEBUG
                DRDebug.Log("Caute Exception : " + DBManagerConstDefine.TABLE_USER_EQUIPMENTS + " it is not exist." + ex.Message);
#endif
            }

            for (int i = 0; i < idList.Count; i++)
            {
                long id = idList[i];

                equipmentRecordDict.Add(id, new DRDataUserEquipmentRecords(id));
            }


        }

    }
}
