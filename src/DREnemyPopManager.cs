/*
 * Spawns the enemies of one annihilation wave and slides their spawn effects forward when a
 * deadline move is requested. Three nested state machines drive the spawning. The manager's
 * ManagerState ticks a PopSetCtrl, which runs the ordinary PopCtrl groups in order, waits for the
 * field to empty, then repeats the loop groups. Each PopCtrl steps through its point sets with a
 * warning, a summon and an appearance phase. Each appearance starts a tracked CreateEnemy
 * coroutine, and the manager reaches Finish only after the pop set finishes and every tracked
 * coroutine has ended. StartEnemyPop (or ResumeEnemyPop) must run before the state machine does
 * anything, and StopEnemyPop returns everything to None.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DREnemyPopManager : MonoBehaviour
{
	/// <summary>
	/// Built by StartEnemyPop. UpdateHPSlider reads it only when HpSlider exists, and HpSlider is
	/// only created after this is set.
	/// </summary>
	public DREnemyPopManager.PopSetCtrl Ctrl;

	/// <summary>
	/// Last remaining count sent to the slider; StartEnemyPop sets it to -1 so the first
	/// UpdateHPSlider always refreshes.
	/// </summary>
	private int HpSliderValue;

	/// <summary>
	/// Number given to the next spawned enemy and incremented by each CreateEnemy; OnFinishScene
	/// resets it and ResumeEnemyPop overwrites it from saved data.
	/// </summary>
	public int EnemyPopMyNumber = EnemyPopMyNumberStart;

	/// <summary>
	/// Set by AddDeadlineMove. While true, Update calls MoveDeadline every frame and newly created
	/// route moves receive the deadline flag.
	/// </summary>
	private bool IsDeadline;

	/// <summary>
	/// Distance passed to the last AddDeadlineMove; each PopCtrl records it so it can measure how
	/// far the field slid after its warning began.
	/// </summary>
	private float SlideValue;

	/// <summary>
	/// Easing angle for the slide. It grows by 3 per second of Time.deltaTime, is capped at
	/// DRConstant.Rad90, and its sine scales SlideValue.
	/// </summary>
	private float DeadlineTime;

	/// <summary>
	/// Part of SlideValue already applied to the effects, so each frame adds only the difference.
	/// </summary>
	private float LastMove;

	/// <summary>
	/// CreateEnemy coroutines still running; IsCoroutineFinished treats an empty list as all spawns
	/// done.
	/// </summary>
	private List<Coroutine> CheckCoroutineList = new List<Coroutine>();

	private List<DREnemyCmdPatternMove> MoveCmd = new List<DREnemyCmdPatternMove>(10);

	/// <summary>
	/// Entries are not removed when a WarningEffect coroutine destroys its object, so readers of
	/// this list skip null entries.
	/// </summary>
	private List<GameObject> WarningEffectObjList = new List<GameObject>(15);

	private List<GameObject> SummonEffectObjList = new List<GameObject>(4);

	private const int EnemyPopMyNumberStart = 2000;

	/// <summary>
	/// PopCtrl stays in WaitOnWarning this long before moving to the summon phase; the warning
	/// object itself lives for WarningEffectDestroyTime.
	/// </summary>
	private const float WarningEffectWaitingTime = 2f;

	private const float WarningEffectDestroyTime = 2.5f;

	private const float SummonStartEffectDestroyTime = 3f;

	public GameObject RefWarningEffectPf;

	public GameObject RefSummonStartEffectPf;
    public GameObject RefSummonLoopEffectPf;

	public GameObject ReffLandingSmokeEffectPf;

	private const float SummonEndWaitTime = 0.3f;

	/// <summary>
	/// Enemies instantiated whose model has not loaded yet; counted as remaining so the HP slider
	/// does not drop while they are invisible.
	/// </summary>
	private int LoadWaitCount;

	/// <summary>
	/// Zero while IsStop holds, so the pop timers and effect lifetimes driven by this value freeze
	/// during pauses.
	/// </summary>
	private float DeltaTime
	{
		get
		{
			if (this.IsStop)
			{
				return 0f;
			}
			return DRTime.deltaTime[(int)DRTime.Group.Other];
		}
	}

	private bool IsStop
	{
		get
		{
            // True outside the Active phase, while the player has paused active time, or while an
            // enemy skill time stop is in effect.
            return DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active
                || DRPlayerManager.Inst.PauseActiveTime
                || DREnemyManager.Inst.SkillTimeStopMode != DRConstant.EnemySkillTimeStopMode.None;
		}
	}

    public bool IsReachedDeadline { get; set; }

    public DREnemyHpSlider HpSlider { get; private set; }

    public DRData.DRDataWaveAnnihilation WaveData { get; private set; }

    public DREnemyPopManager.ManagerState State { get; private set; }

	/// <summary>
	/// Replaces MoveCmd with a new list, so any commands added before Start runs are dropped.
	/// </summary>
	private void Start()
	{
		this.State = DREnemyPopManager.ManagerState.None;
		this.MoveCmd = new List<DREnemyCmdPatternMove>(8);
		this.IsDeadline = false;
		this.SlideValue = 0f;
		this.DeadlineTime = 0f;
		this.LastMove = 0f;
		this.IsReachedDeadline = false;
	}

	/// <summary>
	/// The slider and the deadline slide run before the stop checks. MoveDeadline uses
	/// Time.deltaTime rather than DeltaTime, so the slide keeps moving even while IsStop holds.
	/// </summary>
	private void Update()
	{
		this.UpdateHPSlider();
		if (this.IsDeadline)
		{
			this.MoveDeadline();
		}
		// In None the deadline crossing check below is skipped as well, so it only runs after
		// popping has started.
		if (this.State == DREnemyPopManager.ManagerState.None)
		{
			return;
		}
		if (this.IsStop)
		{
			return;
		}
		switch (this.State)
		{
		case DREnemyPopManager.ManagerState.Create:
			this.Create();
			break;
		case DREnemyPopManager.ManagerState.WaitCoroutine:
			this.WaitCoroutine();
			break;
		}
        // Drops entries that compare equal to null; the i-- makes the loop revisit the element
        // that shifted into the removed slot.
        for (int i = 0; i < this.MoveCmd.Count; i++)
        {
            if (this.MoveCmd[i] == null)
            {
                this.MoveCmd.RemoveAt(i--);
            }
        }
		if (DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active && !DRPlayerManager.Inst.PauseActiveTime)
		{
			foreach (DREnemyManager.EnemyCtrlInfo enemyInfo in DREnemyManager.Inst.WaveInfo.AppearedPopInfos)
			{
				// An enemy counts as past the line when its z minus a size-based offset is at or
				// below FieldDeadlinePositionZ. The first such enemy ends the scan, and the check
				// repeats on every frame that this still holds.
				if (enemyInfo.Ctrl.MyTransform.localPosition.z - DRUtility.SizeToScaleDeadlineY(enemyInfo.Ctrl.EnemyUnitData.Size) <= DRConstant.FieldDeadlinePositionZ)
				{
					this.IsReachedDeadline = true;
					DRPhaseManager.Inst.OnReachedDeadline();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Remaining is enemies not yet appeared in ordinary pops, plus enemies on the field, plus
	/// enemies still loading. For example, with 10 total, 4 unappeared, 3 on the field and 1
	/// loading, the slider gets 8 / 10 = 0.8. Loop pops are not counted, which fits the slider only
	/// being made when there are none.
	/// </summary>
	private void UpdateHPSlider()
	{
		if (this.HpSlider != null && 0 <= DRPhaseManager.Inst.NowTournament)
		{
			int restCount = this.Ctrl.GetRestPopCount() + DREnemyManager.Inst.WaveInfo.AppearedPopCount + this.LoadWaitCount;
			if (restCount != this.HpSliderValue)
			{
				this.HpSliderValue = restCount;
				this.HpSlider.RefreshHpSlider(1f * (float)restCount / (float)this.Ctrl.GetTotalPopCount());
			}
		}
	}

	/// <summary>
	/// Advances the pop set with the pause-aware delta; once it reports Finish, the manager waits
	/// for outstanding CreateEnemy coroutines.
	/// </summary>
	private void Create()
	{
		this.Ctrl.Update(this.DeltaTime);
		if (this.Ctrl.State == DREnemyPopManager.PopSetCtrl.PopSetCtrlState.Finish)
		{
			this.State = DREnemyPopManager.ManagerState.WaitCoroutine;
		}
	}

	private void WaitCoroutine()
	{
		if (this.IsCoroutineFinished())
		{
			this.State = DREnemyPopManager.ManagerState.Finish;
		}
	}

	private void OnDeadlineFinished()
	{
		this.IsReachedDeadline = false;
	}

	/// <summary>
	/// Stops all popping and resets the enemy numbering to its start value.
	/// </summary>
	private void OnFinishScene()
	{
		this.StopEnemyPop();
		this.EnemyPopMyNumber = EnemyPopMyNumberStart;
	}

	/// <summary>
	/// Calls arriving outside Create are dropped. Each accepted spawn is tracked so WaitCoroutine
	/// can tell when it completes.
	/// </summary>
	private void Appearance(DREnemyPopManager.PopPointCtrl PopPoint, float SlideValue, GameObject SummonEffectObj)
	{
		if (this.State != DREnemyPopManager.ManagerState.Create)
		{
			return;
		}
		this.StartCheckCoroutineFinish(base.StartCoroutine(this.CreateEnemy(PopPoint, SlideValue, SummonEffectObj, null)));
	}

	/// <summary>
	/// Level is the wave's ServantLevel plus the quest's AddLevel when IsEnemyLevelUp is set. For
	/// example, level 5 with AddLevel 3 gives 8. HP, attack and defense come from the enemy data
	/// for that level. WaveData must already be set, since PopPointCtrl.Initialize calls this.
	/// </summary>
	private DRData.DREnemyBattleInfo GetBattleInfo(DRData.DRDataEnemyUnit enemy)
	{
		int currentLevel = this.GetCurrentLevel(this.WaveData.ServantLevel);
		int hp = 0;
		int attack = 0;
		int defense = 0;
		enemy.GetParametersForLevel(currentLevel, out hp, out attack, out defense);
		return new DRData.DREnemyBattleInfo(0L, enemy, currentLevel, hp, attack, defense, null, DRData.DREnemyBattleInfo.EDropUnitType.None, false, false, false, false, false, 0, DRData.DREnemyBattleInfo.EDropItemType.None, 0L);
	}

	private int GetCurrentLevel(int defaultLevel)
	{
		int result = defaultLevel;
		DRData.DRDataQuest quest = DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest;
		if (quest != null && quest.IsEnemyLevelUp)
		{
			result += quest.AddLevel;
		}
		return result;
	}

	/// <summary>
	/// Eases the effects forward so their total offset equals sin(DeadlineTime) * SlideValue. For
	/// example, with SlideValue 6, a frame where the sine reaches 0.5 targets 3; if LastMove is 2,
	/// the step is 1. Warning effects are clamped to z 15 after moving; summon effects are not
	/// clamped.
	/// </summary>
	protected void MoveDeadline()
	{
		if (this.DeadlineTime >= DRConstant.Rad90)
		{
			return;
		}
		this.DeadlineTime += 3f * Time.deltaTime;
		if (this.DeadlineTime >= DRConstant.Rad90)
		{
			this.DeadlineTime = DRConstant.Rad90;
		}
		float step = Mathf.Sin(this.DeadlineTime) * this.SlideValue - this.LastMove;
		this.LastMove += step;
		Vector3 moveOffset = Vector3.forward * step;
		for (int i = 0; i < this.SummonEffectObjList.Count; i++)
		{
			if (!(this.SummonEffectObjList[i] == null))
			{
				this.SummonEffectObjList[i].transform.localPosition += moveOffset;
			}
		}
		for (int j = 0; j < this.WarningEffectObjList.Count; j++)
		{
			if (!(this.WarningEffectObjList[j] == null))
			{
				this.WarningEffectObjList[j].transform.localPosition += moveOffset;
				if (this.WarningEffectObjList[j].transform.localPosition.z > 15f)
				{
					Vector3 localPosition = this.WarningEffectObjList[j].transform.localPosition;
					localPosition.z = 15f;
					this.WarningEffectObjList[j].transform.localPosition = localPosition;
				}
			}
		}
	}

	private void StartWarningEffectCoroutine(Vector3 EffectPosition, float SlideValue)
	{
		base.StartCoroutine(this.WarningEffect(EffectPosition, SlideValue));
	}

	/// <summary>
	/// Starts the timed start effect and returns the untimed loop effect. The caller keeps that
	/// object until CreateEnemy or StopEnemyPop destroys it.
	/// </summary>
	private GameObject StartSummonEffect(Vector3 EffectPosition, float SlideValue)
	{
		base.StartCoroutine(this.SummonStartEffect(EffectPosition, SlideValue));
		return this.SummonLoopEffect(EffectPosition, SlideValue);
	}

	/// <summary>
	/// Searches ordinary pops first, then loop pops, and returns the first point with the given ID,
	/// or null if none matches.
	/// </summary>
	private DREnemyPopManager.PopPointCtrl GetPopPoint(long PopPointID)
	{
		foreach (DREnemyPopManager.PopCtrl pop in this.Ctrl.PopCtrlList)
		{
			foreach (DREnemyPopManager.PopPointSetCtrl pointSet in pop.PointSets)
			{
				foreach (DREnemyPopManager.PopPointCtrl point in pointSet.Points)
				{
					if (point.Data.ID == PopPointID)
					{
						return point;
					}
				}
			}
		}
		foreach (DREnemyPopManager.PopCtrl pop in this.Ctrl.LoopPopCtrlList)
		{
			foreach (DREnemyPopManager.PopPointSetCtrl pointSet in pop.PointSets)
			{
				foreach (DREnemyPopManager.PopPointCtrl point in pointSet.Points)
				{
					if (point.Data.ID == PopPointID)
					{
						return point;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The checker coroutine removes the entry after the watched coroutine ends. StopAllCoroutines
	/// also kills these checkers, so StopEnemyPop clears the list itself.
	/// </summary>
	private void StartCheckCoroutineFinish(Coroutine cor)
	{
		this.CheckCoroutineList.Add(cor);
		base.StartCoroutine(this.CheckCoroutineFinish(cor));
	}

	private IEnumerator CheckCoroutineFinish(Coroutine cor)
	{
		yield return cor;
		this.CheckCoroutineList.Remove(cor);
		yield break;
	}

	public bool IsCoroutineFinished()
	{
		return this.CheckCoroutineList.Count < 1;
	}

	/// <summary>
	/// Instantiates the enemy, assigns its number and waits frame by frame for its model to load.
	/// If the manager reached Finish during the load, the enemy is handed to battle trash. A fresh
	/// spawn receives a route move built from its pop point. A resumed spawn instead gets its HP,
	/// shield, shield break effect, defense down and position restored, and its route move comes
	/// later from ResumePopEnemyRouteMove.
	/// </summary>
	private IEnumerator CreateEnemy(DREnemyPopManager.PopPointCtrl PopPoint, float SlideValue, GameObject SummonEffectObj, DRPopEnemyResumeData.DRPopEnemyUnitResumeData ResumeData)
	{
		DREnemyManager manager = DREnemyManager.Inst;
		GameObject EnemyObj = DRUtility.Instantiate(manager.RefPrefPopEnemysObj, manager.RefEnemysParentTrans);
		DRPopEnemyCtrl Ctrl = EnemyObj.GetComponent<DRPopEnemyCtrl>();
		Ctrl.MyNumber = this.EnemyPopMyNumber++;
		Ctrl.Init(PopPoint.BattleInfo, DREnemyManager.Inst, PopPoint.Data, ResumeData);
		Ctrl.WaveStartSetting();
		this.LoadWaitCount++;
		while (!Ctrl.IsLoadedModel)
		{
			yield return 0;
		}
		this.LoadWaitCount--;
		NGUITools.SetActive(Ctrl.gameObject, true);
		// The summon effect is destroyed here too, because the enemy is discarded instead of
		// placed.
		if (this.State == DREnemyPopManager.ManagerState.Finish)
		{
			DRUtility.AddBattleTrash(Ctrl.gameObject);
			if (SummonEffectObj != null)
			{
				UnityEngine.Object.Destroy(SummonEffectObj);
			}
			yield break;
		}
        Ctrl.SetShadowObj(Ctrl.RefModelObject);
        Ctrl.ShadowSyncPosition.gameObject.SetActive(true);

        DREnemyCmdPatternMove Cmd = null;
        if (ResumeData == null)
        {
            Cmd = Ctrl.PushCmd(DRConstant.EnemyCmdType.PatternMove) as DREnemyCmdPatternMove;
            Cmd.SetRouteMove(PopPoint.Data, DREnemyCmdPatternMove.GetEnemyAppearType(PopPoint.Data.Enemy), this.IsDeadline, SlideValue, DRConstant.AnimType.Run);
            this.MoveCmd.Add(Cmd);
        }
        DREnemyManager.EnemyCtrlInfo Info = new DREnemyManager.EnemyCtrlInfo(0, 0, Ctrl);
        manager.WaveInfo.AppearedPopInfos.Add(Info);
        DRCollisionManager.Inst.AddEnemyCharacter(Ctrl);
        if (ResumeData != null)
        {
            Ctrl.InstanceData.Hp = ResumeData.Hp;
            Ctrl.ResumeHpPartition();
            Ctrl.IsBossHelper = ResumeData.IsBossHelper;
            int shieldIndex = DRBattleResumeManager.EnemyData.GetShieldIndex(ResumeData.MyNumber);
            if (shieldIndex >= 0)
            {
                DRBattleResumeManager.EnemyResumeData.EnemyShieldResumeData data = DRBattleResumeManager.EnemyData.EnemyShieldData[shieldIndex];
                DRShieldSkillManager.Inst.ResumeEnemyShieldIcon(Ctrl, data.Element, data.ShieldBaseTime, data.ShieldRemainTime, data.ShieldReduceRatio);
            }
            int shieldEffectIndex = DRBattleResumeManager.EnemyData.GetShieldEffectIndex(ResumeData.MyNumber);
            if (shieldEffectIndex >= 0)
            {
                DRBattleResumeManager.EnemyResumeData.EnemyShieldEffectResumeData data = DRBattleResumeManager.EnemyData.EnemyShieldEffectData[shieldEffectIndex];
                Ctrl.ResumeDamageDownAtBreak(data.RemainingTime);
            }
            int defDown = DRBattleResumeManager.EnemyData.GetDefenseDownIndex(ResumeData.MyNumber);
            if (defDown >= 0)
            {
                DRBattleResumeManager.EnemyResumeData.EnemyDefenseDownResumeData data = DRBattleResumeManager.EnemyData.EnemyDefenseDownData[defDown];
                DRDefenseDownSkillManager.Inst.Resume(Ctrl, data.DefenseDownBaseTime, data.DefenseDownRemainTime, data.DefenseDownRatio);
            }

            Ctrl.InitQuestStartMove(ResumeData.PosX, ResumeData.PosZ);
        }
        // Cmd is set only on the fresh-spawn path, and ResumeEnemyPop always passes a null effect,
        // so this loop reads Cmd only for fresh spawns. It holds the summon effect until the enemy
        // is destroyed, is dying, or has collision enabled.
        if (SummonEffectObj != null)
        {
            while (Ctrl != null)
            {
                if (Ctrl.IsDying)
                {
                    break;
                }
                if (Cmd.EnemyCtrl.IsCollision)
                {
                    break;
                }
                yield return 0;
            }
            UnityEngine.Object.Destroy(SummonEffectObj);
        }
		yield break;
	}

	/// <summary>
	/// The effect is placed at the spawn point shifted by SlideValue along z and lives 2.5 seconds
	/// of pause-aware time. The warning sound is stopped when the effect ends.
	/// </summary>
	private IEnumerator WarningEffect(Vector3 EffectPosition, float SlideValue)
	{
		GameObject effectObj = DRUtility.Instantiate(this.RefWarningEffectPf, DRBattleUtility.Inst.RefShotEffectTrans);
		effectObj.transform.localPosition = EffectPosition + Vector3.forward * SlideValue;
		effectObj.AddComponent<DRTimeControlledEffect>().TimeGroup = DRTime.Group.EnemyShot;
		this.WarningEffectObjList.Add(effectObj);
		SysGame.Sound.PlaySE("SE_Btl_Servant_Warning", effectObj, 0f);
		float waitTime = 0f;
		// The delta is added before the first yield, so the first frame of this coroutine already
		// counts toward the lifetime.
		while ((waitTime += this.DeltaTime) < WarningEffectDestroyTime)
		{
			yield return 0;
		}
		if (effectObj != null)
		{
			UnityEngine.Object.Destroy(effectObj);
		}
		SysGame.Sound.StopSE("SE_Btl_Servant_Warning", SysSound.FadeTimeType.None);
		yield break;
	}

	/// <summary>
	/// Same timing scheme as WarningEffect, but with a 3 second life and no sound stop.
	/// </summary>
	private IEnumerator SummonStartEffect(Vector3 EffectPosition, float SlideValue)
	{
		GameObject effectObj = DRUtility.Instantiate(this.RefSummonStartEffectPf, DRBattleUtility.Inst.RefShotEffectTrans);
		effectObj.transform.localPosition = EffectPosition + Vector3.forward * SlideValue;
		effectObj.AddComponent<DRTimeControlledEffect>().TimeGroup = DRTime.Group.EnemyShot;
		this.SummonEffectObjList.Add(effectObj);

		SysGame.Sound.PlaySE("SE_Btl_Servant_Summon", effectObj, 0f);
		float waitTime = 0f;
		while ((waitTime += this.DeltaTime) < SummonStartEffectDestroyTime)
		{
			yield return 0;
		}
		if (effectObj != null)
		{
			UnityEngine.Object.Destroy(effectObj);
		}
		yield break;
	}

	private GameObject SummonLoopEffect(Vector3 EffectPosition, float SlideValue)
	{
		GameObject grounding = DRUtility.Instantiate(this.RefSummonLoopEffectPf, DRBattleUtility.Inst.RefShotEffectTrans);
		grounding.transform.localPosition = EffectPosition + Vector3.forward * SlideValue;
		grounding.AddComponent<DRTimeControlledEffect>().TimeGroup = DRTime.Group.EnemyShot;
		this.SummonEffectObjList.Add(grounding);

		return grounding;
	}

	/// <summary>
	/// Ignored unless the manager is idle or the wave lacks a pop set. WaveData is set before
	/// Ctrl.Initialize because building pop points reads it through GetBattleInfo.
	/// </summary>
	public void StartEnemyPop(DRData.DRDataWaveAnnihilation Wave)
	{
		if (this.State != DREnemyPopManager.ManagerState.None)
		{
			return;
		}
		if (Wave == null)
		{
			return;
		}
		if (Wave.EnemyPopSet == null)
		{
			return;
		}
		this.WaveData = Wave;
		this.Ctrl = new DREnemyPopManager.PopSetCtrl(this);
		this.Ctrl.Initialize(this.WaveData.EnemyPopSet);
		this.Ctrl.Start();
		this.State = DREnemyPopManager.ManagerState.Create;
		// The HP slider exists only for waves without loop pops, where the enemy count is finite.
		if (this.Ctrl.LoopPopCtrlList.Count <= 0)
		{
			GameObject hpSliderObj = DRUtility.Instantiate(DREnemyManager.Inst.RefPrefHPSlider, DREnemyManager.Inst.RefHPSliderParentTrans);
			this.HpSlider = hpSliderObj.GetComponent<DREnemyHpSlider>();
			this.HpSlider.SettingSlider(null, DRUtility.SizeToHpBarScale(DRData.EUnitSize.LL));
			this.HpSlider.transform.localPosition = new Vector3(0f, 425f, 0f);
			this.HpSlider.AlwaysDisp = true;
			this.HpSliderValue = -1;
			this.UpdateHPSlider();
		}
	}

	/// <summary>
	/// Destroys every spawn effect, undoes the deadline slide state and returns to None.
	/// EnemyPopMyNumber is not reset here.
	/// </summary>
	public void StopEnemyPop()
	{
		for (int i = 0; i < this.WarningEffectObjList.Count; i++)
		{
			if (this.WarningEffectObjList[i] != null)
			{
				UnityEngine.Object.Destroy(this.WarningEffectObjList[i]);
			}
		}
		this.WarningEffectObjList.Clear();
		for (int j = 0; j < this.SummonEffectObjList.Count; j++)
		{
			if (this.SummonEffectObjList[j] != null)
			{
				UnityEngine.Object.Destroy(this.SummonEffectObjList[j]);
			}
		}
		this.SummonEffectObjList.Clear();
		this.WaveData = null;
		this.IsDeadline = false;
		this.SlideValue = 0f;
		this.LastMove = 0f;
		this.DeadlineTime = 0f;
		this.State = DREnemyPopManager.ManagerState.None;
		this.IsReachedDeadline = false;
		// Stopping all coroutines also stops CreateEnemy runs mid-load, so LoadWaitCount is zeroed
		// by hand afterwards.
		base.StopAllCoroutines();
		this.CheckCoroutineList.Clear();
		this.LoadWaitCount = 0;
		if (this.HpSlider != null)
		{
			UnityEngine.Object.Destroy(this.HpSlider.gameObject);
			this.HpSlider = null;
		}
	}

	/// <summary>
	/// Rebuilds the pop set through StartEnemyPop, then overwrites its timers from saved data and
	/// re-creates each saved enemy without a summon effect.
	/// </summary>
	public void ResumeEnemyPop(DRData.DRDataWaveAnnihilation Wave, DRPopEnemyResumeData ResumeData)
	{
		if (Wave == null)
		{
			return;
		}
		this.StartEnemyPop(Wave);
		this.EnemyPopMyNumber = ResumeData.MyNumberStart;
		int popIndex = 0;
		// The set state is restored before the pops. ChangeState may call Start on the current
		// pop, and the per-pop Resume calls that follow then replace that state.
		this.Ctrl.Resume((DREnemyPopManager.PopSetCtrl.PopSetCtrlState)ResumeData.PopSets[0].State, ResumeData.PopSets[0].CtrlIndex);
		// Saved pop entries are read in one sequence: ordinary pops first, then loop pops, in list
		// order.
		foreach (DREnemyPopManager.PopCtrl pop in this.Ctrl.PopCtrlList)
		{
			DRPopEnemyResumeData.DREnemyPopResumeData popResumeData = ResumeData.Pops[popIndex];
			pop.Resume((DREnemyPopManager.PopCtrl.PopState)popResumeData.State, popResumeData.DeltaTime, popResumeData.AppearanceIndex, popResumeData.SlideValueDist);
			popIndex++;
		}
		foreach (DREnemyPopManager.PopCtrl loopPop in this.Ctrl.LoopPopCtrlList)
		{
			DRPopEnemyResumeData.DREnemyPopResumeData loopPopResumeData = ResumeData.Pops[popIndex];
			loopPop.Resume((DREnemyPopManager.PopCtrl.PopState)loopPopResumeData.State, loopPopResumeData.DeltaTime, loopPopResumeData.AppearanceIndex, loopPopResumeData.SlideValueDist);
			popIndex++;
		}
		foreach (DRPopEnemyResumeData.DRPopEnemyUnitResumeData unitResumeData in ResumeData.Units)
		{
			DREnemyPopManager.PopPointCtrl popPoint = this.GetPopPoint(unitResumeData.PopPointID);
			this.StartCheckCoroutineFinish(base.StartCoroutine(this.CreateEnemy(popPoint, this.SlideValue, null, unitResumeData)));
		}
		this.UpdateHPSlider();
	}

	/// <summary>
	/// Gives each appeared pop enemy a route move that skips the appear animation. If it has saved
	/// route data, that progress is restored. The move is registered for deadline slides and the
	/// enemy is added to collision.
	/// </summary>
	public void ResumePopEnemyRouteMove()
	{
		foreach (DREnemyManager.EnemyCtrlInfo enemyInfo in DREnemyManager.Inst.WaveInfo.AppearedPopInfos)
		{
			DRPopEnemyCtrl popEnemyCtrl = enemyInfo.Ctrl as DRPopEnemyCtrl;
			if (popEnemyCtrl != null)
			{
                DREnemyCmdPatternMove patternMove = popEnemyCtrl.PushCmd(DRConstant.EnemyCmdType.PatternMove) as DREnemyCmdPatternMove;
				patternMove.SetRouteMove(popEnemyCtrl.PopPoint, DREnemyCmdPatternMove.EnemyAppearType.Skip, this.IsDeadline, this.SlideValue, DRConstant.AnimType.Run);
				if (popEnemyCtrl.ResumeData != null)
				{
                    patternMove.ResumeRouteMove(popEnemyCtrl.ResumeData);
				}
				this.MoveCmd.Add(patternMove);
				DRCollisionManager.Inst.AddEnemyCharacter(popEnemyCtrl);
			}
		}
	}

	/// <summary>
	/// Does nothing when no route moves are registered, so in that case effects are not slid
	/// either. Otherwise it passes the distance to every move and restarts the easing from zero.
	/// </summary>
	public void AddDeadlineMove(float slideValue)
	{
		if (this.MoveCmd == null || this.MoveCmd.Count == 0)
		{
			return;
		}
		for (int i = 0; i < this.MoveCmd.Count; i++)
		{
			if (!(this.MoveCmd[i] == null))
			{
				this.MoveCmd[i].SetDeadlineMove(slideValue);
			}
		}
		this.IsDeadline = true;
		this.SlideValue = slideValue;
		this.DeadlineTime = 0f;
		this.LastMove = 0f;
	}

	public bool IsPopEnemyAllDestroyed()
	{
		return DREnemyManager.Inst.WaveInfo.AppearedPopInfos.Count <= 0;
	}

	/// <summary>
	/// None counts as finished, so a manager that never started reports popping as done.
	/// </summary>
	public bool IsEnemyPopFinished()
	{
		return this.State == DREnemyPopManager.ManagerState.Finish || this.State == DREnemyPopManager.ManagerState.None;
	}

	/// <summary>
	/// Runs the ordinary pops one after another, then waits until every appeared enemy is gone. If
	/// loop pops exist, it cycles through them, waiting for an empty field between cycles, and
	/// never reaches Finish; otherwise it finishes.
	/// </summary>
	public class PopSetCtrl
	{
		public PopSetCtrl(DREnemyPopManager Manager)
		{
			this.Manager = Manager;
		}

		public DREnemyPopManager Manager { get; private set; }

		public DRData.DRDataWaveEnemyPopSet Data { get; private set; }

		public DREnemyPopManager.PopSetCtrl.PopSetCtrlState State { get; private set; }

		public int CtrlIndex { get; private set; }

		/// <summary>
		/// Indexes the list matching the current state; any other state yields null.
		/// </summary>
		public DREnemyPopManager.PopCtrl CurrentPopCtrl
		{
			get
			{
				if (this.State == DREnemyPopManager.PopSetCtrl.PopSetCtrlState.Create)
				{
					return this.PopCtrlList[this.CtrlIndex];
				}
				if (this.State == DREnemyPopManager.PopSetCtrl.PopSetCtrlState.CreateLoop)
				{
					return this.LoopPopCtrlList[this.CtrlIndex];
				}
				return null;
			}
		}

		public List<DREnemyPopManager.PopCtrl> PopCtrlList = new List<DREnemyPopManager.PopCtrl>();

		public List<DREnemyPopManager.PopCtrl> LoopPopCtrlList = new List<DREnemyPopManager.PopCtrl>();

		public void Initialize(DRData.DRDataWaveEnemyPopSet PopSetData)
		{
			this.Data = PopSetData;
			this.PopCtrlList.Clear();
			this.LoopPopCtrlList.Clear();
			this.CtrlIndex = 0;
			foreach (DRData.DRDataWaveEnemyPop pop in PopSetData.Pops)
			{
				DREnemyPopManager.PopCtrl popCtrl = new DREnemyPopManager.PopCtrl(this.Manager);
				popCtrl.Initialize(pop);
				this.PopCtrlList.Add(popCtrl);
			}
			foreach (DRData.DRDataWaveEnemyPop loopPop in PopSetData.LoopPops)
			{
				DREnemyPopManager.PopCtrl loopPopCtrl = new DREnemyPopManager.PopCtrl(this.Manager);
				loopPopCtrl.Initialize(loopPop);
				this.LoopPopCtrlList.Add(loopPopCtrl);
			}
		}

		public void Resume(DREnemyPopManager.PopSetCtrl.PopSetCtrlState state, int ctrlIndex)
		{
			this.CtrlIndex = ctrlIndex;
			this.ChangeState(state);
		}

		/// <summary>
		/// With no pops at all, Finish is set directly, since there is no pop controller to start.
		/// </summary>
		public void Start()
		{
			if (0 < this.PopCtrlList.Count)
			{
				this.ChangeState(DREnemyPopManager.PopSetCtrl.PopSetCtrlState.Create);
			}
			else if (0 < this.LoopPopCtrlList.Count)
			{
				this.ChangeState(DREnemyPopManager.PopSetCtrl.PopSetCtrlState.CreateLoop);
			}
			else
			{
				this.State = DREnemyPopManager.PopSetCtrl.PopSetCtrlState.Finish;
			}
		}

		public void Update(float DeltaTime)
		{
			switch (this.State)
			{
			case DREnemyPopManager.PopSetCtrl.PopSetCtrlState.Create:
				this.Create(DeltaTime);
				break;
			case DREnemyPopManager.PopSetCtrl.PopSetCtrlState.DestroyWait:
				this.DestroyWait(DeltaTime);
				break;
			case DREnemyPopManager.PopSetCtrl.PopSetCtrlState.CreateLoop:
				this.CreateLoop(DeltaTime);
				break;
			case DREnemyPopManager.PopSetCtrl.PopSetCtrlState.DestroyWaitLoop:
				this.DestroyWaitLoop(DeltaTime);
				break;
			}
		}

		/// <summary>
		/// Entering CreateLoop from DestroyWaitLoop restarts the pop, which rebuilds its point sets
		/// and battle info. The first entry into CreateLoop only starts it.
		/// </summary>
		private void ChangeState(DREnemyPopManager.PopSetCtrl.PopSetCtrlState NextState)
		{
			DREnemyPopManager.PopSetCtrl.PopSetCtrlState state = this.State;
			this.State = NextState;
			if (this.State == DREnemyPopManager.PopSetCtrl.PopSetCtrlState.Create)
			{
				this.CurrentPopCtrl.Start();
			}
			else if (this.State == DREnemyPopManager.PopSetCtrl.PopSetCtrlState.CreateLoop)
			{
				if (state != DREnemyPopManager.PopSetCtrl.PopSetCtrlState.DestroyWaitLoop)
				{
					this.CurrentPopCtrl.Start();
				}
				else
				{
					this.CurrentPopCtrl.Restart();
				}
			}
		}

		/// <summary>
		/// When the current pop stops, the next one is started in the same frame but is first
		/// updated on the following frame.
		/// </summary>
		private void Create(float DeltaTime)
		{
			this.CurrentPopCtrl.Update(DeltaTime);
			if (this.CurrentPopCtrl.State == DREnemyPopManager.PopCtrl.PopState.Stop)
			{
				this.CtrlIndex++;
				if (this.CtrlIndex < this.PopCtrlList.Count)
				{
					this.CurrentPopCtrl.Start();
				}
				else
				{
					this.ChangeState(DREnemyPopManager.PopSetCtrl.PopSetCtrlState.DestroyWait);
				}
			}
		}

		private void DestroyWait(float DeltaTime)
		{
			if (this.Manager.IsPopEnemyAllDestroyed())
			{
				if (0 < this.LoopPopCtrlList.Count)
				{
					this.CtrlIndex = 0;
					this.ChangeState(DREnemyPopManager.PopSetCtrl.PopSetCtrlState.CreateLoop);
				}
				else
				{
					this.ChangeState(DREnemyPopManager.PopSetCtrl.PopSetCtrlState.Finish);
				}
			}
		}

		/// <summary>
		/// Later loop pops are restarted rather than started, so each cycle rebuilds their point
		/// sets from data.
		/// </summary>
		private void CreateLoop(float DeltaTime)
		{
			this.CurrentPopCtrl.Update(DeltaTime);
			if (this.CurrentPopCtrl.State == DREnemyPopManager.PopCtrl.PopState.Stop)
			{
				this.CtrlIndex++;
				if (this.CtrlIndex < this.LoopPopCtrlList.Count)
				{
					this.CurrentPopCtrl.Restart();
				}
				else
				{
					this.ChangeState(DREnemyPopManager.PopSetCtrl.PopSetCtrlState.DestroyWaitLoop);
				}
			}
		}

		private void DestroyWaitLoop(float DeltaTime)
		{
			if (this.Manager.IsPopEnemyAllDestroyed())
			{
				this.CtrlIndex = 0;
				this.ChangeState(DREnemyPopManager.PopSetCtrl.PopSetCtrlState.CreateLoop);
			}
		}

		/// <summary>
		/// Counts only ordinary pops, which matches the remaining count used by the HP slider.
		/// </summary>
		public int GetTotalPopCount()
		{
			int totalCount = 0;
			using (List<DREnemyPopManager.PopCtrl>.Enumerator popCtrlEnumerator = this.PopCtrlList.GetEnumerator())
			{
				while (popCtrlEnumerator.MoveNext())
				{
					DREnemyPopManager.PopCtrl popCtrl = popCtrlEnumerator.Current;
					totalCount += popCtrl.GetTotalPopCount();
				}
			}
			return totalCount;
		}

		public int GetRestPopCount()
		{
			int restCount = 0;
			using (List<DREnemyPopManager.PopCtrl>.Enumerator popCtrlEnumerator = this.PopCtrlList.GetEnumerator())
			{
				while (popCtrlEnumerator.MoveNext())
				{
					DREnemyPopManager.PopCtrl popCtrl = popCtrlEnumerator.Current;
					restCount += popCtrl.GetRestPopCount();
				}
			}
			return restCount;
		}

		public enum PopSetCtrlState
		{
			None,
			Create,
			DestroyWait,
			CreateLoop,
			DestroyWaitLoop,
			Finish
		}
	}

	/// <summary>
	/// Timeline for one group: start wait, warning, then a summon wait and an appearance for each
	/// point set, separated by a wait before the next set. DeltaTime carries any overshoot into the
	/// next wait. For example, reaching 2.1 in WaitOnWarning leaves 0.1 for the summon wait.
	/// </summary>
	public class PopCtrl
	{
		public PopCtrl(DREnemyPopManager Manager)
		{
			this.Manager = Manager;
			this.PointSets = new List<DREnemyPopManager.PopPointSetCtrl>();
		}

		public DRData.DRDataWaveEnemyPop Data { get; private set; }

		public DREnemyPopManager Manager { get; private set; }

		public DREnemyPopManager.PopCtrl.PopState State { get; private set; }

		public float DeltaTime { get; private set; }

		public int AppearanceIndex { get; private set; }

		/// <summary>
		/// How far the manager's slide has grown since this pop entered WaitOnWarning. It is used
		/// as the z offset for this pop's effects and spawned enemies.
		/// </summary>
		public float SlideValueDist
		{
			get
			{
				return this.Manager.SlideValue - this.SlideValue;
			}
		}

		public float SlideValue { get; private set; }

		public bool IsShowWarningEffect { get; private set; }

		public bool IsShowSummonEffect { get; private set; }

		public List<DREnemyPopManager.PopPointSetCtrl> PointSets { get; private set; }

		/// <summary>
		/// Valid only while AppearanceIndex is below the set count. Appearance increments the
		/// index, so WaitNextAppearance reads PrevPointSet instead.
		/// </summary>
		private DREnemyPopManager.PopPointSetCtrl CurrentPointSet
		{
			get
			{
				return this.PointSets[this.AppearanceIndex];
			}
		}

		public DREnemyPopManager.PopPointSetCtrl PrevPointSet
		{
			get
			{
				// Wraps to the last set when the index is 0. For example, with 3 sets and index 0,
				// (0 - 1 + 3) % 3 = 2.
				int index = (this.AppearanceIndex - 1 + this.PointSets.Count) % this.PointSets.Count;
				return this.PointSets[index];
			}
		}

		public void Initialize(DRData.DRDataWaveEnemyPop PopData)
		{
			this.Data = PopData;
			this.State = DREnemyPopManager.PopCtrl.PopState.Stop;
			this.DeltaTime = 0f;
			this.AppearanceIndex = 0;
			this.SlideValue = 0f;
			this.IsShowWarningEffect = false;
			this.IsShowSummonEffect = false;
			this.PointSets.Clear();
			foreach (DRData.DRDataWaveEnemyPopPointSet pointSetData in PopData.PointSets)
			{
				DREnemyPopManager.PopPointSetCtrl popPointSetCtrl = new DREnemyPopManager.PopPointSetCtrl(this.Manager);
				popPointSetCtrl.Initialize(pointSetData);
				this.PointSets.Add(popPointSetCtrl);
			}
		}

		/// <summary>
		/// ChangeState runs first because entering WaitOnWarning overwrites SlideValue. The saved
		/// distance is then reapplied against the current slide.
		/// </summary>
		public void Resume(DREnemyPopManager.PopCtrl.PopState state, float deltaTime, int appearanceIndex, float slideValueDist)
		{
			this.ChangeState(state);
			this.DeltaTime = deltaTime;
			this.AppearanceIndex = appearanceIndex;
			this.SlideValue = this.Manager.SlideValue - slideValueDist;
		}

		/// <summary>
		/// Entering WaitOnWarning snapshots the manager's slide. WaitNextAppearance clears only the
		/// summon flag, so the warning is shown once per run. Stop clears both flags.
		/// </summary>
		private void ChangeState(DREnemyPopManager.PopCtrl.PopState NextState)
		{
			this.State = NextState;
			if (this.State == DREnemyPopManager.PopCtrl.PopState.WaitOnWarning)
			{
				this.SlideValue = this.Manager.SlideValue;
			}
			else if (this.State == DREnemyPopManager.PopCtrl.PopState.WaitNextAppearance)
			{
				this.IsShowSummonEffect = false;
			}
			else if (this.State == DREnemyPopManager.PopCtrl.PopState.Stop)
			{
				this.IsShowWarningEffect = false;
				this.IsShowSummonEffect = false;
			}
		}

		public void Start()
		{
			this.ChangeState(DREnemyPopManager.PopCtrl.PopState.WaitOnStart);
		}

		public void Restart()
		{
			this.Initialize(this.Data);
			this.Start();
		}

		public void Update(float DeltaTime)
		{
			switch (this.State)
			{
			case DREnemyPopManager.PopCtrl.PopState.WaitOnStart:
				this.WaitOnStart(DeltaTime);
				break;
			case DREnemyPopManager.PopCtrl.PopState.WaitOnWarning:
				this.WaitOnWarning(DeltaTime);
				break;
			case DREnemyPopManager.PopCtrl.PopState.WaitOnAppearance:
				this.WaitOnAppearance(DeltaTime);
				break;
			case DREnemyPopManager.PopCtrl.PopState.Appearance:
				this.Appearance();
				break;
			case DREnemyPopManager.PopCtrl.PopState.WaitNextAppearance:
				this.WaitNextAppearance(DeltaTime);
				break;
			}
		}

		/// <summary>
		/// After Initialize DeltaTime is 0, so the first update moves straight to the warning
		/// phase; only a negative restored value would delay it.
		/// </summary>
		public void WaitOnStart(float DeltaTime)
		{
			this.DeltaTime += DeltaTime;
			if (0f <= this.DeltaTime)
			{
				this.DeltaTime = this.DeltaTime;
				this.ChangeState(DREnemyPopManager.PopCtrl.PopState.WaitOnWarning);
			}
		}

		/// <summary>
		/// The warning marks only the points of the set that is current when this phase begins.
		/// </summary>
		public void WaitOnWarning(float DeltaTime)
		{
			if (!this.IsShowWarningEffect)
			{
				this.ShowWarningEffect();
			}
			this.DeltaTime += DeltaTime;
			if (WarningEffectWaitingTime <= this.DeltaTime)
			{
				this.DeltaTime -= WarningEffectWaitingTime;
				this.ChangeState(DREnemyPopManager.PopCtrl.PopState.WaitOnAppearance);
			}
		}

		/// <summary>
		/// The summon effect is shown once per point set, then the set's WaitSecondsOnAppearance
		/// must elapse before its enemies appear.
		/// </summary>
		public void WaitOnAppearance(float DeltaTime)
		{
			if (!this.IsShowSummonEffect)
			{
				this.ShowSummonEffect();
			}
			this.DeltaTime += DeltaTime;
			if (this.CurrentPointSet.Data.WaitSecondsOnAppearance <= this.DeltaTime)
			{
				this.DeltaTime -= this.CurrentPointSet.Data.WaitSecondsOnAppearance;
				this.ChangeState(DREnemyPopManager.PopCtrl.PopState.Appearance);
			}
		}

		/// <summary>
		/// Sends one appearance per point with the pop's slide distance and any summon loop effect,
		/// then moves to the next set.
		/// </summary>
		public void Appearance()
		{
			foreach (DREnemyPopManager.PopPointCtrl point in this.CurrentPointSet.Points)
			{
				this.Manager.Appearance(point, this.Manager.SlideValue - this.SlideValue, point.SummonEffectObj);
			}
			this.AppearanceIndex++;
			this.ChangeState(DREnemyPopManager.PopCtrl.PopState.WaitNextAppearance);
		}

		/// <summary>
		/// Waits the finished set's WaitSecondsToNext. It then goes to the next set's summon phase
		/// without another warning, or stops when no sets remain.
		/// </summary>
		public void WaitNextAppearance(float DeltaTime)
		{
			this.DeltaTime += DeltaTime;
			if (this.PrevPointSet.Data.WaitSecondsToNext <= this.DeltaTime)
			{
				this.DeltaTime -= this.PrevPointSet.Data.WaitSecondsToNext;
				if (this.AppearanceIndex < this.PointSets.Count)
				{
					this.ChangeState(DREnemyPopManager.PopCtrl.PopState.WaitOnAppearance);
				}
				else
				{
					this.ChangeState(DREnemyPopManager.PopCtrl.PopState.Stop);
				}
			}
		}

		public int GetTotalPopCount()
		{
			int totalCount = 0;
			for (int i = 0; i < this.PointSets.Count; i++)
			{
				totalCount += this.PointSets[i].Points.Count;
			}
			return totalCount;
		}

		/// <summary>
		/// Counts points in sets not yet appeared. For example, sets of 3, 2 and 4 points with
		/// AppearanceIndex 1 give 6.
		/// </summary>
		public int GetRestPopCount()
		{
			int restCount = 0;
			for (int i = this.AppearanceIndex; i < this.PointSets.Count; i++)
			{
				restCount += this.PointSets[i].Points.Count;
			}
			return restCount;
		}

		private void ShowWarningEffect()
		{
			this.IsShowWarningEffect = true;
			foreach (DREnemyPopManager.PopPointCtrl point in this.CurrentPointSet.Points)
			{
				Vector3 fromPosition = DREnemyCmdPatternMove.GetFromPosition(point.Data);
				this.Manager.StartWarningEffectCoroutine(fromPosition, this.SlideValueDist);
			}
		}

		/// <summary>
		/// Only points whose enemy appears by Magic get a summon loop effect; it is stored on the
		/// point so Appearance can hand it to CreateEnemy.
		/// </summary>
		private void ShowSummonEffect()
		{
			this.IsShowSummonEffect = true;
			foreach (DREnemyPopManager.PopPointCtrl point in this.CurrentPointSet.Points)
			{
				if (DREnemyCmdPatternMove.GetEnemyAppearType(point.Data.Enemy) == DREnemyCmdPatternMove.EnemyAppearType.Magic)
				{
					Vector3 fromPosition = DREnemyCmdPatternMove.GetFromPosition(point.Data);
					point.SummonEffectObj = this.Manager.StartSummonEffect(fromPosition, this.SlideValueDist);
				}
			}
		}

		public enum PopState
		{
			Stop,
			WaitOnStart,
			WaitOnWarning,
			WaitOnAppearance,
			Appearance,
			WaitNextAppearance
		}
	}

	public class PopPointSetCtrl
	{
		public DRData.DRDataWaveEnemyPopPointSet Data;

		public List<DREnemyPopManager.PopPointCtrl> Points;

		public PopPointSetCtrl(DREnemyPopManager Manager)
		{
			this.Manager = Manager;
			this.Points = new List<DREnemyPopManager.PopPointCtrl>();
		}

		public DREnemyPopManager Manager { get; private set; }

		public void Initialize(DRData.DRDataWaveEnemyPopPointSet Data)
		{
			this.Data = Data;
			this.Points.Clear();
			foreach (DRData.DRDataWaveEnemyPopPoint pointData in this.Data.Points)
			{
				DREnemyPopManager.PopPointCtrl popPointCtrl = new DREnemyPopManager.PopPointCtrl(this.Manager);
				popPointCtrl.Initialize(pointData);
				this.Points.Add(popPointCtrl);
			}
		}
	}

	/// <summary>
	/// BattleInfo is computed once in Initialize through the manager, so a loop restart recomputes
	/// it with the current quest level bonus.
	/// </summary>
	public class PopPointCtrl
	{
		public DRData.DRDataWaveEnemyPopPoint Data;

		public GameObject SummonEffectObj;

		public DRData.DREnemyBattleInfo BattleInfo;

		public PopPointCtrl(DREnemyPopManager Manager)
		{
			this.Manager = Manager;
		}

		public DREnemyPopManager Manager { get; private set; }

		public void Initialize(DRData.DRDataWaveEnemyPopPoint Data)
		{
			this.Data = Data;
			this.SummonEffectObj = null;
			this.BattleInfo = this.Manager.GetBattleInfo(this.Data.Enemy);
		}
	}

	/// <summary>
	/// None is idle, Create ticks the pop set, WaitCoroutine waits for outstanding spawns, and
	/// Finish ends popping until StopEnemyPop.
	/// </summary>
	public enum ManagerState
	{
		None,
		Create,
		WaitCoroutine,
		Finish
	}
}
