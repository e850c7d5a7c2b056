/// <summary>
/// アプリ内で共通で使う定数クラス
/// </summary>
public static partial class DRConstant
{
    // ゲームフェーズ
    public enum PhaseType
    {
        /// <summary>
        /// Values run from 0 to 14 in declaration order, QuestStartDemo 0 through Nothing 14, with
        /// Continue 10, TutorialContinue 11 and Result 12.
        /// </summary>
        QuestStartDemo = 0,     // デモ
        Start,                  // 準備中
        InitialWave,			// 初期ウェイブ
        Standby,	            // 配置フェイズ
        Wait,					// 待機フェイズ
        Active,					// アクティブフェイズ
        FeverMode,              // フィーバーモードフェイズ
        Deadline,				// デッドラインフェイズ
        NextWave,				// 次ウェーブフェイズ
        Interval,               // インターバルフェイズ

        Continue,               // コンティニューフェイズ
        TutorialContinue,       // チュートリアル用コンティニューフェイズ

        Result,					// リザルトフェイズ
        Pause,					// 中断フェーズ
        Nothing,				// 何もせず
    }

    // キャラクターの状態
    public enum CharacterStateType
    {
        /// <summary>
        /// CharacterStateType shares PhaseType's names and values through Continue at 10 but has no
        /// TutorialContinue, so Result is 11 here and 12 in PhaseType. Casting an int between the
        /// two goes wrong from Result on, and Idle at 13 has the same number as PhaseType.Pause.
        /// </summary>
        QuestStartDemo = 0,
        Start,
        InitialWave,
        Standby,
        Wait,
        Active,
        FeverMode,
        Deadline,
        NextWave,
        Interval,
        Continue,
        Result,
        Pause,
        Idle,
    }

    // タッチ切り替え用
    public enum ChangeButtonType
    {
        Left,
        Center,
        Right,
    }

    /// <summary>
    /// S, M, L and LL are 0 to 3, but SS comes last at 6, after Fever and Golem, so the values do
    /// not follow shake size; DeadlineCameraShakeID uses L, value 2.
    /// </summary>
    public enum CameraShakeAnimID
    {
        S = 0,
        M,
        L,
        LL,
        Fever,
        Golem,
        SS,
    }
    
    // 向き
    public enum Side
    {
        /// <summary>
        /// R is -1 and L is 1, so (int)side can act as a sign: 2.0f * (int)Side.R is -2.0f.
        /// </summary>
        R = -1,
        L =  1
    }

    // 大きさ
    public enum Size
    {
        /// <summary>
        /// Sizes start at 1, so default(Size), which is 0, is not a named member.
        /// </summary>
        S = 1,
        M,
        L,
        LL,
    }

	// ユニットの移動するレーンのタイプ
    public enum UnitMoveLineType
    {
        Prescribed,		// 指定された列
        Foreground,		// 前衛
        Back,			// 後衛
        Null,			// 指定なし
    }

	// 攻属性と敵属性の関係性
    public enum AttributeRelativeMeritsType
    {
        /// <summary>
        /// None is 0, so an unset value means flat damage; per their comments, the Battle constants
        /// give 1.5 for advantage and 0.5 for disadvantage.
        /// </summary>
        None,						//!< フラットダメージ
        Advantage,					//!< 有利
        Disadvantage,				//!< 不利
    }

	// 弾丸エフェクトの種類
    public enum NormalShotEffect
    {
        /// <summary>
        /// Values are written out explicitly, enemies 1 to 3 and unit classes 4 to 12, so
        /// reordering the lines does not renumber them.
        /// </summary>
        SEnemy = 1,
		MEnemy = 2,
		LEnemy = 3,
		Knight 	= 4,
		Wizard 	= 5,
		Samurai = 6,
		Ninja 	= 7,
		Beast 	= 8,
		Golem 	= 9,
		Dragon	= 10,
		Angel 	= 11,
		Devil 	= 12,
    }

	// ExplosionShotエフェクト差し替え用の個別設定
    public enum ExplosionShotEffect
    {
        /// <summary>
        /// Starts at 1, so 0 names no explosion.
        /// </summary>
        SmallExplosion=1,
        MiddleExplosion,
        LargeExplosion
    }

	// 顔アニメーションの種類
    public enum FacialAnimType
    {
        Default,
        Cry,		// 泣き
        Angry,		// 怒り
        Laugh,		// 笑い
    }

	// アニメーションの種類
    public enum AnimType
    {
        /// <summary>
        /// Numbered variants sit in contiguous runs, for example ShotDie00 to ShotDie03, so one can
        /// be reached as ShotDie00 plus an offset from 0 to 3. Inserting a member inside or before
        /// a run shifts all later values.
        /// </summary>
        Noting = 0,
        Natual,           		// 立ち
        Walk,					//歩き
        SkillWalk,				//スキル発動モーション
        FeverSkillWalk,			//フィーバー攻撃前のスキル発動モーション
        FeverWalk,				//フィーバー攻撃モーション

        Shot,             		//ショットを打つモーション
        Run,					//移動モーション
        ShotDamage,       		//ショットを受けた時のモーション
        NextWaveMove,     		//NextWave時の移動モーション

        NextWaveAccent00,       //応援モーション
        NextWaveAccent01,       //応援モーション
        NextWaveAccent02,       //応援モーション

        ShotDie00,        		//ショットを受けて死んだ時のモーション
        ShotDie01,        		//ショットを受けて死んだ時のモーション
        ShotDie02,        		//ショットを受けて死んだ時のモーション
        ShotDie03,        		//ショットを受けて死んだ時のモーション

        SkillDie00,       		//スキルで死んだ時のモーション
        SkillDie01,       		//スキルで死んだ時のモーション
        SkillDie02,       		//スキルで死んだ時のモーション

        GodSkillDie00,    		//召喚獣スキルで死んだ時のモーション
        GodSkillDie01,    		//召喚獣スキルで死んだ時のモーション
        GodSkillDie02,    		//召喚獣スキルで死んだ時のモーション

        FeverShout,             //フィーバー遷移時の使用

        FeverAttack,            //フィーバー攻撃モーション

        // カットインのモーション一覧
        SkillEnemyAttackInCount,
        SkillEnemySupportInCount,
        SkillEnemyFeverInCount,
        SkillStartNormal,
        SkillStartCritical,
        SkillStartEnemyCoop,
        SkillStartEnemyFever,
        SkillActionAttack,
        SkillActionSupport,
        SkillActionShotChange,
        SkillActionSummon,
        SkillInfluenceDamage,
        SkillInfluencePositive,

        EnemyLaugh,              // 敵勝利笑いアニメーション
        EnemyWinAccentL,         // 敵の応援アニメーション(左)
        EnemyWinAccentR,         // 敵の応援アニメーション(右)

        // ボスのモーション
        BossEntry00,    //ボスの出現アニメーション
        Rare,           //レアモンスターのアニメーション
        ClearStart,     //クリアアニメーションの開始時アニメーション
        ClearLoop,      //クリアアニメーションのループアニメーション
        ClearEmotion,   //クリアアニメーションの感情演出アニメーション
    }

    // エネミーのコマンドタイプ
    public enum EnemyCmdType
    {
        /// <summary>
        /// default(EnemyCmdType) is Idle.
        /// </summary>
        Idle = 0,		// 立ち
        Walk,			// 歩き
        Die,			// 死亡
        Attack,			// 攻撃する
        DeadLineBack,	// デッドラインから戻る

        PlayerKill,		// プレイヤーを倒す

        Escape,			// 逃走
        CallHelper,		// 増援を呼ぶ

        ServantMove,	// 僕を移動させる
        PatternMove,	// 決められたパターンで移動する
    }

    // プレイヤーのコマンドタイプ
    public enum PlayerCmdType
    {
        /// <summary>
        /// PlayerCmdType also defaults to Idle at 0, with Dead last at 14.
        /// </summary>
        Idle = 0,
        Move,
        MoveRotate,
        ActivePhaseAttack,
        ActivePhaseSkillStart,
        Active,
        PosExchange,
        FinishedActive,
        Damage,
        NextWaveMove,
        SkillTriggerMove,
        FeverAttackMove,
        DeadLineMove,
        QuestEndMove,
        Dead,
    }

    /// <summary>
    /// None is the default, and Resumable is the last member, with the value 8.
    /// </summary>
    public enum EQuestResumeState
    {
        None,
        TimeLimit,
        BrokenNetworkData,
        BrokenBattleData,
        VersionUp,
        ServerError,
        Cleared,
        GateCleared,
        Resumable,
    }

    // バトル中断の種類
    public enum BattleResumeType
    {
        /// <summary>
        /// New is 1, and Steal is last at 7, after GameOver and WaitPhase.
        /// </summary>
        None = 0,
        New,
        WaveStart,
        Deadline,
        Continue,
        GameOver,
        WaitPhase,
        Steal,
    }

    /// <summary>
    /// There are no explicit values, so RareGacha is 0 and HighFriendGacha, the last, is 11. Each
    /// single draw is immediately followed by its continuation variant where one exists.
    /// </summary>
    public enum SelectGachaTypeID
    {
        RareGacha,                  // レアガチャ
        RareContinuationGacha,      // レア続けて引くガチャ
        FriendGacha,                // フレンドガチャ
        FriendContinuationGacha,    // フレンド続けて引くガチャ
        MorningGacha,               // 朝ガチャ
        LunchGacha,                 // 昼ガチャ
        DinnerGacha,                // 夜ガチャ
        TicketGacha,                // チケットガチャ
        TicketContinuationGacha,    // チケット続けて引くガチャ
        EquipmentTicketGacha,       // 武具チケットガチャ
        EquipmentTicketContinuationGacha, // 武具チケット続けて引くガチャ
        HighFriendGacha,            // 高位フレンドガチャ
    }

    // ガチャのフッターボタン
    public enum GachaFutterButtonType
    {
        /// <summary>
        /// Footer buttons put Friend first at 0, ahead of the rare list and rare buttons.
        /// </summary>
        Friend = 0,
        RareList,
        Rare,
        Ticket,
        FragmentSoul,
    }

    // バトルフィールドの種類
    public enum BattleFieldType
    {
        Legion = 0,
        TurningPoint,
        Reinforcement,
        PlayerArea,
    }

    // コンティニューフェイズの状態
    public enum ContinuePhaseState
    {
        Idle = 0,
        PlayerBlow,
        EnemyAnim,
        ContinueWait,
        Retry,
        DispCanUseStone,
        DispFinishedAttack,
    }

    // ダメージエフェクトの強さ
    public enum DamageEffectLevel
    {
        /// <summary>
        /// Weak to Super are 1 to 4, in the same order as the DamageEffectSize constants Weak,
        /// Average, Strong and Super.
        /// </summary>
        Weak = 1,
        Average,
        Strong,
        Super,
    }

    // ダメージ音の種類
    public enum DamageSoundType
    {
        None = 0,
        DefaultDamage,
        VenomDamage,
    }

    // デッドラインフェイズの状態
    public enum DeadlinePhaseState
    {
        Idle = 0,
        CheckType,
        DeadlineWordIn,
        EnemyAttack,
        PlayerDamagePop,
        PlayerMove,
        EnemyCallHelper,
        PlayerDead,
    }

    // 育成結果
    public enum EGrownStatus
    {
        /// <summary>
        /// Grown results start at 1, so 0 is not a named result.
        /// </summary>
        Good = 1,
        Great,
        Super,
    }

    // リベンジの種類
    public enum ERevengeType
    {
        None = 0,
        Revenge,
        RevengeSp,
    }

    // エフェクトの位置
    public enum EffectPos
    {
        AtOnesFeet = 0,
        Center,
    }

    // エリート敵の状態
    public enum EliteEnemyState
    {
        Idle = 0,
        Attack,
        Dead,
    }

    // 敵のバトル能力の種類
    public enum EnemyBattleAbilityType
    {
        None = 0,
        Skill,
        ShotOnly,
        ServantOnry,
        ShotAndServant,
    }

    // 敵の予兆エフェクト
    public enum EnemyForetasteEffect
    {
        /// <summary>
        /// Starts at 1; the first four are length steps and the last four are shot and direct
        /// kinds, 5 to 8.
        /// </summary>
        Short = 1,
        Medium,
        Long,
        VeryLong,
        BreakableShot,
        UnBreakableShot,
        DirectNormal,
        DirectBreakable,
    }

    // 敵スキルの時間停止モード
    public enum EnemySkillTimeStopMode
    {
        None = 0,
        Coop,
        Fever,
        SpecialAtk,
    }

    // 敵のウェーブ移動状態
    public enum EnemyWaveMoveState
    {
        Idle = 0,
        MoveRight,
        MoveLeft,
        MoveAdv,
        MoveBack,
        MoveStartLine,
        MoveRareEnemy,
    }

    // フィーバーモードフェイズの状態
    public enum FeverModePhaseState
    {
        /// <summary>
        /// Fever phase states start at Start 0 rather than an Idle member, so the default value is
        /// Start.
        /// </summary>
        Start = 0,
        UnitSelect,
        Attack,
        Finish,
        AllEnemyDestroy,
    }

    // 実績ID
    public enum GpgsAchievementId
    {
        /// <summary>
        /// Values are 0 to 4 in declaration order, so adding one before ClearTutorial shifts its
        /// number.
        /// </summary>
        ClearBattleFirstTime = 0,
        UnitGrownFirstTime,
        FerverFirstTime,
        EvolvedFirstTime,
        ClearTutorial,
    }

    // 初期ウェーブフェイズの状態
    public enum InitialWavePhaseState
    {
        Idle = 0,
        CreateWave,
    }

    // ウェーブ紹介メッセージのアルファ指示
    public enum IntroduceWaveMsgOderAlpha
    {
        /// <summary>
        /// The order enum has In and Out only, while the state enum below adds WhileIn and WhileOut
        /// between them, so In is 0 in both but Out is 1 in one and 3 in the other.
        /// </summary>
        In = 0,
        Out,
    }

    // ウェーブ紹介メッセージのアルファ状態
    public enum IntroduceWaveMsgOderAlphaState
    {
        In = 0,
        WhileIn,
        WhileOut,
        Out,
    }

    // ウェーブ紹介の状態
    public enum IntroduceWaveState
    {
        /// <summary>
        /// Idle 0 is the default, ahead of RareEnemy, Demo, IntroduceEnemy and WaitForInput.
        /// </summary>
        Idle = 0,
        RareEnemy,
        Demo,
        IntroduceEnemy,
        WaitForInput,
    }

    // 次ウェーブ移動時の応援アニメーション
    public enum NextMoveAccentAnimation
    {
        AccentL = 0,
        AccentR,
    }

    // 次ウェーブフェイズの状態
    public enum NextWavePhaseState
    {
        Idle = 0,
        CheckCanNext,
        CutIn,
        AdvancedDeepPlayers,
        FadeIn,
    }

    // クエストクリア時の状態
    public enum QuestClearState
    {
        Run = 0,
        Turn,
        Idle,
    }

    // 増援魔物の移動の種類
    public enum ReinforcementEnemyMoveType
    {
        /// <summary>
        /// Each move type is one less than the state of the same name in the enum below: RoundTrip
        /// is 1 against 2, PeriodicStop 3 against 4 and SpecialMove 4 against 5.
        /// </summary>
        RoundTrip = 1,
        StopCenetr,
        PeriodicStop,
        SpecialMove,
    }

    // 増援魔物の状態
    public enum ReinforcementEnemyState
    {
        Idle = 0,
        Appear,
        RoundTrip,
        StopCenetrX,
        PeriodicStop,
        SpecialMove,
        MoveSemicircle,
        WaveMove,
        Dead,
    }

    // スタンバイフェイズの状態
    public enum StandbyPhaseState
    {
        Idle = 0,
        MoveWave,
        Demo,
        Introduce,
        InitialSkill,
    }

    // 汗エフェクトの種類
    public enum SweatEffectType
    {
        Type01 = 0,
        Type02,
        Type03,
    }

    // チュートリアル用コンティニューフェイズの状態
    public enum TutorialContinuePhaseState
    {
        Idle = 0,
        Wait,
        CreateWave,
        Continue,
        WaitWaitPhase,
    }

    // 待機フェイズの状態
    public enum WaitPhaseState
    {
        Idle = 0,
        SkipActive,
        DispAttacker,
    }
}
