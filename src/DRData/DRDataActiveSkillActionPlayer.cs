/*
 * Builds player active-skill action records from the unit_skills table. LoadFromDB reads each id
 * and kind with SELECT_TYPE, CreateInstance picks the subclass for that kind, and InitializeFromDB
 * fills the fields. Each subclass calls the base InitializeFromDB first, then runs its own query
 * on the same row. Every query shares ADRDatabaseInitializedData.CommandStatementBuilder, so each
 * one clears it and turns it into a string before the next query reuses it. LinkDataReferences
 * must follow InitializeFromDB, because it resolves the skill ids read there into ActiveSkillList;
 * the id loader calls it, but the bulk loader doesn't.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DRData
{
	/// <summary>
	/// プレイヤーのアクティブスキルアクション系データ.
	/// </summary>
	public abstract class DRDataActiveSkillActionPlayer : DRDataActiveSkillAction
	{
		/// <summary>撒き先サブユニット情報.</summary>
		public class SubUnit
		{
			/// <summary>
			/// BaseUnitId, Angle, the three positions and the two move times are stored as given,
			/// and SetSubUnits has already scaled them from thousandths.
			/// </summary>
			public Int64 BaseUnitId;
			public float Angle;
			public Vector3 StartPos;
			public Vector3 DstPos;
			public Vector3 EndPos;
			public float FirstMoveTime;
			public float FinalMoveTime;
			/// <summary>
			/// The distance, speed and direction fields are derived once in the constructor, so
			/// later changes to StartPos, DstPos or EndPos don't update them.
			/// </summary>
			public float FirstDistance;
			public float FinalDistance;
			public float FirstSpeed;
			public float FinalSpeed;
			public Vector3 FirstDirection;
			public Vector3 FinalDirection;

			public SubUnit(
				Int64 baseUnitId,
				float angle,
				Vector3 startPos,
				Vector3 dstPos,
				Vector3 endPos,
				float firstMoveTime,
				float finalMoveTime)
			{
				BaseUnitId = baseUnitId;
				Angle = angle;
				StartPos = startPos;
				DstPos = dstPos;
				EndPos = endPos;
				FirstMoveTime = firstMoveTime;
				FinalMoveTime = finalMoveTime;
				// Example: StartPos (0,0,0), DstPos (3,4,0) and FirstMoveTime 0.5 give
				// FirstDistance 5, FirstSpeed 10 and FirstDirection (0.6,0.8,0). A move time of 0
				// makes the float speed infinite, or NaN when the distance is also 0. A
				// zero-length leg gives a zero direction vector.
				FirstDistance = Vector3.Distance(DstPos, StartPos);
				FinalDistance = Vector3.Distance(EndPos, DstPos);
				FirstSpeed = FirstDistance / FirstMoveTime;
				FinalSpeed = FinalDistance / FinalMoveTime;
				FirstDirection = (DstPos - StartPos).normalized;
				FinalDirection = (EndPos - DstPos).normalized;
			}
		}

		/// <summary>撒き先情報.</summary>
		public List<SubUnit> SubUnits = new List<SubUnit>();

		/// <summary>説明文.</summary>
		public String Description { get; private set; }

		/// <summary>
		/// CreateInstance reads the columns by index, so they must stay in the order id, kind. The
		/// trailing space lets LoadFromDB(id) append its WHERE clause directly.
		/// </summary>
		private const string SELECT_TYPE
		= "SELECT id , kind FROM unit_skills ";

		/// <summary>コンストラクタ.</summary>
		public DRDataActiveSkillActionPlayer(Int64 id) : base(id)
		{
		}

		/// <summary>アクティブスキルアクションプレイヤーのスキルタイプ.</summary>
		public EPlayerSkillType Type { get; private set; }

		/// <summary>使用アクティブスキル.</summary>
		public List<DRDataActiveSkillActionPlayer> ActiveSkillList { get; private set; }
		/// <summary>軽減種別.</summary>
		public int DamageResistanceKind { get; private set; }

		/// <summary>エフェクトの属性.</summary>
		public EDamageElementType HitDamageEffectType { get; private set; }

		/// <summary>隙によるダメージが入らないかどうか.</summary>
		public bool IsInvalidEnemyReact { get; private set; }

		/// <summary>
		/// DBから初期化・読み出しを行う.
		/// </summary>
		static public void
		LoadFromDB(ref DRDataDictionary<Int64, DRDataActiveSkillActionPlayer>
		           _activeSkillActionPlayerDict)
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

			// A row that fails is logged and skipped; an exception outside a row stops the load
			// and is logged.
			try
			{
				using (SqliteDataReader	reader
				       = databaseManager.ExecuteQuery(SELECT_TYPE))
				{
					// An empty result leaves the dictionary unchanged.
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							try
							{
								// CreateInstance returns null for an unlisted kind; such a row is
								// logged and skipped.
								DRDataActiveSkillActionPlayer instance
								= CreateInstance(reader);
								if (instance == null)
								{
									Debug.LogWarning("Unlisted skill kind, id " + reader.GetInt64(0));
									continue;
								}
								// InitializeFromDB runs more queries while this reader is still
								// open on the id list.
								instance.InitializeFromDB();
								// Add is used rather than an indexer, so a duplicate id throws;
								// that row is logged and skipped.
								_activeSkillActionPlayerDict.Add
								(instance.ID, instance);
							}
							catch (Exception e)
							{
								Debug.LogException(e);
							}
						}
					}
					else
					{
						// Error
					}
				}
			}
			catch (Exception e)
			{
				// 例外.
				Debug.LogException(e);
			}
		}

		/// <summary>
		/// IDからDBから初期化・読み出しを行う.
		/// </summary>
		static public DRDataActiveSkillActionPlayer
		LoadFromDB(Int64 id)
		{
			// Returns null when no row matches the id. If CreateInstance yields null, the next
			// call throws and the catch swallows it, so null is returned. An exception after
			// creation returns the partly filled instance.
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			DRDataActiveSkillActionPlayer	dataInstance = null;

			try
			{
				// ToString takes the finished query from the shared builder before
				// InitializeFromDB clears it and reuses it.
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.
				Append(SELECT_TYPE);
				ADRDatabaseInitializedData.CommandStatementBuilder.
				AppendFormat("WHERE id = {0} ", id);

				using (SqliteDataReader	reader
				       = databaseManager.ExecuteQuery
				         (ADRDatabaseInitializedData.CommandStatementBuilder.
				          ToString()))
				{
					if (reader.HasRows)
					{
						// Only the first matching row is read.
						reader.Read();
						dataInstance = CreateInstance(reader);
						dataInstance.InitializeFromDB();
						dataInstance.LinkDataReferences();
					}
					else
					{
						// Error
					}
				}
			}
			catch (Exception)
			{
				// 例外.
			}

			return dataInstance;
		}

		/// <summary>
		/// Column 0 is read as the id and column 1 as the kind, so the reader must sit on a row
		/// shaped by SELECT_TYPE. Each listed kind maps to one subclass, and Recover maps to the
		/// Heal class. A kind with no case falls out of the switch, and the method returns null.
		/// </summary>
		static DRDataActiveSkillActionPlayer
		CreateInstance(SqliteDataReader reader)
		{
			int readCount = 0;

			Int64 id = reader.GetInt64(readCount);
			++readCount;
			EPlayerSkillType skillType
			= (EPlayerSkillType)reader.GetInt32(readCount);
			++readCount;

			DRDataActiveSkillActionPlayer	instance = null;
			switch (skillType)
			{
			case EPlayerSkillType.Damage:
				instance = new DRDataActiveSkillActionPlayerDamage(id);
				break;

			case EPlayerSkillType.Delay:
				instance = new DRDataActiveSkillActionPlayerDelay(id);
				break;

			case EPlayerSkillType.Recover:
				instance = new DRDataActiveSkillActionPlayerHeal(id);
				break;

			case EPlayerSkillType.Shield:
				instance = new DRDataActiveSkillActionPlayerShield(id);
				break;

			case EPlayerSkillType.ShotChange:
				instance = new DRDataActiveSkillActionPlayerShotChange(id);
				break;

			case EPlayerSkillType.RecoverShotTime:
				instance
				= new DRDataActiveSkillActionPlayerRecoverShotTime(id);
				break;

			case EPlayerSkillType.BreakSkillTime:
				instance
				= new DRDataActiveSkillActionPlayerBreakSkillTime(id);
				break;

			case EPlayerSkillType.ChargeSkill:
				instance = new DRDataActiveSkillActionPlayerChargeSkill(id);
				break;

			case EPlayerSkillType.ReinforceAttack:
				instance
				= new DRDataActiveSkillActionPlayerReinforceAttack(id);
				break;

			case EPlayerSkillType.ReducedDefenseHalf:
				instance
				= new DRDataActiveSkillActionPlayerReducedDefenseHalf(id);
				break;

			case EPlayerSkillType.ShotConversion:
				instance
				= new DRDataActiveSkillActionPlayerShotConversion(id);
				break;

			case EPlayerSkillType.Combo:
				instance = new DRDataActiveSkillActionPlayerCombo(id);
				break;

			case EPlayerSkillType.FlyingAttack:
				instance = new DRDataActiveSkillActionPlayerFlyingAttack(id);
				break;

			case EPlayerSkillType.Steal:
				instance = new DRDataActiveSkillActionPlayerSteal(id);
				break;

			case EPlayerSkillType.Random:
				instance = new DRDataActiveSkillActionPlayerRandom(id);
				break;

			case EPlayerSkillType.Unbind:
				instance = new DRDataActiveSkillActionPlayerUnbind(id);
				break;

			case EPlayerSkillType.UnbindTime:
				instance = new DRDataActiveSkillActionPlayerUnbindTime(id);
				break;

			case EPlayerSkillType.Unison:
				instance = new DRDataActiveSkillActionPlayerUnison(id);
				break;

			case EPlayerSkillType.BarrierBreak:
				instance = new DRDataActiveSkillActionPlayerBarrierBreak(id);
				break;

			case EPlayerSkillType.CancelIncreaseWaitTime:
				instance =
				new DRDataActiveSkillActionPlayerCancelIncreaseWaitTime(id);
				break;

			case EPlayerSkillType.CancelSlowPlayer:
				instance =
				new DRDataActiveSkillActionPlayerCancelSlowPlayer(id);
				break;

			case EPlayerSkillType.CancelDecreaseShotChangeTime:
				instance =
				new DRDataActiveSkillActionPlayerCancelDecreaseShotChangeTime(id);
				break;

			case EPlayerSkillType.LeaderHelperExtraAction:
				instance =
				new DRDataActiveSkillActionPlayerLeaderHelperExtraAction(id);
				break;

			case EPlayerSkillType.ElementCounterShield:
				instance =
				new DRDataActiveSkillActionPlayerElementCounterShield(id);
				break;

			case EPlayerSkillType.InstantDeath:
				instance =
				new DRDataActiveSkillActionPlayerInstantDeath(id);
				break;
			}

			return instance;
		}

		/// <summary>
		/// The base fields are filled first. The columns of this row are then read by position, so
		/// the SELECT column order must match the readCount sequence.
		/// </summary>
		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

			try
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.
				Append("SELECT description , kind , skill_effect , skill_motion , damage_resistance_kind , " +
				       "unit_skill_ids , invalid_enemy_react , hit_effect , params ");
				ADRDatabaseInitializedData.CommandStatementBuilder.
				Append("FROM unit_skills WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.
				Append(ID);

				SqliteDataReader reader = databaseManager.ExecuteQuery
				                          (ADRDatabaseInitializedData.
				                           CommandStatementBuilder.ToString());

				if (reader.HasRows)
				{
					int readCount = 0;

					reader.Read();
					Description = reader.IsDBNull(readCount) ? null : reader.GetString(readCount);
					readCount++;
					// Type is read again from kind, so it matches the subclass that CreateInstance
					// chose.
					Type = (EPlayerSkillType)reader.GetInt32(readCount);
					readCount++;
					EffectID = reader.GetInt32(readCount);
					readCount++;
					Motion = (ESkillMotion)reader.GetInt32(readCount);
					readCount++;
					// Nullable columns fall back to 0, null, false or EDamageElementType.None.
					// kind, skill_effect and skill_motion have no null check, so a null in one of
					// them throws, and the catch leaves the later fields unset.
					DamageResistanceKind = reader.IsDBNull(readCount) ? 0 : reader.GetInt32(readCount);
					readCount++;
					// _activeSkillIDArray keeps the raw ids until LinkDataReferences resolves
					// them.
					_activeSkillIDArray = reader.IsDBNull(readCount) ? null : DRUtility.Data.StringCSVToLongArray(reader.GetString(readCount));
					readCount++;
					IsInvalidEnemyReact = reader.IsDBNull(readCount) ? false : DRUtility.Data.DBIntegerToBool(reader.GetInt32(readCount));
					readCount++;
					HitDamageEffectType = (EDamageElementType)(reader.IsDBNull(readCount) ? (int)EDamageElementType.None : reader.GetInt32(readCount));
					readCount++;
					string	paramString = reader.IsDBNull(readCount) ? null : reader.GetString(readCount);
					readCount++;

					IDictionary<string, object> paramDict =
					MiniJSON.Json.Deserialize(paramString) as IDictionary<string, object>;
					// SubUnits is only ever appended to, so each further call to InitializeFromDB
					// adds the entries again.
					this.SetSubUnits(paramDict);
				}
				else
				{
					// Error
				}
				reader.Dispose();
			}
			catch (Exception)
			{
				// 例外.
			}
		}

		/// <summary>
		/// Each id is looked up in order through the skill manager, so the list reflects what that
		/// manager holds at the time of the call. A null column keeps ActiveSkillList null, and an
		/// empty id array gives an empty list.
		/// </summary>
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
			if (_activeSkillIDArray == null)
			{
				ActiveSkillList = null;
			}
			else
			{
				ActiveSkillList = new List<DRDataActiveSkillActionPlayer>();
				for (
				  int i = _activeSkillIDArray.Length, cnt = 0;
				  cnt < i;
				  cnt++
				)
				{
					ActiveSkillList.Add(DRDataManager.Instance.SkillManager.
					                    GetPlayerActiveSkillAction(_activeSkillIDArray[cnt]));
				}
			}
		}

		/// <summary>ショット変更カテゴリに該当している.</summary>
		public bool IsShotChangeCategory()
		{
			// ShotChange, FlyingAttack and Unison count as this category; any other type returns
			// false.
			return ((this.Type == EPlayerSkillType.ShotChange) ||
			        (this.Type == EPlayerSkillType.FlyingAttack) ||
			        (this.Type == EPlayerSkillType.Unison));
		}

		/// <summary>アクティブスキル内にチャージスキルが含んでいる.</summary>
		public bool ContainsChargeSkill()
		{
			// Only the direct entries of ActiveSkillList are checked, not their own lists. The
			// result is false before LinkDataReferences has run and when no ids were read.
			return ActiveSkillList == null ? false : ActiveSkillList.Exists(skill => skill.Type == EPlayerSkillType.ChargeSkill);
		}

		/// <summary>
		/// An entry missing any of the six keys, or with position lists not of length 3 or a times
		/// list not of length 2, is skipped. A value of another shape makes a cast or float.Parse
		/// throw, which ends the loop inside InitializeFromDB's catch; entries already added stay.
		/// </summary>
		private void SetSubUnits(IDictionary<string, object> paras)
		{
			if (paras == null || !paras.ContainsKey("subunits"))
			{
				return;
			}
			IList subUnitsList = (IList)paras["subunits"];
			foreach (IDictionary<string, object> subUnitDict in subUnitsList)
			{
				Boolean hasBaseUnitId = subUnitDict.ContainsKey("base_unit_id");
				Boolean hasAngle = subUnitDict.ContainsKey("angle");
				Boolean hasStartPos = subUnitDict.ContainsKey("start");
				Boolean hasDstPos = subUnitDict.ContainsKey("dst");
				Boolean hasEndPos = subUnitDict.ContainsKey("end");
				Boolean hasTimes = subUnitDict.ContainsKey("times");
				if (!hasBaseUnitId || !hasAngle
				    || !hasStartPos || !hasDstPos || !hasEndPos || !hasTimes)
				{
					continue;
				}
				// The cast needs the JSON value to be a boxed Int64, which MiniJSON gives for
				// whole numbers, so a fractional value fails here.
				Int64 baseUnitId = (Int64)subUnitDict["base_unit_id"];
				// Stored values are thousandths. An angle of 270000 becomes 270 - 180 = 90, and a
				// start of [1500, 0, -2000] becomes (1.5, 0, -2).
				float angle = (float.Parse(subUnitDict["angle"].ToString())) / 1000f - 180f;
				IList startPosList = (IList)subUnitDict["start"];
				if (startPosList.Count != 3)
				{
					continue;
				}
				Vector3 startPos = new Vector3((float.Parse(startPosList[0].ToString())) / 1000f, (float.Parse(startPosList[1].ToString())) / 1000f, (float.Parse(startPosList[2].ToString())) / 1000f);
				IList dstPosList = (IList)subUnitDict["dst"];
				if (dstPosList.Count != 3)
				{
					continue;
				}
				Vector3 dstPos = new Vector3((float.Parse(dstPosList[0].ToString())) / 1000f, (float.Parse(dstPosList[1].ToString())) / 1000f, (float.Parse(dstPosList[2].ToString())) / 1000f);
				IList endPosList = (IList)subUnitDict["end"];
				if (endPosList.Count != 3)
				{
					continue;
				}
				Vector3 endPos = new Vector3((float.Parse(endPosList[0].ToString())) / 1000f, (float.Parse(endPosList[1].ToString())) / 1000f, (float.Parse(endPosList[2].ToString())) / 1000f);
				IList timesList = (IList)subUnitDict["times"];
				if (timesList.Count != 2)
				{
					continue;
				}
				// times [500, 250] give a first move time of 0.5 and a final one of 0.25.
				float firstMoveTime = (float.Parse(timesList[0].ToString())) / 1000f;
				float finalMoveTime = (float.Parse(timesList[1].ToString())) / 1000f;
				SubUnits.Add(new SubUnit(baseUnitId, angle, startPos, dstPos, endPos, firstMoveTime, finalMoveTime));
			}
		}

		/// <summary>
		/// InitializeFromDB writes this field, and only LinkDataReferences reads it.
		/// </summary>
		Int64[] _activeSkillIDArray;
	}
}
