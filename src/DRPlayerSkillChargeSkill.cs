/*
 * Player skill that adds ChargeSkillData.ChargeAmount to each target's NowSPValue and shows the
 * gain. Targets are either the user alone or every present player that passes IsTargetStatus with
 * the data's filters; the user is left out when IsIncludeOneself is false. For a target where
 * SkillChecker.HasChargeSkill is true, the gain is cut so that NowSPValue stops one below the
 * gauge maximum. A floating label shows how much of the gain fits in the gauge, rounded up, and is
 * skipped at zero. Setting ends the skill on data of another type; otherwise it picks targets,
 * plays the motion and passes the targets to chain skills.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スキルゲージをチャージさせるスキル
/// </summary>
public class DRPlayerSkillChargeSkill : DRPlayerSkillRecoverBase
{
    #region プロパティ
    /// <summary>回復データ</summary>
    public DRData.DRDataActiveSkillActionPlayerChargeSkill ChargeSkillData { get; protected set; }
    #endregion

    #region メソッド
    /// <summary>効果対象の選択</summary>
    protected override void SelectTarget()
    {
        TargetList = new List<DRCharacterCtrlBase>();
        // Reads ChargeSkillData, so this must run after Setting has assigned it; Setting calls it
        // only after the null check.
        if (ChargeSkillData.IsUserOnly)
        {
            // 自身のみ
            TargetList.Add(SkillUser);
        }
        else
        {
            DRPlayerManager playerManager = DRPlayerManager.Inst;

            foreach (var player in playerManager.RefPlayerCtrls)
            {
                if (player == null) continue;

                // 自身を含めない設定の場合
                if (!ChargeSkillData.IsIncludeOneself && player == SkillUser) continue;

                // Players who fail the data's condition, class and element filters are left out.
                if (IsTargetStatus(player, ChargeSkillData.ConditionType, ChargeSkillData.TargetClassFlags, ChargeSkillData.TargetElementFlags))
                {
                    TargetList.Add(player);
                }
            }
        }
    }

    /// <summary>エフェクトの生成</summary>
    protected override void CreateSendEffect()
    {
        DRRecycleEffect sendEffect = DRObjectRecycleManager.Inst.GetSkillEffect(IsCritical ? DRObjectRecycleManager.SkillEffectID.ChargeSkillSendCritical : DRObjectRecycleManager.SkillEffectID.ChargeSkillSendNormal);
        sendEffect.Setup(DRTime.Group.PlayerUnit, SkillUser.MyTransform, SkillUser.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
        sendEffect.Play();

        SysGame.Sound.PlaySE("SE_Btl_Skill_ChargeSkillGage", sendEffect.Effect);
    }

    /// <summary>効果の発動</summary>
    protected override void Recover()
    {
        DRObjectRecycleManager objRecycleManager = DRObjectRecycleManager.Inst;
        foreach (DRPlayerCtrl player in TargetList)
        {
            if (player == null) continue;

            float skillGuageMax = player.PlayerSkillGuage.SkillCountMax;
            float chargeAmount = ChargeSkillData.ChargeAmount;

            // アビリティ「チャージスキル回復阻止」による0または残量からの増減チェック
            if (SkillChecker.HasChargeSkill(player))
            {
                // With a maximum of 10, maxVal is 9. At 7 with a charge of 5, 7 + 5 = 12 exceeds
                // 9, so the charge becomes 2 and the value ends at 9; at 9 or more the charge
                // becomes 0.
                var maxVal = skillGuageMax - 1;
                if (player.NowSPValue >= maxVal)
                {
                    // すでに残量最大の場合
                    chargeAmount = 0;
                }
                else if ((player.NowSPValue + chargeAmount) > maxVal)
                {
                    // 残り必要数が今回発動値よりも少ない場合
                    chargeAmount = maxVal - player.NowSPValue;
                }
            }

            // remainValue is the free room clamped to 0..max, and showNumber is the smaller of
            // that room and the charge, rounded up. For example, a max of 10, a value of 8.5 and a
            // charge of 3 give a room of 1.5 and a label of 2.
            var remainValue = Mathf.Clamp(skillGuageMax - player.NowSPValue, 0, skillGuageMax);
            var showNumber = (int)Mathf.Ceil(remainValue > chargeAmount ? chargeAmount : remainValue);
            // The full chargeAmount is added here with no clamp in this method, even when it
            // exceeds the room shown on the label.
            player.NowSPValue += chargeAmount;

            DRRecycleEffect skillRecoverEffectReceive = objRecycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ChargeSkillReceive);
            skillRecoverEffectReceive.Setup(DRTime.Group.PlayerUnit, player.MyTransform, player.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
            skillRecoverEffectReceive.Play();

            DRRecycleEffect skillRecoverIconEffect = objRecycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ChargeSkillIconReceive);
            skillRecoverIconEffect.Setup(DRTime.Group.PlayerUnit, player.FaceObjTrans, player.FaceObjTrans.position);
            skillRecoverIconEffect.MyTransform.localScale = Vector3.one;
            skillRecoverIconEffect.Play();

            // No label is shown when nothing fits, for example with a full gauge or a charge cut
            // to 0 above.
            if (showNumber > 0)
            {
                DRRecycleChargeSkillLabel label = objRecycleManager.GetChargeSkillLabelObject();
                // Parented to the face transform so that the offset set below is relative to it;
                // the localPosition assignment decides the final place.
                label.MyTransform.parent = player.FaceObjTrans;
                label.MyTransform.position = player.FaceObjTrans.position;
                label.MyTransform.localScale = Vector3.one;
                label.MyTransform.localPosition = DRConstant.ChargeSkillLavelOffsetPos;
                label.Play(showNumber);
            }
        }

        SysGame.Sound.PlaySE("SE_Btl_Skill_ChargeSkillGage_FX");
    }

    /// <summary>初期化</summary>
    public override void Setting(DRData.DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice)
    {
        base.Setting(skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice);

        // データ取得
        ChargeSkillData = skill as DRData.DRDataActiveSkillActionPlayerChargeSkill;
        // Data of another type ends the skill before SelectTarget, which would otherwise read the
        // null data.
        if (ChargeSkillData == null)
        {
            ActState = EActionState.End;
            return;
        }

        SelectTarget();
        PlayAnimation(ChargeSkillData.Motion);
        SetWaitTime(WaitType.InSendEffect);

        ChainSkillCtrl.Initialize(SkillUser, ChargeSkillData.ActiveSkillList, TargetList, isBattleItemSkill, false);
    }
    #endregion
}
