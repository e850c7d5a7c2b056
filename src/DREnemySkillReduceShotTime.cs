/*
 * Runs an enemy skill that pushes back every player's active-time gauge, as a timed state machine
 * driven by Update. Initialize plays the user's support animation and sets a 0.8 s wait. State 0
 * then calls Take, which spawns the debuff effect, applies ReductionTime to each player, shakes
 * the camera and cancels item drops. ReduceShotTime moves State to SkillEndState and Take sets a
 * 1.0 s wait, after which Finish runs.
 */
using UnityEngine;

/// <summary>
/// エネミースキル　攻撃クールタイム減少スキル
/// </summary>
public class DREnemySkillReduceShotTime : DREnemySkillBase
{
    #region SerializeField
    
    [SerializeField]
    private GameObject RefLabelPf;
    #endregion SerializeField
    #region Fields

    /// <summary>
    /// Picks a delay in SetWaitTime: 0.8 s, 1.0 s or 2.0 s, in declaration order.
    /// </summary>
    enum WaitType
    {
        /// <summary>スキル効果エフェクト中</summary>
        InSkillEffect,

        /// <summary>説明表示中</summary>
        InDescription,

        /// <summary>スキル終了中</summary>
        SkillEnd,
    }

    #endregion Fields

    #region Properties

    /// <summary>
    /// エネミースキル　攻撃クールタイム減少データ
    /// </summary>
    public DRData.DRDataActiveSkillActionEnemyReduceShotTime SkillReduceShotTimeData { get; protected set; }

    #endregion Properties

    #region Methods

    /// <summary>
    /// 更新.
    /// </summary>
    private void Update()
    {
        // While another static skill runs, neither the camera shake nor ActTime advances.
        if (this.IsOtherStaticSkill) return;

        if (this.CheckSkillEnd())
        {
            this.Finish();
            return;
        }

        // The camera shake started in Take is advanced each frame, before the timer.
        this.UpdateCamaraShake();

        this.ActTime += this.DeltaTime;

        switch (this.State)
        {
            case 0:
                // Take fires once, since ReduceShotTime, called from Take, moves State to
                // SkillEndState.
                if (this.ActTime >= this.WaitTime)
                {
                    this.Take();
                }
                break;

            case SkillEndState:
                if (this.ActTime >= this.WaitTime)
                    this.Finish();
                break;
        }
    }


    /// <summary>
    /// アニメーションを再生する.
    /// </summary>
    private void PlayAnimation()
    {
        DRConstant.AnimType animType = DRConstant.AnimType.Natual;
        DRData.ESkillMotion motion = this.SkillReduceShotTimeData.Motion;

        animType = DRConstant.AnimType.SkillActionSupport;

        this.PlaySkillUserAnim(animType);

        SysGame.Sound.PlayVoiceEnemy(DRData.EVoiceType.EnemySkill, "VO_Enm_Skill", this.SkillUser.RefModelObject, this.SkillUser.EnemyUnitData, this.SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder);

        this.SkillUser.FacialAnimCtrl.PlayMostPriorityAnim(
            DRConstant.FacialAnimType.Default,
            DRFacialAnimationCtrl.MostPriorityRank.Middle,
            this.SkillUser.AnimCtrl.RefAnim[this.SkillUser.AnimCtrl.NowAnimName].length
        );

        if (this.SkillUser.IsCoopParent)
        {
            this.PlayAllCoopMemberAnim(DRConstant.AnimType.SkillStartEnemyCoop);
        }
    }

    /// <summary>
    /// スキルエフェクトを生成する
    /// </summary>
    private void CreateSkillEffect()
    {
        var manager = DRObjectRecycleManager.Inst;

        SysGame.Sound.PlaySE("SE_Btl_Skill_Debuff", this.SkillUser.RefModelObject);

        DRRecycleEffect effect = manager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemySkillCancelSendNormal);
        // The effect is placed at the user with no time group and drawn on the 3D foreground
        // layer.
        effect.Setup(null, this.SkillUser.MyTransform, this.SkillUser.MyTransform.position);
        effect.SetLayer(DRConstant.Layer3DForeground);
        effect.Play(false);
    }

    /// <summary>
    /// プレイヤーの攻撃間隔を延ばす処理をする.
    /// </summary>
    protected override void Take()
    {
        // 仮スキルエフェクトを生成する
        this.CreateSkillEffect();

        // ショットまでの時間を延ばす
        this.ReduceShotTime();

        // カメラを揺らす
        DRSkillBase.CameraShakeType cameraShakeType = DRSkillBase.CameraShakeType.S;
        // A small shake lasting 0.3 s, advanced by UpdateCamaraShake in Update.
        this.StartCameraShake(cameraShakeType, 0.3f);

        // アイテム落下中止
        this.ItemDropCancel();

        // InDescription gives 1.0 s in SkillEndState before Finish; ActTime is reset so that wait
        // starts now.
        this.SetWaitTime(WaitType.InDescription);
        this.ActTime = 0;
    }

    /// <summary>
    /// 待ち時間を設定する.
    /// </summary>
    private void SetWaitTime(WaitType type)
    {
        switch (type)
        {
            case WaitType.InSkillEffect:
                this.WaitTime = 0.8f;
                break;
            case WaitType.InDescription:
                this.WaitTime = 1.0f;
                break;
            case WaitType.SkillEnd:
                this.WaitTime = 2.0f;
                break;
        }
    }

    /// <summary>
    /// クールタイム減少
    /// </summary>
    private void ReduceShotTime()
    {
        SysGame.Sound.PlaySE("SE_Btl_Skill_Debuff_FX");
        
        var manager = DRObjectRecycleManager.Inst;
        
        // Every player in RefPlayerCtrls is affected, with no class or element filter.
        for (int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; ++i)
        {
            DRPlayerCtrl target = DRPlayerManager.Inst.RefPlayerCtrls[i];

            // クールタイム値を操作
            target.TakeDamageActiveTime(this.SkillReduceShotTimeData.ReductionTime);

            // クールタイムゲージが満タンだった場合、ゲージ一段ずつ溜まる
            if (target.ActiveTimeGauge <= 0)
            {
                // ゲージはたまり方が変わるだけ。
                target.VacateActiveGauge();
            }

            // クールタイム減少エフェクトを再生する
            DRRecycleEffect effectDefBody = manager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemyDefenseDownReceive);
            // Both effects use the PlayerUnit time group; the body effect sits at the player and
            // the icon at the face.
            effectDefBody.Setup(DRTime.Group.PlayerUnit, target.MyTransform, target.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
            effectDefBody.Play(false);

            // クールタイム減少アイコンエフェクトを再生する
            DRRecycleEffect effectDefText = manager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemyDefenseDownIconReceive);
            effectDefText.Setup(DRTime.Group.PlayerUnit, target.FaceObjTrans, target.FaceObjTrans.position);
            // The recycled icon effect has its scale reset to one before it plays.
            effectDefText.MyTransform.localScale = Vector3.one;
            effectDefText.Play(false);


            // プレイヤーをモデルを後ろに仰け反らせる処理
            target.BendBackward();
        }

        // State changes here rather than in Take; Take then sets the wait and resets ActTime.
        this.State = SkillEndState;
    }
    #endregion Methods

    #region Inherits DRSkillBase

    /// <summary>
    /// 初期設定をする.
    /// </summary>
    /// <param name="skill">スキルデータ</param>
    /// <param name="user">スキルの使用者</param>
    /// <param name="isStatic">固定スキルかどうか</param>
    public override void Setting(DRData.DRDataActiveSkillActionEnemy skill, DRCharacterCtrlBase user, bool isStatic)
    {
        base.Setting(skill, user, isStatic);
        // Kept for Motion and ReductionTime; the as cast leaves it null for any other data type.
        this.SkillReduceShotTimeData = skill as DRData.DRDataActiveSkillActionEnemyReduceShotTime;
    }

    /// <summary>
    /// 初期化する.
    /// 再開時は実行しない.
    /// </summary>
    /// <param name="isResume">再開かどうか</param>
    public override void Initialize(bool isResume = false)
    {
        // The 0.8 s InSkillEffect wait covers this animation before Take.
        this.PlayAnimation();
        this.SetWaitTime(WaitType.InSkillEffect);
    }

    #endregion Inherits DRSkillBase
}
