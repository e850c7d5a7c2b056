using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Text;

namespace DRData
{
    /// <summary>
    /// userのデータ
    /// </summary>
    public class DRDataUserEquipment : ADRDatabaseInitializedData
    {
        private long _equipmentID;
        private long _userID;

        public DRDataUserEquipment(long id)
            : base(id)
        {
            InitializeFromDB();
        }

        public DRDataPlayer UsePlayer { get; private set; }
        public EEquipmentState EquipmentState { get; private set; }
        public DRDataEquipment MasterEquipMent { get; private set; }
        public DateTime TimeCreated { get; protected set; }

        public override void InitializeFromDB()
        {
            DRDatabaseManager DBMan = DRDatabaseManager.Instance;

            try
            {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT user_id , equipment_id , equipment_state , created_at  ");
                CommandStatementBuilder.Append("FROM user_equipments WHERE id = ");
                CommandStatementBuilder.Append(ID);
                using (SqliteDataReader reader = DBMan.ExecuteQuery(CommandStatementBuilder.ToString()))
                {
                    if (reader.HasRows)
                    {
                        int colmn = 0;
                        reader.Read();
                        _userID = reader.GetInt64(colmn); colmn++;
                        _equipmentID = reader.GetInt64(colmn); colmn++;
                        EquipmentState = (EEquipmentState)reader.GetInt32(colmn); colmn++;
                        TimeCreated = DRUtility.Data.StringToDateTime(reader.GetString(colmn)); colmn++;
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
            DRDataManager dataMan = DRDataManager.Instance;

            UsePlayer = dataMan.UserManager.GetPlayer(_userID, true);
            if (UsePlayer == null)
            {
                UsePlayer = dataMan.UserManager.GetOtherPlayer(_userID);
            }
            MasterEquipMent = dataMan.EquipmentManager.GetEquipment(_equipmentID, DRDataDictionary.FLAG_NON_WARNING);
        }

        public static void LoadFromDB(ref DRDataDictionary<long, DRDataUserEquipment> userEquipmentDict)
        {
            DRDatabaseManager DBMan = DRDatabaseManager.Instance;

            List<long> idList = new List<long>();

            try
            {
                using (SqliteDataReader reader = DBMan.ExecuteQuery("SELECT id FROM user_equipments"))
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

                userEquipmentDict.Add(id, new DRDataUserEquipment(id));
            }

        }
    }


}
