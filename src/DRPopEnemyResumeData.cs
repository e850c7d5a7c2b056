/*
 * Saves the state of pop-style enemies and their spawn scheduling into PlayerPrefs so a battle can
 * be resumed, and reads it back into plain objects. The static SaveResumeData on the outer class
 * walks the appeared enemies and the pop manager. It hands each entry to a nested class's static
 * SaveResumeData with a running zero-based index, then writes the entry counts last.
 * LoadResumeData reads those counts and builds one nested instance per index by calling its
 * LoadResumeData, so save and load must share key prefixes, the three-digit index format and the
 * BattleResumeType. Shared ref counters number the enemy skill, shield, defense-down and
 * shield-effect records of all units in one sequence each.
 */
using System;
using System.Collections.Generic;

using PreviewLabs;

using static DRConstant;

public class DRPopEnemyResumeData
{
	/// <summary>
	/// The lists are created here, so they are never null and LoadResumeData can clear and refill
	/// them.
	/// </summary>
	public DRPopEnemyResumeData()
	{
		Units = new List<DRPopEnemyUnitResumeData>();
		PopSets = new List<DREnemyPopSetResumeData>();
		Pops = new List<DREnemyPopResumeData>();
	}

	// 現在倒して行った敵スポーン番号
	public const string KeyMyNumberStart = "peMNS";
	// 現在使用している敵データの数
	public const string KeyPopEnemyDataCount = "peDC";
	// 現在のウェーブデータを使用しているポップセットの数
	public const string KeyPopSetCount = "pePSC";
	// 現在のウェーブデータを使用しているポップの数
	public const string KeyPopCount = "pePC";
	// 現在倒して行った敵スポーン番号
	public int							MyNumberStart								{ get; private set; }
	// 現在使用している敵データの数
	public int							DataCount									{ get; private set; }
	// 現在のウェーブデータを使用しているポップセットの数
	public int							PopSetCount									{ get; private set; }
	// 現在のウェーブデータを使用しているポップの数
	public int							PopCount									{ get; private set; }
	// 現在使用している敵のデータ
	public List<DRPopEnemyUnitResumeData>			Units							{ get; private set; }
	// 現在のウェーブデータを使用しているポップセット
	public List<DREnemyPopSetResumeData>	PopSets									{ get; private set; }
	// 現在のウェーブデータを使用しているポップ
	public List<DREnemyPopResumeData>		Pops									{ get; private set; }

	/// <summary>
	/// Writes one resume snapshot. Entries whose Ctrl is not a DRPopEnemyCtrl, and dying ones, are
	/// skipped before an index is given out, so unit indexes stay contiguous. With four appeared
	/// enemies where the second is dying, the saved indexes are 0, 1, 2 and the stored count is 3.
	/// The four ref counters are advanced by the unit saver and hand the running totals back to the
	/// caller.
	/// </summary>
	public static void SaveResumeData(DRConstant.BattleResumeType BattleResumeType, DREnemyPopManager Manager, List<DREnemyManager.EnemyCtrlInfo> AppearedPopInfos, ref int skillCount, ref int shieldCount, ref int defDownCount, ref int shieldEffectCount, float slideValue)
	{
		int unitDataCount = 0;
		foreach (DREnemyManager.EnemyCtrlInfo ctrlInfo in AppearedPopInfos)
		{
			DRPopEnemyCtrl ctrl = ctrlInfo.Ctrl as DRPopEnemyCtrl;

			if (ctrl == null)
			{
				continue;
			}

			// 倒れて行く敵は倒れない相討ち対策で復帰データに入れない。
			if (ctrl.IsDying)
			{
				continue;
			}

			// slideValue is passed through so that the saved Z position is shifted by it.
			DRPopEnemyUnitResumeData.SaveResumeData(BattleResumeType, unitDataCount, ctrl, ref skillCount, ref shieldCount, ref defDownCount, ref shieldEffectCount, slideValue);
			++unitDataCount;
		}
		int popSetCount = 0;
		int popCount = 0;
		// At most one pop set is written, taken from the manager's current controller, so
		// popSetCount ends as 0 or 1. Without wave data or a pop set, nothing is written here and
		// both counts stay 0.
		if (Manager.WaveData != null && Manager.WaveData.EnemyPopSet != null)
		{
			DREnemyPopSetResumeData.SaveResumeData(popSetCount, Manager.Ctrl.Data.ID, (int)Manager.Ctrl.State, Manager.Ctrl.CtrlIndex);
			++popSetCount;

			// Regular pops and loop pops share the popCount index, so loop entries are numbered
			// after the regular ones; only their combined count is stored.
			foreach (DREnemyPopManager.PopCtrl ctrl in Manager.Ctrl.PopCtrlList)
			{
				DREnemyPopResumeData.SaveResumeData(popCount, ctrl.Data.ID, (int)ctrl.State, ctrl.DeltaTime, ctrl.AppearanceIndex, ctrl.SlideValueDist);
				++popCount;
			}

			foreach (DREnemyPopManager.PopCtrl ctrl in Manager.Ctrl.LoopPopCtrlList)
			{
				DREnemyPopResumeData.SaveResumeData(popCount, ctrl.Data.ID, (int)ctrl.State, ctrl.DeltaTime, ctrl.AppearanceIndex, ctrl.SlideValueDist);
				++popCount;
			}
		}

		// Counts are written after the entries. LoadResumeData reads exactly this many indexes
		// starting at 0, so each count must match the entries written in this call.
		PlayerPrefs.SetInt(KeyMyNumberStart, Manager.EnemyPopMyNumber);
		PlayerPrefs.SetInt(KeyPopEnemyDataCount, unitDataCount);
		PlayerPrefs.SetInt(KeyPopSetCount, popSetCount);
		PlayerPrefs.SetInt(KeyPopCount, popCount);
	}

	/// <summary>
	/// Rebuilds the lists from stored values. BattleResumeType is forwarded only to the unit loader
	/// and must equal the type used when saving, because it decides which unit keys are read.
	/// </summary>
	public void LoadResumeData(DRConstant.BattleResumeType BattleResumeType)
	{
		// The lists are emptied so that calling this again does not add duplicate entries.
		Units.Clear();
		PopSets.Clear();
		Pops.Clear();

		MyNumberStart = PlayerPrefs.GetInt(KeyMyNumberStart);
		DataCount = PlayerPrefs.GetInt(KeyPopEnemyDataCount);
		PopSetCount = PlayerPrefs.GetInt(KeyPopSetCount);
		PopCount = PlayerPrefs.GetInt(KeyPopCount);

		// Entries are read in index order, so list position i holds saved index i.
		for (int i = 0; i < DataCount; i++)
		{
			DRPopEnemyUnitResumeData data = new DRPopEnemyUnitResumeData();
			data.LoadResumeData(BattleResumeType, i);
			Units.Add(data);
		}

		for (int i = 0; i < PopSetCount; i++)
		{
			DREnemyPopSetResumeData data = new DREnemyPopSetResumeData();
			data.LoadResumeData(i);
			PopSets.Add(data);
		}

		for (int i = 0; i < PopCount; i++)
		{
			DREnemyPopResumeData data = new DREnemyPopResumeData();
			data.LoadResumeData(i);
			Pops.Add(data);
		}
	}

	/// <summary>
	/// Holds one saved pop-set controller: its data ID, its state as an int and its controller
	/// index. A new instance holds zeros until LoadResumeData fills it.
	/// </summary>
	public class DREnemyPopSetResumeData
	{
		/// <summary>
		/// Each key is a prefix; the entry index formatted with D3 is appended, so index 0 is
		/// stored under the prefix followed by 000.
		/// </summary>
		public const string	KeyID				= "epsID";
		public const string	KeyState			= "epsS";
		public const string	KeyCtrlIndex		= "epsCI";

		public DREnemyPopSetResumeData()
		{
		}

		public long			ID					{ get; private set; }
		public int			State				{ get; private set; }
		public int			CtrlIndex			{ get; private set; }

		/// <summary>
		/// D3 pads to at least three digits: index 7 becomes 007. An index of 1000 or more simply
		/// grows to four digits.
		/// </summary>
		public static void SaveResumeData(int index, long id, int state, int ctrlIndex)
		{
			string strIndex = index.ToString("D3");

			PlayerPrefs.SetLong(KeyID + strIndex, id);
			PlayerPrefs.SetInt(KeyState + strIndex, state);
			PlayerPrefs.SetInt(KeyCtrlIndex + strIndex, ctrlIndex);
		}

		public void LoadResumeData(int index)
		{
			string strIndex = index.ToString("D3");

			ID = PlayerPrefs.GetLong(KeyID + strIndex);
			State = PlayerPrefs.GetInt(KeyState + strIndex);
			CtrlIndex = PlayerPrefs.GetInt(KeyCtrlIndex + strIndex);
		}
	}

	/// <summary>
	/// Holds one saved pop controller, including the elapsed DeltaTime, appearance index and slide
	/// distance the controller exposed at save time.
	/// </summary>
	public class DREnemyPopResumeData
	{
		public const string	KeyID					= "epID";
		public const string	KeyState				= "epS";
		public const string	KeyDeltaTime			= "epDT";
		public const string	KeyAppearanceIndex		= "epAI";
		public const string	KeySlideValueDist		= "epSVD";

		public DREnemyPopResumeData()
		{
		}

		public long			ID						{ get; private set; }
		public int			State					{ get; private set; }
		public float		DeltaTime				{ get; private set; }
		public int			AppearanceIndex			{ get; private set; }
		public float		SlideValueDist			{ get; private set; }

		/// <summary>
		/// Called once per pop controller with the shared running index; State is the controller's
		/// state enum cast to int.
		/// </summary>
		public static void SaveResumeData(int index, long id, int state, float deltaTime, int appearanceIndex, float slideValueDist)
		{
			string strIndex = index.ToString("D3");

			PlayerPrefs.SetLong(KeyID + strIndex, id);
			PlayerPrefs.SetInt(KeyState + strIndex, state);
			PlayerPrefs.SetFloat(KeyDeltaTime + strIndex, deltaTime);
			PlayerPrefs.SetInt(KeyAppearanceIndex + strIndex, appearanceIndex);
			PlayerPrefs.SetFloat(KeySlideValueDist + strIndex, slideValueDist);
		}

		public void LoadResumeData(int index)
		{
			string strIndex = index.ToString("D3");

			ID = PlayerPrefs.GetLong(KeyID + strIndex);
			State = PlayerPrefs.GetInt(KeyState + strIndex);
			DeltaTime = PlayerPrefs.GetFloat(KeyDeltaTime + strIndex);
			AppearanceIndex = PlayerPrefs.GetInt(KeyAppearanceIndex + strIndex);
			SlideValueDist = PlayerPrefs.GetFloat(KeySlideValueDist + strIndex);
		}
	}

	/// <summary>
	/// Holds one saved enemy unit: spawn point, number, HP, element, position, ability lottery and
	/// pattern-move progress.
	/// </summary>
	public class DRPopEnemyUnitResumeData
	{
		public const string	KeyPopPointID		= "pePPID";
		public const string	KeyMyNumber			= "peMY";
		public const string	KeyHp				= "peHP";
		public const string	KeyPosX				= "pePX";
		public const string	KeyPosZ				= "pePZ";
		public const string	KeyAbilityID		= "peAID";
		public const string	KeyUseAbilityIndex	= "peUAIDX";
		public const string	KeyLotAbilityID		= "peLAID";
		public const string	KeyLotPriority		= "peLP";
		public const string	KeyLotCount			= "peLC";
		public const string	KeyIsBossHelper		= "peBH";
		public const string	KeyElement			= "peE";
		public const string	KeyAbilityLotCount	= "peALC";
		// ここから能力移動データ
		public const string	KeyMoveState		= "peMS";
		public const string	KeyMoveFuncType		= "peMFT";
		public const string	KeyFromX			= "peFX";
		public const string	KeyFromY			= "peFY";
		public const string	KeyFromZ			= "peFZ";
		public const string	KeyToX				= "peTX";
		public const string	KeyToY				= "peTY";
		public const string	KeyToZ				= "peTZ";
		public const string	KeyMoveTime			= "peMT";
		public const string	KeyMovedTime		= "peMdT";

		public DRPopEnemyUnitResumeData()
		{
		}

		/// <summary>
		/// Which properties are meaningful depends on the BattleResumeType passed to
		/// LoadResumeData. Properties that are not read keep the defaults set at its start.
		/// </summary>
		public long			PopPointID			{ get; private set; }
		public int			MyNumber			{ get; private set; }
		public int			Hp					{ get; private set; }
		public float		PosX				{ get; private set; }
		public float		PosZ				{ get; private set; }
		public long			AbilityID			{ get; private set; }
		public int			UseAbilityIndex		{ get; private set; }
		/// <summary>
		/// The three lot arrays are parallel: element i of each comes from the same lottery entry.
		/// All three are null when no entries were read.
		/// </summary>
		public long[]			LotAbilityIdArray	{ get; private set; }
		public int[]			LotPriorityArray	{ get; private set; }
		public int[]			LotCountArray		{ get; private set; }
		public bool			IsBossHelper		{ get; private set; }
		public int			Element				{ get; private set; }
		// ここから能力移動データ
		public int			MoveState			{ get; protected set; }
		public int			MoveFuncType		{ get; protected set; }
		public float		FromX				{ get; protected set; }
		public float		FromY				{ get; protected set; }
		public float		FromZ				{ get; protected set; }
		public float		ToX					{ get; protected set; }
		public float		ToY					{ get; protected set; }
		public float		ToZ					{ get; protected set; }
		public float		MoveTime			{ get; protected set; }
		public float		MovedTime			{ get; protected set; }

		/// <summary>
		/// Writes the unit's keys under its three-digit index. Which groups are written depends on
		/// BattleResumeType, and LoadResumeData mirrors the same checks, so a change to one
		/// condition must be made in both methods.
		/// </summary>
		public static void SaveResumeData(DRConstant.BattleResumeType BattleResumeType, int index, DRPopEnemyCtrl ctrl, ref int skillCount, ref int shieldCount, ref int defDownCount, ref int shieldEffectCount, float slideValue)
		{
			DRShieldSkillManager shieldSkillMgr = DRShieldSkillManager.Inst;
			DRDefenseDownSkillManager defDownSkillMgr = DRDefenseDownSkillManager.Inst;

			string strIndex = index.ToString("D3");

			PlayerPrefs.SetLong(KeyPopPointID + strIndex, ctrl.PopPoint.ID);
			PlayerPrefs.SetInt(KeyMyNumber + strIndex, ctrl.MyNumber);
			PlayerPrefs.SetInt(KeyHp + strIndex, ctrl.InstanceData.Hp);
			PlayerPrefs.SetBool(KeyIsBossHelper + strIndex, ctrl.IsBossHelper);
			PlayerPrefs.SetInt(KeyElement + strIndex, (int)ctrl.Element);

			// The pending ability ID is stored only for these three types. It is -1 unless the
			// current ability is a skill that is still waiting; a skill-type ability that is no
			// longer waiting saves -1.
			if (BattleResumeType == DRConstant.BattleResumeType.WaitPhase
				|| BattleResumeType == DRConstant.BattleResumeType.Deadline
				|| BattleResumeType == DRConstant.BattleResumeType.Steal)
			{
				PlayerPrefs.SetLong(KeyAbilityID + strIndex, (ctrl.UseBattleAbilityType == DRConstant.EnemyBattleAbilityType.Skill && ctrl.IsWaitSkill) ? ctrl.UseBattleAbilityID : -1);

				// A waiting skill also gets a separate skill record numbered by the shared
				// skillCount and keyed by the enemy's MyNumber, not by the unit index.
				if (ctrl.UseSkill != null && ctrl.IsWaitSkill)
				{
					DRBattleResumeManager.EnemyResumeData.EnemySkillResumeData.Save(skillCount.ToString(), ctrl.MyNumber, ctrl.UseSkill.ID, ctrl.SkillWaitTimeBase, ctrl.SkillWaitTime);
					++skillCount;
				}
			}

			// For every type except WaveStart, the ability index, lottery entries and position are
			// written.
			if (BattleResumeType != DRConstant.BattleResumeType.WaveStart)
			{
				PlayerPrefs.SetInt(KeyUseAbilityIndex + strIndex, ctrl.UseBattleAbilityIndex);

				if (ctrl.BattleAbilityLotManager != null && ctrl.BattleAbilityLotManager.AbilityLotList != null && 0 < ctrl.BattleAbilityLotManager.AbilityLotList.Count)
				{
					// Lottery keys append the entry index to the unit index: unit 2, entry 7 gives
					// the suffix 002007. The count key is written only when the list has entries.
					int count = ctrl.BattleAbilityLotManager.AbilityLotList.Count;
					PlayerPrefs.SetInt(KeyAbilityLotCount + strIndex, count);

					for (int i = 0; i < count; ++i)
					{
						string strAbilityLotIndex = strIndex + i.ToString("D3");

						PlayerPrefs.SetLong(KeyLotAbilityID + strAbilityLotIndex, ctrl.BattleAbilityLotManager.AbilityLotList[i].AbilityID);
						PlayerPrefs.SetInt(KeyLotPriority + strAbilityLotIndex, ctrl.BattleAbilityLotManager.AbilityLotList[i].Priority);
						PlayerPrefs.SetInt(KeyLotCount + strAbilityLotIndex, ctrl.BattleAbilityLotManager.AbilityLotList[i].Count);
					}
				}

				PlayerPrefs.SetFloat(KeyPosX + strIndex, ctrl.transform.localPosition.x);
				// Z is stored with slideValue added: a local z of 3.5 and a slideValue of 1.5 save
				// 5.0. X is saved unchanged.
				PlayerPrefs.SetFloat(KeyPosZ + strIndex, ctrl.transform.localPosition.z + slideValue);
			}

			// Shield, defense-down and post-break damage-down records are kept for these five
			// types. Each is written only when its manager or the controller reports data, and
			// each advances only its own counter.
			if (BattleResumeType == DRConstant.BattleResumeType.Continue
				|| BattleResumeType == DRConstant.BattleResumeType.Deadline
				|| BattleResumeType == DRConstant.BattleResumeType.GameOver
				|| BattleResumeType == DRConstant.BattleResumeType.WaitPhase
				|| BattleResumeType == DRConstant.BattleResumeType.Steal)
			{
				float val, valMax, valRate;
				val = valMax = valRate = -1;
				DRData.EElement elm = DRData.EElement.Fire;

				if (shieldSkillMgr.GetEnemyShieldData(ctrl.MyNumber, out elm, out val, out valMax, out valRate))
				{
					DRBattleResumeManager.EnemyResumeData.EnemyShieldResumeData.Save(shieldCount.ToString(), ctrl.MyNumber, (int)elm, val, valMax, valRate);
					++shieldCount;
				}

				if (defDownSkillMgr.GetDefenseDownData(ctrl.MyNumber, out val, out valMax, out valRate))
				{
					DRBattleResumeManager.EnemyResumeData.EnemyDefenseDownResumeData.Save(defDownCount.ToString(), ctrl.MyNumber, val, valMax, valRate);
					++defDownCount;
				}

				// A remaining time of zero or less records no shield effect.
				if (0 < ctrl.RemainingTimeForDamageDownAtBreak())
				{
					DRBattleResumeManager.EnemyResumeData.EnemyShieldEffectResumeData.Save(shieldEffectCount.ToString(), ctrl.MyNumber, ctrl.RemainingTimeForDamageDownAtBreak());
					++shieldEffectCount;
				}

			}

			{
				// Pattern-move progress is written for any BattleResumeType, but only when the
				// current command is a DREnemyCmdPatternMove. From and To are stored one component
				// at a time.
				DREnemyCmdPatternMove cmd = ctrl.NowCmd as DREnemyCmdPatternMove;
				if (cmd != null)
				{
					PlayerPrefs.SetInt(KeyMoveState + strIndex, cmd.MoveState);
					PlayerPrefs.SetInt(KeyMoveFuncType + strIndex, (int)cmd.MoveFuncType);
					PlayerPrefs.SetFloat(KeyFromX + strIndex, cmd.From.x);
					PlayerPrefs.SetFloat(KeyFromY + strIndex, cmd.From.y);
					PlayerPrefs.SetFloat(KeyFromZ + strIndex, cmd.From.z);
					PlayerPrefs.SetFloat(KeyToX + strIndex, cmd.To.x);
					PlayerPrefs.SetFloat(KeyToY + strIndex, cmd.To.y);
					PlayerPrefs.SetFloat(KeyToZ + strIndex, cmd.To.z);
					PlayerPrefs.SetFloat(KeyMoveTime + strIndex, cmd.MoveTime);
					PlayerPrefs.SetFloat(KeyMovedTime + strIndex, cmd.MovedTime);
				}
			}

		}

		/// <summary>
		/// Resets the type-dependent properties first, so values from an earlier load of this
		/// instance do not survive. AbilityID and UseAbilityIndex become -1, the position becomes 0
		/// and the lot arrays become null.
		/// </summary>
		public void LoadResumeData(DRConstant.BattleResumeType BattleResumeType, int index)
		{
			AbilityID = -1;
			UseAbilityIndex = -1;
			PosX = 0;
			PosZ = 0;
			LotAbilityIdArray = null;
			LotPriorityArray = null;
			LotCountArray = null;
			string strIndex = index.ToString("D3");
			PopPointID = PlayerPrefs.GetLong(KeyPopPointID + strIndex);
			MyNumber = PlayerPrefs.GetInt(KeyMyNumber + strIndex);
			Hp = PlayerPrefs.GetInt(KeyHp + strIndex);
			IsBossHelper = PlayerPrefs.GetBool(KeyIsBossHelper + strIndex);
			Element = PlayerPrefs.GetInt(KeyElement + strIndex);

			// Uses the same type checks as SaveResumeData, so only keys written for this type are
			// read.
			if (BattleResumeType == DRConstant.BattleResumeType.WaitPhase
				|| BattleResumeType == DRConstant.BattleResumeType.Deadline
				|| BattleResumeType == DRConstant.BattleResumeType.Steal)
			{
				AbilityID = PlayerPrefs.GetLong(KeyAbilityID + strIndex);
			}

			if (BattleResumeType != DRConstant.BattleResumeType.WaveStart)
			{
				UseAbilityIndex = PlayerPrefs.GetInt(KeyUseAbilityIndex + strIndex);

				int count = PlayerPrefs.GetInt(KeyAbilityLotCount + strIndex);

				// Arrays are created only for a positive count; otherwise they stay null from the
				// reset above.
				if (0 < count)
				{
					LotAbilityIdArray = new long[count];
					LotPriorityArray = new int[count];
					LotCountArray = new int[count];

					for (int i = 0; i < count; ++i)
					{
						string strAbilityLotIndex = strIndex + i.ToString("D3");

						LotAbilityIdArray[i] = PlayerPrefs.GetLong(KeyLotAbilityID + strAbilityLotIndex);
						LotPriorityArray[i] = PlayerPrefs.GetInt(KeyLotPriority + strAbilityLotIndex);
						LotCountArray[i] = PlayerPrefs.GetInt(KeyLotCount + strAbilityLotIndex);
					}
				}
				PosX = PlayerPrefs.GetFloat(KeyPosX + strIndex);
				PosZ = PlayerPrefs.GetFloat(KeyPosZ + strIndex);
			}

			// Move values are read for every type, whereas the save writes them only for units
			// whose current command is a pattern move.
			MoveState = PlayerPrefs.GetInt(KeyMoveState + strIndex);
			MoveFuncType = PlayerPrefs.GetInt(KeyMoveFuncType + strIndex);
			FromX = PlayerPrefs.GetFloat(KeyFromX + strIndex);
			FromY = PlayerPrefs.GetFloat(KeyFromY + strIndex);
			FromZ = PlayerPrefs.GetFloat(KeyFromZ + strIndex);
			ToX = PlayerPrefs.GetFloat(KeyToX + strIndex);
			ToY = PlayerPrefs.GetFloat(KeyToY + strIndex);
			ToZ = PlayerPrefs.GetFloat(KeyToZ + strIndex);
			MoveTime = PlayerPrefs.GetFloat(KeyMoveTime + strIndex);
			MovedTime = PlayerPrefs.GetFloat(KeyMovedTime + strIndex);
		}

		/// <summary>
		/// Prints the scalar fields and the array references; the move data is not included.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[DRPopEnemyUnitResumeData: MyNumber={0}, Hp={1}, PosX={2}, PosZ={3}, AbilityID={4}, UseAbilityIndex={5}, LotAbilityIdArray={6}, LotPriorityArray={7}, LotCountArray={8}, IsBossHelper={9}, Element={10}]", MyNumber, Hp, PosX, PosZ, AbilityID, UseAbilityIndex, LotAbilityIdArray, LotPriorityArray, LotCountArray, IsBossHelper, Element);
		}
	}
}
