using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Text;


namespace DRData
{
    public class DRDataEquipmentManager : IDRDatabaseInitialized, IDRDatabaseInitializedManager
    {
        /// <summary>The player's equipment.</summary>
        public const string TableName = DBManagerConstDefine.TABLE_USER_EQUIPMENTS;

        private DRDataDictionary<long, DRDataEquipment> _allEquipmentDict;
        private DRDataDictionary<long, DRDataUserEquipment> _userAllEquipmentDict;
        private DRDataDictionary<long, DRDataUserEquipment> _myUserAllEquipmentDict;
        private DRDataDictionary<long, DRDataUserEquipment> _otherUserAllEquipmentDict;

        private DRDataDictionary<long, DRDataUserEquipmentRecords> _userAllEquipmentRecordDict;

        private List<DREquipData> _checkedUserEquipmentList;
        private DRDataDictionary<EEquipmentState, int> _myUserAllEquipmentCountDict;

        public DRDataEquipmentManager()
        {
            _allEquipmentDict = new DRDataDictionary<long, DRDataEquipment>();
            _userAllEquipmentRecordDict = new DRDataDictionary<long, DRDataUserEquipmentRecords>();
            _userAllEquipmentDict = new DRDataDictionary<long, DRDataUserEquipment>();
            _myUserAllEquipmentDict = new DRDataDictionary<long, DRDataUserEquipment>();
            _otherUserAllEquipmentDict = new DRDataDictionary<long, DRDataUserEquipment>();
            _myUserAllEquipmentCountDict = new DRDataDictionary<EEquipmentState, int>();
        }

        public int? EquipmentCountMyMax { get; private set; }
        public int EquipmentCountServerMax { get { return DRDataManager.Instance.ParameterManager.UserParameters.EquipMentCountServerMax; } }

        private void OnUpdateEquipmentData()
        {
            _myUserAllEquipmentCountDict.Clear();
            foreach (DRDataUserEquipment UserEq in _myUserAllEquipmentDict.Values)
            {
                if (_myUserAllEquipmentCountDict.ContainsKey(UserEq.EquipmentState))
                {
                    _myUserAllEquipmentCountDict[UserEq.EquipmentState]++;
                }
                else
                {
                    _myUserAllEquipmentCountDict.Add(UserEq.EquipmentState, 1);
                }
            }

        }

        /// <summary>
        /// idに対応する装備データを取得する。
        /// </summary>
        /// <param name="id">検索するID</param>
        /// <param name="isWarning">無かったときに強制終了するのなら true (デフォルトは false)</param>
        /// <returns>DRDataEquipment または null</returns>
        public DRDataEquipment GetEquipment(long id, bool isWarning = false)
        {
            return _allEquipmentDict.DRGetValue(id, isWarning);
        }

        public DRDataUserEquipment GetUserEquipment(long id, bool isWarning = false)
        {
            return _userAllEquipmentDict.DRGetValue(id, isWarning);
        }

        public DRDataUserEquipment GetMyUserEquipment(long id, bool isWarning = false)
        {
            return _myUserAllEquipmentDict.DRGetValue(id, isWarning);
        }

        public DRDataUserEquipment GetOtherUserEquipment(long id, bool isWarning = false)
        {
            return _otherUserAllEquipmentDict.DRGetValue(id, isWarning);
        }

        public DRDataUserEquipmentRecords GetUserEquipmentRecord(long id)
        {
            return _userAllEquipmentRecordDict.DRGetValue(id, DRDataDictionary.FLAG_NON_WARNING);
        }

        public List<DRDataUserEquipmentRecords> GetAllUserEquipmentRecord()
        {
            List<DRDataUserEquipmentRecords> equipmentRecordList = new List<DRDataUserEquipmentRecords>();
            foreach (DRDataUserEquipmentRecords record in _userAllEquipmentRecordDict.Values)
            {
                equipmentRecordList.Add(record);
            }
            return equipmentRecordList;
        }


        public bool CheckUserEquipmentRecords(long setEquipmentID)
        {
            bool isCheck = true;

            foreach (DRDataUserEquipmentRecords record in _userAllEquipmentRecordDict.Values)
            {
                if (record.EquipmentId == setEquipmentID)
                {
                    isCheck = false;
                    break;
                }
            }
            return isCheck;
        }


        public List<DREquipData> GetCheckedUserEquipmentList()
        {
            return _checkedUserEquipmentList;
        }


        public void PostInitialization()
        {

        }

        public void InitializeFromDB()
        {       
         
            //装備の最大所持数を更新
            ResetEquipMentMyMax();
           
            InitializeFromDBUserEquipmentRecords();

            
            //装備一覧
            InitializeFromDBEquipment();
            //所持装備一覧
            InitializeFromDBAllUserEquipment();
        }

        public void InitializeFromNonThreadSafe()
        {
        }

        public void LinkDataReferences()
        {
            foreach (DRDataUserEquipmentRecords equipmentRecords in _userAllEquipmentRecordDict.Values)
            {
                equipmentRecords.LinkDataReferences();
            }
            //装備
            foreach (DRDataEquipment equipment in _allEquipmentDict.Values)
            {
                equipment.LinkDataReferences();
            }
            //所持装備
            foreach (DRDataUserEquipment userEquip in _userAllEquipmentDict.Values)
            {
                userEquip.LinkDataReferences();
            }

            _myUserAllEquipmentDict.Clear();
            _otherUserAllEquipmentDict.Clear();
            long playerID = DRDataUserManager.PlayerID;
            foreach (DRDataUserEquipment userEquip in _userAllEquipmentDict.Values)
            {
                if (userEquip.UsePlayer.ID == playerID)
                {
                    _myUserAllEquipmentDict.Add(userEquip.ID, userEquip);
                }
                else
                {
                    _otherUserAllEquipmentDict.Add(userEquip.ID, userEquip);
                }
            }


            OnUpdateEquipmentData();
        }

        private void InitializeFromDBEquipment()
        {
            _allEquipmentDict.Clear();
        
            DRDataEquipment.LoadFromDB(ref _allEquipmentDict);

        }

        private void InitializeFromDBAllUserEquipment()
        {
            _userAllEquipmentDict.Clear();
            DRDataUserEquipment.LoadFromDB(ref _userAllEquipmentDict);
        }

        public void ResetEquipMentMyMax()
        {
            DRDatabaseManager DBMan = DRDatabaseManager.Instance;

            string query = "SELECT max_equipment_amount FROM users WHERE id = " + DRDataUserManager.PlayerID;

            try
            {
                using (SqliteDataReader reader = DBMan.ExecuteQuery(query))
                {

                    if (reader.HasRows)
                    {
                        reader.Read();

                        EquipmentCountMyMax = reader.GetInt32(0);
                    }
                    else
                    {
#if DEBUG
                        DRDebug.Log("No Data Exist; user");
#endif

                    }
                }
            }
            catch (Exception ex)
            {
#if DEBUG
                DRDebug.Log("Exception : " + DBManagerConstDefine.TABLE_USERS + " it is not exist." + ex.Message);
#endif
            }
        }

        private void InitializeFromDBUserEquipmentRecords()
        {
            _userAllEquipmentRecordDict.Clear();
            DRDataUserEquipmentRecords.LoadFromDB(ref _userAllEquipmentRecordDict);
        }


        List<DRDataUserEquipment> GetMyEquipmentList(EEquipmentState equipState)
        {
            List<DRDataUserEquipment> list = new List<DRDataUserEquipment>();
            foreach (var target in _myUserAllEquipmentDict.Values)
            {
                if (target.EquipmentState == equipState)
                {
                    list.Add(_myUserAllEquipmentDict[target.ID]);
                }
            }
            return list;
        }

        public void CheckedUserEquipments(DRDataPlayerUnitBase playerUnitBase)
        {

            List<DRDataUserEquipment> UserEquipmentList = GetMyEquipmentList(EEquipmentState.OFF);
            DREquipData.NowUnit = playerUnitBase;

            _checkedUserEquipmentList = new List<DREquipData>();

            if (UserEquipmentList == null || UserEquipmentList.Count == 0)
            {
                return;
            }

            foreach (var item in UserEquipmentList)
            {
                DREquipData data = new DREquipData(item);
                _checkedUserEquipmentList.Add(data);
                data.IsCanEquip();
            }

        }

        public int GetEquipedUnitCount(EEquipmentState equipState)
        {
            int Count;
            if (_myUserAllEquipmentCountDict.TryGetValue(equipState, out Count))
            {
                return Count;
            }
            return 0;
        }

        public int GetEquipedUnitCount()
        {

            return _myUserAllEquipmentDict.Values.Count;
        }

        /// <summary>
        /// 所有している装備を更新する
        /// </summary>
        /// <param name="userEquipmentCsv">装備データ(CSV)</param>
        /// <param name="isMine">自分の装備か（true なら、自分、false な他のプレイヤ）</param>
        public void ReplaceUserEquipments(string userEquipmentCsv, bool isMine)
        {
            if (string.IsNullOrEmpty(userEquipmentCsv))
            {
                return;
            }

            bool isReplaced = DRDatabaseManager.Instance.ReplaceRecord(DBManagerConstDefine.TABLE_USER_EQUIPMENTS, userEquipmentCsv);

            if (!isReplaced)
            {
                return;
            }

            long id = DRUtility.Data.GetIDFromCsv(userEquipmentCsv);

            DRDataUserEquipment userEquip = null;

            if (isMine)
            {
                userEquip = GetMyUserEquipment(id, false);
            }
            else
            {
                userEquip = GetOtherUserEquipment(id, false);
            }

            if (userEquip != null)      //データがすでにあるときは、データベースから最新の情報をもとにする
            {
                userEquip.InitializeFromDB();
                userEquip.LinkDataReferences();
            }
            else if (!_userAllEquipmentDict.ContainsKey(id))       //新しいときだけ、新たに作成する
            {
                userEquip = new DRDataUserEquipment(id);

                _userAllEquipmentDict.Add(id, userEquip);

                DRDataDictionary<long, DRDataUserEquipment> userEquipDict =
                    isMine ? _myUserAllEquipmentDict : _otherUserAllEquipmentDict;
                userEquipDict.Add(id, userEquip);
                userEquip.LinkDataReferences();
            }
            CheckedUserEquipments(DREquipData.NowUnit);
            OnUpdateEquipmentData();
        }

        /// <summary>
        /// 所持している装備の状態を更新する
        /// </summary>
        /// <param name="ids">装備の ID 配列</param>
        /// <param name="state">装備の状態</param>
        public void UpdateUserEquipments(long[] ids, EEquipmentState state)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("UPDATE {0} SET equipment_state={1} WHERE id IN (", DBManagerConstDefine.TABLE_USER_EQUIPMENTS, (int)state);
            for (int i = 0; i < ids.Length; i++)
            {
                if (i > 0)
                {
                    builder.Append(",");
                }
                builder.Append(ids[i]);
            }
            builder.Append(")");

            DRDatabaseManager.Instance.ExecuteNonQuery(builder.ToString());

            for (int i = 0; i < ids.Length; i++)
            {
                DRDataUserEquipment userEquip = _userAllEquipmentDict.DRGetValue(ids[i]);
                userEquip.InitializeFromDB();
                userEquip.LinkDataReferences();
            }

            if(0<ids.Length)
            {
                OnUpdateEquipmentData();
            }

        }


        /// <summary>
        /// 所有している装備を削除する
        /// </summary>
        /// <param name="userEquipmentIDs">装備の ID 配列</param>
        /// <param name="isMine">自分の装備か（true なら、自分、false な他のプレイヤ）</param>
        public void DeleteUserEquipments(long[] userEquipmentIDs, bool isMine)
        {
            DRDataDictionary<long, DRDataUserEquipment> userEquipDict =
                isMine ? _myUserAllEquipmentDict : _otherUserAllEquipmentDict;

            for (int i = 0; i < userEquipmentIDs.Length; i++)
            {
                long id = userEquipmentIDs[i];

                DRDatabaseManager.Instance.DeleteRecord(DBManagerConstDefine.TABLE_USER_EQUIPMENTS, id);

                if (userEquipDict.ContainsKey(id))
                {
                    userEquipDict.Remove(id);
                }

                if (_userAllEquipmentDict.ContainsKey(id))
                {
                    _userAllEquipmentDict.Remove(id);
                }
            }
            CheckedUserEquipments(DREquipData.NowUnit);
            if (0 < userEquipmentIDs.Length)
            {
                OnUpdateEquipmentData();
            }

        }

        /// <summary>
        /// 所有している装備を削除する
        /// </summary>
        /// <param name="userEquipmentID">装備の ID</param>
        /// <param name="isMine">自分の装備か（true なら、自分、false な他のプレイヤ）</param>
        public void DeleteUserEquipments(long userEquipmentID, bool isMine)
        {
            long[] userEquipmentIDs = new long[] { userEquipmentID };
            DeleteUserEquipments(userEquipmentIDs, isMine);
        }


        public void ReplaceUserEquipmentRecord(string user_equipment_records_csv)
        {
            if (string.IsNullOrEmpty(user_equipment_records_csv))
            {
                return;
            }

            bool isReplaced = DRDatabaseManager.Instance.ReplaceRecord(
                                                DBManagerConstDefine.TABLE_USER_EQUIPMENT_RECORDS, user_equipment_records_csv);

            if (!isReplaced)
            {
                return;
            }

            long id = DRUtility.Data.GetIDFromCsv(user_equipment_records_csv);

            DRDataUserEquipmentRecords equipmentRecord = GetUserEquipmentRecord(id);

            if (equipmentRecord != null)
            {
                equipmentRecord.InitializeFromDB();
                equipmentRecord.LinkDataReferences();
            }
            else
            {
                equipmentRecord = new DRDataUserEquipmentRecords(id);

                _userAllEquipmentRecordDict.Add(id, equipmentRecord);

                equipmentRecord.LinkDataReferences();
            }
        }


        public class DREquipData
        {
            public static DRDataPlayerUnitBase NowUnit;
            public DRDataUserEquipment UserEquip;


            public DREquipData(DRDataUserEquipment userEquip)
            {
                UserEquip = userEquip;
            }

            public bool IsCanEquip()
            {
                if (UserEquip == null || UserEquip.MasterEquipMent == null)
                {
                    return false;
                }

                return UserEquip.MasterEquipMent.isCanEquip(NowUnit);
            }


        }
    }
}
