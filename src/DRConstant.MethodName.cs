/// <summary>
/// アプリ内で共通で使う定数クラス
/// </summary>
public static partial class DRConstant
{
    // シーン・フェイズ メソッド名
    public const string StartSceneMethodName                            = "OnStartScene";
    /// <summary>
    /// Every value here is a method name held as a string. The compiler does not link it to any
    /// method, so renaming the receiver without changing the matching string, or the reverse, makes
    /// the lookup miss. Spelling and case must match exactly.
    /// </summary>
    public const string FinishSceneMethodName                           = "OnFinishScene";
    public const string FinishSceneAfterMethodName                      = "OnFinishSceneAfter";
    public const string BattleStartPhaseMethodName                      = "OnBattleStartStarted";
    public const string InitialWaveMethodName                           = "OnInitialWaveStarted";
    public const string WaitPhaseMethodName                             = "OnWaitStarted";
    public const string IntervalMethodName                              = "OnIntervalStarted";
    public const string NextWaveMethodName                              = "OnNextWaveStarted";
    public const string ContinueMethodName                              = "OnContinueStarted";
    public const string TutorialContinueMethodName                      = "OnTutorialContinueStarted";
    public const string TutorialContinueEndMethodName                   = "OnTutorialContinueFinished";
    public const string ResultMethodName                                = "OnResultStarted";
    /// <summary>
    /// The string is OnEnbaleUserInput, spelled differently from the constant's name; a receiving
    /// method must use that exact spelling.
    /// </summary>
    public const string EnableUserInputMethodName                       = "OnEnbaleUserInput";
    public const string DisableUserInputMethodName                      = "OnDisableUserInput";
    public const string FinishedBattleStartPlayersAdvMoveMethodName     = "OnFinishedBattleStartPlayersAdvMove";

    // Active メソッド名
    public static class ActiveMethodName
    {
        /// <summary>
        /// Nested static classes group the names by feature, so callers write
        /// DRConstant.ActiveMethodName.Started. Several groups reuse member names such as Started
        /// and Finished with different strings.
        /// </summary>
        public const string Started             = "OnActiveStarted";
        /// <summary>
        /// FinishedAttack maps to OnFinishedAttackByAttackPhase, which is longer than its constant
        /// name; search by the string value when tracing receivers.
        /// </summary>
        public const string FinishedAttack      = "OnFinishedAttackByAttackPhase";
        public const string FinishedDispAttack  = "OnFinishedDispAttack";
        public const string AttackTimeOver      = "OnAttackTimeOver";
    }

    // Combo メソッド名
    public static class ComboMethodName
    {
        public const string PlayerComboStop     = "OnPlayerComboStop";
        /// <summary>
        /// DropGreadShot's string keeps the same Gread spelling that ItemMethodName.CatchGreadShot
        /// uses.
        /// </summary>
        public const string DropGreadShot       = "OnDropGreadShot";
    }

    // Deadline メソッド名
    public static class DeadlineMethodName
    {
        public const string Started                     = "OnDeadlineStarted";
        public const string DamageStart                 = "OnDeadlineDamageStart";
        public const string ReturnToStartlineStart      = "OnDeadlineReturnToStartlineStart";
        /// <summary>
        /// ReturnToStartlineFinished maps to a string that adds Enemy,
        /// OnDeadlineReturnToStartlineEnemyFinished, so the constant and method names do not match
        /// word for word.
        /// </summary>
        public const string ReturnToStartlineFinished   = "OnDeadlineReturnToStartlineEnemyFinished";
        public const string Finished                    = "OnDeadlineFinished";
        /// <summary>
        /// DrawDeadline's string is OnDeadlineDraw, with the words in the other order.
        /// </summary>
        public const string DrawDeadline                = "OnDeadlineDraw";
    }

    // EnemyCtrl メソッド名
    public static class EnemyCtrlMethodName
    {
        /// <summary>
        /// Some of these constant names end in Event while their strings do not; for example,
        /// DeadEvent is OnEnemyDead.
        /// </summary>
        public const string DeadEvent                   = "OnEnemyDead";
        public const string TakeDamageEvent             = "OnEnemyTakeDamage";
        public const string EnemySkillWaitEvent         = "OnEnemySkillWaitEvent";
        public const string StartEnemySkillEvent        = "OnEnemyStartSkillEvent";
        public const string FinishedSkillEvent          = "OnEnemySkillFinishedEvent";
        /// <summary>
        /// EnemyFeverUseSkill's string reorders its words as OnEnemyUseFeverSkill.
        /// </summary>
        public const string EnemyFeverSkillWaitStart    = "OnEnemyFeverSkillWaitStart";
        public const string EnemyFeverUseSkill          = "OnEnemyUseFeverSkill";
    }

    // Fever メソッド名
    public static class FeverMethodName
    {
        public const string FeverSoulSpawned    = "OnFeverSoulSpawned";
        public const string FeverSoulCaught     = "OnFeverSoulCaught";
        public const string FeverModeStarted    = "OnFeverModeStarted";
    }

    // Item メソッド名
    public static class ItemMethodName
    {
        /// <summary>
        /// Each item name starts with On, and the three Arrive names differ only in their UI
        /// target.
        /// </summary>
        public const string ArriveUnitUI        = "OnArriveUnitUI";
        public const string ArriveEquipUI       = "OnArriveEquipUI";
        public const string ArriveRewardUI      = "OnArriveRewardUI";
        public const string Catch               = "OnCatch";
        public const string CatchRecovery       = "OnCatchRecovery";
        public const string CatchSP             = "OnCatchSP";
        public const string CatchGreadShot      = "OnCatchGreadShot";
    }

    // NextPhase メソッド名
    public static class NextPhaseMethodName
    {
        public const string StartMapMove        = "OnNextPhaseStartMapMove";
    }

    // PlayerSkill メソッド名
    public static class PlayerSkillMethodName
    {
        public const string MenuOpened          = "OnPlayerSkillMenuOpened";
        public const string MenuCancelClosed    = "OnPlayerSkillMenuCancelClosed";
        public const string MenuSelectClosed    = "OnPlayerSkillMenuSelectClosed";
        public const string Finished            = "OnPlayerSkillFinished";
    }

    // QuestStartDemo メソッド名
    public static class QuestStartDemoMethodName
    {
        public const string Started             = "OnQuestStartDemoStarted";
    }

    // Standby メソッド名
    public static class StandbyMethodName
    {
        public const string Started             = "OnStandbyStarted";
        public const string StartEnemyMoved     = "OnStartEnemyMoved";
        public const string Finished            = "OnStandbyFinished";
    }

    // 合成シーン メソッド名
    public static class SyntheticSceneMethodName
    {
        /// <summary>
        /// This group holds the one name for the synthetic scene, OnEndDirectExpGauge, which drops
        /// the Event suffix that its constant has.
        /// </summary>
        public const string EndDirectExpGaugeEvent = "OnEndDirectExpGauge";
    }
}
