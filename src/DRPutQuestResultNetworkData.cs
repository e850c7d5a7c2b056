/*
 * Builds a before-and-after picture of one quest attempt and turns a server quest-result response
 * into lists of rewards, drops and unlocks for a result screen. The caller snapshots the player
 * and quest with SetBeforeData, lets the result be applied to the data managers, snapshots again
 * with SetAfterData, and only then calls SetRewardInfo, whose steps compare the two snapshots and
 * read the response to fill the public lists. Most reward steps stay empty until the tutorial is
 * finished, while some tutorial stages get fixed rewards instead. SetRewardInfo also writes shared
 * counters in DRTemporaryGameData.Network, and ParametersToString dumps the whole state as text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DRData;

public class DRPutQuestResultNetworkData
{
    private long QuestID { get; set; }

    /// <summary>
    /// Yell count read in SetBeforeData(int); SetRewardInfo subtracts it from the server's new
    /// count to get the yells gained in the battle. The long overload of SetBeforeData does not set
    /// it.
    /// </summary>
    private int _BeforeYellCount;

    /// <summary>
    /// Amount of the fixed tutorial item reward that SetTreasureInfo adds during tutorial stages
    /// other than Progress04.
    /// </summary>
    private int TutorialGoldReward = 100;

    /// <summary>
    /// True when the quest's clear count grew between the two snapshots, e.g. 2 before and 3 after.
    /// It is only meaningful once both SetBeforeData and SetAfterData have run.
    /// </summary>
    public bool Cleared
    {
        get { return _BeforeClearCount < _AfterClearCount; }
    }

    public string BeforeQuestName { get; private set; }

    public DRDataQuest ClearQuest { get; private set; }

    public DRDataQuestGroup ClearQuestGroup { get; private set; }

    public List<DRDataQuestGroup> OpenedQuestGroups { get; private set; }

    public User BeforeUserInfo { get; set; }

    public User AfterUserInfo { get; set; }

    public int DropGold { get; private set; }

    public List<DropInfo> DropInfos { get; private set; }

    public List<LevelUpReward> LevelUpRewards { get; private set; }

    public List<DRReward> ClearCountRewards { get; private set; }

    public List<DRReward> ClearTimeRewards { get; private set; }

    public List<DRReward> QuestAllClearRewards { get; private set; }

    public List<SpecialPointReward> SpecialPointRewards { get; private set; }

    public DRDataTreasure GotTreasure { get; private set; }

    public DRDataTreasureSet GotTreasureSet { get; private set; }

    public List<DRReward> GotTreasureRewards { get; private set; }

    public List<DRDataPresent> GotPresents { get; private set; }

    /// <summary>
    /// Both special-clear statuses start as Unavailable and are overwritten from the quest by
    /// SetBeforeQuestData and SetAfterQuestData.
    /// </summary>
    private DRDataQuest.ESpecialClearConditionStatus _BeforeSpecialClearStatus = DRDataQuest.ESpecialClearConditionStatus.Unavailable;

    private DRDataQuest.ESpecialClearConditionStatus _AfterSpecialClearStatus = DRDataQuest.ESpecialClearConditionStatus.Unavailable;

    public bool ReceiveSerialCode { get; private set; }

    /// <summary>
    /// After SetAfterData this holds only the special clear conditions that were not Cleared before
    /// the battle but are Cleared after it, so it lists the conditions newly met by this attempt.
    /// </summary>
    public List<DRDataQuestClearConditionReward> ClearedSpecialClearList { get; private set; }

    /// <summary>
    /// True only on the transition from Unavailable before the battle to Active after it; any other
    /// pair of statuses, including Active to Active, gives false.
    /// </summary>
    public bool UnlockedQuestRewardCondition
    {
        get {
            return this._BeforeSpecialClearStatus == DRDataQuest.ESpecialClearConditionStatus.Unavailable && this._AfterSpecialClearStatus == DRDataQuest.ESpecialClearConditionStatus.Active;
        }
    }

    /// <summary>
    /// Reads ClearedSpecialClearList, which is null until SetBeforeData has run.
    /// </summary>
    public bool IsSpecialClear
    {
        get { return ClearedSpecialClearList.Count > 0; }
    }

    /// <summary>
    /// True when this attempt was the quest's first clear (count went from 0 to 1) and the quest
    /// group's status is now Cleared.
    /// </summary>
    public bool IsFirstGroupClear
    {
        get { return _BeforeClearCount == 0 && _AfterClearCount == 1 && ClearQuestGroup.Status == EQuestStatus.Cleared; }
    }

    /// <summary>
    /// Quest clear counts taken from the quest in the before and after snapshots; Cleared,
    /// IsFirstGroupClear and ParametersToString compare them.
    /// </summary>
    private int _BeforeClearCount, _AfterClearCount;

    /// <summary>
    /// Looks up the quest once to fix ClearQuest and its group, then creates every result list
    /// empty so the Set methods can Clear and refill them. ClearedSpecialClearList is not created
    /// here; SetBeforeQuestData builds it.
    /// </summary>
    public DRPutQuestResultNetworkData(long questID)
    {
        this.QuestID = questID;
        this.ClearQuest = DRDataManager.Instance.QuestManager.GetQuest(this.QuestID);
        this.ClearQuestGroup = this.ClearQuest.QuestGroup;
        this.OpenedQuestGroups = new List<DRDataQuestGroup>();
        this.DropInfos = new List<DropInfo>();
        this.LevelUpRewards = new List<LevelUpReward>();
        this.ClearCountRewards = new List<DRReward>();
        this.ClearTimeRewards = new List<DRReward>();
        this.QuestAllClearRewards = new List<DRReward>();
        this.SpecialPointRewards = new List<SpecialPointReward>();
        this.GotTreasureRewards = new List<DRReward>();
        this.GotPresents = new List<DRDataPresent>();
    }

    /// <summary>
    /// Snapshot taken before the result is applied: player state, quest name, clear count,
    /// special-clear state, the given drop gold and the current yell count. Must run before
    /// SetAfterData, which filters the list this creates.
    /// </summary>
    public void SetBeforeData(int dropGold)
    {
        this.BeforeUserInfo = new User(this.QuestID);
        DRDataQuest quest = DRDataManager.Instance.QuestManager.GetQuest(this.QuestID);
        this.SetBeforeQuestData(quest);
        this.DropGold = dropGold;
        this._BeforeYellCount = DRTemporaryGameData.Network.YellCount;
        return;
    }

    /// <summary>
    /// Same snapshot as the other overload except that DropGold is set to 0 and the yell count is
    /// not recorded; the sortie party id is not used.
    /// </summary>
    public void SetBeforeData(long sortiePartyId)
    {
        this.BeforeUserInfo = new User(this.QuestID);
        DRDataQuest quest = DRDataManager.Instance.QuestManager.GetQuest(this.QuestID);
        this.SetBeforeQuestData(quest);
        this.DropGold = 0;
        return;
    }

    /// <summary>
    /// Snapshot taken after the result is applied. It must follow SetBeforeData, because it filters
    /// ClearedSpecialClearList in place and its clear count is compared with the before value.
    /// </summary>
    public void SetAfterData()
    {
        this.AfterUserInfo = new User(this.QuestID);
        DRDataQuest quest = DRDataManager.Instance.QuestManager.GetQuest(this.QuestID);
        this.SetAfterQuestData(quest);
        return;
    }

    /// <summary>
    /// Runs every reward step in order; SetLevelUpRewardInfo, SetQuestGroupClearRewardInfo and
    /// SetSpecialQuestPointRewardInfo read both user snapshots and clear counts, so both snapshots
    /// must be taken first. The optional gold reward is passed to SetTreasureInfo.
    /// </summary>
    public void SetRewardInfo(WebApi.PutQuestResult apiResult, List<long> notHaveUnitIDs, List<long> notHaveEquipmentIDs, DRReward gainGoldReward = null)
    {
        this.SetQuestOpenInfo(apiResult);
        this.SetLevelUpRewardInfo();
        this.SetQuestClearCountRewardInfo();
        this.SetQuestClearTimeRewardInfo(apiResult);
        this.SetQuestGroupClearRewardInfo();
        this.SetSpecialQuestPointRewardInfo();
        this.SetTreasureInfo(apiResult, gainGoldReward);
        this.SetPresentInfo(apiResult);
        this.SetDropInfo(apiResult, notHaveUnitIDs, notHaveEquipmentIDs);
        this.SetTrusties(apiResult);
        // The counter updates below run only when a response was given.
        if (apiResult != null)
        {
            // A treasure set whose complete reward has been collected counts as one more present
            // before the server's present count is added.
            if (this.GotTreasureSet != null && this.GotTreasureSet.Status == DRDataTreasureSet.EStatus.CompleteRewardCollected)
            {
                DRTemporaryGameData.Network.PresentCount++;
            }
            if (apiResult.user_presents_count != null)
            {
                DRTemporaryGameData.Network.PresentCount = DRTemporaryGameData.Network.PresentCount + apiResult.user_presents_count.Value;
            }
            // With no yell count in the response the old count is kept, so the received yells come
            // out as 0; otherwise, e.g. 3 before and 5 from the server gives 2 received.
            DRTemporaryGameData.Network.YellCount = (apiResult.yell_items_count == null ? this._BeforeYellCount : apiResult.yell_items_count.Value);
            DRTemporaryGameData.Network.ReceiveYellCountDuringLastBattle = DRTemporaryGameData.Network.YellCount - this._BeforeYellCount;
            // Reset on every call so a previous result's flag does not carry over; it becomes true
            // only when the response reports a positive serial-code count.
            this.ReceiveSerialCode = false;
            if (apiResult.user_collabo_serial_codes_count != null && apiResult.user_collabo_serial_codes_count.Value > 0)
            {
                DRTemporaryGameData.Network.SerialCodeCount = DRTemporaryGameData.Network.SerialCodeCount + apiResult.user_collabo_serial_codes_count.Value;
                this.ReceiveSerialCode = true;
            }
        }
        return;
    }

    /// <summary>
    /// Rebuilds DropInfos for the tutorial from local battle data instead of a server response: for
    /// each wave of the current quest's route and each given enemy id found in that wave's
    /// formation, an enemy that drops a player unit on death adds that unit as a new drop.
    /// </summary>
    public void SetDropInfoForTutorial(List<long> dropUnitEnemyIds)
    {
        this.DropInfos.Clear();
        List<DRDataWave> waveList = DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Route.WaveList;
        foreach (DRDataWave wave in waveList)
        {
            foreach (long dropID in dropUnitEnemyIds)
            {
                DREnemyBattleInfo enemyBattleInfo = null;
                // TryGetValue leaves enemyBattleInfo null for ids not in this wave, which the null
                // check below skips.
                wave.Formation.EnemyBattleInfoDict.TryGetValue(dropID, out enemyBattleInfo);
                if (enemyBattleInfo != null)
                {
                    if (enemyBattleInfo.EnemyUnit.OnDeathDropPlayerUnitMaster != null)
                    {
                        DRDataPlayerUnitBase unit = enemyBattleInfo.EnemyUnit.OnDeathDropPlayerUnitMaster;
                        this.DropInfos.Add(new DropInfo(true, EDropType.Unit, unit, null, null));
                    }
                }
            }
        }
        return;
    }

    /// <summary>
    /// Records the pre-battle quest state; the filter keeps every special clear condition not yet
    /// Cleared, which SetAfterQuestData then narrows to the ones cleared by this attempt.
    /// </summary>
    private void SetBeforeQuestData(DRDataQuest quest)
    {
        this.BeforeQuestName = quest.Name;
        this._BeforeClearCount = quest.ClearCount;
        this._BeforeSpecialClearStatus = quest.SpecialClearConditionStatus;
        this.ClearedSpecialClearList = quest.SpecialClearConditionRewardList.FindAll(delegate (DRDataQuestClearConditionReward q)
        {
            return !(q.Status == DRDataQuest.ESpecialClearConditionStatus.Cleared);
        });
        return;
    }

    /// <summary>
    /// Removes from the pre-battle list every condition still not Cleared, leaving those that
    /// turned Cleared. Example: A and B uncleared before, only A cleared after, so the list ends as
    /// [A].
    /// </summary>
    private void SetAfterQuestData(DRDataQuest quest)
    {
        this._AfterSpecialClearStatus = quest.SpecialClearConditionStatus;
        this._AfterClearCount = quest.ClearCount;
        this.ClearedSpecialClearList.RemoveAll(delegate (DRDataQuestClearConditionReward q)
        {
            return !(q.Status == DRDataQuest.ESpecialClearConditionStatus.Cleared);
        });
        return;
    }

    /// <summary>
    /// Lists quest groups reported by the server other than the one just played. Nothing is listed
    /// before the tutorial is finished or when the response has no groups.
    /// </summary>
    private void SetQuestOpenInfo(WebApi.PutQuestResult apiResult)
    {
        this.OpenedQuestGroups.Clear();
        if (!DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial || apiResult.user_quest_groups == null || apiResult.user_quest_groups.Length == 0)
        {
            return;
        }
        DRDataQuestManager questManager = DRDataManager.Instance.QuestManager;
        foreach (string data in apiResult.user_quest_groups)
        {
            // Each entry is a CSV row; the field at position 2 is parsed as the group id, and
            // long.Parse throws if it is not numeric.
            long questGroupId = long.Parse(DRUtility.Data.GetParamFromCsv(data, 2));
            // The cleared quest's own group and ids unknown to the quest manager are skipped.
            if (questGroupId != this.ClearQuestGroup.ID)
            {
                DRDataQuestGroup questGroup = questManager.GetQuestGroup(questGroupId);
                if (questGroup != null)
                {
                    this.OpenedQuestGroups.Add(questGroup);
                }
            }
        }
        return;
    }

    /// <summary>
    /// Builds one entry per level from the level after the old one up to and including the level
    /// after the new one, so the upcoming level's rewards are shown too. Example: level 5 before
    /// and 7 after gives entries for 6, 7 and 8; with no level change, only level 6.
    /// </summary>
    private void SetLevelUpRewardInfo()
    {
        this.LevelUpRewards.Clear();
        if (!DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
        {
            return;
        }
        for (int lv = this.BeforeUserInfo.Lv + 1; lv <= this.AfterUserInfo.Lv + 1; lv++)
        {
            List<DRReward> rewards = new List<DRReward>();
            DRDataLevelUp levelUp = DRDataManager.Instance.TableManager.GetLevelUp(lv);
            // Levels with no table row or no reward list get an entry with an empty reward list.
            if (levelUp != null && levelUp.RewardSet != null && levelUp.RewardSet.RewardList != null)
            {
                rewards = levelUp.RewardSet.RewardList;
            }
            this.LevelUpRewards.Add(new LevelUpReward(lv, rewards));
        }
        return;
    }

    /// <summary>
    /// Picks the clear-count reward whose count equals the quest's current clear count; when the
    /// quest is in its clear-count loop, the quest's last clear-count reward replaces that match.
    /// </summary>
    private void SetQuestClearCountRewardInfo()
    {
        this.ClearCountRewards.Clear();
        if (!DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
        {
            return;
        }
        DRDataQuestClearCountReward clearCountReward = this.ClearQuest.QuestClearCountRewardList.Find(delegate (DRDataQuestClearCountReward q)
        {
            return q.ClearCount == this.ClearQuest.ClearCount;
        });
        if (this.ClearQuest.IsAchievedInClearCountLoop)
        {
            clearCountReward = this.ClearQuest.LastClearCountReward;
        }
        if (clearCountReward != null)
        {
            // Assigns the reward set's own list rather than copying into the list emptied above.
            this.ClearCountRewards = clearCountReward.RewardSet.RewardList;
        }
        return;
    }

    /// <summary>
    /// Shows the best-record reward whose ID equals the server's best_record_reward_id; a missing
    /// ID in the response matches no reward, leaving the list empty.
    /// </summary>
    private void SetQuestClearTimeRewardInfo(WebApi.PutQuestResult apiResult)
    {
        this.ClearTimeRewards.Clear();
        if (!DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
        {
            return;
        }
        DRDataQuestBestRecordReward questClearTimeReward = this.ClearQuest.QuestClearTimeRewardList.Find(delegate (DRDataQuestBestRecordReward x)
        {
            long? nullable = apiResult.best_record_reward_id;
            return x.ID == nullable.GetValueOrDefault() && nullable != null;
        });
        if (questClearTimeReward != null)
        {
            this.ClearTimeRewards = questClearTimeReward.RewardSet.RewardList;
        }
        return;
    }

    /// <summary>
    /// After the tutorial, the group's clear rewards are shown only on the first clear of the whole
    /// group. During the tutorial, stages Progress01 to Progress04 instead get a fixed item reward:
    /// amount 3 at Progress03 and 1 at the other three stages.
    /// </summary>
    private void SetQuestGroupClearRewardInfo()
    {
        this.QuestAllClearRewards.Clear();
        if (DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
        {
            if (this.IsFirstGroupClear && this.ClearQuestGroup.ClearRewardSet != null)
            {
                this.QuestAllClearRewards = this.ClearQuestGroup.ClearRewardSet.RewardList;
            }
        }
        else
        {
            ETutorialProgress progress = DRDataManager.Instance.MiscManager.Tutorial.TutorialProgress;
            if (progress == ETutorialProgress.Progress01 || progress == ETutorialProgress.Progress02 || progress == ETutorialProgress.Progress03 || progress == ETutorialProgress.Progress04)
            {
                int rewardAmount = 0;
                if (progress == ETutorialProgress.Progress03)
                {
                    rewardAmount = 3;
                }
                else
                {
                    rewardAmount = 1;
                }
                this.QuestAllClearRewards.Add(new DRRewardItem(DRDataManager.Instance.EconomyManager.GetItem(7), rewardAmount));
            }
        }
        return;
    }

    /// <summary>
    /// Collects every special-point threshold crossed by this battle, i.e. above the old point
    /// total and at or below the new one. A looping threshold repeats every LoopPoints. Example:
    /// Points 100, LoopPoints 50, 120 before and 260 after gives 150, 200 and 250; 100 was already
    /// reached and 300 is too high.
    /// </summary>
    private void SetSpecialQuestPointRewardInfo()
    {
        this.SpecialPointRewards.Clear();
        if (!DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
        {
            return;
        }
        DRDataQuestGroupSpecialPointTable pointTable = this.ClearQuestGroup.SpecialPointTable;
        if (pointTable == null || pointTable.PointRewardList == null || pointTable.PointRewardList.Count <= 0)
        {
            return;
        }
        foreach (DRDataQuestGroupSpecialPointTable.PointReward pointReward in pointTable.PointRewardList)
        {
            int point = pointReward.Points;
            while (this.AfterUserInfo.SpecialQuestPoint >= point)
            {
                if (point > this.BeforeUserInfo.SpecialQuestPoint)
                {
                    this.SpecialPointRewards.Add(new SpecialPointReward(point, pointReward.RewardSet.RewardList));
                }
                if (pointReward.IsLooping)
                {
                    point = point + pointReward.LoopPoints;
                    continue;
                }
                break;
            }
        }
        // Sorts the crossed thresholds by point in ascending order, since looping and non-looping
        // entries are collected table entry by table entry.
        this.SpecialPointRewards.Sort(delegate (SpecialPointReward a, SpecialPointReward b)
        {
            if (a.Point < b.Point)
            {
                return -1;
            }
            if (a.Point > b.Point)
            {
                return 1;
            }
            return 0;
        });
        // When the table is not complete, its next target is appended after the sorted list as a
        // preview of the upcoming reward.
        if (!pointTable.IsComplete)
        {
            this.SpecialPointRewards.Add(new SpecialPointReward(pointTable.NextRewardPoints, pointTable.NextRewardSet.RewardList));
        }
        return;
    }

    /// <summary>
    /// Fills three results in turn: the treasure, the treasure set and extra treasure rewards.
    /// After the tutorial the first two come from the response's CSV fields and stay null when
    /// user_treasure is empty; at tutorial stage Progress04 fixed id 1 is used for both; at other
    /// tutorial stages both stay null.
    /// </summary>
    private void SetTreasureInfo(WebApi.PutQuestResult apiResult, DRReward gainGoldReward)
    {
        DRDataEconomyManager economyManager = DRDataManager.Instance.EconomyManager;
        bool isTutorialFinished = DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial;
        this.GotTreasure = null;
        if (isTutorialFinished)
        {
            if (!String.IsNullOrEmpty(apiResult.user_treasure))
            {
                long userTreasureID = DRUtility.Data.GetIDFromCsv(apiResult.user_treasure);
                this.GotTreasure = economyManager.GetTreasureFromUserTreasureID(userTreasureID);
            }
        }
        else if (DRDataManager.Instance.MiscManager.Tutorial.TutorialProgress == ETutorialProgress.Progress04)
        {
            long treasureMasterID = 1;
            this.GotTreasure = DRDataManager.Instance.EconomyManager.GetTreasureFromUserTreasureID(treasureMasterID);
        }
        this.GotTreasureSet = null;
        if (isTutorialFinished)
        {
            if (!String.IsNullOrEmpty(apiResult.user_treasure))
            {
                long userTreasureSetID = DRUtility.Data.GetIDFromCsv(apiResult.user_treasure_group);
                this.GotTreasureSet = economyManager.GetTreasureSetFromUserTreasureSetID(userTreasureSetID);
            }
        }
        else if (DRDataManager.Instance.MiscManager.Tutorial.TutorialProgress == ETutorialProgress.Progress04)
        {
            long treasureSetMasterID = 1;
            this.GotTreasureSet = DRDataManager.Instance.EconomyManager.GetTreasureSetFromUserTreasureSetID(treasureSetMasterID);
        }
        this.GotTreasureRewards.Clear();
        // After the tutorial, the optional gold reward is shown only when no treasure was found.
        // Before it, every stage except Progress04 gets the fixed tutorial item reward of
        // TutorialGoldReward.
        if (isTutorialFinished)
        {
            if (this.GotTreasure == null && gainGoldReward != null)
            {
                this.GotTreasureRewards.Add(gainGoldReward);
            }
        }
        else if (DRDataManager.Instance.MiscManager.Tutorial.TutorialProgress != ETutorialProgress.Progress04)
        {
            this.GotTreasureRewards.Add(new DRRewardItem(DRDataManager.Instance.EconomyManager.GetItem(5), this.TutorialGoldReward));
        }
        return;
    }

    /// <summary>
    /// Only empties GotPresents; the response is not read, so the list stays empty after
    /// SetRewardInfo.
    /// </summary>
    private void SetPresentInfo(WebApi.PutQuestResult apiResult)
    {
        this.GotPresents.Clear();
        return;
    }

    /// <summary>
    /// Turns the server's drop ids into DropInfo entries in order units, equipment, then items. A
    /// unit or equipment counts as new when its master id is in the caller's not-owned list; that
    /// id is then removed from the caller's list, so of two drops of the same master only the first
    /// is marked new.
    /// </summary>
    private void SetDropInfo(WebApi.PutQuestResult apiResult, List<long> notHaveUnitIDs, List<long> notHaveEquipmentIDs)
    {
        this.DropInfos.Clear();
        if (apiResult == null || apiResult.drop_info == null)
        {
            return;
        }
        foreach (long unitID in apiResult.drop_info.drop_user_unit_ids)
        {
            // Owned units or equipment that the managers cannot find are skipped without adding an
            // entry.
            DRDataPlayerUnitInstance unit = DRDataManager.Instance.UnitManager.GetPlayerUnitOwned(unitID, true);
            if (unit != null)
            {
                bool isNew = false;
                if (notHaveUnitIDs.Contains(unit.PlayerUnitBase.ID))
                {
                    isNew = true;
                    notHaveUnitIDs.Remove(unit.PlayerUnitBase.ID);
                }
                this.DropInfos.Add(new DropInfo(isNew, EDropType.Unit, unit.PlayerUnitBase, null, null));
            }
        }
        foreach (long equipmentID in apiResult.drop_info.drop_user_equipment_ids)
        {
            DRDataUserEquipment equipment = DRDataManager.Instance.EquipmentManager.GetUserEquipment(equipmentID, false);
            if (equipment != null)
            {
                bool isNew = false;
                if (notHaveEquipmentIDs.Contains(equipment.MasterEquipMent.ID))
                {
                    isNew = true;
                    notHaveEquipmentIDs.Remove(equipment.MasterEquipMent.ID);
                }
                this.DropInfos.Add(new DropInfo(isNew, EDropType.Equipment, null, equipment.MasterEquipMent, null));
            }
        }
        // Each item entry is "type,id,amount". An empty entry ends the loop, entries with fewer
        // than three fields are skipped, and a parse error or other exception ends item processing
        // silently, keeping items already added.
        try
        {
            foreach (string data in apiResult.drop_info.drop_items)
            {
                if (String.IsNullOrEmpty(data))
                {
                    break;
                }
                string[] splitData = data.Split(new char[] { ',' });
                if (splitData.Length < 3)
                {
                    continue;
                }
                ERewardType rewardType = (ERewardType)int.Parse(splitData[0]);
                long rewardID = long.Parse(splitData[1]);
                int rewardAmount = int.Parse(splitData[2]);
                DRReward reward = DRDataManager.Instance.EconomyManager.GenerateReward(rewardType, rewardID, rewardAmount);
                this.DropInfos.Add(new DropInfo(false, EDropType.Item, null, null, reward));
            }
        }
        catch
        {
        }
        return;
    }

    /// <summary>
    /// Updates trust for main-party units from the response, pairing party unit i with trusties[i],
    /// and applies only when the user unit ids match and the unit is below DRDataTrusty.MAX_POINT.
    /// Units whose trust change crosses a milestone are recorded with their unlocked functions.
    /// </summary>
    private void SetTrusties(WebApi.PutQuestResult apiResult)
    {
        if (!DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
        {
            return;
        }
        if (apiResult.trusties == null || apiResult.trusties.Count == 0)
        {
            return;
        }
        // The previous dictionary is emptied before being replaced, so any holder of the old
        // dictionary also sees it empty.
        if (this.UnlockedFunctionUnits != null)
        {
            this.UnlockedFunctionUnits.Clear();
        }
        this.UnlockedFunctionUnits = new Dictionary<DRDataPlayerUnitInstance, List<DRDataTrusty.EUnlockFunction>>();
        List<DRDataPlayerUnitInstance> partyUnits = DRDataManager.Instance.UnitManager.PlayerMainParty.PlayerUnitList;
        for (int i = 0; i < partyUnits.Count; i++)
        {
            DRDataPlayerUnitInstance unit = partyUnits[i];
            WebApi.PutQuestResult.TrustyData resultTrusty = apiResult.trusties[i];
            if (unit.ID == resultTrusty.user_unit_id && unit.Trusty < DRDataTrusty.MAX_POINT)
            {
                int beforeTrustyLevel = unit.Trusty;
                unit.UpdateTrusty(resultTrusty.total_trusty);
                if (resultTrusty.status_point != null)
                {
                    unit.AddStatusPoint(resultTrusty.status_point.Value);
                }
                // The milestone is tested on the trust level before and after UpdateTrusty, so
                // beforeTrustyLevel must be read first.
                bool isUnlocked = DRDataManager.Instance.TableManager.IsMatchTrustyMilestone(beforeTrustyLevel, unit.Trusty);
                if (isUnlocked)
                {
                    List<DRDataTrusty.EUnlockFunction> unlockFunctions = new List<DRDataTrusty.EUnlockFunction>();
                    foreach (DRDataTrusty.EUnlockFunction function in resultTrusty.unlock_functions)
                    {
                        unlockFunctions.Add(function);
                    }
                    this.UnlockedFunctionUnits.Add(unit, unlockFunctions);
                }
            }
        }
        return;
    }

    /// <summary>
    /// Set only by SetTrusties after the tutorial when the response has trusties; otherwise it
    /// keeps its previous value, which may be null.
    /// </summary>
    public Dictionary<DRDataPlayerUnitInstance, List<DRDataTrusty.EUnlockFunction>> UnlockedFunctionUnits;

    /// <summary>
    /// Dumps the snapshots and every result list as multi-line text. Both user snapshots and
    /// ClearedSpecialClearList are dereferenced, so SetBeforeData and SetAfterData must have run.
    /// The best record is printed as ticks, or "null" when absent.
    /// </summary>
    public string ParametersToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        string userParamsFormat = "User[Lv:{0},Exp:{1},Stamina:{2},Gold:{3},MagicStoneAmount:{4},MagicCoinAmount:{5},TicketCount:{6},SpecialQuestPoint:{7},UnitCount:{8},EquipmentCount:{9},MaxSortieCount:{10},Best:{11}]";
        stringBuilder.AppendLine("Users");
        stringBuilder.AppendLine(String.Format(userParamsFormat, new object[] { this.BeforeUserInfo.Lv, this.BeforeUserInfo.Exp, this.BeforeUserInfo.Stamina, this.BeforeUserInfo.Gold, this.BeforeUserInfo.MagicStoneAmount, this.BeforeUserInfo.MagicCoinAmount, this.BeforeUserInfo.TicketCount, this.BeforeUserInfo.SpecialQuestPoint, this.BeforeUserInfo.UnitCount, this.BeforeUserInfo.EquipmentCount, this.BeforeUserInfo.MaxSortieNumber, this.BeforeUserInfo.BestRecord != null ? this.BeforeUserInfo.BestRecord.Value.Ticks.ToString() : "null" }));
        stringBuilder.AppendLine("Slot=[" + this.SupportSlotListToString(this.BeforeUserInfo.SupportSlotInfoList) + "]");
        stringBuilder.AppendLine(String.Format(userParamsFormat, new object[] { this.AfterUserInfo.Lv, this.AfterUserInfo.Exp, this.AfterUserInfo.Stamina, this.AfterUserInfo.Gold, this.AfterUserInfo.MagicStoneAmount, this.AfterUserInfo.MagicCoinAmount, this.AfterUserInfo.TicketCount, this.AfterUserInfo.SpecialQuestPoint, this.AfterUserInfo.UnitCount, this.AfterUserInfo.EquipmentCount, this.AfterUserInfo.MaxSortieNumber, this.AfterUserInfo.BestRecord != null ? this.AfterUserInfo.BestRecord.Value.Ticks.ToString() : "null" }));
        stringBuilder.AppendLine("Slot=[" + this.SupportSlotListToString(this.AfterUserInfo.SupportSlotInfoList) + "]");
        stringBuilder.AppendLine(String.Format("Cleared = [{0}=>{1}, {2}]", this._BeforeClearCount, this._AfterClearCount, Cleared));
        // The quest name is re-read from the manager so that it can be compared with the name
        // saved before the battle.
        stringBuilder.AppendLine(String.Format("QuestName [{0}=>{1}]", BeforeQuestName, DRDataManager.Instance.QuestManager.GetQuest(QuestID).Name));
        stringBuilder.AppendLine(String.Format("SpecialClearStatus [{0}=>{1}]", this._BeforeSpecialClearStatus, this._AfterSpecialClearStatus));
        stringBuilder.AppendLine(String.Format("ClearedQuest {0}", this.ClearQuest.ID));
        stringBuilder.AppendLine(String.Format("ClearedQuestGroup {0}", this.ClearQuestGroup.ID));
        stringBuilder.AppendLine(String.Format("OpenedQuestGroups ({0})", this.OpenedQuestGroups.Count));
        foreach (DRDataQuestGroup group in this.OpenedQuestGroups)
        {
            stringBuilder.AppendLine(String.Format("OpenedQuestGroup {0}", group.ID));
        }
        stringBuilder.AppendLine(String.Format("DropGold({0})", this.DropGold));
        stringBuilder.AppendLine(String.Format("DropUnits And Equipments({0})", this.DropInfos.Count));
        if (this.DropInfos.Count > 0)
        {
            foreach (DropInfo drop in this.DropInfos)
            {
                string isNewValue = drop.IsNew ? "New" : "Collected";
                // Prints the field that matches the drop's Type; the other two reference fields of
                // a DropInfo are null.
                switch (drop.Type)
                {
                    case EDropType.Unit:
                        stringBuilder.AppendLine(String.Format("[{0},{1},{2}]", isNewValue, drop.Type, drop.Unit.Name));
                        break;
                    case EDropType.Equipment:
                        stringBuilder.AppendLine(String.Format("[{0},{1},{2}]", isNewValue, drop.Type, drop.Equipment.EquipmentName));
                        break;
                    case EDropType.Item:
                        stringBuilder.AppendLine(String.Format("[{0},{1},{2}]", isNewValue, drop.Type, drop.Item.Name));
                        break;
                }
            }
        }
        stringBuilder.AppendLine(String.Format("LevelUpRewards({0})", this.LevelUpRewards.Count));
        if (this.LevelUpRewards.Count > 0)
        {
            foreach (LevelUpReward levelUp in this.LevelUpRewards)
            {
                stringBuilder.AppendLine(String.Format("[Lv:{0},Rewards:{1}]", levelUp.Lv, this.RewardToString(levelUp.Rewards)));
            }
        }
        stringBuilder.AppendLine(String.Format("ClearCountRewards({0})", this.ClearCountRewards.Count));
        if (this.ClearCountRewards.Count > 0)
        {
            stringBuilder.AppendLine(this.RewardToString(this.ClearCountRewards));
        }
        stringBuilder.AppendLine(String.Format("QuestAllClearRewards({0})", this.QuestAllClearRewards.Count));
        if (this.QuestAllClearRewards.Count > 0)
        {
            stringBuilder.AppendLine(this.RewardToString(this.QuestAllClearRewards));
        }
        stringBuilder.AppendLine(String.Format("ClearSpecialConditions({0})", this.ClearedSpecialClearList.Count));
        if (this.ClearedSpecialClearList.Count > 0)
        {
            foreach (DRDataQuestClearConditionReward condition in this.ClearedSpecialClearList)
            {
                stringBuilder.AppendLine(String.Format("[Condition:{0},RewardCount:{1}]", condition.Condition.ID, condition.RewardSet.RewardList.Count));
            }
        }
        stringBuilder.AppendLine(String.Format("SpecialPointRewards({0})", this.SpecialPointRewards.Count));
        if (this.SpecialPointRewards.Count > 0)
        {
            foreach (SpecialPointReward special in this.SpecialPointRewards)
            {
                stringBuilder.AppendLine(String.Format("[Point:{0},Rewards:{1}]", special.Point, this.RewardToString(special.Rewards)));
            }
        }
        if (this.GotTreasure != null)
        {
            stringBuilder.AppendLine(String.Format("GotTreasure [{0},{1}]", this.GotTreasure.UserTreasureID, this.GotTreasure.Name));
        }
        else
        {
            stringBuilder.AppendLine("GotTreasure is Null.");
        }
        if (this.GotTreasureSet != null)
        {
            stringBuilder.AppendLine(String.Format("GotTreasureSet [{0},{1}]", this.GotTreasureSet.Name, this.RewardToString(this.GotTreasureSet.RewardSet.RewardList)));
        }
        else
        {
            stringBuilder.AppendLine("GotTreasureSet is Null.");
        }
        if (this.GotTreasureRewards != null && this.GotTreasureRewards.Count > 0)
        {
            stringBuilder.AppendLine(String.Format("GotTreasureRewards [{0}]", this.RewardToString(this.GotTreasureRewards)));
        }
        else
        {
            stringBuilder.AppendLine("GotTreasureRewards is Null or Empty.");
        }
        if (this.GotPresents != null && this.GotPresents.Count > 0)
        {
            List<DRReward> rewards = new List<DRReward>();
            foreach (DRDataPresent present in this.GotPresents)
            {
                rewards.Add(present.Reward);
            }
            stringBuilder.AppendLine(String.Format("GotPresents [{0}]", this.RewardToString(rewards)));
        }
        else
        {
            stringBuilder.AppendLine("GotPresents is Null or Empty.");
        }
        stringBuilder.AppendLine(String.Format("Got serial code count = {0}", this.ReceiveSerialCode));
        stringBuilder.AppendLine(String.Format("Got yell count = {0}", DRTemporaryGameData.Network.ReceiveYellCountDuringLastBattle));
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Joins each slot's release level with ", ", marking released slots with "!". Example: a
    /// released level-3 slot and an unreleased level-5 slot give "3!, 5"; a null list gives an
    /// empty string.
    /// </summary>
    private string SupportSlotListToString(List<SupportSlotInfo> slots)
    {
        if (slots == null)
        {
            return String.Empty;
        }
        StringBuilder stringBuilder = new StringBuilder();
        bool isFirst = true;
        foreach (SupportSlotInfo slot in slots)
        {
            if (!isFirst)
            {
                stringBuilder.Append(", ");
            }
            stringBuilder.Append(slot.ReleaseLevel);
            if (slot.IsReleased)
            {
                stringBuilder.Append("!");
            }
            isFirst = false;
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Formats one reward as "[name * amount]"; null gives an empty string.
    /// </summary>
    private string RewardToString(DRReward reward)
    {
        if (reward == null)
        {
            return String.Empty;
        }
        return String.Format("[{0} * {1}]", reward.Name, reward.Amount);
    }

    /// <summary>
    /// Joins the formatted rewards with "," and no spaces; a null or empty list gives an empty
    /// string.
    /// </summary>
    private string RewardToString(List<DRReward> rewards)
    {
        StringBuilder stringBuilder = new StringBuilder();
        if (rewards != null)
        {
            for (int i = 0; i < rewards.Count; i++)
            {
                stringBuilder.Append(this.RewardToString(rewards[i]));
                if (i < rewards.Count - 1)
                {
                    stringBuilder.Append(",");
                }
            }
        }
        return stringBuilder.ToString();
    }

    public enum EDropType
    {
        Unit,
        Equipment,
        Item
    }

    /// <summary>
    /// One dropped thing; Type says which of Unit, Equipment or Item is set, and the constructor
    /// callers here pass null for the other two.
    /// </summary>
    public struct DropInfo
    {
        /// <summary>
        /// True when the drop's master was in the caller's not-owned list; tutorial unit drops are
        /// always new and item drops never are.
        /// </summary>
        public bool IsNew;

        public EDropType Type;

        public DRDataPlayerUnitBase Unit;

        public DRDataEquipment Equipment;

        public DRReward Item;

        public DropInfo(bool isNew, EDropType type, DRDataPlayerUnitBase unit, DRDataEquipment equipment, DRReward item)
        {
            this.IsNew = isNew;
            this.Type = type;
            this.Unit = unit;
            this.Equipment = equipment;
            this.Item = item;
        }
    }

    /// <summary>
    /// Copy of player and quest values taken at one moment, so the before and after snapshots can
    /// be compared after the managers change.
    /// </summary>
    public class User
    {
        public int Lv { get; private set; }

        public int Exp { get; private set; }

        public int Stamina { get; private set; }

        public int Gold { get; private set; }

        public int MagicStoneAmount { get; private set; }

        public int MagicCoinAmount { get; private set; }

        public int TicketCount { get; private set; }

        public int SpecialQuestPoint { get; private set; }

        public int UnitCount { get; private set; }

        public int EquipmentCount { get; private set; }

        public int SupportSlotCount { get; private set; }

        public int MaxSortieNumber { get; private set; }

        public TimeSpan? BestRecord { get; private set; }

        public List<SupportSlotInfo> SupportSlotInfoList { get; private set; }

        /// <summary>
        /// Reads each value from the data managers when constructed. The main party's support slots
        /// are flattened from a list of lists into one list, and the special point total comes from
        /// the quest's group, or 0 when the group has no points record.
        /// </summary>
        public User(long questID)
        {
            DRDataUserManager userManager = DRDataManager.Instance.UserManager;
            DRDataUnitManager unitManager = DRDataManager.Instance.UnitManager;
            DRDataEconomyManager economyManager = DRDataManager.Instance.EconomyManager;
            DRDataQuestManager questManager = DRDataManager.Instance.QuestManager;
            DRDataEquipmentManager equipManager = DRDataManager.Instance.EquipmentManager;
            DRDataQuest quest = questManager.GetQuest(questID);
            this.Lv = userManager.Player.Level;
            this.Exp = userManager.Player.Experience;
            this.Stamina = userManager.Player.Stamina;
            this.Gold = economyManager.Gold;
            this.MagicStoneAmount = economyManager.MagicStones;
            this.MagicCoinAmount = economyManager.MagicCoins;
            this.TicketCount = economyManager.TicketOwnedDict.Count;
            this.UnitCount = unitManager.PlayerUnitOwnedDict.Count;
            // Taken from the equipment manager's GetEquipedUnitCount for EEquipmentState.OFF.
            this.EquipmentCount = equipManager.GetEquipedUnitCount(EEquipmentState.OFF);
            this.MaxSortieNumber = unitManager.PartySortieCountMyMax;
            this.BestRecord = quest.BestRecord;
            this.SupportSlotInfoList = new List<SupportSlotInfo>();
            List<List<DRDataSupportSlotInfo>> supports = unitManager.PlayerMainParty.SupportSlots;
            foreach (List<DRDataSupportSlotInfo> list in supports)
            {
                foreach (DRDataSupportSlotInfo support in list)
                {
                    SupportSlotInfo info;
                    info = new SupportSlotInfo();
                    info.IsReleased = support.IsReleased;
                    info.ReleaseLevel = support.ReleaseLevel;
                    this.SupportSlotInfoList.Add(info);
                }
            }
            long questGroupID = questManager.GetQuest(questID).QuestGroup.ID;
            DRDataQuestGroupSpecialPoints questGroupSP = questManager.GetQuestGroupSpecialPoints(questGroupID);
            this.SpecialQuestPoint = questGroupSP == null ? 0 : questGroupSP.Points;
        }
    }

    /// <summary>
    /// Rewards for one player level; a null reward list becomes an empty list so callers can
    /// iterate without a null check. The constructor's rank argument is stored as Lv.
    /// </summary>
    public class LevelUpReward
    {
        public int Lv { get; private set; }

        public List<DRReward> Rewards { get; private set; }

        public LevelUpReward(int rank, List<DRReward> rewards)
        {
            this.Lv = rank;
            this.Rewards = rewards == null ? new List<DRReward>() : rewards;
        }
    }

    /// <summary>
    /// Rewards for one special-point threshold, also used for the next-target preview; a null
    /// reward list becomes empty.
    /// </summary>
    public class SpecialPointReward
    {
        public int Point { get; private set; }

        public List<DRReward> Rewards { get; private set; }

        public SpecialPointReward(int point, List<DRReward> rewards)
        {
            this.Point = point;
            this.Rewards = rewards == null ? new List<DRReward>() : rewards;
        }
    }

    /// <summary>
    /// Copy of one support slot's released flag and release level.
    /// </summary>
    public struct SupportSlotInfo
    {
        public bool IsReleased;

        public int ReleaseLevel;
    }
}
