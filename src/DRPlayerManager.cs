/*
 * Runs the player party during a battle. A per-frame state machine, keyed by character state,
 * reacts to phase messages. This manager also owns the shared party HP, damage and endurance, the
 * timed player effects, drop records and the shot-time gauge UI. OnStartScene resets all
 * per-battle state, builds the states and starts two coroutines; once every RefPlayerCtrls entry
 * has UnitData, they gather leader, passive and equipment skills and then sum the party HP. Update
 * advances the state machine only in the Active, Wait and Result phases, and ticks timed effects
 * only in Active while PauseActiveTime is false. Input handlers choose ActivePlayerCtrl, whose
 * setter keeps the previous value, and BattleResume rebuilds the state saved by
 * DRBattleResumeManager.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class DRPlayerManager : DRCharacterManager
{
    /// <summary>
    /// Party order in this array sets each ctrl's first NowSortOrder in OnStartScene. The same
    /// index is used by the resume arrays, the fever follow list and the per-unit loops throughout
    /// this class.
    /// </summary>
    public DRPlayerCtrl[] RefPlayerCtrls;
    public DRUIInfoBar RefUIInfoBarHealth;
    public UnityEngine.GameObject RefSkill2DParent;
    public UnityEngine.GameObject RefSkill3DParent;
    public UnityEngine.GameObject RefPrefPlayerSkill;
    public UILabel RefMoneyLabel;
    public UILabel RefUnitAndEquipItemLabel;
    public UnityEngine.GameObject RefBlackOutCurtainObj;
    public DRUIBattleUnitCommandCtrl RefCommandButtonCtrl;
    public TweenAlphaCC2 RefHighlightTween;
    public DRPlayerDamageLabel RefPlayerDamageLabel;
    public DRPlayerFaceIconCtrl RefPlayerFaceIconCtrl;
    public DRUIActiveSliderCtrl RefActiveSliderCtrl;
    public DRPlayerLevelLabelCtrl RefPlayerLevelLabelCtrl;
    public GameObject RefPlayerSkillSubUnitManager;
    public UISlider RefShotTimeGaugeType1;
    public GameObject RefShotTimeGaugeWarningObjType1;
    public UISlider RefShotTimeGaugeType2;
    public GameObject RefShotTimeGaugeWarningObjType2;
    public TweenPosition RefChangePlayerSpriteTween;
    /// <summary>
    /// StateList is indexed by the int value of DRConstant.CharacterStateType. The Add order in
    /// InitializeStateMachine must therefore match that enum, and the machine reuses one instance
    /// of each state for the whole scene.
    /// </summary>
    private DRStateMachine<DRPlayerManager> StateMachine;
    private List<DRState<DRPlayerManager>> StateList;
    
    /// <summary>
    /// Backing field of ActivePlayerCtrl. The gauge methods read it directly, which skips the
    /// setter's bookkeeping of the previous ctrl.
    /// </summary>
    private DRPlayerCtrl _activePlayerCtrl;

    protected int Money;
    protected float RecoverRate;
    protected int UnitCount;
    protected int EquipCount;
    protected int ItemCount;
    protected int ContinueCount;
    protected int PlayerExp;

    /// <summary>
    /// Pool for GetMoveWaveVoiceTargetUnitData. Entries are drawn and removed at random until none
    /// are left, then the pool is refilled with each ctrl's UnitData.
    /// </summary>
    private List<DRData.DRDataPlayerUnitInstance> MoveWaveVoicePossessionUnitList = new List<DRData.DRDataPlayerUnitInstance>();

    /// <summary>
    /// Assigned in OnStartScene. The nested states, Update and several handlers reach the manager
    /// through it, so a later OnStartScene replaces the instance they all use.
    /// </summary>
    public static DRPlayerManager Inst { get; protected set; }
    /// <summary>
    /// Each assignment, including null or the same ctrl, first shifts the old value into
    /// ActivePlayerCtrlPrev. OnFinishedAttackByAttackPhase falls back on that value after the Wait
    /// state has cleared the active ctrl.
    /// </summary>
    public DRPlayerCtrl ActivePlayerCtrl {
        get { return _activePlayerCtrl; }
        set {
            ActivePlayerCtrlPrev = _activePlayerCtrl;
            _activePlayerCtrl = value;
        }
    }
    public DRPlayerCtrl ActivePlayerCtrlPrev { get; protected set; }
    /// <summary>
    /// Holds the ctrl that was active when the Active state exited; the Standby state's Enter
    /// clears it again.
    /// </summary>
    public DRPlayerCtrl ResetWaitCounterCtrl { get; protected set; }
    public bool IsCanMoveForGetItem { get; set; }
    public DRPlayerCtrl[] FeverMoveTrackPlayer { get; protected set; }
    public UITweener[] DamageLabelTweens { get; protected set; }
    public bool PauseActiveTime { get; set; }
    public bool IsFeverModeTakeOver { get; set; }
    /// <summary>
    /// HP of the whole party, not of one unit. OnStartScene sets a placeholder of 1 for both HP and
    /// max; InitLeaderSkill later writes the summed unit HP into both.
    /// </summary>
    public int PlayerHP { get; set; }
    public int PlayerHPMax { get; protected set; }
    public Rect PlayerMoveInputRange01Rect { get; protected set; }
    public bool IsFeverSoulInPlay { get; protected set; }
    public float NowSelectableAlphaRate { get; protected set; }
    public float AddSelectableAlphaDir { get; protected set; }
    /// <summary>
    /// When false, TakeDamage floors HP at 1 instead of 0.
    /// </summary>
    protected bool PlayerCanDie = true;
    public bool IsPlayerCanDie {
        get { return PlayerCanDie; }
        set { PlayerCanDie = value; }
    }
    /// <summary>
    /// Set true when a unit is activated (ActivatePlayerUnit or a shot change). It is cleared by
    /// the Wait state's Enter, the lineup methods and FinishActiveAction, and is exposed through
    /// GetAttackUnitSelectEndFlag.
    /// </summary>
    private bool IsAttackUnitSelectEnd = false;
    /// <summary>
    /// Read only by OnPressedPlayerAttack, and there only while the tutorial is unfinished.
    /// </summary>
    private bool InvalidAttack = false;
    public bool IsInvalidAttack {
        get { return InvalidAttack; }
        set { InvalidAttack = value; }
    }
    public List<DRBattleDropUnitData> GetUnitDataList { get; protected set; }
    public List<DRData.DRDataEquipment> GetEquipmentDataList { get; protected set; }
    public List<DRData.DRDataRewardSet> GetItemDataList { get; protected set; }
    public DRBattleDropData GetBattleDrop { get; protected set; }
    public bool IsInvincible { get; set; }
    /// <summary>
    /// Six slots addressed as (int)element - 1. OnStartScene fills them with -1, and a slot counts
    /// as an active shield only when its ratio is above 0.
    /// </summary>
    public float[] ShieldReduceRatio { get; protected set; }
    /// <summary>
    /// Six slots addressed by raw index. -1 is both the start value and what GetReinforceAttackRate
    /// returns when the array is missing.
    /// </summary>
    public float[] ReinforceAttackRate { get; protected set; }
    public bool AlreadyStolen { get; set; }
    public int StealPlayerOrder { get; set; }
    public bool InvokedSteal { get; set; }
    public bool HasLeaderSkillIgnoreDamageDisadvantage { get; set; }
    /// <summary>
    /// Shot conversion use counts keyed by skill group. This map lives for the whole quest; the
    /// wave map below is emptied by ClearShotConversionUsedNumAtWave. A missing key reads as zero
    /// uses.
    /// </summary>
    public IDictionary<int, int> ShotConversionUsedNumInQuest {
        get;
        protected set;
    }
    public IDictionary<int, int> ShotConversionUsedNumAtWave {
        get;
        protected set;
    }
    public DRLeaderSkillEnduranceManager EnduranceManager {
        get;
        protected set;
    }
    public DRPlayerSkillUnbindTimeCtrl UnbindTimeCtrl { get; protected set; }
    public DRPlayerSkillElementCounterShieldCtrl ElementCounterShieldCtrl { get; protected set; }
    public DREnemySkillDecreaseShotChangeTimeCtrl DecreaseShotChangeTimeCtrl { get; protected set; }
    public IncreaseWaitTimeCtrl IncWaitTimeCtrl { get; protected set; }
    public DREnemySkillSlowPlayerCtrl SlowPlayerCtrl { get; protected set; }
    public DRShieldSkillIconPositionManager ShieldSkillIconPositionManager { get; protected set; }
    public DRPlayerSkillSubUnitManager SubUnitManager { get; protected set; }

    /// <summary>
    /// True only when every ctrl has its unit data set, its model loaded and its summon prefab
    /// loaded. With an empty RefPlayerCtrls it is true at once. InitLeaderSkill waits on it before
    /// computing HP.
    /// </summary>
    public bool IsEndInitializeSetting {
        get {
            for (int i = 0; i < RefPlayerCtrls.Length; i++) {
                if (!RefPlayerCtrls[i].IsSetNewUnitData) {
                    return false;
                }
                if (!RefPlayerCtrls[i].IsLoadedModel) {
                    return false;
                }
                if (!RefPlayerCtrls[i].IsLoadedSummonPrefab) {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// TakeDamage clamps HP at its floor, so in practice this is true only at exactly 0.
    /// </summary>
    public bool IsDying {
        get { return PlayerHP <= 0; }
    }

    /// <summary>
    /// The setter writes the field and refreshes the money label, so assigning through this
    /// property, rather than to Money, keeps the label in step.
    /// </summary>
    public int RefMoney {
        get { return Money; }
        set {
            Money = value;
            RefMoneyLabel.text = Money.ToString();
        }
    }

    public int RefPlayerExp {
        get { return PlayerExp; }
        set { PlayerExp = value; }
    }

    /// <summary>
    /// Each of the three count setters rewrites the shared label with the sum from
    /// GetUnitAndEquipItemCount. For example, 2 units, 1 equipment and 3 items show 6.
    /// </summary>
    public int GetUnitCount {
        get { return UnitCount; }
        set {
            UnitCount = value;
            RefUnitAndEquipItemLabel.text = GetUnitAndEquipItemCount.ToString();
        }
    }

    public int GetEquipCount {
        get { return EquipCount; }
        set {
            EquipCount = value;
            RefUnitAndEquipItemLabel.text = GetUnitAndEquipItemCount.ToString();
        }
    }

    public int GetItemCount {
        get { return ItemCount; }
        set {
            ItemCount = value;
            RefUnitAndEquipItemLabel.text = GetUnitAndEquipItemCount.ToString();
        }
    }

    public int GetContinueCount {
        get { return ContinueCount; }
        set { ContinueCount = value; }
    }

    public int GetUnitAndEquipItemCount {
        get { return UnitCount + EquipCount + ItemCount; }
    }

    protected bool HaveFever { get; set; }

    /// <summary>
    /// Setting true cancels a running active-time phase and tells every object under the item
    /// parent to start homing. Setting false only clears the flag.
    /// </summary>
    public bool CatchedFever {
        get { return HaveFever; }
        set {
            HaveFever = value;
            if (value) {
                CancelActiveTimePhase();
                DRBattleUtility.Inst.RefItemParentTrans.gameObject.BroadcastMessage("SettingHoming", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public List<DRLeaderSkillBase> LeaderSkillList { get; protected set; }
    public List<DRLeaderSkillBase> PassiveSkillList { get; protected set; }
    public bool IsInitLeaderSkill { get; protected set; }
    public List<DREquipmentSkillBase> EquipmentSkillList { get; protected set; }
    public bool IsInitEquipmentSkill { get; protected set; }

    /// <summary>
    /// Returns 0 while no unit is active.
    /// </summary>
    public float SyncTime {
        get {
            if (ActivePlayerCtrl == null) {
                return 0f;
            }
            return ActivePlayerCtrl.SyncTime;
        }
    }

    /// <summary>
    /// Static, so every instance shares it; InitializeShotGauge sets it again on each OnStartScene
    /// from the stored preference.
    /// </summary>
    private static ShotTimerType _shotActiveTimerType;
    /// <summary>
    /// The slider and warning object for the current timer type. Update, LateUpdate and the
    /// window-opening methods all act on these two references rather than on the Type1/Type2
    /// fields.
    /// </summary>
    private UISlider _shotTimeGaugeSlider;
    private UnityEngine.GameObject _shotTimeGaugeWarningObj;
    
    #region StateActions
    /// <summary>
    /// 開始状態[共通]
    /// </summary>
    private class DRStateQuestStartDemo : DRState<DRPlayerManager>
    {
        /// <summary>
        /// The enum value passed here is the state's ID and must also be its index in StateList.
        /// </summary>
        public DRStateQuestStartDemo() : base((int)DRConstant.CharacterStateType.QuestStartDemo, "QuestStartDemo") { }

        /// <summary>
        /// 処理開始
        /// </summary>
        /// <param name="owner"></param>
        public override void Enter(DRPlayerManager owner)
        {
            base.Enter(owner);
        }

        /// <summary>
        /// 毎フレーム処理
        /// </summary>
        /// <param name="owner"></param>
        public override void Update(DRPlayerManager owner)
        {
            base.Update(owner);
        }

        /// <summary>
        /// 処理終了
        /// </summary>
        /// <param name="owner"></param>
        public override void Exit(DRPlayerManager owner)
        {
            base.Exit(owner);
        }
    };

    /// <summary>
    /// バトル開始[共通]
    /// </summary>
    private class DRStateBattleStart : DRState<DRPlayerManager>
    {
        public DRStateBattleStart() : base((int)DRConstant.CharacterStateType.Start, "BattleStart") { }

        /// <summary>
        /// 処理開始
        /// </summary>
        /// <param name="owner"></param>
        public override void Enter(DRPlayerManager owner)
        {
            base.Enter(owner);

            // Sends every unit toward its start point, each with
            // OnFinishedBattleStartPlayersAdvMove as the finish callback.
            owner.OnStartBattleStartPlayersAdvMove();
        }

        /// <summary>
        /// 毎フレーム処理
        /// </summary>
        /// <param name="owner"></param>
        public override void Update(DRPlayerManager owner)
        {
            base.Update(owner);
        }

        /// <summary>
        /// 処理終了
        /// </summary>
        /// <param name="owner"></param>
        public override void Exit(DRPlayerManager owner)
        {
            base.Exit(owner);
        }
    };

    /// <summary>
    /// 最初のウェーブ開始[共通]
    /// </summary>
    private class DRStateInitialWave : DRState<DRPlayerManager>
    {
        public DRStateInitialWave() : base((int)DRConstant.CharacterStateType.InitialWave, "InitialWave") { }

        /// <summary>
        /// 処理開始
        /// </summary>
        /// <param name="owner"></param>
        public override void Enter(DRPlayerManager owner)
        {
            base.Enter(owner);
        }

        /// <summary>
        /// 毎フレーム処理
        /// </summary>
        /// <param name="owner"></param>
        public override void Update(DRPlayerManager owner)
        {
            base.Update(owner);
        }

        /// <summary>
        /// 処理終了
        /// </summary>
        /// <param name="owner"></param>
        public override void Exit(DRPlayerManager owner)
        {
            base.Exit(owner);
        }
    };

    /// <summary>
    /// 待機用のフェーズ[独自]
    /// </summary>
    private class DRStateStandby : DRState<DRPlayerManager>
    {
        public DRStateStandby() : base((int)DRConstant.CharacterStateType.Standby, "StateStandby") { }

        /// <summary>
        /// 処理開始
        /// </summary>
        /// <param name="owner"></param>
        public override void Enter(DRPlayerManager owner)
        {
            base.Enter(owner);


            // Drops the ctrl that was recorded when the last Active state exited.
            owner.ResetWaitCounterCtrl = null;
        }

        /// <summary>
        /// 毎フレーム処理
        /// </summary>
        /// <param name="owner"></param>
        public override void Update(DRPlayerManager owner)
        {
            base.Update(owner);

        }

        /// <summary>
        /// 処理終了
        /// </summary>
        /// <param name="owner"></param>
        public override void Exit(DRPlayerManager owner)
        {
            base.Exit(owner);

            // HelperWaveでは、ゲージをリセットしない
            DREnemyManager enemyManager = DREnemyManager.Inst;
            // Returning here also skips GoToPrescribedLine, so in a helper wave the units stay
            // where they are.
            if (enemyManager && enemyManager.IsHelperWave)
            {
                return;
            }

            // Technical quests keep their gauges across standby; every other routine type resets
            // them.
            bool shouldResetGauge =
                DRPhaseManager.Inst.QuestData.RoutineType != DRData.EQuestRoutineType.Technical;

            // The resume flag works once. It blocks the reset for a resumed battle and is cleared
            // here, after BattleResume has used it to restore the gauges.
            if (DRBattleResumeManager.IsResumePlayerActiveGauge) {
                shouldResetGauge = false;
                DRBattleResumeManager.IsResumePlayerActiveGauge = false;
            }

            // Every unit goes back to the prescribed line; only the gauge reset depends on
            // shouldResetGauge.
            for (int i = 0; i < owner.RefPlayerCtrls.Length; ++i)
            {
                owner.RefPlayerCtrls[i].GoToPrescribedLine();

                if (!shouldResetGauge) { continue; }

                owner.RefPlayerCtrls[i].ResetActiveGauge(false);
            }
        }
    };

    /// <summary>
    /// 待機[ノーマルウェーブで使用][独自]
    /// </summary>
    private class DRStateWait : DRState<DRPlayerManager>
    {
        public DRStateWait() : base((int)DRConstant.CharacterStateType.Wait, "Wait") { }

        /// <summary>
        /// 処理開始
        /// </summary>
        /// <param name="owner"></param>
        public override void Enter(DRPlayerManager owner)
        {
            base.Enter(owner);
            // Goes through the setter, so the ctrl that was active moves into
            // ActivePlayerCtrlPrev.
            DRPlayerManager.Inst.ActivePlayerCtrl = null;

            owner.IsAttackUnitSelectEnd = false;
            for(int i = 0; i < owner.RefPlayerCtrls.Length; ++i)
            {
                owner.RefPlayerCtrls[i].ReturnToBasePos(DRConstant.UnitMoveLineType.Back);
                owner.RefPlayerCtrls[i].OnWaitStarted();
            }
        }

        /// <summary>
        /// 毎フレーム処理
        /// </summary>
        /// <param name="owner"></param>
        public override void Update(DRPlayerManager owner)
        {
            // On each frame, the wait finishes once some unit is active and every unit's command
            // queue is non-empty, with an idle command on top or, for the active unit, any
            // command. Example: three units, the active one moving and two idle, makes both flags
            // true and the broadcast fires. If one idle unit has an empty queue, endCmd is false.
            base.Update(owner);
            bool endCmd = true;
            bool beActive = false;
            foreach(var playerCtrl in owner.RefPlayerCtrls)
            {
                bool activeCtrl = owner.ActivePlayerCtrl == playerCtrl;
                beActive = beActive ? true : activeCtrl;

                if (0 < playerCtrl.RefCmdList.Count)
                {
                    var cmd = playerCtrl.RefCmdList.Peek();
                    var idleCmd = cmd as DRPlayerIdleCmd;
                    endCmd = endCmd ? idleCmd != null || activeCtrl : false;
                }
                else
                {
                    endCmd = false;
                }
            }

            if (endCmd && beActive)
            {
                // Sent on every frame the condition holds, not once.
                DRBattleUtility.Inst.BroadcastMessageForControllers("OnFinishedWaitAttackPlayerMove", SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// 処理終了
        /// </summary>
        /// <param name="owner"></param>
        public override void Exit(DRPlayerManager owner)
        {
            base.Exit(owner);
        }
    };

    /// <summary>
    /// アクティブ[ノーマルウェーブで使用][独自]
    /// </summary>
    private class DRStateActive : DRState<DRPlayerManager>
    {
        public DRStateActive() : base((int)DRConstant.CharacterStateType.Active, "Active") { }

        /// <summary>
        /// 処理開始
        /// </summary>
        /// <param name="owner"></param>
        public override void Enter(DRPlayerManager owner)
        {
            base.Enter(owner);

            // Only the already chosen active unit gets shot use back, but all units receive
            // OnActiveStarted.
            DRPlayerCtrl playerCtrl = owner.ActivePlayerCtrl;
            if (playerCtrl != null)
            {
                playerCtrl.SetCanUseShot(true);
            }

            foreach (var playerCtrl_ in owner.RefPlayerCtrls)
            {
                playerCtrl_.OnActiveStarted();
            }
        }

        /// <summary>
        /// 毎フレーム処理
        /// </summary>
        /// <param name="owner"></param>
        public override void Update(DRPlayerManager owner)
        {
            base.Update(owner);
            // Keeps the shot-time slider and its warning object in step with the active unit's
            // gauge each frame.
            owner.UpdateShotTimeActiveGauge();
        }

        /// <summary>
        /// 処理終了
        /// </summary>
        /// <param name="owner"></param>
        public override void Exit(DRPlayerManager owner)
        {
            base.Exit(owner);

            // Hides the gauge UI before the active unit's shot rights and timer are reset.
            NGUITools.SetActive(owner._shotTimeGaugeSlider.gameObject, false);
            NGUITools.SetActive(owner._shotTimeGaugeWarningObj, false);
            
            for (var i = 0; i < owner.RefPlayerCtrls.Length; ++i)
            {
                owner.RefPlayerCtrls[i].IsFirstShotEnd = false;
            }

            if (owner.ActivePlayerCtrl != null)
            {
                owner.ActivePlayerCtrl.SetCanUseShot(false);
                owner.ActivePlayerCtrl.ResetActiveTimeFromChangeShot();
            }
            // Captured before ProcFinishedActivePhase runs the active unit's end handling.
            owner.ResetWaitCounterCtrl = owner.ActivePlayerCtrl;
            owner.ProcFinishedActivePhase();
        }
    };

    /// <summary>
    /// FeverMode「フィーバーモード」[ノーマルウェーブで使用][独自]
    /// </summary>
    private class DRStateFeverMode : DRState<DRPlayerManager>
    {
        public DRStateFeverMode() : base((int)DRConstant.CharacterStateType.FeverMode, "FeverMode") { }

        /// <summary>
        /// 処理開始
        /// </summary>
        /// <param name="owner"></param>
        public override void Enter(DRPlayerManager owner)
        {
            base.Enter(owner);

            // Pulls units to the foreground line and dims their face icons. Exit restores the icon
            // colour and stops the fever BGM that is started here.
            for(int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; ++i)
            {
                owner.RefPlayerCtrls[i].ReturnToBasePos(DRConstant.UnitMoveLineType.Foreground);
                owner.RefPlayerCtrls[i].FadeOutFaceIconColor();
                owner.RefPlayerCtrls[i].OnFeverModeStarted();
            }
            SysGame.Sound.PlayBGM("BGM_Battle_Fever_Player", 1f);
        }

        /// <summary>
        /// 毎フレーム処理
        /// </summary>
        /// <param name="owner"></param>
        public override void Update(DRPlayerManager owner)
        {
            base.Update(owner);
        }

        /// <summary>
        /// 処理終了
        /// </summary>
        /// <param name="owner"></param>
        public override void Exit(DRPlayerManager owner)
        {
            base.Exit(owner);

            for(int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; ++i)
            {
                owner.RefPlayerCtrls[i].FadeInFaceIconColor();
            }
            SysGame.Sound.StopBGM("BGM_Battle_Fever_Player", SysSound.FadeTimeType.Middle);
        }
    };

    /// <summary>
    /// デッドライン時間[ノーマルウェーブで使用][独自]
    /// </summary>
    private class DRStateDeadline : DRState<DRPlayerManager>
    {
        public DRStateDeadline() : base((int)DRConstant.CharacterStateType.Deadline, "Deadline") { }

        /// <summary>
        /// 処理開始
        /// </summary>
        /// <param name="owner"></param>
        public override void Enter(DRPlayerManager owner)
        {
            base.Enter(owner);
        }

        /// <summary>
        /// 毎フレーム処理
        /// </summary>
        /// <param name="owner"></param>
        public override void Update(DRPlayerManager owner)
        {
            base.Update(owner);
        }

        /// <summary>
        /// 処理終了
        /// </summary>
        /// <param name="owner"></param>
        public override void Exit(DRPlayerManager owner)
        {
            base.Exit(owner);
        }
    };

    /// <summary>
    /// 次のウェーブ準備中[ノーマルウェーブで使用][独自]
    /// </summary>
    private class DRStateNextWave : DRState<DRPlayerManager>
    {
        public DRStateNextWave() : base((int)DRConstant.CharacterStateType.NextWave, "NextWave") { }

        /// <summary>
        /// 処理開始
        /// </summary>
        /// <param name="owner"></param>
        public override void Enter(DRPlayerManager owner)
        {
            base.Enter(owner);
            foreach (DRPlayerCtrl playerCtrl in owner.RefPlayerCtrls)
            {
                playerCtrl.OnNextWaveStarted();
            }
        }

        /// <summary>
        /// 毎フレーム処理
        /// </summary>
        /// <param name="owner"></param>
        public override void Update(DRPlayerManager owner)
        {
            base.Update(owner);
        }

        /// <summary>
        /// 処理終了
        /// </summary>
        /// <param name="owner"></param>
        public override void Exit(DRPlayerManager owner)
        {
            base.Exit(owner);
        }
    };

    /// <summary>
    /// 敵撃破間のインターバル中[ノーマルウェーブで使用][独自]
    /// </summary>
    private class DRStateInterval : DRState<DRPlayerManager>
    {
        public DRStateInterval() : base((int)DRConstant.CharacterStateType.Interval, "Interval") { }

        /// <summary>
        /// 処理開始
        /// </summary>
        /// <param name="owner"></param>
        public override void Enter(DRPlayerManager owner)
        {
            base.Enter(owner);
            foreach (DRPlayerCtrl playerCtrl in owner.RefPlayerCtrls)
            {
                playerCtrl.OnIntervalStarted();
            }
        }

        /// <summary>
        /// 毎フレーム処理
        /// </summary>
        /// <param name="owner"></param>
        public override void Update(DRPlayerManager owner)
        {
            base.Update(owner);
        }

        /// <summary>
        /// 処理終了
        /// </summary>
        /// <param name="owner"></param>
        public override void Exit(DRPlayerManager owner)
        {
            base.Exit(owner);
        }
    };

    /// <summary>
    /// コンティニューフェーズ[共通]
    /// </summary>
    private class DRStateContinue : DRState<DRPlayerManager>
    {
        public DRStateContinue() : base((int)DRConstant.CharacterStateType.Continue, "Continue") { }

        /// <summary>
        /// 処理開始
        /// </summary>
        /// <param name="owner"></param>
        public override void Enter(DRPlayerManager owner)
        {
            base.Enter(owner);

            // The Continue state only notifies units; Continue() refills HP separately.
            foreach(DRPlayerCtrl playerCtrl in owner.RefPlayerCtrls)
            {
                playerCtrl.OnContinueStarted();
            }
        }

        /// <summary>
        /// 毎フレーム処理
        /// </summary>
        /// <param name="owner"></param>
        public override void Update(DRPlayerManager owner)
        {
            base.Update(owner);
        }

        /// <summary>
        /// 処理終了
        /// </summary>
        /// <param name="owner"></param>
        public override void Exit(DRPlayerManager owner)
        {
            base.Exit(owner);
        }
    };

    /// <summary>
    /// リザルト画面[共通]
    /// </summary>
    private class DRStateResult : DRState<DRPlayerManager>
    {
        public DRStateResult() : base((int)DRConstant.CharacterStateType.Result, "Result") { }

        /// <summary>
        /// 処理開始
        /// </summary>
        /// <param name="owner"></param>
        public override void Enter(DRPlayerManager owner)
        {
            base.Enter(owner);
        }

        /// <summary>
        /// 毎フレーム処理
        /// </summary>
        /// <param name="owner"></param>
        public override void Update(DRPlayerManager owner)
        {
            base.Update(owner);
        }

        /// <summary>
        /// 処理終了
        /// </summary>
        /// <param name="owner"></param>
        public override void Exit(DRPlayerManager owner)
        {
            base.Exit(owner);
        }
    };

    /// <summary>
    /// ポーズ[共通]
    /// </summary>
    private class DRStatePause : DRState<DRPlayerManager>
    {
        public DRStatePause() : base((int)DRConstant.CharacterStateType.Pause, "Pause") { }

        /// <summary>
        /// 処理開始
        /// </summary>
        /// <param name="owner"></param>
        public override void Enter(DRPlayerManager owner)
        {
            base.Enter(owner);
        }

        /// <summary>
        /// 毎フレーム処理
        /// </summary>
        /// <param name="owner"></param>
        public override void Update(DRPlayerManager owner)
        {
            base.Update(owner);
        }

        /// <summary>
        /// 処理終了
        /// </summary>
        /// <param name="owner"></param>
        public override void Exit(DRPlayerManager owner)
        {
            base.Exit(owner);
        }
    };

    /// <summary>
    /// アイドル状態[チュートリアルで使用][独自]
    /// </summary>
    private class DRStateIdle : DRState<DRPlayerManager>
    {
        public DRStateIdle() : base((int)DRConstant.CharacterStateType.Idle, DRConstant.CharacterStateType.Idle.ToString()) { }

        /// <summary>
        /// 処理開始
        /// </summary>
        /// <param name="owner"></param>
        public override void Enter(DRPlayerManager owner)
        {
            base.Enter(owner);

            // Idle also starts the battle-start advance move, so both GoToIdle and OnFinishScene
            // send units toward their start points.
            owner.OnStartBattleStartPlayersAdvMove();
        }

        /// <summary>
        /// 毎フレーム処理
        /// </summary>
        /// <param name="owner"></param>
        public override void Update(DRPlayerManager owner)
        {
            base.Update(owner);
        }

        /// <summary>
        /// 処理終了
        /// </summary>
        /// <param name="owner"></param>
        public override void Exit(DRPlayerManager owner)
        {
            base.Exit(owner);
        }
    };

    #endregion

    protected override void OnStartScene()
    {
        base.OnStartScene();
        // Assigned before anything else, because the state code and later methods reach the
        // manager through Inst.
        Inst = this;
        PlayerHP = 1;
        PlayerHPMax = 1;
        IsInitLeaderSkill = false;
        IsInitEquipmentSkill = false;
        // The machine must exist before ChangeState. InitializeStateMachine builds it only when it
        // is null, so a second OnStartScene reuses the same states.
        InitializeStateMachine();
        StateMachine.ChangeState(StateList[(int)DRConstant.CharacterStateType.QuestStartDemo]);
        // Chooses the shot-time slider before any Update or LateUpdate touches
        // _shotTimeGaugeSlider.
        InitializeShotGauge();

        IsInvincible = false;
        // The money and counts are set through their properties, so the labels show 0. PlayerExp
        // has no label and is set directly.
        RefMoney = 0;
        PlayerExp = 0;
        GetUnitDataList = new List<DRBattleDropUnitData>();
        GetEquipmentDataList = new List<DRData.DRDataEquipment>();
        GetItemDataList = new List<DRData.DRDataRewardSet>();
        GetBattleDrop = new DRBattleDropData();
        GetUnitCount = 0;
        GetEquipCount = 0;
        GetItemCount = 0;
        GetContinueCount = 0;

        AddSelectableAlphaDir = 1;

        // The starting sort order is the array index. LinedUp reads NowSortOrder to find each
        // unit's slot position.
        for (int i = 0; i < RefPlayerCtrls.Length; i++) {
            RefPlayerCtrls[i].NowSortOrder = i;
        }

        // Six slots each, all -1, which reads as no shield and no reinforcement.
        ShieldReduceRatio = new float[]{ -1.0f, -1.0f, -1.0f, -1.0f, -1.0f, -1.0f };
        ReinforceAttackRate = new float[]{ -1.0f, -1.0f, -1.0f, -1.0f, -1.0f, -1.0f };
        IsFeverModeTakeOver = false;
        IsAttackUnitSelectEnd = false;
        ActivePlayerCtrl = null;
        ActivePlayerCtrlPrev = null;
        IsFeverSoulInPlay = false;
        AlreadyStolen = false;
        InvokedSteal = false;
        HasLeaderSkillIgnoreDamageDisadvantage = false;
        ShotConversionUsedNumInQuest = new Dictionary<int, int>();
        ShotConversionUsedNumAtWave = new Dictionary<int, int>();
        EnduranceManager = new DRLeaderSkillEnduranceManager();
        ActiveEnduranceSkill = null;
        UnbindTimeCtrl = new DRPlayerSkillUnbindTimeCtrl();
        ElementCounterShieldCtrl = new DRPlayerSkillElementCounterShieldCtrl();
        SlowPlayerCtrl = new DREnemySkillSlowPlayerCtrl();
        DecreaseShotChangeTimeCtrl = new DREnemySkillDecreaseShotChangeTimeCtrl();
        ShieldSkillIconPositionManager = new DRShieldSkillIconPositionManager();
        IncWaitTimeCtrl = new IncreaseWaitTimeCtrl();

        // StartCoroutine runs each coroutine up to its first yield right away. LeaderSkillList,
        // PassiveSkillList and EquipmentSkillList therefore exist once these calls return; the
        // rest waits for unit data.
        StartCoroutine(InitLeaderSkill());
        StartCoroutine(InitEquipmentSkill());
        MoveWaveVoicePossessionUnitList.Clear();
        // The sub unit manager is instantiated under this object and destroyed in OnFinishScene.
        SubUnitManager = (DRUtility.Instantiate(RefPlayerSkillSubUnitManager, transform))
            .GetComponent<DRPlayerSkillSubUnitManager>();
    }

    /// <summary>
    /// Tears the battle down. It clears the fever flag without the side effects of setting it,
    /// drops the skill-ready flags and moves to Idle. It destroys 2D skill objects but only
    /// deactivates 3D ones, re-centres the player parent and stops coroutines such as unfinished
    /// skill setup.
    /// </summary>
    protected void OnFinishScene()
    {
        CatchedFever = false;
        IsInitLeaderSkill = false;
        IsInitEquipmentSkill = false;
        StateMachine.ChangeState(StateList[(int)DRConstant.CharacterStateType.Idle]);

        foreach (Transform playerSkill in RefSkill2DParent.transform)
        {
            Destroy(playerSkill.gameObject);
        }
        foreach (Transform playerSkill in RefSkill3DParent.transform)
        {
            playerSkill.gameObject.SetActive(false);
        }

        DRBattleUtility.Inst.RefPlayerParentObj.transform.localPosition = Vector3.zero;

        Destroy(SubUnitManager.gameObject);

        StopAllCoroutines();
    }

    /// <summary>
    /// Command buttons are hidden whenever they can no longer be shown, even outside the phases
    /// handled below.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (Inst == null)
        {
            return;
        }
        if(CanShowUnitCommandButtons() == false && RefCommandButtonCtrl.IsShowing)
        {
            RefCommandButtonCtrl.Hide();
        }

        if(DRPhaseManager.Inst == null){
        	return;
        }

        // State updates and every later step in this method run only in the Active, Wait and
        // Result phases.
        if (DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active
              && DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Wait
              && DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Result) {
            return;
        }

        // フェーズ共通更新
        StateMachine.Update();

        // When item pickup movement is allowed and no item objects remain, units return to the
        // prescribed line and the blackout curtain is shown. The flag is then cleared so this runs
        // once.
        if (IsCanMoveForGetItem && DRBattleUtility.Inst.RefItemParentTrans.childCount <= 0)
        {
            for (int i = 0; i < RefPlayerCtrls.Length; i++)
            {
                RefPlayerCtrls[i].ReturnToBasePos(DRConstant.UnitMoveLineType.Prescribed);
            }
            SwitchBlackOutCurtain(true);
            IsCanMoveForGetItem = false;
        }

        if (DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active)
        {
            // Timed player effects advance only while active time is not paused, so their
            // remaining times freeze during a pause.
            if (!PauseActiveTime)
            {
                DRShieldSkillManager.Inst.UpdatePlayerShieldTime();
                DRReinforceAttackManager.Inst.UpdatePlayerReinforceAttackTime();
                UnbindTimeCtrl.Update();
                ElementCounterShieldCtrl.Update();
                IncWaitTimeCtrl.Update();
                SlowPlayerCtrl.Update();
                DecreaseShotChangeTimeCtrl.Update();
            }
        }

        // Endurance timing and the HP-ratio leader buffs update every frame in the three phases
        // above.
        EnduranceManager.UpdateEndurance(Time.deltaTime);
        UpdateLeaderSkillEffect();
    }

    /// <summary>
    /// Runs after every Update, so the Type2 slider follows the active unit's screen position for
    /// the current frame.
    /// </summary>
    void LateUpdate()
    {
        LateUpdateShotTimeActiveGauge();
    }

    /// <summary>
    /// When a fever soul appears, summons end, the active unit loses shot use, the active slider
    /// hides and positive damage is blocked through IsInvincible. OnFeverSoulCaught clears the
    /// in-play flag and shows the slider again.
    /// </summary>
    public void OnFeverSoulSpawned()
    {
        FinishSubUnits();

        if (ActivePlayerCtrl != null)
        {
            ActivePlayerCtrl.SetCanUseShot(false);
        }
        IsFeverSoulInPlay = true;
        RefActiveSliderCtrl.Show(false);
        IsInvincible = true;
    }

    public void OnFeverSoulCaught()
    {
        IsFeverSoulInPlay = false;
        RefActiveSliderCtrl.Show(true);
    }

    /* 各Managerからメッセージを送る＆受け取る */
    protected void OnQuestStartDemoStarted()
    {
        Inst.SetFaceAll(DRConstant.FacialAnimType.Default);
        StateMachine.ChangeState(StateList[(int)DRConstant.CharacterStateType.QuestStartDemo]);
    }

    protected void OnBattleStartStarted()
    {
        StateMachine.ChangeState(StateList[(int)DRConstant.CharacterStateType.Start]);
    }

    protected void OnInitialWaveStarted()
    {
        StateMachine.ChangeState(StateList[(int)DRConstant.CharacterStateType.InitialWave]);
    }

    protected void OnStandbyStarted()
    {
        StateMachine.ChangeState(StateList[(int)DRConstant.CharacterStateType.Standby]);
    }

    protected void OnWaitStarted()
    {
        StateMachine.ChangeState(StateList[(int)DRConstant.CharacterStateType.Wait]);
    }

    protected void OnActiveStarted()
    {
        StateMachine.ChangeState(StateList[(int)DRConstant.CharacterStateType.Active]);
    }

    protected void OnFeverModeStarted()
    {
        StateMachine.ChangeState(StateList[(int)DRConstant.CharacterStateType.FeverMode]);
    }

    protected void OnDeadlineStarted()
    {
        // Summoned sub units end before the deadline state begins.
        FinishSubUnits();
        StateMachine.ChangeState(StateList[(int)DRConstant.CharacterStateType.Deadline]);
    }

    protected void OnIntervalStarted()
    {
        StateMachine.ChangeState(StateList[(int)DRConstant.CharacterStateType.Interval]);
    }

    protected void OnNextWaveStarted()
    {
        StateMachine.ChangeState(StateList[(int)DRConstant.CharacterStateType.NextWave]);
    }

    public void GoToIdle()
    {
        StateMachine.ChangeState(StateList[(int)DRConstant.CharacterStateType.Idle]);
    }

    /// <summary>
    /// Command buttons return only when the player is not touching input, a unit is active and
    /// active time is not paused.
    /// </summary>
    public void OnPlayerTimeResumed()
    {
        if (!DRUtility.IsPlayerInputting()
            && ActivePlayerCtrl != null
            && !PauseActiveTime)
        {
            RefCommandButtonCtrl.Show(ActivePlayerCtrl, false);
        }
    }

    /// <summary>
    /// Only in the active phase. Shows buttons for ActivePlayerCtrl without the
    /// CanShowUnitCommandButtons check.
    /// </summary>
    public void OnPlayerSkillMenuCancelClosed()
    {
        if (DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active)
        {
            RefCommandButtonCtrl.Show(ActivePlayerCtrl, false);
        }
    }

    /// <summary>
    /// Units without a skill gauge are skipped.
    /// </summary>
    public void OnChangeSkillGaugeOption(DRPlayerSkillGuage.GaugeType type)
    {
        foreach (var e in RefPlayerCtrls) {
            var guage = e.PlayerSkillGuage;
            if (guage != null)
            {
                guage.OnChangeSkillGaugeOption(type);
            }
        }
    }

    /// <summary>
    /// Fills one unit's leader-skill effect from the given list. Each Leader/Friend pair calls the
    /// same utility, with false for the own leader's skills and true for the helper's.
    /// </summary>
    public static void UpdateLeaderSkillSingleEffect(ref DRLeaderSkillSingleEffect singleEffect,
                                                     DRData.DRDataPlayerUnitInstance unitData,
                                                     List<DRLeaderSkillBase> leaderSkillList)
    {
        singleEffect.BuffPartyAttack = DRLeaderSkillUtility.CalculateFactorAttack(unitData, leaderSkillList);
        singleEffect.BuffPartyRecover = DRLeaderSkillUtility.CalculateFactorRecover(unitData, leaderSkillList);
        singleEffect.BuffPartyHp = DRLeaderSkillUtility.CalculateFactorHP(unitData, leaderSkillList);
        singleEffect.BuffLeaderAttack = DRLeaderSkillUtility.CalculateFactorAttackForLeader(unitData, leaderSkillList);
        singleEffect.BuffLeaderRecover = DRLeaderSkillUtility.CalculateFactorRecoverForLeader(unitData, leaderSkillList);
        singleEffect.BuffLeaderHp = DRLeaderSkillUtility.CalculateFactorHPForLeader(unitData, leaderSkillList);
        singleEffect.SkillGaugeCharge = DRLeaderSkillUtility.CalculateGaugeCharge(unitData, leaderSkillList);
        singleEffect.SkillRequireReduction = DRLeaderSkillUtility.CalculateSkillGaugeExtension(unitData, leaderSkillList);
        singleEffect.SkillSuperRiseProbability = DRLeaderSkillUtility.CalculateRiseProbability(unitData, leaderSkillList);
        singleEffect.SkillDamageIncrease = DRLeaderSkillUtility.CalculateIncreaseAttackSkillDamage(unitData, leaderSkillList);
        singleEffect.GainSpByHeartResource = DRLeaderSkillUtility.CalculateSkillResourceGain(unitData, leaderSkillList);
        singleEffect.IsLeaderNormalShotSkillChargePresenter
                = DRLeaderSkillUtility.CalculateNormalShotSkillChargePresenter(unitData, leaderSkillList, false);
        singleEffect.IsFriendNormalShotSkillChargePresenter
                = DRLeaderSkillUtility.CalculateNormalShotSkillChargePresenter(unitData, leaderSkillList, true);
        singleEffect.LeaderNormalShotSkillCharge
                = DRLeaderSkillUtility.CalculateNormalShotSkillCharge(unitData, leaderSkillList, false);
        singleEffect.FriendNormalShotSkillCharge
                = DRLeaderSkillUtility.CalculateNormalShotSkillCharge(unitData, leaderSkillList, true);
        singleEffect.WaitTimeReduction = DRLeaderSkillUtility.CalculateWaitReduction(unitData, leaderSkillList);
        singleEffect.LeaderBuffPartyHpRatio = DRLeaderSkillUtility.CalculateFactorForPartyHpRatio(unitData, leaderSkillList, false);
        singleEffect.FriendBuffPartyHpRatio = DRLeaderSkillUtility.CalculateFactorForPartyHpRatio(unitData, leaderSkillList, true);
    }

    /// <summary>
    /// Equipment version. It has separate party-wide and own-unit buffs and no leader/friend split.
    /// </summary>
    public static void UpdateEquipmentSkillSingleEffect(ref DREquipmentSkillSingleEffect singleEffect,
                                                        DRData.DRDataPlayerUnitInstance unitData,
                                                        List<DREquipmentSkillBase> equipmentSkillList)
    {
        singleEffect.BuffPartyAttack = DREquipmentSkillUtility.CalculateFactorAttackForParty(unitData, equipmentSkillList);
        singleEffect.BuffPartyRecover = DREquipmentSkillUtility.CalculateFactorRecoverForParty(unitData, equipmentSkillList);
        singleEffect.BuffPartyHp = DREquipmentSkillUtility.CalculateFactorHPForParty(unitData, equipmentSkillList);
        singleEffect.BuffAttack = DREquipmentSkillUtility.CalculateFactorAttack(unitData, equipmentSkillList);
        singleEffect.BuffRecover = DREquipmentSkillUtility.CalculateFactorRecover(unitData, equipmentSkillList);
        singleEffect.BuffHp = DREquipmentSkillUtility.CalculateFactorHP(unitData, equipmentSkillList);
        singleEffect.SkillGaugeCharge = DREquipmentSkillUtility.CalculateGaugeCharge(unitData, equipmentSkillList);
        singleEffect.SkillRequireReduction = DREquipmentSkillUtility.CalculateSkillGaugeExtension(unitData, equipmentSkillList);
        singleEffect.SkillSuperRiseProbability = DREquipmentSkillUtility.CalculateRiseProbability(unitData, equipmentSkillList);
        singleEffect.SkillDamageIncrease = DREquipmentSkillUtility.CalculateIncreaseAttackSkillDamage(unitData, equipmentSkillList);
        singleEffect.GainSpByHeartResource = DREquipmentSkillUtility.CalculateSkillResourceGain(unitData, equipmentSkillList);
        singleEffect.WaitTimeReduction = DREquipmentSkillUtility.CalculateWaitReduction(unitData, equipmentSkillList);
    }

    /// <summary>
    /// Combined effect: each value is computed from the leader and equipment lists together.
    /// InitLeaderSkill reads BuffPartyHp and BuffHp from this effect to size HP.
    /// </summary>
    public static void UpdateSkillSingleEffect(ref DRSkillSingleEffect singleEffect,
                                               DRData.DRDataPlayerUnitInstance unitData,
                                               List<DRLeaderSkillBase> leaderSkillList,
                                               List<DREquipmentSkillBase> equipmentSkillList)
    {
        singleEffect.BuffPartyAttack = DRSkillUtility.CalculateFactorAttackForParty(
            unitData, leaderSkillList, equipmentSkillList);
        singleEffect.BuffPartyRecover = DRSkillUtility.CalculateFactorRecoverForParty(
            unitData, leaderSkillList, equipmentSkillList);
        singleEffect.BuffPartyHp = DRSkillUtility.CalculateFactorHPForParty(
            unitData, leaderSkillList, equipmentSkillList);
        singleEffect.BuffAttack = DRSkillUtility.CalculateFactorAttack(
            unitData, leaderSkillList, equipmentSkillList);
        singleEffect.BuffRecover = DRSkillUtility.CalculateFactorRecover(
            unitData, leaderSkillList, equipmentSkillList);
        singleEffect.BuffHp = DRSkillUtility.CalculateFactorHP(
            unitData, leaderSkillList, equipmentSkillList);
        singleEffect.SkillGaugeCharge = DRSkillUtility.CalculateSkillGaugeCharge(
            unitData, leaderSkillList, equipmentSkillList);
        singleEffect.SkillRequireReduction = DRSkillUtility.CalculateSkillGaugeExtension(
            unitData, leaderSkillList, equipmentSkillList);
        singleEffect.SkillSuperRiseProbability = DRSkillUtility.CalculateRiseProbability(
            unitData, leaderSkillList, equipmentSkillList);
        singleEffect.SkillDamageIncrease = DRSkillUtility.CalculateIncreaseAttackSkillDamage(
            unitData, leaderSkillList, equipmentSkillList);
        singleEffect.GainSpByHeartResource = DRSkillUtility.CalculateSkillResourceGain(
            unitData, leaderSkillList, equipmentSkillList);
        singleEffect.WaitTimeReduction = DRSkillUtility.CalculateWaitReduction(
            unitData, leaderSkillList, equipmentSkillList);
    }

    /// <summary>
    /// Feeds the current HP fraction into both HP-ratio buffs of every unit. For example, 300 of
    /// 1200 HP passes 0.25; the 1.0f factor forces float division.
    /// </summary>
    public void UpdateLeaderSkillEffect()
    {
        float hpRate = 1.0f * PlayerHP / PlayerHPMax;
        for (int i = 0; i < RefPlayerCtrls.Length; ++i) {
            RefPlayerCtrls[i].ReceivedLeaderSkillEffect.LeaderBuffPartyHpRatio.Update(hpRate);
            RefPlayerCtrls[i].ReceivedLeaderSkillEffect.FriendBuffPartyHpRatio.Update(hpRate);
        }
    }

    /// <summary>
    /// Works on a local copy and writes it back through the property, so the ctrl is updated
    /// whether the effect is a struct or a class. The two methods below follow the same pattern.
    /// </summary>
    private void SetLeaderSkillSingleEffect(DRPlayerCtrl ctrl)
    {
        var singleEffect = ctrl.ReceivedLeaderSkillEffect;
        var unitData = ctrl.UnitData;
        UpdateLeaderSkillSingleEffect(ref singleEffect, unitData, LeaderSkillList);
        ctrl.ReceivedLeaderSkillEffect = singleEffect;
    }

    private void SetEquipmentSkillSingleEffect(DRPlayerCtrl ctrl)
    {
        var singleEffect = ctrl.ReceivedEquipmentSkillEffect;
        var unitData = ctrl.UnitData;
        UpdateEquipmentSkillSingleEffect(ref singleEffect, unitData, EquipmentSkillList);
        ctrl.ReceivedEquipmentSkillEffect = singleEffect;
    }

    private void SetSkillSingleEffect(DRPlayerCtrl ctrl)
    {
        var singleEffect = ctrl.ReceivedSkillEffect;
        var unitData = ctrl.UnitData;
        UpdateSkillSingleEffect(ref singleEffect, unitData, LeaderSkillList, EquipmentSkillList);
        ctrl.ReceivedSkillEffect = singleEffect;
    }

    /// <summary>
    /// Staging around a skill user: each other non-null unit goes to line -9 when isOut is true,
    /// and otherwise back to its prescribed line.
    /// </summary>
    public void MoveOtherUnit(bool isOut, DRPlayerCtrl skillUser)
    {
        for (int i = 0; i < this.RefPlayerCtrls.Length; i++)
        {
            if (this.RefPlayerCtrls[i] == null)
            {
                continue;
            }

            if (this.RefPlayerCtrls[i] == skillUser)
            {
                continue;
            }

            if (isOut) {
                RefPlayerCtrls[i].GoToTargetLine(-9.0f, null, false);
            } else {
                RefPlayerCtrls[i].GoToPrescribedLine();
            }
        }
    }

    /// <summary>
    /// Sends each other non-null unit to line -7, first resetting the rotation and shadow of any
    /// unit that is lying.
    /// </summary>
    public void MoveOtherUnitForward(DRPlayerCtrl skillUser)
    {
        for (int i = 0; i < this.RefPlayerCtrls.Length; i++)
        {
            if(this.RefPlayerCtrls[i] == null)
            {
                continue;
            }

            if(this.RefPlayerCtrls[i] == skillUser)
            {
                continue;
            }

            if (this.RefPlayerCtrls[i].IsLying)
            {
                this.RefPlayerCtrls[i].ResetPlayerRotationAndShadow();
            }
            
            this.RefPlayerCtrls[i].GoToTargetLine(-7.0f);
        }
    }

    /// <summary>
    /// Unison staging. Each other unit first loses its unison flag. Units listed in dict take their
    /// settings and move to that x, z and angle; the rest go to line -9. The skill user is left
    /// untouched.
    /// </summary>
    public void MoveOtherUnitForward(DRPlayerCtrl skillUser, Dictionary<DRPlayerCtrl, DRData.DRDataActiveSkillActionPlayerUnison.STUnitSettigs> dict)
    {
        for (int i = 0; i < this.RefPlayerCtrls.Length; i++)
        {
            if (this.RefPlayerCtrls[i] == null)
            {
                continue;
            }
            
            if (this.RefPlayerCtrls[i] == skillUser)
            {
                continue;
            }

            this.RefPlayerCtrls[i].IsUnisonMember = false;
            
            if (this.RefPlayerCtrls[i].IsLying)
            {
                this.RefPlayerCtrls[i].ResetPlayerRotationAndShadow();
            }
            
            if (!dict.ContainsKey(this.RefPlayerCtrls[i]))
            {
                this.RefPlayerCtrls[i].GoToTargetLine(-9f);
            }
            else
            {
                this.RefPlayerCtrls[i].UnisonSettigs = dict[RefPlayerCtrls[i]];
                this.RefPlayerCtrls[i].IsUnisonMember = true;
                this.RefPlayerCtrls[i].GoToTargetLine(
                    this.RefPlayerCtrls[i].UnisonSettigs.Position.x,
                    this.RefPlayerCtrls[i].UnisonSettigs.Position.z,
                    this.RefPlayerCtrls[i].UnisonSettigs.Angle
                );
            }
        }
    }
		
	#region Action系

    /// <summary>
    /// アクション開始処理(ダメージラベル)
    /// </summary>
    /// <param name="damage">ダメージ値</param>
    protected void StartDamageLabelAction(int damage)
    {
        // When TakeDamage heals, the value here is negative; the label receives the already
        // clamped amount.
        RefPlayerDamageLabel.SetDamage(damage);
    }

    #endregion
    
    /// <summary>
    /// Calls Dead on each unit. TakeDamage uses it after HP reaches 0.
    /// </summary>
    public void UnitDead()
    {
        for (int i = 0; i < RefPlayerCtrls.Length; ++i)
        {
            RefPlayerCtrls[i].Dead();
        }
    }

    /// <summary>
    /// Coroutine that gathers leader and passive skills. Once units are loaded and equipment skills
    /// are ready, it sums party HP. It sets IsInitLeaderSkill last, so readers of that flag see
    /// finished lists and HP.
    /// </summary>
    protected IEnumerator InitLeaderSkill()
    {
        LeaderSkillList = new List<DRLeaderSkillBase>();
        PassiveSkillList = new List<DRLeaderSkillBase>();

        // PlayerCtrl.UnitData の継承が終わるのを待つ
    	while (true) {
            bool Loaded = true;
            foreach (DRPlayerCtrl Ctrl in RefPlayerCtrls) {
                if (Ctrl.UnitData == null) {
                    Loaded = false;
                    break;
                }
            }
            if (Loaded) {
                break;
            }
            yield return 0;
    	}

        var LeaderUnit = DRData.DRDataManager.Instance.UserManager.Player.LeaderUnit;
        var LeaderUnitHelper = DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData;
        DRLeaderSkillBase LeaderSkill = null;
        // allUnits is the main party plus the helper slot, which can be null; every created skill
        // receives it as its unit set.
        List<DRData.DRDataPlayerUnitInstance> allUnits = new List<DRData.DRDataPlayerUnitInstance>();
        allUnits.AddRange(DRData.DRDataManager.Instance.UnitManager.PlayerMainParty.PlayerUnitList);
        allUnits.Add(LeaderUnitHelper);

        // The own leader's conditions are tested against the party, minus units that share the
        // leader's ID, plus the helper.
        if (LeaderUnit != null) {
            List<DRData.DRDataPlayerUnitInstance> unitList = new List<DRData.DRDataPlayerUnitInstance>();
            foreach (DRData.DRDataPlayerUnitInstance unit in DRData.DRDataManager.Instance.UnitManager.PlayerMainParty.PlayerUnitList) {
                if (unit.ID != LeaderUnit.ID) {
                    unitList.Add(unit);
                }
            }
            unitList.Add(LeaderUnitHelper);
            foreach (DRData.DRDataLeaderSkill dataLeaderSkill in LeaderUnit.LeaderSkills) {
                if (!IsMetLeaderSkillCondition(unitList, dataLeaderSkill.Conditions)) {
                    continue;
                }
                LeaderSkill = SetLeaderSkill(LeaderUnit, allUnits, dataLeaderSkill);
                if (LeaderSkill != null) {
                    LeaderSkillList.Add(LeaderSkill);
                }
            }
        }
        // The helper's skills are tested against the main party only and are created with isFriend
        // set to true.
        if (LeaderUnitHelper != null) {
            List<DRData.DRDataPlayerUnitInstance> unitList = new List<DRData.DRDataPlayerUnitInstance>(DRData.DRDataManager.Instance.UnitManager.PlayerMainParty.PlayerUnitList);
            foreach (DRData.DRDataLeaderSkill dataLeaderSkill in LeaderUnitHelper.LeaderSkills) {
                if (!IsMetLeaderSkillCondition(unitList, dataLeaderSkill.Conditions)) {
                    continue;
                }
                LeaderSkill = SetLeaderSkill(LeaderUnitHelper, allUnits, dataLeaderSkill, true);
                if (LeaderSkill != null) {
                    LeaderSkillList.Add(LeaderSkill);
                }
            }
        }

        // Disable lists are applied to leader and passive skills separately, so a skill in one
        // list never removes a skill in the other.
        RegisterPassiveSkill(LeaderUnitHelper, allUnits);
        CheckDisableLeaderSkill(LeaderSkillList);
        CheckDisableLeaderSkill(PassiveSkillList);

        // HP needs the equipment list, because SetEquipmentSkillSingleEffect and
        // SetSkillSingleEffect read EquipmentSkillList.
        while (true) {
            if (IsEndInitializeSetting && IsInitEquipmentSkill) {
                break;
            }
            yield return 0;
        }

        // HP is reset on each attempt. Only a null UnitData on the first ctrl makes it wait
        // another frame; otherwise the sum stops at the first ctrl without data.
        while (true) {
            bool isNullData = true;
            PlayerHP = 0;
            PlayerHPMax = 0;
            foreach (DRPlayerCtrl ctrl in RefPlayerCtrls) {
                if (ctrl.UnitData == null) {
                    break;
                }
                isNullData = false;
                SetLeaderSkillSingleEffect(ctrl);
                SetEquipmentSkillSingleEffect(ctrl);
                SetSkillSingleEffect(ctrl);

                // Unit HP is base HP times the support correction, truncated, then times the party
                // HP buff plus the flat HP buff, truncated again. Example: 1000 HP with ratio 0.1
                // gives 1100; with BuffPartyHp 1.5 and BuffHp 50 that becomes 1700.
                int dataHp = ctrl.UnitData.HP;
                float supportCorrection = 1f + ctrl.SupportSkillCtrl.UnitCorrectionSumRatio;
                float leaderSkillBuffParty = ctrl.ReceivedSkillEffect.BuffPartyHp;
                float leaderSkillBuff = ctrl.ReceivedSkillEffect.BuffHp;
                var unitHp = (int)((int)(dataHp * supportCorrection) * leaderSkillBuffParty + leaderSkillBuff);
                PlayerHP += unitHp;
            }
            if (isNullData) {
                yield return 0;
            } else {
                break;
            }
        }

        // Max HP becomes the summed starting HP, and the bar is synced and reset to it.
        RefUIInfoBarHealth.ValueMax = PlayerHPMax = PlayerHP;
        RefUIInfoBarHealth.Value = PlayerHP;
        RefUIInfoBarHealth.SyncTrail(true);
        RefUIInfoBarHealth.Reset();
        HasLeaderSkillIgnoreDamageDisadvantage = DRLeaderSkillUtility.HasLeaderSkillIgnoreDamageDisadvantage();
        IsInitLeaderSkill = true;
    }

    /// <summary>
    /// IDs are gathered from all skills before anything is removed, so a skill that is itself
    /// removed still disables its targets. Example: if A disables B and B disables C, both B and C
    /// are removed. Removal matches by SkillId, so every copy with that ID goes.
    /// </summary>
    public static void CheckDisableLeaderSkill(List<DRLeaderSkillBase> leaderSkillList)
    {
        HashSet<long> idSet = new HashSet<long>();
        foreach (DRLeaderSkillBase skill in leaderSkillList) {
            if (skill.DisableSkillIds == null) {
                continue;
            }
            foreach (long id in skill.DisableSkillIds) {
                idSet.Add(id);
            }
        }
        foreach (long id in idSet) {
            leaderSkillList.RemoveAll(skill => skill.SkillId == id);
        }
    }
    
    /// <summary>
    /// A null or empty condition list always passes.
    /// </summary>
    public static bool IsMetLeaderSkillCondition(List<DRData.DRDataPlayerUnitInstance> unitList, List<DRData.DRDataLeaderSkillCondition> conditionList)
    {
        if (conditionList == null || conditionList.Count == 0)
        {
            return true;
        }
        int unitUseFlags = 0;
        int conditionIndex = 0;
        return IsMetOneLeaderSkillCondition(unitList, unitUseFlags, conditionList, conditionIndex);
    }

    /// <summary>
    /// Backtracking match in which each condition must be met by a different unit. unitUseFlags
    /// marks units already taken, with unit i at bit 1 &lt;&lt; (count - i - 1); with 3 units, unit
    /// 0 is bit 4 and unit 2 is bit 1. Example: unit 0 meets A and B, unit 1 meets only A. A takes
    /// unit 0 and B finds no free unit, so A retries with unit 1 and B takes unit 0, giving true.
    /// </summary>
    public static bool IsMetOneLeaderSkillCondition(List<DRData.DRDataPlayerUnitInstance> unitList, int unitUseFlags, List<DRData.DRDataLeaderSkillCondition> conditionList, int conditionIndex)
    {
        // 全ての条件を満たした
        if (conditionIndex >= conditionList.Count)
        {
            return true;
        }
        for (int unitIndex = unitList.Count, i = 0; i < unitIndex; ++i)
        {
            int unitBit = 1 << (unitIndex - i - 1);
            // 別の条件で使用済み
            if ((unitBit & unitUseFlags) == unitBit)
            {
                continue;
            }
            // 条件を満たしていない
            if (!conditionList[conditionIndex].IsMetCondition(unitList[i]))
            {
                continue;
            }
            // 別の条件で使い始める
            int nextUnitUseFlags = unitUseFlags | unitBit;
            if (IsMetOneLeaderSkillCondition(unitList, nextUnitUseFlags, conditionList, conditionIndex + 1))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Maps the data's skill type to its skill class. Returns null when either argument is null or
    /// the type has no case here.
    /// </summary>
    public static DRLeaderSkillBase SetLeaderSkill(
        DRData.DRDataPlayerUnitInstance leaderUnit, List<DRData.DRDataPlayerUnitInstance> allUnits,
        DRData.DRDataLeaderSkill skillData, bool isFriend = false)
    {
        DRLeaderSkillBase result = null;
        if (leaderUnit != null && skillData != null) {
            switch (skillData.Type) {
                case DRData.ELeaderSkillType.BuffParty            : result = new DRLeaderSkillBuffParty(leaderUnit, allUnits, skillData, isFriend); break;
                case DRData.ELeaderSkillType.DamageReduction      : result = new DRLeaderSkillDamageReduction(leaderUnit, allUnits, skillData, isFriend); break;
                case DRData.ELeaderSkillType.SkillGaugeExtension  : result = new DRLeaderSkillSkillGaugeExtension(leaderUnit, allUnits, skillData, isFriend); break;
                case DRData.ELeaderSkillType.SkillGaugeCharge     : result = new DRLeaderSkillSkillGaugeCharge(leaderUnit, allUnits, skillData, isFriend); break;
                case DRData.ELeaderSkillType.WaitReduction        : result = new DRLeaderSkillWaitReduction(leaderUnit, allUnits, skillData, isFriend); break;
                case DRData.ELeaderSkillType.SkillGaugeChargeFromRecover   : result = new DRLeaderSkillSkillResourceGain(leaderUnit, allUnits, skillData, isFriend); break;
                case DRData.ELeaderSkillType.RecoverFromSkillResouce       : result = new DRLeaderSkillHPResourceGain(leaderUnit, allUnits, skillData, isFriend); break;
                case DRData.ELeaderSkillType.SuperRiseProbability          : result = new DRLeaderSkillSuperRiseProbability(leaderUnit, allUnits, skillData, isFriend); break;
                case DRData.ELeaderSkillType.BuffLeader                    : result = new DRLeaderSkillBuffLeader(leaderUnit, allUnits, skillData, isFriend); break;
                case DRData.ELeaderSkillType.IncreaseAttackSkillDamage     : result = new DRLeaderSkillIncreaseAttackSkillDamage(leaderUnit, allUnits, skillData, isFriend); break;
                case DRData.ELeaderSkillType.Endurance                     : result = new DRLeaderSkillEndurance(leaderUnit, allUnits, skillData, isFriend); break;
                case DRData.ELeaderSkillType.BuffPartyByHpRatio            : result = new DRLeaderSkillBuffPartyHpRatio(leaderUnit, allUnits, skillData, isFriend); break;
                case DRData.ELeaderSkillType.SkillGaugeChargeFromNormalShot: result = new DRLeaderSkillSkillResourceGainFromNormalShot(leaderUnit, allUnits, skillData, isFriend); break;
                case DRData.ELeaderSkillType.CancelDecreaseShotChangeTime  : result = new DRLeaderSkillCancelDecreaseShotChangeTime(leaderUnit, allUnits, skillData, isFriend); break;
                case DRData.ELeaderSkillType.IgnoreDamageDisadvantage      : result = new DRLeaderSkillIgnoreDamageDisadvantage(leaderUnit, allUnits, skillData, isFriend); break;
            }
        }
        return result;
    }

    /// <summary>
    /// Equipment skills come from every non-null unit in the party plus the helper, and conditions
    /// are tested against all those units, the owner included. IsInitEquipmentSkill is set after
    /// disable filtering, which releases InitLeaderSkill's wait.
    /// </summary>
    protected IEnumerator InitEquipmentSkill()
    {
        EquipmentSkillList = new List<DREquipmentSkillBase>();

        // PlayerCtrl.UnitData の継承が終わるのを待つ
        while (true) {
            bool Loaded = true;
            foreach (DRPlayerCtrl Ctrl in RefPlayerCtrls) {
                if (Ctrl.UnitData == null) {
                    Loaded = false;
                    break;
                }
            }
            if (Loaded) {
                break;
            }
            yield return 0;
        }

        var allUnits = new List<DRData.DRDataPlayerUnitInstance>();
        var LeaderUnitHelper = DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData;
        DREquipmentSkillBase EquipmentSkill = null;
        allUnits.AddRange(DRData.DRDataManager.Instance.UnitManager.PlayerMainParty.PlayerUnitList);
        allUnits.Add(LeaderUnitHelper);
        foreach (var unit in allUnits) {
            if (unit == null) {
                continue;
            }
            foreach (DRData.DRDataEquipmentSkill dataEquipmentSkill in unit.EquipmentSkills) {
                if (!IsMetEquipmentSkillCondition(allUnits, dataEquipmentSkill.Conditions)) {
                    continue;
                }
                EquipmentSkill = SetEquipmentSkill(unit, allUnits, dataEquipmentSkill);
                if (EquipmentSkill != null) {
                    EquipmentSkillList.Add(EquipmentSkill);
                }
            }
        }
        CheckDisableEquipmentSkill(EquipmentSkillList);
        IsInitEquipmentSkill = true;
    }

    /// <summary>
    /// Same gather-then-remove rule as CheckDisableLeaderSkill, for equipment skills.
    /// </summary>
    public static void CheckDisableEquipmentSkill(List<DREquipmentSkillBase> equipmentSkillList)
    {
        HashSet<long> idSet = new HashSet<long>();
        foreach (DREquipmentSkillBase skill in equipmentSkillList) {
            if (skill.DisableSkillIds == null) {
                continue;
            }
            foreach (long id in skill.DisableSkillIds) {
                idSet.Add(id);
            }
        }
        foreach (long id in idSet) {
            equipmentSkillList.RemoveAll(skill => skill.SkillId == id);
        }
    }

    public static bool IsMetEquipmentSkillCondition(
        List<DRData.DRDataPlayerUnitInstance> unitList, List<DRData.DRDataEquipmentSkillCondition> conditionList)
    {
        if (conditionList == null || conditionList.Count == 0) {
            return true;
        }
        int unitUseFlags = 0;
        int conditionIndex = 0;
        return IsMetOneEquipmentSkillCondition(unitList, unitUseFlags, conditionList, conditionIndex);
    }

    /// <summary>
    /// Same bitmask backtracking as IsMetOneLeaderSkillCondition, applied to equipment conditions.
    /// </summary>
    public static bool IsMetOneEquipmentSkillCondition(
        List<DRData.DRDataPlayerUnitInstance> unitList, int unitUseFlags, List<DRData.DRDataEquipmentSkillCondition> conditionList, int conditionIndex)
    {
        // 全ての条件を満たした
        if (conditionIndex >= conditionList.Count)
        {
            return true;
        }
        for (int unitIndex = unitList.Count, i = 0; i < unitIndex; ++i)
        {
            int unitBit = 1 << (unitIndex - i - 1);
            // 別の条件で使用済み
            if ((unitBit & unitUseFlags) == unitBit)
            {
                continue;
            }
            // 条件を満たしていない
            if (!conditionList[conditionIndex].IsMetCondition(unitList[i]))
            {
                continue;
            }
            // 別の条件で使い始める
            int nextUnitUseFlags = unitUseFlags | unitBit;
            if (IsMetOneEquipmentSkillCondition(unitList, nextUnitUseFlags, conditionList, conditionIndex + 1))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// InitEquipmentSkill calls this without isFriend, so its skills take the default false.
    /// </summary>
    public static DREquipmentSkillBase SetEquipmentSkill(
        DRData.DRDataPlayerUnitInstance equipmentUnit, List<DRData.DRDataPlayerUnitInstance> allUnits,
        DRData.DRDataEquipmentSkill skillData, bool isFriend = false)
    {
        DREquipmentSkillBase result = null;
        if (equipmentUnit != null && skillData != null) {
            switch (skillData.Type) {
                case DRData.EEquipmentSkillType.BuffParty                 : result = new DREquipmentSkillBuffParty(equipmentUnit, allUnits, skillData, isFriend); break;
                case DRData.EEquipmentSkillType.SkillGaugeExtension       : result = new DREquipmentSkillSkillGaugeExtension(equipmentUnit, allUnits, skillData, isFriend); break;
                case DRData.EEquipmentSkillType.SkillGaugeCharge          : result = new DREquipmentSkillSkillGaugeCharge(equipmentUnit, allUnits, skillData, isFriend); break;
                case DRData.EEquipmentSkillType.WaitReduction             : result = new DREquipmentSkillWaitReduction(equipmentUnit, allUnits, skillData, isFriend); break;
                case DRData.EEquipmentSkillType.SkillGaugeChargeFromRecover: result = new DREquipmentSkillSkillResourceGain(equipmentUnit, allUnits, skillData, isFriend); break;
                case DRData.EEquipmentSkillType.SuperRiseProbability      : result = new DREquipmentSkillSuperRiseProbability(equipmentUnit, allUnits, skillData, isFriend); break;
                case DRData.EEquipmentSkillType.Buff                      : result = new DREquipmentSkillBuff(equipmentUnit, allUnits, skillData, isFriend); break;
                case DRData.EEquipmentSkillType.IncreaseAttackSkillDamage : result = new DREquipmentSkillIncreaseAttackSkillDamage(equipmentUnit, allUnits, skillData, isFriend); break;
            }
        }
        return result;
    }

    /// <summary>
    /// Shows the unit swap sprite tween and replays it from the start, then mutes looping sound.
    /// ActivatePlayerUnit unmutes it with the same 0.25 value.
    /// </summary>
    public void PlayChangeUnitSpriteMove()
    {
        NGUITools.SetActive(RefChangePlayerSpriteTween.gameObject, true);
        RefChangePlayerSpriteTween.enabled = true;
        RefChangePlayerSpriteTween.ResetToBeginning();
        RefChangePlayerSpriteTween.Play(true);
        SysGame.Sound.MuteLoopSE(0.25f);
    }

    public void OnFinishedChangeUnitSpriteMove()
    {
        NGUITools.SetActive(RefChangePlayerSpriteTween.gameObject, false);
    }

    /// <summary>
    /// Refills the pool only when it is empty, with one entry per ctrl.
    /// </summary>
    private void MoveWaveVoiceLot()
    {
        if (MoveWaveVoicePossessionUnitList.Count > 0) { return; }
        MoveWaveVoicePossessionUnitList.Clear();
        for (int i = 0; i < RefPlayerCtrls.Length; ++i)
        {
            MoveWaveVoicePossessionUnitList.Add(RefPlayerCtrls[i].UnitData);
        }
        
    }
    /// <summary>
    /// Draws a random unit without replacement. With three units, three calls return each unit once
    /// in random order and the fourth refills the pool. Integer Random.Range excludes its upper
    /// bound. Returns null only if the pool is still empty after a refill.
    /// </summary>
    public DRData.DRDataPlayerUnitInstance GetMoveWaveVoiceTargetUnitData()
    {
        MoveWaveVoiceLot();

        if (MoveWaveVoicePossessionUnitList.Count <= 0) { return null; }
        var index = UnityEngine.Random.Range(0, MoveWaveVoicePossessionUnitList.Count);
        var target = MoveWaveVoicePossessionUnitList[index];
        MoveWaveVoicePossessionUnitList.RemoveAt(index);
        return target;
    }

    
    /// <summary>
    /// Flashes the reaction icon on each enemy that SkillChecker reports as countering this unit's
    /// skill.
    /// </summary>
    private void FlashEnemiesCounterIcons(DRPlayerCtrl playerCtrl)
    {
        var counterEnemies = SkillChecker.GetSkillCounterEnemies(playerCtrl);
        foreach (var enemy in counterEnemies)
        {
            enemy.FlashReactIcon();
        }
    }

    /// <summary>
    /// Applies damage to the shared HP; negative values heal. Returns true only when moveState is
    /// set and HP ends at 0 after endurance, in which case shots are cleared, the continue phase
    /// starts, units die and summons end.
    /// </summary>
    public bool TakeDamage(UnityEngine.Object causeObj, int damage, bool moveState = true,
                           DRConstant.AnimType damageAnimType = DRConstant.AnimType.SkillInfluenceDamage,
                           bool isPopupDamage = true,
                           DRConstant.DamageSoundType damageSoundType = DRConstant.DamageSoundType.DefaultDamage,
                           bool fatal = false)
    {
        // Limits the magnitude to MaxPlayerDamageValue in both directions.
        if (damage > DRConstant.MaxPlayerDamageValue)
        {
            damage = DRConstant.MaxPlayerDamageValue;
        }
        else if (damage < -DRConstant.MaxPlayerDamageValue)
        {
            damage = -DRConstant.MaxPlayerDamageValue;
        }
        // Invincibility blocks only positive damage, so heals still apply.
        if (IsInvincible && damage > 0) {
            return false;
        }

        // The HP floor is 0, or 1 when the player cannot die or the tutorials are not all
        // finished.
        int minHpValue = IsPlayerCanDie ? 0 : 1;
        if (!DRTutorialUtility.IsEndAllTutorial()) {
            minHpValue = 1;
        }

        int prevHp = PlayerHP;

        // Example: at HP 100 of 500, damage 150 with floor 0 gives 0. Damage -80 at 450 gives 500,
        // because max HP caps heals.
        PlayerHP = Mathf.Clamp(PlayerHP - damage, minHpValue, PlayerHPMax);
        // Endurance may set HP back to 1, so the bar is updated afterwards along with whether it
        // triggered.
        bool invokedEndurance = InvokeEndurance(prevHp, fatal);
        RefUIInfoBarHealth.SetHpValue(PlayerHP, invokedEndurance);

        if (isPopupDamage)
        {
            StartDamageLabelAction(damage);
        }

        // Damage logs are written only when the cause is an enemy ctrl.
        DREnemyCtrlBase enemy = causeObj as DREnemyCtrlBase;
        if (enemy != null) {
            DRTemporaryGameData.DRActionLogData.AddEnemySumDamage(DRPhaseManager.Inst.NowWaveData.ID, enemy.GridPos, damage);
            DRTemporaryGameData.DRActionLogData.AddPlayerDamage(DRPhaseManager.Inst.NowWaveData.ID, damage);
        }

        if (damage > 0)
        {
            switch (damageSoundType)
            {
                case DRConstant.DamageSoundType.None:
                    break;
                case DRConstant.DamageSoundType.DefaultDamage:
                    SysGame.Sound.PlaySE("SE_Btl_Ply_Damage", gameObject);
                    break;
                case DRConstant.DamageSoundType.VenomDamage:
                    SysGame.Sound.PlaySE("SE_Btl_Skill_Atk_Hit_Poison", gameObject);
                    break;
            }
            
            // Damage motions and crying faces play only while the party survives and an animation
            // type other than Noting is given.
            if (0 < PlayerHP
                && damageAnimType != DRConstant.AnimType.Noting)
            {
                // プレイヤーが生きてたらダメージモーション再生
                for (int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; i++)
                {
                    RefPlayerCtrls[i].AnimCtrl.PlayHighPriorityAnim(damageAnimType, true);
                    RefPlayerCtrls[i].FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Cry, 0.5f);
                }
            }
        }

        if (damage > 0) {
            DRBattleUtility.Inst.SpecialClearConditionManager.Damage();
        }

        // With moveState false, as for deadline damage, the caller handles the death.
        if (moveState && PlayerHP <= 0)
        {
            DRBattleUtility.Inst.ClearAllShots();
            DRPhaseManager.Inst.StartContinuePhase();
            UnitDead();
            FinishSubUnits();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Element e uses slot (int)e - 1, so the six slots cover element values 1 to 6; BattleResume
    /// uses the inverse, i + 1. A ratio above 0 means shielded, so the -1 start value reads as
    /// none.
    /// </summary>
    public bool GetIsShieldAttribute(DRData.EElement ele)
    {
        if (ShieldReduceRatio == null) {
            return false;
        }
        return ShieldReduceRatio[(int)ele - 1] > 0f;
    }

    public void SetShield(DRData.EElement ele, float ratio)
    {
        if (ShieldReduceRatio == null) {
            return;
        }
        ShieldReduceRatio[(int)ele - 1] = ratio;
    }

    /// <summary>
    /// Returns 0 when the array is missing, but the raw -1 for a slot that was never set.
    /// </summary>
    public float GetShieldReduceRatio(DRData.EElement ele)
    {
        if (ShieldReduceRatio == null) {
            return 0f;
        }
        return ShieldReduceRatio[(int)ele - 1];
    }

    public float GetReinforceAttackRate(int idx)
    {
        if (ReinforceAttackRate == null) {
            return -1f;
        }
        return ReinforceAttackRate[idx];
    }

    public void SetReinforceAttackRate(int idx, float rate)
    {
        if (ReinforceAttackRate == null) {
            return;
        }
        ReinforceAttackRate[idx] = rate;
    }

    #region 共通：アクティブタイム
    /// <summary>
    /// ユニット選択UIの表示非表示
    /// </summary>
    /// <param name="show">表示・非表示</param>
    public void ShowUnitSelectionUI(bool show)
    {
        // Toggles each unit's selection control and the highlight tween together.
        for(int i = 0; i < RefPlayerCtrls.Length; ++i)
        {
            RefPlayerCtrls[i].RefActSelect.Enabled = show;
        }
        PlayHighlightTween(show);
    }

    /// <summary>
    /// ハイライトアニメ再生ON/OFF
    /// </summary>
    /// <param name="show">再生</param>
    public void PlayHighlightTween(bool show, bool isLoop = true)
    {
        // Showing restarts the tween from its beginning, looping or once. Hiding sets alpha to 0
        // before disabling, so nothing stays drawn.
        if(show)
        {
            RefHighlightTween.enabled = true;
            RefHighlightTween.ResetToBeginning();
            if (isLoop)
            {
                RefHighlightTween.style = UITweener.Style.Loop;
            }
            else
            {
                RefHighlightTween.style = UITweener.Style.Once;
            }
            RefHighlightTween.Play(true);
        }
        else if(!show)
        {
            RefHighlightTween.alpha = 0;
            RefHighlightTween.enabled = false;
        }
    }

    public void SwitchBlackOutCurtain(bool enable)
    {
        RefBlackOutCurtainObj.SetActive(enable);
    }
    /// <summary>
    /// アクティブフェーズ開始時に、ユニット達に呼ばせる処理
    /// </summary>
    /// <param name="playerObj"></param>
    public void DoActiveAction(GameObject playerObj)
    {
        // Computed before the loop. When the pressed unit has an all-unit flying attack or unison
        // in play, the other units keep their positions instead of returning to the back line.
        bool allAttackInvalid = IsAllUnitAttackSkillInvoked(playerObj);

        for(int i = 0; i < RefPlayerCtrls.Length; ++i)
        {
            if (RefPlayerCtrls[i].RefPlayerObj == playerObj)
            {
                RefPlayerCtrls[i].DragMoveByWaitPhase();
                RefPlayerCtrls[i].ActivePhaseActivePlayerStartInit();
                ActivePlayerCtrl = RefPlayerCtrls[i];

                // A combo shot starts only if none has fired yet and the new active unit's current
                // command is an active-phase attack.
                if (!DRHitComboManager.Inst.IsFired)
                {
                    var normalAttackCmd = ActivePlayerCtrl.NowCmd as DRPlayerActivePhaseAttackCmd;
                    if (normalAttackCmd != null) {
                        normalAttackCmd.StartComboShot(DRHitComboManager.Inst.KeepFireType);
                    }
                }
            }
            else
            {
                RefPlayerCtrls[i].ActivePhaseNonActivePlayerStartInit();
                if (!allAttackInvalid)
                {
                    RefPlayerCtrls[i].ReturnToBasePos(DRConstant.UnitMoveLineType.Back);
                }

                RefPlayerCtrls[i].SetDispSelectableEffect(true);
            }
        }
        
        RefPlayerFaceIconCtrl.SetPhase(DRPlayerFaceIconCtrl.PhaseType.ActivePhase);
        
        RefActiveSliderCtrl.Show(true);
    }

    
    /// <summary>
    /// アクティブフェーズ以外に移行する前に、ユニット達に呼ばせる処理
    /// </summary>
    public void FinishActiveAction()
    {
        // Each unit moves to the front line with the message name of the face icon fade-in it runs
        // on arrival.
        IsAttackUnitSelectEnd = false;

        for(int i = 0; i < RefPlayerCtrls.Length; ++i)
        {
            RefPlayerCtrls[i].MoveToFrontline("FadeInFaceIconColor");
        }
        
        RefPlayerFaceIconCtrl.SetPhase(DRPlayerFaceIconCtrl.PhaseType.WaitPhase);
    }

    /// <summary>
    /// 初期表示Index()へ移動する
    /// </summary>
    public void LineUpForSelection()
    {
        // Clears the per-turn shot flags on every unit and sends all units to the back line. Units
        // still recovering active time are dimmed and not selectable.
        IsAttackUnitSelectEnd = false;
        NowSelectableAlphaRate = 0f;
        for (int i = 0; i < RefPlayerCtrls.Length; ++i)
        {
            RefPlayerCtrls[i].IsFirstShotEnd = false;
            RefPlayerCtrls[i].IsShotChange = false;
            RefPlayerCtrls[i].IsShotConversion = false;
            RefPlayerCtrls[i].IsFlyingAttack = false;
            RefPlayerCtrls[i].IsUnison = false;
            var moveLine = DRConstant.UnitMoveLineType.Prescribed;
            moveLine = DRConstant.UnitMoveLineType.Back;
            if (RefPlayerCtrls[i].ActiveTimeRecoverState == DRPlayerCtrl.EActiveTimerRecoverState.Progress)
            {
                // 回復中、暗転
                RefPlayerCtrls[i].FadeOutFaceIconColor();
                RefPlayerCtrls[i].SetDispSelectableEffect(false);
            }
            else
            {
                RefPlayerCtrls[i].SetDispSelectableEffect(true);
            }
            RefPlayerCtrls[i].ReturnToBasePos(moveLine);
        }

        // If any unit's recovery has stopped, that unit can act and no forced choice is made.
        bool isActionPlayer = false;
        float nextRecoveryTime = float.MaxValue;
        DRPlayerCtrl nextRecoveryPlayerCtrl = null;

        // 最初に回復完了したプレイヤーを探す。
        {
            // 完了していたらプレイヤーを見つけて終了する。
            foreach (DRPlayerCtrl playerCtrl in RefPlayerCtrls)
            {
                if (playerCtrl.ActiveTimeRecoverState == DRPlayerCtrl.EActiveTimerRecoverState.Stop)
                {
                    isActionPlayer = true;
                    break;
                }
            }
        }

        // 回復完了したプレイヤーがいなかったら、最初に回復が完了する
        // プレイヤーを探す。
        if (!isActionPlayer)
        {
            // Otherwise the unit with the least remaining time becomes selectable. Remaining time
            // is (1 - gauge) times cooldown times WaitTimeReduction; gauge 0.6, cooldown 5 and
            // reduction 0.8 give 1.6. The strict < keeps the earlier unit on a tie.
            foreach (DRPlayerCtrl playerCtrl in RefPlayerCtrls)
            {
                var normalAttackData = playerCtrl.UnitData.GunSetWithEquipmentData;
                var actualCooldownTime = normalAttackData.NormalAttackCooldownTime
                                               * playerCtrl.ReceivedSkillEffect.WaitTimeReduction;
                var restTime
                        = ((1.0f - playerCtrl.ActiveTimeGauge) * actualCooldownTime);
                if (restTime < nextRecoveryTime)
                {
                    nextRecoveryTime       = restTime;
                    nextRecoveryPlayerCtrl = playerCtrl;
                }
            }
        }

        // 最先回復できるプレイヤーを選択可能にする。
        if (!isActionPlayer)
        {
            nextRecoveryPlayerCtrl.MakeSelectable();
        }

        // The selection UI turns on only if every unit is already exactly in its slot at this
        // moment.
        ShowUnitSelectionUI(LinedUp());
        ActivePhaseShowFade(true);
        DRBattleItemManager.Inst.ShowBattleItemUI(true);
    }

    /// <summary>
    /// Index順に　並びなおす
    /// </summary>
    public void LineUp()
    {
        // Like LineUpForSelection but without selectability. Face icons brighten only in normal
        // quests when no helper has been added, and the active slider hides.
        IsAttackUnitSelectEnd = false;

        for (int i = 0; i < RefPlayerCtrls.Length; ++i)
        {
            RefPlayerCtrls[i].IsFirstShotEnd = false;
            RefPlayerCtrls[i].IsShotChange = false;
            RefPlayerCtrls[i].IsShotConversion = false;
            RefPlayerCtrls[i].IsFlyingAttack = false;
            RefPlayerCtrls[i].IsUnison = false;
            if (DRPhaseManager.Inst.QuestData.RoutineType == DRData.EQuestRoutineType.Normal
                    && DREnemyManager.Inst.IsAddHelper == false)
            {
                RefPlayerCtrls[i].FadeInFaceIconColor();
            }
            RefPlayerCtrls[i].ReturnToBasePos(DRConstant.UnitMoveLineType.Back);
        }
        RefActiveSliderCtrl.Show(false);
    }

    /// <summary>
    /// 全員がグリッド上に並んでいたらtrueを返す
    /// </summary>
    /// <returns>並んだら true</returns>
    public bool LinedUp()
    {
        // An exact position test: x from PlayerUnitPosX at the unit's NowSortOrder, y 0, z -9. A
        // unit not exactly at that point fails it, which blocks OnPressedPlayerAttack.
        for(int i = 0; i < RefPlayerCtrls.Length; ++i)
        {
            if (RefPlayerCtrls[i].MyTransform.localPosition != new Vector3(DRConstant.PlayerUnitPosX[RefPlayerCtrls[i].NowSortOrder], 0f, -9f))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// ActivePhaseCtrlのFade表示ON・OFF
    /// </summary>
    /// <param name="show"></param>
    public void ActivePhaseShowFade(bool show)
    {
        // Does nothing when the current phase controller is not an active phase controller.
        DRActivePhaseCtrl activePhaseCtrl = DRPhaseManager.Inst.NowPhaseCtrl as DRActivePhaseCtrl;
        if (activePhaseCtrl != null)
        {
            activePhaseCtrl.ShowFade(show);
        }
    }

    public bool GetAttackUnitSelectEndFlag()
    {
        return IsAttackUnitSelectEnd;
    }

    #endregion

    #region Player スキル

    public void SkillTriggerUnitActivePlayer(DRPlayerCtrl ctrl)
    {
        ActivePlayerCtrl = ctrl;
    }

    /// <summary>
    /// Builds the fever follow order with the target first and the others after it in party order;
    /// for [a, b, c] with target b it is [b, a, c]. trackTarget must be one of RefPlayerCtrls for
    /// the array to fill. Each unit then starts its fever attack move.
    /// </summary>
    public void SetFeverMoveTrackPlayer(DRPlayerCtrl trackTarget)
    {
        FeverMoveTrackPlayer = new DRPlayerCtrl[RefPlayerCtrls.Length];
        FeverMoveTrackPlayer[0] = trackTarget;
        int index = 1;
        for(int i = 0; i < RefPlayerCtrls.Length; ++i)
        {
            if(trackTarget == RefPlayerCtrls[i])
            {
                RefPlayerCtrls[i].IsFeverMoveHeadUnit = true;
            }
            else
            {
                RefPlayerCtrls[i].IsFeverMoveHeadUnit = false;
                FeverMoveTrackPlayer[index] = RefPlayerCtrls[i];
                index++;
            }
            RefPlayerCtrls[i].FeverAttackMove();
        }
    }

    
    #endregion

    #region UnitCommandButton
    /// <summary>
    /// Showing needs CanShowUnitCommandButtons to pass; any other case hides the buttons.
    /// </summary>
    public void ShowUnitCommandButtons(bool show, bool delay)
    {
        if(show
            && CanShowUnitCommandButtons())
        {
            RefCommandButtonCtrl.Show(ActivePlayerCtrl, delay);
        }
        else
        {
            RefCommandButtonCtrl.Hide();
        }
    }

    /// <summary>
    /// Requires an active unit that can shoot, a player time scale above 0 and unpaused active
    /// time. Update hides buttons that are showing on any frame this is false.
    /// </summary>
    public bool CanShowUnitCommandButtons()
    {
        return ActivePlayerCtrl != null
                && ActivePlayerCtrl.GetCanUseShot()
                && DRTime.GetTimeScale(DRTime.Group.PlayerUnit) > 0f
                && PauseActiveTime == false;
    }
    #endregion

    #region 共通ロジック（スキル等）
    /// <summary>
    /// Ends the active unit's turn. It clears the shot flags, marks the first shot done, checks
    /// shot end, hides the slider, ends summons and asks the active phase controller for the next
    /// unit. It needs a non-null ActivePlayerCtrl and an active phase controller.
    /// </summary>
    public void EndCurrentUnitAttack()
    {
        ActivePlayerCtrl.IsFirstShotEnd = true;
        ActivePlayerCtrl.IsShotChange = false;
        ActivePlayerCtrl.IsShotConversion = false;
        ActivePlayerCtrl.IsFlyingAttack = false;
        ActivePlayerCtrl.IsKorin = false;
        ActivePlayerCtrl.IsUnison = false;

        ActivePlayerCtrl.CheckShotEnd();
        RefActiveSliderCtrl.Show(false);
        FinishSubUnits();

        DRActivePhaseCtrl activephaseCtrl = DRPhaseManager.Inst.NowPhaseCtrl as DRActivePhaseCtrl;
        activephaseCtrl.ActivePlayerSelect();
    }

    /// <summary>
    /// With no active unit yet, the gauge setup hides the unused slider and the warning, and then
    /// the chosen slider itself is hidden while the window is open.
    /// </summary>
    public void OpenPlayerSkillWindow(DRPlayerCtrl playerCtrl)
    {
        if(playerCtrl == null) { return; }
        if (ActivePlayerCtrl == null) {
            StartShotTimeActiveGaugeWhenActivatePlayerUnit();
            _shotTimeGaugeSlider.gameObject.SetActive(false);
        }
        playerCtrl.PlayerSkillWindowOpen();
        FlashEnemiesCounterIcons(playerCtrl);
    }

    public void OpenBattleItemSkillWindow(DRPlayerCtrl playerCtrl, DRBattleItemCtrl battleItemCtrl)
    {
        if(playerCtrl == null) { return; }
        if (ActivePlayerCtrl == null) {
            StartShotTimeActiveGaugeWhenActivatePlayerUnit();
            _shotTimeGaugeSlider.gameObject.SetActive(false);
        }
        playerCtrl.BattleItemSkillWindowOpen(battleItemCtrl);
    }

    /// <summary>
    /// Drops are recorded with the dropping enemy's wave ID; unit drops also record whether the
    /// enemy lost the unit through steal.
    /// </summary>
    public void AddGetUnitData(DRBattleDropUnitData dropUnitData, DREnemyCtrlBase Owner)
    {
        GetBattleDrop.AddGetBattleDrop(dropUnitData, Owner.EnemyBattleInfo.WaveEnemyID, Owner.LostUnitBySteal);
    }

    public void AddGetEquipmentData(DRData.DRDataEquipment dropEquipData, DREnemyCtrlBase Owner)
    {
        GetBattleDrop.AddGetBattleDrop(dropEquipData, Owner.EnemyBattleInfo.WaveEnemyID);
    }

    public void AddGetItemData(DRData.DRDataRewardSet rewardSet, DREnemyCtrlBase Owner)
    {
        GetBattleDrop.AddGetBattleDrop(rewardSet, Owner.EnemyBattleInfo.WaveEnemyID);
    }
    #endregion

    #region イベント吸い上げ
    /// <summary>
    /// Pressing a unit in the wait phase makes it active, sends the others to the back line and
    /// starts the player attack.
    /// </summary>
    protected void WaitPhaseOnPlayerTexPress(GameObject playerObj)
    {
        for (int i = 0; i < RefPlayerCtrls.Length; ++i)
        {
            if (RefPlayerCtrls[i].RefPlayerObj == playerObj)
            {
                RefPlayerCtrls[i].DragMoveByWaitPhase();
                RefPlayerCtrls[i].ActivePhaseActivePlayerStartInit();
                ActivePlayerCtrl = RefPlayerCtrls[i];
            }
            else
            {
                RefPlayerCtrls[i].ActivePhaseNonActivePlayerStartInit();
                RefPlayerCtrls[i].MoveToBackline(null);
            }
        }
        DRPhaseManager.Inst.StartPlayerAttack();
    }

    protected void WaitPhaseOnPlayerTexRelease(GameObject playerObj)
    {
        FinishActiveAction();
    }

    /// <summary>
    /// DoActiveAction runs before the broadcast, so controllers receive it with the active unit
    /// already set.
    /// </summary>
    protected void WaitPhaseOnPlayerActivePhaseStart(GameObject playerObj)
    {
        DoActiveAction(playerObj);

        DRBattleUtility.Inst.BroadcastMessageForControllers("OnPressedWaitAttackButton", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// A flying attack skill decides alone when present: it counts only if its type is
    /// FlyingAttack, it is injured or unison, and the unit is flying. Otherwise a unison skill
    /// counts by its type.
    /// </summary>
    private bool IsAllUnitAttackSkillInvoked(GameObject playerObj)
    {
        var ctrl = Array.Find(RefPlayerCtrls, c => c.RefPlayerObj == playerObj);
        if (ctrl == null) {
            return false;
        }
        var flyingAttackSkill = ctrl.FlyingAttackSkillData();
        if (flyingAttackSkill != null) {
            return flyingAttackSkill.Type == DRData.EPlayerSkillType.FlyingAttack
                   && (flyingAttackSkill.IsInjured || flyingAttackSkill.IsUnison)
                   && ctrl.IsFlyingAttack;
        }
        var unisonSkill = ctrl.UnisonSkillData();
        if (unisonSkill != null) {
            return unisonSkill.Type == DRData.EPlayerSkillType.Unison;
        }
        return false;
    }

    public void OnPressedPlayerAttack(GameObject playerObj)
    {
        // リザルト画面とかでボタンを消し忘れていた時を弾く
        if ((DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Result)
            || (DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Standby) ) {
            return;
        }
        // While the tutorial is unfinished, IsInvalidAttack blocks the press.
        if (!DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial && IsInvalidAttack)
        {
            return;
        }

        var ctrl = playerObj.GetComponent<DRPlayerCtrl>();
        // Presses are ignored until every unit stands in its slot.
        if (!LinedUp()) {
            return;
        }
        SysGame.Sound.PlaySE("SE_Btl_Button_Unit");
        ActivePlayerCtrl = ctrl;
        DRPhaseManager.Inst.StartPlayerAttack();
    }

    public void OnPressedPlayerSkill(GameObject playerObj)
    {
        var ctrl = playerObj.GetComponent<DRPlayerCtrl>();
        // The skill press needs SP at or above the requirement; being equal is enough.
        if (ctrl.NowSPValue < ctrl.UseSkillGaugeRequired)
        {
            return;
        }
        SysGame.Sound.PlaySE("SE_Btl_Button_Skill");
        ActivePhaseShowFade(false);
        DRPhaseManager.Inst.StartSkillSelect(ctrl);
    }

    public void ActivatePlayerUnit(GameObject playerObj)
    {
        SysGame.Sound.UnMuteLoopSE(0.25f);
        // Marks selection as done before DoActiveAction runs.
        IsAttackUnitSelectEnd = true;
        WaitPhaseOnPlayerActivePhaseStart(playerObj);
        playerObj.GetComponent<DRPlayerCtrl>().FadeInFaceIconColor();

        //攻撃対象が全滅した時、フィーバーソウルの出現時は攻撃不可にする
        if(!DREnemyManager.Inst.AreAllEnemiesDead && !Inst.IsFeverSoulInPlay)
        {
            StartShotTimeActiveGaugeWhenActivatePlayerUnit();
            Inst.ActivePlayerCtrl.SetCanUseShot(true);
            Inst.ActivePlayerCtrl.RestartBindAbility();
            PauseActiveTime = false;

            if (!DRUtility.IsPlayerInputting())
            {
                ShowUnitCommandButtons(true, false);
            }
        }
    }

    public void OnPlayerActivePhaseShotChangeStart(GameObject playerObj)
    {
        IsAttackUnitSelectEnd = true;
        // Reads the current active unit before WaitPhaseOnPlayerActivePhaseStart makes playerObj
        // active.
        var ctrl = Inst.ActivePlayerCtrl;
        ctrl.OnPlayerActivePhaseShotChangeStart(playerObj);
        WaitPhaseOnPlayerActivePhaseStart(playerObj);
    }

    #endregion

    /// <summary>
    /// Refills HP to max, resets every active gauge, shows shadows again, removes the
    /// shot-change-time debuff icon and hides the command buttons.
    /// </summary>
    public void Continue()
    {
        RefUIInfoBarHealth.SyncTrail(true);
        RefUIInfoBarHealth.Value = PlayerHP = PlayerHPMax; 

        for(int i = 0; i < RefPlayerCtrls.Length; i++)
        {
            RefPlayerCtrls[i].ResetActiveGauge(false);
            NGUITools.SetActive(RefPlayerCtrls[i].RefShadowObj, true);
        }
        HideDecreaseShotChangeTimeIcon();
        RefCommandButtonCtrl.Hide();
    }

    public void SetFaceAll(DRConstant.FacialAnimType type)
    {
        for (int i = 0; i < RefPlayerCtrls.Length; i++)
        {
            RefPlayerCtrls[i].FacialAnimCtrl.PlayAnim(type);
        }
    }
    
    public void BattleResume()
    {
        // HP comes from the saved data; max HP stays as InitLeaderSkill computed it.
        RefUIInfoBarHealth.Value = PlayerHP = DRBattleResumeManager.PlayerData.Hp;
        RefUIInfoBarHealth.SyncTrail(true);

        // This flag is not cleared here. The Standby state's Exit reads it to skip one gauge reset
        // and clears it there.
        if (DRBattleResumeManager.IsResumePlayerActiveGauge)
        {
            // Saved gauges are restored only for technical quests or for the deadline, wait-phase
            // and steal resume types. The wait-time increase is restored whenever the flag is set.
            if (DRPhaseManager.Inst.QuestData.RoutineType == DRData.EQuestRoutineType.Technical ||
                DRBattleResumeManager.BattleResumeType == DRConstant.BattleResumeType.Deadline ||
                DRBattleResumeManager.BattleResumeType == DRConstant.BattleResumeType.WaitPhase ||
                DRBattleResumeManager.BattleResumeType == DRConstant.BattleResumeType.Steal)
            {
                for (int i = 0; i < RefPlayerCtrls.Length; i++)
                {
                    RefPlayerCtrls[i].ResumeActiveGauge(
                        DRBattleResumeManager.PlayerData.ActiveGaugeArray[i],
                        DRBattleResumeManager.PlayerData.IsActiveFlagArray[i]);
                }
            }

            IncWaitTimeCtrl.Resume(
                DRBattleResumeManager.PlayerData.IncreaseWaitTimeEffectTime,
                DRBattleResumeManager.PlayerData.IncreaseWaitTimeIncreaseTime,
                DRBattleResumeManager.PlayerData.IncreaseWaitTimeRemainingTime,
                DRBattleResumeManager.PlayerData.IncreaseWaitTimePositionX);
        }

        // The skill gauge and skill resume flags are cleared after use, so each applies once.
        if (DRBattleResumeManager.IsResumePlayerSkillGauge)
        {
            for (int i = 0; i < RefPlayerCtrls.Length; i++)
            {
                RefPlayerCtrls[i].NowSPValue = DRBattleResumeManager.PlayerData.SkillGaugeArray[i];
            }
            DRBattleResumeManager.IsResumePlayerSkillGauge = false;
        }

        if (DRBattleResumeManager.IsResumePlayerSkill)
        {
            // Shield slot i belongs to element i + 1. For reinforcement, the value array is
            // indexed by the unit's sort order and the other arrays by i.
            for (int i = 0; i < 6; i++)
            {
                if (DRBattleResumeManager.PlayerData.ShieldRemainTime[i] > 0f)
                {
                    DRShieldSkillManager.Inst.ResumePlayerShieldIcon(
                        (DRData.EElement)(i + 1),
                        DRBattleResumeManager.PlayerData.ShieldBaseTime[i],
                        DRBattleResumeManager.PlayerData.ShieldRemainTime[i],
                        DRBattleResumeManager.PlayerData.ShieldReduceRatio[i],
                        DRBattleResumeManager.PlayerData.ShieldPositionX[i]);
                }
                if (DRBattleResumeManager.PlayerData.PowerUpRemainTime[i] > 0f)
                {
                    DRReinforceAttackManager.Inst.Resume(
                        RefPlayerCtrls[i].UnitData.Element,
                        RefPlayerCtrls[i].NowSortOrder,
                        DRBattleResumeManager.PlayerData.PowerUpValue[RefPlayerCtrls[i].NowSortOrder],
                        DRBattleResumeManager.PlayerData.PowerUpBaseTime[i],
                        DRBattleResumeManager.PlayerData.IsPowerUpWeakness[i],
                        DRBattleResumeManager.PlayerData.PowerUpRemainTime[i]);
                }
            }
            DRBattleResumeManager.IsResumePlayerSkill = false;
        }

        // Bind times are restored for six units.
        for (int i = 0; i < 6; i++)
        {
            RefPlayerCtrls[i].BindRemainingTime = DRBattleResumeManager.PlayerData.BindRemainingTime[i];
            RefPlayerCtrls[i].BindMaxTime = DRBattleResumeManager.PlayerData.BindMaxTime[i];
            RefPlayerCtrls[i].ShowBindIcon();
        }

        ResumeUnbindTime();
        ResumeElementCounterShield();
        ResumeSlowPlayer();
        ResumeDecreaseShotChangeTime();

        RefMoney = DRBattleResumeManager.GetItemData.GoldCount;
        GetUnitCount = DRBattleResumeManager.GetItemData.UnitCount;
        GetEquipCount = DRBattleResumeManager.GetItemData.EquipCount;
        GetItemCount = DRBattleResumeManager.GetItemData.ItemCount;

        // Rebuilds the drops in their original order by merging the three saved lists on
        // GetSortIdx. Each pass checks unit, then equipment, then item, and each match advances
        // total. Example: with units at 0 and 2 and equipment at 1, pass one adds unit 0 and
        // equipment 1, pass two adds unit 2, and pass three adds nothing and ends. A missing index
        // ends the merge.
        DRBattleDropData dropItem = new DRBattleDropData();
        DRData.DRDataUnitManager unitManager = DRData.DRDataManager.Instance.UnitManager;

        var total = 0;
        var unitIndex = 0;
        var equipIndex = 0;
        var itemIndex = 0;

        while (true)
        {
            bool added = false;

            if (GetUnitCount > 0 && unitIndex < DRBattleResumeManager.GetItemData.UnitDropData.Count &&
                DRBattleResumeManager.GetItemData.UnitDropData[unitIndex].GetSortIdx == total)
            {
                var unitMaster = unitManager.GetPlayerUnitBase(
                        DRBattleResumeManager.GetItemData.UnitDropData[unitIndex].ID);

                var data = new DRBattleDropUnitData();
                data.UnitData = unitMaster;
                data.IsDoping = DRBattleResumeManager.GetItemData.UnitDropData[unitIndex].IsDoping;

                // Every resumed unit drop uses the one saved InvokedSteal value.
                var invokedSteal = DRBattleResumeManager.InvokedSteal;
                dropItem.AddGetBattleDrop(
                        data, DRBattleResumeManager.GetItemData.UnitDropData[unitIndex].DropEnemyID, invokedSteal);
                unitIndex++;
                total++;
                added = true;
            }

            if (GetEquipCount > 0 && equipIndex < DRBattleResumeManager.GetItemData.EquipDropData.Count &&
                DRBattleResumeManager.GetItemData.EquipDropData[equipIndex].GetSortIdx == total)
            {
                var id = DRBattleResumeManager.GetItemData.EquipDropData[equipIndex].ID;
                var result = DRData.DRDataManager.Instance.EquipmentManager.GetEquipment(id, false);
                dropItem.AddGetBattleDrop(result, DRBattleResumeManager.GetItemData.EquipDropData[equipIndex].DropEnemyID);
                equipIndex++;
                total++;
                added = true;
            }

            if (GetItemCount > 0 && itemIndex < DRBattleResumeManager.GetItemData.ItemDropData.Count &&
                DRBattleResumeManager.GetItemData.ItemDropData[itemIndex].GetSortIdx == total)
            {
                var id     = DRBattleResumeManager.GetItemData.ItemDropData[itemIndex].ID;
                var result = DRData.DRDataManager.Instance.EconomyManager.GetRewardSet(id);
                dropItem.AddGetBattleDrop(result, DRBattleResumeManager.GetItemData.ItemDropData[itemIndex].DropEnemyID);
                itemIndex++;
                total++;
                added = true;
            }

            if (!added)
            {
                break;
            }
        }

        GetBattleDrop = dropItem;
        RefPlayerExp = DRBattleResumeManager.PlayerData.Exp;
        GetContinueCount = DRBattleResumeManager.PlayerData.ContinueCount;

        // The saved dictionaries are assigned as they are.
        ShotConversionUsedNumInQuest = DRBattleResumeManager.PlayerData.ShotConversionUsedNumInQuest;
        ShotConversionUsedNumAtWave = DRBattleResumeManager.PlayerData.ShotConversionUsedNumAtWave;

        EnduranceManager.CountOfInvocation = DRBattleResumeManager.PlayerData.EnduranceCounts;
        ShowEnduranceIcon(DRBattleResumeManager.PlayerData.EnduranceIconPositionX);
        DRBattleStopwatchManager.Inst.ResetElapsedTicks(DRBattleResumeManager.PlayerData.ElapsedTicks);
        DRHitComboManager.Inst.Resume();
    }

    /// <summary>
    /// Works once. Marks which units get an SP reset through steal, restores InvokedSteal, then
    /// clears the resume flag.
    /// </summary>
    public void ResumeStealSkill()
    {
        if(!DRBattleResumeManager.IsResumeInvokedSteal) {
            return;
        }
        for (int i = 0; i < RefPlayerCtrls.Length; i++)
        {
            RefPlayerCtrls[i].SpResetFlag = RefPlayerCtrls[i].IsStealSkillPlayer();
        }
        InvokedSteal = DRBattleResumeManager.InvokedSteal;
        DRBattleResumeManager.IsResumeInvokedSteal = false;
    }

    /// <summary>
    /// Adds the economy's recovery amount to every unit's SP unless the quest forbids special
    /// continue.
    /// </summary>
    public void SpecialContinueRecoverySkillGauge()
    {
        if (DRPhaseManager.Inst.QuestData.IsSpecialContinueImpossible) {
            return;
        }
        for (int i = 0; i < Inst.RefPlayerCtrls.Length; ++i)
        {
            Inst.RefPlayerCtrls[i].NowSPValue += DRData.DRDataManager.Instance.EconomyManager.SpecialContinueRecoverSkillGauge;
        }
    }

    public void SetResultPhaseUnitSize()
    {
        foreach (var playerCtrl in RefPlayerCtrls)
        {
            playerCtrl.SetResultPhaseUnitSize();
        }
    }

    public void CheckSkillCounters()
    {
        foreach (var playerCtrl in RefPlayerCtrls)
        {
            playerCtrl.HasSkillCounter();
        }
    }

    /// <summary>
    /// Resets the reaction icons on every counter enemy in the wave.
    /// </summary>
    public void ResetEnemiesCounterIcons()
    {
        var enemies = DREnemyManager.Inst.WaveInfo.CounterInfos;
        foreach (var enemy in enemies)
        {
            enemy.ResetReactIcon();
        }
    }

    /// <summary>
    /// A stored string of True selects Type1, any other stored value selects Type2, and the unused
    /// slider is hidden. With no key, True is saved and Type1 is used.
    /// </summary>
    private void InitializeShotGauge()
    {
        if (DRPlayerPrefs.HasKey(DRCommonUIUtility.ShotTimerTypeSaveKey))
        {
            var useType1 = DRPlayerPrefs.GetString(DRCommonUIUtility.ShotTimerTypeSaveKey) == "True";
            if (useType1)
            {
                _shotActiveTimerType = DRPlayerManager.ShotTimerType.Type1;
                _shotTimeGaugeSlider = RefShotTimeGaugeType1;
                _shotTimeGaugeWarningObj = RefShotTimeGaugeWarningObjType1;
                RefShotTimeGaugeType2.gameObject.SetActive(false);
            }
            else
            {
                _shotActiveTimerType = DRPlayerManager.ShotTimerType.Type2;
                _shotTimeGaugeSlider = RefShotTimeGaugeType2;
                _shotTimeGaugeWarningObj = RefShotTimeGaugeWarningObjType2;
                RefShotTimeGaugeType1.gameObject.SetActive(false);
            }
        }
        else
        {
            DRPlayerPrefs.SetString(DRCommonUIUtility.ShotTimerTypeSaveKey, true.ToString());
            _shotActiveTimerType = DRPlayerManager.ShotTimerType.Type1;
            _shotTimeGaugeSlider = RefShotTimeGaugeType1;
            _shotTimeGaugeWarningObj = RefShotTimeGaugeWarningObjType1;
        }
    }

    /// <summary>
    /// The same type is a no-op. If a slider is visible, visibility switches to the new type's
    /// slider and that type's warning object is set by the 0.3 threshold. The new slider and type
    /// are then stored for later frames.
    /// </summary>
    public void ChangeShotTimerActiveGauge(ShotTimerType type)
    {
        if (_shotActiveTimerType == type)
        {
            return;
        }
        else
        {
            if (_shotTimeGaugeSlider.gameObject.activeSelf)
            {
                RefShotTimeGaugeType1.gameObject.SetActive(type == DRPlayerManager.ShotTimerType.Type1);
                RefShotTimeGaugeType2.gameObject.SetActive(type == DRPlayerManager.ShotTimerType.Type2);
                _shotTimeGaugeSlider.value = _activePlayerCtrl.ActiveTimeGauge;
                _shotTimeGaugeWarningObj = type == DRPlayerManager.ShotTimerType.Type1 ? RefShotTimeGaugeWarningObjType1 : RefShotTimeGaugeWarningObjType2;
                if (_activePlayerCtrl.ActiveTimeGauge <= 0.3f)
                {
                    _shotTimeGaugeWarningObj.SetActive(true);
                }
                else
                {
                    _shotTimeGaugeWarningObj.SetActive(false);
                }
            }
            
            _shotTimeGaugeSlider = type == DRPlayerManager.ShotTimerType.Type1 ? RefShotTimeGaugeType1 : RefShotTimeGaugeType2;
            _shotActiveTimerType = type;
        }
    }

    /// <summary>
    /// Shows the chosen slider, hides the other type's slider and starts with the warning hidden.
    /// </summary>
    private void StartShotTimeActiveGaugeWhenActivatePlayerUnit()
    {
        _shotTimeGaugeSlider.gameObject.SetActive(true);
        
        if (_shotActiveTimerType == DRPlayerManager.ShotTimerType.Type1)
        {
            RefShotTimeGaugeType2.gameObject.SetActive(false);
        }
        else
        {
            RefShotTimeGaugeType1.gameObject.SetActive(false);
        }

        _shotTimeGaugeWarningObj.SetActive(false);
    }
    
    /// <summary>
    /// The warning shows at 0.3 of the gauge or less, so 0.25 shows it and 0.31 hides it; SetActive
    /// runs only when the state changes.
    /// </summary>
    private void UpdateShotTimeActiveGauge()
    {
        if (_activePlayerCtrl == null)
        {
            return;
        }
        
        _shotTimeGaugeSlider.value = _activePlayerCtrl.ActiveTimeGauge;
                
        if (_activePlayerCtrl.ActiveTimeGauge <= 0.3f)
        {
            if (!_shotTimeGaugeWarningObj.activeSelf)
            {
                _shotTimeGaugeWarningObj.SetActive(true);
            }
        }
        else
        {
            if (_shotTimeGaugeWarningObj.activeSelf)
            {
                _shotTimeGaugeWarningObj.SetActive(false);
            }
        }
    }
    
    private void LateUpdateShotTimeActiveGauge()
    {
        if (_activePlayerCtrl == null)
        {
            return;
        }

        if (_shotActiveTimerType == DRPlayerManager.ShotTimerType.Type2)
        {
            LateUpdateShotTimeActiveGaugeMove();
        }
    }

    /// <summary>
    /// The Type2 slider sits under the active unit: x comes from its screen position through the 3D
    /// camera, and y is fixed at -225.
    /// </summary>
    private void LateUpdateShotTimeActiveGaugeMove()
    {
        var activePlayerPosition =
            DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, _activePlayerCtrl.MyTransform.position);
        _shotTimeGaugeSlider.transform.localPosition = 
            new Vector3(activePlayerPosition.x, -225.0f, 0.0f);
    }

    #region StateMethod
    /// <summary>
    /// Built only once; each state's list index must equal its CharacterStateType value.
    /// </summary>
    private void InitializeStateMachine()
    {
        if (StateMachine == null)
        {
            StateMachine = new DRStateMachine<DRPlayerManager>(this);
            StateList = new List<DRState<DRPlayerManager>>();

            StateList.Add(new DRStateQuestStartDemo());
            StateList.Add(new DRStateBattleStart());
            StateList.Add(new DRStateInitialWave());
            StateList.Add(new DRStateStandby());
            StateList.Add(new DRStateWait());
            StateList.Add(new DRStateActive());
            StateList.Add(new DRStateFeverMode());
            StateList.Add(new DRStateDeadline());
            StateList.Add(new DRStateNextWave());
            StateList.Add(new DRStateInterval());
            StateList.Add(new DRStateContinue());
            StateList.Add(new DRStateResult());
            StateList.Add(new DRStatePause());
            StateList.Add(new DRStateIdle());
        }

    }

    #endregion

    #region ボスにこだわりスキルを提供
    public void SetNoChangeWave(bool isNoChange)
    {
        RefCommandButtonCtrl.SetNoChangeWave(isNoChange);
    }

    /// <summary>
    /// Stores the flag, forwards it to the command buttons, then re-evaluates the units that have
    /// an unbind skill.
    /// </summary>
    public void SetTempNoChange(bool isNoChange)
    {
        IsTempNoChange = isNoChange;
        RefCommandButtonCtrl.SetTempNoChange(isNoChange);
        ChangeUnbindSkillButtonStatus();
    }

    /// <summary>
    /// When the flag is on, non-active units with an unbind skill get their selection enabled; when
    /// it is off, those units are disabled. The active unit is never touched.
    /// </summary>
    private void ChangeUnbindSkillButtonStatus()
    {
        if (IsTempNoChange) {
            for (int i = 0; i < RefPlayerCtrls.Length; ++i) {
                if (RefPlayerCtrls[i] != ActivePlayerCtrl
                    && RefPlayerCtrls[i].IsUnbindSkillPlayer()
                    && !RefPlayerCtrls[i].RefActSelect.Enabled) {
                    RefPlayerCtrls[i].RefActSelect.Enabled = true;
                }
            }
        } else {
            for (int i = 0; i < RefPlayerCtrls.Length; ++i) {
                if (RefPlayerCtrls[i] != ActivePlayerCtrl
                    && RefPlayerCtrls[i].IsUnbindSkillPlayer()) {
                    RefPlayerCtrls[i].RefActSelect.Enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Allowed only when neither the quest limit nor the wave limit for the skill's group has been
    /// reached.
    /// </summary>
    public bool CanInvokeShotConversion(DRData.DRDataActiveSkillActionPlayerShotConversion skillData)
    {
        return CanInvokeShotConversionInQuest(skillData)
                && CanInvokeShotConversionAtWave(skillData);
    }

    private bool CanInvokeShotConversionInQuest(DRData.DRDataActiveSkillActionPlayerShotConversion skillData)
    {
        var usedNum = ShotConversionUsedNumInQuest.ContainsKey(skillData.SkillGroup())
                ? ShotConversionUsedNumInQuest[skillData.SkillGroup()]
                : 0;
        return !skillData.ReachLimitInQuest(usedNum);
    }

    private bool CanInvokeShotConversionAtWave(DRData.DRDataActiveSkillActionPlayerShotConversion skillData)
    {
        var usedNum = ShotConversionUsedNumAtWave.ContainsKey(skillData.SkillGroup())
                ? ShotConversionUsedNumAtWave[skillData.SkillGroup()]
                : 0;
        return !skillData.ReachLimitAtWave(usedNum);
    }

    /// <summary>
    /// Example: using group 3 twice gives {3: 2} in both maps. After
    /// ClearShotConversionUsedNumAtWave the wave map starts over while the quest map keeps
    /// counting.
    /// </summary>
    public void IncrementShotConversionUsedNum(int skillGroup)
    {
        IncrementShotConversionUsedNumInQuest(skillGroup);
        IncrementShotConversionUsedNumAtWave(skillGroup);
    }

    /// <summary>
    /// Indexer assignment adds the key on its first use.
    /// </summary>
    private void IncrementShotConversionUsedNumInQuest(int skillGroup)
    {
        var usedNum = 0;
        if (ShotConversionUsedNumInQuest.ContainsKey(skillGroup)) {
            usedNum = ShotConversionUsedNumInQuest[skillGroup];
        }
        ShotConversionUsedNumInQuest[skillGroup] = usedNum + 1;
    }

    private void IncrementShotConversionUsedNumAtWave(int skillGroup)
    {
        var usedNum = 0;
        if (ShotConversionUsedNumAtWave.ContainsKey(skillGroup)) {
            usedNum = ShotConversionUsedNumAtWave[skillGroup];
        }
        ShotConversionUsedNumAtWave[skillGroup] = usedNum + 1;
    }

    public void ClearShotConversionUsedNumAtWave()
    {
        ShotConversionUsedNumAtWave.Clear();
    }

    #endregion

    #region 根性
    /// <summary>
    /// The single endurance skill that InvokeEndurance uses, chosen in RegisterPassiveSkill; null
    /// means no endurance.
    /// </summary>
    private DRLeaderSkillEndurance ActiveEnduranceSkill;
    /// <summary>
    /// Builds passive skills for every non-null unit, each checked against the other units, meaning
    /// those with a different ID. Each unit's PassiveSkills is cleared first, so a rerun does not
    /// duplicate entries.
    /// </summary>
    private void RegisterPassiveSkill(DRData.DRDataPlayerUnitInstance helper, List<DRData.DRDataPlayerUnitInstance> allUnits)
    {
        List<DRLeaderSkillEndurance> enduranceCandidates = new List<DRLeaderSkillEndurance>();
        foreach (DRData.DRDataPlayerUnitInstance unit in allUnits)
        {
            if (unit == null) {
                continue;
            }
            List<DRData.DRDataPlayerUnitInstance> otherUnits =
                new List<DRData.DRDataPlayerUnitInstance>();
            foreach (DRData.DRDataPlayerUnitInstance candidate in allUnits) {
                if (candidate != null && unit.ID != candidate.ID) {
                    otherUnits.Add(candidate);
                }
            }
            unit.PassiveSkills.Clear();
            foreach (DRData.DRDataLeaderSkill dataLeaderSkill in unit.DataPassiveSkills)
            {
                // LeaderOnly skills are skipped when no leader unit is set, or when the unit is
                // neither the leader nor the helper; && binds before ||.
                if (dataLeaderSkill.LeaderOnly) {
                    var leaderUnit = DRData.DRDataManager.Instance.UserManager.Player.LeaderUnit;
                    if (leaderUnit == null || leaderUnit != unit && helper != unit) {
                        continue;
                    }
                }
                if (!IsMetLeaderSkillCondition(otherUnits, dataLeaderSkill.Conditions)) {
                    continue;
                }

                DRLeaderSkillBase skill = SetLeaderSkill(unit, allUnits, dataLeaderSkill);
                PassiveSkillList.Add(skill);
                unit.PassiveSkills.Add(skill);

                if (skill is DRLeaderSkillEndurance) {
                    enduranceCandidates.Add(skill as DRLeaderSkillEndurance);
                }
            }
        }
        // Among endurance skills, the highest MaxCount wins, then SuccessRate, then HpRate.
        // OrderByDescending is stable, so a full tie keeps the earliest in allUnits order.
        if (0 < enduranceCandidates.Count) {
            ActiveEnduranceSkill =
                enduranceCandidates.OrderByDescending(a => a.MaxCount)
                                   .ThenByDescending(a => a.SuccessRate)
                                   .ThenByDescending(a => a.HpRate)
                                   .First();
        }
    }

    /// <summary>
    /// Called from TakeDamage after clamping, and fatal hits never trigger it. While an endurance
    /// window is valid, any call reaching that check sets HP to 1. Otherwise it triggers only if HP
    /// hit 0, a skill exists, and CanInvoke allows it given the pre-hit HP, max HP and the group's
    /// count.
    /// </summary>
    private bool InvokeEndurance(int prevHp, bool fatal)
    {
        if (fatal) { // 致命的な一撃は根性では耐えられない
            return false;
        }
        if (EnduranceManager.IsValidEndurance())
        {
            PlayerHP = 1;
            AnimateEnduranceIcon();
            return true;
        }
        if (0 < PlayerHP || ActiveEnduranceSkill == null)
        {
            return false;
        }

        int invokedCount = EnduranceManager.Count(ActiveEnduranceSkill.Group);
        if (!ActiveEnduranceSkill.CanInvoke(prevHp, PlayerHPMax, invokedCount)) {
            return false;
        }

        // プレイヤー死亡なのに回復を入れないこと。
        PlayerHP = 1;
        EnduranceManager.Increment(ActiveEnduranceSkill.Group);
        EnduranceManager.StartEndurance();
        // The limit is checked with the count after this invocation, invokedCount + 1, and the
        // icon hides when it is reached.
        if (ActiveEnduranceSkill.ReachLimit(invokedCount + 1)) {
            StartCoroutine(EnduranceManager.HideIcon());
        }
        return true;
    }

    public void ShowEnduranceIcon()
    {
        if (EndurancePlayerExists) {
            EnduranceManager.ShowIcon(false);
        }
    }

    public void ShowEnduranceIcon(float x)
    {
        if (EndurancePlayerExists) {
            EnduranceManager.ShowIcon(x);
        }
    }

    public void HideEnduranceIcon()
    {
        EnduranceManager.HideIconInstantly();
    }

    /// <summary>
    /// Ends bind only on units that are bound.
    /// </summary>
    public void HideBindIcon()
    {
        foreach (var ctrl in RefPlayerCtrls) {
            if (ctrl.IsBound) {
                ctrl.FinishBindAbility();
            }
        }
    }

    public void AnimateEnduranceIcon()
    {
        EnduranceManager.AnimateIcon();
    }

    public bool EnduranceIconExists()
    {
        return EnduranceManager.IconExists();
    }

    /// <summary>
    /// True while an endurance skill exists and its group count has not reached its limit; both
    /// icon-showing methods depend on it.
    /// </summary>
    public bool EndurancePlayerExists
    {
        get {
            if (ActiveEnduranceSkill == null) {
                return false;
            }
            int invokedCount = EnduranceManager.Count(ActiveEnduranceSkill.Group);
            return !ActiveEnduranceSkill.ReachLimit(invokedCount);
        }
    }

    public IDictionary<int, int> EnduranceCounts
    {
        get {
            return EnduranceManager.CountOfInvocation;
        }
    }

    public float EnduranceIconPositionX
    {
        get {
            return EnduranceManager.IconPositionX;
        }
    }

    public bool IsTempNoChange
    {
        get; private set;
    }
    #endregion

    #region 拘束時間アップ
    /// <summary>
    /// Restores the unbind timer from the saved max time, remaining time and icon x.
    /// </summary>
    public void ResumeUnbindTime()
    {
        float max = DRBattleResumeManager.PlayerData.UnbindMaxTime;
        float remaining = DRBattleResumeManager.PlayerData.UnbindRemainingTime;
        float positionX = DRBattleResumeManager.PlayerData.UnbindTimeIconPositionX;
        UnbindTimeCtrl.Resume(max, remaining, positionX);
    }

    /// <summary>
    /// Restores the element counter shield from the saved max time, remaining time and icon x.
    /// </summary>
    public void ResumeElementCounterShield()
    {
        float max = DRBattleResumeManager.PlayerData.ElementCounterShieldMaxTime;
        float remaining = DRBattleResumeManager.PlayerData.ElementCounterShieldRemainingTime;
        float positionX = DRBattleResumeManager.PlayerData.ElementCounterShieldIconPositionX;
        ElementCounterShieldCtrl.Resume(max, remaining, positionX);
    }
    #endregion

    #region 召喚獣
    /// <summary>
    /// Init must come before Start. FinishSubUnits is called when a fever soul appears, at
    /// deadline, on death and at the end of an attack.
    /// </summary>
    public void ShowSubUnits(List<DRData.DRDataActiveSkillActionPlayer.SubUnit> subUnits)
    {
        SubUnitManager.Init(subUnits);
        SubUnitManager.Start();
    }

    public void FinishSubUnits()
    {
        SubUnitManager.Finish();
    }
    #endregion

    #region 攻撃間隔増加
    /// <summary>
    /// These four properties expose the effect's remaining, effect and increase times and icon x;
    /// BattleResume feeds the saved values back through IncWaitTimeCtrl.Resume.
    /// </summary>
    public float IncreaseWaitTimeRemainingTime
    {
        get { return IncWaitTimeCtrl.Time; }
    }

    public float IncreaseWaitTimeEffectTime
    {
        get { return IncWaitTimeCtrl.EffectTime; }
    }

    public float IncreaseWaitTimeIncreaseTime
    {
        get { return IncWaitTimeCtrl.IncreaseTime; }
    }

    public float IncreaseWaitTimePositionX
    {
        get { return IncWaitTimeCtrl.PositionX; }
    }

    public void StartIncreaseWaitTime(float effectTime, float increaseTime) {
        IncWaitTimeCtrl.Start(effectTime, increaseTime);
    }

    public void HideIncreaseWaitTimeIcon()
    {
        IncWaitTimeCtrl.Finish(false);
    }

    public bool IsValidIncreaseWaitTime()
    {
        return IncWaitTimeCtrl.IsValid();
    }

    /// <summary>
    /// Returns the same value as IncreaseWaitTimeIncreaseTime.
    /// </summary>
    public float DelayTimeForIncreaseWaitTime()
    {
        return IncWaitTimeCtrl.IncreaseTime;
    }

    public void CancelIncreaseWaitTime(float time)
    {
        IncWaitTimeCtrl.Cancel(time);
    }
    #endregion

    #region 攻撃間隔増加デメリット
    public float SlowPlayerRemainingTime
    {
        get { return SlowPlayerCtrl.Time; }
    }

    /// <summary>
    /// Packs the current values into a new resume record on each read; ResumeSlowPlayer unpacks the
    /// same four fields.
    /// </summary>
    public SlowPlayerResumeData SlowPlayerDataForResume
    {
        get {
            return new SlowPlayerResumeData(
                SlowPlayerCtrl.MaxTime, SlowPlayerCtrl.Time, SlowPlayerCtrl.IconPositionX, SlowPlayerCtrl.Rate);
        }
    }

    public float SlowPlayerRate
    {
        get { return SlowPlayerCtrl.Rate; }
    }

    public void StartSlowPlayer(float time, float rate) {
        SlowPlayerCtrl.Start(time, rate);
    }

    public void HideSlowPlayerIcon()
    {
        SlowPlayerCtrl.Finish(false);
    }

    public bool IsValidSlowPlayer()
    {
        return SlowPlayerCtrl.IsValid();
    }

    public void CancelSlowPlayer(float time)
    {
        SlowPlayerCtrl.Cancel(time);
    }

    /// <summary>
    /// Restores the slow effect's max time, remaining time, icon x and rate from the saved record.
    /// </summary>
    public void ResumeSlowPlayer()
    {
        SlowPlayerResumeData data = DRBattleResumeManager.PlayerData.SlowPlayerData;
        float max = data.MaxTime;
        float remaining = data.RemainingTime;
        float positionX = data.IconPositionX;
        float rate = data.Rate;
        SlowPlayerCtrl.Resume(max, remaining, positionX, rate);
    }
    #endregion

    #region ショット時間増加デメリット
    /// <summary>
    /// Packs the current values into a new record on each read; ResumeDecreaseShotChangeTime
    /// unpacks the same four fields.
    /// </summary>
    public DecreaseShotChangeTimeResumeData DecreaseShotChangeTimeDataForResume
    {
        get {
            return new DecreaseShotChangeTimeResumeData(
                DecreaseShotChangeTimeCtrl.MaxTime,
                DecreaseShotChangeTimeCtrl.Time,
                DecreaseShotChangeTimeCtrl.IconPositionX,
                DecreaseShotChangeTimeCtrl.ShotTime);
        }
    }

    public float DecreasedShotChangeTime
    {
        get { return DecreaseShotChangeTimeCtrl.ShotTime; }
    }

    public void StartDecreaseShotChangeTime(float time, float shotTime)
    {
        DecreaseShotChangeTimeCtrl.Start(time, shotTime);
    }

    public void HideDecreaseShotChangeTimeIcon()
    {
        DecreaseShotChangeTimeCtrl.Finish(false);
    }

    public bool IsValidDecreaseShotChangeTime()
    {
        return DecreaseShotChangeTimeCtrl.IsValid();
    }

    public void CancelDecreaseShotChangeTime(float time)
    {
        DecreaseShotChangeTimeCtrl.Cancel(time);
    }

    public void ResumeDecreaseShotChangeTime()
    {
        DecreaseShotChangeTimeResumeData data = DRBattleResumeManager.PlayerData.DecreaseShotChangeTimeData;
        float max = data.MaxTime;
        float remaining = data.RemainingTime;
        float positionX = data.IconPositionX;
        float shotTime = data.ShotTime;
        DecreaseShotChangeTimeCtrl.Resume(max, remaining, positionX, shotTime);
    }
    #endregion

    /// <summary>
    /// A no-op when no unit is active.
    /// </summary>
    public void ProcFinishedActivePhase()
    {
        if( ActivePlayerCtrl == null ) { return; }
        ActivePlayerCtrl.ActivePhaseActivePlayerEnd();
    }

    /// <summary>
    /// アクティブフェーズ途中で、攻撃フェーズなどに移行する場合
    /// </summary>
    protected void CancelActiveTimePhase()
    {
        // Removes active-phase effects and broadcasts OnFinishedAttackByAttackPhase, a message
        // this class also handles.
        DRUtility.DestroyActivePhaseEffect();
        DRBattleUtility.Inst.BroadcastMessageForControllers("OnFinishedAttackByAttackPhase", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
	/// 通常攻撃で攻撃した際に呼ばれる攻撃したプレイヤが既に倒されている場合への対策
	/// </summary>
    protected void OnFinishedAttackByAttackPhase()
    {
        // Falls back to the previous active unit because the Wait state clears the current one.
        // Restores full vertex alpha and removes shot use.
        DRPlayerCtrl ctrl = ActivePlayerCtrl ?? ActivePlayerCtrlPrev;
        if( ctrl == null ) { return; }
        ctrl.SetRenderVertexAlpha(1.0f);
        ctrl.SetCanUseShot(false);
    }

    public void OnFinishedBattleStartPlayersAdvMove()
    {
        // Needs a DRBattleStartPhaseCtrl among the children of CtrlsObj.
        DRBattleStartPhaseCtrl ctrl = CtrlsObj.GetComponentInChildren<DRBattleStartPhaseCtrl>();
        ctrl.OnFinishedPlayerMove();
    }
    
    public void OnStartBattleStartPlayersAdvMove()
    {
        foreach (DRPlayerCtrl playerCtrl in RefPlayerCtrls)
        {
            // Each unit gets the same finish callback.
            playerCtrl.AdvMoveStartPoint(10, OnFinishedBattleStartPlayersAdvMove);
        }
    }

    /// <summary>
    /// Deadline damage has no popup and uses moveState false, so TakeDamage does not start the
    /// continue phase. If HP is still 0 after endurance, the appeared lesser enemies get the
    /// PlayerKill command, and the death reason and game-over wave are logged.
    /// </summary>
    public void OnDeadlineDamageStart(int deadlineDamage)
    {
        SysGame.Sound.PlaySE("SE_Btl_Skill_Atk_DeadLine");
        TakeDamage(null, deadlineDamage, false, DRConstant.AnimType.SkillInfluenceDamage, false, DRConstant.DamageSoundType.DefaultDamage, false);
        if (PlayerHP <= 0)
        {
            foreach(DREnemyManager.EnemyCtrlInfo enemyInfo in DREnemyManager.Inst.WaveInfo.AppearedLesserInfos)
            {
                enemyInfo.Ctrl.PushCmd(DRConstant.EnemyCmdType.PlayerKill);
            }
        }

        if (Inst.PlayerHP <= 0)
        {
            DRTemporaryGameData.DRActionLogData.SetReasonOfDeath(DRPhaseManager.Inst.NowWaveData.ID,
                                                                 RequestActionLog.ReasonOFDeath.byDeadLine);
            DRTemporaryGameData.DRActionLogData.SetGameOverWave(DRPhaseManager.Inst.UseWaveRouteData.ID, DRPhaseManager.Inst.NowWaveData.ID);
        }
    }

    public void NextWavePlayersAdvMoveEndPoint()
    {
        
    }

    /// <summary>
    /// Starts each unit's advance move without a callback, unlike the battle-start move.
    /// </summary>
    public void NextWavePlayersAdvMoveStartPoint()
    {
        foreach (DRPlayerCtrl playerCtrl in RefPlayerCtrls)
        {
            playerCtrl.AdvMoveStartPoint(5f);
        }
    }

    /// <summary>
    /// Type1 and Type2 select the two slider objects; only Type2 follows the active unit in
    /// LateUpdate.
    /// </summary>
    public enum ShotTimerType
    {
        Type1,
        Type2,
    }
}
