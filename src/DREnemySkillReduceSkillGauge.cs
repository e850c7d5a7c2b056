/*
 * Runs an enemy skill that drains SP from filtered players and deals skill damage to the whole
 * party, as a timed state machine driven by Update. Initialize picks targets first, plays the
 * user's attack animation and waits 0.8 s. State 0 then calls Take, which drains SP from
 * TargetList, plays damage and attribute effects on _targetDamageList, shakes the camera and deals
 * damage. Take sets SkillEndState with a 0.8 s wait, or none for static skills, before Finish.
 * Both lists are built in Initialize and are not rebuilt later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DREnemySkillReduceSkillGauge : DREnemySkillBase
{
    #region Fields

    #region SerializeField

    /// <summary>
    /// SPドレインアイテムのプレハブ
    /// </summary>
    [SerializeField]
    private GameObject RefEnemyDrainSpItemPf;

    #endregion SerializeField

    /// <summary>
    /// 攻撃演出の待ち時間
    /// </summary>
    enum WaitType
    {
        /// <summary>スキル効果エフェクト中</summary>
        InSkillEffect,

        /// <summary>ダメージ効果エフェクト中</summary>
        InDamageEffect,

        /// <summary>スキル終了中</summary>
        SkillEnd,
    }


    /// <summary>ダメージ値</summary>
    private int _damageValue;

    /// <summary>ダメージ対象リスト</summary>
    private List<DRCharacterCtrlBase> _targetDamageList;

    #endregion Fields

    #region Properties

    /// <summary>
    /// スキルポイント減少データ
    /// </summary>
    public DRData.DRDataActiveSkillActionEnemyDecreaseSkill SkillDecreaseData { get; protected set; }

    #endregion Properties

    #region Methods

    /// <summary>
    /// 更新.
    /// </summary>
    private void Update()
    {
        // Nothing advances while another static skill runs.
        if (this.IsOtherStaticSkill) return;

        if (this.CheckSkillEnd())
        {
            this.Finish();
            return;
        }

        this.ActTime += this.DeltaTime;

        switch (this.State)
        {
            case 0:
                // Take fires once after the 0.8 s wait and moves to SkillEndState.
                if (this.ActTime >= this.WaitTime)
                    this.Take();
                break;

            case SkillEndState:
                if (this.ActTime >= this.WaitTime)
                    this.Finish();
                break;
        }
    }

    /// <summary>
    /// ターゲットを選択する
    /// </summary>
    private void SelectTarget()
    {
        // Capacity 6 is only an initial size; the list grows with the players that pass the
        // filter.
        this.TargetList = new List<DRCharacterCtrlBase>(6);

        DRPlayerManager playerManager = DRPlayerManager.Inst;

        bool[] targetClassFlag, targetElementFlag;
        DRData.EConditionType conditionType;

        // With no decrease data, all 17 class flags and all 6 element flags are true under Or, so
        // every player whose class fits the array qualifies.
        if (this.SkillDecreaseData == null)
        {
            // SkillDecreaseDataがnullの場合は、固定スキルと使用する
            // 特定の属性と職業を持ったキャラクターは固定スキルの場合、
            // プレイヤーキャラクター全員が効果の対象とので、
            // 全ての職業・属性の制限を解除する

            targetClassFlag = new bool[] { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
            targetElementFlag = new bool[] { true, true, true, true, true, true };
            conditionType = DRData.EConditionType.Or;
        }
        else
        {
            targetClassFlag = this.SkillDecreaseData.TargetClassFlags;
            targetElementFlag = this.SkillDecreaseData.TargetElementFlags;
            conditionType = this.SkillDecreaseData.ConditionType;
        }

        // 条件を分岐してターゲットを格納していく。
        for (int i = 0; i < playerManager.RefPlayerCtrls.Length; i++)
        {
            DRPlayerCtrl playerCtrl = playerManager.RefPlayerCtrls[i];

            // A player is skipped when IsOverTargetClassLength reports its class against the flag
            // array length, before the array is indexed.
            if (DRUtility.IsOverTargetClassLength(playerManager.RefPlayerCtrls[i].UnitData.Class, targetClassFlag.Length))
            {
                continue;
            }

            // ターゲット選別
            // ターゲット抽出条件　true: ターゲットとなる false:ターゲットにならない
            // targetClassFlag[ 職業 ] && targetElementFlag[ 属性] = 抽出条件
            if (conditionType == DRData.EConditionType.Or)
            {
                // Flags are indexed by enum value minus one, so class and element values start at
                // 1. Or keeps a player if either flag is true: a true class flag with a false
                // element flag keeps the player here but drops it under And.
                if (!targetClassFlag[(int)playerCtrl.UnitData.Class - 1] && !targetElementFlag[(int)playerCtrl.UnitData.Element - 1])
                    continue;
            }
            else
            {
                // And keeps a player only when both the class and the element flag are true.
                if (!targetClassFlag[(int)playerCtrl.UnitData.Class - 1] || !targetElementFlag[(int)playerCtrl.UnitData.Element - 1])
                    continue;
            }

            this.TargetList.Add(playerManager.RefPlayerCtrls[i]);
        }

        // The damage list ignores the filters and holds every non-null player, so damage and its
        // effects reach the whole party even when TargetList is narrower.
        this._targetDamageList = new List<DRCharacterCtrlBase>();
        for (int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; i++)
        {
            if (DRPlayerManager.Inst.RefPlayerCtrls[i] == null)
                continue;

            _targetDamageList.Add(DRPlayerManager.Inst.RefPlayerCtrls[i]);
        }
    }

    /// <summary>
    /// アニメーションを再生する.
    /// </summary>
    private void PlayAnimation()
    {
        DRConstant.AnimType animType = DRConstant.AnimType.Natual;
        // The motion from the data is read but not used; this skill always plays the attack action
        // animation. This line checks SkillDecreaseData for null, as SelectTarget does.
        DRData.ESkillMotion motion = this.SkillDecreaseData != null ? this.SkillDecreaseData.Motion : default(DRData.ESkillMotion);

        animType = DRConstant.AnimType.SkillActionAttack;


        this.PlaySkillUserAnim(animType);

        SysGame.Sound.PlayVoiceEnemy(DRData.EVoiceType.EnemySkill, "VO_Enm_Skill", this.SkillUser.RefModelObject, this.SkillUser.EnemyUnitData, this.SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder);

        // The default face is held for the length of the user's current clip.
        this.SkillUser.FacialAnimCtrl.PlayMostPriorityAnim(
            DRConstant.FacialAnimType.Default,
            DRFacialAnimationCtrl.MostPriorityRank.Middle,
            this.SkillUser.AnimCtrl.RefAnim[this.SkillUser.AnimCtrl.NowAnimName].length
        );
    }

    /// <summary>
    /// エフェクトを生成する.
    /// </summary>
    private void CreateEffect()
    {
        // With no filtered targets, nothing is drained and no SE plays.
        if (this.TargetList.Count == 0)
            return;

        // Without decrease data, 1.0 is passed as the drain amount.
        float playerSpDecrementPctS = this.SkillDecreaseData != null ? this.SkillDecreaseData.DecreaseAmount : 1.0f;
        Transform itemParent = DRBattleUtility.Inst.RefItemParentTrans;
        bool isPlaySE = false;

        for (int i = 0; i < this.TargetList.Count; i++)
        {
            DRPlayerCtrl playerCtrl = (DRPlayerCtrl)this.TargetList[i];

            // Players with no SP left get no drain item, animation or drain, and do not count
            // toward the SE.
            if (playerCtrl.NowSPValue <= 0)
                continue;

            // Each drain item is parented under the battle item parent and set up with the user
            // and the player's transform.
            GameObject drainSpItem = DRUtility.Instantiate(this.RefEnemyDrainSpItemPf, itemParent);
            drainSpItem.GetComponent<DREnemyDrainSpItem>().Setup(this.SkillUser, playerCtrl.MyTransform);
            playerCtrl.AnimCtrl.PlayMostPriorityAnim(DRConstant.AnimType.SkillInfluenceDamage, false);

            playerCtrl.SubNowSPValue(playerSpDecrementPctS);
            isPlaySE = true;
        }

        if (isPlaySE)
        {
            // The SE plays once, however many players were drained.
            SysGame.Sound.PlaySE("SE_Btl_Skill_ReduceSkillGauge",this.SkillUser.RefModelObject);
        }
    }

    /// <summary>
    /// ダメージエフェクトを生成する
    /// </summary>
    private void CreateDamageEffect()
    {
        // The prefab is loaded by a path built from EffectID; a missing resource skips every
        // damage effect.
        string damageEffectFilePath = this.GetDamageEffectFilePath(this.SkillDecreaseData.EffectID);
        var damageEffect = (GameObject)Resources.Load(damageEffectFilePath);
        if (damageEffect == null)
            return;

        int effectLayer = DRConstant.Layer3DForeground;
        for (var i = 0; i < this._targetDamageList.Count; ++i)
        {
            // ダメージエフェクトを生成する
            var effect = this.Create(DRSkillBase.DrawPlace.Draw3D, damageEffect, ((DRPlayerCtrl)this._targetDamageList[i]).PlayerObjTrans, DRSkillBase.Side.Player);
            // Each effect is scheduled for destruction 3 s after creation.
            if (effect != null)
                UnityEngine.Object.Destroy(effect, 3f);

            if (effect == null)
                continue;

            // パーティクルシステムのレイヤーを設定する
            ParticleSystem[] particleSystemTrans = effect.GetComponentsInChildren<ParticleSystem>();

            foreach (ParticleSystem particle in particleSystemTrans)
            {
                // Every particle object is moved to the 3D foreground layer.
                particle.gameObject.layer = effectLayer;
            }
        }
    }

    /// <summary>
    /// 属性別エフェクトを生成する
    /// </summary>
    private void CreateAttributeEffect()
    {
        string damageAttributeEffectFilePath = this.GetAttributeEffectFilePath(this.SkillDecreaseData.EffectID);
        var damageAttributeEffect = (GameObject)Resources.Load(damageAttributeEffectFilePath);
        if (damageAttributeEffect == null)
            return;

        // EffectID 0 maps to Weak; otherwise the level is EffectID / 100 by integer division, so
        // 305 gives level 3.
        var effectSize = DRUtility.GetDamageAttributeEffectSize((DRConstant.DamageEffectLevel)(this.SkillDecreaseData.EffectID == 0 ? (int)DRConstant.DamageEffectLevel.Weak : this.SkillDecreaseData.EffectID / 100));

        int effectLayer = DRConstant.Layer3DForeground;
        for (var i = 0; i < this._targetDamageList.Count; ++i)
        {
            // 属性別ダメージエフェクトを生成する
            var effect = this.Create(DRSkillBase.DrawPlace.Draw3D, damageAttributeEffect, ((DRPlayerCtrl)this._targetDamageList[i]).PlayerObjTrans, DRSkillBase.Side.Player);
            if (effect != null)
                UnityEngine.Object.Destroy(effect, 3f);

            // パーティクルサイズ、レイヤーを設定する
            if (effect != null)
            {
                ParticleSystem[] particleSystemTrans = effect.GetComponentsInChildren<ParticleSystem>();

                foreach (ParticleSystem particle in particleSystemTrans)
                {
                    // startSize is multiplied, so the level's size factor scales the prefab's own
                    // size.
                    particle.startSize *= effectSize;
                    particle.gameObject.layer = effectLayer;
                }

                UnityEngine.Object.Destroy(effect, 3.0f);
            }
        }
        // Plays once per call when the prefab has loaded, even if the damage list is empty.
        SysGame.Sound.PlaySE("SE_Btl_Skill_Atk",this.SkillUser.RefModelObject);
    }

    /// <summary>
    /// ダメージを与える.
    /// </summary>
    /// <param name="damage">表示するダメージ, 設定しない場合、この攻撃結果が表示される</param>
    private void Damage(int damage = 0)
    {
        // Damage comes from the skill data and the user's battle info, and goes to
        // DRPlayerManager.TakeDamage rather than to each target.
        this._damageValue = DRDamageUtility.EnemySkillDamage(this.SkillDecreaseData, this.SkillUser.EnemyBattleInfo);
        // When TakeDamage returns true, the current wave's action log records the byShot reason
        // and the user's MyNumber; otherwise the targets play the damage reaction.
        if (DRPlayerManager.Inst.TakeDamage(this.SkillUser, this._damageValue, true, DRConstant.AnimType.SkillInfluenceDamage, true, fatal: false))
        {
            DRTemporaryGameData.DRActionLogData.SetReasonOfDeath(DRPhaseManager.Inst.NowWaveData.ID, RequestActionLog.ReasonOFDeath.byShot);
            DRTemporaryGameData.DRActionLogData.SetKilledEnemy(DRPhaseManager.Inst.NowWaveData.ID, this.SkillUser.MyNumber);
        }
        else
        {
            this.PlaySkillTargetAnim(DRConstant.AnimType.SkillInfluenceDamage, true);
        }

        // The hit SE is chosen from EffectID.
        SysGame.Sound.PlaySE(GetSkillHitSE(this.SkillDecreaseData.EffectID));
    }

    /// <summary>
    /// ターゲットのSPを減少させ、ダメージを与える
    /// </summary>
    protected override void Take()
    {
        // In one frame, item drops are cancelled, SP is drained, then effects, shake and damage
        // follow.
        this.ItemDropCancel();

        this.CreateEffect();    // エフェクトを生成する
        this.CreateDamageEffect();
        this.CreateAttributeEffect();

        // カメラを揺らす
        DRSkillBase.CameraShakeType cameraShakeType = DRSkillBase.CameraShakeType.S;
        this.StartCameraShake(cameraShakeType, 0.3f);

        // The end wait is set before Damage; ActTime and State change after it.
        this.SetWaitTime(WaitType.SkillEnd);
        this.Damage();
        this.ActTime = 0;
        this.State = SkillEndState;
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
            case WaitType.InDamageEffect:
                this.WaitTime = 0.5f;
                break;
            case WaitType.SkillEnd:
                // Static skills get 0 s, so Finish follows on the next Update after Take.
                this.WaitTime = (this.IsStaticSkill) ? 0.0f : 0.8f;
                break;
        }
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
        // The as cast leaves SkillDecreaseData null for other data types; SelectTarget,
        // PlayAnimation and CreateEffect check for that.
        this.SkillDecreaseData = skill as DRData.DRDataActiveSkillActionEnemyDecreaseSkill;
    }

    /// <summary>
    /// 初期化する.
    /// 再開時は実行しない.
    /// </summary>
    /// <param name="isResume">再開かどうか</param>
    public override void Initialize(bool isResume = false)
    {
        // Targets are chosen before the 0.8 s wait, so TargetList reflects the party at skill
        // start.
        this.SelectTarget();
        this.PlayAnimation();
        this.SetWaitTime(WaitType.InSkillEffect);
    }

    #endregion Inherits DRSkillBase
}
