/// <summary>
/// アプリ内で共通で使う定数クラス
/// </summary>
public static partial class DRConstant
{
    #region フィールド
    /// <summary>
    /// One grid square is 1.0 world unit, so the 12-wide field spans 12 units, and a cell count
    /// converts to a distance by multiplying by this side length.
    /// </summary>
    public const float  BattleSquareSide                    = 1.0f;
    /// <summary>
    /// The playable Z range runs from -16 up to 20, a span of 36 units; BattleStartFromPosZ below
    /// reuses -16 as its starting Z.
    /// </summary>
    public const float  BattleFieldMaxZ                     = 20.0f;
    public const float  BattleFieldMinZ                     = -16.0f;
    public const int    FieldWidth                          = 12;
    public const int    FieldHeight                         = 20;
    /// <summary>
    /// The deadline sits at Z -6. The three player rows at -7, -8 and -9 all lie below it, and the
    /// start line at 7.65 lies well above it.
    /// </summary>
    public const float  FieldDeadlinePositionZ              = -6.0f;
    public const float  FieldStartLinePositionZ             = 7.65f;
    public const float  FieldInnerPositionZ                 = 9.5f;
    #endregion

    #region ダメージ
    /// <summary>
    /// Both multipliers scale damage by element matchup: a base hit of 100 becomes 50 when the
    /// attacker is at a disadvantage and 150 when it has the advantage.
    /// </summary>
    public const float  AttributeReduceRate                 = 0.5f;         // 属性不利時の倍率
    public const float  AttributeCriticalRate               = 1.5f;         // 属性有利時の倍率
    public const float  DispDamageVertexColorTime           = 0.2f;
    public const float  DispDamageVertexColorSpeed          = 6.0f;
    public const float  DefaultVertexColorScalar            = 0.5f;
    public const float  MaxVertexColorScalar                = 1.0f;
    /// <summary>
    /// A player stun of 1.5 is three times the golem stun of 0.5.
    /// </summary>
    public const float  PlayerStunTime                      = 1.5f;
    public const float  GolemStunTime                       = 0.5f;
    public const float  PlayerRotationSpeed                 = 360.0f;
    #endregion

    #region フィーバー
    public const float  FeverAttackHitIntervalTime          = 1.0f;
    /// <summary>
    /// The half interval is its own constant, not derived from FeverAttackHitIntervalTime, so
    /// changing the full interval leaves it at 0.5 unless it is edited too.
    /// </summary>
    public const float  FeverAttackHitIntervalTimeHalf      = 0.5f;
    public const float  FeverAttackHitIntervalDistance      = 0.5f;
    public const float  FeverAttackDuration                 = 7.0f;
    public const float  FeverCollisionSizeMultiplier        = 4.0f;
    #endregion

    #region ダメージエフェクト
    /// <summary>
    /// Weak, Average and Strong grow by 0.3 at each step: 1.0, 1.3, 1.6.
    /// </summary>
    public const float  DamageEffectSizeWeak                = 1.0f;
    public const float  DamageEffectSizeAverage             = 1.3f;
    public const float  DamageEffectSizeStrong              = 1.6f;
    public const float  DamageEffectSizeSuper               = 1.0f;
    public const float  ComboGaugeStayTime                  = 1.0f;
    #endregion

    #region デッドライン
    /// <summary>
    /// This is a const of enum type; CameraShakeAnimID.L has the value 2 in its enum, and being
    /// const the value is compiled into every caller.
    /// </summary>
    public const CameraShakeAnimID DeadlineCameraShakeID    = CameraShakeAnimID.L;
    public const float  DeadlineAlphaAddValue               = 0.02f;
    public const float  DeadlineBlinkMaxSpeed               = 0.1f;
    #endregion

    #region ロード
    /// <summary>
    /// These four load weights add up to 10 + 10 + 5 + 5 = 30, and changing any one of them changes
    /// that total.
    /// </summary>
    public const int    BattleLoadBgValue                   = 10;
    public const int    BattleLoadSoundValue                = 10;
    public const int    BattleLoadCreateEffectValue         = 5;
    public const int    BattleLoadPreRenderValue            = 5;
    public const int    ComboDisplayMaxCount                = 1000;
    #endregion

    #region 中断データ
    /// <summary>
    /// These are fixed file names for the battle resume data and the steal flag; renaming either
    /// means data written under the old name is no longer found under the new one.
    /// </summary>
    public const string BattleResumeFileName                = "qmcuhtlsw";
    public const string StealFlagFileName                   = "jhhftgdkd";
    #endregion

    #region デッドライン移動
    public const float  EnemyDeadLineMoveSpeed              = 3.0f;
    public const float  PlayerDeadLineSlideValue            = 2.0f;
    /// <summary>
    /// Being blown back moves at 2.0 while returning moves at 1.5, so the return is the slower leg.
    /// </summary>
    public const float  PlayerDeadLineBlowSpeed             = 2.0f;
    public const float  PlayerDeadLineReturnSpeed           = 1.5f;
    public const float  EnemyDeadLineMoveDefaultPosXWaitTime = 0.8f;
    public const float  PlayerDeadlineSelectDelay           = 2.0f;
    public const float  PlayerDeadlineHorizontalSpeed       = 4.0f;
    #endregion

    #region プレイヤー移動
    /// <summary>
    /// Attack moves run at 80, far above the 2.0 to 4.0 deadline speeds; the X clamp of -5 to 5
    /// equals the outermost entries of PlayerUnitPosX.
    /// </summary>
    public const float  PlayerAttackMoveSpeed               = 80.0f;
    public const float  PlayerPositionXMin                  = -5.0f;
    public const float  PlayerPositionXMax                  = 5.0f;
    #endregion

    #region ウェーブクリア
    public const float  WaveClearMoveSpeed                  = 15.0f;
    /// <summary>
    /// The wave clear slide totals 7.5 accelerating, 11.25 at top speed and 7.5 decelerating, 26.25
    /// in all; 11.25 is 1.5 times each ramp.
    /// </summary>
    public const float  WaveClearAccelSlideValue            = 7.5f;
    public const float  WaveClearMaxSpeedKeepSlideValue     = 11.25f;
    public const float  WaveClearDecelSlideValue            = 7.5f;
    public const float  WaveClearPlayerMoveSpeed            = 1.575f;
    #endregion

    #region ラジアン
    /// <summary>
    /// Each value is the float rounding of the angle times pi over 180; for example, 150 degrees is
    /// 5pi/6, about 2.617994, and 360 degrees is 2pi.
    /// </summary>
    public const float  Rad90                               = 1.5707964f;
    public const float  Rad150                              = 2.617994f;
    public const float  Rad180                              = 3.1415927f;
    public const float  Rad210                              = 3.6651917f;
    public const float  Rad270                              = 4.712389f;
    public const float  Rad360                              = 6.2831855f;
    #endregion

    #region 敵情報ボタン
    public const string EnemyInfoOnButtonSpriteName         = "Battle_Button_Info_On";
    public const string EnemyInfoOffButtonSpriteName        = "Battle_Button_Info_Off";
    #endregion

    #region プレイヤー位置
    /// <summary>
    /// Start positions move along Z from -16, which equals BattleFieldMinZ, to -7, which equals
    /// PlayerForwerdZPos; the three player rows are one unit apart.
    /// </summary>
    public const float  BattleStartToPosZ                   = -7.0f;
    public const float  BattleStartFromPosZ                 = -16.0f;
    public const float  PlayerForwerdZPos                   = -7.0f;
    public const float  PlayerCenterZPos                    = -8.0f;
    public const float  PlayerRearZPos                      = -9.0f;
    /// <summary>
    /// Min and max bound a range of 0.0 to 2.0; keep Min no greater than Max.
    /// </summary>
    public const float  NextWaveAccentAnimTimingMin         = 0.0f;
    public const float  NextWaveAccentAnimTimingMax         = 2.0f;
    #endregion

    #region 範囲
    /// <summary>
    /// If each cell is one BattleSquareSide wide, 12 columns starting at -5.5 end at 5.5, and 16
    /// rows down from 9.5 end at -5.5; the top edge equals FieldInnerPositionZ.
    /// </summary>
    public const float  GodRangeLeftPos                     = -5.5f;
    public const float  GodRangeTopPos                      = 9.5f;
    public const int    GodRangeHorizontalCount             = 12;
    public const int    GodRangeVerticalCount               = 16;
    public const float  ServantReverseCalculationLeftPos    = -1.8333334f;
    /// <summary>
    /// The enemy range is 10 columns by 14 rows; 10 is the same count as WaveColumnCount.
    /// </summary>
    public const int    EnemyRangeHorizontalCount           = 10;
    public const int    EnemyRangeVerticalCount             = 14;
    public const int    InstantiateEnemyCountOnFrame        = 100;
    #endregion

    #region 敵スキルアイコン
    public const string BattleIconEnemySkillAttack                  = "Battle_Icon_EnemySkill_Attack";
    public const string BattleIconEnemySkillShield                  = "Battle_Icon_EnemySkill_Shield";
    public const string BattleIconEnemySkillRecovery                = "Battle_Icon_EnemySkill_Recovery";
    public const string BattleIconEnemySkillEscape                  = "Battle_Icon_EnemySkill_Escape";
    public const string BattleIconEnemySkillFever                   = "Battle_Icon_EnemySkill_Fever";
    public const string BattleIconEnemySkillBlackCurtain            = "Battle_Icon_EnemySkill_Dark";
    public const string BattleIconEnemySkillBarrier                 = "Battle_Icon_EnemySkill_Barrier";
    public const string BattleIconEnemySkillSpAttack                = "Battle_Icon_EnemySkill_SuperAttack";
    public const string BattleIconEnemySkillSkillGaugeDown          = "Battle_Icon_EnemySkill_SkillGaugeDown";
    public const string BattleIconEnemySkillSkillSet                = "Battle_Icon_EnemySkill_SkillSet";
    public const string BattleIconEnemySkillSpeedUp                 = "Battle_Icon_EnemySkill_SpeedUp";
    public const string BattleIconEnemySkillEnhancementCancel       = "Battle_Icon_EnemySkill_Freeze";
    public const string BattleIconEnemySkillBind                    = "Battle_Icon_EnemySkill_Bind";
    public const string BattleIconEnemySkillReduceShotTime          = "Battle_Icon_EnemySkill_ShotTimeDown";
    public const string BattleIconEnemySkillIncreaseWaitTime        = "Battle_Icon_EnemySkill_IncreaseWaitTime";
    public const string BattleIconEnemySkillSlowPlayer              = "Battle_Icon_EnemySkill_SlowPlayer";
    public const string BattleIconEnemySkillDecreaseShotChangeTime  = "Battle_Icon_EnemySkill_DecreaseShotChangeTime";
    /// <summary>
    /// These three entries name counter sprites rather than skill icons, though they sit in the
    /// icon list.
    /// </summary>
    public const string BattleCounterEnemyFever                     = "Battle_Counter_Enemy_Fever";
    public const string BattleCounterLink                           = "Battle_Counter_Link";
    public const string BattleCounterEnemy                          = "Battle_Counter_Enemy";
    public const string BattleIconEnemySkillHelp                    = "Battle_Icon_EnemySkill_Help";
    public const string BattleIconEnemySkillLink                    = "Battle_Icon_EnemySkill_Link";
    #endregion

    #region 敵エフェクト・移動
    /// <summary>
    /// Fever aura sizes climb 1.0, 1.5, 2.0 and then jump to 8.0 for LL; the special attack aura
    /// sizes below follow 0.5, 1.0, 1.8, 3.0.
    /// </summary>
    public const float  EnemyFeverAuraEffectSizeS           = 1.0f;
    public const float  EnemyFeverAuraEffectSizeM           = 1.5f;
    public const float  EnemyFeverAuraEffectSizeL           = 2.0f;
    public const float  EnemyFeverAuraEffectSizeLL          = 8.0f;
    public const float  EnemyReturnSpeed                    = 12.0f;
    /// <summary>
    /// The enemy end positions mirror each other at plus and minus 5.3, just outside the player's X
    /// clamp of plus and minus 5.
    /// </summary>
    public const float  EnemyEndRightPosX                   = 5.3f;
    public const float  EnemyEndLeftPosX                    = -5.3f;
    public const float  EnemySpAttackAuraEffectSizeS        = 0.5f;
    public const float  EnemySpAttackAuraEffectSizeM        = 1.0f;
    public const float  EnemySpAttackAuraEffectSizeL        = 1.8f;
    public const float  EnemySpAttackAuraEffectSizeLL       = 3.0f;
    public const float  SupportEnemyAppearSpeed             = 3.0f;
    /// <summary>
    /// Both distances are measured from the deadline; the shot limit at 4.2 reaches farther than
    /// the homing limit at 2.0.
    /// </summary>
    public const float  CanNotShotDistFromDeadline          = 4.2f;
    public const float  CanNotHomingFromDeadline            = 2.0f;
    public const float  BonusEscapePositionZ                = 8.0f;
    public const float  EscapeMoveSpeed                     = 5.0f;
    public const float  SarvantFallSpeed                    = 2.0f;
    #endregion

    #region レアリティアイコン
    /// <summary>
    /// Sprite names exist for ranks 1, 3, 4 and 5 only, in unit and equipment pairs.
    /// </summary>
    public const string Rank1UnitDropSpritePath             = "Cmn_Icon_UnitRarity_N";
    public const string Rank3UnitDropSpritePath             = "Cmn_Icon_UnitRarity_R";
    public const string Rank4UnitDropSpritePath             = "Cmn_Icon_UnitRarity_RPlus";
    public const string Rank5UnitDropSpritePath             = "Cmn_Icon_UnitRarity_SR";
    public const string Rank1EquipmentSpritePath            = "Cmn_Icon_EquipRarity_N";
    public const string Rank3EquipmentSpritePath            = "Cmn_Icon_EquipRarity_R";
    public const string Rank4EquipmentSpritePath            = "Cmn_Icon_EquipRarity_RPlus";
    public const string Rank5EquipmentSpritePath            = "Cmn_Icon_EquipRarity_SR";
    #endregion

    public const float  NoWaitSkillEnemyLotTime             = 1.0f;
    public const float  HpBreakShotStopTime                 = 2.0f;

    // アクティブ時間の延長
    public static readonly float ActiveTimeExtension        = 0.3f;
}
