/*
 * Captures the running battle into the PreviewLabs.PlayerPrefs key-value store so it can be
 * resumed later, and reads that snapshot back into read-only data objects. Save takes a resume
 * type and clears the in-memory state. It then writes one of three things: a header-only file;
 * only the steal record; or a full snapshot built by separate writers for wave, player, enemy,
 * drops, special clear conditions, action log and battle items, flushed once after all of them
 * run. Load mirrors this by reading the file, rebuilding WaveData, PlayerData, EnemyData and the
 * rest, and raising IsResume flags that name each part still waiting to be restored. IsResume
 * stays true until every one of those flags has been cleared through its public setter. Indexed
 * entries are stored as a short key constant followed by a numeric suffix, so each writer and its
 * reader must agree on the suffix format and on the count key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// All state is static, so only one resume snapshot is held in memory at a time. Reset returns
/// every field and flag below to its empty value, and Save, Load and Delete each call it.
/// </summary>
public static class DRBattleResumeManager
{
    #region 永続保存データ
    /// <summary>
    /// Backing field for BattleResumeType. None means no snapshot is held, and Reset puts it back
    /// to None.
    /// </summary>
    private static DRConstant.BattleResumeType ResumeType = DRConstant.BattleResumeType.None;

    /// <summary>
    /// Filled only by the load path for types other than New. Each of these objects stays null
    /// after Reset, after Save, and after loading a New or missing file, so readers must check for
    /// null or check IsResume first; IsResume can only be true once they have been built.
    /// </summary>
    public static WaveResumeData WaveData { get; private set; }
    public static PlayerResumeData PlayerData { get; private set; }
    public static EnemyResumeData EnemyData { get; private set; }
    public static GetItemResumeData GetItemData { get; private set; }
    public static SpecialClearResumeData SpecialClearData { get; private set; }
    public static BattleItemResumeData BattleItemData { get; private set; }
    #endregion

    #region 再生時用変数
    /// <summary>
    /// Pending-restore flags. LoadData raises each flag whose part of the battle needs restoring,
    /// and IsResumeComplete becomes true only after every flag from here through
    /// IsResumePopEnemyRouteMove is false again, either through these public setters or through
    /// Reset.
    /// </summary>
    public static bool IsResumeNowTournament { get; set; }
    public static bool IsResumeIntroductionEnemy { get; set; }
    public static bool IsResumeSpecialClearCondition { get; set; }
    public static bool IsResumeActionlog { get; set; }
    public static bool IsResumePlayerActiveGauge { get; set; }
    public static bool IsResumePlayerSkillGauge { get; set; }
    public static bool IsResumePlayerFeverMode { get; set; }
    public static bool IsResumeEnemyHp { get; set; }
    public static bool IsResumeEnemySkill { get; set; }
    public static bool IsResumeEnemyCoopSkill { get; set; }
    public static bool IsResumeEnemyBlackCurtainSkill { get; set; }
    public static bool IsResumeCancelEnemyFeverSkill { get; set; }
    public static bool IsResumeCancelEnemyHelperEscapeSkill { get; set; }
    public static bool IsResumeCancelEnemyForceSetSkill { get; set; }
    public static bool IsResumeActiveSupportEnemy { get; set; }
    public static bool IsResumeHelperWave { get; set; }
    public static bool IsResumeCreateHelperWave { get; set; }
    public static bool IsResumePlayerSkill { get; set; }
    public static bool IsResumeSupportEnemySkill { get; set; }
    public static bool IsResumeBattleSchedule { get; set; }
    public static bool IsResumeEnemyPosition { get; set; }
    public static bool IsResumeGameOver { get; set; }
    public static bool IsResumePopEnemy { get; set; }
    public static bool IsResumePopEnemyRouteMove { get; set; }
    /// <summary>
    /// Set together with InvokedSteal by LoadData from the stored steal record. It is left out of
    /// IsResumeComplete, so whether it is cleared has no effect on IsResume.
    /// </summary>
    public static bool IsResumeInvokedSteal { get; set; }

    /// <summary>
    /// Example: after loading a WaveStart snapshot with no pop enemies, IsResumeIntroductionEnemy
    /// is true and IsResumeEnemyPosition is false. This property then stays false until the
    /// introduction, tournament, action log, gauge and every other raised flag have all been set
    /// back to false.
    /// </summary>
    public static bool IsResumeComplete
    {
        get
        {
            return !IsResumeNowTournament
                && !IsResumeIntroductionEnemy
                && !IsResumeSpecialClearCondition
                && !IsResumeActionlog
                && !IsResumePlayerActiveGauge
                && !IsResumePlayerSkillGauge
                && !IsResumePlayerFeverMode
                && !IsResumeEnemyHp
                && !IsResumeEnemySkill
                && !IsResumeEnemyCoopSkill
                && !IsResumeEnemyBlackCurtainSkill
                && !IsResumeCancelEnemyFeverSkill
                && !IsResumeCancelEnemyHelperEscapeSkill
                && !IsResumeCancelEnemyForceSetSkill
                && !IsResumeActiveSupportEnemy
                && !IsResumeHelperWave
                && !IsResumeCreateHelperWave
                && !IsResumePlayerSkill
                && !IsResumeSupportEnemySkill
                && !IsResumeBattleSchedule
                && !IsResumeEnemyPosition
                && !IsResumeGameOver
                && !IsResumePopEnemy
                && !IsResumePopEnemyRouteMove;
        }
    }

    /// <summary>
    /// Plain copy of the steal flag read from the steal record in LoadData. Like
    /// IsResumeInvokedSteal it is not part of IsResumeComplete, and Reset sets it back to false.
    /// </summary>
    public static bool InvokedSteal { get; set; }
    #endregion

    #region プロパティ
    // 永続性あり
    public static DRConstant.BattleResumeType BattleResumeType
    {
        // The setter is private, so only Save, Reset, CreateFile and the load methods change the
        // type. CreateFile saves it in a local and restores it around Delete, because Delete
        // resets it to None.
        get
        {
            return ResumeType;
        }
        private set
        {
            ResumeType = value;
        }
    }

    /// <summary>
    /// True only while a type other than None is held and at least one pending-restore flag is
    /// still raised. A New file loads with no flags raised, so IsResume is false for it even though
    /// BattleResumeType is New.
    /// </summary>
    public static bool IsResume
    {
        get
        {
            return BattleResumeType != DRConstant.BattleResumeType.None && !IsResumeComplete;
        }
    }

    /// <summary>
    /// Compares the key stored inside the resume file with the copy kept in DRPlayerPrefs. When
    /// DRPlayerPrefs has no such key, the file value is compared with an empty string instead.
    /// SaveBattleResumeKey writes both copies with the same random value, so they only differ when
    /// one store was written or replaced without the other.
    /// </summary>
    public static bool IsSameBattleResumeKey
    {
        get
        {
            return PreviewLabs.PlayerPrefs.GetString("BattleResumeKey") == (DRPlayerPrefs.HasKey("BattleResumeKey") ? DRPlayerPrefs.GetString("BattleResumeKey") : string.Empty);
        }
    }

    /// <summary>
    /// Reports whether a current-format resume file is present, as decided by the store itself.
    /// </summary>
    public static bool IsExists
    {
        get { return PreviewLabs.PlayerPrefs.IsExists; }
    }

    /// <summary>
    /// Reports whether a resume file from the previous format is present; DeleteLastVersion removes
    /// it.
    /// </summary>
    public static bool IsExistsLastVersion
    {
        get { return PreviewLabs.PlayerPrefs.IsExistsLastVersion; }
    }

    /// <summary>
    /// Example: IsExists false and IsExistsLastVersion true gives true. Any current file makes it
    /// false, whatever the old file's state.
    /// </summary>
    public static bool IsBattleResumeVersionUp
    {
        get { return !PreviewLabs.PlayerPrefs.IsExists && PreviewLabs.PlayerPrefs.IsExistsLastVersion; }
    }
    #endregion

    /// <summary>
    /// Writes a snapshot for the given resume type. WaitPhase and None return before Reset, so they
    /// write nothing and leave the current in-memory state untouched. Every other type first clears
    /// memory with Reset, then records the type so the writers below can branch on
    /// BattleResumeType.
    /// </summary>
    public static void Save(DRConstant.BattleResumeType type)
    {
        if (type == DRConstant.BattleResumeType.WaitPhase) return;

        // ResumeType が None だったらセーブしない
        if (type == DRConstant.BattleResumeType.None) return;

        // リセット
        Reset();

        BattleResumeType = type;

        // New writes only the type and a fresh resume key. Steal writes only the separate steal
        // record, with its flag forced to true. Every other type writes the full snapshot.
        if (type == DRConstant.BattleResumeType.New)
        {
            CreateFile();
        }
        else if (type == DRConstant.BattleResumeType.Steal)
        {
            // This branch calls neither SaveFile nor SaveBattleResumeKey, so the main snapshot and
            // the DRPlayerPrefs key are not rewritten by it.
            SaveStealDataFile(true);
        }
        else
        {
            //現在使用しているアイテムスロットのデータを保存する。
            SaveFile();
            // Full saves also refresh the steal record with the player manager's current steal
            // flag, after the main file has been flushed, and then ask the battle item manager to
            // store its used items.
            SaveStealDataFile(DRPlayerManager.Inst.InvokedSteal);
            DRBattleItemManager.Inst.SaveUsedItems();
        }
    }

    /// <summary>
    /// Clears everything first, so a missing file leaves the manager in the empty None state
    /// instead of keeping data from an earlier save or load.
    /// </summary>
    public static void Load()
    {
        Reset();

        LoadData();
    }

    /// <summary>
    /// Removes the file, then clears memory. CreateFile depends on this Reset side effect, which is
    /// why it keeps BattleResumeType in a local before calling it.
    /// </summary>
    public static void Delete()
    {
        PreviewLabs.PlayerPrefs.DeleteFile();
        Reset();
    }

    /// <summary>
    /// Only removes the previous-format file; the in-memory snapshot and flags are not touched.
    /// </summary>
    public static void DeleteLastVersion()
    {
        PreviewLabs.PlayerPrefs.DeleteLastVersionFile();
    }

    /// <summary>
    /// Returns every snapshot object to null, the type to None and every flag to false, so IsResume
    /// is false afterwards. Save calls it before writing, which is why Save has to set
    /// BattleResumeType again after it.
    /// </summary>
    public static void Reset()
    {
        WaveData = null;
        PlayerData = null;
        EnemyData = null;
        GetItemData = null;
        SpecialClearData = null;
        BattleItemData = null;
        BattleResumeType = DRConstant.BattleResumeType.None;

        IsResumeNowTournament = false;
        IsResumeIntroductionEnemy = false;
        IsResumeSpecialClearCondition = false;
        IsResumeActionlog = false;
        IsResumePlayerActiveGauge = false;
        IsResumePlayerSkillGauge = false;
        IsResumePlayerFeverMode = false;
        IsResumeEnemyHp = false;
        IsResumeEnemySkill = false;
        IsResumeEnemyCoopSkill = false;
        IsResumeEnemyBlackCurtainSkill = false;
        IsResumeCancelEnemyFeverSkill = false;
        IsResumeCancelEnemyHelperEscapeSkill = false;
        IsResumeCancelEnemyForceSetSkill = false;
        IsResumeActiveSupportEnemy = false;
        IsResumeHelperWave = false;
        IsResumeCreateHelperWave = false;
        IsResumePlayerSkill = false;
        IsResumeSupportEnemySkill = false;
        IsResumeBattleSchedule = false;
        IsResumeEnemyPosition = false;
        IsResumeGameOver = false;
        IsResumePopEnemy = false;
        IsResumePopEnemyRouteMove = false;
        IsResumeInvokedSteal = false;

        InvokedSteal = false;
    }

    /// <summary>
    /// Starts a fresh file holding only the resume type and a new resume key, with no battle data.
    /// </summary>
    private static void CreateFile()
    {
        // An existing file is deleted first. Delete calls Reset, which sets the type to None, so
        // the type is kept in a local and put back before it is written below.
        if (PreviewLabs.PlayerPrefs.IsExists)
        {
            DRConstant.BattleResumeType type = BattleResumeType;
            Delete();
            BattleResumeType = type;
        }

        PreviewLabs.PlayerPrefs.SetInt(WaveResumeData.KeyBattleResumeType, (int)BattleResumeType);
        // SaveBattleResumeKey saves DRPlayerPrefs immediately, before the Flush below writes the
        // resume file.
        SaveBattleResumeKey();

        PreviewLabs.PlayerPrefs.Flush();
    }

    /// <summary>
    /// Writes the full snapshot. The writers run in a fixed order and fill keys in memory, and
    /// Flush writes them to storage once at the end.
    /// </summary>
    private static void SaveFile()
    {
        // DeleteAll runs before any writer, so keys from an earlier snapshot, such as entries for
        // a higher enemy index or an old black-curtain entry, are not carried into this one.
        PreviewLabs.PlayerPrefs.DeleteAll();
        SaveWave();
        SavePlayer();
        SaveEnemy();
        SaveGetItem();
        SaveSpecialClear();
        SaveActionlog();
        SaveBattleItem();
        SaveBattleResumeKey();
        PreviewLabs.PlayerPrefs.Flush();
    }

    /// <summary>
    /// invoked becomes the value that LoadData later reads back into both InvokedSteal and
    /// IsResumeInvokedSteal.
    /// </summary>
    private static void SaveStealDataFile(bool invoked)
    {
        // 盗むのデータはセーブデータとは独立に1つだけ保存する
        PreviewLabs.PlayerPrefs.FlushStealData(invoked);
    }

    /// <summary>
    /// Records the phase position and the battle-schedule lottery state. The resume type is written
    /// again here, under the same key CreateFile uses, so a full snapshot carries it too.
    /// </summary>
    private static void SaveWave()
    {
        var enemyManager = DREnemyManager.Inst;

        PreviewLabs.PlayerPrefs.SetInt(WaveResumeData.KeyBattleResumeType, (int)BattleResumeType);
        PreviewLabs.PlayerPrefs.SetInt(WaveResumeData.KeyNowTournament, DRPhaseManager.Inst.NowTournament);
        PreviewLabs.PlayerPrefs.SetInt(WaveResumeData.KeyNowLoopCount, DRPhaseManager.Inst.NowPhaseLoopCount);
        PreviewLabs.PlayerPrefs.SetFloat(WaveResumeData.KeyWaitBattleScheduleTime, enemyManager.BattleScheduleWaitTime);
        // The element count is stored under its own key because LoadWave reads the array back one
        // element at a time, appending the index to the array key, and needs to know how many
        // elements to read.
        PreviewLabs.PlayerPrefs.SetInt(WaveResumeData.KeyBattleScheduleLotCount, enemyManager.UsedBattleScheduleMasterIDs.Count);
        PreviewLabs.PlayerPrefs.SetLongArray(WaveResumeData.KeyBattleScheduleLotArray, enemyManager.UsedBattleScheduleMasterIDs.ToArray());
        PreviewLabs.PlayerPrefs.SetBool(WaveResumeData.KeyIsResumeHelperWave, enemyManager.IsHelperWave);
        PreviewLabs.PlayerPrefs.SetBool(WaveResumeData.KeyIsCreateHelperWave, enemyManager.IsAddHelper);
    }

    /// <summary>
    /// Stores party-wide values and several per-slot arrays. The loop reads six entries from
    /// RefPlayerCtrls, so it needs at least six controls, and LoadPlayer reads back the same fixed
    /// count of six for each array key.
    /// </summary>
    private static void SavePlayer()
    {
        var playerManager = DRPlayerManager.Inst;
        float[] activeGauge = new float[6];
        bool[] isAct = new bool[6];
        float[] skillGauge = new float[6];
        float[] bindRemainingTime = new float[6];
        float[] bindMaxTime = new float[6];

        for (int i = 0; i < 6; i++)
        {
            activeGauge[i] = playerManager.RefPlayerCtrls[i].ActiveTimeGauge;
            // The stored flag is true when the slot's active-time recovery state is Stop, and
            // false for any other state.
            isAct[i] = playerManager.RefPlayerCtrls[i].ActiveTimeRecoverState == DRPlayerCtrl.EActiveTimerRecoverState.Stop;
            skillGauge[i] = playerManager.RefPlayerCtrls[i].NowSPValue;
            bindRemainingTime[i] = playerManager.RefPlayerCtrls[i].BindRemainingTime;
            bindMaxTime[i] = playerManager.RefPlayerCtrls[i].BindMaxTime;
        }

        PreviewLabs.PlayerPrefs.SetInt(PlayerResumeData.KeyHp, playerManager.PlayerHP);
        PreviewLabs.PlayerPrefs.SetFloatArray(PlayerResumeData.KeyActiveGauge, activeGauge);
        PreviewLabs.PlayerPrefs.SetBoolArray(PlayerResumeData.KeyActiveFlag, isAct);
        PreviewLabs.PlayerPrefs.SetFloatArray(PlayerResumeData.KeySkillGauge, skillGauge);
        // These arrays come straight from the shield and power-up managers, while LoadPlayer reads
        // back six entries for each of these keys regardless of the length written here.
        PreviewLabs.PlayerPrefs.SetFloatArray(PlayerResumeData.KeyShieldBaseTime, DRShieldSkillManager.Inst.GetPlayerShieldBaseTime());
        PreviewLabs.PlayerPrefs.SetFloatArray(PlayerResumeData.KeyShieldRemainTime, DRShieldSkillManager.Inst.GetPlayerShieldRemainTime());
        PreviewLabs.PlayerPrefs.SetFloatArray(PlayerResumeData.KeyShieldReduceRatio, playerManager.ShieldReduceRatio);
        PreviewLabs.PlayerPrefs.SetFloatArray(PlayerResumeData.KeyShieldPositionX, DRShieldSkillManager.Inst.GetPlayerShieldPositionX());
        PreviewLabs.PlayerPrefs.SetInt(PlayerResumeData.KeyComboCount, DRHitComboUtility.HitComboCount);
        PreviewLabs.PlayerPrefs.SetFloat(PlayerResumeData.KeyComboRemainTime, DRHitComboUtility.HitGauge);
        PreviewLabs.PlayerPrefs.SetFloat(PlayerResumeData.KeyComboDecreaseStayTime, DRHitComboManager.Inst.GaugeStayTime);
        PreviewLabs.PlayerPrefs.SetBool(PlayerResumeData.KeyIsFever, playerManager.CatchedFever);
        PreviewLabs.PlayerPrefs.SetFloat(PlayerResumeData.KeyFeverTimeGauge, DRFeverModePhaseCtrl.FeverTime);
        // Zero is stored when no player control is active; otherwise the active control's sort
        // order is stored.
        PreviewLabs.PlayerPrefs.SetInt(PlayerResumeData.KeyFeverActivePlayerID, playerManager.ActivePlayerCtrl != null ? playerManager.ActivePlayerCtrl.NowSortOrder : 0);
        PreviewLabs.PlayerPrefs.SetFloatArray(PlayerResumeData.KeyPowerUpValue, playerManager.ReinforceAttackRate);
        PreviewLabs.PlayerPrefs.SetFloatArray(PlayerResumeData.KeyPowerUpBaseTime, DRReinforceAttackManager.Inst.GetBaseTime());
        PreviewLabs.PlayerPrefs.SetBoolArray(PlayerResumeData.KeyPowerUpWeekness, DRReinforceAttackManager.Inst.GetWeakness());
        PreviewLabs.PlayerPrefs.SetFloatArray(PlayerResumeData.KeyPowerUpRemainTime, DRReinforceAttackManager.Inst.GetRemainTime());
        PreviewLabs.PlayerPrefs.SetInt(PlayerResumeData.KeyExp, playerManager.RefPlayerExp);
        PreviewLabs.PlayerPrefs.SetInt(PlayerResumeData.KeyContinueCount, playerManager.GetContinueCount);
        // Elapsed battle time is stored as a tick count in a long, so it keeps full precision.
        PreviewLabs.PlayerPrefs.SetLong(PlayerResumeData.KeyElapsedTicks, DRBattleStopwatchManager.Inst.GetPaintedTicks());
        PreviewLabs.PlayerPrefs.SetBool(PlayerResumeData.KeyAlreadyStolen, playerManager.AlreadyStolen);
        // Dictionaries are written whole, and LoadPlayer reads them back as int-to-int
        // dictionaries.
        PreviewLabs.PlayerPrefs.SetDictionary(PlayerResumeData.KeyShotConversionUsedNumInQuest, playerManager.ShotConversionUsedNumInQuest);
        PreviewLabs.PlayerPrefs.SetDictionary(PlayerResumeData.KeyShotConversionUsedNumAtWave, playerManager.ShotConversionUsedNumAtWave);
        PreviewLabs.PlayerPrefs.SetDictionary(PlayerResumeData.KeyEnduranceCounts, playerManager.EnduranceCounts);
        PreviewLabs.PlayerPrefs.SetFloat(PlayerResumeData.KeyEnduranceIconPositionX, playerManager.EnduranceIconPositionX);
        PreviewLabs.PlayerPrefs.SetFloatArray(PlayerResumeData.KeyBindRemainingTime, bindRemainingTime);
        PreviewLabs.PlayerPrefs.SetFloatArray(PlayerResumeData.KeyBindMaxTime, bindMaxTime);
        PreviewLabs.PlayerPrefs.SetFloat(PlayerResumeData.KeyUnbindRemainingTime, playerManager.UnbindTimeCtrl.Time);
        PreviewLabs.PlayerPrefs.SetFloat(PlayerResumeData.KeyUnbindMaxTime, playerManager.UnbindTimeCtrl.MaxTime);
        PreviewLabs.PlayerPrefs.SetFloat(PlayerResumeData.KeyUnbindTimeIconPositionX, playerManager.UnbindTimeCtrl.IconPositionX);
        PreviewLabs.PlayerPrefs.SetFloat(PlayerResumeData.KeyElementCounterShieldRemainingTime, playerManager.ElementCounterShieldCtrl.Time);
        PreviewLabs.PlayerPrefs.SetFloat(PlayerResumeData.KeyElementCounterShieldMaxTime, playerManager.ElementCounterShieldCtrl.MaxTime);
        PreviewLabs.PlayerPrefs.SetFloat(PlayerResumeData.KeyElementCounterShieldIconPositionX, playerManager.ElementCounterShieldCtrl.IconPositionX);
        PreviewLabs.PlayerPrefs.SetFloat(PlayerResumeData.KeyIncreaseWaitTimeRemainingTime, playerManager.IncreaseWaitTimeRemainingTime);
        PreviewLabs.PlayerPrefs.SetFloat(PlayerResumeData.KeyIncreaseWaitTimeEffectTime, playerManager.IncreaseWaitTimeEffectTime);
        PreviewLabs.PlayerPrefs.SetFloat(PlayerResumeData.KeyIncreaseWaitTimeIncreaseTime, playerManager.IncreaseWaitTimeIncreaseTime);
        PreviewLabs.PlayerPrefs.SetFloat(PlayerResumeData.KeyIncreaseWaitTimePositionX, playerManager.IncreaseWaitTimePositionX);

        // The debuff values go last, into keys owned by PlayerResumeData.
        SaveDebuff();
    }

    /// <summary>
    /// Groups the two debuff writers; both store into PlayerResumeData keys, so LoadPlayer reads
    /// them back as part of the player snapshot.
    /// </summary>
    private static void SaveDebuff()
    {
        SaveSlowPlayer();
        SaveDecreaseShotChangeTime();
    }

    /// <summary>
    /// Copies the four values of the player manager's shot-change-time debuff record;
    /// LoadDecreaseShotChangeTime reads the same four keys.
    /// </summary>
    private static void SaveDecreaseShotChangeTime()
    {
        DecreaseShotChangeTimeResumeData shotChangeTimeDecreaseData = DRPlayerManager.Inst.DecreaseShotChangeTimeDataForResume;
        PreviewLabs.PlayerPrefs.SetFloat(PlayerResumeData.KeyDecreaseShotChangeTimeMaxTime, shotChangeTimeDecreaseData.MaxTime);
        PreviewLabs.PlayerPrefs.SetFloat(PlayerResumeData.KeyDecreaseShotChangeTimeRemainingTime, shotChangeTimeDecreaseData.RemainingTime);
        PreviewLabs.PlayerPrefs.SetFloat(PlayerResumeData.KeyDecreaseShotChangeTimeIconPositionX, shotChangeTimeDecreaseData.IconPositionX);
        PreviewLabs.PlayerPrefs.SetFloat(PlayerResumeData.KeyDecreaseShotChangeTimeShotTime, shotChangeTimeDecreaseData.ShotTime);
    }

    /// <summary>
    /// Copies the four values of the player manager's slow debuff record; LoadSlowPlayer reads the
    /// same four keys.
    /// </summary>
    private static void SaveSlowPlayer()
    {
        SlowPlayerResumeData data = DRPlayerManager.Inst.SlowPlayerDataForResume;
        PreviewLabs.PlayerPrefs.SetFloat(PlayerResumeData.KeySlowPlayerMaxTime, data.MaxTime);
        PreviewLabs.PlayerPrefs.SetFloat(PlayerResumeData.KeySlowPlayerRemainingTime, data.RemainingTime);
        PreviewLabs.PlayerPrefs.SetFloat(PlayerResumeData.KeySlowPlayerIconPositionX, data.IconPositionX);
        PreviewLabs.PlayerPrefs.SetFloat(PlayerResumeData.KeySlowPlayerRate, data.Rate);
    }

    /// <summary>
    /// Writes the lesser enemies, the active support enemy and the pop enemies, plus their shield,
    /// defense-down, shield-break and waiting-skill entries. Which blocks are written depends on
    /// BattleResumeType, and LoadEnemy repeats the same type checks, so a change to a condition
    /// here must be matched there.
    /// </summary>
    private static void SaveEnemy()
    {
        DREnemyManager enemyManager = DREnemyManager.Inst;
        DRShieldSkillManager shieldSkill = DRShieldSkillManager.Inst;
        DRDefenseDownSkillManager defenseDownSkill = DRDefenseDownSkillManager.Inst;

        // Running counters give each kind of entry its own dense index. The skill, shield,
        // shield-effect and defense-down counters are shared across lesser, support and pop
        // enemies, so their indices continue from one group to the next.
        int enemyCount = 0;
        int skillCount = 0;
        // -1 means no coop parent was seen. It is stored as is, and the load side treats any
        // negative value as no coop skill.
        int coopParentMyNumber = -1;
        int coopMemberCount = 0;
        int shieldCount = 0;
        int shieldEffectCount = 0;
        int defenseDownCount = 0;
        bool isActiveSupport = false;
        float deadlineBackValue = 0.0f;

        isActiveSupport = enemyManager.WaveInfo.AppearedSupportInfo != null;
        // Only a Continue snapshot shifts stored Z positions by the deadline back value; every
        // other type adds 0. Example: an enemy at local z 4.0 with a back value of 1.5 is stored
        // as 5.5 for Continue and as 4.0 otherwise.
        deadlineBackValue = BattleResumeType == DRConstant.BattleResumeType.Continue ? DREnemyManager.Inst.GetDeadlineBackValue() : 0.0f;

        for (int i = 0; i < enemyManager.WaveInfo.AppearedLesserInfos.Count; i++)
        {
            DREnemyCtrlBase ctrl = enemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl;
            // Missing or dying enemies are skipped without using an index, so stored indices stay
            // contiguous. Example: with three infos where the second is dying, the two survivors
            // get keys 000 and 001, and 2 is stored as the count.
            if (ctrl == null || ctrl.IsDying)
            {
                continue;
            }

            // The three-digit zero padding must match LoadEnemy, which rebuilds the same key with
            // D3.
            string key = enemyCount.ToString("D3");
            PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.KeyMyNumber + key, ctrl.MyNumber);
            PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.KeyHp + key, ctrl.InstanceData.Hp);
            PreviewLabs.PlayerPrefs.SetBool(EnemyResumeData.KeyIsBossHelper + key, ctrl.IsBossHelper);
            PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.KeyElement + key, (int)ctrl.Element);

            if (BattleResumeType == DRConstant.BattleResumeType.WaitPhase ||
                BattleResumeType == DRConstant.BattleResumeType.Deadline ||
                BattleResumeType == DRConstant.BattleResumeType.Steal)
            {
                // The ability ID is the enemy's current ability only when that ability is a skill
                // it is waiting to fire; otherwise -1 is stored. -1 is also the value LoadEnemy
                // uses when it skips this key.
                PreviewLabs.PlayerPrefs.SetLong(EnemyResumeData.KeyAbilityID + key, (ctrl.UseBattleAbilityType == DRConstant.EnemyBattleAbilityType.Skill && ctrl.IsWaitSkill) ? ctrl.UseBattleAbilityID : -1L);
                // Each waiting skill gets a separate entry under the shared skill counter, with
                // unpadded indices.
                if (ctrl.UseSkill != null && ctrl.IsWaitSkill)
                {
                    string skillKey = skillCount.ToString();
                    PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.EnemySkillResumeData.KeyMyNumber + skillKey, ctrl.MyNumber);
                    PreviewLabs.PlayerPrefs.SetLong(EnemyResumeData.EnemySkillResumeData.KeySkillID + skillKey, ctrl.UseSkill.ID);
                    PreviewLabs.PlayerPrefs.SetFloat(EnemyResumeData.EnemySkillResumeData.KeySkillBaseTime + skillKey, ctrl.SkillWaitTimeBase);
                    PreviewLabs.PlayerPrefs.SetFloat(EnemyResumeData.EnemySkillResumeData.KeySkillRemainTime + skillKey, ctrl.SkillWaitTime);
                    skillCount++;

                    // Coopスキルの検索
                    if (ctrl.IsCoopParent)
                    {
                        // Only one coop parent is kept, so when several parents are waiting, the
                        // last one visited in this loop is the one stored.
                        coopParentMyNumber = ctrl.MyNumber;
                    }
                    else if (ctrl.IsCoopMember)
                    {
                        // Coop members are recorded only when they are themselves waiting on a
                        // skill, and they get their own dense index.
                        PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.KeyCoopMemberMyNumber + coopMemberCount.ToString(), ctrl.MyNumber);
                        coopMemberCount++;
                    }

                    // 強制スキルの検索
                    if (ctrl.IsWhileFeverWait)
                    {
                        // These two flags are only ever written as true, and only when an enemy is
                        // waiting on the matching forced skill.
                        PreviewLabs.PlayerPrefs.SetBool(EnemyResumeData.KeyIsSetFeverSkill, true);
                    }

                    // 強制スキルの検索(ヘルパー撤退)
                    if (ctrl.IsWhileHelperWait)
                    {
                        PreviewLabs.PlayerPrefs.SetBool(EnemyResumeData.KeyIsSetHelperEscapeSkill, true);
                    }
                }
            }

            // Every type except WaveStart stores the lottery state and the position. A WaveStart
            // load therefore leaves each enemy's position at zero and its lot lists null.
            if (BattleResumeType != DRConstant.BattleResumeType.WaveStart)
            {
                // 使用している抽選情報
                PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.KeyUseAbilityIndex + key, ctrl.UseBattleAbilityIndex);
                // Lottery entries are written only for a non-empty list; with none, the lot count
                // key for this enemy is not written.
                if (ctrl.BattleAbilityLotManager != null && ctrl.BattleAbilityLotManager.AbilityLotList != null && ctrl.BattleAbilityLotManager.AbilityLotList.Count > 0)
                {
                    int lotLen = ctrl.BattleAbilityLotManager.AbilityLotList.Count;
                    PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.KeyAbilityLotCount + key, lotLen);
                    for (int j = 0; j < lotLen; j++)
                    {
                        // Lot keys join the enemy index and the lot index, both padded to three
                        // digits; enemy 2, lot 5 gives the suffix 002005.
                        string lotKey = key + j.ToString("D3");
                        PreviewLabs.PlayerPrefs.SetLong(EnemyResumeData.KeyLotAbilityID + lotKey, ctrl.BattleAbilityLotManager.AbilityLotList[j].AbilityID);
                        PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.KeyLotPriority + lotKey, ctrl.BattleAbilityLotManager.AbilityLotList[j].Priority);
                        PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.KeyLotCount + lotKey, ctrl.BattleAbilityLotManager.AbilityLotList[j].Count);
                    }
                }

                PreviewLabs.PlayerPrefs.SetFloat(EnemyResumeData.KeyPosX + key, ctrl.transform.localPosition.x);
                PreviewLabs.PlayerPrefs.SetFloat(EnemyResumeData.KeyPosZ + key, ctrl.transform.localPosition.z + deadlineBackValue);
            }

            // Shield, defense-down and shield-break timers are kept only for Continue, Deadline,
            // GameOver, WaitPhase and Steal, the same types LoadEnemy checks before reading them.
            if (BattleResumeType == DRConstant.BattleResumeType.Continue ||
                        BattleResumeType == DRConstant.BattleResumeType.Deadline ||
                        BattleResumeType == DRConstant.BattleResumeType.GameOver ||
                        BattleResumeType == DRConstant.BattleResumeType.WaitPhase ||
                        BattleResumeType == DRConstant.BattleResumeType.Steal)
            {
                // The out values start at -1 or 0 and are stored only when GetEnemyShieldData
                // returns true; each hit takes the next shared shield index.
                float shieldBaseTime = -1.0f;
                float shieldRemainTime = 0.0f;
                float shieldReduceRatio = -1.0f;
                DRData.EElement shieldElement = DRData.EElement.Fire;

                // シールド情報
                if (shieldSkill.GetEnemyShieldData(ctrl.MyNumber, out shieldElement, out shieldBaseTime, out shieldRemainTime, out shieldReduceRatio))
                {
                    string shieldKey = shieldCount.ToString();
                    PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.EnemyShieldResumeData.KeyMyNumber + shieldKey, ctrl.MyNumber);
                    PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.EnemyShieldResumeData.KeyShieldElement + shieldKey, (int)shieldElement);
                    PreviewLabs.PlayerPrefs.SetFloat(EnemyResumeData.EnemyShieldResumeData.KeyShieldBaseTime + shieldKey, shieldBaseTime);
                    PreviewLabs.PlayerPrefs.SetFloat(EnemyResumeData.EnemyShieldResumeData.KeyShieldRemainTime + shieldKey, shieldRemainTime);
                    PreviewLabs.PlayerPrefs.SetFloat(EnemyResumeData.EnemyShieldResumeData.KeyShieldReduceRatio + shieldKey, shieldReduceRatio);
                    shieldCount++;
                }

                // Defense-down state follows the same pattern under its own shared counter.
                float defenseDownBaseTime = -1.0f;
                float defenseDownRemainTime = 0.0f;
                float defenseDownRatio = -1.0f;

                // 防御力ダウン情報
                if (defenseDownSkill.GetDefenseDownData(ctrl.MyNumber, out defenseDownBaseTime, out defenseDownRemainTime, out defenseDownRatio))
                {
                    string defenseDownKey = defenseDownCount.ToString();
                    PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.EnemyDefenseDownResumeData.KeyMyNumber + defenseDownKey, ctrl.MyNumber);
                    PreviewLabs.PlayerPrefs.SetFloat(EnemyResumeData.EnemyDefenseDownResumeData.KeyDefenseDownBaseTime + defenseDownKey, defenseDownBaseTime);
                    PreviewLabs.PlayerPrefs.SetFloat(EnemyResumeData.EnemyDefenseDownResumeData.KeyDefenseDownRemainTime + defenseDownKey, defenseDownRemainTime);
                    PreviewLabs.PlayerPrefs.SetFloat(EnemyResumeData.EnemyDefenseDownResumeData.KeyDefenseDownRatio + defenseDownKey, defenseDownRatio);
                    defenseDownCount++;
                }

                // シールド硬直情報
                if (0.0f < ctrl.RemainingTimeForDamageDownAtBreak())
                {
                    // An entry is stored only when the enemy's remaining time after a shield break
                    // is above zero, using the next shared shield-effect index.
                    string shieldEffKey = shieldEffectCount.ToString();
                    PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.EnemyShieldEffectResumeData.KeyMyNumber + shieldEffKey, ctrl.MyNumber);
                    PreviewLabs.PlayerPrefs.SetFloat(EnemyResumeData.EnemyShieldEffectResumeData.KeyRemainingTime + shieldEffKey, ctrl.RemainingTimeForDamageDownAtBreak());
                    shieldEffectCount++;
                }
            }

            // enemyCount advances only for enemies actually written, which is why it is also the
            // total stored below.
            enemyCount++;
        }

        // The totals are written after the loop, so they match the number of keyed entries.
        PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.KeyEnemyDataCount, enemyCount);
        PreviewLabs.PlayerPrefs.SetBool(EnemyResumeData.KeyIsActiveSupport, isActiveSupport);
        // Support HP is 0 when no support enemy is active.
        PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.KeyActiveSupportEnemyHp, isActiveSupport ? enemyManager.WaveInfo.AppearedSupportInfo.Ctrl.InstanceData.Hp : 0);
        PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.KeyReserveSupportCount, enemyManager.WaveInfo.ReserveSupports.Count);

        // The active support enemy gets only timer entries here, continuing the shared indices
        // after the lesser enemies; its HP was already written above.
        if (isActiveSupport)
        {
            if (BattleResumeType == DRConstant.BattleResumeType.Continue ||
                        BattleResumeType == DRConstant.BattleResumeType.Deadline ||
                        BattleResumeType == DRConstant.BattleResumeType.GameOver ||
                        BattleResumeType == DRConstant.BattleResumeType.WaitPhase ||
                        BattleResumeType == DRConstant.BattleResumeType.Steal)
            {
                DREnemyCtrlBase ctrl = enemyManager.WaveInfo.AppearedSupportInfo.Ctrl;
                // A missing or dying support enemy writes no timer entries, while the
                // IsActiveSupport value written above stays true.
                if (ctrl != null && !ctrl.IsDying)
                {
                    float shieldBaseTime = -1.0f;
                    float shieldRemainTime = 0.0f;
                    float shieldReduceRatio = -1.0f;
                    DRData.EElement shieldElement = DRData.EElement.Fire;

                    // シールド情報
                    if (shieldSkill.GetEnemyShieldData(ctrl.MyNumber, out shieldElement, out shieldBaseTime, out shieldRemainTime, out shieldReduceRatio))
                    {
                        string shieldKey = shieldCount.ToString();
                        PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.EnemyShieldResumeData.KeyMyNumber + shieldKey, ctrl.MyNumber);
                        PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.EnemyShieldResumeData.KeyShieldElement + shieldKey, (int)shieldElement);
                        PreviewLabs.PlayerPrefs.SetFloat(EnemyResumeData.EnemyShieldResumeData.KeyShieldBaseTime + shieldKey, shieldBaseTime);
                        PreviewLabs.PlayerPrefs.SetFloat(EnemyResumeData.EnemyShieldResumeData.KeyShieldRemainTime + shieldKey, shieldRemainTime);
                        PreviewLabs.PlayerPrefs.SetFloat(EnemyResumeData.EnemyShieldResumeData.KeyShieldReduceRatio + shieldKey, shieldReduceRatio);
                        shieldCount++;
                    }

                    float defenseDownBaseTime = -1.0f;
                    float defenseDownRemainTime = 0.0f;
                    float defenseDownRatio = -1.0f;

                    // 防御力ダウン情報
                    if (defenseDownSkill.GetDefenseDownData(ctrl.MyNumber, out defenseDownBaseTime, out defenseDownRemainTime, out defenseDownRatio))
                    {
                        string defenseDownKey = defenseDownCount.ToString();
                        PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.EnemyDefenseDownResumeData.KeyMyNumber + defenseDownKey, ctrl.MyNumber);
                        PreviewLabs.PlayerPrefs.SetFloat(EnemyResumeData.EnemyDefenseDownResumeData.KeyDefenseDownBaseTime + defenseDownKey, defenseDownBaseTime);
                        PreviewLabs.PlayerPrefs.SetFloat(EnemyResumeData.EnemyDefenseDownResumeData.KeyDefenseDownRemainTime + defenseDownKey, defenseDownRemainTime);
                        PreviewLabs.PlayerPrefs.SetFloat(EnemyResumeData.EnemyDefenseDownResumeData.KeyDefenseDownRatio + defenseDownKey, defenseDownRatio);
                        defenseDownCount++;
                    }

                    // シールド硬直情報
                    if (0.0f < ctrl.RemainingTimeForDamageDownAtBreak())
                    {
                        string shieldEffKey = shieldEffectCount.ToString();
                        PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.EnemyShieldEffectResumeData.KeyMyNumber + shieldEffKey, ctrl.MyNumber);
                        PreviewLabs.PlayerPrefs.SetFloat(EnemyResumeData.EnemyShieldEffectResumeData.KeyRemainingTime + shieldEffKey, ctrl.RemainingTimeForDamageDownAtBreak());
                        shieldEffectCount++;
                    }
                }
            }
        }

        // ポップ敵情報
        DRPopEnemyResumeData.SaveResumeData(BattleResumeType,
                                            enemyManager.EnemyPopManager,
                                            enemyManager.WaveInfo.AppearedPopInfos,
                                            ref skillCount,
                                            ref shieldCount,
                                            ref defenseDownCount,
                                            ref shieldEffectCount,
                                            deadlineBackValue);

        // Coop and black-curtain data are saved only for WaitPhase, Deadline and Steal, and
        // LoadEnemy reads them only under the same three types.
        if (BattleResumeType == DRConstant.BattleResumeType.WaitPhase ||
                    BattleResumeType == DRConstant.BattleResumeType.Deadline ||
                    BattleResumeType == DRConstant.BattleResumeType.Steal)
        {
            // Coopスキル情報
            PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.KeyCoopParentMyNumber, coopParentMyNumber);
            // The member count is written only when a parent exists, and LoadEnemy reads it only
            // under the same condition.
            if (0 <= coopParentMyNumber)
            {
                PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.KeyCoopMemberCount, coopMemberCount);
            }

            // ブラックカーテン情報
            if (enemyManager.BlackCurtainEffectObj != null && enemyManager.BlackCurtainEffectComp != null && enemyManager.BlackCurtainEffectComp.IsActive)
            {
                // Written only while the curtain effect is active. LoadEnemy uses HasKey on the
                // owner key to tell whether an entry exists, which works because SaveFile cleared
                // older keys first.
                PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.EnemyBlackCurtainSkillResumeData.KeyMyNumber, enemyManager.BlackCurtainEffectComp.OwnerMyNumber);
                PreviewLabs.PlayerPrefs.SetLong(EnemyResumeData.EnemyBlackCurtainSkillResumeData.KeySkillID, enemyManager.BlackCurtainEffectComp.SkillID);
                PreviewLabs.PlayerPrefs.SetFloat(EnemyResumeData.EnemyBlackCurtainSkillResumeData.KeySkillActTime, enemyManager.BlackCurtainEffectComp.SkillActTime);
            }
        }
        // The shared counters are stored last, after the pop-enemy saver has advanced them by
        // reference, so each count covers lesser, support and pop entries together.
        PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.KeyShieldCount, shieldCount);
        PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.KeyShieldEffectCount, shieldEffectCount);
        PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.KeyDefenseDownCount, defenseDownCount);
        PreviewLabs.PlayerPrefs.SetInt(EnemyResumeData.KeySkillCount, skillCount);
    }

    /// <summary>
    /// Stores gold and the battle's drops. The three counts come from the player manager and are
    /// written before the entries; the combined drop list is then split into three separately
    /// indexed sequences.
    /// </summary>
    private static void SaveGetItem()
    {
        DRPlayerManager playerManager = DRPlayerManager.Inst;
        int unitCount = playerManager.GetUnitCount;
        int equipCount = playerManager.GetEquipCount;
        int itemCount = playerManager.GetItemCount;

        PreviewLabs.PlayerPrefs.SetInt(GetItemResumeData.KeyGoldCount, playerManager.RefMoney);
        PreviewLabs.PlayerPrefs.SetInt(GetItemResumeData.KeyDropUnitCount, unitCount);
        PreviewLabs.PlayerPrefs.SetInt(GetItemResumeData.KeyDropEquipCount, equipCount);
        PreviewLabs.PlayerPrefs.SetInt(GetItemResumeData.KeyDropItemCount, itemCount);

        // With no drops of any kind, the list walk is skipped entirely.
        if (0 < unitCount || 0 < equipCount || 0 < itemCount)
        {
            int unitIndex = 0;
            int equipIndex = 0;
            int itemIndex = 0;

            for (int i = 0; i < playerManager.GetBattleDrop.GetBattleDropList.Count; i++)
            {
                // Each drop type keeps its own index, while SortOrderIdx keeps the drop's place in
                // the overall order. Example: a list of unit, item, unit stores the units at
                // indices 0 and 1 and the item at index 0. Drops of any other type are not stored.
                switch (playerManager.GetBattleDrop.GetBattleDropList[i].Type)
                {
                    case DRBattleDropData.GetBattleDropInfo.BattleDropType.Unit:
                        string unitKey = unitIndex.ToString();
                        PreviewLabs.PlayerPrefs.SetInt(GetItemResumeData.UnitDropResumeData.KeyUnitSortID + unitKey, playerManager.GetBattleDrop.GetBattleDropList[i].SortOrderIdx);
                        PreviewLabs.PlayerPrefs.SetLong(GetItemResumeData.UnitDropResumeData.KeyUnitID + unitKey, playerManager.GetBattleDrop.GetBattleDropList[i].DropUnit.UnitData.ID);
                        PreviewLabs.PlayerPrefs.SetBool(GetItemResumeData.UnitDropResumeData.KeyUnitIsDoping + unitKey, playerManager.GetBattleDrop.GetBattleDropList[i].DropUnit.IsDoping);
                        PreviewLabs.PlayerPrefs.SetLong(GetItemResumeData.UnitDropResumeData.KeyUnitDropEnemyID + unitKey, playerManager.GetBattleDrop.GetBattleDropList[i].EnemyId);
                        unitIndex++;
                        break;
                    case DRBattleDropData.GetBattleDropInfo.BattleDropType.Equipment:
                        string equipKey = equipIndex.ToString();
                        PreviewLabs.PlayerPrefs.SetInt(GetItemResumeData.EquipDropResumeData.KeyEquipSortID + equipKey, playerManager.GetBattleDrop.GetBattleDropList[i].SortOrderIdx);
                        PreviewLabs.PlayerPrefs.SetLong(GetItemResumeData.EquipDropResumeData.KeyEquipID + equipKey, playerManager.GetBattleDrop.GetBattleDropList[i].DropEquipment.ID);
                        PreviewLabs.PlayerPrefs.SetLong(GetItemResumeData.EquipDropResumeData.KeyEquipDropEnemyID + equipKey, playerManager.GetBattleDrop.GetBattleDropList[i].EnemyId);
                        equipIndex++;
                        break;
                    case DRBattleDropData.GetBattleDropInfo.BattleDropType.Item:
                        string itemKey = itemIndex.ToString();
                        PreviewLabs.PlayerPrefs.SetInt(GetItemResumeData.ItemDropResumeData.KeyItemSortID + itemKey, playerManager.GetBattleDrop.GetBattleDropList[i].SortOrderIdx);
                        PreviewLabs.PlayerPrefs.SetLong(GetItemResumeData.ItemDropResumeData.KeyItemID + itemKey, playerManager.GetBattleDrop.GetBattleDropList[i].DropItem.ID);
                        PreviewLabs.PlayerPrefs.SetLong(GetItemResumeData.ItemDropResumeData.KeyItemDropEnemyID + itemKey, playerManager.GetBattleDrop.GetBattleDropList[i].EnemyId);
                        itemIndex++;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Copies the five special clear condition flags as they stand at save time; LoadSpecialClear
    /// reads them back in the same order.
    /// </summary>
    private static void SaveSpecialClear()
    {
        DRSpecialClearConditionManager mgr = DRBattleUtility.Inst.SpecialClearConditionManager;
        PreviewLabs.PlayerPrefs.SetBool(SpecialClearResumeData.KeyNoSkill, mgr.IsNoSkill);
        PreviewLabs.PlayerPrefs.SetBool(SpecialClearResumeData.KeyNoDamage, mgr.IsNoDamage);
        PreviewLabs.PlayerPrefs.SetBool(SpecialClearResumeData.KeyNoDeadline, mgr.IsNoDeadline);
        PreviewLabs.PlayerPrefs.SetBool(SpecialClearResumeData.KeyNoContinue, mgr.IsNoContinue);
        PreviewLabs.PlayerPrefs.SetBool(SpecialClearResumeData.KeyNoBattleItem, mgr.IsNoBattleItem);
    }

    /// <summary>
    /// Stores the temporary action log as four lists plus the defeat record. Each list's count is
    /// written only when the list exists and is non-empty, so an empty list leaves no count key at
    /// all.
    /// </summary>
    private static void SaveActionlog()
    {
        //プレイヤー(自陣)の処理データ
        List<DRTemporaryGameData.DRActionLogData.DRTempPlayerData> playerList = DRTemporaryGameData.DRActionLogData.PlayerDatas;
        if (playerList != null && 0 < playerList.Count)
        {
            PreviewLabs.PlayerPrefs.SetInt(ActionlogResumeData.KeyPlayerLogCount, DRTemporaryGameData.DRActionLogData.PlayerDatas.Count);

            for (int i = 0; i < playerList.Count; i++)
            {
                // Player rows use four-digit indices, and each skill-damage entry appends an
                // unpadded index to that; row 12, entry 3 gives 00123.
                string key = i.ToString("D4");

                PreviewLabs.PlayerPrefs.SetLong(ActionlogResumeData.KeyPlayerWaveID + key, playerList[i].WaveId);
                PreviewLabs.PlayerPrefs.SetInt(ActionlogResumeData.KeyPlayerDamageFromEnemy + key, playerList[i].DamageFromEnemy);
                PreviewLabs.PlayerPrefs.SetInt(ActionlogResumeData.KeyPlayerDeadlineNum + key, playerList[i].DeadLineNum);
                PreviewLabs.PlayerPrefs.SetInt(ActionlogResumeData.KeyPlayerContinueNum + key, playerList[i].ContinueNum);
                PreviewLabs.PlayerPrefs.SetInt(ActionlogResumeData.KeyPlayerWaveEndHp + key, playerList[i].WaveEndHP);
                PreviewLabs.PlayerPrefs.SetBool(ActionlogResumeData.KeyPlayerIsFever + key, playerList[i].IsFever);

                // Every skill-damage entry in the list is written, while LoadActionlog reads back
                // exactly six per row.
                if (playerList[i].SkillDamageList != null && 0 < playerList[i].SkillDamageList.Count)
                {
                    for (int j = 0; j < playerList[i].SkillDamageList.Count; j++)
                    {
                        string skillKey = key + j.ToString();
                        PreviewLabs.PlayerPrefs.SetInt(ActionlogResumeData.KeyPlayerUnitID + skillKey, playerList[i].SkillDamageList[j].UnitId);
                        PreviewLabs.PlayerPrefs.SetInt(ActionlogResumeData.KeyPlayerSkillDamage + skillKey, playerList[i].SkillDamageList[j].SkillDamage);
                    }
                }
            }
        }

        //使用タイムデータ
        List<DRTemporaryGameData.DRActionLogData.DRTempUnitData> unitList = DRTemporaryGameData.DRActionLogData.UnitDatas;
        if (unitList != null && 0 < unitList.Count)
        {
            PreviewLabs.PlayerPrefs.SetInt(ActionlogResumeData.KeyUnitCount, unitList.Count);

            for (int i = 0; i < unitList.Count; i++)
            {
                // Unit rows use plain unpadded indices, matching LoadActionlog.
                string key = i.ToString();
                PreviewLabs.PlayerPrefs.SetLong(ActionlogResumeData.KeyUnitID + key, unitList[i].UnitId);
                PreviewLabs.PlayerPrefs.SetDouble(ActionlogResumeData.KeyUnitUsedTime + key, unitList[i].UsedTime);
            }
        }

        //敵の被弾データ
        List<DRTemporaryGameData.DRActionLogData.DRTempEnemyData> enemyList = DRTemporaryGameData.DRActionLogData.EnemyDatas;
        if (enemyList != null && 0 < enemyList.Count)
        {
            PreviewLabs.PlayerPrefs.SetInt(ActionlogResumeData.KeyEnemyLogCount, enemyList.Count);

            for (int i = 0; i < enemyList.Count; i++)
            {
                string key = i.ToString("D4");
                PreviewLabs.PlayerPrefs.SetLong(ActionlogResumeData.KeyEnemyWaveID + key, enemyList[i].WaveId);

                // Each enemy row stores its damage count even when it is zero, and each damage
                // entry joins the row index and the entry index, both padded to four digits.
                int dataCount = enemyList[i].Damage.Count;
                PreviewLabs.PlayerPrefs.SetInt(ActionlogResumeData.KeyEnemyDataCount + key, dataCount);

                if (0 < dataCount)
                {
                    for (int j = 0; j < dataCount; j++)
                    {
                        string dataKey = key + j.ToString("D4");
                        PreviewLabs.PlayerPrefs.SetInt(ActionlogResumeData.KeyEnemyDamage + dataKey, enemyList[i].Damage[j].damage);
                        PreviewLabs.PlayerPrefs.SetInt(ActionlogResumeData.KeyEnemyGrid + dataKey, enemyList[i].Damage[j].enemy_grid);
                    }
                }
            }
        }

        //スキル処理データ
        List<DRTemporaryGameData.DRActionLogData.DRTempSkillData> skillList = DRTemporaryGameData.DRActionLogData.SkillDatas;
        // Skill rows store separate player and enemy sub-lists; a sub-list's count is written only
        // when that sub-list exists and is non-empty.
        if (skillList != null && 0 < skillList.Count)
        {
            PreviewLabs.PlayerPrefs.SetInt(ActionlogResumeData.KeySkillLogCount, skillList.Count);

            for (int i = 0; i < DRTemporaryGameData.DRActionLogData.SkillDatas.Count; i++)
            {
                string key = i.ToString("D4");
                PreviewLabs.PlayerPrefs.SetLong(ActionlogResumeData.KeySkillWaveID + key, skillList[i].WaveId);
                PreviewLabs.PlayerPrefs.SetInt(ActionlogResumeData.KeySkillPosID + key, skillList[i].PosId);

                if (skillList[i].PlayerSkill != null)
                {
                    int playerCount = skillList[i].PlayerSkill.Count;
                    if (0 < playerCount)
                    {
                        PreviewLabs.PlayerPrefs.SetInt(ActionlogResumeData.KeySkillPlayerDataCount + key, playerCount);
                        for (int j = 0; j < playerCount; j++)
                        {
                            string dataKey = key + j.ToString("D4");
                            PreviewLabs.PlayerPrefs.SetLong(ActionlogResumeData.KeySkillPlayerPosID + dataKey, skillList[i].PlayerSkill[j].id);
                            PreviewLabs.PlayerPrefs.SetLong(ActionlogResumeData.KeySkillPlayerSkillID + dataKey, skillList[i].PlayerSkill[j].skill_id);
                            PreviewLabs.PlayerPrefs.SetInt(ActionlogResumeData.KeySkillPlayerSkillCount + dataKey, skillList[i].PlayerSkill[j].count);
                        }
                    }
                }

                if (skillList[i].EnemySkill!=null) { 
                int enemyCount = skillList[i].EnemySkill.Count;
                if (0 < enemyCount)
                {
                    PreviewLabs.PlayerPrefs.SetInt(ActionlogResumeData.KeySkillEnemyDataCount + key, enemyCount);
                    for (int j = 0; j < enemyCount; j++)
                    {
                        string dataKey = key + j.ToString("D4");
                        PreviewLabs.PlayerPrefs.SetLong(ActionlogResumeData.KeySkillEnemyPosID + dataKey, skillList[i].EnemySkill[j].id);
                        PreviewLabs.PlayerPrefs.SetLong(ActionlogResumeData.KeySkillEnemySkillID + dataKey, skillList[i].EnemySkill[j].skill_id);
                        PreviewLabs.PlayerPrefs.SetInt(ActionlogResumeData.KeySkillEnemySkillCount + dataKey, skillList[i].EnemySkill[j].count);
                    }
                }
                }
            }
        }

        // The defeat record is optional. KeyLoseIsSaveLog records whether it is present, so
        // LoadActionlog knows whether to rebuild it.
        DRTemporaryGameData.DRActionLogData.DRTempLoseData LoseData = DRTemporaryGameData.DRActionLogData.LoseData;
        if (LoseData != null)
        {
            PreviewLabs.PlayerPrefs.SetLong(ActionlogResumeData.KeyLoseGameOverRouteID, LoseData.GameOverRouteId);
            PreviewLabs.PlayerPrefs.SetLong(ActionlogResumeData.KeyLoseGameOverWaveID, LoseData.GameOverWaveId);
            PreviewLabs.PlayerPrefs.SetInt(ActionlogResumeData.KeyLoseKilledEnemyGridPos, LoseData.KilledEnemyGridPos);
            PreviewLabs.PlayerPrefs.SetInt(ActionlogResumeData.KeyLoseReason, (int)LoseData.Reason);
            PreviewLabs.PlayerPrefs.SetBool(ActionlogResumeData.KeyLoseIsSaveLog, true);
        }
        else
        {
            PreviewLabs.PlayerPrefs.SetBool(ActionlogResumeData.KeyLoseIsSaveLog, false);
        }
    }

    /// <summary>
    /// Stores each battle item slot's amount and cooldown. The slot count is written first so
    /// LoadBattleItem knows how many slot keys to read.
    /// </summary>
    private static void SaveBattleItem()
    {
        DRBattleItemManager battleItemManager = DRBattleItemManager.Inst;
        DRBattleItemCtrl[] battleItemCtrls = battleItemManager.RefBattleItemCtrls;
        int battleItemSlotLength = battleItemCtrls.Length;
        PreviewLabs.PlayerPrefs.SetInt(BattleItemResumeData.KeyBattleItemSlotCount, battleItemSlotLength);

        for (int ctrlIndex = 0; ctrlIndex < battleItemSlotLength; ctrlIndex++)
        {
            DRBattleItemCtrl battleItemCtrl = battleItemCtrls[ctrlIndex];
            // Two-digit padding gives suffixes 00 to 99, and the loader uses the same format.
            string key = ctrlIndex.ToString("D2");

            PreviewLabs.PlayerPrefs.SetInt(BattleItemResumeData.ItemSlotResumeData.KeyItemAmount + key, battleItemCtrl.ItemAmount);
            PreviewLabs.PlayerPrefs.SetFloat(BattleItemResumeData.ItemSlotResumeData.KeyCooldownDuration + key, battleItemCtrl.CooldownDuration);
        }
    }

    /// <summary>
    /// Generates a random 16-digit key and stores it in both the resume store and DRPlayerPrefs.
    /// DRPlayerPrefs is saved right away, so IsSameBattleResumeKey can compare the two copies
    /// later.
    /// </summary>
    private static void SaveBattleResumeKey()
    {
        string key = string.Empty;
        for (int i = 0; i < 16; i++)
        {
            // UnityEngine.Random.Range with integer bounds excludes the upper bound, so each
            // character is a digit from 0 to 9.
            key += UnityEngine.Random.Range(0, 10).ToString();
        }

        // The resume store only holds this key in memory until the caller flushes it, while
        // DRPlayerPrefs is saved on the next line.
        PreviewLabs.PlayerPrefs.SetString("BattleResumeKey", key);
        DRPlayerPrefs.SetString("BattleResumeKey", key);
        DRPlayerPrefs.Save();
    }

    /// <summary>
    /// Reads the snapshot file into the data objects and raises the pending-restore flags. It
    /// assumes Reset has already run, as Load ensures.
    /// </summary>
    private static void LoadData()
    {
        // With no file, nothing is read and the manager keeps the None state set by Reset.
        if (!PreviewLabs.PlayerPrefs.IsExists)
        {
            return;
        }

        // In-memory keys are cleared before LoadFile, so the readers below see only keys from the
        // file.
        PreviewLabs.PlayerPrefs.DeleteAll();
        PreviewLabs.PlayerPrefs.LoadFile();

        // The steal flag comes from the separate steal record and is read before the type check,
        // so it is set even when the file is a New one.
        IsResumeInvokedSteal = InvokedSteal = PreviewLabs.PlayerPrefs.InvokedSteal;

        // The type decides which readers run and which enemy blocks they expect, so it is read
        // before any of them.
        BattleResumeType = (DRConstant.BattleResumeType)PreviewLabs.PlayerPrefs.GetInt(WaveResumeData.KeyBattleResumeType);

        // ゲーム終了時はここでリターン
        if (BattleResumeType == DRConstant.BattleResumeType.New)
        {
            // A New file holds only the type and the key, so no data objects are built and no
            // flags are raised; IsResume stays false in this case.
            return;
        }

        // The readers run after the type is known because LoadEnemy chooses what to read from
        // BattleResumeType. LoadData itself reads PlayerData, EnemyData and WaveData right after
        // them, so these calls must come before the flag assignments.
        LoadWave();
        LoadPlayer();
        LoadEnemy();
        LoadGetItem();
        LoadSpecialClear();
        LoadActionlog();
        LoadBattleItem();

        IsResumeNowTournament = true;
        // The enemy introduction is replayed only for a WaveStart snapshot.
        IsResumeIntroductionEnemy = BattleResumeType == DRConstant.BattleResumeType.WaveStart;
        IsResumeSpecialClearCondition = true;
        IsResumeActionlog = true;
        IsResumePlayerActiveGauge = true;
        IsResumePlayerSkillGauge = true;
        // Fever is restored only when it was active with time left; IsFever true with a gauge of 0
        // leaves the flag false.
        IsResumePlayerFeverMode = PlayerData.IsFever && 0.0f < PlayerData.FeverTimeGauge;
        IsResumeEnemyHp = BattleResumeType == DRConstant.BattleResumeType.Deadline ||
                            BattleResumeType == DRConstant.BattleResumeType.Continue ||
                            BattleResumeType == DRConstant.BattleResumeType.GameOver ||
                            BattleResumeType == DRConstant.BattleResumeType.WaitPhase ||
                            BattleResumeType == DRConstant.BattleResumeType.Steal;
        IsResumeEnemySkill = BattleResumeType == DRConstant.BattleResumeType.Deadline ||
                            BattleResumeType == DRConstant.BattleResumeType.Continue ||
                            BattleResumeType == DRConstant.BattleResumeType.GameOver ||
                            BattleResumeType == DRConstant.BattleResumeType.WaitPhase ||
                            BattleResumeType == DRConstant.BattleResumeType.Steal;
        // A coop parent number of 0 or more means LoadEnemy found coop data; the default of -1
        // leaves this flag false.
        IsResumeEnemyCoopSkill = EnemyData.CoopParentMyNumber >= 0;

        // The black-curtain skill is restored only when its entry was loaded with non-negative
        // owner and skill IDs and the type is Deadline, WaitPhase or Steal.
        IsResumeEnemyBlackCurtainSkill = EnemyData.EnemyBlackCurtainData != null
                                        && EnemyData.EnemyBlackCurtainData.MyNumber >= 0
                                        && EnemyData.EnemyBlackCurtainData.SkillID >= 0
                                        && (BattleResumeType == DRConstant.BattleResumeType.Deadline
                            || BattleResumeType == DRConstant.BattleResumeType.WaitPhase
                            || BattleResumeType == DRConstant.BattleResumeType.Steal);

        IsResumeActiveSupportEnemy = EnemyData.IsActiveSupport;
        // The fever forced skill is marked for cancelling when no waiting enemy was set to it, and
        // only for the three types that save waiting skills; the helper-escape flag below works
        // the same way.
        IsResumeCancelEnemyFeverSkill = !EnemyData.IsSetFeverSkill &&
                                        (BattleResumeType == DRConstant.BattleResumeType.Deadline ||
                            BattleResumeType == DRConstant.BattleResumeType.WaitPhase ||
                            BattleResumeType == DRConstant.BattleResumeType.Steal);
        IsResumeCancelEnemyHelperEscapeSkill = !EnemyData.IsSetHelperEscapeSkill &&
                                        (BattleResumeType == DRConstant.BattleResumeType.Deadline ||
                            BattleResumeType == DRConstant.BattleResumeType.WaitPhase ||
                            BattleResumeType == DRConstant.BattleResumeType.Steal);
        // Continue and GameOver snapshots always mark forced skills for cancelling, independent of
        // the saved forced-skill flags.
        IsResumeCancelEnemyForceSetSkill = BattleResumeType == DRConstant.BattleResumeType.Continue ||
                                        BattleResumeType == DRConstant.BattleResumeType.GameOver;
        IsResumeHelperWave = WaveData.IsResumeHelperWave;
        IsResumeCreateHelperWave = WaveData.IsCreateHelperWave;
        IsResumePlayerSkill = true;
        IsResumeSupportEnemySkill = EnemyData.IsActiveSupport;
        // Positions are saved for every type except WaveStart, and these two flags follow the same
        // split.
        IsResumeBattleSchedule = BattleResumeType != DRConstant.BattleResumeType.WaveStart;
        IsResumeEnemyPosition = BattleResumeType != DRConstant.BattleResumeType.WaveStart;
        IsResumeGameOver = BattleResumeType == DRConstant.BattleResumeType.GameOver;
        // Pop enemies and their route movement are both restored only when the pop data holds at
        // least one unit.
        IsResumePopEnemy = 0 < EnemyData.PopEnemyResumeData.Units.Count;
        IsResumePopEnemyRouteMove = IsResumePopEnemy;
    }

    /// <summary>
    /// Rebuilds WaveData. BattleResumeType is read again from the key LoadData already used, so it
    /// gets the same value.
    /// </summary>
    private static void LoadWave()
    {
        BattleResumeType = (DRConstant.BattleResumeType)PreviewLabs.PlayerPrefs.GetInt(WaveResumeData.KeyBattleResumeType);
        int battleScheduleCount = PreviewLabs.PlayerPrefs.GetInt(WaveResumeData.KeyBattleScheduleLotCount);
        long[] battleScheduleLotArray = null;
        // With a count of 0 the array stays null, and the WaveResumeData constructor substitutes
        // an empty array.
        if (0 < battleScheduleCount)
        {
            battleScheduleLotArray = new long[battleScheduleCount];
            
            for (int i = 0; i < battleScheduleCount; i++)
            {
                // Elements are read under the array key followed by the plain index: the key plus
                // 0, then the key plus 1, and so on.
                battleScheduleLotArray[i] = PreviewLabs.PlayerPrefs.GetLong(WaveResumeData.KeyBattleScheduleLotArray + i.ToString());
            }
        }

        WaveData = new WaveResumeData(
                                    PreviewLabs.PlayerPrefs.GetInt(WaveResumeData.KeyNowTournament),
                                    PreviewLabs.PlayerPrefs.GetInt(WaveResumeData.KeyNowLoopCount),
                                    PreviewLabs.PlayerPrefs.GetFloat(WaveResumeData.KeyWaitBattleScheduleTime),
                                    battleScheduleLotArray,
                                    PreviewLabs.PlayerPrefs.GetBool(WaveResumeData.KeyIsResumeHelperWave),
                                    PreviewLabs.PlayerPrefs.GetBool(WaveResumeData.KeyIsCreateHelperWave));
    }


    /// <summary>
    /// Rebuilds PlayerData. The thirteen per-slot arrays are always six long and are filled by
    /// reading each array key with the slot index appended; scalar values and dictionaries are read
    /// directly into the constructor call.
    /// </summary>
    private static void LoadPlayer()
    {
        float[] activeGauge = new float[6];
        bool[] activeFlag = new bool[6];
        float[] skillGauge = new float[6];
        float[] shieldBaseTime = new float[6];
        float[] shieldRemainTime = new float[6];
        float[] shieldReduceRatio = new float[6];
        float[] shieldPositionX = new float[6];
        float[] powerUpValue = new float[6];
        float[] powerUpBaseTime = new float[6];
        bool[] isPowerUpWeakness = new bool[6];
        float[] powerUpRemainTime = new float[6];
        float[] bindRemainingTime = new float[6];
        float[] bindMaxTime = new float[6];

        for (int i = 0; i < 6; i++)
        {
            string key = i.ToString();
            activeGauge[i] = PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyActiveGauge + key);
            activeFlag[i] = PreviewLabs.PlayerPrefs.GetBool(PlayerResumeData.KeyActiveFlag + key);
            skillGauge[i] = PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeySkillGauge + key);
            shieldBaseTime[i] = PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyShieldBaseTime + key);
            shieldRemainTime[i] = PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyShieldRemainTime + key);
            shieldReduceRatio[i] = PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyShieldReduceRatio + key);
            shieldPositionX[i] = PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyShieldPositionX + key);
            powerUpValue[i] = PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyPowerUpValue + key);
            powerUpBaseTime[i] = PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyPowerUpBaseTime + key);
            isPowerUpWeakness[i] = PreviewLabs.PlayerPrefs.GetBool(PlayerResumeData.KeyPowerUpWeekness + key);
            powerUpRemainTime[i] = PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyPowerUpRemainTime + key);
            bindRemainingTime[i] = PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyBindRemainingTime + key);
            bindMaxTime[i] = PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyBindMaxTime + key);
        }

        SlowPlayerResumeData slowPlayerData = LoadSlowPlayer();
        DecreaseShotChangeTimeResumeData decreaseShotChangeTimeData = LoadDecreaseShotChangeTime();

        // The argument order must match the PlayerResumeData constructor parameter by parameter.
        // Many neighbouring parameters share the float type, so a swapped pair would still compile
        // and silently load the wrong values.
        PlayerData = new PlayerResumeData(PreviewLabs.PlayerPrefs.GetInt(PlayerResumeData.KeyHp),
                                            activeGauge,
                                            activeFlag,
                                            skillGauge,
                                            shieldBaseTime,
                                            shieldRemainTime,
                                            shieldReduceRatio,
                                            shieldPositionX,
                                            PreviewLabs.PlayerPrefs.GetInt(PlayerResumeData.KeyComboCount),
                                            PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyComboRemainTime),
                                            PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyComboDecreaseStayTime),
                                            PreviewLabs.PlayerPrefs.GetBool(PlayerResumeData.KeyIsFever),
                                            PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyFeverTimeGauge),
                                            PreviewLabs.PlayerPrefs.GetInt(PlayerResumeData.KeyFeverActivePlayerID),
                                            powerUpValue,
                                            powerUpBaseTime,
                                            isPowerUpWeakness,
                                            powerUpRemainTime,
                                            PreviewLabs.PlayerPrefs.GetInt(PlayerResumeData.KeyExp),
                                            PreviewLabs.PlayerPrefs.GetInt(PlayerResumeData.KeyContinueCount),
                                            PreviewLabs.PlayerPrefs.GetLong(PlayerResumeData.KeyElapsedTicks),
                                            PreviewLabs.PlayerPrefs.GetBool(PlayerResumeData.KeyAlreadyStolen),
                                            PreviewLabs.PlayerPrefs.GetDictionary<int, int>(PlayerResumeData.KeyShotConversionUsedNumInQuest),
                                            PreviewLabs.PlayerPrefs.GetDictionary<int, int>(PlayerResumeData.KeyShotConversionUsedNumAtWave),
                                            PreviewLabs.PlayerPrefs.GetDictionary<int, int>(PlayerResumeData.KeyEnduranceCounts),
                                            PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyEnduranceIconPositionX),
                                            bindRemainingTime,
                                            bindMaxTime,
                                            PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyUnbindRemainingTime),
                                            PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyUnbindMaxTime),
                                            PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyUnbindTimeIconPositionX),
                                            PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyElementCounterShieldRemainingTime),
                                            PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyElementCounterShieldMaxTime),
                                            PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyElementCounterShieldIconPositionX),
                                            PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyIncreaseWaitTimeRemainingTime),
                                            PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyIncreaseWaitTimeEffectTime),
                                            PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyIncreaseWaitTimeIncreaseTime),
                                            PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyIncreaseWaitTimePositionX),
                                            slowPlayerData,
                                            decreaseShotChangeTimeData);
    }

    /// <summary>
    /// Reads the four slow-debuff keys written by SaveSlowPlayer into one record.
    /// </summary>
    private static SlowPlayerResumeData LoadSlowPlayer()
    {
        float maxTime = PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeySlowPlayerMaxTime);
        float remainingTime = PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeySlowPlayerRemainingTime);
        float iconPositionX = PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeySlowPlayerIconPositionX);
        float rate = PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeySlowPlayerRate);

        return new SlowPlayerResumeData(
            maxTime,
            remainingTime,
            iconPositionX,
            rate);
    }

    /// <summary>
    /// Reads the four shot-change-time keys written by SaveDecreaseShotChangeTime into one record.
    /// </summary>
    private static DecreaseShotChangeTimeResumeData LoadDecreaseShotChangeTime()
    {
        float maxTime = PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyDecreaseShotChangeTimeMaxTime);
        float remainingTime = PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyDecreaseShotChangeTimeRemainingTime);
        float iconPositionX = PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyDecreaseShotChangeTimeIconPositionX);
        float shotTime = PreviewLabs.PlayerPrefs.GetFloat(PlayerResumeData.KeyDecreaseShotChangeTimeShotTime);

        return new DecreaseShotChangeTimeResumeData(
            maxTime,
            remainingTime,
            iconPositionX,
            shotTime);
    }

    /// <summary>
    /// Rebuilds EnemyData using the same type conditions and key formats as SaveEnemy. Per-enemy
    /// entries come first, then the support enemy and the pop enemies, and finally the shared
    /// shield, shield-break, defense-down, skill, coop, forced-skill and black-curtain entries.
    /// </summary>
    private static void LoadEnemy()
    {
        // The stored enemy count doubles as the list capacity for EnemyResumeData.
        int enemyCount = PreviewLabs.PlayerPrefs.GetInt(EnemyResumeData.KeyEnemyDataCount);
        EnemyData = new EnemyResumeData(enemyCount);

        for (int i = 0; i < enemyCount; i++)
        {
            string key = i.ToString("D3");

            // These are the values kept when a block is skipped for this type: ability ID -1, use
            // index -1, position 0,0 and null lot lists.
            long enemyActiveId = -1;
            int useAbilityId = -1;
            float posx = 0.0f;
            float posz = 0.0f;
            List<long> abilityId = null;
            List<int> abilityArray = null;
            List<int> countArray = null;

            // Only these three types store a waiting ability ID per enemy.
            if (BattleResumeType == DRConstant.BattleResumeType.WaitPhase ||
                        BattleResumeType == DRConstant.BattleResumeType.Deadline ||
                        BattleResumeType == DRConstant.BattleResumeType.Steal)
            {
                enemyActiveId = PreviewLabs.PlayerPrefs.GetLong(EnemyResumeData.KeyAbilityID + key);
            }

            if (BattleResumeType != DRConstant.BattleResumeType.WaveStart)
            {
                useAbilityId = PreviewLabs.PlayerPrefs.GetInt(EnemyResumeData.KeyUseAbilityIndex + key);
                int lotCount = PreviewLabs.PlayerPrefs.GetInt(EnemyResumeData.KeyAbilityLotCount + key);
                // Lot lists are built only for a positive count. Otherwise they stay null, and
                // AddEnemyResumeData stores null arrays for this enemy.
                if (0 < lotCount)
                {
                    abilityId = new List<long>(lotCount);
                    abilityArray = new List<int>(lotCount);
                    countArray = new List<int>(lotCount);

                    for (int j = 0; j < lotCount; j++)
                    {
                        string lotKey = key + j.ToString("D3");
                        abilityId.Add(PreviewLabs.PlayerPrefs.GetLong(EnemyResumeData.KeyLotAbilityID + lotKey));
                        abilityArray.Add(PreviewLabs.PlayerPrefs.GetInt(EnemyResumeData.KeyLotPriority + lotKey));
                        countArray.Add(PreviewLabs.PlayerPrefs.GetInt(EnemyResumeData.KeyLotCount + lotKey));
                    }
                }

                posx = PreviewLabs.PlayerPrefs.GetFloat(EnemyResumeData.KeyPosX + key);
                posz = PreviewLabs.PlayerPrefs.GetFloat(EnemyResumeData.KeyPosZ + key);
            }

            // Every enemy adds one value to each parallel list, so index i refers to the same
            // enemy across all of them.
            EnemyData.AddEnemyResumeData(
                PreviewLabs.PlayerPrefs.GetInt(EnemyResumeData.KeyMyNumber + key),
                PreviewLabs.PlayerPrefs.GetInt(EnemyResumeData.KeyHp + key),
                posx,
                posz,
                enemyActiveId,
                useAbilityId,
                abilityId,
                abilityArray,
                countArray,
                PreviewLabs.PlayerPrefs.GetBool(EnemyResumeData.KeyIsBossHelper + key),
                PreviewLabs.PlayerPrefs.GetInt(EnemyResumeData.KeyElement + key));
        }

        // The support values are stored for every type, so they are read without a type check.
        EnemyData.SetSupportEnemyResumeData(
            PreviewLabs.PlayerPrefs.GetBool(EnemyResumeData.KeyIsActiveSupport),
            PreviewLabs.PlayerPrefs.GetInt(EnemyResumeData.KeyActiveSupportEnemyHp),
            PreviewLabs.PlayerPrefs.GetInt(EnemyResumeData.KeyReserveSupportCount));

        // The type is passed to the pop loader, just as SaveEnemy passed it to the pop saver.
        EnemyData.PopEnemyResumeData.LoadResumeData(BattleResumeType);

        if (BattleResumeType == DRConstant.BattleResumeType.Continue ||
                    BattleResumeType == DRConstant.BattleResumeType.Deadline ||
                    BattleResumeType == DRConstant.BattleResumeType.GameOver ||
                    BattleResumeType == DRConstant.BattleResumeType.WaitPhase ||
                    BattleResumeType == DRConstant.BattleResumeType.Steal)
        {
            int shieldCount = PreviewLabs.PlayerPrefs.GetInt(EnemyResumeData.KeyShieldCount);
            if (0 < shieldCount)
            {
                for (int i = 0; i < shieldCount; i++)
                {
                    string key = i.ToString();
                    EnemyData.AddEnemyShieldResumeData(
                        PreviewLabs.PlayerPrefs.GetInt(EnemyResumeData.EnemyShieldResumeData.KeyMyNumber + key),
                        PreviewLabs.PlayerPrefs.GetInt(EnemyResumeData.EnemyShieldResumeData.KeyShieldElement + key),
                        PreviewLabs.PlayerPrefs.GetFloat(EnemyResumeData.EnemyShieldResumeData.KeyShieldBaseTime + key),
                        PreviewLabs.PlayerPrefs.GetFloat(EnemyResumeData.EnemyShieldResumeData.KeyShieldRemainTime + key),
                        PreviewLabs.PlayerPrefs.GetFloat(EnemyResumeData.EnemyShieldResumeData.KeyShieldReduceRatio + key));
                }
            }

            // Break entries are read without a separate positive-count guard; a count of 0 simply
            // skips the loop.
            int shieldActionCount = PreviewLabs.PlayerPrefs.GetInt(EnemyResumeData.KeyShieldEffectCount);
            for (int j = 0; j < shieldActionCount; j++)
            {
                string key = j.ToString();
                EnemyData.AddEnemyShieldEffectResumeData(
                    PreviewLabs.PlayerPrefs.GetInt(EnemyResumeData.EnemyShieldEffectResumeData.KeyMyNumber + key),
                    PreviewLabs.PlayerPrefs.GetFloat(EnemyResumeData.EnemyShieldEffectResumeData.KeyRemainingTime + key));
            }

            int defenseDownCount = PreviewLabs.PlayerPrefs.GetInt(EnemyResumeData.KeyDefenseDownCount);
            if (0 < defenseDownCount)
            {
                for (int i = 0; i < defenseDownCount; i++)
                {
                    string key = i.ToString();
                    EnemyData.AddEnemyDefenseDownResumeData(
                        PreviewLabs.PlayerPrefs.GetInt(EnemyResumeData.EnemyDefenseDownResumeData.KeyMyNumber + key),
                        PreviewLabs.PlayerPrefs.GetFloat(EnemyResumeData.EnemyDefenseDownResumeData.KeyDefenseDownBaseTime + key),
                        PreviewLabs.PlayerPrefs.GetFloat(EnemyResumeData.EnemyDefenseDownResumeData.KeyDefenseDownRemainTime + key),
                        PreviewLabs.PlayerPrefs.GetFloat(EnemyResumeData.EnemyDefenseDownResumeData.KeyDefenseDownRatio + key));
                }
            }
        }

        // Waiting skills, coop data, forced skills and the black curtain are read only for the
        // three types that SaveEnemy writes them for.
        if (BattleResumeType == DRConstant.BattleResumeType.WaitPhase ||
                    BattleResumeType == DRConstant.BattleResumeType.Deadline ||
                    BattleResumeType == DRConstant.BattleResumeType.Steal)
        {
            int skillCount = PreviewLabs.PlayerPrefs.GetInt(EnemyResumeData.KeySkillCount);
            if (0 < skillCount)
            {
                for (int i = 0; i < skillCount; i++)
                {
                    string key = i.ToString();
                    EnemyData.AddEnemySkillResumeData(
                        PreviewLabs.PlayerPrefs.GetInt(EnemyResumeData.EnemySkillResumeData.KeyMyNumber + key),
                        PreviewLabs.PlayerPrefs.GetLong(EnemyResumeData.EnemySkillResumeData.KeySkillID + key),
                        PreviewLabs.PlayerPrefs.GetFloat(EnemyResumeData.EnemySkillResumeData.KeySkillBaseTime + key),
                        PreviewLabs.PlayerPrefs.GetFloat(EnemyResumeData.EnemySkillResumeData.KeySkillRemainTime + key));
                }

                // 協力スキル情報の取得
                int parentMyNumber = PreviewLabs.PlayerPrefs.GetInt(EnemyResumeData.KeyCoopParentMyNumber);
                // Coop data is read only when at least one skill entry exists, and then only for a
                // non-negative parent number.
                if (0 <= parentMyNumber)
                {
                    int coopCnt = PreviewLabs.PlayerPrefs.GetInt(EnemyResumeData.KeyCoopMemberCount);
                    List<int> coopMemberMyNumber = new List<int>(coopCnt);

                    for (int i = 0; i < coopCnt; i++)
                    {
                        coopMemberMyNumber.Add(PreviewLabs.PlayerPrefs.GetInt(EnemyResumeData.KeyCoopMemberMyNumber + i.ToString()));
                    }

                    EnemyData.SetEnemyCoopSkillResumeData(parentMyNumber, coopMemberMyNumber);
                }
            }

            // 強制スキル情報の取得
            EnemyData.SetEnemyForceSkillResumeData(
                PreviewLabs.PlayerPrefs.GetBool(EnemyResumeData.KeyIsSetFeverSkill),
                PreviewLabs.PlayerPrefs.GetBool(EnemyResumeData.KeyIsSetHelperEscapeSkill));

            // ブラックカーテン情報
            if (PreviewLabs.PlayerPrefs.HasKey(EnemyResumeData.EnemyBlackCurtainSkillResumeData.KeyMyNumber))
            {
                // The black-curtain entry is read only when its owner key exists in the loaded
                // file; otherwise EnemyBlackCurtainData stays null.
                EnemyData.SetEnemyBlackCurtainSkillResumeData(
                    PreviewLabs.PlayerPrefs.GetInt(EnemyResumeData.EnemyBlackCurtainSkillResumeData.KeyMyNumber),
                    PreviewLabs.PlayerPrefs.GetLong(EnemyResumeData.EnemyBlackCurtainSkillResumeData.KeySkillID),
                    PreviewLabs.PlayerPrefs.GetFloat(EnemyResumeData.EnemyBlackCurtainSkillResumeData.KeySkillActTime));
            }
        }
    }

    /// <summary>
    /// Rebuilds GetItemData from the three stored counts, reading each drop type with its own
    /// unpadded index as SaveGetItem wrote it.
    /// </summary>
    private static void LoadGetItem()
    {
        int unitCount = PreviewLabs.PlayerPrefs.GetInt(GetItemResumeData.KeyDropUnitCount);
        int equipCount = PreviewLabs.PlayerPrefs.GetInt(GetItemResumeData.KeyDropEquipCount);
        int itemCount = PreviewLabs.PlayerPrefs.GetInt(GetItemResumeData.KeyDropItemCount);

        // The counts are passed to the constructor and also drive the three loops, so UnitCount,
        // EquipCount and ItemCount match the number of entries added.
        GetItemData = new GetItemResumeData(PreviewLabs.PlayerPrefs.GetInt(GetItemResumeData.KeyGoldCount), unitCount, equipCount, itemCount);

        for (int i = 0; i < unitCount; i++)
        {
            string key = i.ToString();
            GetItemData.AddUnitDropResumeData(
                PreviewLabs.PlayerPrefs.GetInt(GetItemResumeData.UnitDropResumeData.KeyUnitSortID + key),
                PreviewLabs.PlayerPrefs.GetLong(GetItemResumeData.UnitDropResumeData.KeyUnitID + key),
                PreviewLabs.PlayerPrefs.GetBool(GetItemResumeData.UnitDropResumeData.KeyUnitIsDoping + key),
                PreviewLabs.PlayerPrefs.GetLong(GetItemResumeData.UnitDropResumeData.KeyUnitDropEnemyID + key));
        }

        for (int i = 0; i < equipCount; i++)
        {
            string key = i.ToString();
            GetItemData.AddEquipDropResumeData(
                PreviewLabs.PlayerPrefs.GetInt(GetItemResumeData.EquipDropResumeData.KeyEquipSortID + key),
                PreviewLabs.PlayerPrefs.GetLong(GetItemResumeData.EquipDropResumeData.KeyEquipID + key),
                PreviewLabs.PlayerPrefs.GetLong(GetItemResumeData.EquipDropResumeData.KeyEquipDropEnemyID + key));
        }

        for (int i = 0; i < itemCount; i++)
        {
            string key = i.ToString();
            GetItemData.AddItemDropResumeData(
                PreviewLabs.PlayerPrefs.GetInt(GetItemResumeData.ItemDropResumeData.KeyItemSortID + key),
                PreviewLabs.PlayerPrefs.GetLong(GetItemResumeData.ItemDropResumeData.KeyItemID + key),
                PreviewLabs.PlayerPrefs.GetLong(GetItemResumeData.ItemDropResumeData.KeyItemDropEnemyID + key));
        }
    }

    private static void LoadSpecialClear()
    {
        SpecialClearData = new SpecialClearResumeData(
            PreviewLabs.PlayerPrefs.GetBool(SpecialClearResumeData.KeyNoSkill),
            PreviewLabs.PlayerPrefs.GetBool(SpecialClearResumeData.KeyNoDamage),
            PreviewLabs.PlayerPrefs.GetBool(SpecialClearResumeData.KeyNoDeadline),
            PreviewLabs.PlayerPrefs.GetBool(SpecialClearResumeData.KeyNoContinue),
            PreviewLabs.PlayerPrefs.GetBool(SpecialClearResumeData.KeyNoBattleItem));
    }

    /// <summary>
    /// Rebuilds the temporary action log in place. ClearTempActionLog runs first, and the rows
    /// below are then appended to the log's lists with Add.
    /// </summary>
    private static void LoadActionlog()
    {
        DRTemporaryGameData.DRActionLogData.ClearTempActionLog();

        //プレイヤー(自陣)の処理データ
        int playerDataCount = PreviewLabs.PlayerPrefs.GetInt(ActionlogResumeData.KeyPlayerLogCount);
        if (0 < playerDataCount)
        {
            for (int i = 0; i < playerDataCount; i++)
            {
                string key = i.ToString("D4");
                DRTemporaryGameData.DRActionLogData.DRTempPlayerData data = new DRTemporaryGameData.DRActionLogData.DRTempPlayerData(0);

                data.WaveId = PreviewLabs.PlayerPrefs.GetLong(ActionlogResumeData.KeyPlayerWaveID + key);
                data.DamageFromEnemy = PreviewLabs.PlayerPrefs.GetInt(ActionlogResumeData.KeyPlayerDamageFromEnemy + key);
                data.DeadLineNum = PreviewLabs.PlayerPrefs.GetInt(ActionlogResumeData.KeyPlayerDeadlineNum + key);
                data.ContinueNum = PreviewLabs.PlayerPrefs.GetInt(ActionlogResumeData.KeyPlayerContinueNum + key);
                data.WaveEndHP = PreviewLabs.PlayerPrefs.GetInt(ActionlogResumeData.KeyPlayerWaveEndHp + key);
                data.IsFever = PreviewLabs.PlayerPrefs.GetBool(ActionlogResumeData.KeyPlayerIsFever + key);

                // Six skill-damage entries are read per player row, into the list that the row's
                // constructor provides.
                for (int j = 0; j < 6; j++)
                {
                    string skillKey = key + j.ToString();
                    data.SkillDamageList[j].UnitId = PreviewLabs.PlayerPrefs.GetInt(ActionlogResumeData.KeyPlayerUnitID + skillKey);
                    data.SkillDamageList[j].SkillDamage = PreviewLabs.PlayerPrefs.GetInt(ActionlogResumeData.KeyPlayerSkillDamage + skillKey);
                }

                DRTemporaryGameData.DRActionLogData.PlayerDatas.Add(data);
            }
        }

        //使用タイムデータ
        int unitDataCount = PreviewLabs.PlayerPrefs.GetInt(ActionlogResumeData.KeyUnitCount);
        if (0 < unitDataCount)
        {
            for (int i = 0; i < unitDataCount; i++)
            {
                // Unit rows use unpadded indices, as SaveActionlog wrote them.
                string key = i.ToString();
                DRTemporaryGameData.DRActionLogData.DRTempUnitData data = new DRTemporaryGameData.DRActionLogData.DRTempUnitData(0);

                data.UnitId = PreviewLabs.PlayerPrefs.GetLong(ActionlogResumeData.KeyUnitID + key);
                data.UsedTime = PreviewLabs.PlayerPrefs.GetDouble(ActionlogResumeData.KeyUnitUsedTime + key);

                DRTemporaryGameData.DRActionLogData.UnitDatas.Add(data);
            }
        }

        //敵の被弾データ
        int enemyDataCount = PreviewLabs.PlayerPrefs.GetInt(ActionlogResumeData.KeyEnemyLogCount);
        if (0 < enemyDataCount)
        {
            for (int i = 0; i < enemyDataCount; i++)
            {
                string key = i.ToString("D4");
                DRTemporaryGameData.DRActionLogData.DRTempEnemyData data = new DRTemporaryGameData.DRActionLogData.DRTempEnemyData(0);

                data.WaveId = PreviewLabs.PlayerPrefs.GetLong(ActionlogResumeData.KeyEnemyWaveID + key);

                // Enemy damage entries use the row index and the entry index, both four-digit
                // padded, as in SaveActionlog.
                int subDataCount = PreviewLabs.PlayerPrefs.GetInt(ActionlogResumeData.KeyEnemyDataCount + key);
                if (0 < subDataCount)
                {
                    for (int j = 0; j < subDataCount; j++)
                    {
                        string subKey = key + j.ToString("D4");
                        RequestActionLog.Wave_enemy subData = new RequestActionLog.Wave_enemy();
                        subData.damage = PreviewLabs.PlayerPrefs.GetInt(ActionlogResumeData.KeyEnemyDamage + subKey);
                        subData.enemy_grid = PreviewLabs.PlayerPrefs.GetInt(ActionlogResumeData.KeyEnemyGrid + subKey);

                        data.Damage.Add(subData);
                    }
                }

                DRTemporaryGameData.DRActionLogData.EnemyDatas.Add(data);
            }
        }

        //スキル処理データ
        int skillDataCount = PreviewLabs.PlayerPrefs.GetInt(ActionlogResumeData.KeySkillLogCount);
        if (0 < skillDataCount)
        {
            for (int i = 0; i < skillDataCount; i++)
            {
                string key = i.ToString("D4");
                DRTemporaryGameData.DRActionLogData.DRTempSkillData data = new DRTemporaryGameData.DRActionLogData.DRTempSkillData(0, 0);

                data.WaveId = PreviewLabs.PlayerPrefs.GetLong(ActionlogResumeData.KeySkillWaveID + key);
                data.PosId = PreviewLabs.PlayerPrefs.GetInt(ActionlogResumeData.KeySkillPosID + key);

                // Player and enemy skill sub-lists are read only for a positive stored count.
                int skillPlayerDataCount = PreviewLabs.PlayerPrefs.GetInt(ActionlogResumeData.KeySkillPlayerDataCount + key);
                if (0 < skillPlayerDataCount)
                {
                    for (int j = 0; j < skillPlayerDataCount; j++)
                    {
                        string subKey = key + j.ToString("D4");
                        RequestActionLog.Wave subData = new RequestActionLog.Wave();
                        subData.id = PreviewLabs.PlayerPrefs.GetLong(ActionlogResumeData.KeySkillPlayerPosID + subKey);
                        subData.skill_id = PreviewLabs.PlayerPrefs.GetLong(ActionlogResumeData.KeySkillPlayerSkillID + subKey);
                        subData.count = PreviewLabs.PlayerPrefs.GetInt(ActionlogResumeData.KeySkillPlayerSkillCount + subKey);

                        data.PlayerSkill.Add(subData);
                    }
                }

                int skillEnemyDataCount = PreviewLabs.PlayerPrefs.GetInt(ActionlogResumeData.KeySkillEnemyDataCount + key);
                if (0 < skillEnemyDataCount)
                {
                    for (int j = 0; j < skillEnemyDataCount; j++)
                    {
                        string subKey = key + j.ToString("D4");
                        RequestActionLog.Wave subData = new RequestActionLog.Wave();
                        subData.id = PreviewLabs.PlayerPrefs.GetLong(ActionlogResumeData.KeySkillEnemyPosID + subKey);
                        subData.skill_id = PreviewLabs.PlayerPrefs.GetLong(ActionlogResumeData.KeySkillEnemySkillID + subKey);
                        subData.count = PreviewLabs.PlayerPrefs.GetInt(ActionlogResumeData.KeySkillEnemySkillCount + subKey);

                        data.EnemySkill.Add(subData);
                    }
                }

                DRTemporaryGameData.DRActionLogData.SkillDatas.Add(data);
            }
        }

        // The defeat record is rebuilt only when the save marked it as present; otherwise LoseData
        // is left as ClearTempActionLog left it.
        bool isSave = PreviewLabs.PlayerPrefs.GetBool(ActionlogResumeData.KeyLoseIsSaveLog);

        if (isSave)
        {
            DRTemporaryGameData.DRActionLogData.LoseData = new DRTemporaryGameData.DRActionLogData.DRTempLoseData(0)
            {
                GameOverRouteId = PreviewLabs.PlayerPrefs.GetLong(ActionlogResumeData.KeyLoseGameOverRouteID),
                GameOverWaveId = PreviewLabs.PlayerPrefs.GetLong(ActionlogResumeData.KeyLoseGameOverWaveID),
                KilledEnemyGridPos = PreviewLabs.PlayerPrefs.GetInt(ActionlogResumeData.KeyLoseKilledEnemyGridPos),
                Reason = (RequestActionLog.ReasonOFDeath)PreviewLabs.PlayerPrefs.GetInt(ActionlogResumeData.KeyLoseReason)
            };
        }
    }

    /// <summary>
    /// Rebuilds BattleItemData with one slot record per stored slot, in slot-index order.
    /// </summary>
    private static void LoadBattleItem()
    {
        int battleItemSlotLength = PreviewLabs.PlayerPrefs.GetInt(BattleItemResumeData.KeyBattleItemSlotCount);
        BattleItemData = new BattleItemResumeData(battleItemSlotLength);

        for (int ctrlIndex = 0; ctrlIndex < battleItemSlotLength; ctrlIndex++)
        {
            string key = ctrlIndex.ToString("D2");
            int itemAmount = PreviewLabs.PlayerPrefs.GetInt(BattleItemResumeData.ItemSlotResumeData.KeyItemAmount + key);
            float cooldownDuration = PreviewLabs.PlayerPrefs.GetFloat(BattleItemResumeData.ItemSlotResumeData.KeyCooldownDuration + key);

            BattleItemData.AddBattleItemSlotData(itemAmount, cooldownDuration);
        }
    }

    #region ウェーブ情報用データ
    /// <summary>
    /// Read-only wave snapshot built by LoadWave. Its key constants are also used by SaveWave and
    /// CreateFile.
    /// </summary>
    public class WaveResumeData
    {
        public WaveResumeData(int nowTournament, int nowLoopCount, float nextBs, long[] bsLot, bool isResumeHlpWv, bool isCreateHlpWv)
        {
            NowTournament = nowTournament;
            NowLoopCount = nowLoopCount;
            WaitBattleScheduleTime = nextBs;
            // A null lottery array becomes an empty one, so readers can use Length without a null
            // check.
            BattleScheduleLotArray = bsLot == null ? new long[0] : bsLot;
            IsResumeHelperWave = isResumeHlpWv;
            IsCreateHelperWave = isCreateHlpWv;
        }

        #region プロパティ
        public int NowTournament { get; private set; }
        public int NowLoopCount { get; private set; }
        public float WaitBattleScheduleTime { get; private set; }
        public long[] BattleScheduleLotArray { get; private set; }
        public bool IsResumeHelperWave { get; private set; }
        public bool IsCreateHelperWave { get; private set; }
        #endregion

        #region 保存用キー
        /// <summary>
        /// Every key string here shares one store with the others and is extended with numeric
        /// suffixes, so a new key must not equal an existing key with digits added. Changing a
        /// string means existing files no longer supply a value under it.
        /// </summary>
        public const string KeyNowTournament = "wNT";
        public const string KeyNowLoopCount = "WNL";
        public const string KeyWaitBattleScheduleTime = "wBST";
        public const string KeyBattleScheduleLotArray = "wBSL";
        public const string KeyIsResumeHelperWave = "wRHW";
        public const string KeyIsCreateHelperWave = "wCHW";
        public const string KeyBattleScheduleLotCount = "wBSLC";
        public const string KeyBattleResumeType = "wBRT";
        #endregion
    }
    #endregion

    #region プレイヤー情報用データ
    /// <summary>
    /// Read-only player snapshot built by LoadPlayer. The arrays and dictionaries are held as
    /// passed in, and each array holds six slot values when built by LoadPlayer.
    /// </summary>
    public class PlayerResumeData
    {
        public PlayerResumeData(int hp,
                                float[] activeGauge,
                                bool[] isAct,
                                float[] skillGauge,
                                float[] shieldBaseTime,
                                float[] shieldRemainTime,
                                float[] shieldReduceRatio,
                                float[] shieldPositionX,
                                int combo,
                                float comboRemainTime,
                                float comboDecreaseStayTime,
                                bool isFever,
                                float feverTime,
                                int activePlayerId,
                                float[] powerUpValue,
                                float[] powerUpBaseTime,
                                bool[] isPowerUpWeakness,
                                float[] powerUpRemainTime,
                                int exp,
                                int continueCount,
                                long elapsedTicks,
                                bool alreadyStolen,
                                IDictionary<int, int> shotConversionUsedNumInQuest,
                                IDictionary<int, int> shotConversionUsedNumAtWave,
                                IDictionary<int, int> enduranceCounts,
                                float enduranceIconPositionX,
                                float[] bindRemainingTime,
                                float[] bindMaxTime,
                                float unbindRemainingTime,
                                float unbindMaxTime,
                                float unbindTimeIconPositionX,
                                float elementCounterShieldRemainingTime,
                                float elementCounterShieldMaxTime,
                                float elementCounterShieldTimeIconPositionX,
                                float increaseWaitTimeRemainingTime,
                                float increaseWaitTimeEffectTime,
                                float increaseWaitTimeIncreaseTime,
                                float increaseWaitTimePositionX,
                                SlowPlayerResumeData slowPlayerData,
                                DecreaseShotChangeTimeResumeData decreaseShotChangeTimeData)
        {
            Hp = hp;
            ActiveGaugeArray = activeGauge;
            IsActiveFlagArray = isAct;
            SkillGaugeArray = skillGauge;
            ShieldBaseTime = shieldBaseTime;
            ShieldRemainTime = shieldRemainTime;
            ShieldReduceRatio = shieldReduceRatio;
            ShieldPositionX = shieldPositionX;
            ComboCount = combo;
            ComboRemainTime = comboRemainTime;
            ComboDecreaseStayTime = comboDecreaseStayTime;
            IsFever = isFever;
            FeverTimeGauge = feverTime;
            FeverActivePlayerID = activePlayerId;
            PowerUpValue = powerUpValue;
            PowerUpBaseTime = powerUpBaseTime;
            IsPowerUpWeakness = isPowerUpWeakness;
            PowerUpRemainTime = powerUpRemainTime;
            Exp = exp;
            ContinueCount = continueCount;
            ElapsedTicks = elapsedTicks;
            AlreadyStolen = alreadyStolen;
            ShotConversionUsedNumInQuest = shotConversionUsedNumInQuest;
            ShotConversionUsedNumAtWave = shotConversionUsedNumAtWave;
            EnduranceCounts = enduranceCounts;
            EnduranceIconPositionX = enduranceIconPositionX;
            BindRemainingTime = bindRemainingTime;
            BindMaxTime = bindMaxTime;
            UnbindRemainingTime = unbindRemainingTime;
            UnbindMaxTime = unbindMaxTime;
            UnbindTimeIconPositionX = unbindTimeIconPositionX;
            ElementCounterShieldRemainingTime = elementCounterShieldRemainingTime;
            ElementCounterShieldMaxTime = elementCounterShieldMaxTime;
            ElementCounterShieldIconPositionX = elementCounterShieldTimeIconPositionX;
            IncreaseWaitTimeRemainingTime = increaseWaitTimeRemainingTime;
            IncreaseWaitTimeEffectTime = increaseWaitTimeEffectTime;
            IncreaseWaitTimeIncreaseTime = increaseWaitTimeIncreaseTime;
            IncreaseWaitTimePositionX = increaseWaitTimePositionX;
            SlowPlayerData = slowPlayerData;
            DecreaseShotChangeTimeData = decreaseShotChangeTimeData;
        }

        #region プロパティ
        public int Hp { get; private set; }
        public float[] ActiveGaugeArray { get; private set; }
        public bool[] IsActiveFlagArray { get; private set; }
        public float[] SkillGaugeArray { get; private set; }
        public float[] ShieldBaseTime { get; private set; }
        public float[] ShieldRemainTime { get; private set; }
        public float[] ShieldReduceRatio { get; private set; }
        public float[] ShieldPositionX { get; private set; }
        public int ComboCount { get; private set; }
        public float ComboRemainTime { get; private set; }
        public float ComboDecreaseStayTime { get; private set; }
        public bool IsFever { get; private set; }
        public float FeverTimeGauge { get; private set; }
        public int FeverActivePlayerID { get; private set; }
        public float[] PowerUpValue { get; private set; }
        public float[] PowerUpBaseTime { get; private set; }
        public bool[] IsPowerUpWeakness { get; private set; }
        public float[] PowerUpRemainTime { get; private set; }
        public int Exp { get; private set; }
        public int ContinueCount { get; private set; }
        public long ElapsedTicks { get; private set; }
        public bool AlreadyStolen { get; private set; }
        public IDictionary<int, int> ShotConversionUsedNumInQuest { get; private set; }
        public IDictionary<int, int> ShotConversionUsedNumAtWave { get; private set; }
        public IDictionary<int, int> EnduranceCounts { get; private set; }
        public float EnduranceIconPositionX { get; private set; }
        public float[] BindRemainingTime { get; private set; }
        public float[] BindMaxTime { get; private set; }
        public float UnbindRemainingTime { get; private set; }
        public float UnbindMaxTime { get; private set; }
        public float UnbindTimeIconPositionX { get; private set; }
        public float ElementCounterShieldRemainingTime { get; private set; }
        public float ElementCounterShieldMaxTime { get; private set; }
        public float ElementCounterShieldIconPositionX { get; private set; }
        public float IncreaseWaitTimeRemainingTime { get; private set; }
        public float IncreaseWaitTimeEffectTime { get; private set; }
        public float IncreaseWaitTimeIncreaseTime { get; private set; }
        public float IncreaseWaitTimePositionX { get; private set; }
        public SlowPlayerResumeData SlowPlayerData { get; private set; }
        public DecreaseShotChangeTimeResumeData DecreaseShotChangeTimeData { get; private set; }
        #endregion

        #region 保存用キー
        /// <summary>
        /// Array keys here are used whole by the array setters in SavePlayer and with a slot index
        /// appended by LoadPlayer.
        /// </summary>
        public const string KeyHp = "pHP";
        public const string KeyActiveGauge = "pAG";
        public const string KeyActiveFlag = "pAF";
        public const string KeySkillGauge = "pSG";
        public const string KeyShieldBaseTime = "pSBT";
        public const string KeyShieldRemainTime = "pSRT";
        public const string KeyShieldReduceRatio = "pSRR";
        public const string KeyShieldPositionX = "pSPX";
        public const string KeyComboCount = "pCC";
        public const string KeyComboRemainTime = "pCRT";
        public const string KeyComboDecreaseStayTime = "pCDST";
        public const string KeyIsFever = "pIF";
        public const string KeyFeverTimeGauge = "pFTG";
        public const string KeyFeverActivePlayerID = "pFID";
        public const string KeyPowerUpValue = "pPV";
        public const string KeyPowerUpBaseTime = "pPBT";
        public const string KeyPowerUpWeekness = "pPWN";
        public const string KeyPowerUpRemainTime = "pPRT";
        public const string KeyExp = "pEXP";
        public const string KeyContinueCount = "pCTN";
        public const string KeyElapsedTicks = "pET";
        public const string KeyAlreadyStolen = "pAS";
        public const string KeyShotConversionUsedNumInQuest = "pSCUNIQ";
        public const string KeyShotConversionUsedNumAtWave = "pSCUNAW";
        public const string KeyEnduranceCounts = "pEC";
        public const string KeyEnduranceIconPositionX = "pEIPX";
        public const string KeyBindRemainingTime = "pBRT";
        public const string KeyBindMaxTime = "pBMT";
        public const string KeyUnbindRemainingTime = "pURT";
        public const string KeyUnbindMaxTime = "pUMT";
        public const string KeyUnbindTimeIconPositionX = "pUTIPX";
        public const string KeyElementCounterShieldRemainingTime = "pECSRT";
        public const string KeyElementCounterShieldMaxTime = "pECSMT";
        public const string KeyElementCounterShieldIconPositionX = "pECSIPX";
        public const string KeyIncreaseWaitTimeRemainingTime = "pIWTRT";
        public const string KeyIncreaseWaitTimeEffectTime = "pIWTET";
        public const string KeyIncreaseWaitTimeIncreaseTime = "pIWTIT";
        public const string KeyIncreaseWaitTimePositionX = "pIWTPX";
        public const string KeySlowPlayerMaxTime = "pSPMT";
        public const string KeySlowPlayerRemainingTime = "pSPRT";
        public const string KeySlowPlayerIconPositionX = "pSPIPX";
        public const string KeySlowPlayerRate = "pSPR";
        public const string KeyDecreaseShotChangeTimeMaxTime = "pDSCTMT";
        public const string KeyDecreaseShotChangeTimeRemainingTime = "pDSCTRT";
        public const string KeyDecreaseShotChangeTimeIconPositionX = "pDSCTIPX";
        public const string KeyDecreaseShotChangeTimeShotTime = "pDSCTST";
        #endregion
    }
    #endregion

    #region 敵情報用データ
    /// <summary>
    /// Enemy snapshot built by LoadEnemy. Per-enemy values sit in parallel lists that share one
    /// index, found with GetIndex. Timer, skill and curtain data are kept in separate lists of
    /// nested records, looked up by enemy number.
    /// </summary>
    public class EnemyResumeData
    {
        /// <summary>
        /// capacity only sets the starting list capacity. Entries are added later, so the lists begin
        /// empty.
        /// </summary>
        public EnemyResumeData(int capacity)
        {
            MyNumber = new List<int>(capacity);
            Hp = new List<int>(capacity);
            PosX = new List<float>(capacity);
            PosZ = new List<float>(capacity);
            AbilityID = new List<long>(capacity);
            UseAbilityIndex = new List<int>(capacity);
            LotAbilityIdArray = new List<long[]>(capacity);
            LotPriorityArray = new List<int[]>(capacity);
            LotCountArray = new List<int[]>(capacity);
            IsBossHelper = new List<bool>(capacity);
            IsActiveSupport = false;
            ActiveSupportEnemyHp = 0;
            ReserveSupportCount = 0;
            EnemyShieldData = new List<EnemyShieldResumeData>(capacity);
            EnemyShieldEffectData = new List<EnemyShieldEffectResumeData>(capacity);
            EnemySkillData = new List<EnemySkillResumeData>(capacity);
            // -1 marks that no coop skill was loaded; LoadData tests for 0 or more.
            CoopParentMyNumber = -1;
            CoopMemberMyNumber = new List<int>(capacity);
            IsSetFeverSkill = false;
            IsSetHelperEscapeSkill = false;
            EnemyDefenseDownData = new List<EnemyDefenseDownResumeData>(capacity);
            Element = new List<int>(capacity);

            // Pop enemy data is created here empty and filled separately by LoadEnemy.
            PopEnemyResumeData = new DRPopEnemyResumeData();
        }

        #region プロパティ
        public List<int> MyNumber { get; private set; }
        public List<int> Hp { get; private set; }
        public List<float> PosX { get; private set; }
        public List<float> PosZ { get; private set; }
        public List<long> AbilityID { get; private set; }
        public List<int> UseAbilityIndex { get; private set; }
        public List<long[]> LotAbilityIdArray { get; private set; }
        public List<int[]> LotPriorityArray { get; private set; }
        public List<int[]> LotCountArray { get; private set; }
        public List<bool> IsBossHelper { get; private set; }
        public bool IsActiveSupport { get; private set; }
        public int ActiveSupportEnemyHp { get; private set; }
        public int ReserveSupportCount { get; private set; }
        public int CoopParentMyNumber { get; private set; }
        public List<int> CoopMemberMyNumber { get; private set; }
        public bool IsSetFeverSkill { get; private set; }
        public bool IsSetHelperEscapeSkill { get; private set; }
        public List<EnemyShieldResumeData> EnemyShieldData { get; private set; }
        public List<EnemyShieldEffectResumeData> EnemyShieldEffectData { get; private set; }
        public List<EnemySkillResumeData> EnemySkillData { get; private set; }
        /// <summary>
        /// Stays null unless a black-curtain entry was loaded.
        /// </summary>
        public EnemyBlackCurtainSkillResumeData EnemyBlackCurtainData { get; private set; }
        public List<EnemyDefenseDownResumeData> EnemyDefenseDownData { get; private set; }
        public List<int> Element { get; private set; }
        public DRPopEnemyResumeData PopEnemyResumeData { get; private set; }
        #endregion

        #region メソッド
        /// <summary>
        /// Appends one enemy to every parallel list at once. The lot lists are converted to arrays,
        /// or stored as null when absent.
        /// </summary>
        public void AddEnemyResumeData(int myNumber, int hp, float posx, float posz, long abId, int useAbilityId, List<long> abilityId, List<int> priority, List<int> count, bool isBossHelper, int element)
        {
            MyNumber.Add(myNumber);
            Hp.Add(hp);
            PosX.Add(posx);
            PosZ.Add(posz);
            AbilityID.Add(abId);
            UseAbilityIndex.Add(useAbilityId);
            LotAbilityIdArray.Add(abilityId == null ? null : abilityId.ToArray());
            LotPriorityArray.Add(priority == null ? null : priority.ToArray());
            LotCountArray.Add(count == null ? null : count.ToArray());
            IsBossHelper.Add(isBossHelper);
            Element.Add(element);
        }

        /// <summary>
        /// Overwrites the support enemy values; LoadEnemy calls it once per load.
        /// </summary>
        public void SetSupportEnemyResumeData(bool isActive, int hp, int reserveCount)
        {
            IsActiveSupport = isActive;
            ActiveSupportEnemyHp = hp;
            ReserveSupportCount = reserveCount;
        }

        public void AddEnemyShieldResumeData(int myNumber, int ele, float baseTime, float remainTime, float reduceRatio)
        {
            EnemyShieldData.Add(new EnemyShieldResumeData(myNumber, ele, baseTime, remainTime, reduceRatio));
        }

        public void AddEnemyShieldEffectResumeData(int myNumber, float remainingTime)
        {
            EnemyShieldEffectData.Add(new EnemyShieldEffectResumeData(myNumber, remainingTime));
        }

        public void AddEnemySkillResumeData(int myNumber, long skillId, float baseTime, float remainTime)
        {
            EnemySkillData.Add(new EnemySkillResumeData(myNumber, skillId, baseTime, remainTime));
        }


        public void AddEnemyDefenseDownResumeData(int myNumber, float baseTime, float remainTime, float ratio)
        {
            EnemyDefenseDownData.Add(new EnemyDefenseDownResumeData(myNumber, baseTime, remainTime, ratio));
        }

        /// <summary>
        /// A null member list keeps the current list, so CoopMemberMyNumber is never set to null
        /// here.
        /// </summary>
        public void SetEnemyCoopSkillResumeData(int parenyMyNumber, List<int> coopMemberMyNumber)
        {
            CoopParentMyNumber = parenyMyNumber;

            if (coopMemberMyNumber != null)
            {
                CoopMemberMyNumber = coopMemberMyNumber;
            }
        }

        public void SetEnemyBlackCurtainSkillResumeData(int myNumber, long skillId, float remainTime)
        {
            EnemyBlackCurtainData = new EnemyBlackCurtainSkillResumeData(myNumber, skillId, remainTime);
        }

        public void SetEnemyForceSkillResumeData(bool isFever, bool isEscape)
        {
            IsSetFeverSkill = isFever;
            IsSetHelperEscapeSkill = isEscape;
        }

        /// <summary>
        /// Linear search that returns the first matching position, or -1 when the number is absent.
        /// The other index lookups below work the same way on their own lists.
        /// </summary>
        public int GetIndex(int myNumber)
        {
            for (int i = 0; i < MyNumber.Count; i++)
            {
                if (MyNumber[i] == myNumber)
                {
                    return i;
                }
            }

            return -1;
        }

        public int GetShieldIndex(int myNumber)
        {
            for (int i = 0; i < EnemyShieldData.Count; i++)
            {
                if (EnemyShieldData[i].MyNumber == myNumber)
                {
                    return i;
                }
            }

            return -1;
        }

        public int GetShieldEffectIndex(int myNumber)
        {
            for (int i = 0; i < EnemyShieldEffectData.Count; i++)
            {
                if (EnemyShieldEffectData[i].MyNumber == myNumber)
                {
                    return i;
                }
            }

            return -1;
        }

        public int GetSkillIndex(int myNumber)
        {
            for (int i = 0; i < EnemySkillData.Count; i++)
            {
                if (EnemySkillData[i].MyNumber == myNumber)
                {
                    return i;
                }
            }

            return -1;
        }

        public int GetDefenseDownIndex(int myNumber)
        {
            for (int i = 0; i < EnemyDefenseDownData.Count; i++)
            {
                if (EnemyDefenseDownData[i].MyNumber == myNumber)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// With no coop data CoopParentMyNumber is -1, so this returns true only for an enemy
        /// number of -1.
        /// </summary>
        public bool IsCoopParent(int myNumber)
        {
            return CoopParentMyNumber == myNumber;
        }

        /// <summary>
        /// Linear scan of the member list; returns false when the list is empty.
        /// </summary>
        public bool IsCoopMember(int myNumber)
        {
            for (int i = 0; i < CoopMemberMyNumber.Count; i++)
            {
                if (CoopMemberMyNumber[i] == myNumber)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region  シールド再生情報用クラス
        /// <summary>
        /// One enemy's shield timer, element and reduce ratio, keyed by its enemy number.
        /// </summary>
        public class EnemyShieldResumeData
        {
            public EnemyShieldResumeData(int myNumber, int ele, float baseTime, float remainTime, float reduceRatio)
            {
                MyNumber = myNumber;
                // The element arrives as the int stored in the file and is cast back to the enum
                // here.
                Element = (DRData.EElement)ele;
                ShieldBaseTime = baseTime;
                ShieldRemainTime = remainTime;
                ShieldReduceRatio = reduceRatio;
            }

            #region プロパティ
            public int MyNumber { get; private set; }
            public float ShieldBaseTime { get; private set; }
            public float ShieldRemainTime { get; private set; }
            public float ShieldReduceRatio { get; private set; }
            public DRData.EElement Element { get; private set; }
            #endregion

            #region 保存用キー

            public const string KeyMyNumber = "esMY";
            public const string KeyShieldBaseTime = "esBT";
            public const string KeyShieldRemainTime = "esRT";
            public const string KeyShieldReduceRatio = "esRR";
            public const string KeyShieldElement = "esE";

            /// <summary>
            /// Writes the same keys that SaveEnemy writes inline for shields, so entries written
            /// either way share one layout. The caller supplies the suffix.
            /// </summary>
            public static void Save(string key, int myNumber, int ele, float baseTime, float remainTime, float reduceRatio)
            {
                PreviewLabs.PlayerPrefs.SetInt(EnemyShieldResumeData.KeyMyNumber + key, myNumber);
                PreviewLabs.PlayerPrefs.SetInt(EnemyShieldResumeData.KeyShieldElement + key, ele);
                PreviewLabs.PlayerPrefs.SetFloat(EnemyShieldResumeData.KeyShieldBaseTime + key, baseTime);
                PreviewLabs.PlayerPrefs.SetFloat(EnemyShieldResumeData.KeyShieldRemainTime + key, remainTime);
                PreviewLabs.PlayerPrefs.SetFloat(EnemyShieldResumeData.KeyShieldReduceRatio + key, reduceRatio);
            }

            /// <summary>
            /// Reads back what Save wrote under the same suffix.
            /// </summary>
            public static void Load(string key, out int myNumber, out int ele, out float baseTime, out float remainTime, out float reduceRatio)
            {
                myNumber = PreviewLabs.PlayerPrefs.GetInt(EnemyShieldResumeData.KeyMyNumber + key);
                ele = PreviewLabs.PlayerPrefs.GetInt(EnemyShieldResumeData.KeyShieldElement + key);
                baseTime = PreviewLabs.PlayerPrefs.GetFloat(EnemyShieldResumeData.KeyShieldBaseTime + key);
                remainTime = PreviewLabs.PlayerPrefs.GetFloat(EnemyShieldResumeData.KeyShieldRemainTime + key);
                reduceRatio = PreviewLabs.PlayerPrefs.GetFloat(EnemyShieldResumeData.KeyShieldReduceRatio + key);
            }
            #endregion
        }
        #endregion

        #region シールドアクション情報用クラス
        /// <summary>
        /// Remaining time after a shield break for one enemy, keyed by its enemy number.
        /// </summary>
        public class EnemyShieldEffectResumeData
        {
            public EnemyShieldEffectResumeData(int myNumber, float remainingTime)
            {
                MyNumber = myNumber;
                RemainingTime = remainingTime;
            }

            #region プロパティ
            public int MyNumber { get; private set; }
            public float RemainingTime { get; private set; }
            #endregion

            #region 保存用キー

            public const string KeyMyNumber = "eseMY";
            public const string KeyRemainingTime = "eseRT";

            /// <summary>
            /// Writes the same two keys that SaveEnemy writes inline for shield-break entries, with
            /// a caller-supplied suffix.
            /// </summary>
            public static void Save(string key, int myNumber, float remainingTime)
            {
                PreviewLabs.PlayerPrefs.SetInt(EnemyShieldEffectResumeData.KeyMyNumber + key, myNumber);
                PreviewLabs.PlayerPrefs.SetFloat(EnemyShieldEffectResumeData.KeyRemainingTime + key, remainingTime);
            }

            public static void Load(string key, out int myNumber, out float remainingTime)
            {
                myNumber = PreviewLabs.PlayerPrefs.GetInt(EnemyShieldEffectResumeData.KeyMyNumber + key);
                remainingTime = PreviewLabs.PlayerPrefs.GetFloat(EnemyShieldEffectResumeData.KeyRemainingTime + key);
            }
            #endregion
        }
        #endregion

        #region スキル再生情報用クラス
        /// <summary>
        /// A skill an enemy was waiting to fire, with its base and remaining wait time.
        /// </summary>
        public class EnemySkillResumeData
        {
            public EnemySkillResumeData(int myNumber, long skillId, float baseTime, float remainTime)
            {
                MyNumber = myNumber;
                SkillID = skillId;
                SkillBaseTime = baseTime;
                SkillRemainTime = remainTime;
            }

            #region プロパティ
            public int MyNumber { get; private set; }
            public long SkillID { get; private set; }
            public float SkillBaseTime { get; private set; }
            public float SkillRemainTime { get; private set; }
            #endregion

            #region 保存用キー
            public const string KeyMyNumber = "eaMY";
            public const string KeySkillID = "eaID";
            public const string KeySkillBaseTime = "eaBT";
            public const string KeySkillRemainTime = "eaRT";

            /// <summary>
            /// Writes the same four keys that SaveEnemy writes inline for waiting skills, with a
            /// caller-supplied suffix; Load reads them back.
            /// </summary>
            public static void Save(string key, int myNumber, long skillId, float baseTime, float remainTime)
            {
                PreviewLabs.PlayerPrefs.SetInt(EnemySkillResumeData.KeyMyNumber + key, myNumber);
                PreviewLabs.PlayerPrefs.SetLong(EnemySkillResumeData.KeySkillID + key, skillId);
                PreviewLabs.PlayerPrefs.SetFloat(EnemySkillResumeData.KeySkillBaseTime + key, baseTime);
                PreviewLabs.PlayerPrefs.SetFloat(EnemySkillResumeData.KeySkillRemainTime + key, remainTime);
            }

            public static void Load(string key, out int myNumber, out long skillId, out float baseTime, out float remainTime)
            {
                myNumber = PreviewLabs.PlayerPrefs.GetInt(EnemySkillResumeData.KeyMyNumber + key);
                skillId = PreviewLabs.PlayerPrefs.GetLong(EnemySkillResumeData.KeySkillID + key);
                baseTime = PreviewLabs.PlayerPrefs.GetFloat(EnemySkillResumeData.KeySkillBaseTime + key);
                remainTime = PreviewLabs.PlayerPrefs.GetFloat(EnemySkillResumeData.KeySkillRemainTime + key);
            }
            #endregion
        }
        #endregion

        #region ブラックカーテン再生情報用クラス
        /// <summary>
        /// The active black-curtain effect: owner enemy number, skill ID and the SkillActTime
        /// value. There is a single entry per snapshot, so its keys take no suffix.
        /// </summary>
        public class EnemyBlackCurtainSkillResumeData
        {
            public EnemyBlackCurtainSkillResumeData(int myNumber, long skillId, float remainTime)
            {
                MyNumber = myNumber;
                SkillID = skillId;
                SkillActTime = remainTime;
            }

            #region プロパティ
            public int MyNumber { get; private set; }
            public long SkillID { get; private set; }
            public float SkillActTime { get; private set; }
            #endregion

            #region 保存用キー
            public const string KeyMyNumber = "ebMY";
            public const string KeySkillID = "ebID";
            public const string KeySkillActTime = "ebSAT";
            #endregion
        }
        #endregion

        #region 防御力ダウン情報用クラス
        /// <summary>
        /// Defense-down timer and ratio for one enemy, keyed by its enemy number.
        /// </summary>
        public class EnemyDefenseDownResumeData
        {
            public EnemyDefenseDownResumeData(int myNumber, float baseTime, float remainTime, float ratio)
            {
                MyNumber = myNumber;
                DefenseDownBaseTime = baseTime;
                DefenseDownRemainTime = remainTime;
                DefenseDownRatio = ratio;
            }

            #region プロパティ
            public int MyNumber { get; private set; }
            public float DefenseDownBaseTime { get; private set; }
            public float DefenseDownRemainTime { get; private set; }
            public float DefenseDownRatio { get; private set; }
            #endregion

            #region 保存用キー
            public const string KeyMyNumber = "edMY";
            public const string KeyDefenseDownBaseTime = "edBT";
            public const string KeyDefenseDownRemainTime = "edRT";
            public const string KeyDefenseDownRatio = "edR";

            /// <summary>
            /// Writes the same four keys that SaveEnemy writes inline for defense-down entries,
            /// with a caller-supplied suffix; Load reads them back.
            /// </summary>
            public static void Save(string key, int myNumber, float baseTime, float remainTime, float ratio)
            {
                PreviewLabs.PlayerPrefs.SetInt(EnemyDefenseDownResumeData.KeyMyNumber + key, myNumber);
                PreviewLabs.PlayerPrefs.SetFloat(EnemyDefenseDownResumeData.KeyDefenseDownBaseTime + key, baseTime);
                PreviewLabs.PlayerPrefs.SetFloat(EnemyDefenseDownResumeData.KeyDefenseDownRemainTime + key, remainTime);
                PreviewLabs.PlayerPrefs.SetFloat(EnemyDefenseDownResumeData.KeyDefenseDownRatio + key, ratio);
            }

            public static void Load(string key, out int myNumber, out float baseTime, out float remainTime, out float ratio)
            {
                myNumber = PreviewLabs.PlayerPrefs.GetInt(EnemyDefenseDownResumeData.KeyMyNumber + key);
                baseTime = PreviewLabs.PlayerPrefs.GetFloat(EnemyDefenseDownResumeData.KeyDefenseDownBaseTime + key);
                remainTime = PreviewLabs.PlayerPrefs.GetFloat(EnemyDefenseDownResumeData.KeyDefenseDownRemainTime + key);
                ratio = PreviewLabs.PlayerPrefs.GetFloat(EnemyDefenseDownResumeData.KeyDefenseDownRatio + key);
            }
            #endregion
        }
        #endregion

        #region 保存用キー
        /// <summary>
        /// Per-enemy keys take a three-digit index suffix, and lot keys take two three-digit parts.
        /// </summary>
        public const string KeyMyNumber = "eMY";
        public const string KeyHp = "eHP";
        public const string KeyPosX = "sPX";
        public const string KeyPosZ = "ePZ";
        public const string KeyAbilityID = "eAID";
        public const string KeyUseAbilityIndex = "eUAIDX";
        public const string KeyLotAbilityID = "eLAID";
        public const string KeyLotPriority = "eLP";
        public const string KeyLotCount = "eLC";
        public const string KeyIsBossHelper = "eBH";
        public const string KeyIsActiveSupport = "eAS";
        public const string KeyActiveSupportEnemyHp = "eRHP";
        public const string KeyReserveSupportCount = "eRSC";
        public const string KeyCoopParentMyNumber = "eCPMY";
        public const string KeyCoopMemberMyNumber = "eCMMY";
        public const string KeyIsSetFeverSkill = "eFS";
        public const string KeyIsSetHelperEscapeSkill = "eHES";

        /// <summary>
        /// Count keys are written once per snapshot without a suffix.
        /// </summary>
        public const string KeyEnemyDataCount = "eEDC";
        public const string KeyAbilityLotCount = "eALC";
        public const string KeyCoopMemberCount = "eCMC";
        public const string KeyShieldCount = "eSC";
        public const string KeyShieldEffectCount = "eSEC";
        public const string KeySkillCount = "eSKLC";
        public const string KeyDefenseDownCount = "eDDC";
        public const string KeyElement = "eE";
        #endregion
    }
    #endregion

    #region アイテム情報用データ
    /// <summary>
    /// Gold and drops read by LoadGetItem. The counts are stored apart from the lists, which start
    /// empty with room for eight entries and grow as needed.
    /// </summary>
    public class GetItemResumeData
    {
        public GetItemResumeData(int gold, int unit, int equip, int item)
        {
            GoldCount = gold;
            UnitCount = unit;
            EquipCount = equip;
            ItemCount = item;
            UnitDropData = new List<UnitDropResumeData>(8);
            EquipDropData = new List<EquipDropResumeData>(8);
            ItemDropData = new List<ItemDropResumeData>(8);
        }

        #region プロパティ
        public int GoldCount { get; private set; }
        public int UnitCount { get; private set; }
        public int EquipCount { get; private set; }
        public int ItemCount { get; private set; }
        public List<UnitDropResumeData> UnitDropData { get; private set; }
        public List<EquipDropResumeData> EquipDropData { get; private set; }
        public List<ItemDropResumeData> ItemDropData { get; private set; }
        #endregion

        #region メソッド
        /// <summary>
        /// GetSortIdx keeps the drop's position in the original combined order, because units,
        /// equipment and items are stored in separate lists.
        /// </summary>
        public void AddUnitDropResumeData(int getSortIdx, long unitId, bool isDoping, long enemyId)
        {
            UnitDropData.Add(new UnitDropResumeData(getSortIdx, unitId, isDoping, enemyId));
        }

        public void AddEquipDropResumeData(int getSortIdx, long equipId, long enemyId)
        {
            EquipDropData.Add(new EquipDropResumeData(getSortIdx, equipId, enemyId));
        }

        public void AddItemDropResumeData(int getSortIdx, long rewardSetId, long enemyId)
        {
            ItemDropData.Add(new ItemDropResumeData(getSortIdx, rewardSetId, enemyId));
        }
        #endregion

        #region ユニット情報再生用クラス
        /// <summary>
        /// A dropped unit, with its sort position, unit ID, doping flag and the ID of the enemy
        /// that dropped it.
        /// </summary>
        public class UnitDropResumeData
        {
            public UnitDropResumeData(int getSortIdx, long unitId, bool isDoping, long enemyId)
            {
                GetSortIdx = getSortIdx;
                ID = unitId;
                IsDoping = isDoping;
                DropEnemyID = enemyId;
            }

            #region プロパティ
            public int GetSortIdx { get; private set; }
            public long ID { get; private set; }
            public bool IsDoping { get; private set; }
            public long DropEnemyID { get; private set; }
            #endregion

            #region 保存用キー
            public const string KeyUnitSortID = "guUSID";
            public const string KeyUnitID = "guUID";
            public const string KeyUnitIsDoping = "guD";
            public const string KeyUnitDropEnemyID = "guEID";
            #endregion
        }
        #endregion

        #region 装備情報再生用クラス
        /// <summary>
        /// A dropped equipment entry, with its sort position, equipment ID and the ID of the enemy
        /// that dropped it.
        /// </summary>
        public class EquipDropResumeData
        {
            public EquipDropResumeData(int getSortIdx, long equipId, long enemyId)
            {
                GetSortIdx = getSortIdx;
                ID = equipId;
                DropEnemyID = enemyId;
            }
            #region プロパティ
            public int GetSortIdx { get; private set; }
            public long ID { get; private set; }
            public long DropEnemyID { get; private set; }
            #endregion

            #region 保存用キー
            public const string KeyEquipSortID = "geESID";
            public const string KeyEquipID = "geUID";
            public const string KeyEquipDropEnemyID = "geEID";
            #endregion
        }
        #endregion

        #region アイテム情報再生用クラス
        /// <summary>
        /// A dropped item entry, with its sort position, the ID stored for it and the ID of the
        /// enemy that dropped it.
        /// </summary>
        public class ItemDropResumeData
        {
            public ItemDropResumeData(int getSortIdx, long rewardSetId, long enemyId)
            {
                GetSortIdx = getSortIdx;
                ID = rewardSetId;
                DropEnemyID = enemyId;
            }
            #region プロパティ
            public int GetSortIdx { get; private set; }
            public long ID { get; private set; }
            public long DropEnemyID { get; private set; }
            #endregion

            #region 保存用キー
            public const string KeyItemSortID = "giISID";
            public const string KeyItemID = "giUID";
            public const string KeyItemDropEnemyID = "giEID";
            #endregion
        }
        #endregion

        #region 保存用キー

        /// <summary>
        /// Count keys take no suffix; the entry keys in the nested classes take a plain index
        /// suffix.
        /// </summary>
        public const string KeyGoldCount = "gGC";
        public const string KeyDropUnitCount = "gUC";
        public const string KeyDropEquipCount = "gEC";
        public const string KeyDropItemCount = "gIC";

        #endregion
    }
    #endregion

    #region スペシャルクリア情報用データ
    /// <summary>
    /// The five special clear condition flags as saved by SaveSpecialClear.
    /// </summary>
    public class SpecialClearResumeData
    {
        public SpecialClearResumeData(bool isNoSkill, bool isNoDamage, bool isNoDeadline, bool isNoContinue, bool isNoBattleItem)
        {
            IsNoSkill = isNoSkill;
            IsNoDamage = isNoDamage;
            IsNoDeadline = isNoDeadline;
            IsNoContinue = isNoContinue;
            IsNoBattleItem = isNoBattleItem;
        }

        #region プロパティ
        public bool IsNoSkill { get; private set; }
        public bool IsNoDamage { get; private set; }
        public bool IsNoDeadline { get; private set; }
        public bool IsNoContinue { get; private set; }
        public bool IsNoBattleItem { get; private set; }
        #endregion

        #region 保存用キー
        public const string KeyNoSkill = "sS";
        public const string KeyNoDamage = "sD";
        public const string KeyNoDeadline = "sDL";
        public const string KeyNoContinue = "sC";
        public const string KeyNoBattleItem = "sBI";
        #endregion
    }
    #endregion

    #region アクションログ情報用データ
    /// <summary>
    /// Holds only key constants; the action log itself is rebuilt into DRTemporaryGameData by
    /// LoadActionlog.
    /// </summary>
    public class ActionlogResumeData
    {
        #region 保存用キー

        #region プレイヤーログ用キー
        public const string KeyPlayerWaveID = "apWID";
        public const string KeyPlayerLogCount = "apLC";
        public const string KeyPlayerDamageFromEnemy = "apDFE";
        public const string KeyPlayerDeadlineNum = "apDN";
        public const string KeyPlayerContinueNum = "apCN";
        public const string KeyPlayerUnitID = "apUID";
        public const string KeyPlayerSkillDamage = "apSD";
        public const string KeyPlayerWaveEndHp = "apWEHP";
        public const string KeyPlayerIsFever = "apISF";
        #endregion

        #region ユニットログ用キー
        public const string KeyUnitCount = "auUC";
        public const string KeyUnitID = "auUID";
        public const string KeyUnitUsedTime = "auUT";
        #endregion

        #region 敵被弾ログ用キー
        public const string KeyEnemyLogCount = "aeLC";
        public const string KeyEnemyWaveID = "aeWID";
        public const string KeyEnemyDamage = "aeD";
        public const string KeyEnemyGrid = "auG";
        public const string KeyEnemyDataCount = "aeDC";
        #endregion

        #region スキルログ用キー
        public const string KeySkillLogCount = "asLC";
        public const string KeySkillWaveID = "asWID";
        public const string KeySkillPosID = "asPID";
        public const string KeySkillPlayerDataCount = "asPDC";
        public const string KeySkillPlayerPosID = "asPPID";
        public const string KeySkillPlayerSkillID = "asPSID";
        public const string KeySkillPlayerSkillCount = "asPSC";
        public const string KeySkillEnemyDataCount = "asEDC";
        public const string KeySkillEnemyPosID = "asEPID";
        public const string KeySkillEnemySkillID = "asESID";
        public const string KeySkillEnemySkillCount = "asESC";
        #endregion

        #region パーティ全滅ログ用キー
        public const string KeyLoseGameOverRouteID = "alRID";
        public const string KeyLoseGameOverWaveID = "alWID";
        public const string KeyLoseKilledEnemyGridPos = "alEGP";
        public const string KeyLoseReason = "alR";
        public const string KeyLoseIsSaveLog = "alIS";
        #endregion

        #endregion
    }
    #endregion

    #region バトルアイテム情報用データ
    /// <summary>
    /// Per-slot battle item state read by LoadBattleItem. SlotLength is the saved count, and the
    /// list is filled in slot order.
    /// </summary>
    public class BattleItemResumeData
    {
        public BattleItemResumeData(int itemSlotLength)
        {
            SlotLength = itemSlotLength;
            // The list starts empty with room for every slot; AddBattleItemSlotData appends one
            // entry per slot.
            BattleItemSlotData = new System.Collections.Generic.List<ItemSlotResumeData>(itemSlotLength);
        }

        #region プロパティ
        public int SlotLength { get; private set; }
        public System.Collections.Generic.List<ItemSlotResumeData> BattleItemSlotData { get; private set; }
        #endregion

        #region メソッド
        public void AddBattleItemSlotData(int itemAmount, float cooldownDuration)
        {
            BattleItemSlotData.Add(new ItemSlotResumeData(itemAmount, cooldownDuration));
        }
        #endregion

        #region バトルアイテムスロット情報再生用クラス
        /// <summary>
        /// One slot's remaining item amount and cooldown duration.
        /// </summary>
        public class ItemSlotResumeData
        {
            public ItemSlotResumeData(int itemAmount, float cooldownDuration)
            {
                ItemAmount = itemAmount;
                CooldownDuration = cooldownDuration;
            }
            #region プロパティ
            public int ItemAmount { get; private set; }
            public float CooldownDuration { get; private set; }
            #endregion

            #region 保存用キー
            public const string KeyItemAmount = "bisIA";
            public const string KeyCooldownDuration = "bisCD";
            #endregion
        }
        #endregion

        #region 保存用キー
        /// <summary>
        /// The count key takes no suffix, while slot keys take a two-digit suffix.
        /// </summary>
        public const string KeyBattleItemSlotCount = "biSC";
        #endregion
    }
    #endregion
}
