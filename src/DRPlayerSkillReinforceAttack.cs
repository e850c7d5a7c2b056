/*
 * Attack-buff skill with its own integer state machine, not the recovery base. Setting picks
 * targets and registers each attack rate with DRPlayerManager at once. State 0 waits, then plays
 * the send effect. State 1 creates buff icons, receive effects and target animations. State 2
 * triggers the chain check. State 3 waits for chain skills and the timer, then destroys the
 * object. Every spawned effect is kept in a list and despawned in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRPlayerSkillReinforceAttack : DRPlayerSkillBase
{
    //! 演出生成したオーラたち
    private List<DRRecycleEffect> PowerUpSendEffects      = new List<DRRecycleEffect>();
    private List<DRRecycleEffect> PowerUpUnitReceiveEffects = new List<DRRecycleEffect>();
    private List<DRRecycleEffect> PowerUpIconReceiveEffects = new List<DRRecycleEffect>();

    private enum WaitType
    {
        InSendEffect        = 0,
        InReceiveEffect     = 1,
        InPowerUpIcon       = 2,
        SkillEnd            = 3,
    }

    public DRData.DRDataActiveSkillActionPlayerReinforceAttack SkillReinforceAtkData { get; protected set; }

    private void OnDestroy()
    {
        // All send, body and icon effects stay alive until this object is destroyed, and are
        // returned to the pool here.
        for (int i = 0; i < this.PowerUpSendEffects.Count; i++)
        {
            this.PowerUpSendEffects[i].Despawn();
            this.PowerUpSendEffects[i] = null;
        }

        for (int i = 0; i < this.PowerUpUnitReceiveEffects.Count; i++)
        {
            this.PowerUpUnitReceiveEffects[i].Despawn();
            this.PowerUpUnitReceiveEffects[i] = null;
        }

        for (int i = 0; i < this.PowerUpIconReceiveEffects.Count; i++)
        {
            this.PowerUpIconReceiveEffects[i].Despawn();
            this.PowerUpIconReceiveEffects[i] = null;
        }
    }

    private void Update()
    {
        // Uses Unity's Time.deltaTime, not a DRTime group delta.
        this.ActTime += Time.deltaTime;

        switch (this.State)
        {
            case 0:
                if (this.ActTime >= this.WaitTime)
                {
                    this.CreateSendEffect();

                    this.SetWaitTime(WaitType.InReceiveEffect);
                    
                    this.ActTime = 0.0f;
                    this.State++;
                }
                break;


            case 1:
                if (this.ActTime >= this.WaitTime)
                {
                    this.CreateIcon();

                    // InPowerUpIcon matches no case in SetWaitTime, so WaitTime stays at the 1 s
                    // set for InReceiveEffect.
                    this.SetWaitTime(WaitType.InPowerUpIcon);
                    
                    // With no chain, state 2 is skipped and State 3 destroys the object after that
                    // 1 s.
                    if (this.ChainSkillCtrl == null || this.ChainSkillCtrl.IsNoSkillChain())
                    {
                        this.ActTime = 0.0f;
                        this.State = 3;
                    }
                    else
                    {
                        this.ActTime = 0.0f;
                        this.State++;
                    }
                }
                break;


            case 2:
                if (this.ActTime >= this.WaitTime)
                {
                    this.ActTime = 0.0f;
                    // A zero wait lets State 3 destroy the object as soon as no chain skill is
                    // running.
                    this.WaitTime = 0.0f;

                    if (this.ChainSkillCtrl != null)
                        this.ChainSkillCtrl.CheckSkillChain();

                    this.State++;
                }
                break;

            case 3:
                if (this.ChainSkillCtrl != null && this.ChainSkillCtrl.CheckRunningChainSkill())
                    return;
                if (this.ActTime >= this.WaitTime)
                {
                    Destroy(this.gameObject);
                }
                break;
        }
    }

    //! 攻撃倍率を設定
    private void SetReinforceAttackRatio(int id)
    {
        // Registers the skill's magnification for the given slot id with DRPlayerManager.
        DRPlayerManager.Inst.SetReinforceAttackRate(id, this.SkillReinforceAtkData.ReinforceMagnification);
    }

    //! ターゲット選択
    private void SelectTarget()
    {
        this.TargetList = new List<DRCharacterCtrlBase>();

        // 自身のみ対象
        if (this.SkillReinforceAtkData.IsUserOnly == true)
        {
            this.TargetList.Add(this.SkillUser);

            // The user-only path uses the user's NowSortOrder as the id, while the party path uses
            // the array index i.
            this.SetReinforceAttackRatio(this.SkillUser.NowSortOrder);
        }
        else
        {
            for (int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; i++)
            {
                DRPlayerCtrl target = DRPlayerManager.Inst.RefPlayerCtrls[i];
                // 見つからないならば
                if (target == null)
                    continue;

                // 配列外参照のチェック (クラスの数の方がマスターデータのクラスの要素数より大きい場合は例外)
                if (DRUtility.IsOverTargetClassLength(target.UnitData.Class, this.SkillReinforceAtkData.TargetClassFlags.Length))
                    continue;


                // The flags are indexed by the enum value minus 1. And skips a player failing
                // either flag; Or skips only a player failing both.
                int eleID  = (int)target.UnitData.Element - 1; // 属性
                int type = (int)target.UnitData.Class - 1;     // 種類
                if (this.SkillReinforceAtkData.ConditionType == DRData.EConditionType.And)
                {
                    // 属性か職業が当てはまっていないならば
                    if (this.SkillReinforceAtkData.TargetElementFlags[eleID] == false || this.SkillReinforceAtkData.TargetClassFlags[type] == false)
                        continue;
                }
                else
                {
                    // 属性も職業も当てはまらないならば
                    if (this.SkillReinforceAtkData.TargetElementFlags[eleID] == false && this.SkillReinforceAtkData.TargetClassFlags[type] == false)
                        continue;
                }

                // 自身を除く
                if (this.SkillReinforceAtkData.IsIncludeOneself == false)
                {
                    // The user is excluded unless IsIncludeOneself is set.
                    if (this.SkillUser == target)
                        continue;
                }

                this.TargetList.Add(target);

                // The rate is applied during Setting, before any effect or icon appears.
                SetReinforceAttackRatio(i);
            }
        }
    }

    //! アニメーション再生
    private void PlayAnimation()
    {
        // Same motion-to-animation mapping as the recovery base. Unmapped motions use Natual.
        DRConstant.AnimType animName = DRConstant.AnimType.Natual;
        switch (this.SkillReinforceAtkData.Motion)
        {
            case DRData.ESkillMotion.Attack:
                animName = DRConstant.AnimType.SkillActionAttack;
                break;
            case DRData.ESkillMotion.Support:
                animName = DRConstant.AnimType.SkillActionSupport;
                break;
            case DRData.ESkillMotion.Shot:
                animName = DRConstant.AnimType.SkillActionShotChange;
                break;
            case DRData.ESkillMotion.Summon:
                animName = DRConstant.AnimType.SkillActionSummon;
                break;
        }

        PlaySkillUserAnim(animName);

        if (IsSkipSkillAttackVoice) 
        {
            return;
        }
        SysGame.Sound.PlayVoicePlayer(DRData.EVoiceType.SkillAttack, "VO_Ply_Skill", this.SkillUser.Model, this.SkillUser.UnitData);
    }

    //! スキル発動声と発動エフェクトを生成する
    private void CreateSendEffect()
    {
        var effect = DRObjectRecycleManager.Inst.GetSkillEffect(IsCritical ? DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillSendCritical : DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillSendNormal);
        effect.Setup(DRTime.Group.PlayerUnit, this.SkillUser.MyTransform, this.SkillUser.MyTransform.position, this.SkillUser.MyTransform.rotation);
        // Rotation and scale are set in local space after Setup.
        effect.MyTransform.localRotation = DRConstant.PlayerSkillEffectRotation;
        effect.MyTransform.localScale = new Vector3(1, 1, 1);
        effect.Play(false);

        // Kept so OnDestroy can despawn it.
        PowerUpSendEffects.Add(effect);

        SysGame.Sound.PlaySE("SE_Btl_Skill_AttackUp", effect.Effect);
    }

    //! 受け取られた時のエフェクトを生成する
    private void CreateReceiveEffect()
    {
        SysGame.Sound.PlaySE("SE_Btl_Skill_AttackUp_FX", null);

        DRObjectRecycleManager objectRecycleManager = DRObjectRecycleManager.Inst;
        Vector3 effectRate = Vector3.one;

        for (int i = 0; i < this.TargetList.Count ; i++)
        {
            // Each target gets a body effect, a face-icon effect when it is a player, and a laugh
            // face animation.
            var effect = objectRecycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillReceive);
            effect.Setup(DRTime.Group.PlayerUnit, this.TargetList[i].MyTransform, this.TargetList[i].MyTransform.position, this.TargetList[i].MyTransform.rotation);
            effect.MyTransform.localRotation = DRConstant.PlayerSkillEffectRotation;
            effect.MyTransform.localScale = effectRate;
            effect.Play(false);

            PowerUpUnitReceiveEffects.Add(effect);
            
            this.CreateIconReceiveEffect(i);
            this.TargetList[i].FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Laugh, 0.7f);
        }
    }

    //! アイコンの受け取られ時演出を生成 (ここはプレイヤーのみ)
    private void CreateIconReceiveEffect(int idx)
    {
        // プレイヤーだったら
        var playerCtrl = this.TargetList[idx] as DRPlayerCtrl;
        if (playerCtrl != null)
        {
            var effect = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillIconReceive);
            effect.Setup(DRTime.Group.PlayerUnit, playerCtrl.FaceObjTrans, playerCtrl.FaceObjTrans.position, playerCtrl.FaceObjTrans.rotation);
            effect.MyTransform.localScale = new Vector3(1, 1, 1);
            effect.Play(false);

            PowerUpIconReceiveEffects.Add(effect);
        }
    }

    //! バフアイコンを生成
    private void CreateIcon()
    {
        // Each target is cast to DRPlayerCtrl and its UnitData is read, so every target is
        // expected to be a player controller. Each icon gets the duration, magnification, weakness
        // flag and sort order.
        foreach (var t in this.TargetList)
        {
            var playerCtrl = t as DRPlayerCtrl;
            DRReinforceAttackManager.Inst.CreatePlayerReinforceAttackIcon(
                playerCtrl.UnitData.Element, 
                this.SkillReinforceAtkData.NumSeconds, 
                this.SkillReinforceAtkData.ReinforceMagnification,
                this.SkillReinforceAtkData.IsWeakness,
                playerCtrl.NowSortOrder);
        }

        // バフ演出
        this.CreateReceiveEffect();

        // The positive influence animation plays on the targets right after their receive effects.
        this.PlaySkillTargetAnim(DRConstant.AnimType.SkillInfluencePositive, true);
    }

    //! 各状態の待ち時間を設定する
    private void SetWaitTime(WaitType type)
    {
        // Critical and normal give the same values. SkillEnd sets 0.
        switch (type)
        {
            case WaitType.InSendEffect:         // 発動エフェクトの待ち時間
                this.WaitTime = (this.IsCritical) ? 0.5f : 0.5f;
                break;
            case WaitType.InReceiveEffect:      // 受け取られエフェクトの待ち時間
                this.WaitTime = (this.IsCritical) ? 1f : 1f;
                break;
            case WaitType.SkillEnd:             // スキルアクションの終了待ち時間
                this.WaitTime = (this.IsCritical) ? 0 : 0;
                break;
        }
    }

    /// <summary>
    /// 設定
    /// </summary>
    /// <param name="skill">スキル情報</param>
    /// <param name="user">誰がスキルを使用したか</param>
    /// <param name="isCritical">クリティカルで発動したか</param>
    /// <param name="isBattleItemSkill">戦闘アイテムからのスキル発動か</param>
    public override void Setting(DRData.DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice)
    {
        base.Setting(skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice);

        this.SkillReinforceAtkData = skill as DRData.DRDataActiveSkillActionPlayerReinforceAttack;

        // SelectTarget applies the attack rates immediately, and the chain controller below
        // receives the resulting TargetList.
        this.SelectTarget();
        this.PlayAnimation();

        this.SetWaitTime(WaitType.InSendEffect);

        this.ChainSkillCtrl.Initialize(this.SkillUser, this.SkillReinforceAtkData.ActiveSkillList, this.TargetList, isBattleItemSkill, false);
    }
}
