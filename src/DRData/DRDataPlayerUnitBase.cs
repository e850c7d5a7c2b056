/*
 * Holds the master data for one kind of player unit, taken from the units table. The static
 * LoadFromDB reads every row into a dictionary keyed by id, copying columns into public properties
 * and into private id and table-type fields. LinkDataReferences then resolves those fields into
 * objects from the DRDataManager managers and sorts voices into per-type lists. Leader, passive
 * and support skills are resolved only when their properties are first read, and the result is
 * then cached behind the Load_ flags. The constructor's InitializeFromDB does nothing here, so a
 * new instance holds only its id until LoadFromDB fills it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

using Mono.Data.Sqlite;

namespace DRData
{
    //プレイヤー情報系ユニットの、基本ユニット部分。
    public class DRDataPlayerUnitBase : DRDataUnit
    {
        //ReferenceProperty load control.
        private bool Load_LeaderSkills;
        /// <summary>
        /// Both lists are built together by LinkLeaderSkillsReferences, and one flag,
        /// Load_LeaderSkills, guards both.
        /// </summary>
        private List<DRDataLeaderSkill> _LeaderSkills;
        private List<DRDataLeaderSkill> _PassiveSkills;
        
        /// <summary>
        /// Set once the SupportSkill getter has run, so a null result is also cached and not looked
        /// up again.
        /// </summary>
        private bool Load_SupportSkill;
        private DRDataSupportSkill _SupportSkill;
        
       
        //--ここより下はDBからの読み込みで設定されるプロパティの退避Member。
        private DRDataDictionary<EVoiceType, List<DRDataVoice>> _voiceListDict;

        /// <summary>
        /// From base_unit_id; resolved to UnitBase in LinkDataReferences and compared directly by
        /// SameBaseUnit.
        /// </summary>
        private long _templateUnitID;
        private long? _gunSetID;

        /// <summary>
        /// These table-type codes use 0 to mean no table, which leaves the matching table property
        /// null after linking.
        /// </summary>
        int _experienceTableType;
        int _healthTableType;
        int _attackTableType;
        int _recoveryTableType;
        int _combineExperienceTableType;
        int _combinePriceTableType;
        int _priceTableType;

        long? _activeSkillID;
        /// <summary>
        /// Parsed from the CSV text in leader_skill_id; it holds both leader and passive skills,
        /// which are split by IsPassive.
        /// </summary>
        long[] _leaderSkillIDs;
        long? _subLeaderSkillID;
        
        int _fragmentSoulValue;
        float _skillCompositionUpRate;
        /// <summary>
        /// A NULL or 0 value makes CompositionRarityRate use UnitBase.Rank instead.
        /// </summary>
        int? _rootUnitRank;


        long? _unitSupportSkillID;

        long? _utmostSkillID;

        /// <summary>
        /// Read by LoadFromDB and used by LinkDataReferences; when null, ArousalAbilities or the
        /// voice lists stay empty.
        /// </summary>
        long? arousalAbilitySetID = null;
        long? voiceSetID = null;

        public DRDataPlayerUnitBase(long id) : base(id)
        {
            this.ArousalAbilities = new List<DRDataArousalAbility>();
        
            _voiceListDict = new DRDataDictionary<EVoiceType, List<DRDataVoice>>();
            // Every EVoiceType value gets its own list up front, so GetVoiceList returns a stored
            // list for any defined type.
            foreach (EVoiceType type in Enum.GetValues(typeof(EVoiceType)))
            {
                _voiceListDict[type] = new List<DRDataVoice>();
            }

            // InitializeFromDB is empty in this class; the fields are set by LoadFromDB after the
            // constructor runs.
            this.InitializeFromDB();
        }

        //プロパティ。
        public int LevelMax { get; protected set; }
        public int OverRank { get; protected set; }
        public int Cost { get; protected set; }
        public int ExperienceMax { get; protected set; }
        public DRDataGrowthUpTable ExpsTable { get; protected set; }
        public int HPBase { get; protected set; }
        public int AttackBase  { get; protected set; }
        public int RecoveryBase { get; protected set; }
        public DRDataGrowthUpTable HPTable { get; protected set; }
        public DRDataGrowthUpTable AttackTable { get; protected set; }
        public DRDataGrowthUpTable RecoveryTable { get; protected set; }
        public int SkillGaugeMax { get; protected set; }
        public DRDataLeaderSkill LeaderSkill { 
            get {
                // The first non-passive skill, or null; reading it triggers the lazy skill load.
                return LeaderSkills == null || LeaderSkills.Count == 0 ? null : LeaderSkills[0];
            }
        }

        public List<DRDataLeaderSkill> LeaderSkills
        {
            get
            {
                // The first read of either LeaderSkills or PassiveSkills builds both lists; later
                // reads return the cached lists, and LinkDataReferences does not reset them.
                if (!Load_LeaderSkills)
                {
                    LinkLeaderSkillsReferences();
                    Load_LeaderSkills = true;
                }
                return _LeaderSkills;
            }
        }

        public List<DRDataLeaderSkill> PassiveSkills
        {
            get
            {
                if (!Load_LeaderSkills)
                {
                    LinkLeaderSkillsReferences();
                    Load_LeaderSkills = true;
                }
                return _PassiveSkills;
            }
        }

        private void LinkLeaderSkillsReferences()
        {
            _LeaderSkills = new List<DRDataLeaderSkill>();
            _PassiveSkills = new List<DRDataLeaderSkill>();
            // With no ids, both lists are empty rather than null.
            if (this._leaderSkillIDs != null)
            {
                for (int i = 0; i < _leaderSkillIDs.Length; ++i)
                {
                    DRDataLeaderSkill skill = DRDataManager.Instance.SkillManager.GetLeaderSkill(_leaderSkillIDs[i]);
                    // Ids that the skill manager does not return are dropped without notice.
                    if (skill != null)
                    {
                        if (skill.IsPassive)
                        {
                            _PassiveSkills.Add(skill);
                        }
                        else
                        {
                            _LeaderSkills.Add(skill);
                        }
                    }
                }
            }
        }
        public DRDataActiveSkillPlayer ActiveSkill { get; protected set; }
        public int SkillLevelMax
        {
            get
            {
                if (ActiveSkill == null)
                {
                    return 0;
                }
                // Expects MaxSkillLevel to have a value whenever ActiveSkill is set; without an
                // active skill the max level is 0.
                return ActiveSkill.MaxSkillLevel.Value;
            }
        }
        public int SkillGetLevel { get; protected set; }
        public int CombineExperienceBase { get; protected set; }
        public DRDataGrowthUpTable CombineExperienceTable { get; protected set; }
        public int SellPriceBase { get; protected set; }
        public DRDataGrowthUpTable SellPriceTable { get; protected set; }
        public float SellPriceDopingFactor { get; protected set; }
        public DRDataEvolutionTable EvolutionTable { get; protected set; }
        public int DopingMax { get; protected set; }
        public DRDataGrowthUpTable CombineGoldTable { get; protected set; }
        /// <summary>
        /// Looked up through the unit manager on every read, not cached.
        /// </summary>
        public DRDataEncyclopediaEntry EncyclopediaEntry{ get { return DRDataManager.Instance.UnitManager.GetEncyclopediaEntry(ID); } }

        public int FragmentSoulValue
        {
            get
            {
                return _fragmentSoulValue;
            }
        }
        public float SkillCompositionUpRate { get { return _skillCompositionUpRate; } }

        public float CompositionRarityRate
        {
            get
            {
                // Uses the root rank when it is set and non-zero, otherwise the base unit's rank;
                // for example, a root rank of 3 reads coefficient [3], and NULL or 0 with a base
                // rank of 5 reads [5]. The rank must be a valid index into
                // CompositionSkillRankCoefficient.
                int rank = _rootUnitRank == null ? this.UnitBase.Rank : (_rootUnitRank.Value == 0 ? this.UnitBase.Rank : _rootUnitRank.Value);
                return DRDataManager.Instance.ParameterManager.UnitParameters.CompositionSkillRankCoefficient[rank];
            }
        }
        public DRDataGrowthUpExpCorrectionUnit GrowthUpExpCorrection { get; protected set; }

        public DRDataSupportSkill SupportSkill
        {
            get
            {
                // The first read resolves the support skill id and caches the result; a null id
                // caches null.
                if(!Load_SupportSkill)
                {
                    if (_unitSupportSkillID != null)
                    {
                        _SupportSkill = DRDataManager.Instance.SkillManager.GetSupportSkill(_unitSupportSkillID.Value);
                    }
                    else
                    {
                        _SupportSkill = null;
                    }
                    Load_SupportSkill = true;
                }
                return _SupportSkill;
            }
        }

        public bool SkillCompositionIsWildcard { get; protected set; }
        public float SkillCompositionSubCorrectionToBase { get; protected set; }
        public float SkillCompositionMulCorrectionToAdd { get; protected set; }
        public long? EquipmentLimitID { get; protected set; }
        public EPartyUnitType PartyUnitType { get; protected set; }
        public DRDataUtmostSkill UtmostSkill { get; protected set; }
        public List<DRDataArousalAbility> ArousalAbilities { get; protected set; }
        public bool IsCheap { get; protected set; }
        public bool CanStack { get; protected set; }
        public string HintsAndTipsPageHash { get; protected set; }
        public bool OverMaxLevelWildcard { get; protected set; }
        public int Trusty { get; protected set; }

        public override void InitializeFromDB()
        {
        }

        //参照を解決する。
        public override void LinkDataReferences()
        {
            // The base link runs first, and UnitBase is then assigned here from the template id.
            base.LinkDataReferences();

            // Clears the voice and arousal lists so that linking again does not add duplicates.
            this.ArousalAbilities.Clear();

            //Voice
            foreach (EVoiceType type in Enum.GetValues(typeof(EVoiceType)))
            {
                _voiceListDict[type].Clear();
            }

            DRDataManager dataManager = DRDataManager.Instance;
            DRDataTableManager tableManager = dataManager.TableManager;
            DRDataUnitManager unitManager = dataManager.UnitManager;

            //索引結果を参照で繋げる。
            this.UnitBase = dataManager.UnitManager.UnitBaseDict.DRGetValue(_templateUnitID, true);
            // A null gun set id or active skill id gives a null reference.
            this.GunSet = (_gunSetID == null) ? null : dataManager.WeaponManager.GetGunSet((long)_gunSetID);
            this.ActiveSkill = (_activeSkillID == null) ? null : dataManager.SkillManager.GetPlayerActiveSkill((long)_activeSkillID);

            // The gauge is 0 when there is no active skill or it has no GaugeRequired value.
            this.SkillGaugeMax = (this.ActiveSkill == null || !this.ActiveSkill.GaugeRequired.HasValue) ? 0 : (int)this.ActiveSkill.GaugeRequired;
            
            // A table type of 0 leaves the table null instead of querying the table manager.
            this.ExpsTable = _experienceTableType == 0 ? null : tableManager.GetExpTable(_experienceTableType);
            this.HPTable = _healthTableType == 0 ? null : tableManager.GetHPTable(_healthTableType);
            this.AttackTable = _attackTableType == 0 ? null : tableManager.GetAttackTable(_attackTableType);
            this.RecoveryTable = _recoveryTableType == 0 ? null : tableManager.GetRecoveryTable(_recoveryTableType);

            this.CombineExperienceTable = _combineExperienceTableType == 0 ? null : tableManager.GetCombineExpTable(_combineExperienceTableType);
            this.CombineGoldTable = _combinePriceTableType == 0 ? null : tableManager.GetCombineGoldTable(_combinePriceTableType);
            this.SellPriceTable = _priceTableType == 0 ? null : tableManager.GetPriceTable(_priceTableType);

            // The evolution table is found by this unit's id, not by a stored type code.
            this.EvolutionTable = tableManager.GetEvolutionTable(this.ID, false);

            this.GrowthUpExpCorrection =  dataManager.UnitManager.GetGrowthUpExpCorrectionUnitDict(this.ID);

            // When no utmost skill id is set, UtmostSkill keeps its current value.
            if (_utmostSkillID.HasValue)
            {
                this.UtmostSkill = dataManager.SkillManager.GetUtmostSkill(_utmostSkillID.Value);
            }

            if (arousalAbilitySetID != null)
            {
                // Replaces the cleared list with the one returned by the table manager.
                this.ArousalAbilities = tableManager.GetArousalAbility(arousalAbilitySetID.Value, true);
            }

            if (voiceSetID != null)
            {
                List<DRDataVoice> voices = unitManager.GetUnitVoices(voiceSetID.Value);
                for (int i = 0; i < voices.Count; i++)
                {
                    // Voices whose type has no key in the dictionary are skipped.
                    if (_voiceListDict.ContainsKey(voices[i].Type))
                    {
                        _voiceListDict[voices[i].Type].Add(voices[i]);
                    }
                }
            }
        }

        /// <summary>
        /// An unknown type gets a new empty list that is not stored, so adding to it changes
        /// nothing.
        /// </summary>
        public List<DRDataVoice> GetVoiceList(EVoiceType voiceType)
        {
            if (_voiceListDict.ContainsKey(voiceType))
            {
                return _voiceListDict[voiceType];
            }
            return new List<DRDataVoice>();
        }

        public DRDataVoice GetVoiceRandom(EVoiceType voiceType)
        {
            List<DRDataVoice> voiceList = GetVoiceList(voiceType);
            if (0 < voiceList.Count)
            {
                // Random.Range with int arguments leaves out the upper bound, so 3 voices give an
                // index of 0, 1 or 2; an empty list returns null.
                return voiceList[UnityEngine.Random.Range(0, voiceList.Count)]; 
            }
            return null;
        }

        /// <summary>
        /// Adds one entry per row of the units table to unitDict. Any exception is logged and the
        /// load stops, but the rows added before it stay in the dictionary.
        /// </summary>
        public static void LoadFromDB(ref DRDataDictionary<long, DRDataPlayerUnitBase> unitDict)
        {
            //DBアクセス。
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

            try
            {
                // The query has no WHERE clause, so it reads every row.
                StringBuilder sqlCommand = new StringBuilder();
                sqlCommand.Append("SELECT id , base_unit_id , over_rank , max_level , hp , attack , recovery_capacity , ");
                sqlCommand.Append("cost , weapon_set_id , growth_up_exp_type , ");
                sqlCommand.Append("growth_up_hp_type , growth_up_attack_type , growth_up_recovery_capacity_type , ");
                sqlCommand.Append("price , price_plus , growth_up_price_type , leader_skill_id , skill_id , ");
                sqlCommand.Append("composition_exp , growth_up_composition_gold_type , growth_up_composition_exp_type , ");
                sqlCommand.Append("fragment_soul_value , skill_composition_up_rate , root_unit_rank , unit_support_skill_id , ");
                sqlCommand.Append("skill_composition_wildcard , skill_composition_correction_to_base , skill_composition_correction_to_add , ");
                sqlCommand.Append("equipment_limit_id , party_unit_type , utmost_skill_id , arousal_ability_set_id , voice_set_id , is_cheap , can_stack , hint_url , over_max_level_wildcard , trusty ");
                sqlCommand.Append("FROM units ");

                using (SqliteDataReader reader = databaseManager.ExecuteQuery(sqlCommand.ToString()))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // index moves through the columns in SELECT order, so adding or moving
                            // a column means changing the reads at the same position.
                            int index = 0;

                            //Id
                            DRDataPlayerUnitBase element = new DRDataPlayerUnitBase(reader.GetInt64(index)); ++index;

                            //TemplateUnitID
                            element._templateUnitID = reader.GetInt64(index); ++index;

                            element.OverRank = reader.GetInt32(index); ++index;
                            element.LevelMax = reader.GetInt32(index); ++index;
                            element.HPBase = reader.GetInt32(index); ++index;
                            element.AttackBase = reader.GetInt32(index); ++index;
                            element.RecoveryBase = reader.GetInt32(index); ++index;
                            element.Cost = reader.GetInt32(index); ++index;
                            element._gunSetID = reader.IsDBNull(index) ? (long?)null : (long?)reader.GetInt64(index); ++index;
                            element._experienceTableType = reader.GetInt32(index); ++index;
                            element._healthTableType = reader.GetInt32(index); ++index;
                            element._attackTableType = reader.GetInt32(index); ++index;
                            element._recoveryTableType = reader.GetInt32(index); ++index;
                            element.SellPriceBase = reader.GetInt32(index); ++index;
                            // price_plus is stored as an integer and turned into a float by
                            // DBIntegerToFloat.
                            element.SellPriceDopingFactor = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index)); ++index;
                            element._priceTableType = reader.GetInt32(index); ++index;
                            element._leaderSkillIDs = reader.IsDBNull(index) ? null : DRUtility.Data.StringCSVToLongArray(reader.GetString(index)); ++index;
                            element._activeSkillID = reader.IsDBNull(index) ? (long?)null : (long?)reader.GetInt64(index); ++index;
                            element.CombineExperienceBase = reader.GetInt32(index); ++index;
                            element._combinePriceTableType = reader.GetInt32(index); ++index;
                            element._combineExperienceTableType = reader.GetInt32(index); ++index;
                            // NULL columns from here on get defaults: 0, 0f, null, false, 0f and
                            // then 1f for SkillCompositionMulCorrectionToAdd.
                            element._fragmentSoulValue = reader.IsDBNull(index) ? 0 : reader.GetInt32(index); ++index;
                            element._skillCompositionUpRate = reader.IsDBNull(index) ? 0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index)); ++index;
                            element._rootUnitRank = reader.IsDBNull(index) ? (int?)null : reader.GetInt32(index); ++index;
                            element._unitSupportSkillID = reader.IsDBNull(index) ? (long?)null : (long?)reader.GetInt64(index); ++index;
                            element.SkillCompositionIsWildcard = reader.IsDBNull(index) ? false : DRUtility.Data.DBIntegerToBool(reader.GetInt32(index)); ++index;
                            element.SkillCompositionSubCorrectionToBase = reader.IsDBNull(index) ? 0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index)); ++index;
                            element.SkillCompositionMulCorrectionToAdd = reader.IsDBNull(index) ? 1f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index)); ++index;
                            element.EquipmentLimitID = reader.IsDBNull(index) ? (long?)null : (long?)reader.GetInt64(index); ++index;
                            // A NULL party unit type becomes the enum value 0.
                            element.PartyUnitType = (EPartyUnitType)(reader.IsDBNull(index) ? 0 : reader.GetInt32(index));
                            ++index;
                            element._utmostSkillID = reader.IsDBNull(index) ? (long?)null : (long?)reader.GetInt64(index); ++index;
                            element.arousalAbilitySetID = reader.IsDBNull(index) ? null : (long?)reader.GetInt64(index); ++index;
                            element.voiceSetID = reader.IsDBNull(index) ? (long?)null : (long?)reader.GetInt64(index); ++index;
                            element.IsCheap = reader.IsDBNull(index) ? false : reader.GetBoolean(index); ++index;
                            element.CanStack = reader.IsDBNull(index) ? false : reader.GetBoolean(index); ++index;
                            // A NULL hint_url becomes an empty string, not null.
                            element.HintsAndTipsPageHash = reader.IsDBNull(index) ? string.Empty : reader.GetString(index); ++index;
                            element.OverMaxLevelWildcard = DRUtility.Data.DBIntegerToBool(reader.GetInt32(index)); ++index;
                            element.Trusty = reader.IsDBNull(index) ? 0 : reader.GetInt32(index); ++index;

                            // A duplicate id would make Add throw, which the catch below logs,
                            // ending the load there.
                            unitDict.Add(element.ID, element);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Writes the exception to the Unity log and goes on.
                Debug.LogException(e);
            }
        }

        public bool SameBaseUnit(long baseUnitId)
        {
            // Compares the stored template id, which LoadFromDB sets, so this works before
            // LinkDataReferences has run.
            return this._templateUnitID == baseUnitId;
        }
    }
}
