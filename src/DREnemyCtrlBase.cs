/*
 * Runs one enemy in battle: its setup, how it picks and times its actions, the damage it takes,
 * its HP partitions, its drops and its death. Init fills in the battle data, selects the first
 * ability division and starts loading the model. OnGenerateFinished then builds the HP bar and
 * partition lines and sets IsLoadedModel; until then Update does nothing. SetBattleAbility picks
 * an action from UseAbilityList through the lot manager, and a chosen skill then goes through
 * SetupSkill, SubSkillDelay, StartEnemySkill and finally SkillReset, SkillCancel or
 * FinishEnemySkill, all sharing UseSkill, IsWaitSkill and IsCanSetBattleAbility. TakeDamage and
 * TakeDamageSkill lower InstanceData.Hp, let CheckHitPointPartition switch the ability division
 * when a threshold is passed, and call Dead once HP reaches zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DRData;

/// <summary>
/// Base controller for battle enemies. Subclasses can hook in through the virtual members (PushCmd,
/// Dead, Init, InstallSkill, CreateShootbacks, ProcShotWhenBreak and the phase callbacks); the
/// DRLesserEnemyCtrl cast in SetBattleAbility is the only place where a subclass type changes the
/// behaviour.
/// </summary>
public class DREnemyCtrlBase : DRCharacterCtrlBase
{	
	/// <summary>
	/// When true, and the tutorials are not all finished, skill-wait, skill-finish and take-damage
	/// events are broadcast to the scene root.
	/// </summary>
	public bool IsEventCallBroadCast;
	public bool IsInvincible;
	/// <summary>
	/// Read by CheckInvincible only when its isBarrierCheck argument is true, so InstantDeath
	/// (which passes false) gets through a barrier while IsInvincible still blocks it.
	/// </summary>
	public bool IsInvincibleByBarrier;

	#region DataPropaty
	/// <summary>
	/// Set in Init from the battle info passed in; EnemyUnitData is its EnemyUnit master data.
	/// </summary>
	public DREnemyBattleInfo EnemyBattleInfo { get; protected set; }
	public DRDataEnemyUnit EnemyUnitData { get; protected set; }
	public DREnemyInstanceData InstanceData { get; protected set; }
    public GameObject RefSkillDelaySpriteObj { get; set; }

    /// <summary>
    /// True while a skill is armed and its timer should run. SubSkillDelay does nothing while this
    /// is false, and StartEnemySkill clears it when the timer ends.
    /// </summary>
    public bool IsWaitSkill { get; protected set; }
	/// <summary> 使用するスキル </summary>
	public DRDataActiveSkillEnemy UseSkill { get; set; }

    /// <summary>
    /// Set true by StartCounterSkill and false by StartEnemySkill, so it tells which of the two
    /// started the current skill presentation.
    /// </summary>
    public bool IsUseCounterSkill { get; set; }

    /// <summary> HPバー </summary>
    public GameObject RefHpSlider { get; set; }
	/// <summary> 最大 </summary>
	public int MaxHp { get; protected set; }
    /// <summary> 被ダメージによる頂点色点滅を行うかどうか </summary>
    public bool IsWhileDispDmgVtx { get; protected set; }
    /// <summary> 被ダメージによる頂点色の変化倍率 </summary>
    public float NowDmgVtxColorScalar { get; protected set; }
    /// <summary> スキル溜め時に頂点色点滅を行うかどうか </summary>
    public bool IsSkillWaitDmgVtx { get; protected set; }
    /// <summary> スキル溜め時の頂点色の変化倍率 </summary>
    public float NowSkillWaitColorScalar { get; protected set; }
    /// <summary> 敵の召喚を行なったかどうか </summary>
    public bool IsCallSupportEnemy { get; protected set; }
    /// <summary> 属性 </summary>
    public EElement Element { get; protected set; }
    /// <summary> ヒットしたときに生成するアイテム情報 </summary>
    public List<DREnemyHitItemCtrlData> HitItemCtrlDatas { get; protected set; }
	/// <summary> ユニットをドロップするかどうか </summary>
	public bool IsCanDropUnit { get; set; }
	public bool IsCanDropItem { get; set; }
    public bool IsCanFever { get; set; }
    public bool IsWhileFeverWait { get; set; }
    public bool IsCanCallHelper { get; set; }
    public bool IsWhileHelperWait { get; set; }
	/// <summary> 協力させるスキルか </summary>
	public bool IsCoopMember { get; private set; }
	/// <summary>
	/// Marks the enemy whose timer drives a cooperative skill. SetupSkill sets it through
	/// SelectCoopMember(true), and FinishEnemySkill uses it to reset the whole cooperating group.
	/// </summary>
	public bool IsCoopParent { get; private set; }
	/// <summary> 出現地点 </summary>
	public int[] PlaceID { get; private set; }
	/// <summary> 死亡時に再生する専用モーション </summary>
	public DRConstant.AnimType DieAnimType { get; protected set; }
    public GameObject RefModelObject { get; protected set; }
    /// <summary> スキルが発動するまでにかかる時間 </summary>
    public float SkillWaitTime { get; protected set; }
    /// <summary>
    /// Full length of the current wait, used as the divisor for the icon fill ratio.
    /// SetSkillWaitTime keeps it at 1 when the wait is zero or negative, so the ratio never divides
    /// by zero.
    /// </summary>
    public float SkillWaitTimeBase { get; protected set; }
	/// <summary> true: 関係なく効果時間が進行する </summary>
	public bool IsIgnoreTimeScale { get; set; }
	/// <summary> 迎撃スキル(フィーバー)時の専用エフェクト再生用変数 </summary>
	public GameObject FeverAuraEffectObj { get; set; }
	/// <summary> 迎撃スキル(フィーバー)時の専用エフェクト再生用変数 </summary>
	public GameObject FeverSignEffectObj { get; set; }
	/// <summary> 敵の特殊行動用OPエフェクト </summary>
	public DRRecycleEffect SpAttackAuraEffectObj { get; private set; }
	/// <summary> 目的となるZ座標 </summary>
	public float WaveAdvMoveTargetZ { get; set; }
    /// <summary> スキル発動演出 </summary>
    public DREnemySkillStart SkillStart { get; private set; }
	/// <summary> スキルアイコンアニメーション </summary>
	public DREnemySkillIconAnim SkillIconAnim { get; protected set; }
	public DREnemySkillPrevAction SkillPrevAct { get; private set; }
    public bool IsCanSetBattleAbility { get; set; }
    public bool DisableSkill { get; set; }
	
	/// <summary> 敵の敵リスト内での番号 </summary>
	public int MyNumber { get; set; }
	/// <summary> WAVE管理中のボス出現数をカウントするかどうか </summary>
	public bool IsBossHelper { get; set; }
	/// <summary> ボス出現WAVE中の移動直前かどうか </summary>
	public bool IsBossHelperMove { get; set; }
	
	public Vector3 DefaultPos { get; protected set; }
    public bool IsBoss { get; private set; }
    public bool IsFillUp { get; private set; }
    /// <summary> 影の移動不可制限で固定位置に移動させる </summary>
    public DRShadow ShadowSyncPosition { get; private set; }
    /// <summary>
    /// Update returns at once until OnGenerateFinished sets this, so nothing that needs AnimCtrl or
    /// the model transform runs before the model exists.
    /// </summary>
    public bool IsLoadedModel { get; protected set; }
	#endregion

	#region Hppartition
	/// <summary> 体力の割り増し </summary>
	public int[] HitPointPartitionValueList { get; protected set; }
    /// <summary> HPアビリティ区分のアビリティ数 </summary>
    public int[] HPAbilityDivisionCountList { get; protected set; }
	/// <summary> 現在の分割値 </summary>
	public int NowHitPointPartition { get; protected set; }
	/// <summary> 最終の分割値 </summary>
	public int LastHitPointPartition { get; protected set; }
	/// <summary> 体力割り増し点の表示線 </summary>
	public GameObject[] HpPartitionLine { get; protected set; }
	#endregion

	public DREnemyHpSlider HpSlider { get; private set; }
	
	/// <summary> 使用する行動内容を協力内容で取得するかどうか </summary>
	public bool IsCoopBattleAbility { get; protected set; }
	/// <summary> 使用予定のアビリティ行動タイプ </summary>
	public DRConstant.EnemyBattleAbilityType UseBattleAbilityType { get; protected set; }
	/// <summary>
	/// Shot controllers for this enemy. CreateShootbacks and CreatePenaltyShootbacks append to the
	/// list, and CheckHitPointPartition clears it after stopping all firing.
	/// </summary>
	public List<DRShotCtrl> ShotCtrl { get; protected set; }
	public TweenScale HpBreakTweenScale { get; protected set; }
    public bool IsCollision { get; set; }
    public float CollisionCenterY { get; protected set; }
    public float CollisionCenterZ { get; protected set; }
	/// <summary> 使用するアビリティリスト </summary>
	public List<DRDataBattleAbility> UseAbilityList { get; protected set; }
	public List<DRDataGunSet> UseShootBackList { get; protected set; }
    public DREnemyBattleAbilityLotManager BattleAbilityLotManager { get; protected set; }
    /// <summary>
    /// Index into HPAbilityDivisionList of the division in use; set only by
    /// SetUseBattleAbilityList, and read by ResumeSkill to find the division's penalty skill.
    /// </summary>
    public int UseBattleAbilityIndex { get; protected set; }
    /// <summary>
    /// ID of the ability chosen by SetBattleAbility(long); set back to -1 when
    /// SetIsCanSetBattleAbility(true) reopens selection.
    /// </summary>
    public long UseBattleAbilityID { get; protected set; }
    
    #region Debuff
    
    /// <summary>
    /// Starts at 0 in Init and changes only through SetDefenseDownRatio.
    /// </summary>
    public float DefenceDownRatio { get; private set; }

    #endregion
    
    #region
    
    public bool IsCanSpecialAction { get; protected set; }
    public bool IsSpecialActionEnemy { get; protected set; }
    
    #endregion
    
    
    public bool IsMoleBehavior { get; protected set; }
    public bool IsSkillServant { get; protected set; }
    
    /// <summary>
    /// Reads the cached GameObject, which is set in Start and OnGenerateFinished and nulled in
    /// OnDestroy.
    /// </summary>
    public bool IsActiveSelf
    {
	    get { return MyGameObject.activeSelf; }
    }

    public Vector3 CollisionPosition { get; protected set; }

    public bool IsResumeSkillIconAmountPro
    {
	    get { return IsResumeSkillIconAmount; }
    }

    /// <summary>
    /// Set by the ResumeSkill overloads and used once by SetDelaySkill, which restores the saved
    /// fill amount and then clears it.
    /// </summary>
    private bool IsResumeSkillIconAmount;

    /// <summary>
    /// Collision position from the previous play frame; GetCollisionPosition interpolates from here
    /// to CollisionPosition.
    /// </summary>
    public Vector3 LastPosition { get; private set; }
    
	#region Field
	/// <summary>
	/// Counter (react) skills of the current ability division. SetUseBattleAbilityList replaces it
	/// with that division's list, which may be null; the check below then returns an empty result.
	/// </summary>
	private List<DRData.DRDataEnemyReactSkill> EnemyCounterDataList = new List<DRData.DRDataEnemyReactSkill>();
	public int MyInstanceID { get; private set; }
    public string CounterTitleName { get; set; }
    public DREnemySkillElementChange SkillElementChange { get; private set; }
    /// <summary>
    /// While true, both vertex-color flashing coroutines wait, so the target or field flash owns
    /// the model color. The target and field flash routines set it, and their reset methods clear
    /// it.
    /// </summary>
    private bool IsDamageSkillTargetColor = false;

    /// <summary>
    /// One shield slot per element, indexed by element value minus 1. A value of -1 means no
    /// shield; Init fills all six slots with -1.
    /// </summary>
    protected float[] ShieldReduceRatio;
    protected GameObject SkillCancelEffectObj;
    protected GameObject SkillCancelWordObj;

    private GameObject ShadowObj = null;
    private DREnemySpecialActionIconCtrl SpecialActionAnimCtrl;
    private DREnemySpecialActionIconCtrl ReactSkillAnimCtrl;
    private DREnemySpecialActionIconCtrl DangerIconCtrl;
    private DREnemySpecialActionIconCtrl InvalidPenetrateAnimCtrl;
    private Transform SkillIconTrans;
    /// <summary>
    /// Screen-space height added above the enemy for the skill icon; set in OnGenerateFinished from
    /// the unit size.
    /// </summary>
    private float SkillIconAddPosY;

    private GameObject MyGameObject;

    /// <summary>
    /// Particle start size applied to the curse shootback effect in CreatePenaltyShootbacks.
    /// </summary>
    private readonly float CurseShootbackEffectSize = 2.0f;
    #endregion

    #region DamageAmplifyField

    /// <summary>
    /// Set by TriggerEnter and reset by TriggerExit. The coefficients go back to 1 and the owner ID
    /// to 0 when the enemy leaves.
    /// </summary>
    public bool IsInDamageAmplifyField { get; set; }
    public float DamageAmplifyFieldCoefficientAlpha { get; set; }
    public float DamageAmplifyFieldCoefficientBeta { get; set; }
    public int DamageAmplifyFieldOwnerID { get; set; }

    #endregion
    
    #region PenaltySkill

    /// <summary>
    /// Created on demand by AddPlayerShot. Update moves it while the enemy is alive, and
    /// DestroyEffect or OnDestroy despawn it.
    /// </summary>
    private FieldEffect FieldCircleEffect;

    #endregion
    
    /// <summary> スキップ、自爆等でスキルが破棄されるときに一緒にドロップさせないフラグ </summary>
    [SerializeField] private bool _ignoreDropWhenDead = false;
    /// <summary> 敵死亡時に再生される音声を無視するフラグ </summary>
    [SerializeField] private bool _ignorePlayDeadVoice = false;
    
    public bool IgnoreDropWhenDead
    {
	    get { return _ignoreDropWhenDead; }
	    set { _ignoreDropWhenDead = value; }
    }

    public bool IgnorePlayDeadVoice
    {
	    get { return _ignorePlayDeadVoice; }
	    set { _ignorePlayDeadVoice = value; }
    }
    
    /// <summary> 行動不能判定 </summary>
    public bool IsCanActiveMove
    {
	    // The enemy may act only while the phase manager is in the Active phase.
	    get { return DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active; }
    }

    /// <summary> HPが0なら死んでいるとする </summary>
    public bool IsDying
    {
	    // Hp is reduced without a floor, so a killing hit leaves it at or below zero; any
	    // non-positive value counts as dying.
	    get { return InstanceData.Hp <= 0; }
    }

    public bool IsCanBattleSchedule
    {
	    get
	    {
		    // An action may be scheduled only when selection is open, skills are enabled, the
		    // enemy is alive, it is neither a special-action nor a mole enemy, and no
		    // element-change or skill-start presentation object still exists.
		    return IsCanSetBattleAbility
		           && !DisableSkill
		           && !IsDying
		           && !IsSpecialActionEnemy
		           && !IsMoleBehavior
		           && SkillElementChange == null
		           && SkillStart == null;
	    }
    }
    
    /// <summary>
    /// Cell index of the enemy in the wave grid, counted row by row: for example row 1, column 2
    /// gives WaveColumnCount + 2.
    /// </summary>
    public int GridPos { get; protected set; }

    public bool LostUnitBySteal { get; set; }

    /// <summary> 防御力を下げるバフが発生中か(CD間隔) </summary>
    public bool IsValidDamageDown
    {
	    // DmgDownAtBreakCtrl.time is positive while the damage-down started by a partition break
	    // is still running.
	    get { return (0.0f < DmgDownAtBreakCtrl.time); }
    }

    /// <summary> 弱点属性以外は無敵になっている </summary>
    public bool IsBarrier
    {
	    // A barrier counts while the break damage-down runs or while the barrier manager holds a
	    // barrier for this enemy. BarrierBreak returns early when neither holds.
	    get { return IsValidDamageDown || DREnemyBarrierManager.Inst.HasBarrier(this); }
    }

    /// <summary> 現在のHPの割合を取得(0.0 ~ 1.0) </summary>
    public float HpRate
    {
	    // Multiplying by 1.0f makes this a float division: Hp 250 of MaxHp 1000 gives 0.25.
	    // Because Hp has no floor, a killing hit can make the rate negative.
	    get { return 1.0f * InstanceData.Hp / MaxHp; }
    }

    /// <summary>
    /// Tracks the timed damage reduction started after a partition break. LateUpdate moves it with
    /// the enemy, and Dead, BarrierBreak and OnDestroy finish it.
    /// </summary>
    private DamageDownAtBreakCtrl DmgDownAtBreakCtrl = new DamageDownAtBreakCtrl();

    /// <summary>
    /// Queues a player shot for the field circle. The first call creates the FieldEffect, which
    /// spawns its effect at once; Update then keeps the circle on the enemy while a queued shot is
    /// still alive.
    /// </summary>
    public void AddPlayerShot(DRPlayerShotBase shot)
    {
	    if (FieldCircleEffect == null)
	    {
		    FieldCircleEffect = new FieldEffect();
	    }
	    FieldCircleEffect.Enqueue(shot);
    }
    
    /// <summary>
    /// Caches the GameObject, transforms and instance ID. CtrlsObj comes from the parent transform,
    /// so the enemy must be placed under a parent before Start runs.
    /// </summary>
    protected virtual void Start()
    {
	    MyGameObject = gameObject;
	    MyTransform = transform;
	    CtrlsObj = MyTransform.parent.gameObject;
	    MyInstanceID = MyGameObject.GetInstanceID();
	    LostUnitBySteal = false;
    }

    /// <summary>
    /// Per-frame update, which only runs once the model has loaded.
    /// </summary>
    protected override void Update()
    {
        if (!IsLoadedModel)
        {
            return;
        }

        base.Update();
        UpdateRotationX();
        // With no skill time stop active, animations follow the enemy time group's scale. During a
        // stop they run at 1 if IsIgnoreTimeScale is set and freeze at 0 otherwise.
        AnimCtrl.PlaySpeedScale = DREnemyManager.Inst.SkillTimeStopMode == DRConstant.EnemySkillTimeStopMode.None
		    ? DRTime.GetTimeScale(DRTime.Group.EnemyUnit)
		    : IsIgnoreTimeScale ? 1.0f : 0.0f;
		// The field circle follows the enemy's local position only while the enemy is alive.
		if ((IsDying == false) && (FieldCircleEffect != null))
		{
			FieldCircleEffect.Update(MyTransform.localPosition);
		}
    }
    
    /// <summary>
    /// Runs after all Update calls, so the skill icon and the break damage-down effect use this
    /// frame's final enemy position.
    /// </summary>
    private void LateUpdate()
    {
		if (SkillIconTrans != null)
		{
			// The icon is moved only while it is shown. It is converted from the world position to
			// screen space through the 3D camera, raised by SkillIconAddPosY, and z is set to 0 to
			// keep it on the UI plane.
			if (RefSkillDelaySpriteObj.activeSelf)
			{
				// スキルアイコンの表示位置の修正
				Vector3 pos = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, MyTransform.position);
				pos.y += SkillIconAddPosY;
				pos.z = 0.0f;
				SkillIconTrans.localPosition = pos;
			}
        }
		DmgDownAtBreakCtrl.Update(MyTransform.position);
    }

    /// <summary>
    /// The HP bar, skill icon, cancel objects and shadow are created under other parents, so they
    /// are not removed with this object and are destroyed here one by one.
    /// </summary>
    private void OnDestroy()
	{
		
		if (RefSkillDelaySpriteObj != null)
		{
			SkillIconTrans = null;
			Destroy(RefSkillDelaySpriteObj);
			RefSkillDelaySpriteObj = null;
		}
		if (RefHpSlider != null)
		{
			Destroy(RefHpSlider);
			RefHpSlider = null;
		}
		if (SkillCancelEffectObj != null)
		{
			Destroy(SkillCancelEffectObj);
			SkillCancelEffectObj = null;
		}
		if (SkillCancelWordObj != null)
		{
			Destroy(SkillCancelWordObj);
			SkillCancelWordObj = null;
		}
		if (ShadowObj != null)
		{
			Destroy(ShadowObj);
		}

		if (FieldCircleEffect != null)
		{
			FieldCircleEffect.Despawn();
			FieldCircleEffect = null;
		}
        // Finished here as well, so the break damage-down does not outlive the enemy.
        DmgDownAtBreakCtrl.Finish();

		// Cached references are cleared and coroutines stopped last, after every cleanup step
		// above that still needed them.
		MyTransform = null;
		MyGameObject = null;
		StopAllCoroutines();
	}

    /// <summary>
    /// ステージクリア時のタイムオーバー防止で無敵・ダメージ毎秒に入った時のコールバックです
    /// </summary>
    public virtual void OnDeadlineStarted()
    {
	    
    }

    /// <summary>
    /// 待機状態に入った時のコールバックです
    /// </summary>
    public virtual void OnWaitStarted()
    {
        // Enemies without an HP bar are skipped. Otherwise the bar is shown with the current ratio
        // and AlwaysDisp keeps it visible for the whole wait state.
        if (RefHpSlider == null)
        {
            return;
        }

        RefHpSlider.SetActive(true);
        HpSlider.RefreshHpSlider((float)InstanceData.Hp / MaxHp);
        HpSlider.AlwaysDisp = true;
    }

    /// <summary>
    /// Undoes OnWaitStarted for the active phase: clears AlwaysDisp and hides the bar; TakeDamage
    /// shows it again on a hit.
    /// </summary>
    public virtual void OnActiveStarted()
    {
	    HpSlider.AlwaysDisp = false;
        RefHpSlider.SetActive(false);
    }

    /// <summary>
    /// ステージクリア時のタイムオーバー防止で無敵・ダメージ毎秒になり敵に対してダメージを与えた直後のコールバックです
    /// </summary>
    public virtual void OnDeadlineDamageStart()
    {
		
    }

    public virtual void OnFinishedAttackByAttackPhase()
    {
        
    }

    /// <summary>
    /// カウンタースキルの発動条件をチェック
    /// </summary>
    /// <param name="ReactSkill">          チェックするカウンタースキル </param>
    /// <param name="playerSkillActionData">アクティブスキルの情報  </param>
    /// <param name="playerUnitElement">プレイヤーキャラクターの属性    </param>
    /// <returns>                   発動条件を満たしていればTrue、それ以外はFalse</returns>
    public bool CheckInvocationPossibleReactSkill(DRData.DRDataEnemyReactSkill ReactSkill, DRDataActiveSkillActionPlayer playerSkillActionData, DRData.EElement playerUnitElement)
	{
		// Child actions of a compound player skill; may be null, in which case only the top-level
		// action is tested.
		List<DRDataActiveSkillActionPlayer> PlayerSkillActions = playerSkillActionData.ActiveSkillList;
		if (ReactSkill == null) return false;
        bool isInvocation = false;
        // Reaction types other than the four below leave the result false.
        switch (ReactSkill.ReactType)
        {
            // Always reacts to any player skill unless that skill is flagged to be ignored by
            // enemy reactions.
            case DRData.DRDataEnemyReactSkill.EReactType.Always:
                // skip対応：プレイヤースキルが無効のときは何も行わない
                if (!playerSkillActionData.IsInvalidEnemyReact)
                {
                    isInvocation = true;
                }
                break;
            // Reacts only when the player's element matches the skill's element; IsReactElement
            // also returns false while the player's element counter shield disables reactions.
            case DRData.DRDataEnemyReactSkill.EReactType.Element:
                if (!playerSkillActionData.IsInvalidEnemyReact && IsReactElement(ReactSkill, playerUnitElement))
                {
                    isInvocation = true;
                }
                break;
            // First tests the top-level action type. If it does not match, any child action with
            // the required type that is not flagged IsInvalidEnemyReact also triggers; for example
            // a compound skill whose second child has the matching type reacts even when its own
            // type differs.
            case DRData.DRDataEnemyReactSkill.EReactType.Skill:
                // skip対応：プレイヤースキルが無効のときは何も行わない
                if (!playerSkillActionData.IsInvalidEnemyReact && playerSkillActionData.Type == ReactSkill.ActiveSkillPlayerType)
                {
                    isInvocation = true;
                }
                //「利益&被害追加」スキルも条件スキル相当にする。
                if ((PlayerSkillActions != null)  && !isInvocation)	// nullの場合もある。
				{
	                for (int i = 0; i < PlayerSkillActions.Count; i++)
					{
						// 利益&被害追加無効フラグが見れるようにする
						if (PlayerSkillActions[i].IsInvalidEnemyReact == true)
						{
							continue;
						}
						// 利益&被害追加スキル発動条件チェック
						if (PlayerSkillActions[i].Type == ReactSkill.ActiveSkillPlayerType)
						{
							isInvocation = true;
							break;
						}
					}
				}
                break;
            // Needs both an element match and a matching action type, either on the top-level
            // action or on a non-ignored child. The element test does not depend on the child, so
            // in the loop only the child's type can change the outcome.
            case DRData.DRDataEnemyReactSkill.EReactType.SkillAndElement:
                // skip対応：プレイヤースキルが無効のときは何も行わない
                if (!playerSkillActionData.IsInvalidEnemyReact && IsReactElement(ReactSkill, playerUnitElement) && playerSkillActionData.Type == ReactSkill.ActiveSkillPlayerType)
                {
                    isInvocation = true;
                }
                if ((PlayerSkillActions != null) && !isInvocation)	// nullの場合もある
				{
	                for (int i = 0; i < PlayerSkillActions.Count; i++)
					{
						if (PlayerSkillActions[i].IsInvalidEnemyReact == true)
						{
							continue;
						}
						if ((IsReactElement(ReactSkill, playerUnitElement)) && (PlayerSkillActions[i].Type == ReactSkill.ActiveSkillPlayerType))
						{
							isInvocation = true;
							break;
						}
					}
				}
                break;
        }

        return isInvocation;
	}
	
	#region カウンタースキル発動条件チェックskip追加(ここから)
	
	/// <summary>
	/// Returns every counter skill of the current division whose conditions hold, in list order.
	/// The list is empty when none match or when the division has no counter skills.
	/// </summary>
	public List<DRData.DRDataEnemyReactSkill> CheckInvocationPossibleReactSkill(DRDataActiveSkillActionPlayer playerSkillActionData, DRData.EElement playerUnitElement)
	{
		List<DRDataActiveSkillActionPlayer> PlayerSkillActions = playerSkillActionData.ActiveSkillList;
		List<DRData.DRDataEnemyReactSkill> InvocationReactSkillList = new List<DRData.DRDataEnemyReactSkill>();
		if (EnemyCounterDataList == null) return InvocationReactSkillList;
		// 保持しているカウンタースキルごとに発動条件をチェック
		for (int i = 0; i < EnemyCounterDataList.Count; i++)
		{
			if (CheckInvocationPossibleReactSkill(EnemyCounterDataList[i], playerSkillActionData, playerUnitElement))
			{
				InvocationReactSkillList.Add(EnemyCounterDataList[i]);
			}
		}
		return InvocationReactSkillList;
	}
    
#endregion
    
    private bool IsReactElement(DRData.DRDataEnemyReactSkill skill, DRData.EElement element)
    {
        // A player-side switch turns off every element-based reaction at once.
        if (DRPlayerManager.Inst.ElementCounterShieldCtrl.IsDisableReact)
        {
            return false;
        }
        return element == skill.PlayerUnitElementType;
    }

    /// <summary>
    /// Random skills are expanded: each normal candidate of the random action is tested and the
    /// matches are merged with duplicates removed, because the outcome is not known yet. If the
    /// action is not a random action, the skill is tested like a normal one.
    /// </summary>
    public List<DRData.DRDataEnemyReactSkill> CheckInvocationPossibleReactSkill(DRData.DRDataActiveSkillPlayer playerSkillData, DRData.EElement playerUnitElement)
    {
        if (playerSkillData.IsRandomSkill())
        {
            var skillAction = DRData.DRDataManager.Instance.SkillManager.GetPlayerActiveSkillAction(playerSkillData.ID) as DRData.DRDataActiveSkillActionPlayerRandom;
            if (skillAction != null)
            {
                var ret = new List<DRDataEnemyReactSkill>();
                var normalSkills = skillAction.GetNormalSkills();
                foreach (var ns in normalSkills)
                {
                    foreach (var skill in CheckInvocationPossibleReactSkill(ns.Action, playerUnitElement))
                    {
                        if (!ret.Contains(skill))
                        {
                            ret.Add(skill);
                        }
                    }
                }
                return ret;
            }
        }
        return CheckInvocationPossibleReactSkill(playerSkillData.Action, playerUnitElement);
    }

    /// <summary> スキル発動待機処理開始 </summary>
    public virtual void StartEnemySkill()
    {
    	// Called when the wait timer reaches zero; without a skill to start there is nothing to
    	// do.
    	if (UseSkill == null)
    	{
    		return;
    	}

        IsUseCounterSkill = false;
		// フィーバーは消す
		if (IsWhileFeverWait)
		{
			// DestroyEffect also despawns the special-attack aura and the field circle, not only
			// the fever effects.
			DestroyEffect();
			SysGame.Sound.StopSE("SE_Btl_Enm_Fever_Charge", SysSound.FadeTimeType.None);
		}
		else if (IsWhileHelperWait)
		{
			DestroyEffect();
			SysGame.Sound.Stop("SE_Btl_Enm_Escape_Charge");
		}

    	// The skill-start presentation is created under the player's 2D skill parent. While it
    	// exists, IsCanBattleSchedule stays false, and OnFinishScene destroys it.
    	GameObject skillStartObj = DRUtility.Instantiate(DREnemyManager.Inst.RefPrefEnemySkill, DRPlayerManager.Inst.RefSkill2DParent.transform);
		SkillStart = skillStartObj.GetComponent<DREnemySkillStart>();
		SkillStart.Setting(UseSkill, this, false);
		SkillStart.Initialize( false );
		
		// Clearing the flag stops SubSkillDelay from counting down again for this skill.
		IsWaitSkill = false;

        // Records the skill in the action log under the current wave ID and this enemy's number.
        DRTemporaryGameData.DRActionLogData.AddEnemySkillHistory(DRPhaseManager.Inst.NowWaveData.ID, MyNumber, UseSkill.ID);
    }

    /// <summary>
    /// Starts a counter skill straight from the counter data. Unlike StartEnemySkill, it keeps
    /// IsWaitSkill and the charge effects, stopping only the charge sounds, and ignores UseSkill.
    /// </summary>
    public virtual void StartCounterSkill(DREnemyManager.SkillCounterEnemyData counterEnemyData)
    {
        IsUseCounterSkill = true;
        // フィーバーは消す
        if (IsWhileFeverWait)
        {
            SysGame.Sound.StopSE("SE_Btl_Enm_Fever_Charge", SysSound.FadeTimeType.None);
        }
        else if (IsWhileHelperWait)
        {
            SysGame.Sound.Stop("SE_Btl_Enm_Escape_Charge");
        }

        GameObject skillStartObj = DRUtility.Instantiate(DREnemyManager.Inst.RefPrefEnemySkill, DRPlayerManager.Inst.RefSkill2DParent.transform);
        SkillStart = skillStartObj.GetComponent<DREnemySkillStart>();
        // The third argument marks the presentation as a counter; StartEnemySkill passes false.
        SkillStart.Setting(counterEnemyData.counterData.ActiveSkillEnemy, this, true);
        SkillStart.Initialize(false);

        DRTemporaryGameData.DRActionLogData.AddEnemySkillHistory(DRPhaseManager.Inst.NowWaveData.ID, MyNumber, counterEnemyData.counterData.ActiveSkillEnemy.ID);
    }

    /// <summary> 影の設定 </summary>
    /// <param name="enemyModelObj"> 影を参照させるモデル </param>
    /// <param name="ShadowPlane"> 影となるモデル </param>
    /// <param name="scaleSize"></param>
    protected void SetShadowScript(GameObject enemyModelObj, GameObject ShadowPlane, float scaleSize)
    {
        // Resets the shadow plane's transform and scales it evenly, then attaches DRShadow so the
        // shadow follows a bone of the model.
        Transform tr = ShadowPlane.transform;

        tr.localPosition = Vector3.zero;
        tr.localScale = new Vector3(scaleSize, scaleSize, scaleSize);
        tr.localRotation = DRConstant.InitialShadowRotation;

        ShadowSyncPosition = ShadowPlane.gameObject.AddComponent<DRShadow>();
		// The two evolution-sacrifice classes follow the base joint; every other class follows the
		// cog joint under the root.
		string boneName = (this.EnemyUnitData.Class == EClass.EvolutionSacrificeC
                          || this.EnemyUnitData.Class == EClass.EvolutionSacrificeD) ? "sk_root/j_base" : "sk_root/j_cog";
        ShadowSyncPosition.TargetBone = enemyModelObj.transform.FindChild(boneName).gameObject;
        ShadowSyncPosition.UnitSize = scaleSize;
    }

    /// <summary>
    /// Finishes setup once the model object is available. The HP bar has to exist before
    /// CreateHpPartition, which places the partition lines under RefHpSlider.transform.
    /// </summary>
    protected void OnGenerateFinished(GameObject enemyModelObj)
    {
        RefModelObject = enemyModelObj;
        ModelTrans = RefModelObject.transform;
        ModelTrans.localPosition = new Vector3();
        ModelTrans.localRotation = DRConstant.InitialEnemyRotation;
        // Sets up the renderers, and through the override below switches them to the
        // vertex-colored shader.
        InitRenderer(RefModelObject);
        float scale = DRUtility.SizeToScale(EnemyUnitData.Size) * 1.7f;
        SetShadowObj(enemyModelObj);

        // Model scale comes only from the unit size; SetShadowObj works out its own larger shadow
        // scale.
        scale = DRUtility.SizeToScale(EnemyUnitData.Size);
        ModelTrans.localScale = new Vector3(scale, scale, scale);

        ModelTrans.localRotation = DRConstant.EnemyRotation;
        ModelTrans.localPosition = Vector3.zero;
        
        // AnimCtrl is created here, so Update and the damage code can use it only after this
        // method has run.
        AnimCtrl = new DRCharacterAnimationCtrl();
        AnimCtrl.Init(this);

        CreateHpSlider();
        CreateHpPartition();

        // 表情指示のコンポーネントの初期化
        FacialAnimCtrl = new DRFacialAnimationCtrl();
        FacialAnimCtrl.Init(enemyModelObj.GetComponentInChildren<DRFacialAnimation>(), DRTime.Group.EnemyUnit);

        // Weapon types for shooting and melee come from the character loader's info on this same
        // GameObject.
        var cInfo = gameObject.GetComponent<DRCustomCharacterLoader>().CharacterInfo;
        ShotWeaponType = cInfo.ShotWeaponType;
        AttackWeaponType = cInfo.AttackWeaponType;

        // Icon height offset grows with the size enum: an enum value of 1 gives (1 + 1) * 30 = 60.
        SkillIconAddPosY = ((int)EnemyUnitData.Size + 1) * 30;
		
		MyGameObject = gameObject;

        // Marks the model as loaded, so Update starts running, and reports progress to the enemy
        // and phase managers.
        IsLoadedModel = true;
        DREnemyManager.Inst.LoadedCount++;
        DRPhaseManager.Inst.AddLoadedValue(1.0f);

        // The enemy and its shadow start hidden; something else has to activate them when the
        // enemy appears.
        NGUITools.SetActive(gameObject, false);
        ShadowSyncPosition.gameObject.SetActive(false);
    }

    /// <summary>
    /// Scene teardown: destroys the skill presentation objects still alive and the icon objects
    /// this enemy owns.
    /// </summary>
    protected override void OnFinishScene()
    {
        ModelTrans = null;

        if (SkillStart != null)
        {
            Destroy(SkillStart.gameObject);
            SkillStart = null;
        }
        if (SkillPrevAct != null)
        {
            Destroy(SkillPrevAct.gameObject);
            SkillPrevAct = null;
        }
        if (SkillElementChange != null)
        {
            Destroy(SkillElementChange.gameObject);
            SkillElementChange = null;
        }

        DestroySpecialActionIcon();
        DestroyDangerIcon();
        DestroyInvalidPenetrateIcon();
    }

    /// <summary>
    /// Builds the enemy from its battle info. Each later step depends on the data set before it;
    /// LoadCharacter starts the model load, which OnGenerateFinished completes.
    /// </summary>
    public virtual void Init(DREnemyBattleInfo enemyInfo, DRCharacterManager manager, int heightCount, int widthCount)
    {
        EnemyBattleInfo = enemyInfo;
	    EnemyUnitData = enemyInfo.EnemyUnit;
        // Instance HP starts at the battle info's HP and MaxHp copies it, so heals in
        // TakeDamageSkill are capped at the starting HP.
        InstanceData = new DREnemyInstanceData(EnemyBattleInfo.HP);
        MaxHp = InstanceData.Hp;
        Manager = manager;
        // One slot per element, all -1 so that no shield is active until SetShield is called.
        ShieldReduceRatio = new float[]{ -1.0f, -1.0f, -1.0f, -1.0f, -1.0f, -1.0f };
        
        DefenceDownRatio = 0.0f;
        
        // Default death motion; TakeDamage and TakeDamageSkill replace it when they are given a
        // death animation other than Natual.
        DieAnimType = DRConstant.AnimType.ShotDie00;

        UseAbilityList = new List<DRDataBattleAbility>();
        UseShootBackList = new List<DRDataGunSet>();

        BattleAbilityLotManager = new DREnemyBattleAbilityLotManager();
        DisableSkill = false;

        Element = EnemyUnitData.Element;
        MyTransform = transform;
        
        //ドロップアイテムの有無。
		IsCanDropUnit = (enemyInfo.DropUnitType != DREnemyBattleInfo.EDropUnitType.None);
		// Unit and item drops are enabled only when the battle info names a drop type.
		IsCanDropItem = (enemyInfo.dropItem != DREnemyBattleInfo.EDropItemType.None);

        IsCanFever = enemyInfo.TriggersFever;
        IsCanCallHelper = enemyInfo.TriggersHelperWave;

        // Builds the on-damage drop thresholds, which SpawnHitItem later checks against HP.
        InitHitItemCtrl();

		GridPos = heightCount * DRConstant.WaveColumnCount + widthCount;

        // Collision radius and center depend on SphereRadius and the size scale, so they are set
        // before the model loads.
        AttachDecisionData();

        IsBoss = enemyInfo.IsBoss;
        IsFillUp = enemyInfo.TriggersFillUpEnemy;

        LoadCharacter();
        // Division 0 is the first ability set. This also loads its counter skills and may create
        // the react icon.
        SetUseBattleAbilityList(0);

        // Units that can counter become special-action enemies. That blocks normal battle
        // scheduling, stops CreateHpPartition from making partitions, and shows a danger icon.
        if (EnemyUnitData.IsCanCounter)
        {
            IsCanSpecialAction = true;
            IsSpecialActionEnemy = true;
            CreateDangerIcon();
        }

        IsMoleBehavior = false;
        IsSkillServant = false;

		// マネージャー登録
		DREnemyManager.Inst.AddEnemy(this);
	}

    protected override void InitRenderer(GameObject refModelObj)
    {
        base.InitRenderer(refModelObj);
        // The flashing coroutines below tint the model through SetMeshRenderVertexColor, and this
        // shader is set on every renderer.
        SetShader("CC2/Character/VertexColored");
    }

    public void WaveStartSetting()
    {
        // Only one case applies, in this order: a bonus rare-monster wave arms the skill at once,
        // then fever enemies, then helper-calling enemies.
        if (DRPhaseManager.Inst.NowWaveData.Type == DRData.EWaveType.BonusRareMonster)
        {
            // ボーナスの場合は発動
            InstallSkill();
        }
        else if (IsCanFever)
        {
            // 中断復帰ならフィーバー発動キャンセル
            if (DRBattleResumeManager.IsResumeCancelEnemyFeverSkill)
            {
                // The resume cancel flag is cleared after use, so only the first fever enemy
                // handled after a resume loses its fever skill.
                IsCanFever = false;
                DRBattleResumeManager.IsResumeCancelEnemyFeverSkill = false;
            }
            else
            {
                InstallSkill();
                IsWhileFeverWait = true;
            }
        }
        else if (IsCanCallHelper)
        {
            // 中断復帰ならヘルパー回避キャンセル
            if (DRBattleResumeManager.IsResumeCancelEnemyHelperEscapeSkill)
            {
                IsCanCallHelper = false;
                DRBattleResumeManager.IsResumeCancelEnemyHelperEscapeSkill = false;
            }
            else
            {
                InstallSkill();
                IsWhileHelperWait = true;
            }
        }

        // Enemies with counter skills and boss enemies are registered in the wave info after the
        // skill setup.
        if (EnemyUnitData.BattleAbilityTable.HasReactSkill)
        {
            DREnemyManager.Inst.WaveInfo.SetCounterCtrl(this);
        }

        if (IsBoss)
        {
            DREnemyManager.Inst.WaveInfo.SetBossCtrl(this);
        }
    }

    /// <summary>
    /// Tries up to 20 draws from the lot manager and stops at the first draw that
    /// SetBattleAbility(long) accepts. It returns false when all 20 draws fail, for example when
    /// every drawn skill fails EnemySkillCheck.
    /// </summary>
    public bool SetBattleAbility()
	{
		int count = 20;
        while (count > 0)
		{
			count--;
			if (SetBattleAbility(BattleAbilityLotManager.DrawLot(UseAbilityList)))
            {
                return true;
            }
		}

		return false;
    }
		
	/// <summary>
	/// スキルの種類を引数で決めて（行動優先度別の設定は無視して純粋抽選する。）
	/// </summary>
	public void SetBattleAbility(DRData.EEnemySkillType Type)
	{
		// Same 20-try loop, but only draws of the given skill type are tried and the result is
		// thrown away.
		int count = 20;
        while (count > 0)
		{
			count--;
			if (SetBattleAbility(BattleAbilityLotManager.DrawSelectTypeSkill(UseAbilityList, Type)))
			{
				break;
			}
		}
	}
	
	// 協力型のスキルが抽選された場合抽選しなおすように。
	public bool SetCoopSkillBattleAbility()
	{
		// 協力型発動条件をチェック。
		for (int i = 0; i < UseAbilityList.Count; i++)
		{
			// Each cooperative skill is tried in order. The first one that is not in the current
			// lot ends the loop and falls through to a normal draw; a non-cooperative entry is
			// skipped.
			if(!CheckIsCoopSkill(UseAbilityList[i].Skill)) continue;
			// detail:抽選済みでなければ、発動見送り、他の行動をチョイスしにいく
			if (!BattleAbilityLotManager.IsInLot(UseAbilityList, UseAbilityList[i].Skill.ID))
        	{
	            // A cooperative skill that has not been drawn yet is held back for now, and a
	            // normal draw is made instead.
	            break;
        	}
			// detail:実行可能ならばここで実行。
			if (!SetBattleAbility(UseAbilityList[i].ID)) continue;
			// A drawn cooperative skill that SetBattleAbility accepts ends the method with
			// success.
			return true;
		}
		return SetBattleAbility();
	}
	

	/// <summary>
	/// Id別のスキルを発動させる
	/// </summary>
	public bool SetBattleAbility(long id)
	{
        // Runs the first ability in the list with this ID. It returns false when no ability
        // matches, or when its skill fails EnemySkillCheck or SetupSkill.
        for (int i = 0; i < UseAbilityList.Count; i++)
        {
            if (UseAbilityList[i].ID == id)
        	{
	            bool isUseSkill = false;

                // Only DRLesserEnemyCtrl subclasses can change their shot here; for other enemies
                // the gun set is ignored.
                DRLesserEnemyCtrl lesserEnemy = this as DRLesserEnemyCtrl;
				if (UseAbilityList[i].Skill != null)
				{
					// 発動できないスキルなら何もしない
					if (!DRSkillUseCheck.EnemySkillCheck(UseAbilityList[i].Skill))
					{
						// An unusable skill cancels the whole ability, so no gun set or servant
						// change happens either.
						break;
					}

					// アクティブスキルの値保持。（保持しない限り、抽選をかけたもの全てが発動することになる。）
					if (!SetupSkill(UseAbilityList[i]))
					{
						// SetupSkill fails when selection is closed or no cooperation partners are
						// found; the ability is then dropped completely.
						break;
					}
					
					isUseSkill = true;
				}

                bool isChangeShot = false;
				// A gun set counts only when ChangeShot accepts it, and firing starts at once.
				if (UseAbilityList[i].GunSet != null)
				{
					// 弾のみ変える（アビリティを変えない）
					if (lesserEnemy != null && lesserEnemy.ChangeShot(UseAbilityList[i].GunSet) == true)
					{
						lesserEnemy.Fire();
						isChangeShot = true;
					}
				}

                bool isUseServant = false;
				if (UseAbilityList[i].ServantList != null           
                    && UseAbilityList[i].ServantList.Count > 0
                    && UseAbilityList[i].ServantList[0] != null)
                {
					// Only the first servant entry is used; any servant already running is stopped
					// before it starts.
					DREnemyManager.Inst.ServantManager.StopServant();
					DREnemyManager.Inst.ServantManager.StartServant(UseAbilityList[i].ServantList[0],this);
					isUseServant = true;
                }


				// Order of precedence: Skill, then ShotAndServant, then ShotOnly, then
				// ServantOnly. If none applies, the type keeps its earlier value, yet the ability
				// still counts as set.
				if (isUseSkill)
				{
					UseBattleAbilityType = DRConstant.EnemyBattleAbilityType.Skill;
				}
				else if (isChangeShot && isUseServant)
				{
					UseBattleAbilityType = DRConstant.EnemyBattleAbilityType.ShotAndServant;
				}
				else if (isChangeShot)
				{
					UseBattleAbilityType = DRConstant.EnemyBattleAbilityType.ShotOnly;
				}
				else if (isUseServant)
				{
					UseBattleAbilityType = DRConstant.EnemyBattleAbilityType.ServantOnry;
				}
				
				// Closes selection so no other ability is drawn until
				// SetIsCanSetBattleAbility(true) reopens it.
				SetIsCanSetBattleAbility(false);
				UseBattleAbilityID = id;
				
				// Boss enemies write the chosen ability ID to the debug log.
				if (IsBoss)
	        	{
					string s = string.Format("ID:{0} Name:{1} 現在の行動ID:{2}", EnemyUnitData.ID, EnemyUnitData.Name, UseBattleAbilityID);
					Debug.Log(s);
				}

                return true;
        	}
        }

        return false;
	}

	public void DeleteHPPartition()
	{
		// A negative partition index makes CheckHitPointPartition and ResumeHpPartition return at
		// once, so later damage changes no divisions.
		NowHitPointPartition = -1;
	}

	public void EnemyDisableSkill()
	{
		// Setting this makes IsCanBattleSchedule false for good.
		DisableSkill = true;
	}

	/// <summary>
	/// Opens or closes action selection. Opening also clears the chosen type and ID, re-enables the
	/// special action, and ends the invalid-penetrate icon.
	/// </summary>
	public void SetIsCanSetBattleAbility(bool canAbility)
	{
		IsCanSetBattleAbility = canAbility;

		//行動がリセットされる場合は、行動情報のIndexもリセットする。
		if(canAbility == true)
		{
			UseBattleAbilityType = DRConstant.EnemyBattleAbilityType.None;
			UseBattleAbilityID = -1;
			ResetSpecialActionFlag();
			ResetInvalidPenetrateIcon();
		}
	}

	/// <summary>
	/// 機能：スキル発動抽選で当選したスキルのIDからスキルのデータを探して受け持ち、スキルの発動準備。
	/// 参照：SetBattleAbility
	/// </summary>
    protected bool SetupSkill(DRDataBattleAbility ability)
	{
        // Arms the drawn skill and starts the wait timer. A cooperative skill must first find
        // partners; without partners, IsWaitSkill is cleared again and false is returned.
        if (!IsCanSetBattleAbility)
        {
            return false;
        }

        // Set before the cooperation check, and cleared again on the failure path below.
        IsWaitSkill = true;

        List<DREnemyCtrlBase> users;

        // Only chainable Damage, Recover and Shield skills count as cooperative, as decided by
        // CheckIsCoopSkill.
        if (CheckIsCoopSkill(ability.Skill))
        {
            // 協力して抽選してる間に発動不可に変わる場合があるからチェックしとく
            var skill = ability.Skill.Action;
            List<DREnemyCtrlBase> coopMemberList = null;

            // On a resume the saved data already lists the members. Every appeared lesser enemy
            // marked as a member is used, except the one marked as the parent.
            if (DRBattleResumeManager.IsResumeEnemyCoopSkill)
            {
                // 中断復帰時は、どの敵が協力メンバーか分っているので、そのまま使用する
                coopMemberList = new List<DREnemyCtrlBase>();
                var mgr = DREnemyManager.Inst;
                for (int i = 0; i < mgr.WaveInfo.AppearedLesserInfos.Count; ++i)
                {
                    if (!DRBattleResumeManager.EnemyData.IsCoopMember(mgr.WaveInfo.AppearedLesserInfos[i].Ctrl.MyNumber))
                    {
                        continue;
                    }
                    if (DRBattleResumeManager.EnemyData.IsCoopParent(mgr.WaveInfo.AppearedLesserInfos[i].Ctrl.MyNumber))
                    {
                        // 発動する敵自身は除く
                        continue;
                    }
                    coopMemberList.Add(mgr.WaveInfo.AppearedLesserInfos[i].Ctrl);
                }
            }
            else
            {
                // Without a resume the partners are chosen by the usage check; a null result means
                // the skill cannot cooperate now.
                coopMemberList = DRSkillUseCheck.EnemyCoopCheck(skill, this);
            }

            // A non-null but empty list still arms the skill, with this enemy as the only user.
            if (coopMemberList != null)
            {
                UseSkill = ability.Skill;

                for (int i = 0; i < coopMemberList.Count; i++)
                {
                    // Members are marked as members rather than as the parent, so SubSkillDelay
                    // skips them and only the parent's timer runs.
                    coopMemberList[i].SelectCoopMember();
                }
                // Registered with the manager, and then this enemy becomes the parent.
                DREnemyManager.Inst.SetCoopMemberList(coopMemberList);
                SelectCoopMember(true);

                users = new List<DREnemyCtrlBase>{ this };

                for (int i = 0; i < coopMemberList.Count; i++)
                {
                    // Each member takes over the skill, closes its own selection and is marked as
                    // using a skill, and is added to the users shown together.
                    coopMemberList[i].UseSkill = UseSkill; // 実際に使用する行動
                    coopMemberList[i].SetIsCanSetBattleAbility(false);
                    coopMemberList[i].UseBattleAbilityType = DRConstant.EnemyBattleAbilityType.Skill;

                    users.Add(coopMemberList[i]);
                }
            }
            else
            {
                IsWaitSkill = false;
                return false;
            }
        }
        else
        {
            users = new List<DREnemyCtrlBase>{ this };
        }

        // Set again here so that the non-cooperative path also gets UseSkill.
        UseSkill = ability.Skill; // 再度入れる。
        SetIsCanSetBattleAbility(false);
        UseBattleAbilityType = DRConstant.EnemyBattleAbilityType.Skill;

        // A missing skill time falls back to 0.1 seconds.
        SetSkillWaitTime(ability.SkillTime.HasValue ? ability.SkillTime.Value : 0.1f);

        // Display category for the users' skill entry: 1 for Damage and SpecialAttack, 2 for every
        // other type; InstallSkill uses 3.
        int actType = 1;
        if (UseSkill.Type != DRData.EEnemySkillType.Damage && UseSkill.Type != DRData.EEnemySkillType.SpecialAttack)
        {
            actType = 2;
        }
        DREnemyManager.Inst.AddNewSkillUser(users, UseSkill.Name, actType);

        // The red pulse keeps running while UseSkill is not null.
        StartSkillWaitVirtexColor();

        if (!DRTutorialUtility.IsEndAllTutorial() && IsEventCallBroadCast)
        {
            DRUtility.RootBroadcastMessage("OnEnemySkillWaitEvent", SendMessageOptions.DontRequireReceiver);
        }

        return true;
	}

    /// <summary> フィーバースキル、フィーバーよんでくるスキルを抽選 </summary>
    public virtual void InstallSkill()
    {
        // Arms the first ability's skill, the fever skill or the helper skill when the wave
        // starts. UseAbilityList must hold at least one entry, because index 0 is read directly.
        if (!IsCanSetBattleAbility)
        {
            return;
        }
        if (UseAbilityList[0].Skill == null)
        {
            return;
        }

        if (!DRTutorialUtility.IsEndAllTutorial() && IsEventCallBroadCast)
        {
            DRUtility.RootBroadcastMessage("OnEnemySkillWaitEvent", SendMessageOptions.DontRequireReceiver);
        }

        // Cleared again on each early return below that has no skill to use.
        IsWaitSkill = true;

        var useFever = false;

        // On a bonus wave the first ability's skill is used; a fever enemy on the same wave then
        // replaces it with the fever skill below.
        if (DRPhaseManager.Inst.NowWaveData.Type == DRData.EWaveType.BonusRareMonster)
        {
            if (UseAbilityList[0].Skill == null)
            {
                IsWaitSkill = false;
                return;
            }
            UseSkill = UseAbilityList[0].Skill; // 再度入れる。
            useFever = true;
        }

        // The fever and helper flags are used up here, so each can arm only once per enemy.
        if (IsCanFever)
        {
            IsCanFever = false;
            DRData.DRDataActiveSkillEnemy feverSkill = null;
            // The fever skill only comes from basic wave data; any other wave type aborts the
            // fever.
            var waveData = DRPhaseManager.Inst.NowWaveData as DRDataWaveBasic;
            if (waveData != null)
            {
                feverSkill = waveData.FeverSkill;
            }
            if (feverSkill == null)
            {
                IsWaitSkill = false;
                return;
            }
            
            UseSkill = feverSkill; // 再度入れる。
            useFever = true;
        }
        else if (IsCanCallHelper)
        {
            IsCanCallHelper = false;
            if (UseAbilityList[0].Skill == null)
            {
                IsWaitSkill = false;
                return;
            }
            UseSkill = UseAbilityList[0].Skill; // 再度入れる。
            useFever = true;
        }

        // Every armed path takes its wait time from the first ability, even when the fever skill
        // is used.
        if (useFever)
        {
            var users = new List<DREnemyCtrlBase>{ this };
            DREnemyManager.Inst.AddNewSkillUser(users, UseSkill.Name, 3);

            SetSkillWaitTime(UseAbilityList[0].SkillTime.HasValue ? UseAbilityList[0].SkillTime.Value : 0.1f);
            StartSkillWaitVirtexColor();
            SetIsCanSetBattleAbility(false);
            UseBattleAbilityType = DRConstant.EnemyBattleAbilityType.Skill;
        }
        else
        {
            // When no path armed a skill, IsWaitSkill stays true only if an earlier UseSkill is
            // still set.
            if (UseSkill == null)
            {
                IsWaitSkill = false;
                return;
            }
        }
    }

	///<summary> スキル使用待機時間を進める </summary>
	public virtual void SubSkillDelay()
	{
		//スキル発効待機中の場合だけ動く。
	    if (!IsWaitSkill)
        {
            return;
        }
		//連携確率が決まるのは発動タイミングなので、削れるのは発動者。
		if (IsCoopMember)
		{
			// Members wait for the parent, whose timer alone decides when the shared skill fires.
			return;
		}
	    // Any enemy skill time stop freezes every wait timer.
	    if (DREnemyManager.Inst.SkillTimeStopMode != DRConstant.EnemySkillTimeStopMode.None)
        {
            return;
        }

    	// A slow-down on the icon scales the elapsed time: with a factor of 0.5 and a frame delta
    	// of 0.02, the timer drops by 0.01.
    	float scale = SkillIconAnim.IsActiveTimerSlowDownMode() ? SkillIconAnim.GetTimerDeceleration() : 1.0f;
        SkillWaitTime -= DRTime.deltaTime[(int)DRTime.Group.EnemyUnit] * scale;
    	// When the time runs out, the timer is clamped to 0, the icon emptied, and the skill
    	// started; StartEnemySkill clears IsWaitSkill, so the countdown ends here.
    	if (SkillWaitTime <= 0.0f)
    	{
    		SkillIconAnim.SetSubSpriteFillAmount(0.0f);
    		SkillWaitTime = 0.0f;
    		StartEnemySkill();
    		return;
    	}

		// Fill shows the remaining share of the wait: 3 seconds left of a 5-second wait gives 0.6.
		float ratio = SkillWaitTime / SkillWaitTimeBase;
		SkillIconAnim.SetSubSpriteFillAmount(ratio);
    }

    /// <summary>
    /// Adds the same time to the remaining and the base time: 2 left of 4 plus 2 becomes 4 of 6, so
    /// the fill goes from 0.5 to about 0.67.
    /// </summary>
    public void AddSkillDelayTime(float addTime)
    {
        SkillWaitTime += addTime;
        SkillWaitTimeBase += addTime;
    }

    public void SetDelaySkill()
	{
		// Shows the skill icon and builds the charge presentation for the current wait.
		NGUITools.SetActive(RefSkillDelaySpriteObj, true);

		// Members only get the cooperation look; every effect, voice and sound below is for the
		// acting enemy.
		if (IsCoopMember)
		{
			SkillIconAnim.SetupCoopMember();
		}
		else
		{
	        // Fever charge: an aura sized to the unit and a fever sign, both timed by the enemy
	        // time group, plus the charge voice, a tutorial broadcast and the charge sound on the
	        // aura.
	        if (IsWhileFeverWait)
	        {
		        FeverAuraEffectObj = DRUtility.Instantiate(DREnemyManager.Inst.RefFeverAuraEffectPf, MyTransform);
		        var auraTimeControl = FeverAuraEffectObj.AddComponent<DRTimeControlledEffect>();
		        auraTimeControl.TimeGroup = DRTime.Group.EnemyUnit;
                ParticleSystem[] particles = FeverAuraEffectObj.GetComponentsInChildren<ParticleSystem>();
                // Every particle system in the aura gets the same start size from the unit size.
                float scale = DRUtility.GetEnemyFeverAuraSize(EnemyUnitData.Size);
                foreach(ParticleSystem particle in particles)
                {
                    particle.startSize = scale; 
                }
		        FeverSignEffectObj = DRUtility.Instantiate(DREnemyManager.Inst.RefFeverSignEffectPf, MyTransform);
		        var signTimeControl = FeverSignEffectObj.AddComponent<DRTimeControlledEffect>();
		        signTimeControl.TimeGroup = DRTime.Group.EnemyUnit;

                SysGame.Sound.PlayVoiceEnemy(EVoiceType.EnemyFeverCharge, "VO_Enm_Skill_Charge", RefModelObject, this.EnemyUnitData, EnemyBattleInfo.EnemyUnit.SortOrder);

                if (!DRTutorialUtility.IsEndAllTutorial())
		        {
		            DRUtility.RootBroadcastMessage("OnEnemyFeverSkillWaitStart", SendMessageOptions.DontRequireReceiver);
		        }
		        SysGame.Sound.PlaySE("SE_Btl_Enm_Fever_Charge", FeverAuraEffectObj, 0f);
				SkillIconAnim.SetupFever();
	        }
	        else if (IsWhileHelperWait)
	        {
		        // Helper charge uses the same aura with a helper sign and the escape charge sound;
		        // StartEnemySkill, SkillReset and SkillCancel stop that sound.
		        FeverAuraEffectObj = DRUtility.Instantiate(DREnemyManager.Inst.RefFeverAuraEffectPf, MyTransform);
		        var auraTimeControl = FeverAuraEffectObj.AddComponent<DRTimeControlledEffect>();
		        auraTimeControl.TimeGroup = DRTime.Group.EnemyUnit;
                ParticleSystem[] particles = FeverAuraEffectObj.GetComponentsInChildren<ParticleSystem>();
                float scale = DRUtility.GetEnemyFeverAuraSize(EnemyUnitData.Size);
                foreach(ParticleSystem particle in particles)
                {
                    particle.startSize = scale; 
                }
                
                SysGame.Sound.PlayVoiceEnemy(EVoiceType.EnemyHelpCharge, "VO_Enm_Skill_Charge", RefModelObject, this.EnemyUnitData, EnemyBattleInfo.EnemyUnit.SortOrder);

                FeverSignEffectObj = DRUtility.Instantiate(DREnemyManager.Inst.RefAddHelperSignEffectPf, MyTransform);
		        var signTimeControl = FeverSignEffectObj.AddComponent<DRTimeControlledEffect>();
		        signTimeControl.TimeGroup = DRTime.Group.EnemyUnit;
		        SysGame.Sound.PlaySE("SE_Btl_Enm_Escape_Charge", FeverAuraEffectObj, 0f);
				SkillIconAnim.SetupHelperEscape();
	        }
	        else
	        {
		        // Special attacks add a pre-action presentation plus begin and loop auras. The
		        // loop aura is kept so DestroyEffect can despawn it; the begin aura is not kept.
		        if (UseSkill.Type == DRData.EEnemySkillType.SpecialAttack)
		        {
			        var prevActObj = DRUtility.Instantiate(DREnemyManager.Inst.RefPrefEnemySkillPrevAct, DRPlayerManager.Inst.RefSkill2DParent.transform);
			        SkillPrevAct = prevActObj.GetComponent<DREnemySkillPrevAction>();
			        SkillPrevAct.Setting(UseSkill, this);
			        SkillPrevAct.Initialize( false );
			        // スキル発動演出
			        float scale = DRUtility.GetEnemySpAttackAuraSize(EnemyUnitData.Size);
			        DRRecycleEffect beginAuraEffect = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemySpAttackAuraBegin);
			        // The aura's x rotation is 360 minus the enemy rotation's x angle, so it
			        // reverses that tilt.
			        beginAuraEffect.Setup(DRTime.Group.EnemyUnit, MyTransform, MyTransform.position, Quaternion.Euler(new Vector3(360.0f - DRConstant.EnemyRotation.eulerAngles.x, 0.0f, 0.0f)));
			        beginAuraEffect.SetLayer(DRConstant.Layer3DForeground);
			        beginAuraEffect.SetParticleStartSize(scale);
			        beginAuraEffect.Play();
                    SysGame.Sound.PlaySE("SE_Btl_Enm_Skill_Invoke_Super", RefModelObject, 0f);
			        
			        SpAttackAuraEffectObj = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemySpAttackAuraLoop);
			        SpAttackAuraEffectObj.Setup(DRTime.Group.EnemyUnit, MyTransform, MyTransform.position, Quaternion.Euler(new Vector3(360.0f - DRConstant.EnemyRotation.eulerAngles.x, 0.0f, 0.0f)));
			        SpAttackAuraEffectObj.SetLayer(DRConstant.Layer3DForeground);
			        SpAttackAuraEffectObj.SetParticleStartSize(scale);
			        SpAttackAuraEffectObj.Play();
			        
		        }
		        SysGame.Sound.PlayVoiceEnemy(EVoiceType.EnemySkillCharge, "VO_Enm_Skill_Charge", RefModelObject, this.EnemyUnitData, EnemyBattleInfo.EnemyUnit.SortOrder);
				SkillIconAnim.SetupSkill(UseSkill.Type, IsCoopParent);
	        }
			
			// After a resume, the icon shows the saved remaining ratio instead of starting empty,
			// and the flag is used up.
			if (IsResumeSkillIconAmount)
			{
				SkillIconAnim.SetSubSpriteFillAmount(SkillWaitTime / SkillWaitTimeBase);
				IsResumeSkillIconAmount = false;

				// A resumed special-action enemy shows its special-action icon again and cannot
				// trigger the special action a second time.
				if (IsSpecialActionEnemy)
				{
	                IsCanSpecialAction = false;
					CreateSpecialActionIcon();
	                SpecialActionAnimCtrl.Play(true);
				}
			}
			else
			{
				// A fresh wait starts with the icon empty.
				SkillIconAnim.SetSubSpriteFillAmount(0.0f);
			}
		}
	}

    /// <summary>
    /// Counter-skill presentation: a pre-action object and an attack aura sized to the unit, plus a
    /// color aura tinted with this enemy's element.
    /// </summary>
    public void CreateCounterEffect(DRDataActiveSkillEnemy skill)
    {
        var prevActObj = DRUtility.Instantiate(DREnemyManager.Inst.RefPrefEnemySkillPrevAct, DRPlayerManager.Inst.RefSkill2DParent.transform);
        SkillPrevAct = prevActObj.GetComponent<DREnemySkillPrevAction>();
        SkillPrevAct.Setting(skill, this);
        SkillPrevAct.Initialize(false);

        // スキル発動演出
        float scale = DRUtility.GetEnemySpAttackAuraSize(EnemyUnitData.Size);
        // These effects get no time group, unlike the special-attack auras in SetDelaySkill.
        DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemySpAttackAuraAttack);
        effect.Setup(null, MyTransform, MyTransform.position);
        effect.SetLayer(DRConstant.Layer3DForeground);
        effect.SetParticleStartSize(scale);
        effect.Play();
        effect = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemySpAttackAuraAttackColor);
        effect.Setup(null, MyTransform, MyTransform.position);
        effect.SetLayer(DRConstant.Layer3DForeground);
        Color color = DRUtility.AttributeToColor(DRUtility.IntToAttribute((int)Element));
        foreach ( ParticleSystem particle in effect.ParticleSystems )
        {
            particle.startColor = color;
        }
        effect.Play();
        SysGame.Sound.PlaySE("SE_Btl_Enm_Skill_Invoke_Super", RefModelObject, 0f);
    }

    /// <summary> 指定のエレメントへのシールドが有効かを取得する </summary>
    public bool GetIsShieldAttribute(DRData.EElement ele)
    {
        // A slot value above 0 means a shield for that element. Element values outside 1 to 6 fall
        // outside the six slots.
        return (ShieldReduceRatio == null) ? false : (ShieldReduceRatio[(int)ele - 1] > 0f);
    }
    
    /// <summary> 指定の属性へのシールドを設定する(他属性のシールドは無効になる) </summary>
    public void SetShield(DRData.EElement ele, float ratio)
    {
        if (ShieldReduceRatio == null)
        {
            return;
        }

        // Gives one element the shield ratio and resets every other slot to -1: SetShield(element
        // 2, 0.5) gives [-1, 0.5, -1, -1, -1, -1].
        int idx = (int)ele - 1;
        for (int i = 0; i < ShieldReduceRatio.Length; i++)
        {
            ShieldReduceRatio[i] = (i == idx) ? ratio : -1.0f;
        }
    }

    /// <summary> 指定属性のシールド無効値を取得する </summary>
    public float GetShieldReduceRatio(DRData.EElement ele)
    {
        // Returns 0 before Init, otherwise the raw slot value, where -1 means no shield.
        return ShieldReduceRatio == null ? 0.0f : ShieldReduceRatio[(int)ele - 1];
    }

	#region スキルルートオブジェス配下動作等

	/// <summary> 防御力低下バフを受けて防御力を下げる </summary>
	public void SetDefenseDownRatio(float ratio)
	{
		DefenceDownRatio = ratio;
	}

	#endregion

	/// <summary> 敵の連携時メンバーの登録・設定 </summary>
    public void SelectCoopMember(bool isParent = false)
	{
		// Members and the parent both enter the waiting state; only the parent is excluded from
		// SubSkillDelay's member check.
		IsCoopMember = !isParent;
		IsCoopParent = isParent;
		IsWaitSkill = true;
	}

	/// <summary> 敵の連携時の設定をリセットする </summary>
	public void ResetCoopMenber(bool isUse)
	{
		//連携状態をリセット
		if (IsCoopParent)
		{
			//発動者は、ここでアイコン閉じるアニメーション行うだけ。
			SkillIconAnim.PlayEndAnim();
		}
		else
		{
			// Used members and the parent only close the icon. Unused members that are still alive
			// play the cancel animation, icon and effect.
			if (isUse)
			{
				//実際に発動に含まれたメンバーは
				//アイコンは、閉じるアニメーションを行うだけ。
				SkillIconAnim.PlayEndAnim();
			}
			else
			{
				if (!IsDying)
				{
					AnimCtrl.PlayHighPriorityAnim(DRConstant.AnimType.SkillInfluenceDamage, false, -1.0f);
					SkillIconAnim.PlayCoopCancelAnim();	// クールタイム加算演出(キャンセル同等)。
					CreateSkillCancelEffect();	// スキル発動失敗演出
				}
			}
		}
		// Every cooperation flag is cleared, selection reopens and the skill is dropped, whatever
		// path was taken above.
		IsCoopMember = false;
		IsCoopParent = false;
		IsWaitSkill = false;
		SetIsCanSetBattleAbility(true);
		UseSkill = null;
	}
	
	/// <summary> 敵の座布団位置情報をセットする </summary>
	public void SetPlaceID()
	{
		// Small units use a fixed radius of 0.45 to work out the places they occupy; other sizes
		// use the collision radius.
		PlaceID = DRUtility.GetPlaceID(MyTransform.localPosition, EnemyUnitData.Size == DRData.EUnitSize.S ? 0.45f : SphereRadius );
	}

	/// <summary> 協力キャンセル、協力メンバー用行動終了処理、通常の行動スキル終了処理 </summary>
    public void FinishEnemySkill(bool isUse = false)
    {
        // Ends the current skill for this enemy. The parent also resets its members and the
        // manager's cooperation state, and a member only removes itself from the manager's list.
        if (!DRTutorialUtility.IsEndAllTutorial() && IsEventCallBroadCast)
        {
            DRUtility.RootBroadcastMessage("OnEnemySkillFinishedEvent", SendMessageOptions.DontRequireReceiver);
        }

        // Clearing UseSkill also ends the skill-wait color coroutine on its next loop, which then
        // resets the vertex color.
        IsWaitSkill = false;
        UseSkill = null;
        SetIsCanSetBattleAbility(true); // 連携行動を経由しているならここで再行動可能に戻す（変なタイミングで再行動させないために）
		DestroyEffect();
		
		
		if (IsCoopParent)
		{
			// Also called on the parent, so the parent's flags are cleared there too.
			ResetCoopMenber(isUse);
			DREnemyManager.Inst.ResetCoopSkillState(isUse);	//協力スキルの参照情報(リスト)をリセット。
		}
		else if (IsCoopMember)
		{
			DREnemyManager.Inst.CoopMemberList.Remove(this);
			IsCoopMember = false;
		}
    }
	
	/// <summary> 発動成功または自機に削られてスキル終了　　協力中メンバーがリセット時・スキル発動抽選時にもコールされる</summary>
	public void SkillReset()
	{
        // Ends a skill that fired or was finished normally; FinishEnemySkill(true) treats every
        // member as used, so none shows the cancel animation.
        if (UseSkill == null)
        {
            return;
        }

		SkillIconAnim.PlayEndAnim();
		FinishEnemySkill(true);
		
		// Charge states and their sounds are cleared after the finish, so a later SkillCancel does
		// not drop the fever item again.
		if (IsWhileFeverWait)
		{
			IsWhileFeverWait = false;
			SysGame.Sound.StopSE("SE_Btl_Enm_Fever_Charge", SysSound.FadeTimeType.None);
		}
		if (IsWhileHelperWait)
		{
			IsWhileHelperWait = false;
			SysGame.Sound.StopSE("SE_Btl_Enm_Escape_Charge", SysSound.FadeTimeType.None);
		}
	}

	/// <summary> 自機の削りによるスキル終了 </summary>
    public void SkillCancel(DRPlayerShotBase causeShot, DRPlayerCtrl causeSkillUser, bool isBattleItemSkill, int dropCount = 1, bool isCancelSkill = false)
    {
        // Ends the skill because the player interrupted it. Drops come first, because
        // DropSkillItem reads UseSkill and FinishEnemySkill sets it to null.
        if (UseSkill == null)
        {
            return;
        }

		// An interrupted fever charge also drops the fever item, delayed while the player's active
		// time is paused.
		if (IsWhileFeverWait)
		{
			DropsFeverSkillItem();
			IsWhileFeverWait = false;
			SysGame.Sound.StopSE("SE_Btl_Enm_Fever_Charge", SysSound.FadeTimeType.None);
		}
		if (IsWhileHelperWait)
		{
			IsWhileHelperWait = false;
			SysGame.Sound.StopSE("SE_Btl_Enm_Escape_Charge", SysSound.FadeTimeType.None);
		}

		// One set of skill drops per dropCount. isCheckUtmostSkill is the opposite of
		// isCancelSkill, so cancel skills get no drop conversion.
		for (int i = 0; i < dropCount; ++i)
		{
			DropSkillItem(causeShot, causeSkillUser, isBattleItemSkill, !isCancelSkill);
		}
        FinishEnemySkill();
		SkillIconAnim.PlayEndAnim();
		// With isCancelSkill the effect runs on the player time group instead of the enemy group.
		CreateSkillCancelEffect(isCancelSkill);

        // スキル終了演出
		const DRConstant.AnimType AnimType = DRConstant.AnimType.SkillInfluenceDamage;
		AnimCtrl.PlayMostPriorityAnim(AnimType, false, -1.0f);
        // The face animation lasts as long as the flinch clip that just started.
        float waitTime = AnimCtrl.RefAnim[AnimCtrl.NowAnimName].length;
        FacialAnimCtrl.PlayMostPriorityAnim(DRConstant.FacialAnimType.Cry, DRFacialAnimationCtrl.MostPriorityRank.High, waitTime);

		// Wave終了条件を満たしているかチェック
		DREnemyManager.Inst.CheckWaveMove();

		// Only living enemies play the damage voice, since a killing blow may also cancel the
		// skill.
		if (IsDying == false)
		{
            SysGame.Sound.PlayVoiceEnemy(EVoiceType.EnemyDamage, "VO_Enm_Dmg", RefModelObject, this.EnemyUnitData, EnemyBattleInfo.EnemyUnit.SortOrder);
        }
    }

    /// <summary> 自機の攻撃によるバリア破壊 </summary>
	public void BarrierBreak(DRPlayerShotBase causeShot, DRPlayerCtrl causeSkillUser, bool isBattleItemSkill, int dropCount = 1, bool isCancelSkill = false)
    {
    	// Only acts when IsBarrier is true; the barrier manager is told about the break and how
    	// many drops it gives.
    	if (!IsBarrier)
    	{
    		return;
    	}

		DREnemyBarrierManager.Inst.BarrierBreak(this, dropCount);

		// Ends the break damage-down, which by itself makes IsBarrier true.
		DmgDownAtBreakCtrl.Finish();
		CreateBarrierBreakEffect(isCancelSkill);

        // バリア破壊演出
		const DRConstant.AnimType AnimType = DRConstant.AnimType.SkillInfluenceDamage;
		AnimCtrl.PlayMostPriorityAnim(AnimType, false, -1.0f);
        float waitTime = AnimCtrl.RefAnim[AnimCtrl.NowAnimName].length;
        FacialAnimCtrl.PlayMostPriorityAnim(DRConstant.FacialAnimType.Cry, DRFacialAnimationCtrl.MostPriorityRank.High, waitTime);

		// Wave終了条件を満たしているかチェック
		DREnemyManager.Inst.CheckWaveMove();

		if (IsDying == false)
		{
            SysGame.Sound.PlayVoiceEnemy(EVoiceType.EnemyDamage, "VO_Enm_Dmg", RefModelObject, this.EnemyUnitData, EnemyBattleInfo.EnemyUnit.SortOrder);
        }
    }

    public void FinishReactSkill()
    {
	    UISprite icon = ReactSkillAnimCtrl.GetIconSprite();
	    if (icon != null)
	    {
		    icon.MakePixelPerfect();
	    }
	    // The icon is set pixel-perfect, then moved back to the default layer with no appeal
	    // animation.
	    SwitchReactSkillIconLayer(false, false);
    }

    public virtual DRCharacterCmdBase PushCmd(DRConstant.EnemyCmdType cmdType)
    {
        // The base class issues no command; Dead still calls this with Die so subclasses can
        // react.
        return null;
    }

	/// <summary> 死亡ライン到達演出用 </summary>
	public void ForceDead()
	{
		// Kills by dealing damage equal to the current HP without showing numbers. Because this
		// goes through TakeDamage, invincibility and DamageLimit still apply.
		TakeDamage(null, InstanceData.Hp,
				   false, 0.1f, DRConstant.AttributeRelativeMeritsType.None, false, false,
				   DRPlayerShotBase.GetDeathAnimation(this.EnemyUnitData.Size),
				   isSpecialAction: true, ignoreDisplayDamage:true);
	}

    private bool CheckInvincible(bool isBarrierCheck = true)
    {
	    // Dying and IsInvincible always block damage; the barrier flag blocks it only when
	    // isBarrierCheck is true.
	    if (IsDying || IsInvincible || (isBarrierCheck && IsInvincibleByBarrier))
	    {
		    return true;
	    }

	    return false;
    }

	/// <summary>
	/// 機能： 通常攻撃をされたときの処理
	/// 　　　ダメージ計算、表示
	/// </summary>
    public void TakeDamage(UnityEngine.Object causeObj, int damage, bool? isMinimumDamage, float comboGauge, DRConstant.AttributeRelativeMeritsType advantage, bool isCleanHit, bool isDamageAmplifyEnable,
							DRConstant.AnimType dieAnimType = DRConstant.AnimType.Natual, bool isSpecialAction = true, bool ignoreDisplayDamage = false)
	{
        // Damage path for normal hits: cap, subtract, show, pass partitions, then either die or
        // flinch.
        if (CheckInvincible())
        {
            return;
        }

		if (EnemyUnitData.DamageLimit != null)
		{
			// DamageLimit caps a single hit: with a limit of 500, a hit of 800 removes 500.
			if (EnemyUnitData.DamageLimit.Value < damage)
			{
				damage = EnemyUnitData.DamageLimit.Value;
			}
		}

		// ダメージ表示
		InstanceData.Hp -= damage;

		if (!ignoreDisplayDamage)
		{
			// The size and outline changes need isMinimumDamage to be explicitly false; null
			// counts the same as true.
			bool isJudgeMinimumDamage = ((isMinimumDamage != null) && (isMinimumDamage.Value == false))? true: false;
			bool isCleanHitDamiage = ((isCleanHit == true) || (isDamageAmplifyEnable == true)) && (isJudgeMinimumDamage == true);

			// Advantage shows as critical and disadvantage as resist, unless the player's leader
			// skill turns disadvantage into normal.
			DRObjectRecycleManager.EnemyDamageID damageType = DRObjectRecycleManager.EnemyDamageID.Normal;
			switch(advantage)
			{
				case DRConstant.AttributeRelativeMeritsType.None:
					damageType = DRObjectRecycleManager.EnemyDamageID.Normal;
					break;
				case DRConstant.AttributeRelativeMeritsType.Advantage:
					damageType = DRObjectRecycleManager.EnemyDamageID.Critical;
					break;
				case DRConstant.AttributeRelativeMeritsType.Disadvantage:
					damageType = DRPlayerManager.Inst.HasLeaderSkillIgnoreDamageDisadvantage ? DRObjectRecycleManager.EnemyDamageID.Normal : DRObjectRecycleManager.EnemyDamageID.Resist;
					break;
				default:
					break;
			}
			DRRecycleEnemyDamage damageObj = DRObjectRecycleManager.Inst.GetEnemyDamageObject(damageType);

			damageObj.MyTransform.parent = DREnemyManager.Inst.RefDamageParentTrans;
			// Clean or amplified hits, with the minimum-damage condition met, get a larger number
			// and a colored outline.
			damageObj.MyTransform.localScale = isCleanHitDamiage ? DRConstant.CleanHitDamageObjectSize : Vector3.one;
			damageObj.MyTransform.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, MyTransform.position);

			Color outlineColor = Color.black;
			if(isCleanHitDamiage == true)
			{
				switch(advantage)
				{
					case DRConstant.AttributeRelativeMeritsType.None:
						outlineColor = DRConstant.CleanHitOutLineNormalColor;
						break;
					case DRConstant.AttributeRelativeMeritsType.Advantage:
						outlineColor = DRConstant.CleanHitOutLineCriticalColor;
						break;
					case DRConstant.AttributeRelativeMeritsType.Disadvantage:
						outlineColor = DRPlayerManager.Inst.HasLeaderSkillIgnoreDamageDisadvantage ? DRConstant.CleanHitOutLineNormalColor : DRConstant.CleanHitOutLineResistColor;
						break;
					default:
						break;
				}
			}

			damageObj.Play(damage, outlineColor,true);

			// Only displayed hits flash the model and show the HP bar; ignoreDisplayDamage skips
			// both.
			DispDamageVirtexColor();
            RefHpSlider.SetActive(true);
			HpSlider.RefreshHpSlider((float)InstanceData.Hp / MaxHp);
		}
        if (!DRTutorialUtility.IsEndAllTutorial() && IsEventCallBroadCast)
        {
            DRUtility.RootBroadcastMessage("OnEnemyTakeDamage", SendMessageOptions.DontRequireReceiver);
        }

		// Every hit resets how long the combo gauge stays up, shown or not.
		DRHitComboManager.Inst.ResetGaugeStayTime();

		SpawnHitItem();
		// A null cause means there is no player shot, and that case is treated as fever damage.
		DRPlayerShotBase playerShot = (causeObj == null) ? null : causeObj as DRPlayerShotBase;
		bool isFever = (causeObj == null) ? true : false;
		// Partition crossings are handled before the death check, so a killing blow that also
		// passes thresholds still runs their combo, shootback and skill cancel steps.
		CheckHitPointPartition(playerShot, null, isFever, damage, false);

		DRConstant.AnimType animType = DRConstant.AnimType.ShotDamage;
		// Death: crying face, combo count and bonus, shootbacks, then the death motion and Dead.
		if (InstanceData.Hp <= 0)
		{
			FacialAnimCtrl.PlayMostPriorityAnim(DRConstant.FacialAnimType.Cry, DRFacialAnimationCtrl.MostPriorityRank.High, 10.0f);
			DRHitComboUtility.CountUpHitCombo();
			DRHitComboUtility.SetComboBonus(playerShot, null, Element, isFever);

			CreateShootbacks();

			// 死亡時の独自の死亡モーションがあったら、そのモーション名を設定する
			if (dieAnimType != DRConstant.AnimType.Natual)
			{
				DieAnimType = dieAnimType;
			}

			// ボスキャラの場合は、
			// ボス専用ヘルパーの処理を行わせる
			if (IsBoss)
			{
				// A dying boss removes its servants and special shots, and kills the whole wave
				// when no bosses remain.
				DREnemyManager.Inst.KillOwnersServants(this);
				DREnemyManager.Inst.KillOwnersSpecialShots(this);
				if (DREnemyManager.Inst.GetBossCountInWave() <= 0)
				{
					DREnemyManager.Inst.KillAllEnemiesInWave();
				}
			}

			Dead(playerShot, null, false);
		}
		else
		{
			AnimCtrl.PlayHighPriorityAnim(animType, false, -1.0f);
			FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Cry, 0.3f);	// 短い時間だがしっかり表情を付けておこう

			// Special-action enemies answer a surviving hit unless it was an advantage hit or
			// isSpecialAction is false.
			if (isSpecialAction && IsSpecialActionEnemy && advantage != DRConstant.AttributeRelativeMeritsType.Advantage)
			{
				PlaySpecialAction();
			}
		}
	}


	public void InstantDeath(DRConstant.AnimType dieAnimType = DRConstant.AnimType.Natual)
	{
		// Skips DamageLimit and the barrier check, but IsInvincible and dying still block it.
		TakeDamageSkill(InstanceData.Hp, false, true, dieAnimType, false);
	}


	/// <summary>
	/// Public skill damage respects DamageLimit and barriers.
	/// </summary>
	public void TakeDamageSkill(int damage, bool isBattleItemSkill, DRConstant.AnimType dieAnimType = DRConstant.AnimType.Natual)
	{
		TakeDamageSkill(damage, isBattleItemSkill, false, dieAnimType);
	}

	private void TakeDamageSkill(int damage, bool isBattleItemSkill, bool isIgnoreDamageLimit, DRConstant.AnimType dieAnimType = DRConstant.AnimType.Natual, bool isBarrierCheck = true)
	{
        // Skill damage path: a negative damage value heals, and the hit is counted for the combo
        // and the action log instead of the shot logic.
        if (CheckInvincible(isBarrierCheck))
        {
            return;
        }

		if (isIgnoreDamageLimit == false)
		{
			if (EnemyUnitData.DamageLimit != null)
			{
				if (EnemyUnitData.DamageLimit.Value < damage)
				{
					damage = EnemyUnitData.DamageLimit.Value;
				}
			}
		}

		// ダメージ表示
		int hp = damage;
        InstanceData.Hp -= hp;
        // Heals are capped at MaxHp: Hp 900 of 1000 hit by -300 becomes 1200 and is clamped to
        // 1000.
        InstanceData.Hp = InstanceData.Hp > MaxHp ? MaxHp : InstanceData.Hp;

        // While a counter plays, the number goes to the foreground panel so it stays above the
        // counter presentation.
        UIPanel parentPanel = (DREnemyManager.Inst.IsRunningCounter) ? DRBattleUtility.Inst.Ref2DDefaultUIPanel : DRBattleUtility.Inst.Ref2DForegroundUIPanel;
        UIPanel childPanel = (DREnemyManager.Inst.IsRunningCounter) ? DRBattleUtility.Inst.Ref2DForegroundUIPanel : DRBattleUtility.Inst.Ref2DDefaultUIPanel;
        Transform parentTransform = (DREnemyManager.Inst.IsRunningCounter) ? DRBattleUtility.Inst.RefTemp2DForegroundObj.transform : DREnemyManager.Inst.RefDamageParentTrans;
        DRRecycleEnemyDamage skillDamage = DRObjectRecycleManager.Inst.GetEnemyDamageObject(DRObjectRecycleManager.EnemyDamageID.Normal);
		skillDamage.MyTransform.parent = parentTransform;
		skillDamage.MyTransform.localScale = Vector3.one;
        skillDamage.MyTransform.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, MyTransform.position);
		skillDamage.Play(hp, Color.black, true);
	    skillDamage.SetLayer(parentTransform, parentPanel, childPanel);

		// Zero or positive damage is logged for the active player and plays the damage sound;
		// heals skip both.
		if (damage >= 0)
		{
            DRTemporaryGameData.DRActionLogData.AddPlayerSkillDamage(DRPhaseManager.Inst.NowWaveData.ID, DRPlayerManager.Inst.ActivePlayerCtrl.NowSortOrder, damage);
            if (!DRTutorialUtility.IsEndAllTutorial() && IsEventCallBroadCast)
			{
				DRUtility.RootBroadcastMessage("OnEnemyTakeDamage", SendMessageOptions.DontRequireReceiver);
			}
			SysGame.Sound.PlaySE("SE_Btl_Enm_Damage", null, 0f);
		}

            // Unlike TakeDamage, the HP bar is always shown and refreshed here, heals included.
            RefHpSlider.gameObject.SetActive(true);
            HpSlider.RefreshHpSlider((float)InstanceData.Hp / MaxHp);
			
		DRHitComboManager.Inst.ResetGaugeStayTime();

		SpawnHitItem();
		// The active player is passed as the cause; heals pass no partition because
		// CheckHitPointPartition ignores damage of 0 or less.
		CheckHitPointPartition(null, DRPlayerManager.Inst.ActivePlayerCtrl, false, hp, isBattleItemSkill);

		if (InstanceData.Hp <= 0)
		{
			FacialAnimCtrl.PlayMostPriorityAnim(DRConstant.FacialAnimType.Cry, DRFacialAnimationCtrl.MostPriorityRank.High, 10.0f);
			CreateShootbacks();
			DRHitComboUtility.SetHitGaugeValue();
			// Battle item skills give no combo bonus, here or in CheckHitPointPartition.
			if (!isBattleItemSkill)
			{
				DRHitComboUtility.SetComboBonus(null, DRPlayerManager.Inst.ActivePlayerCtrl, Element, false);
			}

			// 死亡時の独自の死亡モーションがあったら、そのモーション名を設定する
			if (dieAnimType != DRConstant.AnimType.Natual)
			{
				DieAnimType = dieAnimType;
			}

			// ボスキャラの場合は、
			// ボス専用ヘルパーの処理を行わせる
			if (IsBoss)
			{
				DREnemyManager.Inst.KillOwnersServants(this);
				DREnemyManager.Inst.KillOwnersSpecialShots(this);
				if (DREnemyManager.Inst.GetBossCountInWave() <= 0)
				{
					DREnemyManager.Inst.KillAllEnemiesInWave();
				}
			}

			Dead(null, DRPlayerManager.Inst.ActivePlayerCtrl, isBattleItemSkill);

			return;
		}
		else
		{
			// Surviving hits show a short crying face only for real damage, not for heals.
			if (damage > 0)
			{
				FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Cry, 0.3f);	// 短い時間だがしっかり表情を付けておこう
			}
		}
	}

	public void DebugSetHp(float val)
	{
	}

	/// <summary> スキル発動までのタイマーを減速させる </summary>
	public void DecelerationSkillTimer(DRPlayerCtrl playerCtrl)
	{
		// Slows the skill timer when the player's utmost skill is the timer-delay kind. Invincible
		// enemies, enemies without an icon and null players are skipped.
		if (CheckInvincible())
		{
			return;
		}
		if (SkillIconAnim == null)
		{
			return;
		}
		if (playerCtrl == null)
		{
			return;
		}

		// Any other utmost skill type, or none, gives null and nothing happens.
		DRDataUtmostSkillSkillTimerDelay skillData = playerCtrl.UnitData.UtmostSkill != null ? playerCtrl.UnitData.UtmostSkill as DRDataUtmostSkillSkillTimerDelay : null;
		if (skillData == null)
		{
			return;
		}
		SkillIconAnim.StartTimeDeceleration(skillData.TimerDeceleration, skillData.TimerDecelerationCounter);
	}
	
	/// <summary> ダメージを受けたときに頂点色を赤に一瞬して通常に戻すコルーチンを呼び出す </summary>
	public void DispDamageVirtexColor()
	{
		// A flash already running is not restarted, so repeated hits inside 0.2 seconds share one
		// flash.
		if (IsWhileDispDmgVtx)
		{
			return;
		}

		IsWhileDispDmgVtx = true;
		StartCoroutine("CoroutineDispDamageVirtexColor");
	}

	/// <summary> ダメージを受けた際に頂点色をかけておく </summary>
	protected IEnumerator CoroutineDispDamageVirtexColor()
    {
		// Pulses the brightness between 0.5 and 1.0 at 6 units per second for 0.2 seconds. The
		// property starts at 0, so the first frame clamps it to 0.5, and it then climbs about 0.1
		// a frame at 60 fps.
		bool AddCount = true;
		float CoroutineTime = 0.0f;
        Color DmgVtxColor = new Color(NowDmgVtxColorScalar, NowDmgVtxColorScalar, NowDmgVtxColorScalar, 1.0f);

        while (CoroutineTime < 0.2f)
        {
            // Waits while the target or field flash owns the color; that waiting time does not
            // count toward the 0.2 seconds.
            while (IsDamageSkillTargetColor)
            {
                yield return 0;
                
            }
            float deltaTime = DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
            NowDmgVtxColorScalar = AddCount ? NowDmgVtxColorScalar + 6.0f * deltaTime : NowDmgVtxColorScalar - 6.0f * deltaTime;
            NowDmgVtxColorScalar = Mathf.Clamp(NowDmgVtxColorScalar, 0.5f, 1.0f);

            // The direction flips at each clamp, so the value bounces between 0.5 and 1.0.
            if (NowDmgVtxColorScalar <= 0.5f)
            {
                AddCount = true;
              
            }
            else if (1.0f <= NowDmgVtxColorScalar)
            {
                AddCount = false;
              
            }

            DmgVtxColor = new Color(NowDmgVtxColorScalar, NowDmgVtxColorScalar, NowDmgVtxColorScalar, 1.0f);
            SetMeshRenderVertexColor(DmgVtxColor);

            // The 0.2 seconds are measured with the enemy time group's delta, so the flash holds
            // while that delta is zero.
            CoroutineTime += deltaTime;
            yield return 0;
        }

        // Resets the color and clears the guard so the next hit can flash again.
        ResetMeshRenderVertexColor();
        IsWhileDispDmgVtx = false;
    }
	
	/// <summary> スキル溜め中に頂点色をかけておく </summary>
	public void StartSkillWaitVirtexColor()
	{
		// Only one skill-wait pulse runs at a time; it ends by itself when UseSkill becomes null.
		if (IsSkillWaitDmgVtx)
		{
			return;
		}

		IsSkillWaitDmgVtx = true;
		StartCoroutine("CoroutineSkillWaitVirtexColor");
	}

    /// <summary> 敵のスキル発動待機中の頂点色をかけておく </summary>
    protected IEnumerator CoroutineSkillWaitVirtexColor()
    {
		bool AddCount = true;
        // Only the red channel pulses, between 0.5 and 1.0, while green and blue stay at 0.5,
        // giving a reddish flicker.
        Color SkillVtxColor = new Color(NowSkillWaitColorScalar, 0.5f, 0.5f, 1.0f);

        while (UseSkill != null)
        {
            while (IsDamageSkillTargetColor) 
            {
                yield return 0;
                 
            }
            // ダメージ演出中は頂点色が重なるとまばたきするみたいになるためしない
            if (!IsWhileDispDmgVtx)
            {
                // Skipped while the damage flash runs, so the two pulses never fight over the
                // color.
                float deltaTime = DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
                NowSkillWaitColorScalar = AddCount ? NowSkillWaitColorScalar + 6.0f * deltaTime : NowSkillWaitColorScalar - 6.0f * deltaTime;
                NowSkillWaitColorScalar = Mathf.Clamp(NowSkillWaitColorScalar, 0.5f, 1.0f);

                if (NowSkillWaitColorScalar <= 0.5f)
                {
                    AddCount = true;
               
                }
                else if (1.0f <= NowSkillWaitColorScalar)
                {
                    AddCount = false;
                      
                }

                SkillVtxColor = new Color(NowSkillWaitColorScalar, 0.5f, 0.5f, 1.0f);
                SetMeshRenderVertexColor(SkillVtxColor);
            }

            yield return 0;
        }

        // After the skill is gone, the color resets and the guard opens for the next skill.
        ResetMeshRenderVertexColor();
        IsSkillWaitDmgVtx = false;
    }

    /// <summary>
    /// Handles HP passing one or more partition thresholds: combo counts, shootbacks, skill cancel,
    /// the damage-down, a new ability division and hiding lines.
    /// </summary>
    protected void CheckHitPointPartition(DRPlayerShotBase causeShot, DRPlayerCtrl causeSkillUser, bool isFever, int damage, bool isBattleItemSkill)
    {
        // Partitions are off (-1), finished, or the hit did no damage.
        if (NowHitPointPartition < 0)
        {
            return;
        }

        if (NowHitPointPartition >= LastHitPointPartition)
        {
            return;
        }

		if (damage <= 0)
		{
			return;
		}

        // 割り増しをいくつ通過したかを計算
        int hitPartition = GetHitPointPartition(InstanceData.Hp);
		
        // Each threshold passed in this hit counts once: jumping from partition 0 to 2 counts up
        // the combo twice.
        if (hitPartition > NowHitPointPartition)
        {
            // HPが割り増しポイントを通過
            int partitionCount = hitPartition - NowHitPointPartition;
            for (int i = 0; i < partitionCount; i++)
            {
                DRHitComboUtility.CountUpHitCombo();
                if (!isBattleItemSkill)
                {
                	DRHitComboUtility.SetComboBonus(causeShot, causeSkillUser, Element, isFever);
				}
            }

            // Shootbacks use the division that was in force before it is changed below.
            CreateShootbacks();

            HpBreakTweenScale.ResetToBeginning();
            HpBreakTweenScale.Play(true);

            // A break always interrupts the current skill and drops one skill item set.
            SkillCancel(causeShot, causeSkillUser, isBattleItemSkill, 1);

            //　割り増しポイント通過でダメージ減少開始。
			StartDamageDownAtBreak(hitPartition);

			// レイドボス・サーヴァントの破壊時の処理
			if ((UnityEngine.Object)this as DRReinforcementEnemyCtrl != null
			    ||
			    (UnityEngine.Object)this as DRServantEnemyCtrl != null)
			{
				// Reinforcement and servant enemies hand the break to ProcShotWhenBreak instead of
				// changing their ability division.
				ProcShotWhenBreak();
			}
            else
            {
                // 途中で割り増しポイントを通過したら射撃は一旦止める
                StopFire();
                
                // Firing stops first and the shot list is emptied, so shootbacks from the old
                // division do not carry over.
                if(ShotCtrl != null)
                {
                    ShotCtrl.Clear();
                }

	    		DREnemyManager mgr = DREnemyManager.Inst;
				// Checked before selection reopens, so a servant running for this enemy is
				// stopped.
				bool isServantUser = mgr.ServantManager.enabled ? mgr.ServantManager.IsServantUser(this) : false;

                // 行動変化のリセット
                SetIsCanSetBattleAbility(true);
                // 位相状態のサーヴァント
                if (isServantUser)
                {
                    mgr.ServantManager.StopServant();
                }

                // 行動変化
                BattleAbilityLotManager.ChangeBattleAbility();
                // Start of the new partition's entries is the sum of the earlier partitions' entry
                // counts: with counts [2, 3, 1], partition 2 starts at index 5.
                int baseIndex = 0;
                for (int i = 0; i < hitPartition; ++i)
                {
                    baseIndex += HPAbilityDivisionCountList[i];
                }
				// The weighted draw may pick another entry of the same partition, which then
				// decides the abilities, the element change and the penalty skill.
				baseIndex = GetUseBattleAbilityIndex(hitPartition, baseIndex);
                SetUseBattleAbilityList(baseIndex);
                PlayElementChangeSkill(baseIndex);
				PlayPenaltySkill(baseIndex);

            }

			if ( IsBoss )
			{
				DREnemyManager.Inst.KillOwnersServants(this);
				DREnemyManager.Inst.KillOwnersSpecialShots(this);
			}

			// 割り増しポイント破壊の演出と処理
			if (hitPartition - 1 < HpPartitionLine.Length)
			{
				// Lines for each partition passed are hidden, from the old index up to the new
				// one.
				for (int i = NowHitPointPartition; i < hitPartition; i++)
				{
					if (HpPartitionLine[i] != null)
					{
						HpPartitionLine[i].SetActive(false);
					}
				}
			}
			// Storing the new index means the same thresholds are not counted again.
			NowHitPointPartition = hitPartition;
        }
    }
    
    /// <summary> 現在のHp量から分割をわけどこまで突破をしたかを計算する </summary>
    /// <returns>割り増し突破地点、負の場合は範囲外とする</returns>
    protected int GetHitPointPartition(int hp)
    {
        // Returns the highest threshold index whose cumulative damage is reached. Thresholds [0,
        // 300, 600] on 1000 HP with Hp 350 (650 damage taken) give 2; an empty list gives -1.
        int res = HitPointPartitionValueList.Length - 1;
        int beforeHp = EnemyBattleInfo.HP - hp;
        for (int i = 0; i < HitPointPartitionValueList.Length; i++)
        {
            if (beforeHp >= HitPointPartitionValueList[i])
            {
                res = i;
            }
        }

        return res;
    }

    public bool IsWhileBreakDamageAnim()
    {
        // True while the flinch played on a break or skill cancel is the current animation.
        return AnimCtrl == null ? false : AnimCtrl.CurrentType == DRConstant.AnimType.SkillInfluenceDamage;
    }

    private void StartDamageDownAtBreak(int hpPart)
    {
        // A killing blow starts no damage-down.
        if (IsDying)
        {
            return;
        }

        DmgDownAtBreakCtrl.Start(EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[hpPart].DamageDown, MyTransform.position, EnemyUnitData.Size, RefModelObject);
    }

	public void ResumeDamageDownAtBreak( float remainingTime )
	{
		// Restores the damage-down of the current partition with the saved remaining time.
		DmgDownAtBreakCtrl.Resume(EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[NowHitPointPartition].DamageDown, MyTransform.position, EnemyUnitData.Size, remainingTime);
	}

    public int CalcDamageAtBreak(int damage)
    {
        // The break controller adjusts the incoming damage while its reduction is active.
        return DmgDownAtBreakCtrl.Damage(damage);
    }

    public void Fire()
    {
        if (ShotCtrl != null)
        {
			// The shot that fires first is flagged for rapid-fire actions before every shot is
			// fired.
			SetEnableFirstShotAction();
            foreach(DRShotCtrl s in ShotCtrl)
            {
                s.Fire();
            }
        }
    }
    public void StopFire()
    {
        if (ShotCtrl != null)
        {
			foreach(DRShotCtrl s in ShotCtrl)
			{
				s.DestroyEnemyForetasteEffect();
				s.StopFiring(true);
			}
        }
    }

	/// <summary> もっとも早く発射するショットのindexを返す </summary>
	private int GetFirstFireShotIdx()
	{
		// The shot with the smallest first delay plus charge time wins, and the first one wins a
		// tie. An empty list returns -1.
		float earliestTime = 99999.9f;
		int shotIdx = -1;

		for (int s = 0; s < ShotCtrl.Count; ++s)
		{
			float fireTime = ShotCtrl[s].GunData.FirstFireDelay + ShotCtrl[s].GunData.ChargeTime;
			if (fireTime < earliestTime)
			{
				earliestTime = fireTime;
				shotIdx = s;
			}
		}
		
		return shotIdx;
	}

	/// <summary> もっとも早く発射する(連射対応の)ショットに連射時に使用する行動リストを設定する </summary>
	private void SetEnableFirstShotAction()
	{
		int shotIdx = this.GetFirstFireShotIdx();
		if (shotIdx == -1)
		{
			return;
		}

        // The index comes from this same list, so the range check only passes again what was
        // already valid.
        if(shotIdx >= ShotCtrl.Count)
        {
            return;
        }

        ShotCtrl[shotIdx].IsEnbaleRapidShotAction = true;
    }
    
    public virtual void CreateShootbacks()
    {
        // No shootbacks in fever mode; otherwise one shot controller is added for each gun of each
        // gun set in the current division.
        if(DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.FeverMode)
        {
            return;
        }

        if (ShotCtrl == null)
        {
            ShotCtrl = new List<DRShotCtrl>();
        }

        // Null gun sets are skipped, and the new controllers are added to those already in the
        // list.
        foreach (DRData.DRDataGunSet gunSet in UseShootBackList)
        {
			if ( gunSet == null )
			{
				continue;
			}
            foreach (DRData.DRDataGun gun in gunSet.GunList)
            {
                DRShotCtrl shootBack = new DRShotCtrl();
                shootBack.InitializeControllerForShotBacks(this, gun);
                ShotCtrl.Add(shootBack);
            }
        }
    }

	public virtual void CreatePenaltyShootbacks()
	{
		// Curse penalty shootbacks are only made outside fever mode and when the active player is
		// a penalty target; with no active player the target check is skipped.
		if(DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.FeverMode)
		{
			return;
		}

		DRPlayerCtrl player = DRPlayerManager.Inst.ActivePlayerCtrl;
		if (player != null && DRPlayerPenaltyManager.Inst.PenaltyTarget[player.NowSortOrder] == false)
		{
			return;
		}

		DRDataEnemyPenaltySkill penaltySkill = DRPlayerPenaltyManager.Inst.ActivePenalty;
		if (penaltySkill != null && penaltySkill.PenaltyType == EPenaltyType.Curse)
		{
			DRDataEnemyPenaltySkillCurse penaltySkillCurse = penaltySkill as DRDataEnemyPenaltySkillCurse;
		    foreach (DRData.DRDataGun gun in penaltySkillCurse.GunSet.GunList)
		    {
		        DRShotCtrl shootBack = new DRShotCtrl();
		        shootBack.InitializeControllerForShotBacks(this, gun);
		        ShotCtrl.Add(shootBack);
		    }
			// The curse effect is placed at this enemy's collision position under the shot effect
			// parent.
			DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetCurseEffect(0);
            effect.Setup(DRTime.Group.EnemyShot, DRBattleUtility.Inst.RefShotEffectTrans, DRBattleUtility.Inst.RefShotEffectTrans.position);
            effect.MyTransform.localPosition = CollisionPosition;
            effect.EffectColor = DRConstant.PenaltyCurseShootbackEffectColor;
            effect.SetParticleStartSize(CurseShootbackEffectSize);
		    effect.Play();
        }
    }

	public void UpdateRotationX()
	{
		if (IsDying)
		{
			return;
		}
		if (RefModelObject == null)
		{
			return;
		}

		// Tilts the model on x according to depth, on a straight line through ThisSideEnemyRotateX
		// at z = -6 and InnerEnemyRotateX at z = 9.5 (a depth range of 15.5); positions outside
		// that range continue the same line.
		float rangeZ = 15.5f;
		float rangeX = DRConstant.InnerEnemyRotateX - DRConstant.ThisSideEnemyRotateX;
		float perZ = rangeX / rangeZ;
		float zero = DRConstant.InnerEnemyRotateX - perZ * 9.5f;
        float rotX = perZ * MyTransform.localPosition.z + zero;

		// Y is fixed at 180 degrees, so the model faces back toward the camera side.
		ModelTrans.localRotation = Quaternion.Euler(new Vector3(rotX, 180.0f, ModelTrans.localRotation.z));
	}

	public void SetShadowObj(GameObject enemyModelObj)
	{
		float scale = DRUtility.SizeToScale(EnemyUnitData.Size) * 1.7f;
		// Only one shadow is ever made per enemy; later calls return at once.
		if (ShadowObj != null)
		{
			return;
		}
		if (enemyModelObj == null)
		{
			return;
		}
		
		// The shadow lives under the shared enemy shadow parent, which is why OnDestroy destroys
		// it by hand.
		ShadowObj = DRUtility.Instantiate(DRBattleUtility.Inst.RefUnitShadow, DRBattleUtility.Inst.RefEnemiesShadowParentTrans);
		SetShadowScript(enemyModelObj, ShadowObj, scale);
	}

	public virtual void OnDeadlineReturnToDefaultPosXFinished()
	{
		
	}

    #region 敵の特殊行動

    public void PlaySpecialAction()
    {
		// Forces the first ability in the list as the reaction to a hit, and then updates the
		// manager's skill counter and, if forced, its battle schedule.
		if (IsCanSpecialAction == false)
		{
			return;
		}
		SetBattleAbility(UseAbilityList[0].ID);
		DREnemyManager.Inst.SetSkillCounter();
		if(EnemyUnitData.IsForcedBattleSchedule == true)
		{
			DREnemyManager.Inst.TakeBattleSchedule();
		}
		// If no action type resulted, no icon is shown and the special action stays available.
		if(UseBattleAbilityType == DRConstant.EnemyBattleAbilityType.None)
		{
			return;
		}

		CreateSpecialActionIcon();
		SpecialActionAnimCtrl.Play(true);
		// Used up until ResetSpecialActionFlag makes it available again when selection reopens.
		IsCanSpecialAction = false;
    }
    
    /// <summary> 貫通ショット強制被弾行動アイコン表示・実行 </summary>
    public void InvalidPenetratingShotIcon()
    {
	    // Not shown while the special-action icon is visible, and not restarted while it is
	    // already visible itself.
	    if (SpecialActionAnimCtrl != null && SpecialActionAnimCtrl.gameObject.activeSelf)
	    {
			return;
	    }
		if(InvalidPenetrateAnimCtrl == null || InvalidPenetrateAnimCtrl.gameObject.activeSelf == false)
		{
			CreateInvalidPenetratingActionIcon();
			InvalidPenetrateAnimCtrl.Play(false);
		}
    }

    /// <summary> 貫通ショット無効アイコン生成メソッド </summary>
	private void CreateInvalidPenetratingActionIcon()
	{
		// Created once on demand, then reactivated and moved on later calls.
		if(InvalidPenetrateAnimCtrl == null)
		{
			GameObject iconObj = DRUtility.Instantiate(DREnemyManager.Inst.RefInvalidPenetratingIconPf, DRBattleUtility.Inst.RefTemp2DDefaultObj.transform);
            InvalidPenetrateAnimCtrl = iconObj.GetComponent<DREnemySpecialActionIconCtrl>();
            InvalidPenetrateAnimCtrl.Setup(this, DREnemySpecialActionIconCtrl.IconType.SpecialAction);
		}
		if(InvalidPenetrateAnimCtrl.gameObject.activeSelf == false)
		{
			InvalidPenetrateAnimCtrl.gameObject.SetActive(true);
		}
		InvalidPenetrateAnimCtrl.SetPosition();
	}

	/// <summary> 貫通ショット実行中断メソッド </summary>
	public void ResetInvalidPenetrateIcon()
	{
		if(InvalidPenetrateAnimCtrl != null && InvalidPenetrateAnimCtrl.gameObject.activeSelf == true)
		{
			InvalidPenetrateAnimCtrl.End();
		}
	}

	/// <summary> 貫通ショット削除メソッド </summary>
	public void DestroyInvalidPenetrateIcon()
	{
		if(InvalidPenetrateAnimCtrl != null)
		{
			Destroy(InvalidPenetrateAnimCtrl.gameObject);
			InvalidPenetrateAnimCtrl = null;
		}
	}

    /// <summary> 通常行動変更アイコン生成メソッド </summary>
    private void CreateSpecialActionIcon()
    {
        if (SpecialActionAnimCtrl == null)
        {
            GameObject iconObj = DRUtility.Instantiate(DREnemyManager.Inst.RefSpecialActionIconPf, DRBattleUtility.Inst.RefTemp2DDefaultObj.transform);
            SpecialActionAnimCtrl = iconObj.GetComponent<DREnemySpecialActionIconCtrl>();
            SpecialActionAnimCtrl.Setup(this, DREnemySpecialActionIconCtrl.IconType.SpecialAction);
        }

		if (SpecialActionAnimCtrl.gameObject.activeSelf == false)
		{
			SpecialActionAnimCtrl.gameObject.SetActive(true);
		}
        SpecialActionAnimCtrl.SetPosition();
        // The special-action icon replaces the invalid-penetrate icon, so the two are never shown
        // together.
        DestroyInvalidPenetrateIcon();
    }

    /// <summary> 通常行動変更アイコン実行中断メソッド </summary>
    public void ResetSpecialActionFlag()
    {
	    // Only special-action enemies re-enable the action and end a visible icon.
	    if (IsSpecialActionEnemy == false)
	    {
		    return;
	    }

        IsCanSpecialAction = true;

        if (SpecialActionAnimCtrl != null && SpecialActionAnimCtrl.gameObject.activeSelf)
        {
            SpecialActionAnimCtrl.End();
        }
    }

    /// <summary> 通常行動変更アイコン削除メソッド </summary>
    public void DestroySpecialActionIcon()
	{
		if (SpecialActionAnimCtrl != null)
		{
			Destroy(SpecialActionAnimCtrl.gameObject);
			SpecialActionAnimCtrl = null;
		}
    }

    /// <summary> 反応スキルアイコン生成メソッド </summary>
    private void CreateReactSkillIcon()
    {
        // Created once; each division with counter skills reactivates it and plays its animation.
        if (ReactSkillAnimCtrl == null)
        {
            GameObject iconObj = DRUtility.Instantiate(DREnemyManager.Inst.RefReactSkillIconPf, DRBattleUtility.Inst.RefTemp2DDefaultObj.transform);
            ReactSkillAnimCtrl = iconObj.GetComponent<DREnemySpecialActionIconCtrl>();
            ReactSkillAnimCtrl.Setup(this, DREnemySpecialActionIconCtrl.IconType.ReactSkill);
        }

		if (ReactSkillAnimCtrl.gameObject.activeSelf == false)
		{
			ReactSkillAnimCtrl.gameObject.SetActive(true);
		}

        ReactSkillAnimCtrl.Play(true);
        ReactSkillAnimCtrl.SetPosition();
    }

    /// <summary> 反応スキルアイコン実行中断メソッド </summary>
    private void ResetReactSkillIcon()
    {
        if (ReactSkillAnimCtrl != null && ReactSkillAnimCtrl.gameObject.activeSelf)
        {
            ReactSkillAnimCtrl.End();
        }
    }

    /// <summary> 危険アイコン生成メソッド </summary>
    private void CreateDangerIcon()
	{
		// Created in Init for counter-capable enemies and destroyed in OnFinishScene.
		if (DangerIconCtrl == null)
		{
			GameObject iconObj = DRUtility.Instantiate(DREnemyManager.Inst.RefDangerIconPf, DRBattleUtility.Inst.RefTemp2DDefaultObj.transform);
            DangerIconCtrl = iconObj.GetComponent<DREnemySpecialActionIconCtrl>();
            DangerIconCtrl.Setup(this, DREnemySpecialActionIconCtrl.IconType.Danger);
		}

		if (DangerIconCtrl.gameObject.activeSelf == false)
		{
			DangerIconCtrl.gameObject.SetActive(true);
		}

		DangerIconCtrl.SetPosition();
	}

    /// <summary> 危険アイコン削除メソッド </summary>
	public void DestroyDangerIcon()
	{
		if (DangerIconCtrl != null)
		{
			Destroy(DangerIconCtrl.gameObject);
			DangerIconCtrl = null;
		}
	}

    /// <summary> 衝突位置を更新する </summary>
    public void SetCollisionPosition()
    {
        // Collision center is the local position moved by CollisionCenterZ along the model's
        // forward and by CollisionCenterY along its up: facing +z with up +y, the offset is (0,
        // CenterY, CenterZ).
        Vector3 position = MyTransform.localPosition;
		Vector3 forward = ModelTrans.forward;
        Vector3 up = ModelTrans.up;
        
        // モデルの向きに後ろ方向を求める
        position.x += forward.x * CollisionCenterZ;
        position.y += forward.y * CollisionCenterZ;
        position.z += forward.z * CollisionCenterZ;
		
        // モデルの向きに上方向を求める
        position.x += up.x * CollisionCenterY;
        position.y += up.y * CollisionCenterY;
        position.z += up.z * CollisionCenterY;

        CollisionPosition = position;
    }

    /// <summary> 現プレイフレームの衝突位置を計算で求め返す </summary>
    public Vector3 GetCollisionPosition(float ratio)
    {
        // Interpolates between the last and the current collision positions: from z 10 to 12 with
        // ratio 0.25 gives z 10.5. A ratio of 1 or more returns the current position.
        Vector3 nowPos = CollisionPosition;
        if (ratio >= 1.0f)
        {
            return nowPos;
        }

        Vector3 vec;
        vec.x = (nowPos.x - LastPosition.x) * ratio;
        vec.y = (nowPos.y - LastPosition.y) * ratio;
        vec.z = (nowPos.z - LastPosition.z) * ratio;

        return LastPosition + vec;
    }

    /// <summary> 前プレイフレームの衝突位置を更新する </summary>
    public void UpdateLastPosition()
    {
        // Should be called once per play frame before SetCollisionPosition, so that the
        // interpolation spans one frame.
        LastPosition = CollisionPosition;
    }
    
    #endregion

    #region 中断復帰

	/// <summary>
	/// 体力割り増し地点の復帰
	/// </summary>
    public void ResumeHpPartition()
    {
        // Resume version of the partition check: it only hides the lines passed and moves the
        // index, with no combos, cancels or division changes.
        if (NowHitPointPartition < 0)
        {
            return;
        }

        if (NowHitPointPartition >= LastHitPointPartition)
        {
            return;
        }

        // 割り増しをいくつ通過したかを計算
        int hitPartition = GetHitPointPartition(InstanceData.Hp);

        if (hitPartition > NowHitPointPartition)
        {
            // HPが割り増しポイントを通過　ここ以外にエフェクトや処理は不要。
			if (hitPartition - 1 < HpPartitionLine.Length)
			{
				for (int i = NowHitPointPartition; i < hitPartition; i++)
				{
					// 割り増しポイント破壊の演出と処理
					if (HpPartitionLine[i] != null)
					{
						HpPartitionLine[i].SetActive(false);
					}
				}
			}
            NowHitPointPartition = hitPartition;

			if (HitItemCtrlDatas != null)
			{
				foreach (var item in HitItemCtrlDatas)
				{
					// Hit items whose HP threshold is already above the current HP are marked
					// spawned, so SpawnHitItem does not drop them again after a resume.
					if (InstanceData.Hp < item.HPBySpawnTiming)
					{
						item.Spawned = true;
					}
				}
			}
        }
    }

    /// <summary> 発動しているスキルのみ復帰 </summary>
    public void ResumeSkill()
    {
		// Restores this enemy's saved division, action, element, lot state and skill timer;
		// nothing happens when no record exists for MyNumber.
		var resumeData = DRBattleResumeManager.EnemyData;
        var index = resumeData.GetIndex(MyNumber);
        if (index < 0)
        {
            return;
        }
        
        // ★次の使用行動準備
        // ★使用行動の抽選系
        int useAbilityIndex = resumeData.UseAbilityIndex[index];
        if (useAbilityIndex >= 0)
        {
            SetUseBattleAbilityList(useAbilityIndex);
        }
        long abilityId = resumeData.AbilityID[index];
        // Restoring the action can arm a skill through SetupSkill, whose wait time is then
        // replaced by the saved timer below.
        if (abilityId > 0)
        {
            SetBattleAbility(abilityId);
        }

        //属性変化した敵の場合は保存された属性に戻す
        int element = resumeData.Element[index];
        // A saved element that differs is applied again, which also recolors the HP bar.
        if (element != (int)Element)
        {
            ChangeElement((DRData.EElement)element);
        }

        // ★抽選タイプ
        BattleAbilityLotManager.ResumeLot(
                resumeData.LotAbilityIdArray[index],
                resumeData.LotPriorityArray[index],
                resumeData.LotCountArray[index]);
                
        // ★スキルの発動待機情報　★発動待機タイミング
        index = resumeData.GetSkillIndex(MyNumber);
        // The saved remaining and base times replace the fresh wait, and SetDelaySkill will show
        // the saved fill.
        if (index >= 0)
        {
            SkillWaitTime = resumeData.EnemySkillData[index].SkillRemainTime;
            SkillWaitTimeBase = resumeData.EnemySkillData[index].SkillBaseTime;
            IsResumeSkillIconAmount = true;
        }
        
        // ペナルティスキルの場合
        if (EnemyUnitData.BattleAbilityTable.HasPenaltySkill)
        {
            // The penalty skill of the restored division is resumed with the manager.
            var penaltySkill = EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[UseBattleAbilityIndex].EnemyPenaltySkill;
            if (penaltySkill != null)
            {
                DREnemyManager.Inst.ResumePenaltySkill(this, penaltySkill);
            }
        }
    }

    /// <summary>
    /// Same restore as above, but with the values passed in instead of read from the saved data.
    /// </summary>
    public void ResumeSkill(int useAbilityIndex, long abilityId, int element, long[] LotAbilityIdArray, int[] LotPriorityArray, int[] LotCountArray, bool IsResumeSkillIconAmount, float SkillRemainTime, float SkillBaseTime)
    {
        // ★次の使用行動準備
        // ★使用行動の抽選系
        if (useAbilityIndex >= 0)
        {
            SetUseBattleAbilityList(useAbilityIndex);
        }
        if (abilityId > 0)
        {
            SetBattleAbility(abilityId);
        }

        //属性変化した敵の場合は保存された属性に戻す
        if (element != (int)Element)
        {
            ChangeElement((DRData.EElement)element);
        }

        // ★抽選タイプ
        BattleAbilityLotManager.ResumeLot(LotAbilityIdArray, LotPriorityArray, LotCountArray);

        // ★スキルの発動待機情報　★発動待機タイミング
        if (IsResumeSkillIconAmount)
        {
            SkillWaitTime = SkillRemainTime;
            SkillWaitTimeBase = SkillBaseTime;
            // The parameter of the same name hides the field, so the field is set through this.
            this.IsResumeSkillIconAmount = true;
        }

        // ペナルティスキルの場合
        if (EnemyUnitData.BattleAbilityTable.HasPenaltySkill)
        {
            var penaltySkill = EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[UseBattleAbilityIndex].EnemyPenaltySkill;
            if (penaltySkill != null)
            {
                DREnemyManager.Inst.ResumePenaltySkill(this, penaltySkill);
            }
        }
    }


    /// <summary>
    /// 属性に変更があったら敵の属性更新。
    /// </summary>
    /// <param name="element"></param>
    public void ChangeElement(DRData.EElement element)
    {
        // A changed element also recolors the HP bar and redraws its fill.
        if (Element != element)
        {
            Element = element;
            DRUtility.ChangeSlicedSpriteName(HpSlider.transform, Element);
            HpSlider.RefreshHpSlider((float)InstanceData.Hp / MaxHp);
        }
    }
    
    public void SetDefaultElement()
    {
        // Goes back to the master data element and recolors the bar without redrawing the fill.
        if (Element != EnemyUnitData.Element)
        {
            Element = EnemyUnitData.Element;
            DRUtility.ChangeSlicedSpriteName(HpSlider.transform, Element);
        }
    }

    #endregion

    /// <summary> 敵がダメージ増加地点に入ったときに呼び出すメソッド </summary>
    public void TriggerEnter(DRUtmostSkillDamageAmplifyFieldCtrl damageAmplifyField)
    {
        // Registers with the field, copies its coefficients and owner, and starts the synced dark
        // flash.
        damageAmplifyField.AddHitEnemy(this);

        IsInDamageAmplifyField = true;
        DamageAmplifyFieldCoefficientAlpha = damageAmplifyField.SkillData.CoefficientAlpha;
        DamageAmplifyFieldCoefficientBeta = damageAmplifyField.SkillData.CoefficientBeta;
        DamageAmplifyFieldOwnerID = damageAmplifyField.SkillOwner.GetInstanceID();

        // Started by name so that TriggerExit can stop it by name.
        StartCoroutine("DamageAmplifyFieldFlashing");
	}

    /// <summary> 敵がダメージ増加地点から出たときに呼び出すメソッド </summary>
    public void TriggerExit(DRUtmostSkillDamageAmplifyFieldCtrl damageAmplifyField)
	{
        damageAmplifyField.RemoveHitEnemy(this);

        IsInDamageAmplifyField = false;
        // Coefficients return to 1 and the owner to 0, and the flash stops and the color resets.
        DamageAmplifyFieldCoefficientAlpha = 1.0f;
        DamageAmplifyFieldCoefficientBeta = 1.0f;
        DamageAmplifyFieldOwnerID = 0;

        StopCoroutine("DamageAmplifyFieldFlashing");
        ResetDamageAmplifyFieldFlashing();
	}

	#region CounterEffect

    public void FlashReactIcon()
    {
        ReactSkillAnimCtrl.FlashReactIcon();
    }

    public void ResetReactIcon()
	{
        // Ignored when the react icon was never created.
        if (ReactSkillAnimCtrl == null)
        {
            return;
        }
        ReactSkillAnimCtrl.ResetReactIcon();
	}

	#endregion

    /// <summary> 防御力を下げるバフの残り時間を取得 </summary>
    public float RemainingTimeForDamageDownAtBreak()
    {
        // Same timer as IsValidDamageDown reads; saved for resumes.
        return DmgDownAtBreakCtrl.time;
    }

    /// <summary> 衝突判定データをattachする </summary>
    protected void AttachDecisionData()
    {
        // Radius and collision center scale with the unit size; IsCollision turns hit tests on.
        float scale = DRUtility.SizeToScale(EnemyUnitData.Size);
		SphereRadius = DRConstant.EnemyCollisionRadius * scale;
        // コライダー中央を腰あたりにする
        CollisionCenterY = DRConstant.EnemyCollisionCenterY * scale;
        CollisionCenterZ = DRConstant.EnemyCollisionCenterZ * scale;
        IsCollision = true;
    }

    /// <summary> 体力バー生成 </summary>
    private void CreateHpSlider()
    {
        // The bar is created under the shared bar parent, matched to the model and sized by unit
        // size, colored by element, and hidden until needed.
        GameObject hpSliderObj = DRUtility.Instantiate(DREnemyManager.Inst.RefPrefHPSlider, DREnemyManager.Inst.RefHPSliderParentTrans);
        RefHpSlider = hpSliderObj;
        HpSlider = RefHpSlider.GetComponent<DREnemyHpSlider>();
        HpSlider.SettingSlider(RefModelObject, DRUtility.SizeToHpBarScale(EnemyUnitData.Size));
        DRUtility.ChangeSlicedSpriteName(HpSlider.transform, Element);
        HpBreakTweenScale = RefHpSlider.GetComponent<TweenScale>();
        // The break tween stays off until CheckHitPointPartition resets and plays it.
        HpBreakTweenScale.enabled = false;
        hpSliderObj.SetActive(false);
    }

    /// <summary> 体力分割の割り増し生成 </summary>
    private void CreateHpPartition()
    {
        // Starts disabled (-1); special-action enemies and units with one division or none keep it
        // that way.
        NowHitPointPartition = -1;

        if (IsSpecialActionEnemy)
        {
            return;
        }

        // HPアビリティ区分が無い場合は分割演出をしない
        if (EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList == null 
            || EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList.Count <= 1)
        {
            return;
        }

		// HPアビリティに分割区分がいくつ存在するかを計算
        int divisionCountAll = EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList.Count;
        // Groups consecutive entries with the same Numbering: numberings [0, 0, 1, 2, 2] give
        // start indices [0, 2, 3], entry counts [2, 1, 2] and 3 partitions. Numbering values have
        // to fit the list length.
        int divisionCount = 0;
        int checkIndex = -1;

        int[] divisionIndexList = new int[divisionCountAll];
		int[] divisionCountList = new int[divisionCountAll];
        for (int i = 0; i < divisionCountAll; i++)
        {
            int numbering = EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[i].Numbering;
            if (checkIndex != numbering)
            {
                checkIndex = numbering;
                divisionIndexList[divisionCount] = i;
                divisionCount++;
            }

            divisionCountList[numbering]++;
        }

        // One past the last partition index, which CheckHitPointPartition uses as its end marker.
        LastHitPointPartition = divisionCount;
		
        // Each threshold is the damage taken before that partition begins: ratios 0.3, 0.3, 0.4 on
        // 1000 HP give [0, 300, 600], with the running total capped at the full HP.
        float ratio = EnemyBattleInfo.HP / 100.0f;
		HitPointPartitionValueList = new int[divisionCount];
		HPAbilityDivisionCountList = new int[divisionCount];
		float val = 0.0f;
		for (int i = 0; i < divisionCount; i++)
		{
			HitPointPartitionValueList[i] = (int)val;

			val += EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[divisionIndexList[i]].HPRatio * 100 * ratio;
			if (val > EnemyBattleInfo.HP)
			{
				val = EnemyBattleInfo.HP;
			}

            HPAbilityDivisionCountList[i] = divisionCountList[i];
		}

        // 演出
		NowHitPointPartition = 0;
        // Line positions: the bar is shrunk by 7 and split into 100 steps; each line sits at the
        // HP percent left, measured from the center at 50.
        Vector2 barScale = DRUtility.SizeToHpBarScale(EnemyUnitData.Size);
        float range = (barScale.x - 7) / 100.0f;
        // One line fewer than partitions: the ratios above give lines at 70 and 40 percent, at x =
        // 20 and -10 steps.
        HpPartitionLine = new GameObject[divisionCount - 1];
        float leftHPPercent = 100.0f;
        for (int i = 0; i < HpPartitionLine.Length; i++)
        {
            leftHPPercent -= EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[divisionIndexList[i]].HPRatio * 100.0f;
            HpPartitionLine[i] = DRUtility.Instantiate(DREnemyManager.Inst.RefHpPartitionLinePf, RefHpSlider.transform);
            Transform tmpTransform = HpPartitionLine[i].transform;
            var tmpScale = tmpTransform.localScale;
            tmpScale.y = barScale.y * 0.6f;
            tmpTransform.localScale = tmpScale;

            Vector3 localPosition = tmpTransform.localPosition;
            localPosition.x = range * ((int)leftHPPercent - 50);
            tmpTransform.localPosition = localPosition;
        }
    }

    private List<DRData.DRDataDrop> FilterDropItems(List<DRData.DRDataDrop> dropItems)
    {
        // Null becomes an empty list. Gate quests drop Gold entries; other quests get the same
        // list object back.
        if (dropItems == null)
        {
            return new List<DRDataDrop>();
        }
        var quest = DRDataManager.Instance.QuestManager.PlayerCurrentQuest;
        var isGateQuest = quest.Group.Type == EQuestType.Gate;
        return isGateQuest ? dropItems.FindAll(d => d.Type != EDropType.Gold) : dropItems;
    }

    /// <summary> ドロップ敵が持つアイテムを初期化 </summary>
    protected void InitHitItemCtrl()
    {
        // Spreads the on-damage drops evenly over HP: 3 drops on 1000 HP give thresholds 250, 500
        // and 750. The last drop has the highest threshold, so it appears first.
        HitItemCtrlDatas = new List<DREnemyHitItemCtrlData>();
        if (EnemyUnitData.OnDamageDropList == null)
        {
            return;
        }

        var dropItems = FilterDropItems(EnemyUnitData.OnDamageDropList);
        var dropcount = dropItems.Count;
        float val = 1.0f / (dropcount + 1);
        for (int i = 1; i <= dropcount; i++)
        {
            float hp = EnemyBattleInfo.HP * (val * i);
            HitItemCtrlDatas.Add(new DREnemyHitItemCtrlData((int)hp, dropItems[i - 1]));
        }
    }

    protected virtual void InitSkillDelay(DREnemyBattleInfo enemyInfo)
    {
        // The skill counter icon is created under the shared counter parent, flattened to z 0, and
        // hidden until SetDelaySkill shows it.
        RefSkillDelaySpriteObj = DRUtility.Instantiate(DREnemyManager.Inst.RefPrefSkillCounter, DREnemyManager.Inst.RefSkillCountersParentTrans);
        SkillIconTrans = RefSkillDelaySpriteObj.transform;
        Vector3 pos = SkillIconTrans.localPosition;
        pos.z = 0.0f;
        SkillIconTrans.localPosition = pos;

        // SkillIconAnim must be read from the new icon before it is used.
        SkillIconSetUp();
        NGUITools.SetActive(RefSkillDelaySpriteObj, false);
    }
    
    /// <summary> ヒット時に出現するアイテムを出現させる </summary>
    protected void SpawnHitItem()
	{
		// Every drop whose HP threshold the current HP has fallen below spawns once. Outside fever
		// mode it is queued in the manager's delayed list; in fever mode it appears at once.
		Transform parentTrans = DRBattleUtility.Inst.RefItemParentTrans; 
		DRObjectRecycleManager objRecycleMgr = DRObjectRecycleManager.Inst; 
		DREnemyManager mgr = DREnemyManager.Inst;
		int hp = InstanceData.Hp;
		
		foreach (DREnemyHitItemCtrlData item in HitItemCtrlDatas)
		{
			if (item.Spawned)
			{
				continue;
			}
			
			if (hp < item.HPBySpawnTiming)
			{
				// 演出
				if (DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.FeverMode)
				{
					mgr.DelayDropItemList.Add(new DREnemyManager.DelayDropItemData(this, item.RefItemMaster));
				}
				else
				{
					DRRecycleItem itemObj = objRecycleMgr.GetItemObject();
					itemObj.MyTransform.parent = parentTrans;
					itemObj.InitSettingItem(this, item.RefItemMaster);
				}
				
				item.Spawned = true;
			}
		}
	}

	private List<DRData.DRDataDrop> GetDropItemList()
	{
		// Death drops of the unit plus the battle info's drop set, both filtered for gate quests.
		var items = new List<DRData.DRDataDrop>();

        items.AddRange(FilterDropItems(EnemyUnitData.OnDeathDropList));
        
		if (EnemyBattleInfo.DropSet != null)
		{
			items.AddRange(FilterDropItems(EnemyBattleInfo.DropSet.DropList));
		}

		// フィーバー中の撃破ドロップ
	    DRFeverModePhaseCtrl feverPhaseCtrl = DRPhaseManager.Inst.NowPhaseCtrl as DRFeverModePhaseCtrl;
		// During fever mode the kill counter goes to 1 and straight back to 0, so every fever kill
		// adds this drop if it exists.
		if (feverPhaseCtrl)
		{
			feverPhaseCtrl.KillingCount++;
			if (feverPhaseCtrl.KillingCount == 1)
			{
				long debugFeverItemId = 1006001;
				
				var dropItemData = DRData.DRDataManager.Instance.UnitManager.GetDrop(debugFeverItemId);
				if (dropItemData != null)
				{
					items.Add(dropItemData);
				}
				
				// restart用
				feverPhaseCtrl.KillingCount = 0;
			}
		}
		
		return items;
	}
	
	/// <summary>
	/// ドロップするもの全種類
	/// </summary>
	protected void DropVoluntarilyItems()
	{
		// Drops the death items. In fever mode, or when no items are on the field yet, they appear
		// at once; otherwise they go into the delayed list.
		List<DRData.DRDataDrop> dropItems = GetDropItemList();
		bool isParentFeverMode = ( DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.FeverMode ) ? true : false;
		bool playerItemShortage = ( DRBattleUtility.Inst.RefItemParentTrans.childCount <= 0 ) ? true : false;
		
		Transform parentTrans = DRBattleUtility.Inst.RefItemParentTrans; 
		DRObjectRecycleManager objRecycleMgr = DRObjectRecycleManager.Inst; 
		DREnemyManager mgr = DREnemyManager.Inst;

		foreach (var dropItem in dropItems)
		{
			// Boss helpers only drop health and skill items.
			if (IsBossHelper)
			{
				if ( dropItem.Type != DRData.EDropType.Health && dropItem.Type != DRData.EDropType.Skill )
				{
					continue;	// すきっぷ
				}
			}

			if (!isParentFeverMode && !playerItemShortage)
			{
				mgr.DelayDropItemList.Add(new DREnemyManager.DelayDropItemData(this, dropItem));
			}
			else
			{
				DRRecycleItem itemObj = objRecycleMgr.GetItemObject();
				itemObj.MyTransform.parent = parentTrans;
				itemObj.InitSettingItem(this, dropItem);
			}
		}

	}

    /// <summary> ドロップアイテム追加 </summary>
    protected void DropUnit(DRPlayerCtrl player = null)
    {
        // Boss helpers never drop units. Passing a player forces the drop even when the battle
        // info has no unit drop, which is the steal case.
        if (IsBossHelper)
        {
			return;
        }

        if (IsCanDropUnit || player != null)
        {
            DRBattleDropUnitData dropData = new DRBattleDropUnitData();
            dropData.UnitData = EnemyUnitData.OnDeathDropPlayerUnitMaster;
            dropData.IsDoping = EnemyBattleInfo.DropUnitType == DREnemyBattleInfo.EDropUnitType.Doped ? true : false;

            DRRecycleItem itemObj = DRObjectRecycleManager.Inst.GetItemObject();
            itemObj.MyTransform.parent = DRBattleUtility.Inst.RefItemParentTrans;
            itemObj.InitSettingUnit(this, dropData, player);
        }
    }

    /// <summary> ドロップアイテム追加 </summary>
    protected void DropItem()
    {
        if (IsBossHelper)
        {
            return;
        }

        // Drops equipment or a reward set, depending on the battle info's drop item type and ID.
        if (IsCanDropItem)
        {
            DRRecycleItem itemObj = DRObjectRecycleManager.Inst.GetItemObject();
            itemObj.MyTransform.parent = DRBattleUtility.Inst.RefItemParentTrans;

            if (EnemyBattleInfo.dropItem == DREnemyBattleInfo.EDropItemType.Equipment)
            {
                DRData.DRDataEquipment equipment = DRData.DRDataManager.Instance.EquipmentManager.GetEquipment(EnemyBattleInfo.dropItemID, false);

                itemObj.InitSettingEquipment(this, equipment);
            }
            else
            {
                DRData.DRDataRewardSet rewardSet = DRData.DRDataManager.Instance.EconomyManager.GetRewardSet(EnemyBattleInfo.dropItemID);
				itemObj.InitSettingRewardSet(this, rewardSet);
			}
		}
	}

	public void DropSkillItem(DRPlayerShotBase causeShot, DRPlayerCtrl causeSkillUser, bool isBattleItemSkill, bool isCheckUtmostSkill, DRData.DRDataActiveSkillEnemy useSkill = null)
	{
		// The support skill bonus comes from the shot's owner, or else from the skill user unless
		// this is a battle item skill.
		bool isFeverMode = (DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.FeverMode);
		DRSupportSkillController supportSkillController = null;
		if (causeShot != null && causeShot.Ctrl != null)
		{
			supportSkillController = causeShot.Ctrl.SupportSkillCtrl;
		}
		else if (causeSkillUser != null && !isBattleItemSkill)
		{
			supportSkillController = causeSkillUser.SupportSkillCtrl;
		}

		DRData.DRDataActiveSkillActionEnemy skillAction = null;
		// Drops come from the skill passed in, or else from the current UseSkill, so callers must
		// drop before clearing it.
		if (useSkill != null)
		{
			skillAction = useSkill.Action;
		}
		else if (UseSkill != null)
		{
			skillAction = UseSkill.Action;
		}
		DRData.DRDataDropSet dropSet = skillAction != null ? skillAction.DropSet : null;
		if (dropSet != null)
		{
			// The resource-shift utmost skill only swaps drops for normal shots and only when
			// isCheckUtmostSkill is set.
			DRDataUtmostSkillResourceShift skillData = (isCheckUtmostSkill && causeShot != null && causeShot.IsNormalShot == true) ? causeShot.Ctrl.UnitData.UtmostSkill as DRDataUtmostSkillResourceShift : null;
			Transform parentTrans = DRBattleUtility.Inst.RefItemParentTrans; 
			DRObjectRecycleManager objRecycleMgr = DRObjectRecycleManager.Inst; 
			DREnemyManager mgr = DREnemyManager.Inst;
			int bonusValue = supportSkillController != null
								? supportSkillController.GetSkillResourceBonusValue(Element)
								: 0;

			DRData.DRDataDrop skillDrop = null;
			foreach (var dropItem in dropSet.DropList)
			{
				// スキル獲得量上昇の対象となるスキルドロップ
				if (skillDrop == null)
				{
					// The first Skill-type drop in the set becomes the template for the bonus
					// copies.
					skillDrop = (dropItem.Type == DRData.EDropType.Skill) ? dropItem : null;
				}

                if (IsBossHelper)
                {
		            if (dropItem.Type != DRData.EDropType.Health && dropItem.Type != DRData.EDropType.Skill)
		            {
			            continue;	// すきっぷ
		            }
                }

				// Outside fever mode, drops are queued and may be swapped for the utmost skill's
				// converted item; in fever mode they spawn at once without the swap.
				if (isFeverMode == false)
				{
					DRData.DRDataDrop dropItemUtmostConversion = (skillData != null && skillData.OriginalEnemyDropItem.ID == dropItem.ID) ? skillData.ConvertedEnemyDropItem : dropItem;
					mgr.DelayDropItemList.Add(new DREnemyManager.DelayDropItemData(this, dropItemUtmostConversion));
				}
				else
				{
					DRRecycleItem itemObj = objRecycleMgr.GetItemObject();
					itemObj.MyTransform.parent = parentTrans;
					itemObj.InitSettingItem(this, dropItem);
				}
			}
			if (skillDrop != null)
			{
				// The support skill bonus adds that many extra copies of the skill drop to the
				// delayed list, in fever mode too: a bonus of 2 adds two.
				for (int i = 0; i < bonusValue; i++)
				{
					DRData.DRDataDrop dropItemUtmostConversion = (skillData != null && skillData.OriginalEnemyDropItem.ID == skillDrop.ID) ? skillData.ConvertedEnemyDropItem : skillDrop;
					mgr.DelayDropItemList.Add(new DREnemyManager.DelayDropItemData(this, dropItemUtmostConversion));
				}
			}
		}

    }

    protected void DropsFeverSkillItem()
    {
        if (IsWhileFeverWait)
        {
			// While the player's active time is paused, the fever item waits in a coroutine
			// instead of spawning now.
			if (DRPlayerManager.Inst.PauseActiveTime == false)
			{
				DropFeverSkillItem();
			}
			else
			{
				StartCoroutine(WaitDropFeverSkillItem());
			}
        }
    }

	/// <summary> フィーバースキルのドロップ処理 </summary>
    private void DropFeverSkillItem()
    {
        DRRecycleItem itemObj = DRObjectRecycleManager.Inst.GetItemObject();
        itemObj.MyTransform.parent = DRBattleUtility.Inst.RefItemParentTrans;
        itemObj.InitSettingFever(this);
    }

	/// <summary> バトルポーズ中はドロップアイテム生成を遅らせる </summary>
	private IEnumerator WaitDropFeverSkillItem()
	{
		DRPlayerManager playerManager = DRPlayerManager.Inst;
		while (true)
		{
			// Stops waiting when the pause ends or when the item time group runs again, then
			// spawns the item.
			if (playerManager.PauseActiveTime == false)
			{
				break;
			}
			if (DRTime.GetTimeScale(DRTime.Group.Item) > 0.0f)
			{
				break;
			}
			
			yield return 0;
		}
		DropFeverSkillItem();
	}

    /// <summary>
    /// HP区分内の行動変化アビリティから、変化の重みで使用するアビリティのindexを抽選する。
    /// </summary>
    /// <param name="hpPart"> HP割り増し地点 </param>
    /// <param name="index"> HPアビリティ区分の先頭index </param>
	protected int GetUseBattleAbilityIndex(int hpPart, int index)
	{
		// 参照される状況でNUllになっていることがある
        if (EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList == null)
		{
        	// Without division data or with an index out of range, the start index is returned
        	// unchanged.
        	return index;
        }
		
        if (index < 0 || index >= EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList.Count)
        {
            return index;
        }
		
		// Weighted draw among the partition's entries: weights [3, 0, 1] give a roll of 1 to 4,
		// where 1 to 3 pick the first entry and 4 the third. Zero and missing weights are never
		// picked.
		int sum = 0;

		int candidateCount = HPAbilityDivisionCountList[hpPart];
		int? tranceWeight;

		int[] tranceWeightArray = new int[candidateCount];
		for (int i = 0; i < candidateCount; i++)
		{ 
			tranceWeightArray[i] = 0;

			tranceWeight = EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[index+i].TransformationWeight;
			if(tranceWeight != null)
			{
				tranceWeightArray[i] = tranceWeight.Value;
			}

			sum += tranceWeightArray[i];
		}
		
		int lot = 0;
        int lim = 0;

        // If every weight is 0, the roll is 1 and nothing matches, so the first entry is returned.
        lot = UnityEngine.Random.Range(1, sum + 1);
		for (int i = 0; i < candidateCount; i++)
		{
			if(tranceWeightArray[i]>0)
			{
				lim += tranceWeightArray[i];
				if (lim >= lot)
				{
					return index + i;
				}
			}
		}
		
        return index;
	}
	
	protected void SetUseBattleAbilityList(int index)
    {
        // Loads a division: its abilities, whether any is cooperative, its shootback gun set and
        // its counter skills. Invalid indices leave everything unchanged.
        if (EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList == null)
        {
            return;
        }

        if (index < 0 || index >= EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList.Count)
        {
            return;
        }

		IsCoopBattleAbility = false;
		
        UseAbilityList.Clear();
        for (int i = 0; i < EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[index].AbilityList.Count; i++)
        {
            UseAbilityList.Add(EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[index].AbilityList[i]);
			if(IsCoopBattleAbility == false)
				IsCoopBattleAbility = CheckIsCoopSkill(EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[index].AbilityList[i].Skill);
        }

        UseShootBackList.Clear();
        // The shootback list is read with the same index, so it needs at least as many entries as
        // the division list.
        UseShootBackList.Add(EnemyUnitData.BattleAbilityTable.ShootBackGunSetList[index]);
        UseBattleAbilityIndex = index;
		
		// 反応スキル取得
		EnemyCounterDataList = EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[UseBattleAbilityIndex].EnemyReactSkillList;
        // Divisions with counter skills show the react icon; other divisions end it.
        if(EnemyCounterDataList != null && EnemyCounterDataList.Count > 0)
        {
            CreateReactSkillIcon();
        }
        else
        {
            ResetReactSkillIcon();
        }
    }

	protected void SkillIconSetUp()
	{
		SkillIconAnim = RefSkillDelaySpriteObj.GetComponent<DREnemySkillIconAnim>();
	}

	protected void CreateSkillCancelEffect(bool isCancelSkill = false)
	{
		// The skill-break effect at the enemy and the break word 20 units above its screen
		// position; isCancelSkill moves the effect onto the player time group.
		DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetCommonEffect(DRObjectRecycleManager.CommonEffectID.SkillBreakEffect);
		if (isCancelSkill)
		{
			effect.Setup(DRTime.Group.PlayerUnit, DRBattleUtility.Inst.RefShotHitParentTrans, MyTransform.position);
		}
		else
		{
			effect.Setup(DRTime.Group.EnemyUnit, DRBattleUtility.Inst.RefShotHitParentTrans, MyTransform.position);
		}
		effect.Play();

		DRRecycleEffect effect2 = DRObjectRecycleManager.Inst.GetCommonEffect(DRObjectRecycleManager.CommonEffectID.SkillBreakWord);
		effect2.TimeGroup = DRTime.Group.PlayerUnit;
		effect2.MyTransform.parent = DREnemyManager.Inst.RefDamageParentTrans;
		effect2.MyTransform.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, MyTransform.position) + Vector3.up * 20.0f;
		effect2.Play();

        SysGame.Sound.PlaySE("SE_Btl_Enm_Cancel_Skill", effect.Effect, 0f);
		
        // The skill-start label switches to its break look when a presentation is running.
        if(SkillStart != null && SkillStart.LabelComponent != null)
        {
            SkillStart.LabelComponent.SettingBreak();
        }
	}

	protected void CreateBarrierBreakEffect(bool isCancelSkill = false)
	{
		// Same break effect and sound as a skill cancel, without the break word.
		DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetCommonEffect(DRObjectRecycleManager.CommonEffectID.SkillBreakEffect);
		if (isCancelSkill)
		{
			effect.Setup(DRTime.Group.PlayerUnit, DRBattleUtility.Inst.RefShotHitParentTrans, MyTransform.position);
		}
		else
		{
			effect.Setup(DRTime.Group.EnemyUnit, DRBattleUtility.Inst.RefShotHitParentTrans, MyTransform.position);
		}
		effect.Play();

        SysGame.Sound.PlaySE("SE_Btl_Enm_Cancel_Skill", effect.Effect, 0f);
		
	    if(SkillStart != null && SkillStart.LabelComponent != null)
        {
            SkillStart.LabelComponent.SettingBreak();
        }
	}

	/// <summary> 敵のダメージ減衰増加ゾーンに入ったときの赤点滅処理（スキルターゲットのと同じ） </summary>
    public IEnumerator DamageSkillTargetFlashing(DRData.EDamageLevel level)
    {
        // Flashes the model while it is the target of a damage skill, until
        // ResetDamageSkillTargetFlashing. None sets a fixed dark color and ends, leaving the guard
        // flag on.
        IsDamageSkillTargetColor = true;
        if (level == DRData.EDamageLevel.None)
        {
            SetMeshRenderVertexColor(new Color(0.2f, 0.2f, 0.2f, 1.0f));
            yield break;
        }

        bool isAdd = false;
        float ratio = 0.0f;
        Color defaultColor = Color.gray;
        // Factor level flashes gray to red, other levels gray to white, with a full cycle taking
        // 0.4 seconds of unscaled frame time.
        Color targetColor = (level == DRData.EDamageLevel.Factor) ? Color.red : Color.white;

        while (true)
        {
            if (isAdd == true)
            {
                ratio += Time.deltaTime * 5.0f;

                if (ratio >= 1.0f)
                {
                    isAdd = false;
                    ratio = 1.0f;
                }
            }
            else
            {
                ratio -= Time.deltaTime * 5.0f;

                if (ratio <= 0.0f)
                {
                    isAdd = true;
                    ratio = 0.0f;
                }
            }

            SetMeshRenderVertexColor((targetColor - defaultColor) * ratio + defaultColor);



            yield return 0;
        }
    }

    public void ResetDamageSkillTargetFlashing()
    {
        // Clears the guard so the paused pulses resume, and sets the neutral 0.5 gray.
        IsDamageSkillTargetColor = false;
        SetMeshRenderVertexColor(new Color(0.5f, 0.5f, 0.5f, 1.0f));
    }

    private IEnumerator DamageAmplifyFieldFlashing()
    {
        // Takes its ratio from a shared tween, so every enemy in a field flashes in step.
        IsDamageSkillTargetColor = true;

        float ratio = 0.0f;
        Color defaultColor = Color.gray;
        Color targetColor = Color.black;

        while (true)
        {
            ratio = DRGlobalCalculateManager.Inst.RefNewIconHighSpeedSyncTweenAlpha.value;
            SetMeshRenderVertexColor((targetColor - defaultColor) * ratio + defaultColor);

            yield return 0;
        }
    }

    private void ResetDamageAmplifyFieldFlashing()
    {
        IsDamageSkillTargetColor = false;
        SetMeshRenderVertexColor(new Color(0.5f, 0.5f, 0.5f, 1.0f));
    }

    protected void PlayElementChangeSkill(int index)
    {
        if (EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList == null)
        {
            return;
        }

		// フィーバー中は属性変化しない
        if(DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.FeverMode)
        {
            return;
        }

        // Changes element only when the division names an element different from the current one,
        // and never in fever mode.
        DRData.EElement element = Element;
        var tIndex = EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[index].TransformationElement;
		element = tIndex == null ? element : tIndex.Value;
        if (element != Element)
        {
            CreateElementChangeSkill(this, element);
        }
    }

    protected void PlayPenaltySkill(int index)
    {
        // Starts, replaces or ends the penalty skill for the new division, outside fever mode and
        // only for units that have penalty skills.
        if (EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList == null)
        {
            return;
        }

        // フィーバー中はペナルティスキルを発動しない
        if (DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.FeverMode)
        {
            return;
        }
		
		if (false == EnemyUnitData.BattleAbilityTable.HasPenaltySkill)
		{
			return;
		}
		
        var penaltySkill = EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[index].EnemyPenaltySkill;
		// With no active penalty, the division's penalty starts. With one active, no penalty in
		// the division ends it, and a different ID replaces it.
		if (null == DRPlayerPenaltyManager.Inst.ActivePenalty)
		{
			if (null != penaltySkill)
			{
				DREnemyManager.Inst.CreatePenaltySkill(this, penaltySkill);
			}
		}
		else
		{
			if (null == penaltySkill)
			{
				DREnemyManager.Inst.FinishPenaltySkill(this);
			}
			else
			{
				if (DRPlayerPenaltyManager.Inst.ActivePenalty.ID != penaltySkill.ID)
				{
					DREnemyManager.Inst.CreatePenaltySkill(this, penaltySkill);
				}
			}
		}
    }

    #region skill act judge
    private void SetSkillWaitTime(float waitTime)
	{
		// A positive wait sets both times. Zero or less gives a base of 1 and 0 remaining, so the
		// skill fires on the next SubSkillDelay and the fill ratio never divides by zero.
		if (waitTime > 0.0f)
		{
			SkillWaitTimeBase = SkillWaitTime = waitTime;
		}
		else
		{
			SkillWaitTimeBase = 1.0f;
			SkillWaitTime = 0.0f;
		}
    }


    #endregion

    /// <summary> 属性変化スキルの演出を生成する </summary>
    protected void CreateElementChangeSkill(DREnemyCtrlBase user, DRData.EElement element)
    {
        // Any earlier element-change presentation is destroyed first, so only one exists at a
        // time.
        if (SkillElementChange != null)
        {
            Destroy(SkillElementChange.gameObject);
            SkillElementChange = null;
        }

        GameObject elementChangeObj = DRUtility.Instantiate(DREnemyManager.Inst.RefPrefEnemySkillElementChange, DRPlayerManager.Inst.RefSkill2DParent.transform);
        SkillElementChange = elementChangeObj.GetComponent<DREnemySkillElementChange>();
        SkillElementChange.Setting(user, element);
        SkillElementChange.Initialize(false);
    }

    public virtual void ProcShotWhenBreak()
    {
    }

    /// <summary> 死亡処理 </summary>
    protected virtual void Dead(DRPlayerShotBase causeShot, DRPlayerCtrl causeSkillUser, bool isBattleItemSkill)
    {
        // Death handling: command, tutorial event, skill drops and cancel effect, own drops,
        // penalty cleanup, cooperation reset, then wave bookkeeping.
        PushCmd(DRConstant.EnemyCmdType.Die);
        if (!DRTutorialUtility.IsEndAllTutorial())
        {
            DRUtility.RootBroadcastMessage("OnEnemyDead", SendMessageOptions.DontRequireReceiver);
        }

        DmgDownAtBreakCtrl.Finish();

        // A waiting fever enemy drops the fever item. Any other enemy holding a skill drops its
        // skill items and shows the cancel effect, with no drop conversion for battle item skills.
        if (IsWaitSkill)
        {
            if (IsWhileFeverWait)
            {
                DropsFeverSkillItem();
                SysGame.Sound.StopSE("SE_Btl_Enm_Fever_Charge", SysSound.FadeTimeType.None);
            }
            else if (UseSkill != null)
            {
                DropSkillItem(causeShot, causeSkillUser, isBattleItemSkill, !isBattleItemSkill);
                CreateSkillCancelEffect();
                SysGame.Sound.StopSE("SE_Btl_Enm_Escape_Charge", SysSound.FadeTimeType.None);
            }
        }
        else if (UseSkill != null)
        {
            DropSkillItem(causeShot, causeSkillUser, isBattleItemSkill, !isBattleItemSkill);
            CreateSkillCancelEffect();
        }

        if (SkillPrevAct != null)
        {
            Destroy(SkillPrevAct.gameObject);
            SkillPrevAct = null;
        }

        // Skipped when the enemy is removed without a real kill, such as a skip or self-destruct.
        if (!IgnoreDropWhenDead)
        {
            DropVoluntarilyItems();
            DropUnit();
            DropItem();
        }

        DREnemyManager mgr = DREnemyManager.Inst;
        DRPlayerPenaltyManager penaltyMgr = DRPlayerPenaltyManager.Inst;
        CreatePenaltyShootbacks();
        // The penalty ends if this enemy is the one using it.
        if (penaltyMgr.ActivePenalty != null && MyInstanceID == penaltyMgr.PenaltyUser.MyInstanceID)
        {
            DREnemyManager.Inst.FinishPenaltySkill(this);
        }

        if (IsCoopParent)
        {
            mgr.ResetCoopSkillState(false);
        }

        mgr.WaveInfo.EscapeInfos.Remove(this);
        DestroyEffect();
        // Bosses are not marked dead by number, but every enemy is added to the dead list.
        if (!IsBoss)
        {
            mgr.SetIsDead(MyNumber, true);
        }
        mgr.WaveInfo.DeadInfos.Add(this);
    }

    /// <summary> モデルの読み込み </summary>
    protected void LoadCharacter()
    {
        DRCustomCharacterLoader loader = GetComponent<DRCustomCharacterLoader>();
        // Unique face textures use the sort order; -1 selects the shared face.
        DRCustomCharacterInfo info = new DRCustomCharacterInfo(
            EnemyUnitData.Class,
            EnemyUnitData.Element,
            EnemyUnitData.Size,
            EnemyUnitData.Rank,
            EnemyUnitData.ModelBodyID,
            EnemyUnitData.SkeletonID,
            EnemyUnitData.IsUseUniqueModelFaceTexture ? EnemyUnitData.SortOrder : -1,
            EnemyUnitData.SortOrder,
            EnemyUnitData.SortOrder,
            EnemyUnitData.IsModelCasting,
            EnemyUnitData.IsHumanoid);
        loader.Load(info);
        loader.ReLoad();
        // Counts load requests; OnGenerateFinished raises LoadedCount when the model is ready.
        DREnemyManager.Inst.LoadCount++;
    }

    /// <summary> スキル待機中のエフェクトを消す </summary>
    protected void DestroyEffect()
    {
        // Fever effects are only deactivated, so they can be shown again, while the aura and field
        // circle are despawned and their references cleared.
        if (FeverAuraEffectObj != null)
        {
            FeverAuraEffectObj.SetActive(false);
        }
        if (FeverSignEffectObj != null)
        {
            FeverSignEffectObj.SetActive(false);
        }
        if (SpAttackAuraEffectObj != null)
        {
            SpAttackAuraEffectObj.Despawn();
            SpAttackAuraEffectObj = null;
        }
        if (FieldCircleEffect != null)
        {
            FieldCircleEffect.Despawn();
            FieldCircleEffect = null;
        }
    }

    /// <summary> 協力型のスキルかどうか </summary>
    protected bool CheckIsCoopSkill(DRData.DRDataActiveSkillEnemy skill)
    {
        if (skill == null)
        {
            return false;
        }

        // Only Damage, Recover and Shield actions carry a chainable flag; every other type is
        // never cooperative.
        switch (skill.Type)
        {
            case DRData.EEnemySkillType.Damage:
                return (skill.Action as DRData.DRDataActiveSkillActionEnemyDamage).IsChainable;
            case DRData.EEnemySkillType.Recover:
                return (skill.Action as DRData.DRDataActiveSkillActionEnemyHeal).IsChainable;
            case DRData.EEnemySkillType.Shield:
                return (skill.Action as DRData.DRDataActiveSkillActionEnemyShield).IsChainable;
            default:
                return false;
        }
    }

    /// <summary> 反応スキルアイコンの表示レイヤーを切り替える </summary>
    public void SwitchReactSkillIconLayer(bool isForward, bool isAppeal)
    {
        // Moves a visible react icon between the default and foreground UI panels.
        if (ReactSkillAnimCtrl == null)
        {
            return;
        }
        if (!ReactSkillAnimCtrl.gameObject.activeSelf)
        {
            return;
        }

        UIPanel parentPanel = isForward ? DRBattleUtility.Inst.Ref2DDefaultUIPanel : DRBattleUtility.Inst.Ref2DForegroundUIPanel;
        UIPanel childPanel = isForward ? DRBattleUtility.Inst.Ref2DForegroundUIPanel : DRBattleUtility.Inst.Ref2DDefaultUIPanel;
        Transform parentTransform = isForward ? DRBattleUtility.Inst.RefTemp2DForegroundObj.transform : DRBattleUtility.Inst.RefTemp2DDefaultObj.transform;
        DRBattleUtility.Inst.SetNGUIObjectLayer(ReactSkillAnimCtrl.gameObject, parentTransform, parentPanel, childPanel);

        // Forward with appeal stops the loop at scale 52 and plays the appeal; every other case
        // resets the icon to that scale.
        if (isForward && isAppeal)
        {
            ReactSkillAnimCtrl.StopLoop(new Vector3(52.0f, 52.0f, 1.0f));
            ReactSkillAnimCtrl.StartAppeal();
        }
        else
        {
            ReactSkillAnimCtrl.ResetScale(new Vector3(52.0f, 52.0f, 1.0f));
        }
    }

    /// <summary> 盗みでユニットをドロップできるか </summary>
    public bool IsDroppableBySteal()
    {
        // Stealing needs a living non-helper enemy with a drop rate above 0, not already robbed,
        // in a battle where the player has not stolen yet.
        return !IsDying
               && !DRPlayerManager.Inst.AlreadyStolen
               && !IsBossHelper
               && !LostUnitBySteal
               && 0.0f < EnemyBattleInfo.DropRate;
    }

    /// <summary> 盗みによるユニットのドロップ </summary>
    public bool LostUnit(float stealRate)
    {
        if (!IsDroppableBySteal())
        {
            return false;
        }

        // Success chance is stealRate percent times the drop rate: 50 and 0.4 give 0.2, so a
        // random value above 0.2 fails.
        if (stealRate / 100.0f * EnemyBattleInfo.DropRate < UnityEngine.Random.value)
        {
            return false;
        }

        DRPlayerCtrl player = DRPlayerManager.Inst.ActivePlayerCtrl;
        DropUnit(player);
        DRPlayerManager.Inst.AlreadyStolen = true;
        LostUnitBySteal = true;
        // A successful steal marks both sides and saves resume data right away.
        DRBattleResumeManager.Save(DRConstant.BattleResumeType.Steal);
        return true;
    }

    /// <summary>
    /// A magic circle effect for player shots aimed at this enemy. It sits at the default position
    /// and follows the enemy while the oldest queued shot is still alive.
    /// </summary>
    protected class FieldEffect
    {
        DRRecycleEffect Effect;
        Queue<DRPlayerShotBase> Shots;
        /// <summary>
        /// Rest position of the circle when no tracked shot remains.
        /// </summary>
        Vector3 DefaultPosition = new Vector3(0.0f, 0.0f, 18.0f);
		float Size = 1.2f;

        public FieldEffect()
        {
            Effect = null;
            Shots = new Queue<DRPlayerShotBase>();
            Spwan();
        }

        public void Despawn()
        {
            if(Effect == null)
            {
                return;
            }

            Effect.Despawn();
            Effect = null;
        }

        public void Enqueue(DRPlayerShotBase shot)
        {
            Shots.Enqueue(shot);
        }

        public void SetActive(bool isActive)
        {
            if(Effect != null && Effect.Effect != null)
            {
                Effect.Effect.SetActive(isActive);
            }
        }

        /// <summary>
        /// Does nothing when an effect already exists; otherwise takes a circle from the recycle
        /// pool under the 3D skill parent.
        /// </summary>
        public void Spwan()
        {
            if(Effect != null)
            {
                return;
            }
            Effect = DRObjectRecycleManager.Inst.GetMagicCircleEffect(0);
            Effect.Setup(DRTime.Group.PlayerShot, DRPlayerManager.Inst.RefSkill3DParent.transform, DefaultPosition);
			Effect.SetParticleStartSize(Size);
            Effect.Play();
            Effect.Effect.SetActive(true);
        }

        public void Update(Vector3 targetPosition)
        {
            // Dead or destroyed shots are removed from the front; the first live one keeps the
            // circle on the target.
            while(0 < Shots.Count)
            {
                DRPlayerShotBase shot = Shots.Peek();
                if(shot != null && shot.MyTransform != null && Effect != null)
                {
                    Effect.MyTransform.localPosition = targetPosition;
                    break;
                }
                Shots.Dequeue();
            }

            // Shot すべて消えていたら元の場所に戻す
            if(Shots.Count == 0)
            {
                // Once the queue is empty, the circle goes back to its rest position.
                Effect.MyTransform.localPosition = DefaultPosition;
            }
        }
    }

    private enum CreateEffectType
    {
        ShootBack,
    }
}
