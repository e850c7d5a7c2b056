/*
 * Represents a quest event from quest_events. It holds correction values keyed by EQuestEventType,
 * the quest groups the event applies to, and the time condition set that governs when it runs.
 * LoadFromDB reads each row, puts every non-null correction column into a Hashtable, and parses
 * the comma-separated quest_group_ids into a list of IDs. The quest groups and the time condition
 * set are resolved together in LinkDataReferences, triggered by the first read of either lazy
 * property. Whether the event counts as new is decided by the quest manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DRData
{
	/// <summary>
	/// クエストイベントデータ.
	/// </summary>
	public class DRDataQuestEvent : ADRDatabaseInitializedData
	{
		/// <summary>
		/// クエストグループ群.
		/// </summary>
		/// <value>The quest group.</value>
		public List<DRDataQuestGroup> QuestGroupList
		{
			get
			{
				if (this._questGroupList == null)
				{
					this.LinkDataReferences();
				}
				return this._questGroupList;
			}
		}

		private List<DRDataQuestGroup> _questGroupList;

		public List<Int64> QuestGroupIDList { get; private set; }

		/// <summary>
		/// 補正内容.
		/// </summary>
		/// <value>The effects.</value>
		public Hashtable Effects { get; private set; }

		/// <summary>
		/// 開催時条件.
		/// </summary>
		/// <value>The time condition group set.</value>
		public DRDataTimeConditionGroupSet TimeConditionGroupSet
		{
			get
			{
				// Linking here also rebuilds the quest group list.
				if (this._timeConditionGroupSet == null)
				{
					this.LinkDataReferences();
				}
				return this._timeConditionGroupSet;
			}
		}

		private DRDataTimeConditionGroupSet _timeConditionGroupSet;
		private Int64? _timeConditionSetID;

		/// <summary>
		/// 新着かどうか
		/// </summary>
		/// <value><c>true</c> if is new; otherwise, <c>false</c>.</value>
		public bool IsNew
		{
			get
			{
				return DRDataManager.Instance.QuestManager.GetQuestEventIsNew(this);
			}
		}

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public DRDataQuestEvent(Int64 id, Hashtable effects, Int64 timeConditionSetID, List<Int64> questGroupIDs)
			: base(id)
		{
			this.Effects = effects;
			// The constructor takes a non-nullable ID, so the nullable field always has a value
			// when LinkDataReferences reads .Value.
			this._timeConditionSetID = timeConditionSetID;
			this.QuestGroupIDList = questGroupIDs;
		}

		private const string SELECT_ALL = "SELECT"
				+ " id"
				+ " , correction_drop_rate"
				+ " , correction_stamina"
				+ " , correction_gold"
				+ " , correction_exp"
				+ " , quest_group_ids"
				+ " , time_condition_set_id"
				+ " , correction_drop_treasure_rate"
				+ " FROM quest_events ";

		public override void InitializeFromDB()
		{
		}

		public override void LinkDataReferences()
		{
			var dataMgr = DRDataManager.Instance;
			var qMgr = dataMgr.QuestManager;
			// Replaces the group list on each call, keeping the order of QuestGroupIDList.
			this._questGroupList = new List<DRDataQuestGroup>();
			for (int i = 0; i < this.QuestGroupIDList.Count; ++i)
			{
				this._questGroupList.Add(qMgr.GetQuestGroup(this.QuestGroupIDList[i]));
			}
			this._timeConditionGroupSet = dataMgr.MiscManager.GetTimeConditionGroupSet(this._timeConditionSetID.Value);
		}

		public static void LoadFromDB(ref DRDataDictionary<Int64, DRDataQuestEvent> questEventDict)
		{
			var databaseMgr = DRDatabaseManager.Instance;

			var sql = SELECT_ALL;

			try
			{
				using (var reader = databaseMgr.ExecuteQuery(sql))
				{
					if (reader.HasRows == true)
					{
						while (reader.Read() == true)
						{
							var itr = 0;

							var id = reader.GetInt64(itr); ++itr;

							// DBIntegerToFloat converts the stored integer. A null column becomes
							// a null float and adds no entry to Effects.
							var correctionDropRate = reader.IsDBNull(itr) == true
									? default(float?) : (DRUtility.Data.DBIntegerToFloat(reader.GetInt32(itr))); ++itr;
							var correctionStamina = reader.IsDBNull(itr) == true
									? default(float?) : (DRUtility.Data.DBIntegerToFloat(reader.GetInt32(itr))); ++itr;
							var correctionGold = reader.IsDBNull(itr) == true
								? default(float?) : (DRUtility.Data.DBIntegerToFloat(reader.GetInt32(itr))); ++itr;
							var correctionEXP = reader.IsDBNull(itr) == true
								? default(float?) : (DRUtility.Data.DBIntegerToFloat(reader.GetInt32(itr))); ++itr;
							var questGroupIDsCsv = reader.IsDBNull(itr) == true
									? null : reader.GetString(itr); ++itr;
							// Read without a null check, unlike the correction columns around it.
							var timeConditionSetID = reader.GetInt64(itr); ++itr;

							// correction_drop_treasure_rate is the last SELECT column, so it is
							// read after time_condition_set_id. The indexes must track the SELECT
							// order.
							var correctionDropTreasureRate = reader.IsDBNull(itr) == true
									? default(float?) : (DRUtility.Data.DBIntegerToFloat(reader.GetInt32(itr))); ++itr;

							// Only corrections that are present are stored, as boxed floats, so a
							// missing key means the event applies no correction of that type. For
							// example, with the drop and gold columns set and the others null, the
							// table gets two entries: Drop and Gold.
							var effects = new Hashtable();
							var effectType = EQuestEventType.Drop;
							var effectValue = 0f;
							if (correctionDropRate.HasValue == true)
							{
								effectType = EQuestEventType.Drop;
								effectValue = correctionDropRate.Value;
								effects[effectType] = effectValue;
							}
							if (correctionStamina.HasValue == true)
							{
								effectType = EQuestEventType.Stamina;
								effectValue = correctionStamina.Value;
								effects[effectType] = effectValue;
							}
							if (correctionGold.HasValue == true)
							{
								effectType = EQuestEventType.Gold;
								effectValue = correctionGold.Value;
								effects[effectType] = effectValue;
							}
							if (correctionEXP.HasValue == true)
							{
								effectType = EQuestEventType.Exp;
								effectValue = correctionEXP.Value;
								effects[effectType] = effectValue;
							}
							if (correctionDropTreasureRate.HasValue == true)
							{
								effectType = EQuestEventType.Treasure;
								effectValue = correctionDropTreasureRate.Value;
								effects[effectType] = effectValue;
							}

							// Each CSV element must parse as Int64. A non-numeric entry throws,
							// the exception is logged, and loading stops with the events added so
							// far kept.
							var questGroupIdStringArray = DRUtility.Data.DBCsvToStringArray(questGroupIDsCsv);
							var questGroupIDArray = new List<long>();
							for (int i = 0; i < questGroupIdStringArray.Length; ++i)
							{
								questGroupIDArray.Add(Int64.Parse(questGroupIdStringArray[i]));
							}

							var questEvent = new DRDataQuestEvent(id, effects, timeConditionSetID, questGroupIDArray);
							questEventDict.Add(questEvent.ID, questEvent);
						}
					}
					else
					{
						// NOP
					}
				}
			}
			catch (Exception e)
			{
				// ERROR
				DRDataDebug.LogException(e);
			}
		}
	}
}
