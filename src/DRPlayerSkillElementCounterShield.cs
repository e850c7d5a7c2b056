/*
 * Runs a player skill that gives the party a timed element-counter shield, as a four-state
 * timeline driven from Update. Setting must run first. It fills TargetList with every player
 * controller present, plays the user's motion and voice, sets the first wait and hands the targets
 * to ChainSkillCtrl. Update then spawns the send effect, starts the shield countdown on
 * DRPlayerManager's ElementCounterShieldCtrl and shows receive effects on each target. It then
 * optionally triggers chained skills and destroys the object once any chain has finished. Receive
 * effects are kept in a list so OnDestroy can return them to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRPlayerSkillElementCounterShield : DRPlayerSkillBase
{
    public DRData.DRDataActiveSkillActionPlayerElementCounterShield SkillShieldData { get; protected set; }

    /// <summary>
    /// Receive effects spawned by CreateIcon, one per target, so OnDestroy can release them
    /// together with this skill object.
    /// </summary>
    private List<DRRecycleEffect> PowerUpUnitReceiveEffects = new List<DRRecycleEffect>();

    void Update()
    {
        // ActTime is reset to 0 on every state change, so each WaitTime is measured from the start
        // of the current state, using Unity's frame delta rather than a DRTime group delta.
        ActTime += Time.deltaTime;

        switch (State)
        {
            case 0:
                // State 0 waits the InSendEffect time of 0.5 s set in Setting.
                if (ActTime >= WaitTime)
                {
                    CreateSendEffect();
                    SetWaitTime(WaitType.InReceiveEffect);
                    ActTime = 0.0f; State++;
                }
                break;
            case 1:
                if (ActTime >= WaitTime)
                {
                    CreateIcon();
                    // InShieldIcon has no case in SetWaitTime, so WaitTime keeps the 1.0 s set for
                    // InReceiveEffect, and state 2 also waits 1.0 s.
                    SetWaitTime(WaitType.InShieldIcon);
                    ActTime = 0.0f; State++;
                }
                break;
            case 2:
                if (ActTime >= WaitTime)
                {
                    ActTime = 0.0f;
                    // Both branches leave WaitTime at 0, because SkillEnd is 0.0 s here. They
                    // differ only in whether CheckSkillChain is called, and state 3 then ends on
                    // the first frame no chain is running.
                    if (ChainSkillCtrl != null && !ChainSkillCtrl.IsNoSkillChain())
                    {
                        ChainSkillCtrl.CheckSkillChain();
                        WaitTime = 0;
                    }
                    else
                    {
                        SetWaitTime(WaitType.SkillEnd);
                    }
                    State++;
                }
                break;
            case 3:
                // スキルチェインも終了していることを確認してシールドアイコンの
                // 表示完了を待機する
                if (ChainSkillCtrl != null && ChainSkillCtrl.CheckRunningChainSkill()) { break; }
                // Without a chain, the object is destroyed about 0.5 + 1.0 + 1.0 = 2.5 s after
                // Setting.
                if (ActTime >= WaitTime)
                {
                    // スキル終了
                    Destroy(gameObject);
                }
                break;
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < PowerUpUnitReceiveEffects.Count; ++i)
        {
            // Entries are nulled but the list is not cleared; it is only read here, as the object
            // goes away.
            PowerUpUnitReceiveEffects[i].Despawn();
            PowerUpUnitReceiveEffects[i] = null;
        }
    }

    private void SelectTarget()
    {
        TargetList = new List<DRCharacterCtrlBase>();

        // Every non-null player controller becomes a target, with no class or element filter.
        for (int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; ++i)
        {
            if (DRPlayerManager.Inst.RefPlayerCtrls[i] == null)
            { continue; }
            TargetList.Add(DRPlayerManager.Inst.RefPlayerCtrls[i]);
        }
    }

    private void PlayAnimation()
    {
        // Natual is kept when Motion matches none of the four cases.
        DRConstant.AnimType type = DRConstant.AnimType.Natual;
        switch (SkillShieldData.Motion)
        {
            case DRData.ESkillMotion.Attack: type = DRConstant.AnimType.SkillActionAttack; break;
            case DRData.ESkillMotion.Support: type = DRConstant.AnimType.SkillActionSupport; break;
            case DRData.ESkillMotion.Shot: type = DRConstant.AnimType.SkillActionShotChange; break;
            case DRData.ESkillMotion.Summon: type = DRConstant.AnimType.SkillActionSummon; break;
        }

        // ユーザー.
        PlaySkillUserAnim(type, true);
        // Only the voice is skipped; the user animation above has already started.
        if (IsSkipSkillAttackVoice) { return; }

        SysGame.Sound.PlayVoicePlayer(
            DRData.EVoiceType.SkillAttack,
            "VO_Ply_Skill",
            SkillUser.Model,
            SkillUser.UnitData
        );
    }

    /// <summary>
    /// 送信側のエフェクトを生成
    /// </summary>
    private void CreateSendEffect()
    {
        // 送る側のエフェクトを生成する
        DRRecycleEffect sendEffect = DRObjectRecycleManager.Inst.GetSkillEffect(
            IsCritical ?
            DRObjectRecycleManager.SkillEffectID.ShieldSendCritical :
            DRObjectRecycleManager.SkillEffectID.ShieldSendNormal);
        // The send effect follows the user's transform with the fixed player skill rotation, is
        // drawn on the DrawUser3D layer, and the sound is attached to the effect's object.
        sendEffect.Setup(
            DRTime.Group.PlayerUnit,
            SkillUser.MyTransform,
            SkillUser.MyTransform.position,
            DRConstant.PlayerSkillEffectRotation);
        sendEffect.SetLayer((int)DRSkillBase.DrawPlace.DrawUser3D);
        sendEffect.Play();

        SysGame.Sound.PlaySE("SE_Btl_Skill_AttackUp", sendEffect.Effect);
    }

    /// <summary>
    /// シールドアイコンの生成
    /// </summary>
    private void CreateIcon()
    {
        // The countdown lives on DRPlayerManager, not on this object, so it keeps running after
        // this skill destroys itself.
        DRPlayerManager.Inst.ElementCounterShieldCtrl.Start(SkillShieldData.NumSeconds);
        PlaySkillTargetAnim(DRConstant.AnimType.SkillInfluencePositive, true);
        SysGame.Sound.PlaySE("SE_Btl_Skill_AttackUp_FX");

        DRObjectRecycleManager manager = DRObjectRecycleManager.Inst;
        // The same unit scale is applied to every receive effect.
        Vector3 massShieldScale = Vector3.one;
        for (int i = 0; i < TargetList.Count; ++i)
        {
            DRRecycleEffect receiveEffect = manager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillReceive);
            receiveEffect.Setup(
                DRTime.Group.PlayerUnit,
                TargetList[i].MyTransform,
                TargetList[i].MyTransform.position,
                TargetList[i].MyTransform.rotation);
            receiveEffect.MyTransform.localRotation = DRConstant.PlayerSkillEffectRotation; // ユニットとかを作るのにスケールとか変えてるかもしれないので一応合わせておく
            receiveEffect.MyTransform.localScale = massShieldScale;
            receiveEffect.Play();

            // エフェクトを破棄するときに一緒に破棄できるようにリストに登録しておく
            PowerUpUnitReceiveEffects.Add(receiveEffect);

            // Each target shows a laughing face for 0.7.
            TargetList[i].FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Laugh, 0.7f);
        }
    }

    /// <summary>
    /// 各フェーズの待機時間設定
    /// </summary>
    /// <param name="type"></param>
    private void SetWaitTime(WaitType type)
    {
        switch (type)
        {
            // Both branches of each ternary are equal, so a critical hit changes only the send
            // effect chosen, not the timing.
            case WaitType.InSendEffect: WaitTime = IsCritical ? 0.5f : 0.5f; break;
            case WaitType.InReceiveEffect: WaitTime = IsCritical ? 1.0f : 1.0f; break;
            case WaitType.SkillEnd: WaitTime = IsCritical ? 0.0f : 0.0f; break;
        }
    }

    public override void Setting(
        DRData.DRDataActiveSkillActionPlayer skill,
        DRCharacterCtrlBase user,
        bool isCritical,
        bool isBattleItemSkill,
        bool isSkipSkillAttackVoice)
    {
        // 各種情報を基底にセットアップ
        base.Setting(skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice);
        // スキルデータを取得
        SkillShieldData = skill as DRData.DRDataActiveSkillActionPlayerElementCounterShield;
        // 対象を取得
        SelectTarget();
        // アニメーション再生
        PlayAnimation();
        // 各フェーズの待機時性設定
        SetWaitTime(WaitType.InSendEffect);

        // Runs after SelectTarget because it takes TargetList. The trailing false is passed here
        // but omitted by the other skills in this document.
        ChainSkillCtrl.Initialize(SkillUser, SkillShieldData.ActiveSkillList, TargetList, isBattleItemSkill, false);
    }

    /// <summary>
    /// InShieldIcon only labels the state-2 wait; SetWaitTime has no case for it.
    /// </summary>
    private enum WaitType
    {
        InSendEffect,
        InReceiveEffect,
        InShieldIcon,
        SkillEnd,
    }
}
