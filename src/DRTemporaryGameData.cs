/*
 * Process-wide temporary state for a Unity game, held in static fields of nested static classes so
 * that the values survive scene loads. DRActionLogData gathers battle statistics per wave, unit,
 * enemy grid position and skill through find-or-create helpers. CreateGameClearActionLog or
 * CreateGameOverActionLog then turn those statistics into a RequestActionLog, and
 * ClearTempActionLog empties them between runs. SelectPartyUnitData uses CachePartyListData to
 * copy the stored parties and support slots into an editable cache, lets screens edit it, and
 * diffs it back against the stored data. Most other classes carry a selection, scroll position or
 * previous scene name from one screen to the next, many with their own reset methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class DRTemporaryGameData
{
    /// <summary>
    /// Clears only the party-selection cache and the bonus counters. The action log, gacha results,
    /// scroll positions and the other nested classes keep their values, so code that needs those
    /// cleared has to call their own reset methods.
    /// </summary>
    public static void Reset()
    {
        DRTemporaryGameData.SelectPartyUnitData.AllClear();
        DRTemporaryGameData.BonusData.Reset();
    }


    /// <summary>
    /// All four lists and LoseData are static, so one battle's records are shared by every caller
    /// in the process. Each Add or Set method looks up its record by key and creates it on first
    /// use, so callers need not register a wave, unit or grid position beforehand. Records from an
    /// earlier battle stay and keep accumulating until ClearTempActionLog runs.
    /// </summary>
    public static class DRActionLogData
    {
        /// <summary>
        /// One record per wave in PlayerDatas, found by WaveId. The Add methods raise the counters,
        /// which start at zero, while their setters overwrite WaveEndHP and IsFever.
        /// </summary>
        public class DRTempPlayerData
        {
            public long WaveId = 0;
            public int DamageFromEnemy = 0;
            public int DeadLineNum = 0;
            public int ContinueNum = 0;
            /// <summary>
            /// Per-player skill damage slots, addressed by the playerIdx passed to
            /// AddPlayerSkillDamage. The constructor builds exactly six, so an index outside 0 to 5
            /// throws ArgumentOutOfRangeException from the List indexer.
            /// </summary>
            public List<DRTempSkillDamage> SkillDamageList;
            public int WaveEndHP = 0;
            public bool IsFever = false;

            public DRTempPlayerData(long waveId)
            {
                this.WaveId = waveId;
                this.DamageFromEnemy = 0;
                this.DeadLineNum = 0;
                this.ContinueNum = 0;
                // Every wave gets all six slots up front, so CreateGameClearActionLog reports six
                // values per wave, including zeros for slots that took no damage.
                this.SkillDamageList = new List<DRTempSkillDamage>()
                {
                    new DRTempSkillDamage(),
                    new DRTempSkillDamage(),
                    new DRTempSkillDamage(),
                    new DRTempSkillDamage(),
                    new DRTempSkillDamage(),
                    new DRTempSkillDamage(),
                };
                this.WaveEndHP = 0;
                this.IsFever = false;
            }

            public class DRTempSkillDamage
            {
                public int UnitId = 0;
                public int SkillDamage = 0;
            }
        }

        /// <summary>
        /// One record per unit in UnitDatas, found by UnitId. UsedTime adds up across calls to
        /// AddUsedUnitTime, while SetUsedUnitInfo overwrites the other fields. SortNum decides the
        /// order in which units are written to the clear log.
        /// </summary>
        public class DRTempUnitData
        {
            public long UnitId = 0;
            public long unitBaseId = 0;
            public double UsedTime = 0;
            public int UnitHp = 0;
            public int UnitAttack = 0;
            public int SortNum = 0;

            public DRTempUnitData(long unitId)
            {
                this.UnitId = unitId;
                this.unitBaseId = 0;
                this.UsedTime = 0;
                this.UnitHp = 0;
                this.UnitAttack = 0;
                this.SortNum = 0;
            }
        }

        /// <summary>
        /// One record per wave in EnemyDatas. Its Damage list holds one Wave_enemy per enemy grid
        /// position, so damage is summed per position within a wave.
        /// </summary>
        public class DRTempEnemyData
        {
            public long WaveId = 0;
            public List<RequestActionLog.Wave_enemy> Damage;

            public DRTempEnemyData(long waveId)
            {
                this.WaveId = waveId;
                this.Damage = new List<RequestActionLog.Wave_enemy>();
            }
        }

        /// <summary>
        /// Record found by the pair WaveId and PosId, and player and enemy history share this key.
        /// PosId is the player index for AddPlayerSkillHistory and the grid position for
        /// AddEnemySkillHistory, so a player index and a grid position of equal value in one wave
        /// reach the same record. Their skills stay apart in PlayerSkill and EnemySkill.
        /// </summary>
        public class DRTempSkillData
        {
            public long WaveId = 0;
            public int PosId = 0;
            public List<RequestActionLog.Wave> PlayerSkill;
            public List<RequestActionLog.Wave> EnemySkill;

            public DRTempSkillData(long waveId, int posId)
            {
                this.WaveId = waveId;
                this.PosId = posId;
                this.PlayerSkill = new List<RequestActionLog.Wave>();
                this.EnemySkill = new List<RequestActionLog.Wave>();
            }
        }

        /// <summary>
        /// Single game-over record rather than a list. GetLoseData creates it with the wave id
        /// passed to whichever lose setter runs first.
        /// </summary>
        public class DRTempLoseData
        {
            public long GameOverRouteId = 0;
            public long GameOverWaveId = 0;
            public int KilledEnemyGridPos = 0;
            /// <summary>
            /// Stays byDeadLine unless SetReasonOfDeath is called for this record.
            /// </summary>
            public RequestActionLog.ReasonOFDeath Reason = RequestActionLog.ReasonOFDeath.byDeadLine;

            public DRTempLoseData(long waveId)
            {
                this.GameOverRouteId = 0;
                this.GameOverWaveId = waveId;
                this.KilledEnemyGridPos = 0;
                this.Reason = RequestActionLog.ReasonOFDeath.byDeadLine;
            }
        }

        /// <summary>
        /// Records are appended in the order their keys are first touched. CreateGameClearActionLog
        /// walks PlayerDatas, EnemyDatas and SkillDatas in that order and sorts UnitDatas by
        /// SortNum first.
        /// </summary>
        public static List<DRTempPlayerData> PlayerDatas = new List<DRTempPlayerData>();
        public static List<DRTempUnitData> UnitDatas = new List<DRTempUnitData>();
        public static List<DRTempEnemyData> EnemyDatas = new List<DRTempEnemyData>();
        public static List<DRTempSkillData> SkillDatas = new List<DRTempSkillData>();
        /// <summary>
        /// Null until SetKilledEnemy, SetGameOverWave or SetReasonOfDeath runs.
        /// CreateGameOverActionLog reads its fields directly, so calling it while LoseData is still
        /// null throws NullReferenceException.
        /// </summary>
        public static DRTempLoseData LoseData;

        /// <summary>
        /// Empties every store of this class, including LoseData, so the next battle starts with no
        /// records. The find helpers then rebuild records on demand as the Add and Set methods are
        /// called.
        /// </summary>
        public static void ClearTempActionLog()
        {
            PlayerDatas.Clear();
            UnitDatas.Clear();
            EnemyDatas.Clear();
            SkillDatas.Clear();
            LoseData = null;
        }

        /// <summary>
        /// Builds a fresh RequestActionLog by replaying every stored record through its setters:
        /// player data per wave, then units, then enemy damage, then skill history. It reads the
        /// stores without clearing them, so a second call reports the same data. It does sort
        /// UnitDatas in place.
        /// </summary>
        public static RequestActionLog CreateGameClearActionLog()
        {
            RequestActionLog actionLog = new RequestActionLog();

            // Each wave record yields damage, dead line, remain hp and continue calls, one skill
            // damage call per slot, and the fullboko call only when IsFever is set.
            for (int i = 0; i < PlayerDatas.Count; i++)
            {
                long waveId = PlayerDatas[i].WaveId;
                actionLog.Set_Damage_of_player(waveId, PlayerDatas[i].DamageFromEnemy);
                actionLog.Set_Dead_line(waveId, PlayerDatas[i].DeadLineNum);
                if (PlayerDatas[i].IsFever)
                {
                    actionLog.Set_fullboko_wave_id(waveId);
                }
                for (int j = 0; j < PlayerDatas[i].SkillDamageList.Count; j++)
                {
                    // Passes the slot index j and the damage but no wave id. With two waves
                    // stored, slots 0 to 5 are sent twice, and RequestActionLog decides how
                    // repeated calls combine.
                    actionLog.Set_Damage_from_player_skill(j, PlayerDatas[i].SkillDamageList[j].SkillDamage);
                }
                actionLog.Set_remain_hp(waveId, PlayerDatas[i].WaveEndHP);
                actionLog.Set_Continue(waveId, PlayerDatas[i].ContinueNum);
            }

            // Orders units ascending by SortNum through the difference a.SortNum - b.SortNum.
            // SortNum 3 against 1 gives 2, so the unit with 1 comes first. Units without a
            // SetUsedUnitInfo call keep SortNum 0, and List.Sort does not keep the order of equal
            // keys.
            UnitDatas.Sort(delegate(DRTempUnitData a, DRTempUnitData b) { return a.SortNum - b.SortNum; });
            for (int i = 0; i < UnitDatas.Count; i++)
            {
                long unitId = UnitDatas[i].UnitId;
                actionLog.Set_Total_time_of_each_unit(unitId, UnitDatas[i].UsedTime);
                // Writes the base id, hp and attack stored by the latest SetUsedUnitInfo. A unit
                // only timed through AddUsedUnitTime is reported with zeros for those three.
                actionLog.Set_party_unit(UnitDatas[i].UnitId, UnitDatas[i].unitBaseId, UnitDatas[i].UnitHp, UnitDatas[i].UnitAttack);
            }

            for (int i = 0; i < EnemyDatas.Count; i++)
            {
                long waveId = EnemyDatas[i].WaveId;
                // Hands over the wave's Damage list object, which holds one Wave_enemy per grid
                // position with its summed damage.
                actionLog.Set_Damage_from_enemy(waveId, EnemyDatas[i].Damage);
            }

            for (int i = 0; i < SkillDatas.Count; i++)
            {
                long waveId = SkillDatas[i].WaveId;
                actionLog.Set_skill_history(waveId, SkillDatas[i].PlayerSkill, SkillDatas[i].EnemySkill);
            }

            return actionLog;
        }

        /// <summary>
        /// Builds a game-over log from LoseData alone; none of the per-wave, unit, enemy or skill
        /// lists are read here.
        /// </summary>
        public static RequestActionLog CreateGameOverActionLog()
        {
            RequestActionLog actionLog = new RequestActionLog();

            // Reports the killer grid position against GameOverWaveId, which SetGameOverWave may
            // have overwritten after the record was created.
            actionLog.Set_killed_by(LoseData.GameOverWaveId, LoseData.KilledEnemyGridPos);
            actionLog.Set_gameover_wave(LoseData.GameOverRouteId, LoseData.GameOverWaveId);
            actionLog.Set_Reason_of_death(LoseData.Reason);

            return actionLog;
        }

        /// <summary>
        /// Finds the wave record, then the grid entry inside it, and adds to that entry. Calls
        /// (wave 10, grid 2, 30) and (wave 10, grid 2, 20) leave one entry with damage 50, while
        /// (wave 10, grid 3, 5) adds a second entry to the same wave record.
        /// </summary>
        public static void AddEnemySumDamage(long waveId, int gridPos, int addDamage)
        {
            DRTempEnemyData tempData = FindEnemyData(waveId, gridPos);
            RequestActionLog.Wave_enemy enemyData = FindWaveEnemyData(tempData, gridPos);
            enemyData.damage += addDamage;
        }

        /// <summary>
        /// Adds to the unit's running total; calls with 1.5 and then 2.0 leave UsedTime at 3.5.
        /// </summary>
        public static void AddUsedUnitTime(long unitId, double time)
        {
            var unitData = FindUnitData(unitId);
            unitData.UsedTime += time;
        }

        /// <summary>
        /// Overwrites base id, hp, attack and sort order, so the last call wins. UsedTime is left
        /// as accumulated.
        /// </summary>
        public static void SetUsedUnitInfo(long unitId, long unitBaseId, int hp, int attack, int sortNum)
        {
            var unitData = FindUnitData(unitId);
            unitData.unitBaseId = unitBaseId;
            unitData.UnitHp = hp;
            unitData.UnitAttack = attack;
            unitData.SortNum = sortNum;
        }

        /// <summary>
        /// Counts one event per call for the wave, and the clear log reports the total through
        /// Set_Dead_line.
        /// </summary>
        public static void AddDeadLineCount(long waveId)
        {
            var playerData = FindPlayerData(waveId);
            playerData.DeadLineNum++;
        }

        /// <summary>
        /// Sums enemy damage to the player per wave; 100 and then 40 on the same wave gives 140.
        /// </summary>
        public static void AddPlayerDamage(long waveID, int addDamage)
        {
            var playerData = FindPlayerData(waveID);
            playerData.DamageFromEnemy += addDamage;
        }

        /// <summary>
        /// playerIdx selects one of the six slots built in the DRTempPlayerData constructor, so it
        /// has to be in 0 to 5.
        /// </summary>
        public static void AddPlayerSkillDamage(long waveID, int playerIdx, int addDamage)
        {
            var playerData = FindPlayerData(waveID);
            playerData.SkillDamageList[playerIdx].SkillDamage += addDamage;
        }

        /// <summary>
        /// Passing false clears the flag, and the wave is then left out of the fullboko report.
        /// </summary>
        public static void SetFeverWaveId(long waveId, Boolean Enable = true)
        {
            var playerData = FindPlayerData(waveId);
            playerData.IsFever = Enable;
        }

        /// <summary>
        /// Overwrites, so the value from the last call for the wave is the one reported as remain
        /// hp.
        /// </summary>
        public static void SetRemainPlayerHP(long waveId, int remainHp)
        {
            var playerData = FindPlayerData(waveId);
            playerData.WaveEndHP = remainHp;
        }

        /// <summary>
        /// Counts one continue per call for the wave.
        /// </summary>
        public static void AddContinueNum(long waveId)
        {
            var playerData = FindPlayerData(waveId);
            playerData.ContinueNum++;
        }

        /// <summary>
        /// Finds the record for this wave and player index, then the entry for skillId in its
        /// PlayerSkill list, and counts one use. Three calls with the same wave, index and skill
        /// leave one entry whose count rose by three. A different skillId adds a second entry.
        /// </summary>
        public static void AddPlayerSkillHistory(long waveId, int playerIdx, long skillId)
        {
            var skillData = FindSkillData(waveId, playerIdx);
            skillData.PosId = playerIdx;

            var waveData = FindWaveSkillData(skillData, skillId, true);
            waveData.count++;
            waveData.id = waveId;
            waveData.skill_id = skillId;
        }

        /// <summary>
        /// Same counting as AddPlayerSkillHistory, but keyed by enemy grid position and written to
        /// EnemySkill.
        /// </summary>
        public static void AddEnemySkillHistory(long waveId, int gridPos, long skillId)
        {
            var skillData = FindSkillData(waveId, gridPos);
            skillData.PosId = gridPos;

            var waveData = FindWaveSkillData(skillData, skillId, false);
            waveData.count++;
            waveData.id = waveId;
            waveData.skill_id = skillId;
        }

        /// <summary>
        /// waveId is used only if no lose record exists yet. Once LoseData exists, this call
        /// changes only the grid position.
        /// </summary>
        public static void SetKilledEnemy(long waveId, int enemyGrid)
        {
            DRTempLoseData loseData = GetLoseData(waveId);
            loseData.KilledEnemyGridPos = enemyGrid;
        }

        /// <summary>
        /// Overwrites both ids. After SetKilledEnemy(5, 3) and then SetGameOverWave(1, 6),
        /// GameOverWaveId is 6 and KilledEnemyGridPos stays 3.
        /// </summary>
        public static void SetGameOverWave(long routeId, long waveId)
        {
            DRTempLoseData loseData = GetLoseData(waveId);
            loseData.GameOverRouteId = routeId;
            loseData.GameOverWaveId = waveId;
        }

        /// <summary>
        /// As with the other lose setters, waveId matters only when this call is the one that
        /// creates the record.
        /// </summary>
        public static void SetReasonOfDeath(long waveId, RequestActionLog.ReasonOFDeath Reason)
        {
            DRTempLoseData loseData = GetLoseData(waveId);
            loseData.Reason = Reason;
        }

        /// <summary>
        /// Linear search by WaveId. When none matches, a new record with zeroed counters and six
        /// skill slots is appended, so the returned record is never null.
        /// </summary>
        private static DRTempPlayerData FindPlayerData(long waveId)
        {
            DRTempPlayerData data = null;
            data = PlayerDatas.Find(delegate(DRTempPlayerData v)
            {
                return v.WaveId == waveId;
            });

            if (data == null)
            {
                data = new DRTempPlayerData(waveId);
                PlayerDatas.Add(data);
            }

            return data;
        }

        /// <summary>
        /// Same find-or-create pattern keyed by UnitId; a new record starts with zero time and zero
        /// stats.
        /// </summary>
        private static DRTempUnitData FindUnitData(long unitId)
        {
            DRTempUnitData data = null;
            data = UnitDatas.Find(delegate(DRTempUnitData v)
            {
                return v.UnitId == unitId;
            });

            if (data == null)
            {
                data = new DRTempUnitData(unitId);
                UnitDatas.Add(data);
            }

            return data;
        }

        /// <summary>
        /// Matches on waveId alone and does not use gridPos, so one record holds all grid positions
        /// of a wave. FindWaveEnemyData then picks the position.
        /// </summary>
        private static DRTempEnemyData FindEnemyData(long waveId, int gridPos)
        {
            DRTempEnemyData data = null;
            data = EnemyDatas.Find(delegate(DRTempEnemyData v)
            {
                return v.WaveId == waveId;
            });

            if (data == null)
            {
                data = new DRTempEnemyData(waveId);
                EnemyDatas.Add(data);
            }

            return data;
        }

        /// <summary>
        /// Searches the wave's Damage list by enemy_grid and appends a zero-damage entry for a new
        /// position, so the result is never null and AddEnemySumDamage can add to it directly.
        /// </summary>
        private static RequestActionLog.Wave_enemy FindWaveEnemyData(DRTempEnemyData data, int gridPos)
        {
            RequestActionLog.Wave_enemy enemyData = null;
            enemyData = data.Damage.Find(delegate(RequestActionLog.Wave_enemy v)
            {
                return v.enemy_grid == gridPos;
            });

            if (enemyData == null)
            {
                enemyData = new RequestActionLog.Wave_enemy();
                enemyData.enemy_grid = gridPos;
                enemyData.damage = 0;
                data.Damage.Add(enemyData);
            }

            return enemyData;
        }

        /// <summary>
        /// First narrows SkillDatas to the wave, then picks the entry whose PosId matches idx. When
        /// either step finds nothing, a new record for the pair is appended and returned.
        /// </summary>
        private static DRTempSkillData FindSkillData(long waveId, int idx)
        {
            DRTempSkillData skillData = null;
            List<DRTempSkillData> waveSkillData = null;
            waveSkillData = SkillDatas.FindAll(delegate(DRTempSkillData v)
            {
                return v.WaveId == waveId;
            });

            if (!isEmptySkillData(waveSkillData))
            {
                skillData = waveSkillData.Find(delegate(DRTempSkillData v)
                {
                    return v.PosId == idx;
                });
            }

            if (skillData == null)
            {
                skillData = new DRTempSkillData(waveId, idx);
                SkillDatas.Add(skillData);
            }

            return skillData;
        }
        private static bool isEmptySkillData(List<DRTempSkillData> list)
        {
            if (list == null || list.Count == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Picks PlayerSkill or EnemySkill by isPlayer and finds the entry with skillId. When it is
        /// missing, it creates one carrying the skill id and the record's wave id and adds it to
        /// the same list it searched.
        /// </summary>
        private static RequestActionLog.Wave FindWaveSkillData(DRTempSkillData data, long skillId, bool isPlayer)
        {
            RequestActionLog.Wave skillData = null;
            if (isPlayer == true)
            {
                skillData = data.PlayerSkill.Find(delegate(RequestActionLog.Wave v)
                {
                    return v.skill_id == skillId;
                });
            }
            else
            {
                skillData = data.EnemySkill.Find(delegate(RequestActionLog.Wave v)
                {
                    return v.skill_id == skillId;
                });
            }

            if (skillData == null)
            {
                skillData = new RequestActionLog.Wave();
                skillData.skill_id = skillId;
                skillData.id = data.WaveId;
                if (isPlayer == true)
                {
                    data.PlayerSkill.Add(skillData);
                }
                else
                {
                    data.EnemySkill.Add(skillData);
                }
            }

            return skillData;
        }

        /// <summary>
        /// Creates LoseData on the first call with the given waveId and returns that same object
        /// afterwards, ignoring later waveId values.
        /// </summary>
        private static DRTempLoseData GetLoseData(long waveId)
        {
            if (LoseData == null)
            {
                LoseData = new DRTempLoseData(waveId);
            }

            return LoseData;
        }
    }

    /// <summary>便利関数</summary>
    public static class Resource
    {
        /// <summary>
        /// Manifest dictionaries keyed by string, held for the whole process; this class only
        /// declares them and neither fills nor reads them.
        /// </summary>
        public static DRData.DRDataDictionary<string, object> ResourcesManifest = new DRData.DRDataDictionary<string, object>();
        public static DRData.DRDataDictionary<string, string> NowDownloadedManifest = new DRData.DRDataDictionary<string, string>();
    }

    /// <summary>
    /// Equipment screen state: the unit and equipment chosen for attaching, equipment picked for
    /// sale, a scroll position and a back-scene target. SetBackSceneData records where to return,
    /// and ChangeBackScene goes there once and then forgets it.
    /// </summary>
    public static class FormationEquipmentData
    {
        public static DRData.DRDataPlayerUnitInstance SelectAttachEquipTargetUnitData = null;
        public static DRData.DRDataUserEquipment SelectEquipmentData = null;
        public static float PreviousScrollValue = 0.00000f;

        public static List<DRData.DRDataUserEquipment> SaleEquipmentDataList = new List<DRData.DRDataUserEquipment>();

        public static void ResetSelectAttachEquipTargetUnitData()
        {
            SelectAttachEquipTargetUnitData = null;
        }

        public static void ResetSelectEquipmentData()
        {
            SelectEquipmentData = null;
        }

        public static void ResetPreviousScrollData()
        {
            PreviousScrollValue = 0.00000f;
        }

        /// <summary>
        /// Empty until SetBackSceneData stores a name, and emptied again by ChangeBackScene, so
        /// each stored target is used once.
        /// </summary>
        private static string BackSceneName = string.Empty;
        /// <summary>
        /// Snapshot of the unit-select UI settings. It is filled only when the stored back scene is
        /// UnitSelectScene and is read back in ChangeBackScene.
        /// </summary>
        private static BackSceneData BackUnitSelectSceneData = new BackSceneData();

        public class BackSceneData
        {
            public DRFormationDataListUIUtility.UITypeID UIType;
            public DRFormationDataListUIUtility.SelectTypeID SelectType;
            public string PreviousSceneName = string.Empty;
            public string PageTitleName = string.Empty;
        }

        public static string GetBackSceneName()
        {
            return BackSceneName;
        }

        public static void SetBackSceneData(string sceneName)
        {
            // ユニット詳細から一度でも装備品を付ける画面に行ったら、装備選択でEscしてもユニット詳細に戻らない制約が発生するバグPAD-212の修正
            if (sceneName == "AttachEquipScene" || (sceneName == "UnitSelectScene" && DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.AttachEquipmentBase))
            {
                // 装備を付ける画面に遷移前の画面はセットしない
                return;
            }

            // Names filtered out above leave the earlier BackSceneName in place, so returning from
            // the attach flow goes to the screen before it.
            BackSceneName = sceneName;

            // 特殊処理
            if (BackSceneName == "UnitSelectScene")
            {
                // Copies the four current settings of DRFormationDataListUIUtility so that
                // ChangeBackScene can rebuild the unit select page as it was when this was called.
                BackUnitSelectSceneData.UIType = DRFormationDataListUIUtility.UIType;
                BackUnitSelectSceneData.SelectType = DRFormationDataListUIUtility.SelectType;
                BackUnitSelectSceneData.PreviousSceneName = DRFormationDataListUIUtility.PreviousSceneName;
                BackUnitSelectSceneData.PageTitleName = DRFormationDataListUIUtility.PageTitleName;
            }
        }

        public static void ChangeBackScene(DRUIMoveSceneStart slideFadeUIData)
        {
            // 特殊処理
            if (BackSceneName == "UnitSelectScene")
            {
                // Restores the saved UI type, select type, previous scene name and page title
                // before the scene change, so the unit select page opens with the state saved by
                // SetBackSceneData.
                DRFormationDataListUIUtility.SetUpUnitSelectUI(DRFormationDataListUIUtility.ListTypeID.Unit, BackUnitSelectSceneData.UIType, BackUnitSelectSceneData.SelectType, BackUnitSelectSceneData.PreviousSceneName, BackUnitSelectSceneData.PageTitleName);
            }
            // HomeScene and QuestSortieConfirmationScene are opened without slideFadeUIData; every
            // other name passes it on to ChangeScene.
            if (BackSceneName == "HomeScene" || BackSceneName == "QuestSortieConfirmationScene")
            {
                DRCommonUIUtility.ChangeScene(BackSceneName);
            }
            else
            {
                DRCommonUIUtility.ChangeScene(BackSceneName, slideFadeUIData);
            }
            // Makes the back target one-shot. A second call without a new SetBackSceneData passes
            // an empty name to ChangeScene.
            BackSceneName = string.Empty;
        }
    }

    /// <summary>
    /// State for the ReinforcedSynthetic screens: the base unit before and after, its level, skill,
    /// limit break, over-max and trusty numbers before and after, the chosen material units, scroll
    /// positions and the result status.
    /// </summary>
    public static class ReinforcedSyntheticData
    {
        public static DRFormationListTabManager.TabType MaterialTabType;
        public static DRData.DRDataPlayerUnitInstance ReinforcedSyntheticBaseUnitData = null;
        public static DRData.DRDataPlayerUnitInstance ReinforcedSyntheticAfterBaseUnitData = null;
        public static int ReinforcedSyntheticBaseUnitLevel = 1;
        public static int ReinforcedSyntheticBaseUnitSkillLevel = 1;
        public static int ReinforcedSyntheticBaseUnitAfterSkillLevel = 1;
        public static int ReinforcedSyntheticBaseUnitLimitBreakNum = 0;
        public static int ReinforcedSyntheticBaseUnitAfterLimitBreakNum = 0;
        public static int ReinforcedSyntheticBaseUnitOverMaxLevelNum = 0;
        public static int ReinforcedSyntheticBaseUnitAfterOverMaxLevelNum = 0;
        public static int ReinforcedSyntheticBaseUnitTrustyNum = 0;
        public static int ReinforcedSyntheticBaseUnitCurrentTrustyNum = 0;
        public static int ReinforcedSyntheticBaseUnitAfterTrustyNum = 0;

        public static List<DRData.DRDataPlayerUnitInstance> ReinforcedSyntheticMaterialUnitDataList = new List<DRData.DRDataPlayerUnitInstance>();

        public static float PreviousBaseScrollValue = 0.00000f;
        public static float PreviousMaterialScrollValue = 0.00000f;
        public static DRData.DRDataPlayerUnitInstance SelectedMaterialUnit = null;

        public static DRConstant.EGrownStatus ReinforcedSyntheticStatus = DRConstant.EGrownStatus.Good;

        /// <summary>
        /// Empties the material list and the selected material; the base unit and both scroll
        /// positions stay.
        /// </summary>
        public static void ResetReinforcedSyentheticMaterialUnitData()
        {
            ReinforcedSyntheticMaterialUnitDataList.Clear();
            ClearSelectedMaterialUnit();
        }

        /// <summary>
        /// Clears the base unit, the materials, the selected material and the base scroll position.
        /// MaterialTabType, the after-base unit, the level, skill, limit break, over-max and trusty
        /// numbers, ReinforcedSyntheticStatus and PreviousMaterialScrollValue keep their values.
        /// </summary>
        public static void ResetReinforcedSyntheticData()
        {
            ReinforcedSyntheticBaseUnitData = null;
            ResetReinforcedSyentheticMaterialUnitData();
            ClearSelectedMaterialUnit();
            PreviousBaseScrollValue = 0.00000f;
        }

        /// <summary>
        /// List.Add accepts duplicates, so adding the same unit twice puts it in the list twice.
        /// RemoveSelectSyntheticUnitData removes only the first match.
        /// </summary>
        public static void AddSelectUnitData(DRData.DRDataPlayerUnitInstance selectUnitData)
        {
            ReinforcedSyntheticMaterialUnitDataList.Add(selectUnitData);
        }

        public static void RemoveSelectSyntheticUnitData(DRData.DRDataPlayerUnitInstance removeUnitData)
        {
            ReinforcedSyntheticMaterialUnitDataList.Remove(removeUnitData);
        }

        public static void ResetMaterialScrollValue()
        {
            PreviousMaterialScrollValue = 0.00000f;
        }

        /// <summary>
        /// Leaves SelectedMaterialUnit null whether or not it was set before.
        /// </summary>
        public static void ClearSelectedMaterialUnit()
        {
            if (SelectedMaterialUnit != null)
            {
                SelectedMaterialUnit = null;
            }
        }
    }

    /// <summary>
    /// State for the evolution screens: the base unit, candidate patterns, chosen pattern id,
    /// target and resulting units, and the material units needed and chosen.
    /// </summary>
    public static class EvolutionData
    {
        public static DRData.DRDataPlayerUnitInstance SelectEvolutionBaseUnitData = null;
        public static List<DRData.DRDataPlayerUnitInstance> EvolutionPatternList = new List<DRData.DRDataPlayerUnitInstance>();
        public static int SelectEvolutionPatternId = 0;
        public static DRData.DRDataPlayerUnitBase EvolutionUnitData = null;
        public static DRData.DRDataPlayerUnitInstance EvolutionAfterUnitData = null;
        public static bool IsEvolutionAfter = false;
        public static List<DRData.DRDataPlayerUnitBase> NeedEvolutionMaterialUnitList = new List<DRData.DRDataPlayerUnitBase>();
        public static List<DRData.DRDataPlayerUnitInstance> SelectEvolutionMaterialUnitList = new List<DRData.DRDataPlayerUnitInstance>();
        public static long SelectEvolutionMaterialUnitBaseID = 0;
        public static int SelectEvolutionMaterialUnitTargetIndex = 0;
        public static bool IsResetSelectEvolutionMaterialUnit = true;
        public static float PreviousBaseScrollValue = 0.00000f;

        /// <summary>
        /// Resets the base selection, patterns, pattern id, target unit, flag, needed materials and
        /// base scroll. The selected material list, material base id, target index and
        /// IsResetSelectEvolutionMaterialUnit are left as they are, and EvolutionAfterUnitData is
        /// cleared separately by ClearEvolutionAfterUnitData.
        /// </summary>
        public static void ResetEvolutionData()
        {
            SelectEvolutionBaseUnitData = null;
            EvolutionPatternList.Clear();
            SelectEvolutionPatternId = 0;
            EvolutionUnitData = null;
            IsEvolutionAfter = false;
            NeedEvolutionMaterialUnitList.Clear();
            PreviousBaseScrollValue = 0.00000f;
        }

        public static void ClearEvolutionAfterUnitData()
        {
            EvolutionAfterUnitData = null;
        }
    }

    public static class ReincarnationData
    {
        /// <summary>
        /// Two unit slots for the reincarnation screen; ResetReincarnationData nulls both.
        /// </summary>
        public static DRData.DRDataPlayerUnitInstance ReincarnationUnit1 = null;
        public static DRData.DRDataPlayerUnitInstance ReincarnationUnit2 = null;

        public static void ResetReincarnationData()
        {
            ReincarnationUnit1 = null;
            ReincarnationUnit2 = null;
        }
    }

    /// <summary>
    /// Units picked for sale and the list's scroll position. ResetSaleUnitData empties the list but
    /// leaves the scroll, which ResetScrollValue resets separately.
    /// </summary>
    public static class SaleUnitData
    {
        public static List<DRData.DRDataPlayerUnitInstance> SaleUnitDataList = new List<DRData.DRDataPlayerUnitInstance>();
        public static float PreviousScrollValue = 0.00000f;

        public static void ResetSaleUnitData()
        {
            SaleUnitDataList.Clear();
        }

        /// <summary>
        /// Duplicates are kept, and RemoveSelectSaleUnitData takes out only the first match.
        /// </summary>
        public static void AddSelectSaleUnitData(DRData.DRDataPlayerUnitInstance selectUnitData)
        {
            SaleUnitDataList.Add(selectUnitData);
        }

        public static void RemoveSelectSaleUnitData(DRData.DRDataPlayerUnitInstance removeUnitData)
        {
            SaleUnitDataList.Remove(removeUnitData);
        }

        public static void ResetScrollValue()
        {
            PreviousScrollValue = 0.00000f;
        }

    }

    /// <summary>
    /// Per-list scroll memory keyed by ScrollType, holding a saved scroll value and a changed flag.
    /// Both dictionaries start empty and fill on first set, and the getters return 0 and false for
    /// types never set.
    /// </summary>
    public static class PreviousScrollData
    {
        public enum ScrollType
        {
            UnitDetail,
            QuestGroup,
            QuestSelect,
            Helper,
            Mission,
            QuestCategory,
            EvolutionPattern
        }

        private static Dictionary<ScrollType, bool> ScrollChangeStateDictionary = new Dictionary<ScrollType, bool>();
        private static Dictionary<ScrollType, float> PreviousScrollValueDictionary = new Dictionary<ScrollType, float>();

        /// <summary>
        /// Touches only types already present. A type that was never set stays absent, which the
        /// getters read as the same 0 and false.
        /// </summary>
        public static void ResetPreviousScrollData(ScrollType type)
        {
            if (ScrollChangeStateDictionary.ContainsKey(type))
            {
                ScrollChangeStateDictionary[type] = false;
            }

            if (PreviousScrollValueDictionary.ContainsKey(type))
            {
                PreviousScrollValueDictionary[type] = 0.00000f;
            }
        }

        /// <summary>
        /// On first use the type is added; in both cases the stored value afterwards equals
        /// scrollValue.
        /// </summary>
        public static void SettingPreviousScrollValue(float scrollValue, ScrollType type)
        {
            if (!PreviousScrollValueDictionary.ContainsKey(type))
            {
                PreviousScrollValueDictionary.Add(type, scrollValue);
            }
            PreviousScrollValueDictionary[type] = scrollValue;
        }

        /// <summary>
        /// Same add-then-store pattern for the changed flag of the type.
        /// </summary>
        public static void SettingScrollValueChange(bool isChange, ScrollType type)
        {
            if (!ScrollChangeStateDictionary.ContainsKey(type))
            {
                ScrollChangeStateDictionary.Add(type, isChange);
            }

            ScrollChangeStateDictionary[type] = isChange;
        }

        /// <summary>
        /// Returns 0 for a type that was never set, the same value a reset type holds.
        /// </summary>
        public static float GetPreviousScrollValue(ScrollType type)
        {
            if (!PreviousScrollValueDictionary.ContainsKey(type))
            {
                return 0;
            }

            return PreviousScrollValueDictionary[type];
        }

        public static bool GetScrollValueChange(ScrollType type)
        {
            if (!ScrollChangeStateDictionary.ContainsKey(type))
            {
                return false;
            }

            return ScrollChangeStateDictionary[type];
        }
    }

    /// <summary>
    /// Editable cache of the player's parties for the party and support formation screens.
    /// PartyUnitList[i][j] is the unit at position j of party i, and
    /// SupportUnitDataList[i][j].SupportUnitList[k] is the support unit in slot k behind that
    /// position. i follows DRDataManager's PlayerPartyOrderedList. CachePartyListData fills the
    /// cache, screens edit it, and CheckPartyAndSupportUnitDifference compares it with the stored
    /// parties.
    /// </summary>
    public static class SelectPartyUnitData
    {
        public static List<DRData.DRDataParty> PartyOrderedList = new List<DRData.DRDataParty>();

        /// <summary>
        /// Party the user last focused. GetNowFocusPartyIndex locates it, and
        /// CheckPartyAndSupportUnitDifference compares its index with the main party's.
        /// </summary>
        public static DRData.DRDataParty FocusPartyData = null;
        public static GameObject SelectedUnitInPartyList = null;
        public static DRData.DRDataPlayerUnitInstance SelectedUnitInUnitList = null;
        public static GameObject FocusHomePartyUnit = null;
        public static List<List<DRData.DRDataPlayerUnitInstance>> PartyUnitList = new List<List<DRData.DRDataPlayerUnitInstance>>();
        public static List<List<SupportUnitsData>> SupportUnitDataList = new List<List<SupportUnitsData>>();
        public static bool IsCreatedSupportUnitRemovePopUp = false;

        /// <summary>
        /// Empties the cache and every selection, including FocusPartyData and FocusHomePartyUnit,
        /// which ResetPartyUnitData keeps. Neither method touches IsCreatedSupportUnitRemovePopUp.
        /// </summary>
        public static void AllClear()
        {
            PartyOrderedList.Clear();
            FocusPartyData = null;
            PartyUnitList.Clear();
            SupportUnitDataList.Clear();
            SelectedUnitInPartyList = null;
            SelectedUnitInUnitList = null;
            FocusHomePartyUnit = null;
        }

        /// <summary>
        /// Empties the cache so the next CachePartyListData rebuilds it, while FocusPartyData and
        /// FocusHomePartyUnit stay.
        /// </summary>
        public static void ResetPartyUnitData()
        {
            PartyOrderedList.Clear();
            PartyUnitList.Clear();
            SupportUnitDataList.Clear();
            SelectedUnitInPartyList = null;
            SelectedUnitInUnitList = null;
        }

        public static void ResetSelectedUnitInPartyList()
        {
            SelectedUnitInPartyList = null;
        }

        public static void ResetSelectedUnitInUnitList()
        {
            SelectedUnitInUnitList = null;
        }

        public static void ResetFocusHomePartyUnit()
        {
            FocusHomePartyUnit = null;
        }

        /// <summary>
        /// Returns the index of FocusPartyData in PlayerPartyOrderedList, compared with the !=
        /// operator. A null focus and a focus with no match both give 0, the same as focusing the
        /// first party.
        /// </summary>
        public static int GetNowFocusPartyIndex()
        {
            int partyIndex = 0;
            if (FocusPartyData == null)
            {
                return partyIndex;
            }
            for (int i = 0; i < DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList.Count; i++)
            {
                if (FocusPartyData != DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i])
                {
                    continue;
                }

                partyIndex = i;
                break;
            }
            return partyIndex;
        }

        /// <summary>
        /// Builds the cache only when it is not already built. With both lists non-empty it returns
        /// at once and keeps any edits made since. Clear it with ResetPartyUnitData or AllClear to
        /// force a rebuild from the stored parties.
        /// </summary>
        public static void CachePartyListData()
        {
            if (PartyUnitList.Count > 0 && SupportUnitDataList.Count > 0)
            {
                return;
            }
            PartyUnitList.Clear();
            SupportUnitDataList.Clear();

            SupportUnitsData tmpSupporetUnitData = null;
            List<DRData.DRDataSupportSlotInfo> SupportUnitList = new List<DRData.DRDataSupportSlotInfo>();

            for (int i = 0; i < DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList.Count; i++)
            {
                // Copies each party's unit list into a new list, so changing positions in the
                // cache leaves the stored party's list as it was, though the unit objects
                // themselves are shared. Were SupportSlotColumnMax 5, a three-unit party would
                // become [u1, u2, u3, null, null].
                PartyUnitList.Add(new List<DRData.DRDataPlayerUnitInstance>(DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].PlayerUnitList));
                // A party of fewer units gets empty places up to SupportSlotColumnMax, the places
                // that the unit select's party page reads.
                for (int j = PartyUnitList[i].Count; j < DRData.DRDataParty.SupportSlotColumnMax; j++)
                {
                    PartyUnitList[i].Add(null);
                }

                // 縦
                List<SupportUnitsData> tmpSupportUnits = new List<SupportUnitsData>();
                // Builds one SupportUnitsData per position, padded places included, from the
                // party's SupportSlots row j. SupportSlots therefore needs a row for each of these
                // positions.
                for (int j = 0; j < PartyUnitList[i].Count; j++)
                {
                    tmpSupporetUnitData = new SupportUnitsData();
                    SupportUnitList = new List<DRData.DRDataSupportSlotInfo>(DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots[j]);
                    for (int k = 0; k < SupportUnitList.Count; k++)
                    {

                        //横
                        DRData.DRDataPlayerUnitInstance unit = SupportUnitList[k].IsReleased ? SupportUnitList[k].DBData.PlayerUnit : null;
                        tmpSupporetUnitData.SupportUnitList.Add(unit);
                        tmpSupporetUnitData.ReleaseRankList.Add(SupportUnitList[k].ReleaseLevel);
                        tmpSupporetUnitData.IsReleaseSlotList.Add(SupportUnitList[k].IsReleased);
                    }
                    tmpSupportUnits.Add(tmpSupporetUnitData);

                }
                SupportUnitDataList.Add(tmpSupportUnits);
            }
        }

        /// <summary>
        /// Lists parties that are partly filled, skipping any party with five or more empty places
        /// or five or more units. A five-place list with three units counts 2 empty and 3 filled,
        /// so its index is added, while an all-empty or all-full five-place list is skipped.
        /// Returns whether any index was added.
        /// </summary>
        public static bool CheckEmptyPartySlot(out List<int> emptyPartyIndexList)
        {
            bool result = false;
            emptyPartyIndexList = new List<int>();

            for (int i = 0; i < PartyUnitList.Count; i++)
            {
                if (PartyUnitList[i].FindAll(data => data == null).Count >= 5)
                {
                    continue;
                }
                if (PartyUnitList[i].FindAll(data => data != null).Count >= 5)
                {
                    continue;
                }

                emptyPartyIndexList.Add(i);
                result = true;
            }

            return result;
        }

        /// <summary>パーティ編成・サポート編成の差分チェック</summary>
        public static bool CheckPartyAndSupportUnitDifference(out List<DRConstant.SupportSlot> supportSlotList, ref bool isSupportFormationDifference)
        {
            // Three checks feed one result: party positions, then support slots, then whether the
            // focused party differs from the main party. This method only ever sets
            // isSupportFormationDifference to true, so a true passed in stays true.
            // supportSlotList is rebuilt on every call.
            bool result = false;

            for (int i = 0; i < DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList.Count; i++)
            {
                // Stops at the shorter of the stored and cached party lists.
                if (PartyUnitList.Count <= i)
                {
                    break;
                }
                // Walks the cached list's places and reads the stored party's unit at the same j; a
                // stored party of fewer units is empty past its end.
                for (int j = 0; j < PartyUnitList[i].Count; j++)
                {
                    DRData.DRDataPlayerUnitInstance storedUnit = (j < DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].PlayerUnitList.Count)
                        ? DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].PlayerUnitList[j] : null;
                    // パーティユニットチェック
                    if (PartyUnitList[i][j] == null && storedUnit != null)
                    {
                        result = true;
                        break;
                    }
                    else if (PartyUnitList[i][j] != null && storedUnit == null)
                    {
                        result = true;
                        break;
                    }
                    else if (PartyUnitList[i][j] == null && storedUnit == null)
                    {
                        continue;
                    }
                    else if (PartyUnitList[i][j].ID != storedUnit.ID)
                    {
                        // Reached only when both sides hold a unit. Positions compare by ID, so
                        // separate objects with the same ID count as unchanged.
                        result = true;
                        break;
                    }
                }
                // The first differing position ends the party check. The support check below still
                // runs and lists every support change.
                if (result)
                {
                    break;
                }
            }

            supportSlotList = new List<DRConstant.SupportSlot>();
            int slotRowNumber = 0;
            int slotColumnNumber = 0;
            for (int i = 0; i < DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList.Count; i++)
            {
                if (SupportUnitDataList.Count <= i)
                {
                    break;
                }

                // True when the cached party has fewer than five units and fewer than five empty
                // places, the same partly-filled test as CheckEmptyPartySlot. For such a party
                // every released slot is listed with a null unit, whatever the cache holds.
                bool isEmptyParty = (PartyUnitList[i].FindAll(data => data != null).Count < 5 && PartyUnitList[i].FindAll(data => data == null).Count < 5);

                // Walks the stored SupportSlots and reads the cache at the same i, j and k, so the
                // cache built by CachePartyListData has to line up with the stored slots index for
                // index.
                for (int j = 0; j < DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots.Count; j++)
                {
                    for (int k = 0; k < DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots[j].Count; k++)
                    {
                        // Unreleased slots produce no change entry and are not compared.
                        if (!DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots[j][k].IsReleased)
                        {
                            continue;
                        }
                        slotRowNumber = DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots[j][k].DBData.SlotRowNumber;
                        slotColumnNumber = DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots[j][k].DBData.SlotColumnNumber;

                        // サポートユニットチェック
                        if (isEmptyParty)
                        {
                            result = true;
                            isSupportFormationDifference = true;
                            supportSlotList.Add(new DRConstant.SupportSlot(DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].ID, null, slotRowNumber, slotColumnNumber));
                            continue;
                        }

                        // The stored slot has a unit and the cache has none, so it is listed with
                        // a null unit, a removal.
                        if (DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots[j][k].DBData.PlayerUnit != null && SupportUnitDataList[i][j].SupportUnitList[k] == null)
                        {
                            result = true;
                            isSupportFormationDifference = true;
                            // 外す
                            supportSlotList.Add(new DRConstant.SupportSlot(DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].ID, null, slotRowNumber, slotColumnNumber));
                        }
                        else if (DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots[j][k].DBData.PlayerUnit == null && SupportUnitDataList[i][j].SupportUnitList[k] != null)
                        {
                            // The stored slot is empty and the cache has a unit, so it is listed
                            // with the cached unit.
                            result = true;
                            isSupportFormationDifference = true;
                            // 着ける
                            supportSlotList.Add(new DRConstant.SupportSlot(DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].ID, SupportUnitDataList[i][j].SupportUnitList[k], slotRowNumber, slotColumnNumber));
                        }
                        else if (DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots[j][k].DBData.PlayerUnit == null && SupportUnitDataList[i][j].SupportUnitList[k] == null)
                        {
                            continue;
                        }
                        else
                        {
                            // Both hold a unit and are compared by ID; a different ID is listed
                            // with the cached unit in place of the stored one. Stored ID 10
                            // against cached ID 12 adds an entry carrying the unit with ID 12.
                            long beforeID = DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots[j][k].DBData.PlayerUnit.ID;
                            long afterID = SupportUnitDataList[i][j].SupportUnitList[k].ID;

                            if (beforeID == afterID)
                            {
                                continue;
                            }

                            // 外して着ける
                            result = true;
                            isSupportFormationDifference = true;
                            supportSlotList.Add(new DRConstant.SupportSlot(DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].ID, SupportUnitDataList[i][j].SupportUnitList[k], slotRowNumber, slotColumnNumber));
                        }
                    }
                }
            }

            // Flags a change when the focused party sits at a different index than
            // PlayerMainParty, matched by ID. A main party at index 0 and a focus at index 2 give
            // true. A focus ID missing from the list leaves its index at 0.
            if (FocusPartyData != null)
            {
                List<DRData.DRDataParty> _Parties = DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList;
                int _PrevPartyIndex = 0;
                int _FocusPartyIndex = 0;
                for (int i = 0; i < _Parties.Count; i++)
                {
                    if (DRData.DRDataManager.Instance.UnitManager.PlayerMainParty.ID == _Parties[i].ID)
                    {
                        _PrevPartyIndex = i;
                    }

                    // 最後にクリックしたパーティ
                    if (FocusPartyData.ID == _Parties[i].ID)
                    {
                        _FocusPartyIndex = i;
                    }
                }

                if (_PrevPartyIndex != _FocusPartyIndex)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Searches party positions first and support slots second, matching by ID. A null unitData
        /// returns false without searching.
        /// </summary>
        public static bool CheckPartyOrSupportSetUnit(DRData.DRDataPlayerUnitInstance unitData)
        {
            bool isSet = false;

            if (unitData == null)
            {
                return isSet;
            }

            for (int i = 0; i < PartyUnitList.Count; i++)
            {
                for (int j = 0; j < PartyUnitList[i].Count; j++)
                {
                    if (PartyUnitList[i][j] == null)
                    {
                        continue;
                    }
                    if (PartyUnitList[i][j].ID != unitData.ID)
                    {
                        continue;
                    }
                    isSet = true;
                    break;
                }
                if (isSet)
                {
                    break;
                }
            }

            if (isSet)
            {
                return isSet;
            }

            // Reached only when no party position matched; a matching ID in any support slot
            // returns true.
            for (int i = 0; i < SupportUnitDataList.Count; i++)
            {
                for (int j = 0; j < SupportUnitDataList[i].Count; j++)
                {
                    if (SupportUnitDataList[i][j].SupportUnitList.Find(data => data != null && data.ID == unitData.ID) == null)
                    {
                        continue;
                    }
                    isSet = true;
                    break;
                }
                if (isSet)
                {
                    break;
                }
            }

            return isSet;
        }

        /// <summary>
        /// Empties the first position holding unitData's ID in each party and, when that happens,
        /// also empties every support slot behind that position. It then empties the first slot
        /// holding the ID in each support row. Both passes run, so a unit used both as a member and
        /// as a support is removed from both.
        /// </summary>
        public static void RemovePartyOrSupportSetUnit(DRData.DRDataPlayerUnitInstance unitData)
        {
            for (int i = 0; i < PartyUnitList.Count; i++)
            {
                for (int j = 0; j < PartyUnitList[i].Count; j++)
                {
                    if (PartyUnitList[i][j] == null)
                    {
                        continue;
                    }
                    if (PartyUnitList[i][j].ID != unitData.ID)
                    {
                        continue;
                    }
                    PartyUnitList[i][j] = null;

                    if (SupportUnitDataList.Count <= PartyUnitList.Count && SupportUnitDataList[i].Count <= PartyUnitList[i].Count)
                    {
                        for (int k = 0; k < SupportUnitDataList[i][j].SupportUnitList.Count; k++)
                        {
                            SupportUnitDataList[i][j].SupportUnitList[k] = null;
                        }
                    }
                    // Stops at the first match in this party; later parties are still searched.
                    break;
                }
            }

            for (int i = 0; i < SupportUnitDataList.Count; i++)
            {
                for (int j = 0; j < SupportUnitDataList[i].Count; j++)
                {
                    for (int k = 0; k < SupportUnitDataList[i][j].SupportUnitList.Count; k++)
                    {
                        if (SupportUnitDataList[i][j].SupportUnitList[k] == null)
                        {
                            continue;
                        }
                        if (SupportUnitDataList[i][j].SupportUnitList[k].ID != unitData.ID)
                        {
                            continue;
                        }
                        SupportUnitDataList[i][j].SupportUnitList[k] = null;
                        // Only the first match in each support row is cleared.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Three parallel lists indexed by support slot k: the unit or null, the release level and
        /// the released flag.
        /// </summary>
        public class SupportUnitsData
        {
            public List<DRData.DRDataPlayerUnitInstance> SupportUnitList = new List<DRData.DRDataPlayerUnitInstance>();
            public List<int> ReleaseRankList = new List<int>();
            public List<bool> IsReleaseSlotList = new List<bool>();
        }
    }

    public static class SupportUnitData
    {
        /// <summary>
        /// Indexes of the party, position and support slot being edited, along with the unit picked
        /// as the replacement support.
        /// </summary>
        public static int NowSelectPartyListIndex = 0;
        public static int NowSelectPartyUnitListIndex = 0;
        public static int NowSelectSupportUnitListIndex = 0;
        public static DRData.DRDataPlayerUnitInstance SelectReplaceSupportUnitData = null;

    }

    public static class DeleteFriendUserData
    {
        /// <summary>
        /// Friend chosen for deletion; ResetDeleteFriendUserData nulls it.
        /// </summary>
        public static DRData.DRDataFriend FriendUserData = null;

        public static void ResetDeleteFriendUserData()
        {
            FriendUserData = null;
        }
    }

    public static class FriendMenuPropearty
    {
        /// <summary>
        /// Navigation state for the friend menu: flags, the friend whose details are shown, and
        /// previous scene names.
        /// </summary>
        public static bool IsMoveToUnitDetailFromFriendDetail = false;
        public static bool IsLastApproval = true;
        public static DRData.DRDataFriend WatchDetailFriendData = null;
        public static string PreviousSceneName = string.Empty;
        public static string FriendListPreviousSceneName = string.Empty;
    }

    public static class SelectDetailUnitData
    {
        /// <summary>
        /// The unit shown on the unit detail screen is either a player unit or a PictorialBook unit
        /// base. Each setter nulls the other kind, so after a setter at most one of them is
        /// non-null.
        /// </summary>
        private static DRData.DRDataPlayerUnitInstance PlayerUnitDetail = null;
        private static DRData.DRDataPlayerUnitBase PictorialBookUnitDetail = null;

        public static string PreviousSceneName = string.Empty;
        public static bool IsFriendUnit = false;

        /// <summary>
        /// IsFriendUnit is not reset here; only the two setters assign it.
        /// </summary>
        public static void ResetDetailData()
        {
            PreviousSceneName = string.Empty;
            PlayerUnitDetail = null;
            PictorialBookUnitDetail = null;
        }

        public static void SetPlayerUnitDetail(string sceneName, DRData.DRDataPlayerUnitInstance unitData, bool isFriendUnit)
        {
            PreviousSceneName = sceneName;
            PlayerUnitDetail = unitData;
            PictorialBookUnitDetail = null;
            IsFriendUnit = isFriendUnit;
        }

        public static void SetPictorialBookUnitDetail(string sceneName, DRData.DRDataPlayerUnitBase unitData)
        {
            PreviousSceneName = sceneName;
            PlayerUnitDetail = null;
            PictorialBookUnitDetail = unitData;
            // A PictorialBook unit base is always stored with IsFriendUnit set to false.
            IsFriendUnit = false;
        }

        public static DRData.DRDataPlayerUnitInstance GetPlayerUnitDetail()
        {
            return PlayerUnitDetail;
        }

        public static DRData.DRDataPlayerUnitBase GetPictorialBookUnitDetail()
        {
            return PictorialBookUnitDetail;
        }
    }

    /// <summary>装備品の詳細画面</summary>
    public static class SelectDetailEquipmentData
    {
        /// <summary>
        /// Equipment shown on the detail screen and the scene to return to; ResetDetailData clears
        /// both.
        /// </summary>
        private static DRData.DRDataUserEquipment EquipmentData = null;
        public static string PreviousSceneName = string.Empty;

        public static void ResetDetailData()
        {
            PreviousSceneName = string.Empty;
            EquipmentData = null;
        }

        public static void SetEquipmentDetail(string sceneName, DRData.DRDataUserEquipment equipmentData)
        {
            PreviousSceneName = sceneName;
            EquipmentData = equipmentData;
        }

        public static DRData.DRDataUserEquipment GetEquipmentDetail()
        {
            return EquipmentData;
        }
    }

    public static class DRQuestSelectData
    {
        /// <summary>
        /// Quest category, group, quest and treasure quest selections, plus scene names to return
        /// to.
        /// </summary>
        public static DRData.DRDataQuestCategory SelectQuestCategoryData = null;
        public static DRData.DRDataQuestGroup SelectQuestGroupData = null;
        public static DRData.DRDataQuest SelectQuestData = null;
        public static DRData.DRDataQuest SelectTreasureQuestData = null;

        public static string PrevSceneName = string.Empty;

        public static string QuestFinishBackSceneName
        {
            // Unlike the other fields, this value is read and written through DRPlayerPrefs under
            // a fixed key instead of a static field. A missing key reads as an empty string.
            get { return DRPlayerPrefs.HasKey("quest_finish_back_scene_name") ? DRPlayerPrefs.GetString("quest_finish_back_scene_name") : string.Empty; }
            set { DRPlayerPrefs.SetString("quest_finish_back_scene_name", value); }
        }
        public static string GateQuestResultFinishBackSceneName = string.Empty;

        public static void UpdatePrevSceneName(string Name)
        {
            PrevSceneName = Name;
        }
    }

    public static class DRHelperSelectData
    {
        /// <summary>
        /// Helper selection and whether the map needs moving; UpdatePrevSceneName sets the previous
        /// scene and that flag together.
        /// </summary>
        public static bool bNeedMoveMap = false;
        public static DRData.DRDataPlayer SelectPlayerData = null;
        public static DRData.DRDataPlayerUnitInstance SelectPlayerUnitData = null;
        public static bool SelectPlayerIsFriend = false;

        public static string PrevSceneName = string.Empty;

        public static void UpdatePrevSceneName(string Name, bool bMapMove)
        {
            PrevSceneName = Name;
            bNeedMoveMap = bMapMove;
        }
    }

    public static class DRSceneNameHistory
    {
        public static string PrevSceneName = string.Empty;
        /// <summary>
        /// Taken from Application.loadedLevelName when this class's static fields are initialized,
        /// and changed afterwards only by assignment.
        /// </summary>
        public static string NowSceneName = Application.loadedLevelName;
    }

    public static class DRSelectHelpCategory
    {
        public static string SelectCategoryName = string.Empty;
    }

    public static class UnitCheckData
    {
        public static string UnitOverNextSceneName = string.Empty;
    }

    public static class DownloadData
    {
        /// <summary>
        /// Download bookkeeping. The collections stay null until assigned, so readers need a null
        /// check, and LastUpdateMasterServerTime starts at DateTime.MinValue.
        /// </summary>
        public static DateTime LastUpdateMasterServerTime = DateTime.MinValue;
        public static List<string> MasterTableNames = null;
        public static Dictionary<string, object> DownloadResources = null;
        public static Dictionary<string, DateTime> ServerMasterTableUpdateDict = null;
        public static Dictionary<string, DateTime> LocalMasterTableUpdateDict = null;
        public static int downloadTotalSize = 0;
        public static string downloadTotalSizeText = string.Empty;
        public static int ShouldSoundDownloadResourcesCount = 0;
    }

    /// <summary>ネットワーク関係</summary>
    public static class Network
    {
        public static string SecretCode = null;
        public static string GlobalIpAddress = null;
        public static string QuestKey = null;
        /// <summary>
        /// First-in, first-out queue, so IDs come out in the order they were enqueued.
        /// </summary>
        public static Queue<long> AchievedMissionIDs = new Queue<long>();
        public static int ReceiveYellCountDuringLastBattle = 0;
        public static int YellCount = 0;
        public static int PresentCount = 0;
        public static int SerialCodeCount = 0;
        public static int PresentTotalCount = 0;
        public static int YellTotalCount = 0;
    }

    /// <summary>起動スケジュール管理的な</summary>
    public static class SceneSchedule
    {
        public static DRConstant.EQuestResumeState QuestResumeState;

        /// <summary>
        /// Queue of scene names, null until assigned.
        /// </summary>
        public static Queue<string> Scenes = null;
    }

    public static class SupportData
    {
        public static string PreviousSceneName = string.Empty;
    }

    public static class GachaTopData
    {
        /// <summary>
        /// Starts at 1, and the StartSceneSelectGachaIndex property reads and writes it directly.
        /// </summary>
        private static int startSceneSelectGachaIndex = 1;
        public static int StartSceneSelectGachaIndex
        {
            get { return startSceneSelectGachaIndex; }
            set { startSceneSelectGachaIndex = value; }
        }

        private static DRData.EExchangeType currentFragmentSoulTabType;
        public static DRData.EExchangeType CurrentFragmentSoulTabType
        {
            get { return currentFragmentSoulTabType; }
            set { currentFragmentSoulTabType = value; }
        }

        public static bool IsForcingSelectGachaIndex = false;
        public static DRData.DRDataGachaTable NowSelectActiveRareGachaTableData = null;
        public static DRData.EGachaConsumptionAmountConsumeType NowSelectActiveRareGachaConsumeType;
    }

    public static class GachaResultData
    {
        /// <summary>
        /// Results of the last gacha: unit or equipment lists, the item shown in detail, and ID
        /// lists used to tell which results are new.
        /// </summary>
        public static DRConstant.SelectGachaTypeID SelectGachaType { get; set; }
        public static List<DRData.DRDataPlayerUnitInstance> GachaResultUnitList = new List<DRData.DRDataPlayerUnitInstance>();
        public static DRData.DRDataPlayerUnitInstance GachaGetDetailUnitData = null;
        public static List<DRData.DRDataUserEquipment> GachaResultEquipmentList = new List<DRData.DRDataUserEquipment>();
        public static DRData.DRDataUserEquipment Equipment { get; set; }
        public static DRData.DRDataGachaTable TicketContinuityGachaTableData = null;

        public static bool StopUnitIconRotate = false;

        public static int FinishRotateUnitIconCount = 0;
        static List<long> notHaveUnitIdList = new List<long>();
        static List<long> notHaveEquipmentIdList = new List<long>();
        static List<long> preCommunicationEquipmentRecordsList = new List<long>();

        static List<DRData.DRDataPresent> presents = new List<DRData.DRDataPresent>();
        public static List<DRData.DRDataPresent> Presents { get { return presents; } }

        /// <summary>
        /// Keeps the caller's list object rather than a copy, and takes unitList[0] as the detail
        /// unit, so an empty list throws ArgumentOutOfRangeException.
        /// GachaResultEquipmentList.Clear() empties whatever list is held, which after
        /// SetEquipmentGacha is the list that caller passed in.
        /// </summary>
        public static void SetUnitGacha(List<DRData.DRDataPlayerUnitInstance> unitList)
        {
            GachaResultUnitList = unitList;
            GachaGetDetailUnitData = unitList[0];
            FinishRotateUnitIconCount = 0;
            StopUnitIconRotate = false;
            GachaResultEquipmentList.Clear();
            Equipment = null;
        }

        /// <summary>
        /// Mirror of SetUnitGacha for equipment. Equipment becomes equipmentList[0], so the list
        /// must not be empty, and the not-have list is rebuilt from the new results.
        /// </summary>
        public static void SetEquipmentGacha(List<DRData.DRDataUserEquipment> equipmentList)
        {
            GachaResultUnitList.Clear();
            GachaGetDetailUnitData = null;
            FinishRotateUnitIconCount = 0;
            StopUnitIconRotate = false;
            GachaResultEquipmentList = equipmentList;
            Equipment = equipmentList[0];
            SetNotHaveEquipmentIdList();
        }

        /// <summary>
        /// Collects the PlayerUnit IDs of encyclopedia entries that are not marked Owned and have a
        /// PlayerUnit; ContainsNotHaveUnitIdList then answers per ID.
        /// </summary>
        public static void SetNotHaveUnitIdList()
        {
            notHaveUnitIdList.Clear();
            foreach (var encyclopedia in DRData.DRDataManager.Instance.UnitManager.EncyclopediaEntryDict.Values)
            {
                // 自分が持ってない（かつ）パーティーユニットがいる場合
                if (encyclopedia.CollectionStatus != DRData.ECollectionStatus.Owned && encyclopedia.PlayerUnit != null)
                    notHaveUnitIdList.Add(encyclopedia.PlayerUnit.ID);
            }
        }

        /// <summary>
        /// For each result whose master ID CheckUserEquipmentRecords accepts, stores the user
        /// equipment ID, not the master ID.
        /// </summary>
        public static void SetNotHaveEquipmentIdList()
        {
            notHaveEquipmentIdList.Clear();
            foreach (DRData.DRDataUserEquipment equipment in GachaResultEquipmentList)
            {
                if (DRData.DRDataManager.Instance.EquipmentManager.CheckUserEquipmentRecords(equipment.MasterEquipMent.ID))
                    notHaveEquipmentIdList.Add(equipment.ID);
            }
        }

        /// <summary>
        /// Snapshot of equipment record IDs. IsNewEquipment compares against it, and no other
        /// method here refreshes it.
        /// </summary>
        public static void SetPreCommunicationEquipmentRecordsList()
        {
            preCommunicationEquipmentRecordsList.Clear();
            List<DRData.DRDataUserEquipmentRecords> allUserEquipmentRecord = DRData.DRDataManager.Instance.EquipmentManager.GetAllUserEquipmentRecord();
            foreach (DRData.DRDataUserEquipmentRecords data in allUserEquipmentRecord)
            {
                preCommunicationEquipmentRecordsList.Add(data.EquipmentId);
            }
        }

        public static void RemoveNotHaveUnitIdList(long id)
        {
            notHaveUnitIdList.Remove(id);
        }

        public static void RemoveNotHaveEquipmentIdList(long id)
        {
            notHaveEquipmentIdList.Remove(id);
        }

        public static bool ContainsNotHaveUnitIdList(long id)
        {
            return notHaveUnitIdList.Contains(id);
        }

        public static bool ContainsNotHaveEquipmentIdList(long id)
        {
            return notHaveEquipmentIdList.Contains(id);
        }

        /// <summary>
        /// Keeps the caller's list, and RemovePresents clears that same list object.
        /// </summary>
        public static void SetPresents(List<DRData.DRDataPresent> _presents)
        {
            presents = _presents;
        }

        public static void RemovePresents()
        {
            presents.Clear();
        }

        /// <summary>
        /// True for every gacha type except the two equipment ticket types.
        /// </summary>
        public static bool IsUnitGacha
        {
            get
            {
                return !(SelectGachaType == DRConstant.SelectGachaTypeID.EquipmentTicketGacha
                    || SelectGachaType == DRConstant.SelectGachaTypeID.EquipmentTicketContinuationGacha);
            }
        }

        public static bool IsNewEquipment
        {
            get
            {
                // Searches the snapshot for Equipment's master ID. With a snapshot of [10, 11] and
                // a master ID of 12, FindIndex gives -1 and the result is true. A null Equipment
                // throws NullReferenceException.
                return preCommunicationEquipmentRecordsList.FindIndex(e => e == Equipment.MasterEquipMent.ID) == -1;
            }
        }
    }

    /// <summary>「アイテム獲得シーン」で使われるシーンデータ</summary>
    public static class ItemAcquisitionSceneData
    {
        /// <summary>
        /// The setters are private, so only the two Set overloads change these values, and each
        /// overload clears the item field that the other one fills.
        /// </summary>
        public static DRData.DRDataPlayerUnitBase PlayerUnitBase { get; private set; }

        public static DRData.DRDataEquipment Equipment { get; private set; }

        public static Action ChangeSceneFunc { get; private set; }

        public static void Set(DRData.DRDataPlayerUnitBase playerUnitBase, Action changeSceneFunc)
        {
            PlayerUnitBase = playerUnitBase;
            Equipment = null;
            ChangeSceneFunc = changeSceneFunc;
        }

        public static void Set(DRData.DRDataEquipment equipment, Action changeSceneFunc)
        {
            PlayerUnitBase = null;
            Equipment = equipment;
            ChangeSceneFunc = changeSceneFunc;
        }
    }

    /// <summary>戦場画面のフラグ判定に使われるデータ</summary>
    public static class BattleStatusData
    {
        public enum CapturingType
        {
            NoCapturing,       // UI非表示 & 保存対象のキャプチャ機能無し
            VideoCapturing,    // UI非表示 & 動画撮影してレポートやプレレポに添付する
            VideoCapturingUseMic,  // UI非表示 & 端末のマイクも使って動画撮影してレポートやプレレポに添付する
        }

        /// <summary>クエストによってキャプチャリングの機能の変更を行う処理（地上波版では現時点でNoCapturingに強制している）</summary>
        public static CapturingType VideoCapturingType = CapturingType.NoCapturing;

    }

    /// <summary>クエストのリザルト画面で表示するデータ関連</summary>
    public static class BattleClearResultData
    {
        /// <summary>
        /// ClearTime and FormerBestRecord are nullable, and null means no value was set.
        /// </summary>
        public static DRPutQuestResultNetworkData ClearData;
        public static long? ClearTime;
        public static TimeSpan? FormerBestRecord;
        /// <summary>
        /// Queue of URL strings, read in enqueue order.
        /// </summary>
        public static Queue<string> QuestTipsUrlQueue = new Queue<string>();
    }

    public static class SearchUserData
    {
        /// <summary>
        /// User found by invite ID search; ResetFindUserData nulls it.
        /// </summary>
        public static DRData.DRDataPlayer InviteIDSearchFindUser = null;

        public static void ResetFindUserData()
        {
            InviteIDSearchFindUser = null;
        }
    }
    

    public static class NewUserRegistData
    {
        // プレイヤー名入力画面で事前入力する名前（プレイヤー毎に異なる、ランダムの、文）
        //（通常の読み込み順なら）タイトル画面で受けた情報をもとに処理される
        public static string NewUserName;

        /// <summary>
        /// Reads and writes NewUserName, so both names address the same value.
        /// </summary>
        public static string UserName
        {
            get { return NewUserName; }
            set { NewUserName = value; }
        }

    }

    public static class BonusData
    {
        /// <summary>
        /// Login bonus flags and assist counts. Reset zeroes all four and is also called from the
        /// outer Reset.
        /// </summary>
        public static bool GotLoginBoardBonus = false;
        public static bool GotLoginTotalBonus = false;
        public static int AssistFriendCount = 0;
        public static int AssistOtherCount = 0;

        public static void Reset()
        {
            GotLoginBoardBonus = false;
            GotLoginTotalBonus = false;
            AssistFriendCount = 0;
            AssistOtherCount = 0;
        }
    }

    /// <summary>
    /// ユーザー生認証機能のデータ
    /// </summary>
    public static class DataSystem
    {
        /// <summary>総ログイン回数（TotalLogin、累計ログインの値）</summary>
        public static int? TotalLoginCount;

        /// <summary>日付が変わった時に参照している値(DQH-2798)</summary>
        public static long[] cleared_daily_quest_ids;
        /// <summary>日付が変わった時に参照している値</summary>
        public static long[] not_cleared_daily_quest_ids;
        /// <summary>日付が変わった時に参照している値</summary>
        public static DateTime? daily_quest_history_update_time;

        /// <summary>ガチャ当選者の情報</summary>
        public static WebApi.Common.GachaWinner[] gacha_winners;

        // データ生認証 招待フラグ
        public static bool InvitedFlag = false;
    }

    public static class AccountTransfer
    {
        /// <summary>
        /// Dictionary from int keys to strings, kept for the whole process.
        /// </summary>
        public static DRData.DRDataDictionary<int, string> SecretQuestionDict = new DRData.DRDataDictionary<int, string>();
    }

    /// <summary>
    /// 通常戦闘時のアシスト関係データ（仕様調査：c_exec_route.createRoute）
    /// </summary>
    public static class NormalBattleAssists
    {
        /// <summary>引き継ぎのときに1人プレイ用と協力プレイ用でデータが重複する
        /// このデータは1人プレイ時（falseのとき）を指す。</summary>
        public static DRData.DRDataDictionary<Boolean, List<long>> FriendIDDict = new DRData.DRDataDictionary<Boolean, List<long>>();
        /// <summary>引き継ぎのときに1人プレイ用と協力プレイ用でデータが重複する
        /// このデータは1人プレイ時（false　のとき）を指す。</summary>
        public static DRData.DRDataDictionary<Boolean, List<long>> OtherIDDict = new DRData.DRDataDictionary<Boolean, List<long>>();
    }

    public static class DateChangeCheck
    {
        public static Boolean DebugDateChange = false;       // デバッグ時に日付変更をさせるフラグ
    }

    public static class ResourceManifestInfo
    {
        /// <summary>ManifestInfoで保存したファイルの情報</summary>
        public static Dictionary<string, string> SavedFileDict = null;
    }
    
    /*　広告用バナー　*/
    public static class Advertisement
    {
        /// <summary>
        /// Title banner flag; the Banners list holds Banner objects, each pairing a url with a
        /// bannerPath.
        /// </summary>
        public static bool ViewTitleBanner = false;
        /*　バナー URL　*/
        public static List<Banner> Banners = new List<Banner>();
        public class Banner
        {
            public String url;
            public String bannerPath;

            public Banner(String url, String bannerPath)
            {
                this.url = url;
                this.bannerPath = bannerPath;
            }
        }
    }

    /*　広告用ガチャ回数　*/
    public static class DisplayGachasCount
    {
        /// <summary>
        /// Counts keyed by long id. The Dictionary indexer throws KeyNotFoundException for a
        /// missing key, so readers check ContainsKey or use TryGetValue.
        /// </summary>
        public static Dictionary<long, int> singleCountList = new Dictionary<long, int>();
        public static Dictionary<long, int> multipleCountList = new Dictionary<long, int>();
    }

    /*　アイテムショップボーナス機能
     * サーバーから、ボーナス情報を送られたときの拾得タイミングにて更新する
     * ローカルの更新は、サーバーと矛盾が出ない様にする
    　*/
    public static class ShopItemBonus
    {
        /// <summary>
        /// Flag shared process-wide; this class itself never sets or reads it.
        /// </summary>
        public static bool IsRecordUpdated = false;
    }


    public static class UnitTest
    {
        public static bool IsMyHero3D = false;           // 味方が3D(真)か？

        public static bool IsAlwaysBig3D = false;        // 大型モードのユニットを常に大型バトル用にするか
    }

    /*　長屋用、ユーザーの使用ユニット情報　*/
    public static class User
    {
        /// <summary>
        /// Used units data and team id, kept for the whole process; UsedUnits is null until
        /// assigned.
        /// </summary>
        public static WebApi.GetUser.UsedUnitsData UsedUnits = null;
        public static int TeamId = 0;
    }

    /// <summary>
    /// 運動会URL設置: ランキングデータ格納構造体
    /// </summary>
    public static class SportsDayRankingData
    {
        // 全体スコア
        public static int totalpoint = 0;
        // ユーザー名
        public static string username = string.Empty;
        // ポイント
        public static int point = 0;
        // パーセンテージ
        public static string percentage = string.Empty;
        // ユーザーランクパーセント
        public static int border_percentage = 0;
        // ユーザーランクポイント
        public static int border_point = 0;
        // ユーザー人数
        public static int border_totalcount = 0;
    }

    /// <summary>
    /// 通信負荷軽減のため、バトル画面到達までに削除したサウンドをここに保持する
    /// </summary>
    public static class AddSoundData
    {
        /// <summary>
        /// List of sound paths, null until assigned.
        /// </summary>
        public static List<string> AddSoundPathList;
    }

    public static class BattleResultNewGetUnitData
    {
        /// <summary>
        /// Unit base from a battle result; null until assigned.
        /// </summary>
        public static DRData.DRDataPlayerUnitBase NewUnitData;
    }

    /// <summary>
    /// 事前にロードされたリソースのパスを指定する
    /// </summary>
    public static class PreLoadPathData
    {
        /// <summary>
        /// Three lists of preloaded resource paths by kind, each null until assigned.
        /// </summary>
        public static List<string> PrefabPathList;
        public static List<string> AnimationPathList;
        public static List<string> ScriptableObjectPathList;
    }

    public static class SelectTreasureData
    {
        /// <summary>
        /// Selected treasure and its quest, held for the whole process.
        /// </summary>
        public static DRData.DRDataTreasure SelectTreasure;
        public static DRData.DRDataQuest SelectTreasureQuest;
    }
}
