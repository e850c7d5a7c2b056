/*
 * Keeps the master tables for unit growth, evolution, support slots, arousal abilities, trust
 * ranks, status allocation and evolution materials in memory and answers lookups against them.
 * InitializeFromDB clears each dictionary and refills it through the static LoadFromDB of the row
 * type, with the seven growth tables sharing one loader that takes a table name and a type column
 * name. LinkDataReferences then asks loaded rows to resolve their links to other data, so it must
 * run after InitializeFromDB. The query methods only read the dictionaries, and the status-point
 * and trust helpers depend on the order in which their dictionary enumerates entries, since they
 * scan for first, last, following or last-matching entries.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using UnityEngine;
using System.Linq;

namespace DRData
{
	/// <summary>
	/// DB上の全テーブル情報をメモリに持っておくデータ
	/// </summary>
	public class DRDataTableManager : IDRDatabaseInitialized, IDRDatabaseInitializedManager
	{
		#region Properties
		/// <summary>
		/// Level-up rows keyed by level, as GetLevelUp looks them up.
		/// </summary>
		private DRDataDictionary<int, DRDataLevelUp> _tableDictLevelUp;
		/// <summary>
		/// The growth tables from here to _tableDictCombineGold are keyed by the type number that
		/// their Get...Table methods receive.
		/// </summary>
		private DRDataDictionary<int, DRDataGrowthUpTable> _tableDictExp;
		private DRDataDictionary<int, DRDataGrowthUpTable> _tableDictHP;
		private DRDataDictionary<int, DRDataGrowthUpTable> _tableDictAttack;
		private DRDataDictionary<int, DRDataGrowthUpTable> _tableDictRecovery;
		private DRDataDictionary<int, DRDataGrowthUpTable> _tableDictCombineExp;
		private DRDataDictionary<int, DRDataGrowthUpTable> _tableDictPrice;
		private DRDataDictionary<int, DRDataGrowthUpTable> _tableDictCombineGold;
		private DRDataDictionary<long, DRDataEvolutionTable> _tableDictEvolution;
		private DRDataDictionary<long, DRDataSupportSlotLevelUp> _tableDictSupportSlotLevelUp;
		/// <summary>
		/// Each arousal ability set id maps to all of its ability rows, which LinkDataReferences
		/// links one by one.
		/// </summary>
		private DRDataDictionary<long, List<DRDataArousalAbility>> _tableDictArousalAbility;
		/// <summary>
		/// Keyed by each rank's required point value, not by its ID, because
		/// DRDataTrusty.LoadFromDB adds rows under instance.Point; GetTrusty therefore has to scan
		/// for the ID.
		/// </summary>
		private DRDataDictionary<int, DRDataTrusty> _tableDictTrusty;
		/// <summary>
		/// Looked up by keys made of the kind name, a comma and the total point, for example "Hp,3"
		/// for EKind.Hp with total 3.
		/// </summary>
		private DRDataDictionary<string, DRDataStatusPoint> _tableDictStatusPoint;
		private DRDataDictionary<long, DRDataGrowthUpLimit> _tableDictGrowthUpLimit;
		/// <summary>
		/// Keyed by material base unit id; each list holds every target row loaded for that
		/// material.
		/// </summary>
		private DRDataDictionary<long, List<DRDataTargetMaterialUnit>> _tableDictTargetMaterialUnit;
		#endregion


		#region Public Method
		/// <summary>
		/// DRDataTableManagerコンストラクタ
		/// </summary>
		public DRDataTableManager()
		{
			// Every dictionary is created empty here so that no field is null before the first
			// InitializeFromDB call.
			this._tableDictLevelUp = new DRDataDictionary<int, DRDataLevelUp>();
			this._tableDictExp = new DRDataDictionary<int, DRDataGrowthUpTable>();
			this._tableDictHP = new DRDataDictionary<int, DRDataGrowthUpTable>();
			this._tableDictAttack = new DRDataDictionary<int, DRDataGrowthUpTable>();
			this._tableDictRecovery = new DRDataDictionary<int, DRDataGrowthUpTable>();
			this._tableDictCombineExp = new DRDataDictionary<int, DRDataGrowthUpTable>();
			this._tableDictPrice = new DRDataDictionary<int, DRDataGrowthUpTable>();
			this._tableDictCombineGold = new DRDataDictionary<int, DRDataGrowthUpTable>();
			this._tableDictEvolution = new DRDataDictionary<long, DRDataEvolutionTable>();
			this._tableDictSupportSlotLevelUp = new DRDataDictionary<long, DRDataSupportSlotLevelUp>();
			this._tableDictArousalAbility = new DRDataDictionary<long, List<DRDataArousalAbility>>();
			this._tableDictTrusty = new DRDataDictionary<int, DRDataTrusty>();
			this._tableDictStatusPoint = new DRDataDictionary<string, DRDataStatusPoint>();
			this._tableDictGrowthUpLimit = new DRDataDictionary<long, DRDataGrowthUpLimit>();
			this._tableDictTargetMaterialUnit = new DRDataDictionary<long, List<DRDataTargetMaterialUnit>>();
		}


		/// <summary>
		/// DBから初期化
		/// </summary>
		public void InitializeFromDB()
		{
			// DB上のデータを全て取りに行くマスターテーブルをInitializeFromDBに登録する。
			this.InitializeFromDBLevelUp();	// レベルアップ成長テーブル
			// Each loader clears its dictionary before filling it, so calling InitializeFromDB
			// again reloads the tables instead of adding to the old contents.
			this.InitializeFromDBExpTables();	// 経験値成長テーブル
			this.InitializeFromDBHPTables();	// HP成長テーブル
			this.InitializeFromDBAttackTables();	// 攻撃力成長テーブル
			this.InitializeFromDBRecoveryTables();	// 回復力成長テーブル
			this.InitializeFromDBCombineExpTables();	// 合成経験値成長テーブル
			this.InitializeFromDBPriceTables();		// 売値成長テーブル
			this.InitializeFromDBCombineGoldTables();	// 合成費用成長テーブル
			this.InitializeFromDBEvolutionTables();	// 進化テーブル			
			this.InitializeFromDBSupportSlotLevelUp();// サポートユニットスロットレベルテーブル
			this.InitializeFromDBArousalAbilities(); // 覚醒能力テーブル
			this.InitializeFromDBTrusty();	// 強化ポイントテーブル
			this.InitializeFromDBStatusPoint();	// ステータス振りわけポイントテーブル
			this.InitializeFromDBGrowthUpLimit();	// 成長限界固定値テーブル
			this.InitializeFromDBTargetMaterialUnit();	// ペット進化素材指定ペットテーブル
		}


		/// <summary>
		/// スレッドセーフでないデータをDBからロード
		/// </summary>
		public void InitializeFromNonThreadSafe()
		{
			// スレッドセーフでないテーブル
		}


		/// <summary>
		/// 各テーブルのデータ同士の紐付けを行う。
		/// </summary>
		public void LinkDataReferences()
		{
			// Evolution and support slot rows are linked on every call, whatever the preload flag.
			foreach (var pair in this._tableDictEvolution)
			{
				pair.Value.LinkDataReferences();
			}
			foreach (var pair in this._tableDictSupportSlotLevelUp)
			{
				pair.Value.LinkDataReferences();
			}

			// プレロードフラグが立っていない場合は存在しているものだけを対象にする
			if(DRDataManager.PreloadData == true)
			{
				// Level-up and arousal ability rows are linked only when PreloadData is true.
				foreach (var pair in this._tableDictLevelUp)
				{
					pair.Value.LinkDataReferences();
				}
				foreach (var pair in this._tableDictArousalAbility)
				{
					for (int i = 0; i < pair.Value.Count; i++)
						pair.Value[i].LinkDataReferences();
				}
			}
		}

		/// <summary>
		/// 全テーブルのLinkDataReferences後に行う後処理
		/// </summary>
		public void PostInitialization()
		{

		}


		/// <summary>
		/// レベルアップに必要な経験値の取得
		/// </summary>
		public DRDataLevelUp GetLevelUp(int level)
		{
			// Passes false where GetEvolutionTable and GetArousalAbility forward their logWarning
			// flag.
			return this._tableDictLevelUp.DRGetValue(level, false);
		}

		/// <summary>
		/// 経験値成長テーブル取得
		/// </summary>
		public DRDataGrowthUpTable GetExpTable(int type)
		{
			return this._tableDictExp.DRGetValue(type);
		}

		/// <summary>
		/// HP成長テーブル取得
		/// </summary>
		public DRDataGrowthUpTable GetHPTable(int type)
		{
			return this._tableDictHP.DRGetValue(type);
		}

		/// <summary>
		/// 攻撃力成長テーブル取得
		/// </summary>
		public DRDataGrowthUpTable GetAttackTable(int type)
		{
			return this._tableDictAttack.DRGetValue(type);
		}

		/// <summary>
		/// 回復力成長テーブル取得
		/// </summary>
		public DRDataGrowthUpTable GetRecoveryTable(int type)
		{
			return this._tableDictRecovery.DRGetValue(type);
		}

		/// <summary>
		/// 合成経験値成長テーブル取得
		/// </summary>
		public DRDataGrowthUpTable GetCombineExpTable(int type)
		{
			return this._tableDictCombineExp.DRGetValue(type);
		}

		/// <summary>
		/// 売却金額成長テーブル取得
		/// </summary>
		public DRDataGrowthUpTable GetPriceTable(int type)
		{
			return this._tableDictPrice.DRGetValue(type);
		}

		/// <summary>
		/// 合成費用成長テーブル取得
		/// </summary>
		public DRDataGrowthUpTable GetCombineGoldTable(int type)
		{
			return this._tableDictCombineGold.DRGetValue(type);
		}

		/// <summary>
		/// 進化テーブル取得
		/// </summary>
		public DRDataEvolutionTable GetEvolutionTable(long id, bool logWarning = true)
		{
			return this._tableDictEvolution.DRGetValue(id, logWarning);
		}

		/// <summary>
		/// 現状の属性と覚醒レベルから限界突破した場合に得られる属性ユニットIDリストを取得
		/// </summary>
		public List<long> GetLimitBreakElementIDs(long base_unit_id, EElement element, int arousal_level)
		{
			// Delegates to a static method of DRDataArousalPattern; no dictionary held here is
			// consulted.
			return DRDataArousalPattern.GetElementBaseUnitIDs(base_unit_id, element, arousal_level);
		}

		/// <summary>
		/// 現状の属性と覚醒レベルから限界突破した場合に得られる属性ユニットを取得
		/// </summary>
		public List<DRDataUnit> GetLimitBreakElementUnits(long base_unit_id, EElement element, int arousal_level)
		{
			// Units
			DRDataUnitManager unitManager = DRDataManager.Instance.UnitManager;
			// The result keeps the order of these IDs, one unit base per ID, looked up in the unit
			// manager rather than in this class.
			List<long> unitIds = GetLimitBreakElementIDs(base_unit_id, element, arousal_level);
			List<DRDataUnit> returns = new List<DRDataUnit>(unitIds.Count);
			for (int i = 0; i < unitIds.Count; ++i)
			{
				DRDataPlayerUnitBase baseUnit = unitManager.GetPlayerUnitBase(unitIds[i]);
				returns.Add(baseUnit);
			}
			return returns;
		}

		/// <summary>
		/// 枠番号からレベル取得
		/// </summary>
		public int GetSlotNumberLevel(int slotRowNumber, int slotColumnNumber)
		{
			// Stays 0 when no slot row matches both the row and the column.
			int slotLevel = 0;

			// Scans every slot row with no early exit, so if several rows share the same row and
			// column the last one enumerated decides the level.
			foreach (var slotLevelUpTable in this._tableDictSupportSlotLevelUp.Values)
			{
				if (slotLevelUpTable.SlotRowNumber == slotRowNumber &&
					slotLevelUpTable.SlotColumnNumber == slotColumnNumber)
				{
					slotLevel = slotLevelUpTable.Level;
				}
			}
			return slotLevel;
		}


		/// <summary>
		/// 覚醒能力取得
		/// </summary>
		public List<DRDataArousalAbility> GetArousalAbility(long set_id, bool logWarning = true)
		{
			return this._tableDictArousalAbility.DRGetValue(set_id, logWarning);
		}

		/// <summary>
		/// 本部で操作するパラメータにどれくらい振ってあるかを取得
		/// </summary>
		public DRDataStatusPoint GetStatusPoint(DRDataStatusPoint.EKind kind, int totalPoint)
		{
			DRDataStatusPoint statusPoint = null;

			// Builds the "Kind,total" key format the status-point dictionary is searched with; a
			// missing key yields null rather than an exception.
			string key = kind.ToString() + "," + totalPoint.ToString();

			if (this._tableDictStatusPoint.ContainsKey(key))
			{
				statusPoint = this._tableDictStatusPoint[key];
			}

			return statusPoint;
		}

		/// <summary>
		/// 本部3Dズームできるか
		/// </summary>
		public bool Is3DZoomUnlocked(int trusty)
		{
			// Finds the trust row whose unlock function is Zoom3D and compares the given trust
			// against its point threshold; LINQ First throws InvalidOperationException if no such
			// row is loaded. Example: with the Zoom3D row at 300, trusty 300 unlocks and 299 does
			// not.
			KeyValuePair<int, DRDataTrusty> zoomTrusty = this._tableDictTrusty.First(x => x.Value.UnlockFunction == DRDataTrusty.EUnlockFunction.Zoom3D);
			return trusty >= zoomTrusty.Value.Point;
		}

		/// <summary>
		/// 次のステータス割り振りポイント
		/// </summary>
		public DRDataStatusPoint GetNextStatusPoint(DRDataStatusPoint.EKind kind, int totalPoint)
		{
			// A null result here means totalPoint has no exact row for this kind.
			DRDataStatusPoint statusPoint = GetStatusPoint(kind, totalPoint);
			string key = kind.ToString() + "," + totalPoint.ToString();
			// The first and last entries whose key contains the kind name, in enumeration order,
			// bound the range; First and Last throw if no key for this kind exists. The match is a
			// substring test, so the kind name may appear anywhere in the key.
			DRDataStatusPoint startStatusPoint = this._tableDictStatusPoint.First(x => x.Key.Contains(kind.ToString())).Value;
			DRDataStatusPoint lastStatusPoint = this._tableDictStatusPoint.Last(x => x.Key.Contains(kind.ToString())).Value;

			if (statusPoint == null)
			{
				// Below the first row the first row is returned, above the last row the last row
				// is returned, and a total falling between rows without its own entry leaves the
				// result null.
				if (totalPoint < startStatusPoint.Total)
				{
					statusPoint = startStatusPoint;
				}
				else if (totalPoint > lastStatusPoint.Total)
				{
					statusPoint = lastStatusPoint;
				}
			}
			else
			{
				// Already at the last row of this kind, so there is no next allocation step.
				if (totalPoint == lastStatusPoint.Total)
				{
					return null;
				}

				// Returns the entry enumerated right after the current key. Example: with keys
				// Hp,0 then Hp,1 enumerated in that order and totalPoint 0, the loop sees Hp,0,
				// sets the flag, then returns the Hp,1 row on the next pass.
				bool passedCurrentKey = false;
				foreach (var keyValue in this._tableDictStatusPoint)
				{
					if (passedCurrentKey)
					{
						statusPoint = keyValue.Value;
						break;
					}

					if (keyValue.Key.Equals(key))
					{
						passedCurrentKey = true;
					}
				}
			}

			return statusPoint;
		}

		/// <summary>
		/// 振った後のパラメータを算出する
		/// </summary>
		public int GetAllocatedParam(int currentValue, DRDataStatusPoint statusPoint)
		{
			// A null status point means nothing was allocated, so the value is returned unchanged.
			if (statusPoint == null)
			{
				return currentValue;
			}

			int totalBonusValue = GetBonusValueSum(statusPoint);
			float totalBonusRate = GetBonusRateSum(statusPoint);

			// Applies the summed rate as a multiplier, then adds the summed flat bonus and floors
			// the result. Example: currentValue 100, rate sum 0.25 and value sum 5 give floor(1.25
			// × 100 + 5) = 130.
			return Mathf.FloorToInt((1 + totalBonusRate) * ( currentValue ) + totalBonusValue);
		}

		/// <summary>
		/// 振った後のHPを算出する
		/// </summary>
		public int GetAllocatedHp(DRDataPlayerUnitInstance unit, int level)
		{
			// 指定されたレベルの値を返す
			int param = unit.Level == level ? unit.HPWithGrown : unit.HPBase + unit.HPTable.ValueDict.DRGetValue(level);

			// The base figure is HPWithGrown when level is the unit's own level, otherwise HPBase
			// plus the HP table value for that level; DopingNumHP is then the total used to find
			// the status point, fetched through DRDataManager.Instance.TableManager rather than
			// through this instance directly.
			DRDataStatusPoint statusPoint = DRDataManager.Instance.TableManager.GetStatusPoint(DRDataStatusPoint.EKind.Hp, unit.DopingNumHP);
			if (statusPoint != null)
			{
				param = GetAllocatedParam(param, statusPoint);
			}
			return param;
		}

		/// <summary>
		/// 振った後のAttackを算出する
		/// </summary>
		public int GetAllocatedAttack(DRDataPlayerUnitInstance unit, int level)
		{
			// 指定されたレベルの値を返す
			int param = unit.Level == level ? unit.AttackWithGrown : unit.AttackBase + unit.AttackTable.ValueDict.DRGetValue(level);

			// Same steps as GetAllocatedHp, using the attack figures and DopingNumAttack.
			DRDataStatusPoint statusPoint = DRDataManager.Instance.TableManager.GetStatusPoint(DRDataStatusPoint.EKind.Attack, unit.DopingNumAttack);
			if (statusPoint != null)
			{
				param = GetAllocatedParam(param, statusPoint);
			}
			return param;
		}

		/// <summary>
		/// 振った後のRecoveryを算出する
		/// </summary>
		public int GetAllocatedRecovery(DRDataPlayerUnitInstance unit, int level)
		{
			// 指定されたレベルの値を返す
			int param = unit.Level == level ? unit.RecoveryWithGrown : unit.RecoveryBase + unit.RecoveryTable.ValueDict.DRGetValue(level);

			// Same steps as GetAllocatedHp, using the recovery figures and DopingNumRecovery.
			DRDataStatusPoint statusPoint = DRDataManager.Instance.TableManager.GetStatusPoint(DRDataStatusPoint.EKind.Recovery, unit.DopingNumRecovery);
			if (statusPoint != null)
			{
				param = GetAllocatedParam(param, statusPoint);
			}
			return param;

		}

		/// <summary>
		/// WC呼称を取得
		/// </summary>
		public DRDataTrusty GetTrusty(ETrustyRank trustyRank)
		{
			DRDataTrusty trusty = null;

			// Rows are keyed by point, so the rank is found by comparing each row's ID with the
			// enum's integer value; the last match wins and null is returned if none matches.
			foreach (var keyValue in this._tableDictTrusty)
			{
				if ((int)trustyRank == keyValue.Value.ID)
				{
					trusty = keyValue.Value;
				}
			}

			return trusty;
		}

		/// <summary>
		/// 現状のWC呼称を取得
		/// </summary>
		public DRDataTrusty GetCurrentTrusty(int currentPoint)
		{
			DRDataTrusty trusty = null;

			// Keeps the last row enumerated whose point threshold the current points reach.
			// Example: thresholds enumerated as 0, 100, 500 and currentPoint 120 give the 100 row;
			// if no threshold is reached the result stays null.
			foreach (var v in this._tableDictTrusty)
			{
				if (currentPoint >= v.Value.Point)
				{
					trusty = v.Value;
				}
			}

			return trusty;
		}

		/// <summary>
		/// 一つ先のWC呼称を取得
		/// </summary>
		public DRDataTrusty GetNextTrusty(int currentPoint)
		{
			DRDataTrusty trusty = null;

			foreach (var v in this._tableDictTrusty)
			{
				// Returns the first row whose threshold is above currentPoint; if there is none,
				// the loop ends on the last row enumerated, so at the top rank the top row comes
				// back. Example: thresholds 0, 100, 500 give 500 for currentPoint 100 and also for
				// 600.
				trusty = v.Value;
				if (currentPoint < v.Value.Point)
				{
					break;
				}
			}

			return trusty;
		}

		/// <summary>
		/// 前のWC呼称を取得
		/// </summary>
		public ETrustyRank GetPrevTrustyRank(int currentPoint)
		{
			// Steps back one rank by enum value, clamped so the lowest rank stays at 0.
			int rankIndex = (int)GetTrustyRank(currentPoint);
			rankIndex --;
			if (rankIndex < 0)
			{
				rankIndex = 0;
			}
			return (ETrustyRank)rankIndex;
		}

		/// <summary>
		/// 現状のWC呼称を取得
		/// </summary>
		public ETrustyRank GetTrustyRank(int currentPoint)
		{
			// Requires GetCurrentTrusty to return a row, as its ID is cast to the rank directly.
			DRDataTrusty trusty = GetCurrentTrusty(currentPoint);

			return (ETrustyRank)trusty.ID;
		}

		/// <summary>
		/// 限界突破固定値
		/// </summary>
		public DRDataGrowthUpLimit GetGrowthUpLimit(long id)
		{
			return this._tableDictGrowthUpLimit.DRGetValue(id);
		}

		/// <summary>
		/// WC呼称のマイルストーン
		/// </summary>
		public bool IsMatchTrustyMilestone(int previousPoint, int currentPoint)
		{
			// Zero current points never counts as a milestone, even against a threshold of 0.
			if (currentPoint == 0)
			{
				return false;
			}

			bool isMatch = false;

			foreach (var keyValue in this._tableDictTrusty)
			{
				// True when some threshold lies above previousPoint and at or below currentPoint.
				// Example: previous 90 and current 100 cross a threshold of 100; previous 100 and
				// current 120 do not.
				if (previousPoint < keyValue.Value.Point && currentPoint >= keyValue.Value.Point)
				{
					isMatch = true;
					break;
				}
			}

			return isMatch;
		}


		/// <summary>
		/// 今のボーナスポイント値
		/// </summary>
		int GetBonusValueSum(DRDataStatusPoint statusPoint)
		{
			int totalBonusValue = 0;
			// Sums BonusValue over this kind's rows in enumeration order up to and including the
			// row with the same ID, so the bonus is cumulative. Example: rows with bonus 2, 3 and
			// 5, with statusPoint being the second, give 5.
			foreach (var v in this._tableDictStatusPoint)
			{
				if (v.Key.Contains(statusPoint.Kind.ToString()))
				{
					DRDataStatusPoint point = v.Value;
					totalBonusValue += point.BonusValue;
					if (point.ID == statusPoint.ID)
					{
						break;
					}
				}
			}
			return totalBonusValue;
		}

		/// <summary>
		/// 今のボーナスポイントレート
		/// </summary>
		float GetBonusRateSum(DRDataStatusPoint statusPoint)
		{
			float totalBonusRate = 0f;
			foreach (var v in this._tableDictStatusPoint)
			{
				if (v.Key.Contains(statusPoint.Kind.ToString()))
				{
					DRDataStatusPoint point = v.Value;
					// Rows without a rate add nothing but still count toward the stop condition
					// below.
					if (point.BonusRate != null)
					{
						totalBonusRate += (float)point.BonusRate;
					}

					if (point.ID == statusPoint.ID)
					{
						break;
					}
				}
			}
			return totalBonusRate;
		}

		/// <summary>
		/// 指定した素材で指定したターゲットに進化できるかチェックする
		/// </summary>
		public bool CheckTargetMaterialUnit(long MaterialUnitId, long TargetUnitId, EElement TargetElement, EClass TargetClass)
		{
			// A material with no rows has no restriction, so it falls through to true at the end.
			if (this._tableDictTargetMaterialUnit.ContainsKey(MaterialUnitId))
			{
				foreach (var MaterialUnits in this._tableDictTargetMaterialUnit[MaterialUnitId])
				{
					// A row with a target base unit id matches on that id alone and ignores its
					// element and class lists.
					if (MaterialUnits.TargetBaseUnitId != null)
					{
						if (MaterialUnits.TargetBaseUnitId == TargetUnitId)
						{
							return true;
						}
					}
					else
					{
						// Each non-null list is one condition, and every condition must hit.
						// Example: a row with an element list and no class list gives cond 1, and
						// matches when TargetElement is in that list. A row with neither list and
						// no id never matches.
						int cond = 0;
						int hit = 0;
						if (MaterialUnits.TargetElement != null)
						{
							cond++;
							if (MaterialUnits.TargetElement.Contains(TargetElement))
							{
								hit++;
							}
						}
						if (MaterialUnits.TargetClass != null)
						{
							cond++;
							if (MaterialUnits.TargetClass.Contains(TargetClass))
							{
								hit++;
							}
						}
						if (cond > 0 && cond == hit)
						{
							return true;
						}
					}
				}
				// The material has rows but none of them matched.
				return false;
			}
			return true;
		}
		#endregion

		#region Private Method

		/// <summary>
		/// DBからレベルアップ成長テーブル取得
		/// </summary>
		private void InitializeFromDBLevelUp()
		{
			this._tableDictLevelUp.Clear();
			DRDataLevelUp.LoadFromDB(ref this._tableDictLevelUp);
		}

		/// <summary>
		/// DBから経験値成長テーブル取得
		/// </summary>
		private void InitializeFromDBExpTables()
		{
			this._tableDictExp.Clear();
			// The shared growth loader takes the table name and the column that supplies the type
			// key.
			DRDataGrowthUpTable.LoadFromDB(ref this._tableDictExp, "growth_up_exps", "growth_up_exp_type");
		}

		/// <summary>
		/// DBからHP成長テーブル取得
		/// </summary>
		private void InitializeFromDBHPTables()
		{
			this._tableDictHP.Clear();
			DRDataGrowthUpTable.LoadFromDB(ref this._tableDictHP, "growth_up_hps", "growth_up_hp_type");
		}

		/// <summary>
		/// DBから攻撃力成長テーブル取得
		/// </summary>
		private void InitializeFromDBAttackTables()
		{
			this._tableDictAttack.Clear();
			DRDataGrowthUpTable.LoadFromDB(ref this._tableDictAttack, "growth_up_attacks", "growth_up_attack_type");
		}

		/// <summary>
		/// DBから回復力成長テーブル取得
		/// </summary>
		private void InitializeFromDBRecoveryTables()
		{
			this._tableDictRecovery.Clear();
			DRDataGrowthUpTable.LoadFromDB(ref this._tableDictRecovery, "growth_up_recovery_capacities", "growth_up_recovery_capacity_type");
		}

		/// <summary>
		/// DBから合成経験値成長テーブル取得
		/// </summary>
		private void InitializeFromDBCombineExpTables()
		{
			this._tableDictCombineExp.Clear();
			DRDataGrowthUpTable.LoadFromDB(ref this._tableDictCombineExp, "growth_up_composition_exps", "growth_up_composition_exp_type");
		}

		/// <summary>
		/// DBから売却金額成長テーブル取得
		/// </summary>
		private void InitializeFromDBPriceTables()
		{
			this._tableDictPrice.Clear();
			DRDataGrowthUpTable.LoadFromDB(ref this._tableDictPrice, "growth_up_prices", "growth_up_price_type");
		}

		/// <summary>
		/// DBから合成費用成長テーブル取得
		/// </summary>
		private void InitializeFromDBCombineGoldTables()
		{
			this._tableDictCombineGold.Clear();
			DRDataGrowthUpTable.LoadFromDB(ref this._tableDictCombineGold, "growth_up_composition_golds", "growth_up_composition_gold_type");
		}

		/// <summary>
		/// DBから進化テーブル取得
		/// </summary>
		private void InitializeFromDBEvolutionTables()
		{
			this._tableDictEvolution.Clear();
			DRDataEvolutionTable.LoadFromDB(ref this._tableDictEvolution);
		}

		/// <summary>
		/// DBからサポートユニットスロットレベルテーブル取得
		/// </summary>
		private void InitializeFromDBSupportSlotLevelUp()
		{
			this._tableDictSupportSlotLevelUp.Clear();
			DRDataSupportSlotLevelUp.LoadFromDB(ref this._tableDictSupportSlotLevelUp);
		}

		/// <summary>
		/// 覚醒能力テーブルからの情報取得
		/// </summary>
		private void InitializeFromDBArousalAbilities()
		{
			this._tableDictArousalAbility.Clear();
			DRDataArousalAbility.LoadFromDB(ref this._tableDictArousalAbility);
		}

		/// <summary>
		/// DBから強化情報取得
		/// </summary>
		private void InitializeFromDBTrusty()
		{
			this._tableDictTrusty.Clear();
			DRDataTrusty.LoadFromDB(ref this._tableDictTrusty);
		}

		/// <summary>
		/// DBからステータス振りわけポイント取得
		/// </summary>
		private void InitializeFromDBStatusPoint()
		{
			this._tableDictStatusPoint.Clear();
			DRDataStatusPoint.LoadFromDB(ref this._tableDictStatusPoint);
		}

		/// <summary>
		/// DBから成長限界値取得
		/// </summary>
		private void InitializeFromDBGrowthUpLimit()
		{
			this._tableDictGrowthUpLimit.Clear();
			DRDataGrowthUpLimit.LoadFromDB(ref this._tableDictGrowthUpLimit);
		}

		/// <summary>
		/// DBからターゲット素材ユニット取得
		/// </summary>
		private void InitializeFromDBTargetMaterialUnit()
		{
			this._tableDictTargetMaterialUnit.Clear();
			DRDataTargetMaterialUnit.LoadFromDB(ref this._tableDictTargetMaterialUnit);
		}
		#endregion

	}

}
