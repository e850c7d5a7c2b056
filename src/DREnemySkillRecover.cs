/*
 * Runs an enemy healing skill as a timed state machine driven by Update. Setting stores the heal
 * data, and Initialize plays the user's support animation and starts a 0.5 s wait. State 0 then
 * spawns the send effect and waits 1.0 s. State 1 calls Take, which picks the targets, spawns a
 * receive effect on each and applies the heal as negative skill damage. Take moves to
 * SkillEndState with a 1.5 s wait, after which Finish puts static-skill HP sliders back before the
 * base finish. TargetList is filled in Take and read again by Finish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DREnemySkillRecover : DREnemySkillBase
{
    #region Fields

    /// <summary>
    /// 待ち時間の種類.
    /// </summary>
    enum WaitType
    {
        /// <summary>開始演出中</summary>
        InStartAnim,
        /// <summary>被エフェクト演出中</summary>
        InReceiveEffect,
        /// <summary>スキル終了中</summary>
        SkillEnd,
    }

    /// <summary>回復値</summary>
    private int[] RecoverValue;

    #endregion Fields

    #region Properties

    /// <summary>
    /// 仕様HP回復スキルデータ
    /// </summary>
    public DRData.DRDataActiveSkillActionEnemyHeal SkillHealData { get; protected set; }

    #endregion Properties

    #region Methods

    /// <summary>
    /// 更新.
    /// </summary>
    private void Update()
    {
        // While another static skill runs, this returns before ActTime advances, so every wait is
        // paused.
        if (this.IsOtherStaticSkill) return;

        // A forced end reported by CheckSkillEnd finishes at once, from any state.
        if (this.CheckSkillEnd())
        {
            this.Finish();
            return;
        }

        this.ActTime += this.DeltaTime;

        switch (this.State)
        {
            case 0:
                // After the 0.5 s start wait, ActTime is reset so the 1.0 s receive wait counts
                // from this frame.
                if (this.ActTime >= this.WaitTime)
                {
                    this.CreateSendEffect();
                    this.SetWaitTime(WaitType.InReceiveEffect);
                    this.ActTime = 0;
                    ++this.State;
                }
                break;

            case 1:
                // Take sets State to SkillEndState, so this branch fires only once.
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
    /// <param name="targetId">ターゲットの番号配列</param>
    private void SelectTarget(int[] targetId = null)
    {
        // Rebuilds TargetList from scratch on each call. With explicit ids, each id is matched
        // against living appeared enemies by MyNumber. An id with no match adds nothing, and a
        // repeated id adds the same enemy twice. Without ids, TargetCount decides the pool: zero
        // takes every living appeared enemy. Otherwise it takes damaged enemies capped at
        // TargetCount, or random lesser enemies when none are damaged.
        DREnemyManager enemyManager = DREnemyManager.Inst;
        this.TargetList = new List<DRCharacterCtrlBase>();

        // 通常・完了マップボス共通
        // とりあえずターゲットがいれば対象に入れる。
        if (targetId != null)
        {
            for (int i = 0; i < targetId.Length; ++i)
            {
                foreach (var enemyInfo in enemyManager.WaveInfo.AppearedInfos)
                {
                    var enemyCtrl = enemyInfo.Ctrl;

                    if (enemyCtrl == null || enemyCtrl.IsDying)
                        continue;

                    if (targetId[i] != enemyCtrl.MyNumber)
                        continue;

                    this.TargetList.Add(enemyCtrl);
                    // Stops at the first match, so one id yields at most one enemy.
                    break;
                }
            }
            return;
        }


        // Parallel to TargetList: entry k holds the missing HP of TargetList[k], and both lists
        // are swapped together while sorting.
        List<int> missingHpList = new List<int>();

        if (this.SkillHealData.TargetCount.Value == 0)
        {
            // 対象が0の場合は出現中の全エネミーを対象とする
            foreach (var enemyInfo in enemyManager.WaveInfo.AppearedInfos)
            {
                var enemyCtrl = enemyInfo.Ctrl;

                if (enemyCtrl == null || enemyCtrl.IsDying)
                    continue;

                this.TargetList.Add(enemyCtrl);
            }
        }
        else
        {
            // HPが回復可能なノーマル（ミニ白玉）とダメージ受けた本体を対象とする。

            // 回復値を加算。回復対象者を格納。
            foreach (var enemyInfo in enemyManager.WaveInfo.AppearedInfos)
            {
                var enemyCtrl = enemyInfo.Ctrl;

                if (enemyCtrl == null || enemyCtrl.IsDying)
                    continue;

                DREnemyCtrlBase targetCtrl = enemyCtrl;

                // Only enemies below max HP qualify in this branch; full-HP enemies are left out.
                if (targetCtrl.InstanceData.Hp < targetCtrl.MaxHp)
                {
                    TargetList.Add(targetCtrl);
                    missingHpList.Add(targetCtrl.MaxHp - targetCtrl.InstanceData.Hp);
                }
            }

            //回復値の昇順に並び替える：なるべく均等に回復させる
            if (this.TargetList.Count > this.SkillHealData.TargetCount.Value)
            {
                // Bubble sort by missing HP, ascending. The inner pass walks from the end and
                // moves smaller values toward the front, so after pass i the smallest remaining
                // value sits at index i.
                for (int i = 0; i < this.TargetList.Count - 1; ++i)
                {
                    for (int j = this.TargetList.Count - 1; j > i; --j)
                    {
                        if (missingHpList[j] < missingHpList[j - 1])
                        {
                            //交換
                            DRCharacterCtrlBase tempCtrl = this.TargetList[j];
                            this.TargetList[j] = this.TargetList[j - 1];
                            this.TargetList[j - 1] = tempCtrl;
                            //回復値も交換
                            int tempHealHp = missingHpList[j];
                            missingHpList[j] = missingHpList[j - 1];
                            missingHpList[j - 1] = tempHealHp;
                        }
                    }
                }

                //回復させる上限値の分以外を除外する：上限のあるスキルの場合
                this.TargetList.RemoveRange(0, this.TargetList.Count - this.SkillHealData.TargetCount.Value);
            }


            // エネミーに対象者がいない場合はランダムで対象数分選出
            if (this.TargetList.Count == 0)
            {
                // The fallback draws from AppearedLesserInfos, not AppearedInfos; this list holds
                // the indexes of living lesser enemies.
                List<int> appearedEnemyIndexList = new List<int>(enemyManager.WaveInfo.AppearedLesserInfos.Count);

                for (int i = 0; i < enemyManager.WaveInfo.AppearedLesserInfos.Count; i++)
                {
                    var ctrl = enemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl;
                    if (ctrl == null || ctrl.IsDying)
                    {
                        continue;
                    }

                    appearedEnemyIndexList.Add(i);
                }

                for (var i = 0; i < this.SkillHealData.TargetCount; ++i)
                {
                    // Stops early when fewer living lesser enemies exist than TargetCount.
                    if (appearedEnemyIndexList.Count == 0)
                    {
                        break;
                    }

                    // Each pick is removed from the index list, so no enemy is chosen twice. With
                    // 3 living lesser enemies and TargetCount 2, two distinct ones are drawn.
                    var index = UnityEngine.Random.Range(0, appearedEnemyIndexList.Count);
                    this.TargetList.Add(enemyManager.WaveInfo.AppearedLesserInfos[appearedEnemyIndexList[index]].Ctrl);
                    appearedEnemyIndexList.RemoveAt(index);
                }
            }
        }
    }

    /// <summary>
    /// アニメーションを再生する.
    /// </summary>
    private void PlayAnimation()
    {
        DRConstant.AnimType animType = DRConstant.AnimType.Natual;
        var motion = this.SkillHealData.Motion;

        animType = DRConstant.AnimType.SkillActionSupport;


        this.PlaySkillUserAnim(animType);

        SysGame.Sound.PlayVoiceEnemy(DRData.EVoiceType.EnemySkill, "VO_Enm_Skill", this.SkillUser.RefModelObject, this.SkillUser.EnemyUnitData, this.SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder);

        // The default face is held for the length of the clip the user is now playing, looked up
        // by NowAnimName.
        this.SkillUser.FacialAnimCtrl.PlayMostPriorityAnim(
            DRConstant.FacialAnimType.Default,
            DRFacialAnimationCtrl.MostPriorityRank.Middle,
            this.SkillUser.AnimCtrl.RefAnim[this.SkillUser.AnimCtrl.NowAnimName].length
        );

        // A coop parent also starts the coop start animation on every coop member.
        if (this.SkillUser.IsCoopParent)
        {
            this.PlayAllCoopMemberAnim(DRConstant.AnimType.SkillStartEnemyCoop);
        }
    }

    /// <summary>
    /// 送信エフェクトを生成する.
    /// </summary>
    private void CreateSendEffect()
    {

        // Counter skills pass no time group to the effect instead of EnemyUnit.
        DRTime.Group? timeGroup = DRTime.Group.EnemyUnit;
        if (this.SkillUser.IsUseCounterSkill)
        {
            timeGroup = null;
        }

        DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverSendNormal);
        // The rotation of 360 minus x tilts the effect by the negative of the enemy rotation's X
        // angle.
        effect.Setup(
            timeGroup,
            this.SkillUserTransform,
            this.SkillUserTransform.position,
            Quaternion.Euler(new Vector3(360 - DRConstant.EnemyRotation.eulerAngles.x, 0, 0))
        );
        // Static skills draw on the 3D foreground layer; other skills use the enemy attack effect
        // layer for bosses.
        effect.SetLayer(this.IsStaticSkill ? DRConstant.Layer3DForeground : DRConstant.Layer.EnemyAttackNormalEffectOnBoss);
        // Particle start size follows the user's unit size through GetEffectSize.
        effect.SetParticleStartSize(this.GetEffectSize(this.SkillUser.EnemyUnitData.Size));
        effect.Play(false);
        SysGame.Sound.PlaySE("SE_Btl_Skill_Heal", effect.Effect);
    }

    /// <summary>
    /// 被エフェクトを生成する.
    /// </summary>
    private void CreateReceiveEffect(int[] val = null)
    {
        // Reads TargetList, so it must run after SelectTarget. With val null, each heal amount is
        // computed and stored in RecoverValue. With val given, val[i] goes to TakeDamageSkill as
        // is, targets past its end get 0, and RecoverValue is not touched.
        UIPanel canvasPanel = DRBattleUtility.Inst.Ref2DDefaultUIPanel;
        UIPanel canvasForegroundPanel = DRBattleUtility.Inst.Ref2DForegroundUIPanel;
        Transform canvasForegroundObj = DRBattleUtility.Inst.RefTemp2DForegroundObj.transform;

        SysGame.Sound.PlaySE("SE_Btl_Skill_Heal_FX");

        if (val == null)
            this.RecoverValue = new int[this.TargetList.Count];

        for (int i = 0; i < this.TargetList.Count; ++i)
        {
            if (this.TargetList[i] == null)
                continue;

            // The cast requires each entry to be a DREnemyCtrlBase.
            DREnemyCtrlBase enemyCtrl = (DREnemyCtrlBase)this.TargetList[i];
            DRTime.Group? timeGroup = DRTime.Group.EnemyUnit;
            if (this.SkillUser.IsUseCounterSkill)
            {
                timeGroup = null;
            }

            DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverReceive);
            effect.Setup(
                timeGroup,
                enemyCtrl.MyTransform,
                enemyCtrl.MyTransform.position,
                Quaternion.Euler(new Vector3(360 - DRConstant.EnemyRotation.eulerAngles.x, 0, 0))
            );
            effect.SetLayer(this.IsStaticSkill ? DRConstant.Layer3DForeground : DRConstant.Layer.EnemyAttackNormalEffectOnBoss);
            effect.SetParticleStartSize(this.GetEffectSize(enemyCtrl.EnemyUnitData.Size));
            effect.Play(false);

            if (val == null)
            {
                // Coop parents use the coop formula, which also takes the current coop member
                // count; both formulas take the target's MaxHp.
                this.RecoverValue[i] = this.SkillUser.IsCoopParent ? DRDamageUtility.EnemyCoopSkillRecovery(this.SkillHealData, enemyCtrl.MaxHp, DREnemyManager.Inst.GetNowCoopMemberCount()) : DRDamageUtility.EnemySkillRecovery(this.SkillHealData, enemyCtrl.MaxHp);

                // TakeDamageSkill takes damage, so the heal is negated: a heal of 200 is passed as
                // -200.
                enemyCtrl.TakeDamageSkill(-this.RecoverValue[i], false);
            }
            else
            {
                enemyCtrl.TakeDamageSkill(i < val.Length ? val[i] : 0, false);
            }

            // During a static skill the target ignores time scale, and its model and HP slider
            // move to the foreground; Finish moves the slider back.
            if (this.IsStaticSkill)
            {
                enemyCtrl.IsIgnoreTimeScale = true;

                this.SetLayer(enemyCtrl.ModelTrans, true);
                enemyCtrl.HpSlider.SetLayer(canvasForegroundObj, canvasPanel, canvasForegroundPanel);
            }
        }
    }

    /// <summary>
    /// ターゲットを回復する.
    /// </summary>
    protected override void Take()
    {
        this.ItemDropCancel();

        // ターゲットを選ぶ
        this.SelectTarget();

        // Targets are chosen at heal time, after the earlier waits, so enemies hurt or dying in
        // the meantime are counted as they are now.
        this.CreateReceiveEffect();

        DRConstant.AnimType animType = DRConstant.AnimType.SkillInfluencePositive;
        // ターゲット側にアニメーションを再生する
        this.PlaySkillTargetAnim(animType, false);

        for (int i = 0; i < this.TargetList.Count; i++)
        {
            if (this.TargetList[i] == null)
                continue;

            // Each healed target laughs at Low priority for the length of its current clip.
            this.TargetList[i].FacialAnimCtrl.PlayMostPriorityAnim(
                DRConstant.FacialAnimType.Laugh,
                DRFacialAnimationCtrl.MostPriorityRank.Low,
                this.TargetList[i].AnimCtrl.RefAnim[this.TargetList[i].AnimCtrl.NowAnimName].length
            );
        }

        // ActTime resets with the state change, so the 1.5 s end wait starts now.
        this.SetWaitTime(WaitType.SkillEnd);
        this.ActTime = 0;
        this.State = SkillEndState;
    }

    /// <summary>
    /// 終了する.
    /// </summary>
    protected override void Finish()
    {
        // Reverses the HP slider move made in CreateReceiveEffect: each slider goes back under the
        // HP slider parent with the two panels swapped.
        if (this.IsStaticSkill)
        {
            UIPanel canvasForegroundPanel = DRBattleUtility.Inst.Ref2DForegroundUIPanel;
            UIPanel canvasPanel = DRBattleUtility.Inst.Ref2DDefaultUIPanel;
            Transform canvasHPSliderObj = DREnemyManager.Inst.RefHPSliderParentTrans;

            for (int i = 0; i < this.TargetList.Count; i++)
            {
                if (this.TargetList[i] == null)
                    continue;

                DREnemyCtrlBase enemyCtrl = (DREnemyCtrlBase)this.TargetList[i];
                enemyCtrl.HpSlider.SetLayer(canvasHPSliderObj, canvasForegroundPanel, canvasPanel);
            }
        }

        base.Finish();
    }

    /// <summary>
    /// 待ち時間を設定する.
    /// </summary>
    private void SetWaitTime(WaitType type)
    {
        // Sets WaitTime only; callers reset ActTime themselves.
        switch (type)
        {
            case WaitType.InStartAnim:
                this.WaitTime = 0.5f;
                break;
            case WaitType.InReceiveEffect:
                this.WaitTime = 1.0f;
                break;
            case WaitType.SkillEnd:
                this.WaitTime = 1.5f;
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
        // Base setup runs first; the heal data is then kept for target counts, motion and the heal
        // formulas.
        this.SkillHealData = skill as DRData.DRDataActiveSkillActionEnemyHeal;
    }

    /// <summary>
    /// 初期化する.
    /// 再開時は実行しない.
    /// </summary>
    /// <param name="isResume">再開かどうか</param>
    public override void Initialize(bool isResume = false)
    {
        // The start animation begins here, and the 0.5 s wait covers it before the send effect.
        this.PlayAnimation();
        this.SetWaitTime(WaitType.InStartAnim);
    }

    #endregion Inherits DRSkillBase
}
