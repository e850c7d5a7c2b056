/*
 * Runs a player skill that breaks the barriers of enemies, as a timed state machine driven from
 * Update. Setting picks targets among appeared lesser enemies, servants and pops that are alive,
 * hold a barrier and pass the class and element flags. It then plays the user's motion and voice
 * and passes the targets to ChainSkillCtrl. Update spawns the send effect with a camera shake,
 * then calls BarrierBreak on each target with a drop multiplier. It either waits and triggers
 * chained skills or goes straight to the end wait, and the object destroys itself once any chain
 * has finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRPlayerSkillEnemyBarrierBreak : DRPlayerSkillBase
{
    public DRData.DRDataActiveSkillActionPlayerBarrierBreak BarrierBreakData { get; protected set; }

    void Update()
    {
        // ActTime is reset on each state change, so WaitTime always counts from the start of the
        // current state.
        ActTime += Time.deltaTime;

        switch (State)
        {
            case 0:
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
                    // Barriers break here, 0.4 s after the send effect.
                    CreateReceiveEffect();
                    // 発動時に次スキルがある場合は
                    if (ChainSkillCtrl != null && !ChainSkillCtrl.IsNoSkillChain())
                    {
                        // With chained skills, a fixed 1.0 s passes before state 2 calls
                        // CheckSkillChain.
                        WaitTime = 1.0f;
                        ActTime = 0.0f; State++;
                    }
                    // 発動時に次スキルがない場合は
                    else
                    {
                        SetWaitTime(WaitType.SkillEnd);
                        // State 2 is skipped. Without a chain the skill ends 0.5 + 0.4 + 0.5 = 1.4
                        // s after Setting.
                        ActTime = 0.0f; State = 3;
                    }
                }
                break;
            case 2:
                if (ActTime >= WaitTime)
                {
                    // A WaitTime of 0 lets state 3 destroy the object on the first frame
                    // CheckRunningChainSkill returns false.
                    WaitTime = 0.0f;
                    if (ChainSkillCtrl != null)
                    {
                        ChainSkillCtrl.CheckSkillChain();
                    }
                    ActTime = 0.0f; State++;
                }
                break;
            case 3:
                // スキルチェインも終了していることを確認してスキルの終了を待機する
                if (ChainSkillCtrl != null && ChainSkillCtrl.CheckRunningChainSkill()) { break; }
                if (ActTime >= WaitTime)
                {
                    // スキル終了
                    Destroy(gameObject);
                }
                break;
        }
    }

    private void SelectTarget()
    {
        // TargetList is rebuilt from scratch each time.
        TargetList = new List<DRCharacterCtrlBase>();

        DREnemyManager manager = DREnemyManager.Inst;
        bool[] cls, ele;
        if (BarrierBreakData == null)
        {
            // Without skill data every flag is true: 15 class slots and 6 element slots.
            cls = new bool[] { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
            ele = new bool[] { true, true, true, true, true, true };
        }
        else
        {
            cls = BarrierBreakData.TargetClassFlags;
            ele = BarrierBreakData.TargetElementFlags;
        }

        // 雑魚
        for (int i = 0; i < manager.WaveInfo.AppearedLesserInfos.Count; ++i)
        {
            DREnemyCtrlBase ctrl = manager.WaveInfo.AppearedLesserInfos[i].Ctrl;
            // All three groups use the same condition and flags, and targets are appended in the
            // order lesser enemies, servants, pops.
            if (IsSkillTarget(ctrl, BarrierBreakData.ConditionType, cls, ele))
            {
                TargetList.Add(ctrl);
            }
        }

        for (int i = 0; i < manager.WaveInfo.AppearedServants.Count; ++i)
        {
            DREnemyCtrlBase ctrl = manager.WaveInfo.AppearedServants[i].Ctrl;
            if (IsSkillTarget(ctrl, BarrierBreakData.ConditionType, cls, ele))
            {
                TargetList.Add(ctrl);
            }
        }

        // ポップ
        for (int i = 0; i < manager.WaveInfo.AppearedPopInfos.Count; ++i)
        {
            DREnemyCtrlBase ctrl = manager.WaveInfo.AppearedPopInfos[i].Ctrl;
            if (IsSkillTarget(ctrl, BarrierBreakData.ConditionType, cls, ele))
            {
                TargetList.Add(ctrl);
            }
        }
    }

    private bool IsSkillTarget(DREnemyCtrlBase ctrl, DRData.EConditionType type, bool[] cls, bool[] ele)
    {
        // Dying enemies and enemies without a barrier are never targets, since there is nothing to
        // break.
        if (ctrl == null || ctrl.IsDying) { return false; }
        if (!ctrl.IsBarrier) { return false; }

        if (cls == null || ele == null) { return false; }
        // This runs before cls is indexed with Class - 1, which treats classes as numbered from 1.
        // An enemy for which IsOverTargetClassLength returns true is never a target.
        if (DRUtility.IsOverTargetClassLength(ctrl.EnemyUnitData.Class, cls.Length)) { return false; }

        // Or accepts a match on either flag, And needs both. For example, a class flag true with
        // an element flag false passes Or but fails And.
        if (type == DRData.EConditionType.Or)
        {
            return cls[(int)ctrl.EnemyUnitData.Class - 1] || ele[(int)ctrl.Element - 1];
        }
        else
        {
            return cls[(int)ctrl.EnemyUnitData.Class - 1] && ele[(int)ctrl.Element - 1];
        }
    }

    private void PlayAnimation()
    {
        // Support applies only when there is no skill data; any Motion outside the listed cases
        // falls to Attack through the default label.
        DRConstant.AnimType type = DRConstant.AnimType.SkillActionSupport;
        if (BarrierBreakData != null)
        {
            switch (BarrierBreakData.Motion)
            {
                case DRData.ESkillMotion.Attack: default: type = DRConstant.AnimType.SkillActionAttack; break;
                case DRData.ESkillMotion.Support: type = DRConstant.AnimType.SkillActionSupport; break;
                case DRData.ESkillMotion.Shot: type = DRConstant.AnimType.SkillActionShotChange; break;
                case DRData.ESkillMotion.Summon: type = DRConstant.AnimType.SkillActionSummon; break;
            }
        }

        // ユーザー.
        PlaySkillUserAnim(type, true);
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
        // Uses the same send effect IDs as the defense-down skill, with the critical variant when
        // IsCritical is set.
        DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetSkillEffect(
            IsCritical ?
            DRObjectRecycleManager.SkillEffectID.EnemyDefenseDownSendCritical :
            DRObjectRecycleManager.SkillEffectID.EnemyDefenseDownSendNormal);
        effect.Setup(
            DRTime.Group.PlayerUnit,
            SkillUser.MyTransform,
            SkillUser.MyTransform.position,
            DRConstant.PlayerSkillEffectRotation);
        effect.Play();

        // A medium camera shake plays here and again when barriers break.
        DRUtility.PlayCameraAnimation(
            DRUtility.SetAnimCameraType.All3D,
            DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.M));

        SysGame.Sound.PlaySE("SE_Btl_Skill_CancelEnemySkill", effect.Effect);
    }

    /// <summary>
    /// 受け手側のエフェクトを生成
    /// </summary>
    private void CreateReceiveEffect()
    {
        // The drop multiplier is 1 unless the data sets DropMagnification; a value of 3 passes 3
        // to every target.
        int drop = 1;
        if (BarrierBreakData != null && BarrierBreakData.DropMagnification.HasValue)
        {
            drop = BarrierBreakData.DropMagnification.Value;
        }

        for (int i = 0; i < TargetList.Count; ++i)
        {
            // The cast holds because SelectTarget adds only DREnemyCtrlBase controllers.
            DREnemyCtrlBase ctrl = (DREnemyCtrlBase)TargetList[i];
            // The active player controller is passed here rather than SkillUser.
            ctrl.BarrierBreak(null, DRPlayerManager.Inst.ActivePlayerCtrl, IsBattleItemSkill, drop, true);
        }

        DRUtility.PlayCameraAnimation(
            DRUtility.SetAnimCameraType.All3D,
            DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.M));
    }

    /// <summary>
    /// 各フェーズの待機時間設定
    /// </summary>
    /// <param name="type"></param>
    private void SetWaitTime(WaitType type)
    {
        switch (type)
        {
            // Both branches of each ternary are equal, so IsCritical changes only the send effect,
            // not the 0.5, 0.4 and 0.5 s waits.
            case WaitType.InSendEffect: WaitTime = IsCritical ? 0.5f : 0.5f; break;
            case WaitType.InReceiveEffect: WaitTime = IsCritical ? 0.4f : 0.4f; break;
            case WaitType.SkillEnd: WaitTime = IsCritical ? 0.5f : 0.5f; break;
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
        BarrierBreakData = skill as DRData.DRDataActiveSkillActionPlayerBarrierBreak;
        // 対象を取得
        SelectTarget();
        // アニメーション再生
        PlayAnimation();
        // 各フェーズの待機時性設定
        SetWaitTime(WaitType.InSendEffect);

        // Runs after SelectTarget because ChainSkillCtrl receives TargetList.
        ChainSkillCtrl.Initialize(SkillUser, BarrierBreakData.ActiveSkillList, TargetList, isBattleItemSkill);
    }

    /// <summary>
    /// Order matches the Update flow: the send wait, the wait before barriers break, and the final
    /// wait.
    /// </summary>
    private enum WaitType
    {
        InSendEffect,
        InReceiveEffect,
        SkillEnd,
    }
}
