/*
 * Runs the opening of a player skill as a per-frame state machine. One of the Setting overloads
 * first picks the normal or super action, rolls for a critical and fixes the wait time. Update
 * then goes through five states. State 0 moves the user into place and shows the label and cut-in.
 * State 1 waits for that move to end. State 2 plays the start effect after 0.5 s. State 3 spawns
 * the skill-type prefab or summon prefab after WaitTime, configures it and queues enemy counter
 * skills. State 4 waits until that object is gone, then hands off to the enemy counter or
 * broadcasts the finish and destroys itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DRData;
public class DRPlayerSkillStart : DRPlayerSkillBase {
	#region SerializeField members.
	[SerializeField] private GameObject RefDamagePf;
	[SerializeField] private GameObject RefRecoverPf;
	[SerializeField] private GameObject RefShieldPf;
	[SerializeField] private GameObject RefShotChangePf;
	[SerializeField] private GameObject RefSpeedDownPf;
	[SerializeField] private GameObject RefRecoverShotTime;
	[SerializeField] private GameObject RefChargeSkillPf;
	[SerializeField] private GameObject RefPowerUpPf;
	[SerializeField] private GameObject RefEnemySkillCancelPf;
	[SerializeField] private GameObject RefEnemyDefenseDownPf;
	[SerializeField] private GameObject RefShotConversionPf;
	[SerializeField] private GameObject RefFlyingAttackPf;
	[SerializeField] private GameObject RefStealPf;
	[SerializeField] private GameObject RefUnbindPf;
	[SerializeField] private GameObject RefUnbindTimePf;
	[SerializeField] private GameObject RefUnisonPf;
	[SerializeField] private GameObject RefBarrierBreakPf;
	[SerializeField] private GameObject RefCancelIncreaseWaitTimePf;
	[SerializeField] private GameObject RefCancelSlowPlayerPf;
	[SerializeField] private GameObject RefCancelDecreaseShotChangeTimePf;	// ストッパースキルの演出
	[SerializeField] private GameObject RefElementCounterShieldPf;
	[SerializeField] private GameObject RefInstantDeathPf;					// 問答無用の演出
	[SerializeField] private GameObject RefLabelPf;
	[SerializeField] private GameObject RefSkillStartSpritePf;
	[SerializeField] private string RefSkillCriticalName;

    #endregion
    #region Private Member Fields.
    /// <summary>
    /// The spawned skill object. State 4 ends the sequence once it reads null, which happens after
    /// the skill component destroys it. OnDestroy removes it if this behaviour goes first.
    /// </summary>
    private GameObject SkillObj;
	private UILabel SkillNameLabelObj;
	private GameObject SkillStartSpriteObj;
	/// <summary>
	/// Set only when a summon prefab was spawned in state 3. It drives the timed hiding of the
	/// battle UI in state 4 and the god-skill sound reset.
	/// </summary>
	private bool IsSummon = false;
	/// <summary>
	/// Copied from the summon data. It picks the shorter summon timings in state 4: 0.1 s and 5.4 s
	/// instead of 1.1 s and 7.4 s.
	/// </summary>
	private bool IsDisableImage = false;
	/// <summary>
	/// Summon UI phase: 0 waits to hide the battle layers, 1 waits to restore them, and -1 means
	/// both steps are done.
	/// </summary>
	private int SummonState;
	private DRPlayerManager PlayerManager;
	/// <summary>
	/// True when at least one enemy react skill was queued. State 4 then passes this object to the
	/// enemy manager instead of destroying it.
	/// </summary>
	private bool IsEnemyCounterSkill;
	private String SkillLabelName;
	/// <summary>
	/// Reset at the start of state 0 and set by MoveCenterPosition for unison skills.
	/// </summary>
	private bool IsUnison;
    #endregion

    #region mono
    private void Update()
    {
        switch (State)
        {
            case 0:
                // SkillUser is filled in by base.Setting, so the machine stays in state 0 until a
                // Setting overload has run.
                if (SkillUser == null)
                {
                    return;
                }
                // Must be cleared before MoveCenterPosition, which is the only place that sets it.
                IsUnison = false;
                MoveCenterPosition();
                // A unison skill has already moved the other units with its own settings inside
                // MoveCenterPosition. The sub units and the default move are therefore skipped for
                // it.
                if (!IsUnison)
                {
                    PlayerManager.ShowSubUnits(SkillData.SubUnits);
                    PlayerManager.MoveOtherUnit(true, SkillUser);
                }
                CreateSkillLabel();
                State++;
                break;
            case 1:
                if (SkillUser == null)
                {
                    return;
                }
                // Waits for the move started by GoToSkillTriggerPosition in state 0 to finish.
                if (!SkillUser.IsSkillTriggerMoveEnd)
                {
                    return;
                }
                State++;
                MoveWaitingUnitForward();
                break;
            // スキルカットインからスキルオブジェの生成までの時間待ち.
            case 2:
                ActTime += Time.deltaTime;
                if (ActTime >= 0.5f)
                {
                    CreateEffect();
                    PlayAnimation();
                    // 次の処理へ.
                    ActTime = 0.0f;
                    State++;
                }
                break;
            // スキルパーティクル生成後、一定時間経過後Destroyまでの待ち時間.
            case 3:
                ActTime += Time.deltaTime;
                // WaitTime is 1.0 s, set by SetWaitTime. ActTime was reset to 0 at the end of
                // state 2.
                if (ActTime >= WaitTime)
                {
                    var skillActionPlayer = SkillData;
                    IsSummon = false;
                    // A skill type with no case here leaves SkillObj null, and the check below
                    // treats that as having no skill object.
                    switch (skillActionPlayer.Type)
                    {
                        case global::DRData.EPlayerSkillType.Damage:
                            var acInfo = skillActionPlayer as DRDataActiveSkillActionPlayerDamage;
                            if (acInfo.IsSummon)
                            {
                                // Pads the summon ID to four digits, so ID 12 becomes the prefab
                                // name "0012".
                                var prefabName = acInfo.SummonID.Value.ToString("D4");
                                GameObject summonPf = DRAssetBundlePrefabStockManager.Inst.GetSummonPrefab(prefabName);
                                if (summonPf != null)
                                {
                                    SkillObj = DRUtility.Instantiate(summonPf, PlayerManager.RefSkill3DParent.transform);
                                }
                                else
                                {
                                    // With no summon prefab, the machine jumps to state 4 while
                                    // SkillObj is null. The sequence then ends on the next frame
                                    // without SettingEnemyReactData being called.
                                    State++;
                                    return;
                                }
                                SkillObj.SetActive(true);
                                IsSummon = true;
                                IsDisableImage = acInfo.DisableSummonImage;
                                SummonState = 0;

                                // Summon prefabs get their skill components added at runtime and
                                // are configured right here. This is why the generic Setting call
                                // below is skipped when IsSummon is true.
                                var chainSkillCtrl = SkillObj.AddComponent<DRPlayerChainSkillCtrl>();
                                var skillComponent = SkillObj.AddComponent<DRPlayerSkillDamage>();

                                skillComponent.Setting(skillActionPlayer, SkillUser, IsCritical, IsBattleItemSkill, IsSkipSkillAttackVoice);

                                // Turns god-skill sound mode on. SettingEnemyReactData switches it
                                // off again in this same frame.
                                SysGame.Sound.SetActiveGodSkill(true);
                            }
                            else
                            {
                                SkillObj = DRUtility.Instantiate(RefDamagePf, PlayerManager.RefSkill3DParent.transform);
                            }
                            break;
                        case global::DRData.EPlayerSkillType.Recover:
                            SkillObj = DRUtility.Instantiate(RefRecoverPf, PlayerManager.RefSkill3DParent.transform);
                            break;
                        case global::DRData.EPlayerSkillType.Shield:
                            SkillObj = DRUtility.Instantiate(RefShieldPf, PlayerManager.RefSkill3DParent.transform);
                            break;
                        case global::DRData.EPlayerSkillType.ReinforceAttack:
                            SkillObj = DRUtility.Instantiate(RefPowerUpPf, PlayerManager.RefSkill3DParent.transform);
                            break;
                        case global::DRData.EPlayerSkillType.ShotChange:
                            SkillObj = DRUtility.Instantiate(RefShotChangePf, PlayerManager.RefSkill3DParent.transform);
                            break;
                        case global::DRData.EPlayerSkillType.RecoverShotTime:
                            SkillObj = DRUtility.Instantiate(RefRecoverShotTime, PlayerManager.RefSkill3DParent.transform);
                            break;
                        case global::DRData.EPlayerSkillType.BreakSkillTime:
                            SkillObj = DRUtility.Instantiate(RefEnemySkillCancelPf, PlayerManager.RefSkill3DParent.transform);
                            break;
                        case global::DRData.EPlayerSkillType.ChargeSkill:
                            SkillObj = DRUtility.Instantiate(RefChargeSkillPf, PlayerManager.RefSkill3DParent.transform);
                            break;
                        case global::DRData.EPlayerSkillType.ReducedDefenseHalf:
                            SkillObj = DRUtility.Instantiate(RefEnemyDefenseDownPf, PlayerManager.RefSkill3DParent.transform);
                            break;
                        case global::DRData.EPlayerSkillType.ShotConversion:
                            SkillObj = DRUtility.Instantiate(RefShotConversionPf, PlayerManager.RefSkill3DParent.transform);
                            break;
                        case global::DRData.EPlayerSkillType.FlyingAttack:
                            SkillObj = DRUtility.Instantiate(RefFlyingAttackPf, PlayerManager.RefSkill3DParent.transform);
                            break;
                        case global::DRData.EPlayerSkillType.Steal:
                            SkillObj = DRUtility.Instantiate(RefStealPf, PlayerManager.RefSkill3DParent.transform);
                            break;
                        case global::DRData.EPlayerSkillType.Unbind:
                            SkillObj = DRUtility.Instantiate(RefUnbindPf, PlayerManager.RefSkill3DParent.transform);
                            break;
                        case global::DRData.EPlayerSkillType.UnbindTime:
                            SkillObj = DRUtility.Instantiate(RefUnbindTimePf, PlayerManager.RefSkill3DParent.transform);
                            break;
                        case global::DRData.EPlayerSkillType.Unison:
                            SkillObj = DRUtility.Instantiate(RefUnisonPf, PlayerManager.RefSkill3DParent.transform);
                            break;
                        case global::DRData.EPlayerSkillType.BarrierBreak:
                            SkillObj = DRUtility.Instantiate(RefBarrierBreakPf, PlayerManager.RefSkill3DParent.transform);
                            break;
                        case global::DRData.EPlayerSkillType.CancelIncreaseWaitTime:
                            SkillObj = DRUtility.Instantiate(RefCancelIncreaseWaitTimePf, PlayerManager.RefSkill3DParent.transform);
                            break;
                        case global::DRData.EPlayerSkillType.CancelSlowPlayer:
                            SkillObj = DRUtility.Instantiate(RefCancelSlowPlayerPf, PlayerManager.RefSkill3DParent.transform);
                            break;
                        case global::DRData.EPlayerSkillType.CancelDecreaseShotChangeTime:
                            SkillObj = DRUtility.Instantiate(RefCancelDecreaseShotChangeTimePf, PlayerManager.RefSkill3DParent.transform);
                            break;
                        case global::DRData.EPlayerSkillType.ElementCounterShield:
                            SkillObj = DRUtility.Instantiate(RefElementCounterShieldPf, PlayerManager.RefSkill3DParent.transform);
                            break;
                        case global::DRData.EPlayerSkillType.InstantDeath:
                            SkillObj = DRUtility.Instantiate(RefInstantDeathPf, PlayerManager.RefSkill3DParent.transform);
                            break;
                    }

                    // スキルオブジェが存在しない場合は次の処理へ進める.
                    if (SkillObj == null) {
                        State++;
                        return;
                    }

                    if (!IsSummon)
                    {
                        // Standard prefabs must already carry a component derived from
                        // DRPlayerSkillBase, otherwise the Setting call throws.
                        var skillComponent = SkillObj.GetComponent<DRPlayerSkillBase>();

                        skillComponent.Setting(skillActionPlayer, SkillUser, IsCritical, IsBattleItemSkill, IsSkipSkillAttackVoice);
                    }

                    // はじき処理に使用する.
                    SettingEnemyReactData();

                    // 次の処理へ.
                    ActTime = 0.0f;
                    State++;
                }
                break;
            // エフェクトを出している時間待ち.
            case 4:
                // Summon timing is measured from the end of state 3. With the image shown, the
                // battle UI is hidden at 1.1 s and restored at 7.4 s.
                if (IsSummon)
                {
                    ActTime += Time.deltaTime;
                    if (SummonState == 0 && (IsDisableImage ? ActTime >= 0.1f : ActTime >= 1.1f))
                    {
                        SetActiveUseGodSkill(false);
                        SummonState = 1;
                    }
                    else if (SummonState == 1 && (IsDisableImage ? ActTime >= 5.4f : ActTime >= 7.4f))
                    {
                        SetActiveUseGodSkill(true);
                        SummonState = -1;
                    }
                }
                // スキルオブジェが存在しなくなったら自分を削除.
                if (SkillObj == null)
                {
                    // SkillUser is read without a null check, so the user must still exist when
                    // the skill object disappears.
                    if (SkillUser.UnitData.DownAfterAS)
                    {
                        SkillUser.FallForward();
                    }
                    // With counters queued, this object stays alive for the enemy manager and only
                    // the start sprite is removed.
                    if (IsEnemyCounterSkill)
                    {
                        // はじき処理
                        DREnemyManager.Inst.StartCounterSkill(gameObject);
                        Destroy(SkillStartSpriteObj);
                    }
                    else
                    {
                        DRBattleUtility.Inst.BroadcastMessageForControllers("OnPlayerSkillFinished", SendMessageOptions.DontRequireReceiver);
                        Destroy(SkillStartSpriteObj);
                        Destroy(gameObject);
                    }
                    // No case handles state 5, so Update does nothing once the sequence has been
                    // handed off.
                    State++;
                }
                break;
        }
    }

    // (コンポーネント破棄前) スキルオブジェクトの破壊.
    private void OnDestroy()
    {
        // Unity's overloaded null check makes this false for an object that has already been
        // destroyed, so Destroy is not called twice.
        if (SkillObj != null)
        {
            Destroy(SkillObj);
            SkillObj = null;
        }
    }

    #endregion mono

    #region private function

    // クリティカル判定
    private void SetIsCritical(DRDataActiveSkillPlayer skill, DRCharacterCtrlBase user)
    {
        // A summon super action is always critical. Otherwise the quest flag can force a
        // non-critical result, or the roll is made.
        var action = skill.SuperAction;
        if (action != null &&
            action.Type == global::DRData.EPlayerSkillType.Damage)
        {
            var act = (DRDataActiveSkillActionPlayerDamage)action;
            if (act != null && act.IsSummon == true)
            {
                IsCritical = true;
                return;
            }
        }

        if (DRPhaseManager.Inst.QuestData.IsPlayerSkillNotCritical)
        {
            IsCritical = false;
        }
        else
        {
            // Example: a rise probability of 0.15 gives riseProb 15. Random.Range(0, 100) returns
            // 0 to 99, so the skill is critical when the roll is below 25, which is a 25% chance.
            float riseProb = ((DRPlayerCtrl)user).ReceivedSkillEffect.SkillSuperRiseProbability * 100f;
            int nowProb = UnityEngine.Random.Range(0, 100);
            IsCritical = nowProb < 10f + riseProb;
        }
    }

    // アニメーション再生
    private void PlayAnimation()
    {
        // Only critical starts play the critical animation and voice.
        if (!IsCritical) return;

        // Units with any SuperSkillCutin voice entry skip both the animation and this voice call.
        if (SkillUser.UnitData.PlayerUnitBase.GetVoiceList(DRData.EVoiceType.SuperSkillCutin).Count > 0) return;

        PlaySkillUserAnim(DRConstant.AnimType.SkillStartCritical, false);
        SysGame.Sound.PlayVoicePlayer(global::DRData.EVoiceType.SuperSkillCutin, "VO_Ply_Skill_Start_Super", SkillUser.Model, SkillUser.UnitData);
    }

    // エフェクトを出す.
    private void CreateEffect()
    {
        // A pooled effect, critical or normal, is placed at the user and parented to the user's
        // transform. Its sound effect follows the same critical choice.
        var recycle = DRObjectRecycleManager.Inst.GetSkillEffect(IsCritical ? DRObjectRecycleManager.SkillEffectID.SkillStartCritical : DRObjectRecycleManager.SkillEffectID.SkillStartNormal);
        recycle.Setup(DRTime.Group.PlayerUnit, SkillUser.MyTransform, SkillUser.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
        recycle.SetLayer(DRConstant.Layer3DMiddle);
        recycle.Play();

        if (IsCritical)
        {
            SysGame.Sound.PlaySE("SE_Btl_Skill_Invoke_Super", recycle.Effect, 0.0f);
        } else
        {
            SysGame.Sound.PlaySE("SE_Btl_Skill_Invoke_Normal", recycle.Effect, 0.0f);
        }
    }

    // ユニットを動かす(物理攻撃(決め台詞は例外)ではない場合).
    private void MoveCenterPosition()
    {
        if (SkillUser.IsLying)
        {
            SkillUser.ResetPlayerRotationAndShadow();
        }
        PlayerManager.SkillTriggerUnitActivePlayer(SkillUser);

        // Despite its name, this variable holds the user's flying-attack data, which takes
        // priority over unison data below.
        var recoverShotTimeSkill = SkillUser.FlyingAttackSkillData();
        if (recoverShotTimeSkill != null && recoverShotTimeSkill.Type == DRData.EPlayerSkillType.FlyingAttack)
        {
            if (recoverShotTimeSkill.IsUnison)
            {
                // Unison flying attacks go to the column x for the user's sort order, keep their
                // height and go to z = -7.
                SkillUser.GoToSkillTriggerPosition(new Vector3(DRConstant.PlayerUnitPosX[SkillUser.NowSortOrder], SkillUser.PlayerObjTrans.localPosition.y, -7f), 0f, 0f);
            }
            else if (recoverShotTimeSkill.IsFixed)
            {
                SkillUser.GoToSkillTriggerPosition(recoverShotTimeSkill.Destination, 0, 0);
            }
            else if (recoverShotTimeSkill.StartPosition != null)
            {
                // Compared before the teleport on the next line, because the teleport overwrites
                // localPosition. A unit already at DstPosition just waits instead of moving again.
                var isCurrentPosition = SkillUser.MyTransform.localPosition == recoverShotTimeSkill.DstPosition.Value;
                SkillUser.MyTransform.localPosition = recoverShotTimeSkill.StartPosition.Value;
                if (isCurrentPosition)
                {
                    SkillUser.WaitForFlyingAttack();

                }
                else
                {
                    SkillUser.GoToSkillTriggerPosition(recoverShotTimeSkill.DstPosition.Value, 0f, recoverShotTimeSkill.EntrySpeed);
                }
            }
            else
            {
                SkillUser.GoToSkillTriggerPosition();
            }
        }
        else
        {
            var unisonSkill = SkillUser.UnisonSkillData();
            if (unisonSkill != null && unisonSkill.Type == DRData.EPlayerSkillType.Unison)
            {
                // The unison settings are computed first, so SkillUser.UnisonSettigs can supply
                // the user's position and angle and the other units' moves.
                var dicSettings = unisonSkill.UnisonUnitSettings(SkillUser);
                IsUnison = true;
                SkillUser.GoToSkillTriggerPosition(SkillUser.UnisonSettigs.Position, SkillUser.UnisonSettigs.Angle, 0f);
                PlayerManager.MoveOtherUnitForward(SkillUser, dicSettings);
            }
            else
            {
                SkillUser.GoToSkillTriggerPosition();
            }
        }
    }

    // ユニットを前に出す
    private void MoveWaitingUnitForward()
    {
        var recoverShotTimeSkill = SkillUser.FlyingAttackSkillData();
        if (recoverShotTimeSkill != null && recoverShotTimeSkill.Type == DRData.EPlayerSkillType.FlyingAttack)
        {
            // Only injured or unison flying attacks move the waiting units forward, and they do so
            // once the trigger move has ended.
            if (recoverShotTimeSkill.IsInjured || recoverShotTimeSkill.IsUnison)
            {
                PlayerManager.MoveOtherUnitForward(SkillUser);
            }
        }
    }

    // 位置合わせ中のラベル表示
    private void CreateSkillLabel()
    {
        // The start sprite sits 50 units below the parent's centre. A critical start swaps in the
        // sprite named by RefSkillCriticalName.
        var ins = Create(DrawPlace.Draw2DForeground, RefSkillStartSpritePf, PlayerManager.RefSkill2DParent.transform, Side.None);

        if (IsCritical)
        {
            var sprite = ins.GetComponentInChildren<UISprite>();
            sprite.spriteName = RefSkillCriticalName;
        }
        ins.transform.localPosition = new Vector3(0, -50, 0);

        SkillStartSpriteObj = ins;
        IsSkipSkillAttackVoice = false;

        // The cast requires the current phase controller to be a DRActivePhaseCtrl, otherwise it
        // throws.
        var skillCutin = ((DRActivePhaseCtrl)DRPhaseManager.Inst.NowPhaseCtrl).SkillCutin;
        if (skillCutin != null)
        {
            skillCutin.ChangeCutinLabelName(SkillUser.NowSortOrder, SkillLabelName);
            // The cut-in sound effect is delayed by 0.4 s. PlayCutin's result decides whether the
            // skill components spawned in state 3 skip their attack voice.
            Invoke(nameof(PlayCutinSE), 0.4f);
            IsSkipSkillAttackVoice = skillCutin.PlayCutin(SkillUser.NowSortOrder, IsCritical);
        }

    }
    
    // SE鳴らすだけ
    private void PlayCutinSE()
    {
        SysGame.Sound.PlaySE("SE_Btl_UI_SkillCutin", null);
    }

    /// <summary>
    /// A fixed 1.0 s between the start effect and spawning the skill object.
    /// </summary>
    private void SetWaitTime()
    {
        // 今スキル終了までの時間を設定.
        WaitTime = 1.0f;
    }

    /// <summary>
    /// Hides or shows the shot, item, enemy HP, counter, shield-icon, defense-down, venom and
    /// deadline layers during a summon.
    /// </summary>
    private void SetActiveUseGodSkill(bool isActive)
    {
        var bUtil = DRBattleUtility.Inst;
        var eManager = DREnemyManager.Inst;
        // 使用者は半透明+塗りつぶしなので、表示は消さない.
        // 非使用時は消し飛ばす
        if (!isActive)
        {
            // Shots are cleared before their parents are hidden, so none remain when the layers
            // return.
            bUtil.ClearAllShots();
        }
        bUtil.RefShotEffectTrans.gameObject.SetActive(isActive);
        bUtil.RefShotParentTrans.gameObject.SetActive(isActive);
        bUtil.RefShotHitParentTrans.gameObject.SetActive(isActive);
        bUtil.RefItemParentTrans.gameObject.SetActive(isActive);
        bUtil.RefTemp2DDefaultObj.SetActive(isActive);
        bUtil.RefTemp2DMiddleObj.SetActive(isActive);
        DRShieldSkillManager.Inst.SetActiveEnemyIcon(isActive);

        eManager.RefHPSliderParentTrans.gameObject.SetActive(isActive);
        eManager.RefSkillCountersParentTrans.gameObject.SetActive(isActive);
        DRDefenseDownSkillManager.Inst.SetActive(isActive);
        if (DRPlayerPenaltyManager.Inst.PenaltyVenomObj != null)
        {
            DRPlayerPenaltyManager.Inst.PenaltyVenomObj.SetActive(isActive);
        }
        DRBGCtrl.Inst.SetDeadlineActive(isActive);
    }

    private void SettingEnemyReactData()
    {
        if (IsSummon)
        {
            SysGame.Sound.SetActiveGodSkill(false);
        }

        // The queue is rebuilt for every skill, so counters from an earlier skill never carry
        // over.
        DREnemyManager.Inst.InvocationCounterSkillMemberQueue.Clear();

        // 反応系スキルを調べて、登録しておく.
        var counters = new List<DREnemyCtrlBase>(DREnemyManager.Inst.WaveInfo.CounterInfos);
        for (int i = 0; i < counters.Count; ++i)
        {
            if (counters[i].InstanceData.Hp <= 0)
            {
                // ここで撃墜されてたら処理しない.
                continue;
            }
            // Each enemy reports which of its react skills this action and the user's element can
            // trigger. Each one found becomes its own queue entry.
            var counterList = counters[i].CheckInvocationPossibleReactSkill(SkillData, SkillUser.UnitData.Element);
            if (counterList == null || counterList.Count == 0)
            {
                continue;
            }
            for (int j = 0; j < counterList.Count; ++j)
            {
                var counterEnemyData = new DREnemyManager.SkillCounterEnemyData();
                counterEnemyData.ctrl = counters[i];
                counterEnemyData.counterData = counterList[j];
                counterEnemyData.targetUser = SkillUser;
                counterEnemyData.targetUserActionData = SkillData;
                DREnemyManager.Inst.InvocationCounterSkillMemberQueue.Add(counterEnemyData);
            }
        }
        IsEnemyCounterSkill = DREnemyManager.Inst.InvocationCounterSkillMemberQueue.Count > 0;
    }

    #endregion private function

    #region public function
    public void Setting(DRDataActiveSkillPlayer activeSkill, DRCharacterCtrlBase user)
    {
        PlayerManager = DRPlayerManager.Inst;
        SkillLabelName = activeSkill.Name;
        // The critical roll must come first because it picks between SuperAction and Action.
        SetIsCritical(activeSkill, user);

        var action = this.IsCritical ? activeSkill.SuperAction : activeSkill.Action;

        if (activeSkill.Type == EPlayerSkillType.Random)
        {
            // For Random skills the label shows the name of the skill that Action.ID points to,
            // even when the super action was chosen.
            SkillLabelName = DRData.DRDataManager.Instance.SkillManager.GetPlayerActiveSkill(activeSkill.Action.ID).Name;
        }

        // A missing action, including a critical roll with no SuperAction, destroys this object
        // before any state runs.
        if (action == null)
        {
            // データが見つかんない時は帰ります
            Destroy(gameObject);
            return;
        }

        base.Setting(action, user, IsCritical, isBattleItemSkill: false, isSkipSkillAttackVoice: false);

        SetWaitTime();
    }

    /// <summary>
    /// Battle items never roll a critical and pass isBattleItemSkill true to the base.
    /// </summary>
    public void Setting(DRDataBattleItem battleItemData, DRCharacterCtrlBase user)
    {
        PlayerManager = DRPlayerManager.Inst;
        SkillLabelName = battleItemData.Name;

        // 戦闘アイテムはクリティカル、チェインの対象外としたいので.
        IsCritical = false;

        var action = battleItemData.Skill.Action;

        if (action == null)
        {
            // データが見つかんない時は帰ります
            Destroy(gameObject);
            return;
        }

        base.Setting(action, user, IsCritical, isBattleItemSkill: true, isSkipSkillAttackVoice: false);

        SetWaitTime();
    }

    #endregion public function
}
