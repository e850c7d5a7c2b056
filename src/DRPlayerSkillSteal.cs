/*
 * Runs a steal skill. Setting stores the steal data, places a pooled foretaste effect at the
 * user's height, plays the motion animation and voice, and prepares any chain skills. Update then
 * waits 0.8 s and makes one steal attempt, with a success or failure sound and a message on
 * failure. After another 0.8 s it starts the chain check, then waits for the chain to finish and
 * the timer to pass 0.8 s before destroying itself. OnDestroy returns the effect to the pool.
 */
using UnityEngine;
using DRData;

public class DRPlayerSkillSteal : DRPlayerSkillBase
{
    public DRData.DRDataActiveSkillActionPlayerSteal SkillStealData { get; protected set; }

    private DRRecycleEffect ForetasteEffect;

    #region mono
    private void Update()
    {
        ActTime += Time.deltaTime;
        // Reassigned every frame, so every wait in this skill is 0.8 s, whatever the base class
        // set.
        WaitTime = 0.8f;
        switch (State)
        {
            // カットイン終了後待ち.
            case 0:
                if (ActTime >= WaitTime)
                {
                    State++;
                }
                break;

            // 盗む判定処理.
            case 1:
                // The attempt runs once, because the state advances in the same frame.
                if (Steal())
                {
                    SysGame.Sound.PlaySE("SE_Btl_Skill_Steal_Success", SkillUser.Model);
                }
                else
                {
                    SysGame.Sound.PlaySE("SE_Btl_Skill_Steal_Failure", SkillUser.Model);
                    ShowSkillMessage();
                }
                ActTime = 0.0f;
                State++;
                break;

            case 2:
                if (ActTime >= WaitTime)
                {
                    // ActTime keeps counting while a chain skill runs. If the chain lasts 2 s, the
                    // object is destroyed on the first frame after it ends.
                    ActTime = 0.0f;
                    if (ChainSkillCtrl != null)
                    {
                        ChainSkillCtrl.CheckSkillChain();
                    }
                    State++;
                }
                break;

            case 3:
                if (ChainSkillCtrl != null && ChainSkillCtrl.CheckRunningChainSkill())
                {
                    break;
                }
                if (ActTime >= WaitTime)
                {
                    Destroy(gameObject);
                }
                break;
        }
    }

    private void OnDestroy()
    {
        if (ForetasteEffect != null)
        {
            ForetasteEffect.Despawn();
        }
    }
    #endregion

    #region private function
    private bool Steal()
    {
        // An earlier steal ends the attempt at once, without rolling, setting the flag or saving.
        if (DRPlayerManager.Inst.AlreadyStolen)
        {
            return false;
        }

        var isSteal = false;

        for (int i = 0; i < DREnemyManager.Inst.PlayerStealSkillTargetList.Count; i++)
        {
            if (DREnemyManager.Inst.PlayerStealSkillTargetList[i] == null)
            {
                continue;
            }

            // The || short-circuits: once any target has been stolen from, LostUnit is not called
            // for the remaining targets.
            isSteal = isSteal || DREnemyManager.Inst.PlayerStealSkillTargetList[i].LostUnit(SkillStealData.Rate);
        }

        // 戦闘回復セーブ用のフラグ.
        DRPlayerManager.Inst.InvokedSteal = true;

        // 戦闘回復セーブ.
        DRBattleResumeManager.Save(DRConstant.BattleResumeType.Steal);
        return isSteal;
    }

    // 失敗のみ
    private void ShowSkillMessage()
    {
        var pop2D = Create(DrawPlace.Draw2DMiddle, RefSkillMessage, DRBattleUtility.Inst.RefSkillStartPopParentObj.transform, Side.None);

        var skillLabel = pop2D.GetComponent<DRPlayerSkillNameLabelComponent>();
        var tf = pop2D.transform;
        tf.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, SkillUserTransform.position);


        // The screen-projected position is set first and is in place when GetLabelPosY reads
        // pop2D. The label is then centred horizontally at the height it returns.
        var skillLabelPosY = DREnemySkillNameLabelManager.Inst.GetLabelPosY(pop2D, false, false);
        tf.localPosition = new Vector3(0, skillLabelPosY, 0f);

        // AlreadyStolen is read after Steal has run, so it picks which of the two failure texts is
        // shown.
        var strID = DRPlayerManager.Inst.AlreadyStolen
                ? "Battle_Skill_Steal_Already_Stolen"
                : "Battle_Skill_Steal_Failure";

        skillLabel.RefSkillNameLabel.text = Localization.Get(strID);
    }

    private void PlayAnimation()
    {
        // Motions not listed keep the Natual animation.
        var ani = DRConstant.AnimType.Natual;
        switch (SkillStealData.Motion)
        {
            case DRData.ESkillMotion.Attack:
                ani = DRConstant.AnimType.SkillActionAttack;
                break;
            case DRData.ESkillMotion.Support:
                ani = DRConstant.AnimType.SkillActionSupport;
                break;
            case DRData.ESkillMotion.Shot:
                ani = DRConstant.AnimType.SkillActionShotChange;
                break;
            case DRData.ESkillMotion.Summon:
                ani = DRConstant.AnimType.SkillActionSummon;
                break;
        }
        PlaySkillUserAnim(ani, true);

        if (IsSkipSkillAttackVoice) return;
        SysGame.Sound.PlayVoicePlayer(DRData.EVoiceType.SkillAttack, "VO_Ply_Skill", SkillUser.Model, SkillUser.UnitData);
    }


    // スキルエフェクト.
    private void PlayEffect()
    {
        Transform target = DRBattleUtility.Inst.RefShotEffectTrans;
        ForetasteEffect = DRObjectRecycleManager.Inst.GetEnemyForetasteEffect(DRConstant.EnemyForetasteEffect.DirectNormal);
        ForetasteEffect.Setup(DRTime.Group.PlayerUnit, target, target.position, target.rotation);
        ForetasteEffect.Play();

        // The effect follows the user's x and z but sits at the fixed shot height.
        var position = new UnityEngine.Vector3(SkillUser.MyTransform.localPosition.x, DRConstant.BattleShotHeight, SkillUser.MyTransform.localPosition.z);
        ForetasteEffect.MyTransform.localPosition = position;
    }

    #endregion

    #region override function
    public override void Setting(DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice)
    {
        // A non-steal action leaves SkillStealData null, and PlayAnimation and the chain setup
        // then throw.
        SkillStealData = skill as DRDataActiveSkillActionPlayerSteal;

        base.Setting(skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice);
        // Runs after base.Setting, because it reads SkillUser, which the base call sets.
        PlayEffect();
        PlayAnimation();

        if (ChainSkillCtrl != null)
        {
            ChainSkillCtrl.Initialize(SkillUser, SkillStealData.ActiveSkillList, TargetList, isBattleItemSkill, true);
        }
    }
    #endregion
}
