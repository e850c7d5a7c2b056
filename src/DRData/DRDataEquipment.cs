using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Text;

namespace DRData
{
    public class DRDataEquipment : ADRDatabaseInitializedData
    {
        private static readonly string SELECT_ALL = "SELECT id , order_number , name , rarity , cost , hp , attack , recovery_capacity , equipment_type , target_trademark , target_class , image_icon , flavor ," +
        "price , fragment_soul_value , equipment_limit_description , killer_damage_value_ratio , unit_rarity , unit_rarity_operator , equipping_cost , detach_cost , weapon_set_id , equipment_limit_id, equipment_skill_ids FROM equipments ";

        private StringBuilder _imageIconPath;
        private StringBuilder _imageFullPath;
        private DRDataGunSet _gunSet;
        private Nullable<long> _gunSetID;
        private long[] _equipmentSkillIDs;

        public DRDataEquipment(long id, int sortOrder, string name, int rarity, int cost, int hp, int attack,
            int recoveryCapacity, EEquipmentType type, List<EElement> targetElement, List<EClass> targetClass, int imageIcon, string flavor,
            int price, int fragmentSoulValue, string limitDescription, float killerDamageRate, int unitRarity,
            EOperatorType unitRarityOperator, int equippingCost, int detachCost, Nullable<long> gunSetID,
            Nullable<long> equipmentLimitID, List<long> targetUnitIDs, List<long> killerUnitIDs
            , long[] equipmentSkillIDs)
            : base(id)
        {
            SortOrder = sortOrder;
            EquipmentName = name;
            Rarity = rarity;
            Cost = cost;
            Hp = hp;
            Attack = attack;
            RecoveryCapacity = recoveryCapacity;
            EquipmentType = type;
            TargetElement = targetElement;
            TargetClass = targetClass;
            ImageIcon = imageIcon;
            Flavor = flavor;
            Price = price;
            FragmentSoulValue = fragmentSoulValue;
            LimitDescription = limitDescription;
            KillerDamageRate = killerDamageRate;
            UnitRarity = unitRarity;
            UnitRarityOperator = unitRarityOperator;
            EquippingCost = equippingCost;
            DetachCost = detachCost;
            _gunSetID = gunSetID;
            EquipmentLimitID = equipmentLimitID;

            TargetBaseUnitIDList = targetUnitIDs;
            KillerTargetUnitIDList = killerUnitIDs ?? new List<long>();

            _equipmentSkillIDs = equipmentSkillIDs;

            EquipmentSkills = new List<DRDataEquipmentSkill>();
            if (_equipmentSkillIDs != null)
            {
                foreach (var skillID in _equipmentSkillIDs)
                {
                    var value = DRDataManager.Instance.SkillManager.GetEquipmentSkill(skillID);
                    if (value != null)
                    {
                        EquipmentSkills.Add(value);
                    }
                }
            }
        }

        public int SortOrder { get; private set; }
        public string EquipmentName { get; private set; }
        public int Rarity { get; private set; }
        public int Cost { get; private set; }
        public int Hp { get; private set; }
        public int Attack { get; private set; }
        public int RecoveryCapacity { get; private set; }
        public EEquipmentType EquipmentType { get; private set; }
        public List<EElement> TargetElement { get; private set; }
        public List<EClass> TargetClass { get; private set; }
        public List<long> TargetBaseUnitIDList { get; private set; }

        public int UnitRarity { get; private set; }
        public EOperatorType UnitRarityOperator { get; private set; }

        public int EquippingCost { get; private set; }
        public int DetachCost { get; private set; }

        public StringBuilder ImageIconPath
        {
            get
            {
                if (_imageIconPath == null)
                {
                    _imageIconPath = new StringBuilder();
                    _imageIconPath.Append("texture/equipment_icon/tex_equipment_icon_");
                    _imageIconPath.Append(ImageIcon.ToString("D5"));
                    _imageIconPath.Append(".bin");
                }
                return _imageIconPath;
            }
        }
        public StringBuilder ImageFullPath
        {
            get
            {
                if (_imageFullPath == null)
                {
                    _imageFullPath = new StringBuilder();
                    _imageFullPath.Append("texture/equipment_full/tex_equipment_full_");
                    _imageFullPath.Append(ImageIcon.ToString("D5"));
                    _imageFullPath.Append(".bin");
                }
                return _imageFullPath;
            }
        }
        public int ImageIcon { get; private set; }
        public string Flavor { get; private set; }
        public int Price { get; private set; }
        public int FragmentSoulValue { get; private set; }
        public string LimitDescription { get; private set; }
        public List<long> KillerTargetUnitIDList { get; private set; }
        public float KillerDamageRate { get; private set; }

        public Nullable<long> EquipmentLimitID { get; private set; }

        public DRDataGunSet GunSet
        {
            get
            {
                if (_gunSet == null && _gunSetID.HasValue)
                {
                    LinkDataReferences();
                }
                return _gunSet;
            }
        }

        public List<DRDataEquipmentSkill> EquipmentSkills { get; private set; }


        public override void InitializeFromDB()
        {
        }

        public override void LinkDataReferences()
        {
            if (_gunSetID.HasValue)
            {
                _gunSet = DRDataManager.Instance.WeaponManager.GetGunSet(_gunSetID.Value);
            }
        }

        DRDataDictionary<long, bool> canEquipCache = new DRDataDictionary<long, bool>();

        public bool isCanEquip(DRDataPlayerUnitBase CheckPlayerUnitBase)
        {

            bool bResult = false;
            bool cachedResult = false;
            if (CheckPlayerUnitBase == null)
            {
                return true;
            }
            //一時保存に存在したらそちらを利用して、しなければ通常通りのチェックをしてキャッシュに保存する
            if (canEquipCache.TryGetValue(CheckPlayerUnitBase.UnitBase.ID, out cachedResult))
            {
                return canEquipCache.DRGetValue(CheckPlayerUnitBase.UnitBase.ID);
            }



            if (TargetBaseUnitIDList == null)
            {
                bool bElement = TargetElement.Contains(CheckPlayerUnitBase.UnitBase.Element);
                bool bClass = TargetClass.Contains(CheckPlayerUnitBase.UnitBase.Class);
                //rankSet

                bool bRank = false;
                switch (UnitRarityOperator)
                {
                    case EOperatorType.Equal:
                        bRank = CheckPlayerUnitBase.UnitBase.Rank == UnitRarity;
                        break;
                    case EOperatorType.Greater:
                        bRank = UnitRarity <= CheckPlayerUnitBase.UnitBase.Rank;
                        break;
                    case EOperatorType.less:
                        bRank = CheckPlayerUnitBase.UnitBase.Rank <= UnitRarity;
                        break;
                }



                bool bLimit = true;
                if (CheckPlayerUnitBase.EquipmentLimitID.HasValue)
                {
                    if (EquipmentLimitID.HasValue)
                    {
                        bLimit = (EquipmentLimitID == CheckPlayerUnitBase.EquipmentLimitID);
                    }
                    else
                    {
                        bLimit = true;
                    }
                }
                bResult = bElement && bClass && bRank && bLimit;

            }
            else
            {
                bResult = TargetBaseUnitIDList.Contains(CheckPlayerUnitBase.UnitBase.ID);
            }

            //キャッシュに保存する
            canEquipCache.Add(CheckPlayerUnitBase.UnitBase.ID, bResult);

            return bResult;

        }

        public static void LoadFromDB(ref DRDataDictionary<long, DRDataEquipment> equipmentDict)
        {
            DRDatabaseManager DBMan = DRDatabaseManager.Instance;
            //Targetのほう
            DRDataDictionary<long, List<long>> targetDict = new DRDataDictionary<long, List<long>>();
            LoadTargetUnitIDFromDB(ref targetDict);

            DRDataDictionary<long, List<long>> killerDict = new DRDataDictionary<long, List<long>>();
            LoadKillerUnitIDFromDB(ref killerDict);


            try
            {
                using (SqliteDataReader reader = DBMan.ExecuteQuery(SELECT_ALL))
                {
                    if (reader.HasRows)
                    {

                        while (reader.Read())
                        {
                            int column = 0;
                            long id = reader.GetInt64(column++);
                            int sortOrder = reader.GetInt32(column++);
                            string name = reader.GetString(column++);
                            int rarity = reader.GetInt32(column++);
                            int cost = reader.GetInt32(column++);
                            int hp = reader.GetInt32(column++);
                            int attack = reader.GetInt32(column++);
                            int recoveryCapacity = reader.GetInt32(column++);

                            EEquipmentType type = (EEquipmentType)reader.GetInt32(column++);
                            List<EElement> element = GetElementFlag(reader.GetString(column++));
                            List<EClass> classFlag = GetClassFlag(reader.GetString(column++));
                            int imageIcon = reader.GetInt32(column++);
                            string dbFlavor = reader.GetString(column++);
                            int price = reader.GetInt32(column++);
                            int fragmentSoulValue = reader.GetInt32(column++);
                            string limitDescription = reader.IsDBNull(column) ? string.Empty : reader.GetString(column);
                            column++;
                            float killerDamageRate = reader.IsDBNull(column) ? 0 : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column));
                            column++;
                            int UnitRarity = reader.IsDBNull(column) ? 0 : reader.GetInt32(column);
                            column++;
                            EOperatorType UnitRarityOperator = (EOperatorType)(reader.IsDBNull(column) ? 0 : reader.GetInt32(column)); column++;
                            int EquippingCost = reader.GetInt32(column); column++;
                            int DetachCost = reader.GetInt32(column); column++;
                            Nullable<long> gunSetID = reader.IsDBNull(column) ? default(Nullable<long>) : (Nullable<long>)reader.GetInt64(column); column++;
                            Nullable<long> equipmentLimitID = reader.IsDBNull(column) ? default(Nullable<long>) : (Nullable<long>)reader.GetInt64(column); column++;
                            long[] targetequipmentskillIDs = reader.IsDBNull(column) ? null : DRUtility.Data.StringCSVToLongArray(reader.GetString(column)); column++;

                            List<long> targetUnitIDs = targetDict.DRGetValue(id, DRDataDictionary.FLAG_NON_WARNING);
                            List<long> killerTargetUnitIDs = killerDict.DRGetValue(id, DRDataDictionary.FLAG_NON_WARNING);

                            DRDataEquipment newData = new DRDataEquipment(id, sortOrder, name, rarity, cost, hp, attack, recoveryCapacity, type, element, classFlag,
                                imageIcon, dbFlavor, price, fragmentSoulValue, limitDescription, killerDamageRate, UnitRarity,
                                UnitRarityOperator, EquippingCost, DetachCost, gunSetID, equipmentLimitID, targetUnitIDs, killerTargetUnitIDs,
                                targetequipmentskillIDs);
                            equipmentDict.Add(newData.ID, newData);

                        }
                    }
                    else
                    {
#if DEBUG
                        DRDebug.Log("No Data Exist; Unit_equipment");
#endif

                    }
                }
            }
            catch (Exception ex)
            {
#if DEBUG
                DRDebug.Log("Caute Exception : " + DBManagerConstDefine.TABLE_EQUIPMENTS + " it is not exist," + ex.Message);
#endif
            }
        }

        private static void LoadTargetUnitIDFromDB(ref DRDataDictionary<long, List<long>> targetDict)
        {
            DRDatabaseManager DBMan = DRDatabaseManager.Instance;

            string query = "SELECT equipment_id , target_base_unit_id FROM target_equipment_units";

            try
            {
                using (SqliteDataReader reader = DBMan.ExecuteQuery(query))
                {
                    if (reader.HasRows)
                    {

                        while (reader.Read())
                        {
                            long column = 0;

                            long EquipmentID = reader.GetInt64((int)column);
                            column++;
                            long TargetBaseUnitID = reader.GetInt64((int)column);
                            column++;
                            List<long> targetIDList = targetDict.DRGetValue(EquipmentID, DRDataDictionary.FLAG_NON_WARNING);
                            if (targetIDList == null)
                            {
                                //なかったら初めから作る
                                targetIDList = new List<long>();
                                targetDict.Add(EquipmentID, targetIDList);
                            }
                            targetIDList.Add(TargetBaseUnitID);

                        }
                    }
                    else
                    {
#if DEBUG
                        DRDebug.Log("No Data Exist; target_equipment_units");
#endif

                    }
                }
            }
            catch (Exception ex)
            {
#if DEBUG
                DRDebug.Log("Caute Exception :  target_equipment_units table is not exist, " + ex.Message);
#endif
            }
        }

        private static void LoadKillerUnitIDFromDB(ref DRDataDictionary<long, List<long>> killerDict)
        {
            DRDatabaseManager DBMan = DRDatabaseManager.Instance;

            string query = "SELECT equipment_id , target_base_unit_id FROM equipment_killer_targets";

            try
            {
                using (SqliteDataReader reader = DBMan.ExecuteQuery(query))
                {
                    if (reader.HasRows)
                    {

                        while (reader.Read())
                        {
                            long column = 0;

                            long equipmentID = reader.GetInt64((int)column);
                            column++;
                            long TargetBaseUnitID = reader.GetInt64((int)column);
                            column++;

                            List<long> targetIDList = killerDict.DRGetValue(equipmentID, DRDataDictionary.FLAG_NON_WARNING);
                            if (targetIDList == null)
                            {
                                //なかったら初めから作る
                                targetIDList = new List<long>();
                                killerDict.Add(equipmentID, targetIDList);
                            }
                            targetIDList.Add(TargetBaseUnitID);

                        }
                    }
                    else
                    {
#if DEBUG
                        DRDebug.Log("No Data Exist; killer table");
#endif

                    }
                }
            }
            catch (Exception ex)
            {
#if DEBUG
                DRDebug.Log("Caute Exception : There is no equipment_killer_targets table." + ex.Message);
#endif
            }
        }

        public static List<EElement> GetElementFlag(string elementString)
        {
            List<EElement> elementList = new List<EElement>();

            if (!string.IsNullOrEmpty(elementString) && elementString.Length == 6)
            {
                for (int i = 1; i < 7; i++)
                {
                    if (elementString[i - 1] == '1')
                    {
                        elementList.Add((EElement)i);
                    }
                }
            }

            return elementList;
        }

        public static List<EClass> GetClassFlag(string classString)
        {
            List<EClass> classList = new List<EClass>();

            if (!string.IsNullOrEmpty(classString) && classString.Length == 17)
            {
                for (int i = 1; i < 18; i++)
                {
                    if (classString[i - 1] == '1')
                    {
                        classList.Add((EClass)i);
                    }
                }
            }

            return classList;
        }
    }

}
