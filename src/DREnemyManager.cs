/*
 * Builds and tracks the enemies of a battle. Per-wave bookkeeping lives in EnemyWaveInfo objects
 * held in WaveInfoList, alongside a parallel IsDeadWaveEnemyListList of per-slot dead flags, and
 * both WaveInfo and IsDeadWaveEnemyList read the entry at DRPhaseManager.Inst.NowTournament,
 * clamped to 0. Each creation method resets flags and queues a coroutine through
 * DRMultiThreadUtility; that coroutine instantiates controllers, waits until LoadedCount reaches
 * LoadCount and sets IsCreatedWave. Update lowers skill delays, runs the battle schedule on a
 * timer and brings in queued reinforcements, while phase callbacks forward to the wave move
 * controller and to each controller. CheckWaveMove without an argument only sets a flag, which
 * LateUpdate turns into one forced edge recalculation and reorder. Awake publishes Inst and
 * OnStartScene allocates the lists the rest of the class uses, so OnStartScene must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DREnemyManager : DRCharacterManager
{
	// ***
	// 定数
	// ***

	/// <summary>
	/// 演出スキップ時の出現敵による影響の消化チェック回数.
	/// </summary>
	private const int maxScheduleChecks = 20;

	// ***
	// 参照
	// ***

	public Transform RefEnemysParentTrans;
	/// <summary>
	/// Wave creation for the whole route instantiates lesser and reinforcement enemies under this
	/// transform. SetWaveActive later moves the current wave's enemies under RefEnemysParentTrans,
	/// so enemies of waves not yet reached stay here.
	/// </summary>
	public Transform RefTempEnemyParentTrans;
	public GameObject RefPrefLesserEnemysObj;
	public GameObject RefPrefReinforcementEnemysObj;
	public GameObject RefPrefServantEnemysObj;
	public GameObject RefPrefPopEnemysObj;
	public Transform RefDamageParentTrans;
	public Transform RefHPSliderParentTrans;
	public GameObject RefPrefHPSlider;
	public Transform RefSkillCountersParentTrans;
	public GameObject RefPrefSkillCounter;
	public GameObject RefPrefEnemySkill;
	public GameObject RefPrefEnemySkillPrevAct;
	public GameObject RefPrefEnemySkillElementChange;
	public GameObject RefFeverAuraEffectPf;
	public GameObject RefFeverSignEffectPf;
	public GameObject RefHelperWarningLabelPf;
	public GameObject RefHelperAppearPf;
	public GameObject RefHelperWaveEffectPf;
	public GameObject RefBossHelperEffectPf;
	public GameObject RefHpPartitionLinePf;
	public GameObject RefAddHelperSignEffectPf;
	public GameObject RefBlackCurtainEffectPf;
	public GameObject RefBattleShcedulePf;
	public GameObject RefSpecialActionIconPf;
	public GameObject RefInvalidPenetratingIconPf;
	public GameObject RefReactSkillIconPf;
	public GameObject RefDangerIconPf;
	public GameObject RefPrefEnemySkillPenalty;
	public DREnemyServantManager RefServantManager;
	public DREnemyPopManager RefEnemyPopManager;
	[SerializeField]
	private GameObject RefNameLabelPf;

	/// <summary>
	/// Created on first access of WaveMoveCtrl as a component on this object. Read it through that
	/// property, since this field may still be null.
	/// </summary>
	protected DREnemyWaveMoveCtrl RootWaveMoveCtrl;
	/// <summary>
	/// When true, Update fires the battle schedule after 1 second of enemy time instead of the
	/// wave's BattleScheduleInterval; CheckBattleScheduleTime switches it.
	/// </summary>
	private bool IsCutBattleScheduleTime;
	/// <summary>
	/// Set by CheckWaveMove() without the force flag, so several requests in one frame collapse
	/// into one forced check in LateUpdate. It stays set while the forced check finds no edge
	/// enemies.
	/// </summary>
	private bool IsCheckOrderMove;
	/// <summary>
	/// Holds one EnemyWaveInfo per wave of the route, appended through the WaveInfo setter, so an
	/// entry's index is that wave's NowTournament value.
	/// </summary>
	private List<EnemyWaveInfo> WaveInfoList = new List<EnemyWaveInfo>();
	/// <summary>
	/// Parallel to WaveInfoList. Each inner list holds one flag per formation slot, indexed like
	/// MyNumber; true marks a slot AddBossHelper may refill, and BattleResume sets it for enemies
	/// missing from the save in boss waves.
	/// </summary>
	private List<List<bool>> IsDeadWaveEnemyListList = new List<List<bool>>();

	// ***
	// 定義
	// ***

	/// <summary>
	/// ウェーブ敵生成情報クラス.
	/// </summary>
	public class EnemyCtrlInfo
	{
		/// <summary>
		/// Row and Column are the formation grid position derived from the formation index;
		/// reinforcement enemies are stored with -1 for both.
		/// </summary>
		public int Row;
		public int Column;
		public DREnemyCtrlBase Ctrl;

		public EnemyCtrlInfo(int row, int column, DREnemyCtrlBase ctrl)
		{
			this.Row = row;
			this.Column = column;
			this.Ctrl = ctrl;
		}
	}

	/// <summary>
	/// ウェーブ敵管理クラス.
	/// </summary>
	public class EnemyWaveInfo
	{	
		/// <summary>
		/// Holds reinforcement enemies that were built with the wave but not yet shown.
		/// StartAppearReinforcementEnemy and ResumeActiveSupportEnemy take them from the front, in
		/// creation order.
		/// </summary>
		public Queue<EnemyCtrlInfo> ReserveSupports { get; protected set; } 
		/// <summary>
		/// The reinforcement most recently added by AddAppearEnemy, cleared when that one is
		/// removed. While it is non-null, CheckCanAppearReinforcementEnemy holds back the next one.
		/// </summary>
		public EnemyCtrlInfo AppearedSupportInfo { get; protected set; } 
		// 出現済み増援敵配列計算用.
		protected List<EnemyCtrlInfo> AppearedSupportInfosForCalc;
		/// <summary>
		/// Every appeared entry whose controller is not a DRReinforcementEnemyCtrl, in appearance
		/// order. Update, StartMove and the phase handlers iterate this list.
		/// </summary>
		public List<EnemyCtrlInfo> AppearedLesserInfos { get; protected set; } 
		public List<EnemyCtrlInfo> AppearedInfos { get; protected set; }
		/// <summary>
		/// Row groups of appeared enemies, ordered by descending Row, plus one shared group for
		/// reinforcements; a group's first element gives its Row. AddAppearEnemy keeps the order,
		/// and RemoveAppearEnemy drops lesser groups once they are empty.
		/// </summary>
		protected List<List<EnemyCtrlInfo>> AppearedInfosForCalc;
		public List<EnemyCtrlInfo> AppearedServants { get; protected set; } 
		public List<EnemyCtrlInfo> AppearedPopInfos { get; protected set; }
		public List<DREnemyCtrlBase> AppearedBossInfos { get; protected set; }  // Boss族　出現済み配列
		public List<DREnemyCtrlBase> BossInfos { get; protected set; }  // Boss族 自分配列
		public List<DREnemyCtrlBase> DeadInfos { get; protected set; }  // 死亡したやつ配列

		// エスケープ済み配列 
		public List<DREnemyCtrlBase> EscapeInfos { get; protected set; }

		// カウンター(リアクションスキル)持ちの配列
		public List<DREnemyCtrlBase> CounterInfos { get; protected set; }

		/// <summary>
		/// 増援呼び出しの基準Z座標.
		/// </summary>
		public float HelperCallBasePositionZ { get;  private set; }

		/// <summary>
		/// True while BossInfos has an entry; BattleSchedule skips row-0 entries when it is false.
		/// </summary>
		public bool IsSurviveBoss {get{ return (null != BossInfos) && (BossInfos.Count > 0); }}

		/// <summary>
		/// ヘルパー追加移動値.
		/// </summary>
		public float AddHelperSlideValue
		{
			// Finds the boss with the largest StartMoveTo.z and returns how far that boss
			// currently sits beyond its target z. Entries at or below -10 never win, so index 0 is
			// the fallback. Example: targets 5 and 8, with the second boss at z 12, give 12 - 8 =
			// 4. Every entry must be a DRLesserEnemyCtrl, and the list must not be empty.
			get
			{
				float posZ = -10f;
				int BossPosZNum = 0;
				for(int i = 0; i < BossInfos.Count; ++i)
				{
					float posZtemp = ((DRLesserEnemyCtrl)BossInfos[i]).StartMoveTo.z;
					if(posZ < posZtemp)
					{
						posZ = posZtemp;
						BossPosZNum = i;
					}

				}

				return BossInfos[BossPosZNum].MyTransform.localPosition.z - posZ;
			}
		}

		/// <summary>
		/// True when any boss in BossInfos reports IsFillUp; false for an empty list.
		/// </summary>
		public bool IsFillUpEnemy
		{
			get
			{
				for(int cnt = 0; cnt < BossInfos.Count; ++cnt)
				{
					if(true == BossInfos[cnt].IsFillUp)
					{
						return true;
					}
				}
				return false;
			}
		}



		public int AppearedCount
		{
			get
			{
				return this.AppearedInfos.Count;
			}
		}

		public int AppearedPopCount
		{
			get
			{
				return this.AppearedPopInfos.Count;
			}
		}

		public bool IsAppearedSupportEnemy
		{
			get
			{
				return (null != AppearedSupportInfo);
			}
		}

		/// <summary>
		/// Counts lesser row groups, leaving out the reinforcement group once one exists. Example:
		/// groups [row 2], [row 0], [reinforcements] give 2.
		/// </summary>
		public int RowCount
		{
			get
			{
				return AppearedInfosForCalc.Count - ((null != AppearedSupportInfosForCalc) ? 1 : 0);
			}
		}

		/// <summary>
		/// True if any appeared enemy or the current reinforcement has IsWaitSkill set.
		/// CheckBattleScheduleTime uses this to choose between the wave interval and the 1-second
		/// interval.
		/// </summary>
		public bool IsWaitSkillEnemy
		{
			get
			{
				for(int i = 0; i < AppearedInfos.Count; ++i)
				{
					if(true == AppearedInfos[i].Ctrl.IsWaitSkill)
					{
						return true;
					}
				}

				if(null != AppearedSupportInfo)
				{
					if(true == AppearedSupportInfo.Ctrl.IsWaitSkill)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// AppearedSupportInfosForCalc is left null until the first reinforcement appears, which is
		/// what RowCount and GetRowInfos test for.
		/// </summary>
		public EnemyWaveInfo()
		{
			AppearedInfosForCalc = new List<List<EnemyCtrlInfo>>();
			AppearedLesserInfos = new List<EnemyCtrlInfo>();
			AppearedInfos = new List<EnemyCtrlInfo>();
			ReserveSupports = new Queue<EnemyCtrlInfo>();
			AppearedServants = new List<EnemyCtrlInfo>();
			AppearedPopInfos = new List<EnemyCtrlInfo>();
			AppearedBossInfos= new List<DREnemyCtrlBase>();
			BossInfos = new List<DREnemyCtrlBase>();
			DeadInfos = new List<DREnemyCtrlBase>();
			EscapeInfos = new List<DREnemyCtrlBase>();
			CounterInfos = new List<DREnemyCtrlBase>();
		}

		/// <summary>
		/// Adds the enemy to AppearedInfos, and to AppearedBossInfos if it is a boss. It then goes
		/// either into the shared reinforcement group, also becoming AppearedSupportInfo, or into a
		/// row group and AppearedLesserInfos.
		/// </summary>
		public void AddAppearEnemy(int row, int column, DREnemyCtrlBase ctrl)
		{
			EnemyCtrlInfo info = new EnemyCtrlInfo(row, column, ctrl);
			AppearedInfos.Add(info);

			if(true == ctrl.IsBoss)
			{
				AppearedBossInfos.Add(ctrl);
			}

			if(null != ctrl as DRReinforcementEnemyCtrl)
			{
				// All reinforcements share one group. The first creates it at the end of
				// AppearedInfosForCalc and keeps a reference, so RowCount and GetRowInfos can tell
				// that group apart.
				if(null != AppearedSupportInfosForCalc)
				{
					AppearedSupportInfosForCalc.Add(info);
				}
				else
				{
					List<EnemyCtrlInfo> supportGroup = new List<EnemyCtrlInfo>();
					supportGroup.Add(info);
					AppearedInfosForCalc.Add(supportGroup);
					AppearedSupportInfosForCalc = supportGroup;
				}

				AppearedSupportInfo = info;
			}
			else
			{
				// Walks the groups in descending Row order. The enemy joins the group with the
				// same Row, or a new group is inserted before the first one with a smaller Row;
				// failing both, it is appended. Example: adding rows 0, 2, 1 yields [2], [1], [0].
				bool bAdded = false;
				for(int i = 0; i < AppearedInfosForCalc.Count; ++i)
				{
					// Groups emptied by removal are skipped because they have no first element to
					// compare.
					if(0 >= AppearedInfosForCalc[i].Count)
					{
						continue;
					}

					if(AppearedInfosForCalc[i][0].Row == row)
					{
						bAdded = true;
						AppearedInfosForCalc[i].Add(info);
						break;
					}
					else if(AppearedInfosForCalc[i][0].Row < row)
					{
						bAdded = true;
						List<EnemyCtrlInfo> rowGroup = new List<EnemyCtrlInfo>();
						rowGroup.Add(info);
						AppearedInfosForCalc.Insert(i, rowGroup);
						break;
					}
				}

				if(!bAdded)
				{
					List<EnemyCtrlInfo> rowGroup = new List<EnemyCtrlInfo>();
					rowGroup.Add(info);
					AppearedInfosForCalc.Add(rowGroup);
				}

				AppearedLesserInfos.Add(info);
			}
		}

		/// <summary>
		/// Removes the enemy from the boss, appeared and counter lists, then from the list that
		/// matches its controller type. Find returns null when the enemy is absent, and List.Remove
		/// of a missing item returns false, so a second call for the same enemy changes nothing in
		/// these lists.
		/// </summary>
		public void RemoveAppearEnemy(DREnemyCtrlBase ctrl)
		{
			if(true == ctrl.IsBoss)
			{
				BossInfos.Remove(ctrl);
				AppearedBossInfos.Remove(ctrl);
			}

			EnemyCtrlInfo info = AppearedInfos.Find(v => (v.Ctrl == ctrl));
			DREnemyCtrlBase counterInfo = CounterInfos.Find(v => (v == ctrl));
			AppearedInfos.Remove(info);
			CounterInfos.Remove(counterInfo);

			if(null != ctrl as DRLesserEnemyCtrl)
			{
				AppearedLesserInfos.Remove(info);

				// An entry lives in exactly one row group, so the loop stops at the first hit.
				// Breaking right after Remove also keeps the foreach from advancing over a
				// modified list. An emptied group is dropped, so RowCount shrinks.
				foreach(List<EnemyCtrlInfo> infoList in AppearedInfosForCalc)
				{
					if(true == infoList.Remove(info))
					{
						if(infoList.Count == 0)
						{
							AppearedInfosForCalc.Remove(infoList);
						}
						break;
					}
				}
			}
			else if(null != ctrl as DRReinforcementEnemyCtrl)
			{
				// The shared reinforcement group stays in AppearedInfosForCalc even when empty, so
				// RowCount keeps subtracting its slot.
				AppearedSupportInfosForCalc.Remove(info);
				if(AppearedSupportInfo == info)
				{
					AppearedSupportInfo = null;
				}
			}
			else if(ctrl is DRPopEnemyCtrl)
			{
				AppearedPopInfos.Remove(info);
			}
		}

		public void EnqueueReserveSupportEnemy(DRReinforcementEnemyCtrl ctrl)
		{
			// Reserve reinforcements carry -1 for row and column, the same values AddAppearEnemy
			// receives when they appear.
			ReserveSupports.Enqueue(new EnemyCtrlInfo(-1, -1, ctrl));
		}

		/// <summary>
		/// row is 1-based over the ordered groups, so row 1 is the group with the highest Row; 0 or
		/// less returns null. A plain lookup returns that group unless it is the reinforcement
		/// group. In battle-schedule mode the search moves on to later groups until one holds an
		/// enemy that is not a special-action enemy, stopping at the reinforcement group. Example:
		/// with groups [row 3, all special], [row 1], [reinforcements], GetRowInfos(1, true)
		/// returns the row-1 group.
		/// </summary>
		public List<EnemyCtrlInfo> GetRowInfos(int row, bool isInBattleSchedule = false)
		{
			int index = row - 1;

			if(index < 0)
			{
				return null;
			}

			if(true == isInBattleSchedule)
			{
				int iTempRow = RowCount;
				for(; index < iTempRow; ++index)
				{
					if(AppearedInfosForCalc[index] == AppearedSupportInfosForCalc)
					{
						break;
					}

					for(int cnt = 0; cnt < AppearedInfosForCalc[index].Count; ++cnt)
					{
						if(false == AppearedInfosForCalc[index][cnt].Ctrl.IsSpecialActionEnemy)
						{
							return AppearedInfosForCalc[index];
						}
					}
				}
			}
			else
			{
				int iTempRow = RowCount;
				if(index < iTempRow && AppearedInfosForCalc[index] != AppearedSupportInfosForCalc)
				{
					return AppearedInfosForCalc[index];
				}
			}
			return null;
		}

		public void RemoveServantEnemy(DREnemyCtrlBase ctrl)
		{
			// Removing inside the foreach is followed immediately by break, so the enumerator is
			// never advanced after the list changes.
			foreach(EnemyCtrlInfo Info in AppearedServants)
			{
				if(Info.Ctrl != ctrl)
				{
					continue;
				}
				AppearedServants.Remove(Info);
				break;
			}
		}

		public void RemovePopEnemy(DREnemyCtrlBase ctrl)
		{
			// Uses the same remove-then-break pattern as RemoveServantEnemy.
			foreach(EnemyCtrlInfo Info in AppearedPopInfos)
			{
				if(Info.Ctrl != ctrl)
				{
					continue;
				}
				AppearedPopInfos.Remove(Info);
				break;
			}
		}	

		public void SetWaveActive()
		{
			// Prepares the current wave for play. BossInfos is emptied, and CounterInfos too
			// unless the resume flag asks to keep it. Every lesser enemy is then moved under the
			// active parent, shown with its shadow, and registered with a freshly reset
			// DRCollisionManager.
			BossInfos.Clear();

			//継続時はボスのカウンター相手情報を保持する仕様にしているが多用するようならきちんとリソースを開放すること.
			if(false == DRBattleResumeManager.IsResumeCancelEnemyForceSetSkill)
			{
				CounterInfos.Clear();
			}

			UnityEngine.Transform root = DREnemyManager.Inst.RefEnemysParentTrans;
			DRCollisionManager col = DRCollisionManager.Inst;
			col.Reset();
			foreach(EnemyCtrlInfo Info in AppearedLesserInfos)
			{
				Info.Ctrl.MyTransform.parent = root;
				NGUITools.SetActive(Info.Ctrl.gameObject, true);
				Info.Ctrl.ShadowSyncPosition.gameObject.SetActive(true);
				col.AddEnemyCharacter(Info.Ctrl);
				
				
				// On that resume path, enemies are activated without WaveStartSetting. The flag is
				// cleared after the loop, so only one activation is affected.
				if( DRBattleResumeManager.IsResumeCancelEnemyForceSetSkill )
				{
					continue;
				}
				
				Info.Ctrl.WaveStartSetting();
			}

			//リジューム時のイベントあと追加敵処理.
			if(DRBattleResumeManager.IsResumeCancelEnemyForceSetSkill)
			{
				DRBattleResumeManager.IsResumeCancelEnemyForceSetSkill = false;
			}

			// Reserve reinforcements are reparented and registered for collision but not
			// activated. ToArray walks a snapshot and leaves the queue order untouched.
			foreach(EnemyCtrlInfo Info in ReserveSupports.ToArray())
			{
				Info.Ctrl.MyTransform.parent = root;
				col.AddEnemyCharacter(Info.Ctrl);
			}
		}

		public void SetBossCtrl(DREnemyCtrlBase boss)
		{
			BossInfos.Add(boss);
		}

		public void SetCounterCtrl(DREnemyCtrlBase ctrl)
		{
			CounterInfos.Add(ctrl);
		}

		public void DestroyAllEnemy()
		{
			// Destroys the game objects behind every list without clearing the lists;
			// InitializeSameWave replaces this wave info once the rebuild is loaded.
			foreach(EnemyCtrlInfo Info in AppearedInfos)
			{
				if(null == Info.Ctrl.gameObject)
				{
					continue;
				}
				UnityEngine.Object.Destroy(Info.Ctrl.gameObject);
			}

			foreach(EnemyCtrlInfo Info in ReserveSupports)
			{
				if(null == Info.Ctrl.gameObject)
				{
					continue;
				}
				UnityEngine.Object.Destroy(Info.Ctrl.gameObject);
			}

			foreach(EnemyCtrlInfo Info in AppearedServants)
			{
				if(null == Info.Ctrl.gameObject)
				{
					continue;
				}
				UnityEngine.Object.Destroy(Info.Ctrl.gameObject);
			}

			foreach(EnemyCtrlInfo Info in AppearedPopInfos)
			{
				if(null == Info.Ctrl.gameObject)
				{
					continue;
				}
				UnityEngine.Object.Destroy(Info.Ctrl.gameObject);
			}

			foreach(DREnemyCtrlBase Ctrl in EscapeInfos)
			{
				if(null == Ctrl)
				{
					continue;
				}
				UnityEngine.Object.Destroy(Ctrl.gameObject);
			}
		}

	}

	public void AddEnemy(DREnemyCtrlBase enemy)
	{
		// Appends to AllEnemies, which OnStartScene creates, so this must not run before
		// OnStartScene.
		AllEnemies.Add( enemy );
	}

	/// <summary>
	/// ウェーブ敵管理情報
	/// </summary>
	public EnemyWaveInfo WaveInfo
	{
		get
		{
			// 全体戦力による短縮戦は常に先頭ウェーブ
			int index = DRPhaseManager.Inst.NowTournament;
			index= ( index < 0 ) ? 0 : index; 
			return ( 0 == WaveInfoList.Count ) ? null : WaveInfoList[ index ];
		}
		// Assigning appends instead of replacing. InitializeWave assigns once per wave in route
		// order, so wave n lands at index n.
		protected set{ WaveInfoList.Add( value ); }
	}
	public List<bool> IsDeadWaveEnemyList
	{
		// Uses the same index clamp and append-on-set rule as WaveInfo, applied to the dead-slot
		// lists.
		get
		{
			int index = DRPhaseManager.Inst.NowTournament;
			index = ( index < 0 ) ? 0 : index; 
			return ( 0==IsDeadWaveEnemyListList.Count ) ? null : IsDeadWaveEnemyListList[index];
		}
		protected set{ IsDeadWaveEnemyListList.Add( value ); }
	}
	// ***

	/// <summary>
	/// ウェーブ敵移動制御.
	/// </summary>
	/// <value>The wave move ctrl.</value>
	public DREnemyWaveMoveCtrl WaveMoveCtrl
	{
		get
		{
			// Adds the component on first use, so reading SpeedUpSkillAddValue or
			// SpeedRateByBulletTime is enough to create it.
			if(null == RootWaveMoveCtrl)
			{
				RootWaveMoveCtrl = gameObject.AddComponent<DREnemyWaveMoveCtrl>();
			}
			return RootWaveMoveCtrl;
		}
	}


	/// <summary>
	/// 敵管理インスタンス
	/// </summary>
	private DREnemyManager()
	{
	}

	/// <summary>
	/// インスタンス生成
	/// </summary>
	public static DREnemyManager Inst { get; protected set; }
	public DREnemyServantManager ServantManager { get { return RefServantManager; } }
	public DREnemyPopManager EnemyPopManager { get { return RefEnemyPopManager; } }

	/// <summary> ウェーブ右端のコントローラ </summary>
	public DREnemyCtrlBase RightEndCtrl { get; protected set; }
	/// <summary> ウェーブ左端のコントローラ </summary>
	public DREnemyCtrlBase LeftEndCtrl { get; protected set; }
	/// <summary> ウェーブ下端のコントローラ </summary>
	public DREnemyCtrlBase DownEndCtrl { get; protected set; }
	/// <summary> ウェーブ上端のコントローラ </summary>
	public DREnemyCtrlBase UpEndCtrl { get; protected set; }

	/// <summary>
	/// 協力バトル参加メンバーリスト
	/// </summary>
	public List<DREnemyCtrlBase> CoopMemberList { get; private set; }

	/// <summary>
	/// プレイヤーのスキルのターゲットになっている敵リスト
	/// </summary>
	public List<DREnemyCtrlBase> PlayerDamageSkillTargetList { get; set; }
	public List<DREnemySpecialShot> PlayerDamageSkillTargetSpecialShotList { get; set; }
	public DREnemySkillBlackCurtainEffect BlackCurtainEffectComp { get; private set; }
	public UnityEngine.GameObject BlackCurtainEffectObj { get; set; }
	/// <summary>
	/// バトルスケジュールまでの待ち時間.
	/// </summary>
	public float BattleScheduleWaitTime { get; private set; }
	/// <summary>
	/// バトルスケジュールで使用したID配列.
	/// </summary>
	public List<long> UsedBattleScheduleMasterIDs { get; protected set; }

	// ***
	// SpecialEnemy
	// 

	/// <summary>
	/// ユニット入手敵IDリスト
	/// </summary>
	public List<long> DroppedUnitWaveEnemyIDList { get; private set; }
	/// <summary>
	/// 装備入手敵IDリスト
	/// </summary>
	public List<long> DroppedEquipmentWaveEnemyIDList{ get; private set; }
	/// <summary>
	/// 特殊アイテム入手敵IDリスト
	/// </summary>
	public List<long> DroppedItemWaveEnemyIDList{ get; private set; }

	/// <summary>
	/// 遅延ドロップアイテム生成待ちの配列.
	/// </summary>
	public List<DelayDropItemData> DelayDropItemList{get; private set;}
	/// <summary>
	/// A drop waiting to be spawned. CreateDelayDropItem spawns up to four per frame and nulls both
	/// fields once they are used.
	/// </summary>
	public class DelayDropItemData{
		public DREnemyCtrlBase ctrl;
		public DRData.DRDataDrop master;

		public DelayDropItemData(DREnemyCtrlBase ctrl, DRData.DRDataDrop master){
			this.ctrl = ctrl;
			this.master = master;
		}
	}
	
	// ***

	/// <summary>
	/// スキルによる時間停止モード
	/// </summary>
	public DRConstant.EnemySkillTimeStopMode SkillTimeStopMode { get; set; }

	/// <summary>
	/// 出現予定の増援敵の数.
	/// </summary>
	public int ShouldAppearSupportEnemyStack { get; protected set; }
	/// <summary>
	/// 初期化完了チェック用
	/// </summary>
	public int LoadCount { get; set; }
	/// <summary>
	/// 初期化完了チェック用
	/// </summary>
	public int LoadedCount { get; set; }
	/// <summary>
	/// Coopスキルの発動準備完了フラグ
	/// </summary>
	public bool IsReadyCoopSkill { get; private set; }
	/// <summary>
	/// Static敵の唯一攻撃を使うモードかどうか.
	/// </summary>
	public bool IsUseStaticSkill { get; set; }
	/// <summary>
	/// 敵マネージャーのウェーブ移動を許可するかどうか.
	/// </summary>
	public bool IsStartMove { get; set; }
	/// <summary>
	/// 敵マネージャーが増援敵を呼ぶかどうか.
	/// </summary>
	public bool IsAddHelper { get; set; }
	/// <summary>
	/// 敵マネージャーが増援敵を生成するかどうか.
	/// </summary>
	public bool IsCreateHelper { get; set; }
	/// <summary>
	/// 増援ウェーブかどうか.
	/// </summary>
	public bool IsHelperWave { get; set; }
	/// <summary>
	/// 陽炎など生存アニメーションの敵が、戦線まで戻れずスタート地点に固着されている場合に移動を許可する.
	/// 固着敵が増えた場合は変更しやすいように作成する.
	/// </summary>
	public bool IsMoveDeadlineDefaultPosX { get; set; }
	/// <summary>
	/// 同じウェーブを再生成中かどうか
	/// </summary>
	public bool IsReCreatingWave { get; private set; }
	/// <summary>
	/// プレイヤーが仲間スキルを発動し、フィールドに反映されているかどうか.
	/// </summary>
	public bool IsFeverSkill { get; set; }

	/// <summary>
	/// ウェーブ敵が生成済みかどうか
	/// </summary>
	public bool IsCreatedWave { get; private set; }
	/// <summary>
	/// リアクションスキルを発動させる敵のリスト.
	/// </summary>
	public List<SkillCounterEnemyData> InvocationCounterSkillMemberQueue { get; private set;   }
	/// <summary>
	/// One pending reaction skill: the enemy, its reaction data, and the player and player action
	/// that triggered it. StartCounterSkill re-checks these conditions before firing.
	/// </summary>
	public class SkillCounterEnemyData{
		public DREnemyCtrlBase ctrl; 
		public DRData.DRDataEnemyReactSkill counterData;
		public DRPlayerCtrl targetUser;
		public DRData.DRDataActiveSkillActionPlayer targetUserActionData;
	}
	/// <summary>
	/// Set when a reaction skill starts. FinishCounterSkill clears it, and so does the dying-player
	/// path in StartCounterSkill.
	/// </summary>
	public bool IsRunningCounter { get; protected set; }
	/// <summary>
	/// StartCounterSkill starts WaitReactAppeal only if this is still true after the enemy's own
	/// StartCounterSkill call; WaitReactAppeal clears it after 0.6 seconds.
	/// </summary>
	public bool IsWaitReactAppeal { get; set; }
	public GameObject ReactTargetPlayerSkillStartObj { get; private set; }


	/// <summary>
	/// 属性変化スキルの発動回数.
	/// </summary>
	public int InvocationElementChangeCount{ get; set; }
	/// <summary>
	/// プレイヤーに寄っているペナルティ
	/// </summary>
	public DREnemySkillPenalty SkillPenalty { get; private set; }
	// ***
	
	
	/// <summary>
	/// プレイヤーのスキルでスキルを停止される敵リスト.
	/// </summary>
	public List<DREnemyCtrlBase> PlayerStealSkillTargetList { get; set; }
	

	/// <summary>
	/// Filled by AddEnemy; OnStartScene recreates it empty.
	/// </summary>
	public List<DREnemyCtrlBase> AllEnemies{get;private set;}

	// ***
	// 情報
	
	/// <summary>
	/// 敵初期化完了フラグ
	/// </summary>
	public bool IsEndInitializeSetting
	{
		get
		{
			// Reports done only when the wave is created, at least one load was counted, and every
			// counted load has finished. Example: LoadCount 5 with LoadedCount 5 gives true;
			// LoadCount 0 gives false even though the counts match.
			if ( false == IsCreatedWave ) return false;
			if ( LoadCount == 0 ) return false;
			return LoadCount == LoadedCount;
		}
		protected set
		{
			// Setting true is ignored; setting false zeroes both counters.
			if ( true == value ) return;
			
			LoadCount = 0;
			LoadedCount = 0;
		}
	}

	/// <summary>
	/// 画面上に敵が一体もいない状態かどうか
	/// </summary>
	public bool AreAllEnemiesDead
	{
		get
		{
			// Needs WaveInfo to exist. A reserve reinforcement, or a pop sequence that has not
			// finished, also counts as an enemy left.
			return ( WaveInfo.AppearedCount <= 0  &&
				WaveInfo.EscapeInfos.Count <= 0 &&
				WaveInfo.AppearedServants.Count <= 0 &&
				WaveInfo.AppearedPopInfos.Count <= 0 &&
				WaveInfo.ReserveSupports.Count <= 0 &&
			         EnemyPopManager.IsEnemyPopFinished()
			  );
		}
	}

	/// <summary> ウェーブ内の敵がすべて撃破され、画面に存在しない状態かどうか </summary>
	public bool AreAllEnemiesCleared { get { return ( RefEnemysParentTrans.childCount <= 0 ); } }

	/// <summary>
	/// スキルによる敵の移動速度の加算値
	/// </summary>
	public float SpeedUpSkillAddValue
	{
		get{ return WaveMoveCtrl.SpeedUpSkillAddValue; }
		set{ WaveMoveCtrl.SpeedUpSkillAddValue = value; }
	}

	/// <summary>
	/// 時間停止による敵の移動速度の（除算値）
	/// </summary>
	public float SpeedRateByBulletTime
	{
		get{ return WaveMoveCtrl.SpeedRateByBulletTime; }
		set{ WaveMoveCtrl.SpeedRateByBulletTime = value; }
	}

	// ***

	/// <summary>
	/// 増援を配置できる空きがあるかどうか
	/// </summary>
	public bool IsBossHelperPlace
	{
		get
		{
			// True if any formation slot is flagged dead, which AddBossHelper needs in order to
			// place anyone.
			for(int i = 0; i < IsDeadWaveEnemyList.Count; ++i)
			{
				if(IsDeadWaveEnemyList[i] == true)
				{
					return true;
				}
			}
			return false;
		}
	}
	
	// ***
	// 更新処理
	// ***


	protected override void Update()
	{
		base.Update();
		
		// Enemy work runs only in the Active phase with no skill time stop. The skill-delay and
		// schedule part also needs the active parent to have children.
		if ( null != DRPhaseManager.Inst && (
			DRConstant.PhaseType.Active == DRPhaseManager.Inst.NowPhase &&
			SkillTimeStopMode == DRConstant.EnemySkillTimeStopMode.None )
		)
		{
			if( RefEnemysParentTrans.childCount > 0 )
			{
				// SubSkillDelay can remove entries from the list being walked. When the count
				// drops, the index steps back so the entry shifted into this slot is not skipped.
				// Example: with three entries, the one at index 1 removes itself, the count
				// becomes 2, icnt goes to 0, and the loop's ++ revisits index 1, which now holds
				// the old third entry.
				int iAppearedLsrInfos = WaveInfo.AppearedLesserInfos.Count;
				for( int icnt = 0; icnt < WaveInfo.AppearedLesserInfos.Count; ++icnt )
				{
					//スキル遅延の減算.
					WaveInfo.AppearedLesserInfos[icnt].Ctrl.SubSkillDelay();
					
					//リストから除かれた場合はインデックスを戻す.
					if( iAppearedLsrInfos > WaveInfo.AppearedLesserInfos.Count )
					{
						iAppearedLsrInfos = WaveInfo.AppearedLesserInfos.Count;
						--icnt;
					}
				}
				
				// Applies the same removal-tolerant loop to servants and then pop enemies.
				iAppearedLsrInfos = WaveInfo.AppearedServants.Count;
				for( int icnt = 0; icnt < WaveInfo.AppearedServants.Count; ++icnt )
				{
					//スキル遅延の減算.
					WaveInfo.AppearedServants[icnt].Ctrl.SubSkillDelay();
					
					//リストから除かれた場合はインデックスを戻す.
					if( iAppearedLsrInfos > WaveInfo.AppearedServants.Count )
					{
						iAppearedLsrInfos = WaveInfo.AppearedServants.Count;
						--icnt;
					}
				}
				
				iAppearedLsrInfos = WaveInfo.AppearedPopInfos.Count;
				for( int icnt = 0; icnt < WaveInfo.AppearedPopInfos.Count; ++icnt )
				{
					//スキル遅延の減算.
					WaveInfo.AppearedPopInfos[icnt].Ctrl.SubSkillDelay();
					
					//リストから除かれた場合はインデックスを戻す.
					if( iAppearedLsrInfos > WaveInfo.AppearedPopInfos.Count )
					{
						iAppearedLsrInfos = WaveInfo.AppearedPopInfos.Count;
						--icnt;
					}
				}
				
				if( null != WaveInfo.AppearedSupportInfo )
				{
					//スキル遅延の減算.
					WaveInfo.AppearedSupportInfo.Ctrl.SubSkillDelay();
				}
				
				// The timer runs on the EnemyUnit time group, so freezing that group pauses it.
				// When it reaches 1 second in shortened mode, or the wave's interval otherwise,
				// the schedule runs and the timer restarts at zero.
				BattleScheduleWaitTime += DRTime.deltaTime[ (int)DRTime.Group.EnemyUnit ];
				
				if( BattleScheduleWaitTime >= (IsCutBattleScheduleTime ? 1f : DRPhaseManager.Inst.NowWaveData.BattleScheduleInterval) )
				{
					TakeBattleSchedule();
					BattleScheduleWaitTime = 0f;
				}
				
				DRShieldSkillManager.Inst.UpdateEnemyShieldTime();
				DRDefenseDownSkillManager.Inst.UpdateDefenseDownTime();
				DREnemyBarrierManager.Inst.UpdateBarierTime();
				
			}
			// Queued drops keep spawning on every Active frame, even after the enemy parent is
			// empty.
			CreateDelayDropItem();
		}


		// Checked every frame in every phase, so an owed reinforcement appears as soon as none is
		// on screen.
		if(true == CheckCanAppearReinforcementEnemy())
		{
			StartAppearReinforcementEnemy();
		}
	}

	private void LateUpdate()
	{
		// Runs the deferred CheckWaveMove at most once per frame, after every Update of that
		// frame, and only once the wave exists.
		if(false == IsCreatedWave)
		{
			return;
		}

		if(false == IsCheckOrderMove)
		{
			return;
		}
		CheckWaveMove(true);
	}

	public void OnWaveMoveArrive()
	{
		WaveMoveCtrl.OnWaveMoveArrive();
	}

	private void Awake()
	{
		// Singleton reference used across the battle code; OnDestroy clears it.
		Inst = this;
	}

	private void OnDestroy()
	{
		Inst = null;
	}

	protected override void OnStartScene()
	{
		// Allocates the battle-wide lists and resets counters and flags; the list-based members of
		// this class are usable only after this runs.
		base.OnStartScene();

		CoopMemberList = new List<DREnemyCtrlBase>();

		//ダメージターゲットリストを初期化
		PlayerDamageSkillTargetList = new List<DREnemyCtrlBase>();
		PlayerDamageSkillTargetSpecialShotList = new List<DREnemySpecialShot>();

		NewSkillDatalist = new List<NewSkillData>();

		ShouldAppearSupportEnemyStack = 0;

		SkillTimeStopMode = DRConstant.EnemySkillTimeStopMode.None;
		IsStartMove = true;
		IsEndInitializeSetting = false;
		LoadCount = 0;
		LoadedCount = 0;

		DroppedUnitWaveEnemyIDList = new List<long>();
		DroppedEquipmentWaveEnemyIDList = new List<long>();
		DroppedItemWaveEnemyIDList = new List<long>();
		DelayDropItemList = new List<DelayDropItemData>();

		IsCheckOrderMove = false;
		IsUseStaticSkill = false;

		InvocationCounterSkillMemberQueue = new List<SkillCounterEnemyData>();

		InvocationElementChangeCount = 0;
		// Reading WaveMoveCtrl here also creates the move component if it is still missing.
		WaveMoveCtrl.SpeedRateByBulletTime = 1f;

		//Reset.
		RefEnemysParentTrans.localPosition = new Vector3( 0f, 0f, 0f );
		RefHPSliderParentTrans.gameObject.SetActive(true);
		RefSkillCountersParentTrans.gameObject.SetActive(true);

		PlayerStealSkillTargetList = new List<DREnemyCtrlBase>();
		
		AllEnemies = new List<DREnemyCtrlBase>();
	}

	private void OnFinishScene()
	{
		//直接子オブジェクトを削除
		foreach(Transform trans in RefEnemysParentTrans)
		{
			UnityEngine.Object.Destroy(trans.gameObject);
		}
		foreach(Transform trans in RefTempEnemyParentTrans)
		{
			UnityEngine.Object.Destroy(trans.gameObject);
		}
		
		if( null != BlackCurtainEffectObj )
		{
			UnityEngine.Object.Destroy(BlackCurtainEffectObj);
			BlackCurtainEffectObj = null;
			BlackCurtainEffectComp = null;
		}
		
		//ペナルティエフェクト削除(終了処理)
		if(null != SkillPenalty)
		{
			UnityEngine.Object.Destroy(SkillPenalty.gameObject);
			SkillPenalty = null;
		}

		// Fresh lists, so the next InitializeWave appends its waves from index 0 again.
		WaveInfoList = new List<EnemyWaveInfo>();
		IsDeadWaveEnemyListList = new List<List<bool>>();

		//ドロップ生成待ち行列を破棄する.
		DelayDropItemList.Clear();

		WaveMoveCtrl.FinishMove();

		IsEndInitializeSetting = false;
		LoadCount = 0;
		LoadedCount = 0;
		IsCheckOrderMove = false;
		IsUseStaticSkill = false;

		//RefEnemysParentTransが移動中で終わると次に戻ってこないので破棄時に座標をもどしておく.
		RefEnemysParentTrans.localPosition = new Vector3( 0f, 0f, 0f );
		
		// Stops any creation coroutine or WaitReactAppeal still running on this component.
		StopAllCoroutines();
	}

	public void OnBattleStartStarted()
	{
		WaveMoveCtrl.Init();
	}

	public void OnWaitStarted()
	{
		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedInfos)
		{
			Info.Ctrl.OnWaitStarted();
		}
	}

	public void OnActiveStarted()
	{
		WaveMoveCtrl.StartMove();
		// The forced check refreshes schedule timing and edge enemies before each enemy receives
		// OnActiveStarted.
		CheckWaveMove(true);
		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedInfos)
		{
			Info.Ctrl.OnActiveStarted();
		}
	}

	public void OnDeadlineStarted()
	{
		WaveMoveCtrl.FinishMove();
		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedInfos)
		{
			Info.Ctrl.OnDeadlineStarted();
		}
		
		//ActivePhaseエフェクトの破棄.
		DRUtility.DestroyActivePhaseEffect();

		//デッドライン戻り開始時に加算値をクリアするので敵攻撃発射の値も0で行いたいですな
		SpeedUpSkillAddValue = 0f;
	}

	public void OnFeverModeStarted()
	{
		// Stops wave movement and sends an idle command to every lesser enemy that is not dying.
		WaveMoveCtrl.FinishMove();

		for(int i = 0; i < WaveInfo.AppearedLesserInfos.Count; i++)
		{
			if(WaveInfo.AppearedLesserInfos[i] == null || WaveInfo.AppearedLesserInfos[i].Ctrl.IsDying)
			{
				continue;
			}

			WaveInfo.AppearedLesserInfos[ i ].Ctrl.PushCmd( DRConstant.EnemyCmdType.Idle );
		}
	}

	public void OnIntervalStarted()
	{
		WaveMoveCtrl.FinishMove();
	}

	public void OnNextWaveStarted()
	{
		// Servant spawning is switched off between waves; InitializeWave turns it back on for boss
		// waves.
		if( ServantManager.enabled == true )
		{
			ServantManager.StopServant();
			ServantManager.enabled = false;
		}

		EnemyPopManager.StopEnemyPop();
		
		WaveMoveCtrl.Init();
		if( null != BlackCurtainEffectObj )
		{
			UnityEngine.Object.Destroy(BlackCurtainEffectObj);
			BlackCurtainEffectObj = null;
			BlackCurtainEffectComp = null;
		}
	}

	public void OnContinueStarted()
	{
		// 強制的にデフォルトの速度に戻す
		WaveMoveCtrl.FinishMove();
	}

	public void OnTutorialContinueStarted()
	{
		// 強制的にデフォルトの速度に戻す
		WaveMoveCtrl.FinishMove();
	}

	protected void OnFinishedAttackByAttackPhase()
	{
		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedInfos)
		{
			Info.Ctrl.OnFinishedAttackByAttackPhase();
		}
	}

	public void OnDeadlineDamageStart()
	{
		StartCoroutine( DeadlineDeliverDamage() );
		DREnemyBarrierManager.Inst.AllReset();
	}

	private IEnumerator DeadlineDeliverDamage()
	{
		// Watches one representative per group: the first lesser enemy (or the reinforcement when
		// no lesser remains) and the first pop enemy. The coroutine ends once the representative's
		// head command is no longer a DREnemyCmdAttack and the pop enemy reports IsAttack. A
		// missing representative skips its wait.
		DREnemyCtrlBase CheckCtrl = null;
		DRPopEnemyCtrl CheckPopEnemyCtrl = null;

		if( 0 < WaveInfo.AppearedLesserInfos.Count )
		{
			CheckCtrl = WaveInfo.AppearedLesserInfos[ 0 ].Ctrl;

			foreach( DREnemyManager.EnemyCtrlInfo Info in WaveInfo.AppearedLesserInfos )
			{
				Info.Ctrl.OnDeadlineDamageStart();
			}
		}
		else if( null != WaveInfo.AppearedSupportInfo )
		{
			CheckCtrl = WaveInfo.AppearedSupportInfo.Ctrl;
			WaveInfo.AppearedSupportInfo.Ctrl.OnDeadlineDamageStart();
		}

		if( 0 < WaveInfo.AppearedPopInfos.Count )
		{
			CheckPopEnemyCtrl = (WaveInfo.AppearedPopInfos[ 0 ].Ctrl as DRPopEnemyCtrl);

			foreach( DREnemyManager.EnemyCtrlInfo info in WaveInfo.AppearedPopInfos )
			{
				info.Ctrl.OnDeadlineDamageStart();
			}
		}

		while(true)
		{
			if( null == CheckCtrl || 0 >= CheckCtrl.RefCmdList.Count || null == CheckCtrl.RefCmdList.Peek() as DREnemyCmdAttack )
			{
				break;
			}
			yield return(0);
		}

		while( true )
		{
			if( null == CheckPopEnemyCtrl || true == CheckPopEnemyCtrl.IsAttack )
			{
				break;
			}
			yield return(0);
		}

		yield break;
	}

	public void OnDeadlineReturnToStartlineStart()
	{
		WaveMoveCtrl.StartStartLineState();
	}

	public void OnDeadlineReturnToStartlineEnemyFinished()
	{
		WaveMoveCtrl.FinishMove();
	}

	/// <summary>
	/// 敵を破棄する処理.
	/// </summary>
	/// <param name="ctrl"></param>
	public void DestroyEnemyObj(DREnemyCtrlBase ctrl)
	{
		// Only enemies found in AppearedInfos are removed. Killing one that calls support raises
		// ShouldAppearSupportEnemyStack, so Update brings in the next reserve reinforcement. The
		// reorder request is queued even when the enemy was not found.
		if(null == ctrl)
		{
			return;
		}

		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedInfos)
		{
			if(Info.Ctrl != ctrl)
			{
				continue;
			}

			if(true == ctrl.IsCallSupportEnemy)
			{
				++ShouldAppearSupportEnemyStack;
			}

			WaveInfo.RemoveAppearEnemy(ctrl);
			
			ctrl.IsCollision = false;
			// Stops right after RemoveAppearEnemy changes AppearedInfos, which this foreach is
			// walking.
			break;
		}
		CheckWaveMove();
	}

	/// <summary>
	/// サーバント敵を破棄する.
	/// </summary>
	/// <param name="ctrl"></param>
	public void DestroyServantEnemyObj(DREnemyCtrlBase ctrl)
	{
		// Follows the same pattern as DestroyEnemyObj for servants, without support counting or a
		// reorder request.
		if(null == ctrl)
		{
			return;
		}

		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedServants)
		{
			if(Info.Ctrl != ctrl)
			{
				continue;
			}
			
			WaveInfo.RemoveServantEnemy(ctrl);
			
			ctrl.IsCollision = false;
			break;
		}
	}

	/// <summary>
	/// PopEnemyの破棄.
	/// </summary>
	/// <param name="ctrl"></param>
	public void DestroyPopEnemyObj(DREnemyCtrlBase ctrl)
	{
		if(null == ctrl)
		{
			return;
		}

		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedPopInfos)
		{
			if(Info.Ctrl != ctrl)
			{
				continue;
			}
			
			WaveInfo.RemovePopEnemy(ctrl);
			
			ctrl.IsCollision = false;
			break;
		}
	}

	/// <summary>
	/// 全敵撃破
	/// </summary>
	public void AllDestroyEnemyObj()
	{
		// Destroys appeared enemies and replaces the current wave's info with an empty one.
		// Reserve reinforcements, servants and dead-slot flags are left as they are.
		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedInfos)
		{
			UnityEngine.Object.Destroy(Info.Ctrl.gameObject);
		}
		int index = DRPhaseManager.Inst.NowTournament;
		index = ( index < 0 ) ? 0 : index;
		WaveInfoList[ index ] = new EnemyWaveInfo();
	}

	/// <summary>
	/// 敵移動開始
	/// </summary>
	public void StartMove()
	{
		// With IsStartMove set, every lesser and then every pop enemy starts its entrance move,
		// and only the first gets IsFirst; otherwise each is placed at its next-wave start
		// position. IsFirst is still true afterwards only when both lists were empty, and in that
		// case OnStartEnemyMoved is broadcast directly.
		bool IsFirst = true;
		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedLesserInfos)
		{
			DRLesserEnemyCtrl ctrl = Info.Ctrl as DRLesserEnemyCtrl;

			if(null != ctrl)
			{
				if(true == IsStartMove)
				{
					ctrl.StartQuestStartMove(IsFirst);
				}
				else
				{
					ctrl.SettingNextWaveStartPos();
				}
			}
			// Cleared even when the cast fails, so the first entry of the list holds the IsFirst
			// role whatever its type.
			IsFirst = false;
		}

		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedPopInfos)
		{
			DRPopEnemyCtrl ctrl = Info.Ctrl as DRPopEnemyCtrl;
			
			if(null != ctrl)
			{
				if(true == IsStartMove)
				{
					ctrl.StartQuestStartMove(IsFirst);
				}
				else
				{
					ctrl.SettingNextWaveStartPos();
				}
			}
			IsFirst = false;
		}

		if((true == IsStartMove) && (true == IsFirst))
		{
			DRBattleUtility.Inst.BroadcastMessageForControllers("OnStartEnemyMoved", UnityEngine.SendMessageOptions.DontRequireReceiver);
		}
	}

	public void StartBossHelperMove()
	{
		// Moves only enemies flagged by AddBossHelper and clears each flag, so a second call does
		// not move them again; the first flagged enemy gets IsFirst.
		bool IsFirst = true;
		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedLesserInfos)
		{
			if(false == Info.Ctrl.IsBossHelperMove)
			{
				continue;
			}
			if(Info.Ctrl as DRLesserEnemyCtrl != null)
			{
				(Info.Ctrl as DRLesserEnemyCtrl).StartBossHelperMove(IsFirst);
			}
			Info.Ctrl.IsBossHelperMove = false;
			IsFirst = false;
		}
	}

	/// <summary>
	/// ボスウェーブで登場位置をずらすのに移動させる.
	/// </summary>
	public void StartMoveBossWave()
	{
		// Replays the entrance move for each lesser enemy, with IsFirst false for all of them.
		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedLesserInfos)
		{
			DRLesserEnemyCtrl ctrl = Info.Ctrl as DRLesserEnemyCtrl;
			
			if(null != ctrl)
			{
				ctrl.StartQuestStartMove(false);
			}
		}
	}

	public void SetCmdPlayerKill()
	{
		// Lesser enemies and the reinforcement get a PlayerKill command; pop enemies are affected
		// only while their current command is a pattern move.
		DRConstant.EnemyCmdType type = DRConstant.EnemyCmdType.PlayerKill;

		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedLesserInfos)
		{
			Info.Ctrl.PushCmd(type);
		}

		if(null != WaveInfo.AppearedSupportInfo)
		{
			WaveInfo.AppearedSupportInfo.Ctrl.PushCmd(type);
		}
		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedPopInfos)
		{
			DRPopEnemyCtrl ctrl = Info.Ctrl as DRPopEnemyCtrl;

			if( null != ctrl)
			{
				DREnemyCmdPatternMove cmd = ctrl.NowCmd as DREnemyCmdPatternMove;

				if( null != cmd )
				{
					cmd.SetPlayerKill();
				}
			}
		}
		SetDefaultFace();
	}

	public void SetDefaultFace(bool isForce = false)
	{
		// Skipped while a fever skill is active unless forced; FeverSkillEnd clears the flag
		// before calling this.
		if(this.IsFeverSkill && !isForce)
		{
			return;
		}

		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedLesserInfos)
		{
			Info.Ctrl.FacialAnimCtrl.StopMostPriorityAnim();
			Info.Ctrl.FacialAnimCtrl.PlayAnim(DRConstant.FacialAnimType.Default);
		}
		if(null != WaveInfo.AppearedSupportInfo)
		{
			WaveInfo.AppearedSupportInfo.Ctrl.FacialAnimCtrl.StopMostPriorityAnim();
			WaveInfo.AppearedSupportInfo.Ctrl.FacialAnimCtrl.PlayAnim(DRConstant.FacialAnimType.Default);
		}
		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedServants)
		{
			Info.Ctrl.FacialAnimCtrl.StopMostPriorityAnim();
			Info.Ctrl.FacialAnimCtrl.PlayAnim(DRConstant.FacialAnimType.Default);
		}
		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedPopInfos)
		{
			Info.Ctrl.FacialAnimCtrl.StopMostPriorityAnim();
			Info.Ctrl.FacialAnimCtrl.PlayAnim(DRConstant.FacialAnimType.Default);
		}
	}

	/// <summary>
	/// ウェーブ内の全敵を倒す
	/// </summary>
	public void KillAllEnemiesInWave()
	{
		// Each list is copied first, so any list changes made during the ForceDead calls do not
		// disturb the loops. Servant and pop spawning are stopped at the end.
		List<EnemyCtrlInfo> appearedList = new List<EnemyCtrlInfo>();
		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedInfos)
		{
			appearedList.Add(Info);
		}
		
		List<EnemyCtrlInfo> servantList = new List<EnemyCtrlInfo>();
		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedServants)
		{
			servantList.Add(Info);
		}
		
		List<DREnemyCtrlBase> escapeList = new List<DREnemyCtrlBase>();
		foreach(DREnemyCtrlBase Ctrl in WaveInfo.EscapeInfos)
		{
			escapeList.Add(Ctrl);
		}

		List<EnemyCtrlInfo> popList = new List<EnemyCtrlInfo>();
		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedPopInfos)
		{
			popList.Add(Info);
		}

		for(int i = 0; i < appearedList.Count; i++)
		{
			if(appearedList[i] != null && appearedList[i].Ctrl != null)
			{
				appearedList[i].Ctrl.ForceDead();
			}
		}
		
		for(int i = 0; i < servantList.Count; i++)
		{
			if(servantList[i] != null &&  servantList[i].Ctrl != null)
			{
				servantList[i].Ctrl.ForceDead();
			}
		}
		
		for(int i = 0; i < escapeList.Count; i++)
		{
			if(escapeList[i] != null)
			{
				escapeList[i].ForceDead();
			}
		}

		for(int i = 0; i < popList.Count; i++)
		{
			if(popList[i] != null)
			{
				popList[i].Ctrl.ForceDead();
			}
		}

		ServantManager.StopServant();
		EnemyPopManager.StopEnemyPop();
	}

	/// <summary>
	/// ボス以外を倒す
	/// </summary>
	public void KillAllNonBossEnemiesInWave()
	{
		// Same as KillAllEnemiesInWave, but entries whose controller is a boss are left out of
		// each copy.
		List<EnemyCtrlInfo> appearedList = new List<EnemyCtrlInfo>();
		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedInfos)
		{
			if(true == Info.Ctrl.IsBoss)
			{
				continue;
			}
			appearedList.Add(Info);
		}
		
		List<EnemyCtrlInfo> servantList = new List<EnemyCtrlInfo>();
		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedServants)
		{
			if(true == Info.Ctrl.IsBoss)
			{
				continue;
			}
			servantList.Add(Info);
		}
		
		List<DREnemyCtrlBase> escapeList = new List<DREnemyCtrlBase>();
		foreach(DREnemyCtrlBase Ctrl in WaveInfo.EscapeInfos)
		{
			if(true == Ctrl.IsBoss)
			{
				continue;
			}
			escapeList.Add(Ctrl);
		}

		List<EnemyCtrlInfo> popList = new List<EnemyCtrlInfo>();
		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedPopInfos)
		{
			if(true == Info.Ctrl.IsBoss)
			{
				continue;
			}
			popList.Add(Info);
		}

		for(int i = 0; i < appearedList.Count; i++)
		{
			if(appearedList[i] != null && appearedList[i].Ctrl != null)
			{
				appearedList[i].Ctrl.ForceDead();
			}
		}
		
		for(int i = 0; i < servantList.Count; i++)
		{
			if(servantList[i] != null &&  servantList[i].Ctrl != null)
			{
				servantList[i].Ctrl.ForceDead();
			}
		}
		
		for(int i = 0; i < escapeList.Count; i++)
		{
			if(escapeList[i] != null)
			{
				escapeList[i].ForceDead();
			}
		}

		for(int i = 0; i < popList.Count; i++)
		{
			if(popList[i] != null)
			{
				popList[i].Ctrl.ForceDead();
			}
		}

		ServantManager.StopServant();
		EnemyPopManager.StopEnemyPop();
	}

	public void KillOwnersServants(DREnemyCtrlBase owner)
	{
		if( 0 >= WaveInfo.AppearedServants.Count ) return;

		// Servants whose ServantOwnerNumber equals the owner's MyNumber are killed; the copied
		// list shields the loop as in KillAllEnemiesInWave.
		List<EnemyCtrlInfo> appearedServantList = new List<EnemyCtrlInfo>();

		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedServants)
		{
			appearedServantList.Add(Info);
		}

		for(int i = 0; i < appearedServantList.Count; i++)
		{
			if(null != appearedServantList[i] && null != appearedServantList[i].Ctrl)
			{
				DRServantEnemyCtrl servantCtrl = appearedServantList[i].Ctrl as DRServantEnemyCtrl ;
				if(null == servantCtrl )
				{
					continue;
				}
				if(servantCtrl.ServantOwnerNumber == owner.MyNumber)
				{
					appearedServantList[i].Ctrl.ForceDead();
				}
			}
		}
	}
	
	public void KillOwnersSpecialShots(DREnemyCtrlBase owner)
	{
		// GetComponentsInChildren without arguments skips inactive objects, so only active shots
		// under the shot parent are checked.
		DREnemySpecialShot[] specialShots = DRBattleUtility.Inst.RefShotParentTrans.GetComponentsInChildren<DREnemySpecialShot>();
		foreach(var shot in specialShots)
		{
			if( shot.Ctrl.MyNumber == owner.MyNumber)
			{
				shot.ForceDead();
			}
		}
	}
	
	/// <summary>
	/// ウェーブ内のボス数を取得する
	/// </summary>
	public int GetBossCountInWave()
	{
		// Counts appeared bosses that are not dying, ignoring null entries.
		int retCount = 0;
		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedInfos)
		{
			if(null != Info && null != Info.Ctrl)
			{
				if(true == Info.Ctrl.IsBoss)
				{
					if(false == Info.Ctrl.IsDying)
					{
						retCount = retCount + 1;
					}
				}
			}
		}
		return retCount;
	}

	public void ResetCoopSkillState(bool isUse)
	{
		// Clears readiness, resets each non-null member, then queues a reorder.
		IsReadyCoopSkill = false;
		
		for(int i = 0; i < CoopMemberList.Count; ++i)
		{
			if(null == CoopMemberList[i]) continue;
			CoopMemberList[i].ResetCoopMenber(isUse);
		}

		CheckWaveMove();
	}

	public void SetCoopMemberList(List<DREnemyCtrlBase> list)
	{
		// Keeps the caller's list itself rather than a copy. While IsReadyCoopSkill is true,
		// BattleSchedule skips row-99 entries.
		IsReadyCoopSkill = true;

		CoopMemberList = list;
	}

	public int GetNowCoopMemberCount()
	{
		if(null == CoopMemberList) return 0;

		int retNum = 0;

		// Counts members that are not null, not dying and not the coop parent. Example: a parent
		// plus three members, one of them dying, gives 2.
		for(int i = 0; i < CoopMemberList.Count; ++i)
		{
			if(null == CoopMemberList[i]) continue;
			if(CoopMemberList[i].IsDying) continue;
			if(CoopMemberList[i].IsCoopParent) continue;

			retNum++;
		}

		return retNum;
	}


	/// <summary>
	/// 敵のスキル：一旦保留
	/// </summary>
	/// <param name="list">List.</param>
	public void AddNewSkillUser( List<DREnemyCtrlBase> list , string skillName,int motionType)
	{
		// Queues a skill group; SetSkillCounter plays entries and drops them from the front.
		NewSkillData data = new NewSkillData();
		data.User = list;
		data.SkillName = skillName;
		data.MosionType = motionType;
		NewSkillDatalist.Add(data);
	}
	private List<NewSkillData> NewSkillDatalist;
	public class NewSkillData
	{
		public List<DREnemyCtrlBase> User;
		public string SkillName;
		public int MosionType;
	};
	public void RemoveNewSkillUser()
	{
		if( NewSkillDatalist.Count > 0 )NewSkillDatalist.RemoveAt(0);
	}

	public int GetNewSkillCount()
	{
		return NewSkillDatalist.Count;
	}

	public void SkillUserPlayAnim()
	{
		if( NewSkillDatalist.Count == 0 )return;
		// Motion type 1 maps to the attack animation, 2 to the support animation, and any other
		// value to the summon animation.
		DRConstant.AnimType type = (DRConstant.AnimType)(NewSkillDatalist[0].MosionType == 1 ? DRConstant.AnimType.SkillActionAttack:(NewSkillDatalist[0].MosionType == 2 ? DRConstant.AnimType.SkillActionSupport:DRConstant.AnimType.SkillActionSummon));
		for(int i = 0; i < NewSkillDatalist[0].User.Count;++i)
		{
			// Dying users are skipped. The facial animation is held for the length of the
			// animation just started, looked up through NowAnimName.
			if( NewSkillDatalist[0].User[i].IsDying ) continue;
			NewSkillDatalist[0].User[i].AnimCtrl.PlayHighPriorityAnim(type,true,0.035f);
			NewSkillDatalist[0].User[i].FacialAnimCtrl.PlayMostPriorityAnim(DRConstant.FacialAnimType.Default,DRFacialAnimationCtrl.MostPriorityRank.Middle,NewSkillDatalist[0].User[i].AnimCtrl.RefAnim[NewSkillDatalist[0].User[i].AnimCtrl.NowAnimName].length);
			NewSkillDatalist[0].User[i].SetDelaySkill();
		}
	}

	public void FeverSkillEnd()
	{
		// The flag is cleared first so that the SetDefaultFace call below is not skipped.
		this.IsFeverSkill = false;
		SpeedUpSkillAddValue = 0.0f;
		CheckWaveMove();
		SetDefaultFace();
	}

	public void CreateBlackCurtainSkillEffect( DRData.DRDataActiveSkillActionEnemy skill, DRCharacterCtrlBase owner )
	{
		// Reuses an existing curtain object, and re-runs Setting with the new skill and owner on
		// every call.
		if( null == BlackCurtainEffectObj )
		{
			BlackCurtainEffectObj = DRUtility.Instantiate( RefBlackCurtainEffectPf, DRBattleUtility.Inst.RefShotEffectTrans );
		}

		if( null != BlackCurtainEffectObj )
		{
			BlackCurtainEffectComp = BlackCurtainEffectObj.GetComponentInChildren<DREnemySkillBlackCurtainEffect>();
			BlackCurtainEffectComp.Setting( skill, owner );
		}
	}

	/// <summary>
	/// ペナルティスキル生成
	/// </summary>
	public void CreatePenaltySkill(DREnemyCtrlBase user, DRData.DRDataEnemyPenaltySkill penaltySkill)
	{
		// Any previous penalty object is destroyed first, so one penalty is shown at a time.
		if(null != SkillPenalty)
		{
			UnityEngine.Object.Destroy(SkillPenalty.gameObject);
			SkillPenalty = null;
		}

		//使用したアクションスキルデータを取得しておく
		DRPlayerPenaltyManager penaltyManager = DRPlayerPenaltyManager.Inst;
		penaltyManager.PenaltyUser = user;
		penaltyManager.ActivePenalty = penaltySkill;


		GameObject penaltyObj = DRUtility.Instantiate(RefPrefEnemySkillPenalty, DRPlayerManager.Inst.RefSkill2DParent.transform);
		SkillPenalty = penaltyObj.GetComponent<DREnemySkillPenalty>();
		SkillPenalty.Setting(user, penaltySkill);
		// Initialize gets false here and true in ResumePenaltySkill, which otherwise repeats this
		// setup without destroying a previous penalty.
		SkillPenalty.Initialize(false);
	}

	/// <summary>
	/// ペナルティ：終了
	/// </summary>
	public void FinishPenaltySkill(DREnemyCtrlBase user)
	{
		// Clears the penalty and destroys one icon per PenaltyTarget slot. It then stops the level
		// label switching and the venom objects, and shows an end label whose height depends on
		// whether the user's z is below 0.
		if(null != SkillPenalty)
		{
			UnityEngine.Object.Destroy(SkillPenalty.gameObject);
			SkillPenalty = null;
		}

		DRPlayerPenaltyManager penaltyManager = DRPlayerPenaltyManager.Inst;
		penaltyManager.PenaltyUser = null;
		penaltyManager.ActivePenalty = null;

		//ペナルティアイコンの破棄.
		for(int i = 0; i < penaltyManager.PenaltyTarget.Length; i++)
		{
			penaltyManager.DestroyPenaltyIcon(i);
		}

		DRPlayerManager.Inst.RefPlayerLevelLabelCtrl.StopSwitchLevelLabel();

		//Dot系破棄
		DRPlayerPenaltyManager.Inst.DestroyVenomObject();

		//お知らせ表示.
		GameObject labelObj = DRUtility.Instantiate(RefNameLabelPf, DRBattleUtility.Inst.RefTemp2DMiddleObj.transform);
		DREnemySkillNameLabelComponent labelComponent = labelObj.GetComponent<DREnemySkillNameLabelComponent>();
		Transform traNameLabel = labelObj.transform;
		traNameLabel.localPosition = new Vector3(0, DREnemySkillNameLabelManager.Inst.GetLabelPosY(labelObj, (user.MyTransform.localPosition.z < 0.0f), false), 0);
		labelComponent.RefSkillNameLabel.text = DRData.DRDataManager.Instance.ParameterManager.BattleParameters.BattleSkillPenaltyEnd;
		labelComponent.RefSkillNameLabel.color = DRConstant.NothingColor;

		SysGame.Sound.PlaySE("SE_Btl_Skill_Penalty_End");
	}

	/// <summary>
	/// ペナルティ継続用.
	/// </summary>
	public void ResumePenaltySkill(DREnemyCtrlBase user, DRData.DRDataEnemyPenaltySkill penaltySkill)
	{
		//使用したアクションスキルデータを取得しておく
		DRPlayerPenaltyManager penaltyManager = DRPlayerPenaltyManager.Inst;
		penaltyManager.PenaltyUser = user;
		penaltyManager.ActivePenalty = penaltySkill;

		GameObject penaltyObj = DRUtility.Instantiate(RefPrefEnemySkillPenalty, DRPlayerManager.Inst.RefSkill2DParent.transform );
		SkillPenalty = penaltyObj.GetComponent<DREnemySkillPenalty>();
		SkillPenalty.Setting(user, penaltySkill);
		SkillPenalty.Initialize(true);
	}

	/// <summary>
	/// バトルスケジュールとスキルカウンターを取る
	/// </summary>
	public void TakeBattleSchedule()
	{
		// Assigns abilities first, then SetSkillCounter drains the queued skill animations and
		// requests a reorder.
		BattleSchedule();
		SetSkillCounter();
	}

	/// <summary>
	/// スキルカウンター開始
	/// </summary>
	public void StartCounterSkill( UnityEngine.GameObject playerSkillStartObj )
	{
		//プレイヤースキル開始エフェクト.
		ReactTargetPlayerSkillStartObj = playerSkillStartObj;

		//プレイヤーが最後の瞬間に倒れて発動に失敗したらリアクションスキルを消す.
		if( DRPlayerManager.Inst.IsDying )
		{
			// If the player died before the skill could fire, every pending reaction is cancelled:
			// the queue is cleared, reaction icons are hidden, and every DRTime group is set back
			// to scale 1.
			Inst.IsRunningCounter = false;
			InvocationCounterSkillMemberQueue.Clear();

			for( int Icnt = 0; Icnt < Inst.WaveInfo.AppearedInfos.Count; ++Icnt )
			{
				Inst.WaveInfo.AppearedInfos[ Icnt ].Ctrl.SwitchReactSkillIconLayer( false, false );
			}

			for( int Icnt = 0; Icnt < (int)DRTime.GroupCount; ++Icnt )
			{
				DRTime.SetTimeScale( (DRTime.Group)Icnt, 1f );
			}

			return;
		}

		//条件が変化しているリアクションキャラを取り除いた発動させます.
		for( int Icnt = 0; Icnt < InvocationCounterSkillMemberQueue.Count; ++Icnt )
		{
			// Removes entries whose trigger conditions no longer hold, stepping the index back
			// after each RemoveAt.
			SkillCounterEnemyData data = InvocationCounterSkillMemberQueue[ Icnt ];
			if(false == data.ctrl.CheckInvocationPossibleReactSkill( data.counterData, data.targetUserActionData, data.targetUser.UnitData.Element))
			{
				InvocationCounterSkillMemberQueue.RemoveAt( Icnt );
				--Icnt;
			}
		}

		List<SkillCounterEnemyData>	reactEnemyDataList = new List<SkillCounterEnemyData>();
		bool bIsDying = false;
		SkillCounterEnemyData nowEnemyData = null;

		//誰も残ってなかったら終了.
		do
		{
			// Pops entries from the front until one whose enemy is not dying, and finishes the
			// counter phase if the queue runs out. reactEnemyDataList is copied before each pop,
			// so it starts with the chosen entry. Example: for queue [A dying, B], the first pass
			// copies [A, B] and pops A; the second copies [B], pops B and starts it.
			if( InvocationCounterSkillMemberQueue.Count <= 0 )
			{
				FinishCounterSkill();
				return;
			}


			reactEnemyDataList = new List<SkillCounterEnemyData>( InvocationCounterSkillMemberQueue.ToArray() );
			if( 0 < InvocationCounterSkillMemberQueue.Count )
			{
				nowEnemyData = InvocationCounterSkillMemberQueue[ 0 ];
				InvocationCounterSkillMemberQueue.RemoveAt( 0 );
			}
			bIsDying = nowEnemyData.ctrl.IsDying;
		}while( bIsDying == true );

		IsWaitReactAppeal = true;
		IsRunningCounter = true;

		nowEnemyData.ctrl.CounterTitleName = nowEnemyData.counterData.Name;
		nowEnemyData.ctrl.StartCounterSkill( nowEnemyData );

		// The enemy's own StartCounterSkill may clear the wait flag, so the appeal coroutine
		// starts only if the flag is still set.
		if( IsWaitReactAppeal )
		{
			StartCoroutine( WaitReactAppeal( reactEnemyDataList ) );
		}
	}

	private IEnumerator WaitReactAppeal( List<SkillCounterEnemyData>	reactEnemyDataList )
	{
		// After 0.2 seconds every listed enemy shows its reaction icon, with the first one
		// highlighted; 0.4 seconds later the wait flag is cleared.
		yield return new WaitForSeconds( 0.2f );

		for( int i=0; i<reactEnemyDataList.Count; i++ )
		{
			bool bIsAppeal = false;
			if( i == 0 ) bIsAppeal = true;
			reactEnemyDataList[ i ].ctrl.SwitchReactSkillIconLayer( true, bIsAppeal ); 
		}

		yield return new WaitForSeconds( 0.4f );

		IsWaitReactAppeal = false;
	}

	/// <summary>
	/// スキルカウンター終了
	/// </summary>
	private void FinishCounterSkill()
	{
		// Hides reaction icons, tells controllers the player skill finished, and destroys the
		// stored skill-start object.
		Inst.IsRunningCounter = false;
		for(int i = 0; i < Inst.WaveInfo.AppearedInfos.Count; ++i)
		{
			Inst.WaveInfo.AppearedInfos[ i ].Ctrl.SwitchReactSkillIconLayer( false, false );
		}
		DRBattleUtility.Inst.BroadcastMessageForControllers("OnPlayerSkillFinished", UnityEngine.SendMessageOptions.DontRequireReceiver);

		if( null != ReactTargetPlayerSkillStartObj ) UnityEngine.Object.Destroy( ReactTargetPlayerSkillStartObj );
	}

	/// <summary> ウェーブ敵の生成 </summary>
	public void CreateWave()
	{
		// Resets schedule, coop, helper and move-check state and marks the wave as not created,
		// then queues InitializeWave through DRMultiThreadUtility.
		BattleScheduleWaitTime = 0f;
		UsedBattleScheduleMasterIDs = new List<long>();
		IsReadyCoopSkill = false;
		SpeedUpSkillAddValue = 0f;
		IsAddHelper = false;
		IsHelperWave = false;
		IsCheckOrderMove = false;
		IsCreatedWave = false;

		DRMultiThreadUtility.AddAction( () =>
		{
			StartCoroutine( InitializeWave() );
		}, true );
	}

	/// <summary> 同じウェーブを再生成 </summary>
	public void ReCreateWave()
	{
		// With IsStartMove false, the final StartMove places enemies at their next-wave start
		// position instead of playing the entrance move. IsReCreatingWave stays true until
		// InitializeSameWave finishes.
		BattleScheduleWaitTime = 0f;
		IsReCreatingWave = true;
		UsedBattleScheduleMasterIDs = new List<long>();
		IsReadyCoopSkill = false;
		SpeedUpSkillAddValue = 0f;
		IsAddHelper = false;
		IsHelperWave = false;
		IsStartMove = false;
		IsCheckOrderMove = false;
		IsCreatedWave = false;

		DRMultiThreadUtility.AddAction( () =>
		                               {
			StartCoroutine( InitializeSameWave() );
		}, true );
	}

	public void NextWaveReady( bool isWait = false, float move = 0f )
	{
		// Moves the enemy parent to a fixed z and clears IsStartMove, so the next StartMove uses
		// SettingNextWaveStartPos.
		Vector3 p = RefEnemysParentTrans.localPosition;
		p.z = 26.25f;
		RefEnemysParentTrans.localPosition = p;
		IsStartMove = false;
	}

	/// <summary>
	/// 移動順番設定
	/// </summary>
	public void CheckWaveMove( bool isForceCheck = false )
	{
		// The forced path refreshes the schedule timer mode and the four edge enemies, and
		// reorders only when all four edges exist. With no edges it returns before clearing
		// IsCheckOrderMove, so a pending request is retried in the next LateUpdate. The unforced
		// path only sets the flag.
		if( isForceCheck )
		{
			CheckBattleScheduleTime();
			CheckWaveEndEnemy();
			if(null == RightEndCtrl || null == LeftEndCtrl || null == DownEndCtrl || null == UpEndCtrl)
			{
				return;
			}
			WaveMoveCtrl.ReOderMove();
			IsCheckOrderMove = false;
		}
		else
		{
			IsCheckOrderMove = true;
		}
	}

	/// <summary> 増援出現用ウェーブ敵の生成 </summary>
	public void CreateHelperWave()
	{
		// Resets collision and per-wave state. InitializeHelperWave adds the helpers into the
		// current wave info rather than a new one.
		BattleScheduleWaitTime = 0f;
		IsCreateHelper = true;
		IsStartMove = true;
		UsedBattleScheduleMasterIDs = new List<long>();
		IsReadyCoopSkill = false;
		IsAddHelper = false;
		IsHelperWave = true;
		IsCheckOrderMove = false;
		IsCreatedWave = false;
		SpeedUpSkillAddValue = 0f;
		DRCollisionManager.Inst.Reset();

		DRMultiThreadUtility.AddAction( () =>
		{
			StartCoroutine( InitializeHelperWave() );
		}, true);
	}

	/// <summary> 追加召喚ボス増援敵の生成 </summary>
	public void CreateBossHelper()
	{
		// Resets only the move and creation flags; AddBossHelper refills dead slots of the current
		// wave.
		IsCreateHelper = true;
		IsStartMove = true;
		IsCheckOrderMove = false;
		IsCreatedWave = false;

		DRMultiThreadUtility.AddAction( () =>
		{
			StartCoroutine( AddBossHelper() );
		}, true);
	}

	/// <summary>
	/// ウェーブ内の生存判定配列を設定する
	/// </summary>
	public void SetIsDead( int n, bool isDead )
	{
		// Out-of-range slot numbers are ignored.
		if( 0 > n || n >= IsDeadWaveEnemyList.Count )
		{
			return;
		}
		IsDeadWaveEnemyList[n] = isDead;
	}


	public void EnemyParentMove(float addPos)
	{
		// Moves the enemy parent along z without letting it go below 0. Example: z 2 with addPos
		// -5 ends at 0.
		Vector3 vec = RefEnemysParentTrans.localPosition;
		vec.z += addPos;
		if(vec.z < 0.0f)
		{
			vec.z = 0.0f;
		}
		RefEnemysParentTrans.localPosition = vec;
	}

	public void NewWaveMoveEnd()
	{
		// Only the first lesser entry that is a DRLesserEnemyCtrl is told the move finished. The
		// Annihilation broadcast is reached only when no such entry exists, for example when the
		// wave has no lesser enemies.
		RefEnemysParentTrans.localPosition = new Vector3( 0f, 0f, 0f );

		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedLesserInfos)
		{
			DRLesserEnemyCtrl ctrl = Info.Ctrl as DRLesserEnemyCtrl;
			
			if(null == ctrl)
			{
				continue;
			}

			ctrl.OnBattleStartMoveFinished();

			return;
		}
		
		if(DRPhaseManager.Inst.NowWaveData.Type == DRData.EWaveType.Annihilation)
		{
			DRBattleUtility.Inst.BroadcastMessageForControllers("OnStartEnemyMoved", UnityEngine.SendMessageOptions.DontRequireReceiver);
		}
	}

	public void NewWaveMoveEndBoss()
	{
		// Gives the same first-controller notification as NewWaveMoveEnd, without resetting the
		// parent or broadcasting.
		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedLesserInfos)
		{
			DRLesserEnemyCtrl ctrl = Info.Ctrl as DRLesserEnemyCtrl;
			
			if(null == ctrl)
			{
				continue;
			}

			ctrl.OnBattleStartMoveFinished();

			return;
		}
	}

	/// <summary>
	/// イベントウェーブの敵を開始位置から奥へずらす.
	/// </summary>
	public void MoveEventWaveEnemies()
	{
		// Places each lesser enemy 30 units further along z than its StartMoveFrom.
		Vector3 MoveVector = new Vector3(0, 0, 30f);

		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedLesserInfos)
		{
			DRLesserEnemyCtrl ctrl = Info.Ctrl as DRLesserEnemyCtrl;
			
			if(null != ctrl)
			{
				ctrl.MyTransform.localPosition = ctrl.StartMoveFrom + MoveVector;
			}
		}
	}

	/// <summary>
	/// デッドラインからの戻り値.
	/// </summary>
	/// <returns>The back value.</returns>
	public float GetDeadlineBackValue()
	{
		// When the pop manager reports IsReachedDeadline, the value is computed without an edge
		// enemy; otherwise the top edge enemy found by CheckWaveEndEnemy is used.
		if( DREnemyManager.Inst.EnemyPopManager.IsReachedDeadline )
		{
			return DRUtility.DeadlineBackValue( null );
		}

		return DRUtility.DeadlineBackValue( UpEndCtrl );
	}


	/// <summary>
	/// ウェーブ敵にデットライン戻り移動コマンドを登録する
	/// </summary>
	public void SetDeadLineMoveCmd(float slideValue)
	{
		// Pushes a DeadLineBack command carrying the slide to each lesser enemy and to the
		// reinforcement. It also hands the slide to the servant and pop managers, and shifts the
		// escape commands of mole-behaviour servants and escaped enemies by the same amount.
		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedLesserInfos)
		{
			// The direct cast relies on PushCmd returning a DREnemyCmdDeadLineBack for this
			// command type.
			DREnemyCmdDeadLineBack cmd = (DREnemyCmdDeadLineBack)Info.Ctrl.PushCmd(DRConstant.EnemyCmdType.DeadLineBack);
			cmd.DoMovePosition(slideValue);
		}

		if(true == WaveInfo.IsAppearedSupportEnemy)
		{
			DREnemyCmdDeadLineBack cmd = WaveInfo.AppearedSupportInfo.Ctrl.PushCmd(DRConstant.EnemyCmdType.DeadLineBack) as DREnemyCmdDeadLineBack;
			if(null != cmd)
			{
				cmd.DoMovePosition(slideValue);
			}
		}

		if(null != WaveInfo.AppearedServants)
		{
			ServantManager.AddDeadlineMove(slideValue);
		}
		if(0 < WaveInfo.AppearedServants.Count)
		{
			//モグラ挙動の敵は逃走コマンドにデッドライン移動を反映する.
			foreach(EnemyCtrlInfo Info in WaveInfo.AppearedServants)
			{
				if(false == Info.Ctrl.IsMoleBehavior)
				{
					continue;
				}
				DREnemyCmdEscape cmd = Info.Ctrl.NowCmd as DREnemyCmdEscape;
				
				if( null == cmd ) continue;
				
				cmd.SetDeadlineMove(slideValue);
			}
		}
		if(0 < WaveInfo.AppearedPopInfos.Count)
		{
			EnemyPopManager.AddDeadlineMove(slideValue);
		}
		if(0 < WaveInfo.EscapeInfos.Count)
		{
			for( int icnt = 0; icnt < WaveInfo.EscapeInfos.Count; ++icnt )
			{
				DREnemyCtrlBase Ctrl = WaveInfo.EscapeInfos[ icnt ];
				if( null == Ctrl ) continue;
				
				DREnemyCmdEscape cmd = Ctrl.NowCmd as DREnemyCmdEscape;
				
				if( null == cmd ) continue;
				
				cmd.SetDeadlineMove(slideValue);
			}
		}
	}

	public void SetDefaultPosMoveCmd()
	{
		// Sends the lesser enemies, or the reinforcement when none are left, walking back to their
		// default x while keeping their current z; the reinforcement walks to x 0. Only the first
		// walker gets the finish callback, so that callback runs once.
		if(0 < WaveInfo.AppearedLesserInfos.Count)
		{
			IsMoveDeadlineDefaultPosX = true;
			
			bool IsFirst = true;
			
			foreach(EnemyCtrlInfo Info in WaveInfo.AppearedLesserInfos)
			{
				Vector3 deadLinePos = Info.Ctrl.MyTransform.localPosition;
				
				deadLinePos.x = Info.Ctrl.DefaultPos.x;
				
				DREnemyCmdWalk commandWalk = Info.Ctrl.PushCmd(DRConstant.EnemyCmdType.Walk) as DREnemyCmdWalk;
				
				if(true == IsFirst)
				{
					commandWalk.DoMovePosition(4f, Info.Ctrl.MyTransform.localPosition, deadLinePos, new System.Action(Info.Ctrl.OnDeadlineReturnToDefaultPosXFinished),DRConstant.AnimType.Walk, false, false);
					IsFirst = false;
				}
				else
				{
					commandWalk.DoMovePosition(4f, Info.Ctrl.MyTransform.localPosition, deadLinePos, null,DRConstant.AnimType.Walk, false, false);
				}
			}
		}
		else if(null != WaveInfo.AppearedSupportInfo)
		{
			IsMoveDeadlineDefaultPosX = true;
			
			DREnemyCtrlBase Ctrl = WaveInfo.AppearedSupportInfo.Ctrl;
			Vector3 deadLinePos = Ctrl.MyTransform.localPosition;
			
			deadLinePos.x = 0;
			
			DREnemyCmdWalk commandWalk = Ctrl.PushCmd(DRConstant.EnemyCmdType.Walk) as DREnemyCmdWalk;
			commandWalk.DoMovePosition(4f, Ctrl.MyTransform.localPosition, deadLinePos, new System.Action(Ctrl.OnDeadlineReturnToDefaultPosXFinished),DRConstant.AnimType.Walk, false, false);
		}
	}




	// ***
	// リジューム用
	// ***

	/// <summary>
	/// ウェーブ敵のリジューム処理
	/// </summary>
	public void BattleResume()
	{

		// Looks up each lesser enemy's saved record by MyNumber. When a record is found, HP, HP
		// partition, helper flag, and shield, barrier and defense-down timers are restored. When
		// it is missing, the enemy is removed from the wave, its slot is flagged dead in boss
		// waves so AddBossHelper can refill it, and i steps back because the list shrank.
		if(DRBattleResumeManager.IsResumeEnemyHp)
		{
			bool bIsBossEnemyBattle = DRPhaseManager.Inst.NowWaveData.Type == DRData.EWaveType.Boss;

			DRShieldSkillManager shieldManager = DRShieldSkillManager.Inst;
			DRDefenseDownSkillManager defenseDownManager = DRDefenseDownSkillManager.Inst;

			for(int i = 0; i < WaveInfo.AppearedLesserInfos.Count; ++i)
			{
				DREnemyCtrlBase Ctrl = WaveInfo.AppearedLesserInfos[i].Ctrl;

				int iMyNumber = Ctrl.MyNumber;
				int eid = DRBattleResumeManager.EnemyData.GetIndex(Ctrl.MyNumber);
				
				//リジュームデータが存在する場合はHPやスキルなどを設定する.
				if(eid >= 0)
				{
					Ctrl.InstanceData.Hp = DRBattleResumeManager.EnemyData.Hp[eid];
					Ctrl.ResumeHpPartition();
					
					Ctrl.IsBossHelper = DRBattleResumeManager.EnemyData.IsBossHelper[eid];
					
					//シールド状況保持.
					int eShieldNumber = DRBattleResumeManager.EnemyData.GetShieldIndex(Ctrl.MyNumber);
					if(0 <= eShieldNumber)
					{
						DRBattleResumeManager.EnemyResumeData.EnemyShieldResumeData data = DRBattleResumeManager.EnemyData.EnemyShieldData[eShieldNumber];
						shieldManager.ResumeEnemyShieldIcon( Ctrl, data.Element, data.ShieldBaseTime, data.ShieldRemainTime, data.ShieldReduceRatio); 
					}
					
					//属性バリア効果値
					int iSkdIndex = DRBattleResumeManager.EnemyData.GetShieldEffectIndex( Ctrl.MyNumber );
					if( 0 <= iSkdIndex )
					{
						DRBattleResumeManager.EnemyResumeData.EnemyShieldEffectResumeData data = DRBattleResumeManager.EnemyData.EnemyShieldEffectData[ iSkdIndex ];
						Ctrl.ResumeDamageDownAtBreak( data.RemainingTime );
					}
					
					//防御DOWNアイコン.
					eShieldNumber = DRBattleResumeManager.EnemyData.GetDefenseDownIndex(Ctrl.MyNumber);
					if(0 <= eShieldNumber)
					{
						DRBattleResumeManager.EnemyResumeData.EnemyDefenseDownResumeData data = DRBattleResumeManager.EnemyData.EnemyDefenseDownData[eShieldNumber];
						defenseDownManager.Resume( Ctrl, data.DefenseDownBaseTime, data.DefenseDownRemainTime, data.DefenseDownRatio); 
					}
				}
				else
				{
					if(bIsBossEnemyBattle) IsDeadWaveEnemyList[ iMyNumber ]= true;
					
					WaveInfo.RemoveAppearEnemy(Ctrl);
					--i;
				}
			}
			
			if( 0 < WaveInfo.ReserveSupports.Count )
			{
				int iReserveCount = WaveInfo.ReserveSupports.Count;
				// Keeps as many reserve reinforcements as the save had, plus one if one was on
				// screen, and discards the rest from the front of the queue. Example: 3 reserved,
				// with a save holding 1 reserve and an active one, gives 3 - 2 = 1 trashed.
				int iLowHpCount = DRBattleResumeManager.EnemyData.ReserveSupportCount + ( ( true == DRBattleResumeManager.EnemyData.IsActiveSupport ) ? 1 : 0 );
				
				if( iReserveCount > iLowHpCount )
				{
					for( int icnt = iReserveCount - iLowHpCount; icnt > 0; --icnt)
					{
						EnemyCtrlInfo info = WaveInfo.ReserveSupports.Dequeue();
						info.Ctrl.gameObject.SetActive( false );
						DRUtility.AddBattleTrash( info.Ctrl.gameObject );
					}
				}
			}
			
			
			// Rebuilds the counter list from the surviving lesser enemies whose ability table has
			// a reaction skill.
			WaveInfo.CounterInfos.Clear();
			List<EnemyCtrlInfo> counterInfo = WaveInfo.AppearedLesserInfos.FindAll( enemy => true == enemy.Ctrl.EnemyUnitData.BattleAbilityTable.HasReactSkill ); 

				for(int i = 0; i < counterInfo.Count; i++)
				{
					WaveInfo.SetCounterCtrl(counterInfo[i].Ctrl);
				}
		
			DRBattleResumeManager.IsResumeEnemyHp = false;
		}
	}

	/// <summary>
	/// リジューム情報からPopの再構成を行う.
	/// </summary>
	public IEnumerator ResumePopEnemy()
	{
		// Rebuilds pop enemies from the save and waits frame by frame until the pop manager's
		// coroutine finishes; does nothing unless the resume flag is set.
		if(DRBattleResumeManager.IsResumePopEnemy)
		{
			DRData.DRDataWaveAnnihilation annihilationData = DRPhaseManager.Inst.NowWaveData as DRData.DRDataWaveAnnihilation;
			EnemyPopManager.ResumeEnemyPop(annihilationData, DRBattleResumeManager.EnemyData.PopEnemyResumeData);
		
			while(EnemyPopManager.IsCoroutineFinished() == false)
			{
				yield return null;
			}
		
			DRBattleResumeManager.IsResumePopEnemy = false;
		}

		yield break;
	}

	/// <summary>
	/// リジュームの増援処理
	/// </summary>
	public void ResumeActiveSupportEnemy()
	{
		//リジュームでここに入ったら増援出現要求を減らす.
		--ShouldAppearSupportEnemyStack;
		
		// Counts as one reinforcement appearance, so the owed-appearance stack drops by one. Takes
		// the front reserve, shows it, registers it as the appeared reinforcement and gives it the
		// saved HP before its appear move; shield, barrier and defense-down state follow when that
		// flag is set.
		DRReinforcementEnemyCtrl Ctrl = DREnemyManager.Inst.WaveInfo.ReserveSupports.Dequeue().Ctrl as DRReinforcementEnemyCtrl;
		
		NGUITools.SetActive(Ctrl.gameObject, true);
		Ctrl.ShadowSyncPosition.gameObject.SetActive(true);
		DREnemyManager.Inst.WaveInfo.AddAppearEnemy(-1, -1, Ctrl);
		// AddAppearEnemy has just made this controller AppearedSupportInfo, so the saved HP lands
		// on it.
		DREnemyManager.Inst.WaveInfo.AppearedSupportInfo.Ctrl.InstanceData.Hp = DRBattleResumeManager.EnemyData.ActiveSupportEnemyHp;
		DREnemyManager.Inst.WaveInfo.AppearedSupportInfo.Ctrl.ResumeHpPartition();
		Ctrl.StartAppear(false);
		
		if(DRBattleResumeManager.IsResumeSupportEnemySkill)
		{
			//シールド状況保持.
			int eShieldNumber = DRBattleResumeManager.EnemyData.GetShieldIndex(Ctrl.MyNumber);
			if(0 <= eShieldNumber)
			{
				DRBattleResumeManager.EnemyResumeData.EnemyShieldResumeData data = DRBattleResumeManager.EnemyData.EnemyShieldData[eShieldNumber];
				DRShieldSkillManager.Inst.ResumeEnemyShieldIcon( Ctrl, data.Element, data.ShieldBaseTime, data.ShieldRemainTime, data.ShieldReduceRatio); 
			}
			
			//属性バリア効果値
			int iSkdIndex = DRBattleResumeManager.EnemyData.GetShieldEffectIndex( Ctrl.MyNumber );
			if( 0 <= iSkdIndex )
			{
				DRBattleResumeManager.EnemyResumeData.EnemyShieldEffectResumeData data = DRBattleResumeManager.EnemyData.EnemyShieldEffectData[ iSkdIndex ];
				Ctrl.ResumeDamageDownAtBreak( data.RemainingTime );
			}
			
			//防御DOWNアイコン.
			eShieldNumber = DRBattleResumeManager.EnemyData.GetDefenseDownIndex(Ctrl.MyNumber);
			if(0 <= eShieldNumber)
			{
				DRBattleResumeManager.EnemyResumeData.EnemyDefenseDownResumeData data = DRBattleResumeManager.EnemyData.EnemyDefenseDownData[eShieldNumber];
				DRDefenseDownSkillManager.Inst.Resume( Ctrl, data.DefenseDownBaseTime, data.DefenseDownRemainTime, data.DefenseDownRatio); 
			}
			
			
			DRBattleResumeManager.IsResumeSupportEnemySkill = false;
		}
	}

	/// <summary>
	/// リジュームに登録したスキル情報にしたがって、さいかいを行う
	/// </summary>
	public void ResumeSkill()
	{
		#region 仲間スキル再構築処理

		//Coopスキルの再取得
		if(DRBattleResumeManager.IsResumeEnemyCoopSkill)
		{
			// The first coop parent found resumes first. The second pass then resumes enemies that
			// are neither parent nor member, leaving members out. Without the coop flag, every
			// lesser enemy resumes.
			for(int i = 0; i < WaveInfo.AppearedLesserInfos.Count; i++)
			{
				int myNumber = WaveInfo.AppearedLesserInfos[i].Ctrl.MyNumber;
				
				//親は一番最初に、メンバは後で再構成に行きます.
				if(DRBattleResumeManager.EnemyData.IsCoopParent(myNumber))
				{
					WaveInfo.AppearedLesserInfos[i].Ctrl.ResumeSkill();
					break;
				}
			}
			
			for(int i = 0; i < WaveInfo.AppearedLesserInfos.Count; i++)
			{
				int myNumber = WaveInfo.AppearedLesserInfos[i].Ctrl.MyNumber;
				
				//親だったら何もせず次に.
				if(DRBattleResumeManager.EnemyData.IsCoopParent(myNumber))
				{
					continue;
				}
				
				//コープメンバ確定なら、ここの処理はコープメンバの為ここではスキップ.
				if(DRBattleResumeManager.EnemyData.IsCoopMember(myNumber))
				{
					continue;
				}
				
				WaveInfo.AppearedLesserInfos[i].Ctrl.ResumeSkill();
			}
			
			DRBattleResumeManager.IsResumeEnemyCoopSkill = false;
		}
		else
		{
			for(int i = 0; i < WaveInfo.AppearedLesserInfos.Count; i++)
			{
				WaveInfo.AppearedLesserInfos[i].Ctrl.ResumeSkill();
			}
		}


		#endregion
		
		#region Popエネミーのスキル再構築処理
		for(int i = 0; i < WaveInfo.AppearedPopInfos.Count; i++)
		{
			DRPopEnemyCtrl popEnemyCtrl = WaveInfo.AppearedPopInfos[i].Ctrl as DRPopEnemyCtrl;
			
			if(null != popEnemyCtrl)
			{
				// リジュームデータが空の場合は、スキル再計算は行わない.
				if( null != popEnemyCtrl.ResumeData )
				{
					int nDataIndex = DRBattleResumeManager.EnemyData.GetSkillIndex(popEnemyCtrl.ResumeData.MyNumber);
					
					if( 0 <= nDataIndex )
					{
						DRBattleResumeManager.EnemyResumeData.EnemySkillResumeData SkillData = DRBattleResumeManager.EnemyData.EnemySkillData[nDataIndex];
						// A missing skill record resumes the pop enemy's lottery state without a
						// running skill timer; otherwise the saved remaining and base times are
						// passed on.
						if(null == SkillData)
						{
							popEnemyCtrl.ResumeSkill
								(popEnemyCtrl.ResumeData.UseAbilityIndex, popEnemyCtrl.ResumeData.AbilityID, popEnemyCtrl.ResumeData.Element, popEnemyCtrl.ResumeData.LotAbilityIdArray,
								 popEnemyCtrl.ResumeData.LotPriorityArray, popEnemyCtrl.ResumeData.LotCountArray, false, 0f, 0f
								 );
						}
						else 
						{
							popEnemyCtrl.ResumeSkill
								(popEnemyCtrl.ResumeData.UseAbilityIndex, popEnemyCtrl.ResumeData.AbilityID, popEnemyCtrl.ResumeData.Element, popEnemyCtrl.ResumeData.LotAbilityIdArray,
								 popEnemyCtrl.ResumeData.LotPriorityArray, popEnemyCtrl.ResumeData.LotCountArray, true, SkillData.SkillRemainTime, SkillData.SkillBaseTime
								 );
						}
					}
				}
				
				
				
			}
		}
		#endregion
		
		DRBattleResumeManager.IsResumeEnemySkill = false;	
	}

	//-----------------
	// バトルスケジュール関連
	//-----------------
	/// <summary>
	/// スキルアニメーションまでスキルフラグを持たせる.
	/// </summary>
	public void SetSkillCounter()
	{
		// Drains the queue front to back, playing each group's animation before dropping it, then
		// queues a reorder.
		while(GetNewSkillCount() > 0)
		{
			SkillUserPlayAnim();
			RemoveNewSkillUser();
		}
		CheckWaveMove();
	}

	/// <summary>
	/// ウェーブのバトルスケジュールを取る
	/// </summary>
	public void BattleSchedule()
	{
		// Picks random unused schedules and applies their entries until at least one ability is
		// set. Used IDs are recorded; once all are used, the record is cleared a single time, and
		// a second exhaustion ends the call. The attempt counter is checked against
		// maxScheduleChecks after incrementing, so at most 19 schedules are drawn. Nothing happens
		// without a schedule list or with no lesser rows.
		List<DRData.DRDataBattleSchedule> scheduleList = DRPhaseManager.Inst.NowWaveData.BattleScheduleList;

		if(null == scheduleList)
		{
			return;
		}

		if(0 >= WaveInfo.RowCount)
		{
			return;
		}
		
		int count = 0;
		int iLoopCount = 0;

		bool isRedo = false;
		while(count <= 0)
		{
			++iLoopCount;
			if(iLoopCount >= maxScheduleChecks)
			{
				break;
			}
			// 使った添字を記録しておき、送られて来た添字が記録済みの物だった場合は再抽選.
			// 全て出した後に、数が減っているかどうかでループ判定.
			// 空振りになったら、もう一度ちゃんと１００％どこかを指定する形に変更.
			if(scheduleList.Count <= UsedBattleScheduleMasterIDs.Count)
			{
				if(true == isRedo)
				{
					return;
				}
				else
				{
					isRedo = true;
					UsedBattleScheduleMasterIDs.Clear();
				}
			}

			List<DRData.DRDataBattleSchedule> unusedScheduleList = new List<DRData.DRDataBattleSchedule>();
			// Keeps only schedules whose ID is not yet in UsedBattleScheduleMasterIDs.
			foreach(var Schedule in scheduleList)
			{
				if(UsedBattleScheduleMasterIDs.Find(v => v == Schedule.ID) != Schedule.ID)
				{
					unusedScheduleList.Add(Schedule);
				}
			}
			
			// The integer Range excludes its upper bound, so index is always a valid position in
			// unusedScheduleList.
			int index = UnityEngine.Random.Range(0, unusedScheduleList.Count);
			var schedule = unusedScheduleList[index];
			
			UsedBattleScheduleMasterIDs.Add(schedule.ID);
			int scheduleCount = scheduleList.Count;
			if(scheduleCount > 0)
			{
				foreach(var EntryData in schedule.EntryList)
				{
					int unitCount = EntryData.UnitCount;
					int row_number = EntryData.RowNumber;
					if(unitCount == 0)
					{
						// A zero unit count ends the whole call, not just this entry.
						return;
					}
					else if(0 == row_number)
					{
						// Row 0 targets bosses that can take a schedule. With a priority unit set,
						// the first boss with that unit data is tried first and is removed from
						// the pool whether or not it accepted.
						if(!WaveInfo.IsSurviveBoss)
						{
							continue;
						}
						List<DREnemyCtrlBase> bossCandidates = new List<DREnemyCtrlBase>();
						foreach(DREnemyCtrlBase boss in WaveInfo.BossInfos)
						{
							if(boss.IsCanBattleSchedule)
							{
								bossCandidates.Add(boss);
							}
						}
						if(0 >= bossCandidates.Count)
						{
							continue;
						}
						/* 特別にユニットを選ぶ設定しているなら候補を絞る */
						if(EntryData.PriorityUnit != null)
						{
							List<DREnemyCtrlBase> priorityList = new List<DREnemyCtrlBase>();
							var priority = bossCandidates.Find(v => v.EnemyUnitData == EntryData.PriorityUnit);
							if(priority != null)
							{
								priorityList.Add(priority);
							}
							foreach(var sch in priorityList)
							{
								if(sch.SetBattleAbility())
								{
									count++;
									unitCount--;
									if(unitCount <= 0)
									{
										break;
									}
								}
								bossCandidates.Remove(sch);
							}
							if(unitCount <= 0)
							{
								continue;
							}
						}
						// Draws up to min(candidates, remaining units) distinct candidates at
						// random, removing each drawn index. Example: 3 candidates and 2 units
						// draw at most two different bosses, and a refusal still uses up its draw.
						List<int> indexList = new List<int>();
						for(int i2 = 0; i2 < bossCandidates.Count; i2++)
						{
							indexList.Add(i2);
						}
						int n = bossCandidates.Count > unitCount ? unitCount : bossCandidates.Count;
						if(n <= 0)
						{
							continue;
						}
						for(int j = 0; j < n; j++)
						{
							var Index = UnityEngine.Random.Range(0, indexList.Count);
							
							if(bossCandidates[indexList[Index]].SetBattleAbility())
							{
								count++;
								unitCount--;
								if(unitCount <= 0)
								{
									break;
								}
							}
							indexList.RemoveAt(Index);
						}
					}
					else if(99 == row_number)
					{
						// Row 99 targets one random lesser enemy that can start a coop skill, and
						// is skipped while a coop skill is ready. If that uses up the entry's unit
						// count, the break leaves the entry loop, so the schedule's later entries
						// are not applied.
						if(IsReadyCoopSkill)
						{
							continue;
						}

						List<DREnemyCtrlBase> lsrList = new List<DREnemyCtrlBase>();
						foreach(EnemyCtrlInfo Info in WaveInfo.AppearedLesserInfos)
						{
							if((true == Info.Ctrl.IsCanBattleSchedule) && (true == Info.Ctrl.IsCoopBattleAbility))
							{
								lsrList.Add(Info.Ctrl);
							}
						}

						if(0 >= lsrList.Count)
						{
							continue;
						}

						List<int> indexList = new List<int>();
						for(int j = 0; j < lsrList.Count; j++)
						{
							indexList.Add(j);
						}

						int itrIndex = UnityEngine.Random.Range(0, indexList.Count);

						if(lsrList[indexList[itrIndex]].SetCoopSkillBattleAbility())
						{
							count++;
							unitCount--;
							if(unitCount <= 0)
							{
								break;
							}
						}
					}
					else
					{	
						// Rows beyond the wave are clamped to the last row. Example: row 5 with 3
						// rows reads row 3, and GetRowInfos may then move past rows made up only
						// of special-action enemies.
						int rowCount = WaveInfo.RowCount;
						if(rowCount < row_number)
						{
							row_number = rowCount;
						}
						
						List<EnemyCtrlInfo> rowList = WaveInfo.GetRowInfos(row_number, true);
						if(null == rowList)
						{
							continue;
						}

						List<DREnemyCtrlBase> rowCandidates = new List<DREnemyCtrlBase>();
						foreach(EnemyCtrlInfo rowInfo in rowList)
						{
							if(true == rowInfo.Ctrl.IsCanBattleSchedule)
							{
								rowCandidates.Add(rowInfo.Ctrl);
							}
						}
						
						if(rowCandidates.Count <= 0)
						{
							continue;
						}

						// If the row has no more candidates than units, every candidate is tried.
						// Otherwise the priority unit goes first and the rest are drawn at random,
						// as for bosses.
						if(rowCandidates.Count <= unitCount)
						{
							foreach(var Info in rowCandidates)
							{
								if(Info.SetBattleAbility())
								{
									count++;
								}
							}
						}
						else
						{
							/* 特別にユニットを選ぶ設定しているなら候補を絞る */
							if(EntryData.PriorityUnit != null)
							{
								List<DREnemyCtrlBase> priorityList = new List<DREnemyCtrlBase>();
								var priority = rowCandidates.Find(v => v.EnemyUnitData == EntryData.PriorityUnit);
								if(priority != null)
								{
									priorityList.Add(priority);
								}
								foreach(var sch in priorityList)
								{
									if(sch.SetBattleAbility())
									{
										count++;
										unitCount--;
										if(unitCount <= 0)
										{
											break;
										}
									}
									rowCandidates.Remove(sch);
								}
								if(unitCount <= 0)
								{
									continue;
								}
							}
							List<int> indexList = new List<int>();
							for(int i2 = 0; i2 < rowCandidates.Count; i2++)
							{
								indexList.Add(i2);
							}
							int n = rowCandidates.Count > unitCount ? unitCount : rowCandidates.Count;
							if(n <= 0)
							{
								continue;
							}
							for(int j = 0; j < n; j++)
							{
								var Index = UnityEngine.Random.Range(0, indexList.Count);
								
								if(rowCandidates[indexList[Index]].SetBattleAbility())
								{
									count++;
									unitCount--;
									if(unitCount <= 0)
									{
										break;
									}
								}
								indexList.RemoveAt(Index);
							}
						}
					}
				}
			}
		}
	}

	//-----------------
	// 継続関連
	//-----------------
	/// <summary>
	/// 前回の敵の昏倒時間などを0にリセット
	/// </summary>
	public void ContinueReset()
	{
		// Calls SkillReset on lesser, servant and pop enemies and ProcShotWhenBreak on the
		// reinforcement, servants and pop enemies. It then stops the black curtain, ends the fever
		// skill and resets barriers.
		for(int i = 0; i < WaveInfo.AppearedLesserInfos.Count; i++)
		{
			WaveInfo.AppearedLesserInfos[i].Ctrl.SkillReset();
		}

		if(null != WaveInfo.AppearedSupportInfo)
		{
			WaveInfo.AppearedSupportInfo.Ctrl.ProcShotWhenBreak();
		}

		for(int i = 0; i < WaveInfo.AppearedServants.Count; i++)
		{
			WaveInfo.AppearedServants[i].Ctrl.ProcShotWhenBreak();
			WaveInfo.AppearedServants[i].Ctrl.SkillReset();
		}

		for(int i = 0; i < WaveInfo.AppearedPopInfos.Count; i++)
		{
			WaveInfo.AppearedPopInfos[i].Ctrl.ProcShotWhenBreak();
			WaveInfo.AppearedPopInfos[i].Ctrl.SkillReset();
		}
		
		if( null != BlackCurtainEffectComp )
		{
			BlackCurtainEffectComp.Stop();
		}
		
		this.FeverSkillEnd();
		DREnemyBarrierManager.Inst.AllReset();
	}



	// ***
	// プロトコル
	// ***

	/// <summary>
	/// 敵ウェーブの生成
	/// </summary>
	protected IEnumerator InitializeWave()
	{
		// A NowTournament of 0 or more means the waves are already built, so the current one is
		// only activated, resumed and started. A negative value builds an EnemyWaveInfo and a
		// dead-slot list for every wave of the route, appended in order, and then waits for loads.
		IsCreatedWave = false;

		DRPhaseManager phase = DRPhaseManager.Inst;

		//0以上は短縮戦闘ではなく普通のwave戦闘だったら.
		if( 0 <= phase.NowTournament )
		{
			if( phase.NowWaveData.Type == DRData.EWaveType.Boss )
			{
				if( false == ServantManager.enabled )
				{
					//サーバント敵を呼ぶ処理が停止されているので、動かしておく.
					ServantManager.enabled = true;
				}
			}
			ShouldAppearSupportEnemyStack= 0;

			WaveInfo.SetWaveActive();

			DRBattleUtility.Inst.BroadcastMessageForControllers( "OnCreatedWave", UnityEngine.SendMessageOptions.DontRequireReceiver );

			// One frame passes between the OnCreatedWave broadcast and the resume handling.
			yield return 0;

			if( DRBattleResumeManager.IsResumeCreateHelperWave )
			{
				IsAddHelper = true;
				DRBattleResumeManager.IsResumeCreateHelperWave = false;
			}
			if( DRBattleResumeManager.IsResumeBattleSchedule )
			{
				// Marks schedule IDs drawn before the save as used, so BattleSchedule does not
				// repeat them.
				for( int i = 0; i < DRBattleResumeManager.WaveData.BattleScheduleLotArray.Length; ++i )
				{
					UsedBattleScheduleMasterIDs.Add( DRBattleResumeManager.WaveData.BattleScheduleLotArray[ i ] );
				}

				//ウェーブ開始・コンティニュー以外はバトルスケジュール待ち時間をリジュームに合わせてセットする.
				switch(DRBattleResumeManager.BattleResumeType)
				{
				// Wave-start and continue resumes keep the timer at zero; every other resume type
				// restores the saved wait.
				case DRConstant.BattleResumeType.WaveStart:
				case DRConstant.BattleResumeType.Continue:
					break;
				default:
					BattleScheduleWaitTime = DRBattleResumeManager.WaveData.WaitBattleScheduleTime;
					break;
				}

				DRBattleResumeManager.IsResumeBattleSchedule = false;
			}

			if(DRBattleResumeManager.IsResumeEnemyBlackCurtainSkill)
			{
				DRData.DRDataActiveSkillActionEnemy skill = DRData.DRDataManager.Instance.SkillManager.GetEnemyActiveSkillAction(DRBattleResumeManager.EnemyData.EnemyBlackCurtainData.SkillID);
				// The curtain owner is found by MyNumber among the lesser enemies. Without both
				// the skill and the owner, no effect is created, and Resume then runs only if an
				// effect already exists.
				DREnemyManager.EnemyCtrlInfo info = WaveInfo.AppearedLesserInfos.Find(x => x.Ctrl.MyNumber == DRBattleResumeManager.EnemyData.EnemyBlackCurtainData.MyNumber);
				DREnemyCtrlBase enemy = (null != info) ? info.Ctrl : null;

				if( null != skill && null != enemy )
				{
					Inst.CreateBlackCurtainSkillEffect( skill, enemy );
				}
				// Resume is called only when the effect exists.
				if( null != Inst.BlackCurtainEffectComp )
				{
					Inst.BlackCurtainEffectComp.Resume( DRBattleResumeManager.EnemyData.EnemyBlackCurtainData.SkillActTime );
				}
				DRBattleResumeManager.IsResumeEnemyBlackCurtainSkill = false;
			}

			if( null != phase.NowWaveData.EnemyPopSet )
			{
				EnemyPopManager.StartEnemyPop( phase.NowWaveData as DRData.DRDataWaveAnnihilation );	
			}

			//デモウェーブを持っているかどうかで処理は分かれる.
			if( true == phase.NowWaveData.IsNeedDemoWave() )
			{
				// Resuming mid-introduction skips the entrance move: controllers are told the
				// enemies moved, the enemies are set 30 units back, and the first one is notified
				// that its move ended.
				if( true == DRBattleResumeManager.IsResumeIntroductionEnemy )
				{
					DRBattleUtility.Inst.BroadcastMessageForControllers( "OnStartEnemyMoved", UnityEngine.SendMessageOptions.DontRequireReceiver );
					MoveEventWaveEnemies();

					NewWaveMoveEndBoss();
				}
				else
				{
					StartMove();
				}
			}
			else
			{
				// When a resume leaves only the active reinforcement, there is no lesser enemy to
				// move, so the moved event is sent directly.
				if(true == DRBattleResumeManager.IsResumeActiveSupportEnemy && 0 == WaveInfo.AppearedLesserInfos.Count)
				{
					DRBattleUtility.Inst.BroadcastMessageForControllers( "OnStartEnemyMoved", UnityEngine.SendMessageOptions.DontRequireReceiver );
				}
				else
				{
					StartMove();
				}
			}

			// Another frame passes before the wave counts as created.
			yield return 0;

			IsCreatedWave = true;

			if( phase.NowWaveData.Type != DRData.EWaveType.Boss)
			{
				SysGame.Sound.PlayBGM(phase.NowWaveData.BGMID);
			}

			yield break;
		}

		//ボス戦まで短縮かどうか.
		if( phase.UseWaveRouteData.WaveList[ 0 ].Type == DRData.EWaveType.Boss )
		{
			if( false == ServantManager.enabled )
			{
				//サーバント敵を呼ぶ処理が停止されているので、動かしておく.
				ServantManager.enabled = true;
			}
		}

		int count = 0;
		while(count < phase.UseWaveRouteData.WaveList.Count)
		{
			DRData.DREnemyBattleInfo[] WaveEnemys = null;

			// When resuming inside a helper wave, that wave's entry is built from its helper
			// formation, and the flag is cleared so this happens once.
			if(DRBattleResumeManager.IsResumeHelperWave && count == DRBattleResumeManager.WaveData.NowTournament)
			{
				DRData.DRDataWaveBasic basic = phase.UseWaveRouteData.WaveList[count] as DRData.DRDataWaveBasic;

				WaveEnemys = basic.UseHelperWave.Formation.EnemyPositionBattleInfoArray;
				DRBattleResumeManager.IsResumeHelperWave = false;
			}
			else if( null != phase.UseWaveRouteData.WaveList[count].Formation)
			{
				WaveEnemys = phase.UseWaveRouteData.WaveList[count].Formation.EnemyPositionBattleInfoArray;
			}

			EnemyWaveInfo TmpWaveInfo = new EnemyWaveInfo();
			List<bool> TmpIsDeadWaveEnemyList = null;


			if(WaveEnemys == null)
			{
				TmpIsDeadWaveEnemyList = new List<bool>();
			}
			else
			{
				TmpIsDeadWaveEnemyList = new List<bool>(WaveEnemys.Length);


				ShouldAppearSupportEnemyStack = 0;
				int HeightCount = 0;
				int WidthCount = 0;
				int InstantiateCount = 0;
				for(int i = 0; i < WaveEnemys.Length; i++)
				{
					// Empty cells still get a false flag, so flag indexes match formation indexes
					// and MyNumber.
					if(WaveEnemys[i] == null)
					{
						TmpIsDeadWaveEnemyList.Add(false);
					}
					else
					{
						InstantiateCount++;
						// Formation index i maps to row i / WaveColumnCount and column i %
						// WaveColumnCount.
						HeightCount = i / DRConstant.WaveColumnCount;
						WidthCount = i % DRConstant.WaveColumnCount;

						GameObject EnemyObj = DRUtility.Instantiate(RefPrefLesserEnemysObj, RefTempEnemyParentTrans);
						DRLesserEnemyCtrl Ctrl = EnemyObj.GetComponent<DRLesserEnemyCtrl>();
						Ctrl.Init(WaveEnemys[i], this, HeightCount, WidthCount);
						Ctrl.MyNumber = i;
						//リジュームのスポーン位置変更（ gameover, clear ）.
						if( DRBattleResumeManager.IsResumeEnemyPosition && count == DRBattleResumeManager.WaveData.NowTournament )
						{
							// On a resume at this wave, the saved z replaces the target z; after a
							// game over, the saved x also moves both the start and the target.
							int eid = DRBattleResumeManager.EnemyData.GetIndex(Ctrl.MyNumber);
							if( eid >= 0 )
							{
								Vector3 toPos = Ctrl.StartMoveTo;
								toPos.z = DRBattleResumeManager.EnemyData.PosZ[eid];
								Ctrl.StartMoveTo = toPos;
								
								//ゲームオーバーに移動した位置セッティング.
								if( DRBattleResumeManager.IsResumeGameOver )
								{
									toPos.x = DRBattleResumeManager.EnemyData.PosX[eid];
									Vector3 tmpToPos = Ctrl.StartMoveFrom;
									tmpToPos.x = toPos.x;
									Ctrl.StartMoveFrom = tmpToPos;
									
									Ctrl.StartMoveTo = toPos;
								}
							}
						}


						TmpWaveInfo.AddAppearEnemy(HeightCount, WidthCount, Ctrl);

						TmpIsDeadWaveEnemyList.Add(false);

						// Yields one frame after every 101 instantiations to spread the work
						// across frames.
						if(100 < InstantiateCount)
						{
							InstantiateCount = 0;
							yield return 0;
						}
					}
				}

				//Support enemies
				List<DRData.DREnemyBattleInfo> SupportEnemys = phase.UseWaveRouteData.WaveList[count].Formation.SupportBattleInfoList;

				if(null != SupportEnemys && 0 < SupportEnemys.Count )
				{
					foreach(DRData.DREnemyBattleInfo SupportEnemy in SupportEnemys)
					{
						GameObject EnemyObj = DRUtility.Instantiate(RefPrefReinforcementEnemysObj, RefTempEnemyParentTrans);
						DRReinforcementEnemyCtrl Ctrl = EnemyObj.GetComponent<DRReinforcementEnemyCtrl>();
						Ctrl.Init(SupportEnemy, this, -1, -1);
						// Reinforcements take -1 instead of a formation slot number.
						Ctrl.MyNumber = -1;
						TmpWaveInfo.EnqueueReserveSupportEnemy(Ctrl);

						// Fever-triggering reinforcements are counted as owed, so Update brings
						// them in one at a time.
						if(true == SupportEnemy.TriggersFever)
						{
							++ShouldAppearSupportEnemyStack;
						}
					}
				}
			}

			// The setters append, so this becomes the count-th entry.
			WaveInfo = TmpWaveInfo;
			IsDeadWaveEnemyList = TmpIsDeadWaveEnemyList;
			++count;
		}
		IsCreatedWave = true;
		DRBattleResumeManager.IsResumeEnemyPosition = false;

		// Returns only after every counted load has completed.
		while(LoadCount != LoadedCount)
		{
			yield return 0;
		}
	}

	/// <summary>
	/// 同じウェーブの生成
	/// </summary>
	protected IEnumerator InitializeSameWave()
	{
		// Destroys the current wave's enemies and rebuilds the wave from the same formation into a
		// temporary info. After the loads finish, it swaps the new info in at the same index,
		// activates it and starts the move.
		IsCreatedWave = false;

        WaveInfo.DestroyAllEnemy();

		DRPhaseManager phase = DRPhaseManager.Inst;
		int nowWaveNum = phase.NowTournament;

		DRData.DREnemyBattleInfo[] WaveEnemys = phase.UseWaveRouteData.WaveList[ nowWaveNum ].Formation.EnemyPositionBattleInfoArray;

		EnemyWaveInfo TmpWaveInfo = new EnemyWaveInfo();
		List<bool> TmpIsDeadWaveEnemyList = new List<bool>(WaveEnemys.Length);

		ShouldAppearSupportEnemyStack = 0;

		int HeightCount = 0;
		int WidthCount = 0;
		int InstantiateCount = 0;
		for(int i = 0; i < WaveEnemys.Length; ++i)
		{
			if(WaveEnemys[i] == null)
			{
				TmpIsDeadWaveEnemyList.Add(false);
			}
			else
			{
				++InstantiateCount;
				HeightCount = i / DRConstant.WaveColumnCount;
				WidthCount = i % DRConstant.WaveColumnCount;

				GameObject EnemyObj = DRUtility.Instantiate(RefPrefLesserEnemysObj, RefTempEnemyParentTrans);
				DRLesserEnemyCtrl Ctrl = EnemyObj.GetComponent<DRLesserEnemyCtrl>();
				Ctrl.Init(WaveEnemys[i], this, HeightCount, WidthCount);
				Ctrl.MyNumber = i;

				TmpWaveInfo.AddAppearEnemy(HeightCount, WidthCount, Ctrl);

				TmpIsDeadWaveEnemyList.Add(false);

				if(100 < InstantiateCount)
				{
					InstantiateCount = 0;
					yield return 0;
				}
			}
		}

		//Support enemies
		List<DRData.DREnemyBattleInfo> SupportEnemys = phase.UseWaveRouteData.WaveList[nowWaveNum].Formation.SupportBattleInfoList;

		if( null != SupportEnemys && 0 < SupportEnemys.Count )
		{
			foreach(DRData.DREnemyBattleInfo SupportEnemy in SupportEnemys)
			{
				GameObject EnemyObj = DRUtility.Instantiate(RefPrefReinforcementEnemysObj, RefTempEnemyParentTrans);
				DRReinforcementEnemyCtrl Ctrl = EnemyObj.GetComponent<DRReinforcementEnemyCtrl>();
				Ctrl.Init(SupportEnemy, this, -1, -1);
				TmpWaveInfo.EnqueueReserveSupportEnemy(Ctrl);

				if(true == SupportEnemy.TriggersFever)
				{
					++ShouldAppearSupportEnemyStack;
				}
			}
		}

		while(LoadCount != LoadedCount)
		{
			yield return 0;
		}
		
		//ウェーブの源を置き換える.
		WaveInfoList.RemoveAt( nowWaveNum);
		WaveInfoList.Insert( nowWaveNum, TmpWaveInfo);
		
		IsDeadWaveEnemyListList.RemoveAt( nowWaveNum);
		IsDeadWaveEnemyListList.Insert( nowWaveNum, TmpIsDeadWaveEnemyList );
		
		
		WaveInfo.SetWaveActive();
		IsCreatedWave = true;
		IsReCreatingWave = false;
		StartMove();
	}

	/// <summary>
	/// 増員用ウェーブの生成
	/// </summary>
	/// <returns>The helper wave.</returns>
	protected IEnumerator InitializeHelperWave ()
	{
		//生成中は敵の時間を止める.
		DRTime.SetTimeScale(DRTime.Group.EnemyUnit, 0.0f);

		// Enemy time is frozen while the helper wave is built. Helpers are created straight under
		// the active parent and added to the current wave info; they are shown, set up and
		// registered for collision only after all loads finish.
		DRPlayerManager.Inst.RefActiveSliderCtrl.Show(false);

		IsCreatedWave = false;

		DRPhaseManager phase = DRPhaseManager.Inst;
		DRData.DREnemyBattleInfo[] WaveEnemys = ((DRData.DRDataWaveBasic)(phase.NowWaveData)).UseHelperWave.Formation.EnemyPositionBattleInfoArray;

		ShouldAppearSupportEnemyStack = 0;

		int HeightCount = 0;
		int WidthCount = 0;
		int InstantiateCount = 0;
		List<DREnemyCtrlBase> loadEnemyList = new List<DREnemyCtrlBase> ();

		for (int i = 0; i < WaveEnemys.Length; i++)
		{
			if(WaveEnemys[i] == null)
			{
				continue;
			}
			InstantiateCount++;
			// This grid uses 10 columns: index 23 becomes row 2, column 3.
			HeightCount = i / 10;
			WidthCount  = i % 10;
			
			GameObject EnemyObj = DRUtility.Instantiate(RefPrefLesserEnemysObj, RefEnemysParentTrans);
			DRLesserEnemyCtrl Ctrl = EnemyObj.GetComponent<DRLesserEnemyCtrl>();
			Ctrl.Init(WaveEnemys[i], this, HeightCount, WidthCount);
			Ctrl.MyNumber = i;

			loadEnemyList.Add(Ctrl);
			WaveInfo.AddAppearEnemy(HeightCount, WidthCount, Ctrl);
			
			if(100 < InstantiateCount)
			{
				InstantiateCount = 0;
				yield return 0;
			}

		}
		
		// Support enemies
		List<DRData.DREnemyBattleInfo> SupportEnemys = phase.NowWaveData.Formation.SupportBattleInfoList;

		if( null != SupportEnemys && 0 < SupportEnemys.Count )
		{
			foreach(DRData.DREnemyBattleInfo SupportEnemy in SupportEnemys)
			{
				GameObject EnemyObj = DRUtility.Instantiate(RefPrefReinforcementEnemysObj, RefEnemysParentTrans);
				DRReinforcementEnemyCtrl Ctrl = EnemyObj.GetComponent<DRReinforcementEnemyCtrl>();
				Ctrl.Init(SupportEnemy, this, -1, -1);
				WaveInfo.EnqueueReserveSupportEnemy(Ctrl);

				if(true == SupportEnemy.TriggersFever)
				{
					++ShouldAppearSupportEnemyStack;
				}
				
			}
		}
		
		while(LoadCount != LoadedCount)
		{
			yield return 0;
		}

		//生成した敵を有効化する
		for(int i = 0; i < loadEnemyList.Count; i++)
		{
			NGUITools.SetActive(loadEnemyList[i].gameObject, true);
			loadEnemyList[i].ShadowSyncPosition.gameObject.SetActive(true);
			loadEnemyList[i].WaveStartSetting();
			DRCollisionManager.Inst.AddEnemyCharacter(loadEnemyList[i]);
		}
		IsCreatedWave = true;
		DRBattleUtility.Inst.BroadcastMessageForControllers( "OnCreatedHelper", UnityEngine.SendMessageOptions.DontRequireReceiver );
		
		WaveMoveCtrl.Init();
		CheckWaveMove();
		IsCreateHelper = false;
		// Enemy time resumes before StartMove; the appear banner is destroyed after 2.5 seconds.
		DRTime.SetTimeScale(DRTime.Group.EnemyUnit, 1.0f);
		GameObject helperAppearObj = DRUtility.Instantiate(RefHelperAppearPf, DRBattleUtility.Inst.Ref2DForegroundUIPanel.transform);
		SysGame.Sound.PlaySE("SE_Btl_UI_Helper");
		UnityEngine.Object.Destroy(helperAppearObj, 2.5f);

		StartMove();
		DRPlayerManager.Inst.RefActiveSliderCtrl.Show(true);
	}

	/// <summary>
	/// ボス増員用ウェーブの生成
	/// </summary>
	protected IEnumerator AddBossHelper()
	{
		// After a 1.5-second pause the helper banner shows, and 1 second later enemy time freezes
		// while dead slots are refilled. With no dead slot, it restores time and ends.
		IsCreatedWave = false;

		yield return new WaitForSeconds( 1.5f );
		DRPlayerManager.Inst.RefActiveSliderCtrl.Show(false);
		GameObject helperAppearObj = DRUtility.Instantiate(RefHelperAppearPf, DRBattleUtility.Inst.Ref2DForegroundUIPanel.transform);
		SysGame.Sound.PlaySE("SE_Btl_UI_Helper");
		UnityEngine.Object.Destroy(helperAppearObj, 2.5f);

		yield return new WaitForSeconds( 1.0f );
		DRTime.SetTimeScale(DRTime.Group.EnemyUnit, 0.0f);

		DRPhaseManager phase = DRPhaseManager.Inst;
		DRData.DREnemyBattleInfo[] WaveEnemys = phase.NowWaveData.Formation.EnemyPositionBattleInfoArray;

		int HeightCount = 0;
		int WidthCount = 0;
		DRData.DRDataWaveBoss bossWave = (DRData.DRDataWaveBoss)phase.NowWaveData;
		// FillUpEnemyCount caps how many slots are refilled.
		int InstantiateCount = ( null != bossWave ) ? bossWave.FillUpEnemyCount : 0;

		List<int> InPlace = new List<int>( IsDeadWaveEnemyList.Count );
		for(int i=0; i<IsDeadWaveEnemyList.Count; i++ )
		{
			if( IsDeadWaveEnemyList[ i ] )
			{
				InPlace.Add( i );
			}
		}

		if( 0 == InPlace.Count )
		{
			DRTime.SetTimeScale(DRTime.Group.EnemyUnit, 1.0f);
			IsCreatedWave = true;
			DRPlayerManager.Inst.RefActiveSliderCtrl.Show(true);
			yield break;
		}

		/* 増援可能数を越えていた場合ランダムにして、可能数削る */
		if(InPlace.Count > InstantiateCount)
		{
			// Swaps each position with a random one, then trims from the front. Example: 5 dead
			// slots with a cap of 2 removes the first 3 and refills the remaining 2.
			for(int n = 0; n < InPlace.Count; n++)
			{
				int index = 0;
				index = UnityEngine.Random.Range(0,InPlace.Count);
				int tmp = InPlace[n];
				InPlace[n] = InPlace[index];
				InPlace[index] = tmp;
			}
			InPlace.RemoveRange(0, InPlace.Count - InstantiateCount);
		}

		List<DREnemyCtrlBase> loadEnemyList = new List<DREnemyCtrlBase>();

		for(int i = 0; i < WaveEnemys.Length; i++)
		{
			if(null == WaveEnemys[i])
			{
				continue;
			}
			if(InPlace.IndexOf(i) < 0)
			{
				continue;
			}
			// Boss cells are skipped here, so fewer enemies than the cap may appear.
			if(WaveEnemys[i].IsBoss)
			{
				continue;
			}

			HeightCount = i / 10;
			WidthCount  = i % 10;
			
			GameObject EnemyObj = DRUtility.Instantiate(RefPrefLesserEnemysObj, RefEnemysParentTrans);
			DRLesserEnemyCtrl Ctrl = EnemyObj.GetComponent<DRLesserEnemyCtrl>();
			Ctrl.Init(WaveEnemys[i], this, HeightCount, WidthCount);
			Ctrl.MyNumber = i;
			// Marked as boss helpers and flagged for StartBossHelperMove, which clears the move
			// flag.
			Ctrl.IsBossHelper = true;
			Ctrl.IsBossHelperMove = true;

			loadEnemyList.Add(Ctrl);
			WaveInfo.AddAppearEnemy(HeightCount, WidthCount, Ctrl);
			// The slot counts as occupied again.
			IsDeadWaveEnemyList[ i ] = false;
			
			if(100 < InstantiateCount)
			{
				InstantiateCount = 0;
				yield return 0;
			}
			
		}
		
		while(LoadCount != LoadedCount)
		{
			yield return 0;
		}
		DRTime.SetTimeScale(DRTime.Group.EnemyUnit, 1.0f);

		//生成した敵を有効化する
		for(int i = 0; i < loadEnemyList.Count; i++)
		{
			NGUITools.SetActive(loadEnemyList[i].gameObject, true);
			loadEnemyList[i].WaveStartSetting();
			DRCollisionManager.Inst.AddEnemyCharacter(loadEnemyList[i]);
		}
		IsCreatedWave = true;
		
		StartBossHelperMove();
		DRPlayerManager.Inst.RefActiveSliderCtrl.Show(true);
	}

	// ***
	// 汎用処理
	// ***

	/// <summary>
	/// ウェーブ上下左右端のコントローラーを取得
	/// </summary>
	protected void CheckWaveEndEnemy()
	{
		// Without lesser enemies, every edge is the reinforcement, or null when there is none,
		// which makes CheckWaveMove skip reordering.
		if(0 >= WaveInfo.AppearedLesserInfos.Count)
		{
			if((null != WaveInfo.AppearedSupportInfo))
			{
				UpEndCtrl = WaveInfo.AppearedSupportInfo.Ctrl;
				DownEndCtrl = WaveInfo.AppearedSupportInfo.Ctrl;
				LeftEndCtrl = WaveInfo.AppearedSupportInfo.Ctrl;
				RightEndCtrl = WaveInfo.AppearedSupportInfo.Ctrl;
			}
			else
			{
				UpEndCtrl = null;
				DownEndCtrl = null;
				LeftEndCtrl = null;
				RightEndCtrl = null;
			}
			return;
		}

		UpEndCtrl = WaveInfo.AppearedLesserInfos[ 0 ].Ctrl;
		DownEndCtrl = WaveInfo.AppearedLesserInfos[ 0 ].Ctrl;
		LeftEndCtrl = WaveInfo.AppearedLesserInfos[ 0 ].Ctrl;
		RightEndCtrl = WaveInfo.AppearedLesserInfos[ 0 ].Ctrl;
		Vector3 position;
		Vector2 Size;
		float check1,check2;

		// Compares outer extents using position plus or minus scaled size: x with Size.x for left
		// and right, z with Size.y for down and up. Example: A at x -3 with size 1 reaches -4, and
		// B at x -2.5 with size 2 reaches -4.5, so B becomes the left edge.
		foreach(EnemyCtrlInfo Info in WaveInfo.AppearedLesserInfos)
		{
			position = Info.Ctrl.MyTransform.localPosition;
			Size = DRUtility.SizeToScaleVector2(Info.Ctrl.EnemyUnitData.Size);
			check1 = LeftEndCtrl.MyTransform.localPosition.x - DRUtility.SizeToScaleVector2(LeftEndCtrl.EnemyUnitData.Size).x;
			check2 = position.x - Size.x;
			if(check1 > check2)
			{
				LeftEndCtrl = Info.Ctrl;
			}
			check1 = RightEndCtrl.MyTransform.localPosition.x + DRUtility.SizeToScaleVector2(RightEndCtrl.EnemyUnitData.Size).x;
			check2 = position.x + Size.x;
			if(check1 < check2)
			{
				RightEndCtrl = Info.Ctrl;
			}
			check1 = DownEndCtrl.MyTransform.localPosition.z - DRUtility.SizeToScaleVector2(DownEndCtrl.EnemyUnitData.Size).y;
			check2 = position.z - Size.y;
			if(check1 > check2)
			{
				DownEndCtrl = Info.Ctrl;
			}
			check1 = UpEndCtrl.MyTransform.localPosition.z + DRUtility.SizeToScaleVector2(UpEndCtrl.EnemyUnitData.Size).y;
			check2 = position.z + Size.y;
			if(check1 < check2)
			{
				UpEndCtrl = Info.Ctrl;
			}
		}
	}

	/// <summary>
	/// 増援を召喚できる状況かを取る
	/// </summary>
	/// <returns></returns>
	protected bool CheckCanAppearReinforcementEnemy()
	{
		// Another reinforcement is allowed only while appearances are owed and none is on screen.
		if(ShouldAppearSupportEnemyStack <= 0)
		{
			return false;
		}
		
		if(WaveInfo.IsAppearedSupportEnemy)
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// 増援を召喚する
	/// </summary>
	protected void StartAppearReinforcementEnemy()
	{
		// With an empty reserve the stack is left as it is, so the request stays pending.
		if( 0 >= WaveInfo.ReserveSupports.Count )
		{
			return;
		}

		--ShouldAppearSupportEnemyStack;

		DRReinforcementEnemyCtrl Ctrl = WaveInfo.ReserveSupports.Dequeue().Ctrl as DRReinforcementEnemyCtrl;

		//種類に応じた移動処理初期化
		if(Ctrl.Type == DRData.EMovementType.MoveSemicircle)
		{
			// Semicircle movers start at their first control point; others start at the shared
			// reinforcement start position.
			Ctrl.MyTransform.localPosition = Ctrl.ControlPointList[0];
		}
		else
		{
			Ctrl.MyTransform.localPosition = DRConstant.ReinforcementEnemyInitPos;
		}
		
		NGUITools.SetActive(Ctrl.gameObject, true);
		Ctrl.ShadowSyncPosition.gameObject.SetActive(true);
		WaveInfo.AddAppearEnemy(-1, -1, Ctrl);
		Ctrl.StartAppear(false);
	}

	/// <summary>
	/// バトルスケジュール
	/// </summary>
	private void CheckBattleScheduleTime()
	{
		// While any enemy waits for its skill, the full interval is used. When none waits, the
		// timer is zeroed once at the switch and the 1-second interval applies. Example: at 7 of
		// 10 seconds the last waiting enemy fires; the timer restarts, and the schedule runs 1
		// second later.
		bool bIsWaitSkillEnemy = WaveInfo.IsWaitSkillEnemy;
		if( bIsWaitSkillEnemy )
		{
			IsCutBattleScheduleTime = false;
		}
		else
		{
			if( false == IsCutBattleScheduleTime )
			{
				BattleScheduleWaitTime = 0;
				IsCutBattleScheduleTime = true;
			}
		}
	}

	//1フレームで生成するドロップアイテム数を制限する.
	private void CreateDelayDropItem(){
		if(DelayDropItemList.Count == 0){
			return;
		}
		// At most four drops spawn per frame. Example: 6 queued spawn 4 now and 2 on the next
		// frame.
		int loopCount = DelayDropItemList.Count > 4?4:DelayDropItemList.Count;
		DRObjectRecycleManager factory = DRObjectRecycleManager.Inst;
		Transform parent = DRBattleUtility.Inst.RefItemParentTrans;
		for(int i = 0; i < loopCount;i++){
			var item = factory.GetItemObject();
			item.MyTransform.parent = parent;
			item.InitSettingItem(DelayDropItemList[i].ctrl,DelayDropItemList[i].master);
			DelayDropItemList[i].ctrl = null;
			DelayDropItemList[i].master = null;
		}
		
		DelayDropItemList.RemoveRange(0,loopCount);
	}

	public void DebugCreateWave( string id)
	{

	}
	
	public void DebugKillAllEnemys()
	{

	}
	
	public void DebugKillAllNonBossEnemys()
	{

	}

	public void DebugChangeBossHp(float val)
	{

	}
	
}
