/*
 * Runs two enemy-skill behaviours: a timed dark-curtain visual tied to one enemy, and a skill that
 * plays an attack and damages every player. The curtain borrows a pooled effect in Start and
 * counts enemy-unit time only during the Active phase. It stops its particles when its owner dies
 * or its effective time runs out, waits DestroyWaitTime more, then destroys itself and returns the
 * effect to the pool. The damage skill starts in Initialize, which picks targets and starts the
 * animation. Update then waits and calls Take to spawn effects and apply damage, and after a
 * second wait calls Finish.
 */
using UnityEngine;

/// <summary>
/// 暗幕エフェクト
/// </summary>
public class DREnemySkillBlackCurtainEffect : MonoBehaviour
{
    /// <summary>
    /// ActiveState is the enum's default value, so a fresh component starts active; Setting must
    /// run before the first Update because the active branch reads SkillBlackCurtainData.
    /// </summary>
    enum EEffectState
    {
        ActiveState,		// 有効
        DestroyState,		// 消去待ち
    }

    /// <summary>
    /// Pooled effect fetched in Start and handed back through Despawn in OnDestroy; it stays null
    /// if the pool returned none, and every use checks for that.
    /// </summary>
    private DRRecycleEffect _effectBlackCurtain;

    /// <summary>
    /// Seconds of counted enemy-unit time between Stop and destruction, measured with ActTime,
    /// which Stop resets to zero.
    /// </summary>
    public float DestroyWaitTime = 1f;

    // Skill data
    public DRData.DRDataActiveSkillActionEnemyBlackCurtain SkillBlackCurtainData { get; protected set; }
    // State管理
    private EEffectState State;
    // Time制御
    private float ActTime;

    // This skill owner
    private DREnemyCtrlBase Owner;

    public bool IsActive
    {
        get
        {
            // Turns false as soon as Stop runs or the owner starts dying, even before the next
            // Update changes the state.
            return State == EEffectState.ActiveState && Owner != null && !Owner.IsDying;
        }
    }

    public int OwnerMyNumber
    {
        get
        {
            // -1 means there is no living owner.
            return Owner != null && !Owner.IsDying ? Owner.MyNumber : -1;
        }
    }

    /// <summary>
    /// Read together with Resume so elapsed time can be saved and restored; in DestroyState it
    /// holds the time since Stop, not since Setting.
    /// </summary>
    public float SkillActTime { get { return ActTime; } }

    // Skill id
    public long SkillID { get; protected set; }


    /// <summary>
    /// 初期化
    /// </summary>
    void Start()
    {
        // Fetched here rather than in Setting, so a Setting call made before the first frame sees
        // a null effect and skips its particle replay.
        _effectBlackCurtain = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.BlackCurtain);
        if (_effectBlackCurtain != null)
        {
            // The effect is attached to this transform, placed at its position and driven by the
            // enemy-unit time group.
            _effectBlackCurtain.Setup(DRTime.Group.EnemyUnit, this.transform, this.transform.position, Quaternion.identity);
            _effectBlackCurtain.Play();
        }
    }

    void Update()
    {
        // Restarts all particles when the first system has stopped while the curtain is still
        // active and enemy-unit time is running again; indexing 0 requires the effect to have at
        // least one particle system.
        if (State == EEffectState.ActiveState && _effectBlackCurtain != null && _effectBlackCurtain.ParticleSystems[0].isStopped && DRTime.GetTimeScale(DRTime.Group.EnemyUnit) > 0.0f)
        {
            foreach (var particle in _effectBlackCurtain.ParticleSystems)
            {
                particle.Play();
            }
        }

        // Time加算
        if (!DRPlayerManager.Inst.PauseActiveTime && DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active)
        {
            // Only time inside the Active phase, with active time not paused, counts toward both
            // the effective time and the destroy wait.
            ActTime += DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
        }

        switch(State)
        {
            // 有効状態
            case EEffectState.ActiveState:
                // Both end conditions are gathered first so Stop is called at most once per frame.
                bool isFinish = false;

                if (Owner != null && Owner.IsDying)
                {
                    isFinish = true;
                }

                // Example: with EffectiveTime 5 and DestroyWaitTime 1, Stop fires once ActTime
                // reaches 5, ActTime restarts at 0, and the object is destroyed after one more
                // counted second.
                if (ActTime >= SkillBlackCurtainData.EffectiveTime)
                {
                    isFinish = true;
                }

                if (isFinish)
                {
                    Stop();
                }

                break;

            // 消去待ち
            case EEffectState.DestroyState:
                if (ActTime >= DestroyWaitTime)
                {
                    // Destroying the object runs OnDestroy, which returns the pooled effect.
                    Destroy(gameObject);
                }
                break;
        }
    }

    void OnDestroy()
    {
        if (_effectBlackCurtain != null)
        {
            // Despawn returns the effect to the recycle pool; clearing the field keeps it from
            // being touched again.
            _effectBlackCurtain.Despawn();
            _effectBlackCurtain = null;
        }
    }

    /// <summary>
    /// 情報設定
    /// </summary>
    /// <param name="skill"></param>
    public virtual void Setting(DRData.DRDataActiveSkillActionEnemy skill, DRCharacterCtrlBase owner)
    {
        // Lets a curtain that is already fading out be reused: stopped particles replay, and the
        // lines below reset the timer and switch back to the active state.
        if (State == EEffectState.DestroyState && _effectBlackCurtain != null)
        {
            foreach (var particle in _effectBlackCurtain.ParticleSystems)
            {
                if (particle.isStopped == true)
                {
                    particle.Play();
                }
            }
        }

        // skill must be the black-curtain action type; for any other type this cast gives null and
        // Update cannot read EffectiveTime.
        SkillBlackCurtainData = skill as DRData.DRDataActiveSkillActionEnemyBlackCurtain;
        // Direct cast: an owner that is not a DREnemyCtrlBase throws InvalidCastException here.
        Owner = (DREnemyCtrlBase)owner;
        ActTime = 0.0f;
        State = EEffectState.ActiveState;

        // Set skill id
        SkillID = skill.ID;
    }


    public void Stop()
    {
        // Guarded so a second Stop does not restart the destroy wait.
        if (State != EEffectState.DestroyState)
        {
            if (_effectBlackCurtain != null)
            {
                foreach (var particle in _effectBlackCurtain.ParticleSystems)
                {
                    particle.Stop();
                }
            }

            // ActTime is reused as the destroy-wait timer.
            ActTime = 0.0f;
            State = EEffectState.DestroyState;
        }
    }

    /// <summary>
    /// Overwrites only the elapsed time; State is left as it is, so the value is compared against
    /// EffectiveTime or DestroyWaitTime depending on the current state.
    /// </summary>
    public void Resume(float actTime){
        this.ActTime = actTime;
    }
}



/// <summary>
/// ダメージ情報
/// </summary>
public class DREnemySkillDamage : DREnemySkillBase
{
    // ダメージ値
    private int DamageValue;

    /// <summary>
    /// Set in Setting; the motion, voice, effect and damage steps all read it without null checks.
    /// </summary>
    public DRData.DRDataActiveSkillActionEnemyDamage SkillDamageData { get; protected set; }

    /// <summary>
    /// ダメージ待ち時間
    /// </summary>
    private enum WaitType
    {
        /// <summary>
        /// Chooses one of the fixed waits in SetWaitTime: 0.8 s, 0.5 s, or 0 or 0.8 s for the end.
        /// </summary>
        InSkillEffect,
        InDamageEffect,
        SkillEnd,
    }

    /// <summary>
    /// 更新
    /// </summary>
	private void Update()
    {
        // While another static skill runs, this skill does nothing, not even advance its timer.
        if (IsOtherStaticSkill) { return; }

        // スキル終了条件のチェック
        if (CheckSkillEnd() == true)
        {
            // The end check runs before any timer work, so an ended skill never reaches Take.
            Finish();
            return;
        }

        // カメラシェイク実行
        UpdateCamaraShake();

        ActTime += DeltaTime;

        // State 0 is the phase before the hit. With Initialize's 0.8 s wait, Take runs 0.8 s after
        // start and Finish 0.8 s after that; a static skill has a 0 s end wait and finishes on the
        // next Update.
        switch (State)
        {
            // スキル中
            case 0:
                if (ActTime >= WaitTime) { Take(); }
                break;

            // スキル終了
            case SkillEndState:
                if (ActTime >= WaitTime) { Finish(); }
                break;
        }
    }

    /// <summary>
    /// ターゲット選定
    /// </summary>
    private void SelectTarget()
    {
        // A new list on every call, holding each non-null player controller; the effect code later
        // casts each entry to DRPlayerCtrl.
        TargetList = new System.Collections.Generic.List<DRCharacterCtrlBase>();

        // プレイヤー全員分を対象にする
        for (int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; i++)
        {
            if (DRPlayerManager.Inst.RefPlayerCtrls[i] == null) { continue; }

            TargetList.Add(DRPlayerManager.Inst.RefPlayerCtrls[i]);
        }
    }

    /// <summary>
    /// アニメーション再生
    /// </summary>
    private void PlayAnimation()
    {
        DRConstant.AnimType anim = DRConstant.AnimType.Natual;

        // Every motion value, Attack or otherwise, maps to SkillActionAttack.
        switch (SkillDamageData.Motion)
        {
            case DRData.ESkillMotion.Attack:
            default: anim = DRConstant.AnimType.SkillActionAttack; break;
        }
        PlaySkillUserAnim(anim, true);

        // The normal skill voice is skipped only when the voice-reduction option is on, the skill
        // is a special attack and the enemy has at least one super-skill voice.
        bool isPlaySkillVoice = true;
        // 「音声リダクションオプションが有効」 且つ 「特大スキルを使った時」
        if (DRBattleUtility.Inst.IsPlayVoiceFromReductionOption == true && SkillDamageData.Type == DRData.EEnemySkillType.SpecialAttack
            && SkillUser.EnemyUnitData.GetVoiceList(DRData.EVoiceType.EnemySuperSkill).Count > 0)
        {
            isPlaySkillVoice = false;
        }
        if (isPlaySkillVoice == true)
        {
            SysGame.Sound.PlayVoiceEnemy(DRData.EVoiceType.EnemySkill, "VO_Enm_Skill", SkillUser.RefModelObject, SkillUser.EnemyUnitData, SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder);
        }
        // The angry face lasts for the length of the clip current after PlaySkillUserAnim, looked
        // up by name in the animation component.
        SkillUser.FacialAnimCtrl.PlayMostPriorityAnim(DRConstant.FacialAnimType.Angry, DRFacialAnimationCtrl.MostPriorityRank.Middle, SkillUser.AnimCtrl.RefAnim[SkillUser.AnimCtrl.NowAnimName].length);

        // 同時に攻撃中のコーポメンバーにアニメーションを再生する.
        if (SkillUser.IsCoopParent)
        {
            // Only the coop parent starts the coop members' animation.
            PlayAllCoopMemberAnim(DRConstant.AnimType.SkillStartEnemyCoop);
        }
    }

    /// <summary>
    /// スキルエフェクトの作成
    /// </summary>
    private void CreateSkillEffect()
    {
        // エフェクトファイルの読み込み
        string sFile = GetDamageEffectFilePath(SkillDamageData.EffectID);
        // A missing prefab returns here, which also skips the special-attack auras and camera
        // shake below.
        GameObject file = (GameObject)Resources.Load(sFile);
        if (file == null) { return; }

        // パーティクルに使用するレイヤー
        int layer = DRConstant.Layer3DForeground;

        // ターゲットに対して1体づつ処理する
        for (int i = 0; i < TargetList.Count; i++)
        {
            // エフェクトの作成
            GameObject effectObj = Create(DrawPlace.Draw3D, file, ((DRPlayerCtrl)TargetList[i]).PlayerObjTrans, Side.Player);
            if (effectObj != null)
            {
                // Each per-target effect is destroyed 3 seconds after creation.
                Destroy(effectObj, 3f);
            }

            // パーティクルに対して「Particle」レイヤーを適用させる
            if (effectObj == null) { continue; }
            // Every child particle system is moved to the 3D foreground layer.
            ParticleSystem[] childParticles = effectObj.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem childParticle in childParticles)
            {
                childParticle.gameObject.layer = layer;
            }
        }

        // 特大型の攻撃の場合
        if (SkillDamageData.Type == DRData.EEnemySkillType.SpecialAttack)
        {
            // Special attacks add two pooled auras at the skill user, one of them tinted with the
            // attack element's colour, and play the L camera-shake clip.
            DRObjectRecycleManager recycleManager = DRObjectRecycleManager.Inst;

            // 共通再生待ちオーラエフェクト
            var waitEffect = recycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemySpAttackAuraAttack);
            waitEffect.Setup(null, SkillUser.MyTransform, SkillUser.MyTransform.position);
            waitEffect.SetLayer(layer);
            waitEffect.Play();

            // 色付きの再生待ちオーラエフェクト
            var waitColorEffect = recycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemySpAttackAuraAttackColor);
            waitColorEffect.Setup(null, SkillUser.MyTransform, SkillUser.MyTransform.position);
            waitColorEffect.SetLayer(layer);
            waitColorEffect.Play();

            // 攻撃属性の色を考慮して「色付き再生待ちオーラエフェクト」の色を変更する
            Color effectColor = DRUtility.AttributeToColor(DRUtility.IntToAttribute((int)SkillDamageData.Element));
            foreach (ParticleSystem childParticle in waitColorEffect.ParticleSystems)
            {
                // Only the coloured aura's particle systems take the element colour.
                childParticle.startColor = effectColor;
            }

            // 特殊演出用のカメラシェイクアニメーションを決めて再生する
            var cameraShakeAnim = recycleManager.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.L);
            DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.All3D, cameraShakeAnim);
        }
    }

    /// <summary>
    /// 属性エフェクトの作成
    /// </summary>
    private void CreateAttributeEffect()
    {
        // エフェクトファイルの読み込み
        string sFile = GetAttributeEffectFilePath(SkillDamageData.EffectID);
        GameObject file = (GameObject)Resources.Load(sFile);
        // A missing prefab returns before the attack SEs as well. After this check, the size level
        // is EffectID / 100 by integer division, with 0 treated as level 1: EffectID 205 gives
        // level 2 and EffectID 0 gives level 1.
        if (file == null) { return; }

        // エフェクトの大きさを情報から取得
        float sizeRate = DRUtility.GetDamageAttributeEffectSize((DRConstant.DamageEffectLevel)((SkillDamageData.EffectID == 0) ? 1 : SkillDamageData.EffectID / 100));

        // パーティクルに使用するレイヤー
        int layer = DRConstant.Layer3DForeground;

        // ターゲットに対して1体づつ処理する
        for (int i = 0; i < TargetList.Count; i++)
        {
            // エフェクトの作成
            GameObject effectObj = Create(DrawPlace.Draw3D, file, ((DRPlayerCtrl)TargetList[i]).PlayerObjTrans, Side.Player);
            if (effectObj != null)
            {
                Destroy(effectObj, 3f);
            }

            if (effectObj != null)
            {
                // パーティクルを取り出す
                ParticleSystem[] childParticles = effectObj.GetComponentsInChildren<ParticleSystem>();
                // Each child's start size is multiplied by the level's rate, and the child is
                // moved to the foreground layer.
                foreach (ParticleSystem childParticle in childParticles)
                {
                    // パーティクルの大きさを設定する
                    childParticle.startSize *= sizeRate;

                    // 「Particle」レイヤーを適用させる
                    childParticle.gameObject.layer = layer;
                }

                Destroy(effectObj, 3f);
            }
        }

        // 敵攻撃SE再生
        SysGame.Sound.PlaySE("SE_Btl_Skill_Atk", SkillUser.RefModelObject);

        // 特大型の攻撃の場合
        if (SkillDamageData.Type == DRData.EEnemySkillType.SpecialAttack)
        {
            // 敵特大技攻撃SE再生
            SysGame.Sound.PlaySE("SE_Btl_Enm_Skill_Atk_Critical");
        }
    }

    /// <summary>
    /// ダメージ処理
    /// </summary>
	private void Damage(int damage = 0)
    {
        // Coop parents use the coop formula with the current number of coop members; other enemies
        // use the single-skill formula.
        DamageValue = SkillUser.IsCoopParent ? DRDamageUtility.EnemyCoopSkillDamage(DREnemyManager.Inst.GetNowCoopMemberCount(), SkillDamageData, SkillUser.EnemyBattleInfo) : DRDamageUtility.EnemySkillDamage(SkillDamageData, SkillUser.EnemyBattleInfo);
        // When TakeDamage returns true, the action log records the shot cause and this enemy's
        // number for the current wave; otherwise the targets play the damage reaction.
        if (DRPlayerManager.Inst.TakeDamage(SkillUser, DamageValue, true, DRConstant.AnimType.SkillInfluenceDamage, true, DRConstant.DamageSoundType.DefaultDamage))
        {
            DRTemporaryGameData.DRActionLogData.SetReasonOfDeath(DRPhaseManager.Inst.NowWaveData.ID, RequestActionLog.ReasonOFDeath.byShot);
            DRTemporaryGameData.DRActionLogData.SetKilledEnemy(DRPhaseManager.Inst.NowWaveData.ID, SkillUser.MyNumber);
        }
        else
        {
            PlaySkillTargetAnim(DRConstant.AnimType.SkillInfluenceDamage, true);
        }
        // The hit SE is picked from EffectID and plays in both cases.
        SysGame.Sound.PlaySE(GetSkillHitSE(SkillDamageData.EffectID));
    }

    /// <summary>
	/// スキル処理
	/// </summary>
	protected override void Take()
    {
        // A dying user skips all effects and damage but still moves to the end state; WaitTime
        // then keeps Initialize's 0.8 s, so Finish follows 0.8 s later.
        if (!SkillUser.IsDying)
        {
            // スキルエフェクト作成
            CreateSkillEffect();

            // 属性エフェクト作成
            CreateAttributeEffect();

            // カメラシェイクさせる
            CameraShakeType cst = CameraShakeType.S;
            // Small shake for 0.3 s, advanced each frame by UpdateCamaraShake in Update.
            StartCameraShake(cst, 0.3f);

            // ダメージを与える
            ItemDropCancel();
            Damage();

            // スキル終了までの待ち時間を設定
            SetWaitTime(WaitType.SkillEnd);
        }

        // 時間をリセットしてスキル終了状態にする
        ActTime = 0.0f;
        // ActTime restarts so the end wait is measured from the hit.
        State = SkillEndState;
    }

    /// <summary>
    /// ダメージ待ち時間を設定
    /// </summary>
    /// <param name="type">待ち時間の種類</param>
    private void SetWaitTime(WaitType type)
    {
        // SkillEnd is 0 for static skills, so they finish on the next Update.
        switch (type)
        {
            // スキル演出
            case WaitType.InSkillEffect: WaitTime = 0.8f; break;

            // ダメージ演出
            case WaitType.InDamageEffect: WaitTime = 0.5f; break;

            // スキルが終了するまで
            case WaitType.SkillEnd: WaitTime = (IsStaticSkill) ? 0.0f : 0.8f; break;
        }
    }

    /// <summary>
    /// スキル情報を設定する
    /// </summary>
    /// <param name="skill">スキルデータ</param>
    public override void Setting(DRData.DRDataActiveSkillActionEnemy skill, DRCharacterCtrlBase user, bool isStatic)
    {
        base.Setting(skill, user, isStatic);
        // Null unless skill is the damage action type; the other methods read it without checks,
        // so Setting must come before Initialize.
        SkillDamageData = skill as DRData.DRDataActiveSkillActionEnemyDamage;
    }

    /// <summary>
    /// スキル初期化
    /// </summary>
    /// <param name="isResume">スキル中で中断してたかのフラグ</param>
	public override void Initialize(bool isResume = false)
    {
        // ターゲット選定
        SelectTarget();

        // アニメーション再生
        PlayAnimation();

        // スキル演出中の待ち時間を設定
        SetWaitTime(WaitType.InSkillEffect);
    }
}
