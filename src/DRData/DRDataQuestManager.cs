//==========================================================================
// Class     : クエストマネージャ
//
// Group setの仕様
//   必ずDB記述順に読み込むとこと。
//   DBクエリに order by をつけること。(RunQueryWithParameterSQL (…, "ORDER BY id"))
//   
//==========================================================================
using System;
using System.Collections.Generic;
using UnityEngine;
using Mono.Data.Sqlite;
using System.Linq;

namespace DRData
{
	/// <summary>
	/// Keeps the quest data in dictionaries keyed by id: categories, groups, quests, their user
	/// status rows, rewards, conditions, routes, waves and battle data. A full load runs
	/// InitializeFromDB and then LinkDataReferences. LinkDataReferences only walks what the loaders
	/// have already put into the dictionaries, so it must run after them. The tutorial uses the
	/// TutorialInitializeFromDB and TutorialLinkDataReferences pair for a smaller set. ReplaceData
	/// and UpdateRecord write to the database first and then refresh the matching objects in
	/// memory.
	/// </summary>
	public class DRDataQuestManager : IDRDatabaseInitialized , IDRDatabaseInitializedManager
	{
		// ============================================================
		// constructors.
		// ============================================================

		// ============================================================
		// calculated properties.
		// ============================================================
		/// <summary>
		/// すべてのクエストカテゴリのディクショナリを取得する。
		/// </summary>
		public DRDataDictionary<long, DRDataQuestCategory> QuestCategoryDict
		{
			get { return _questCategoryDict; }
		}

		/// <summary>
		/// すべてのクエストグループのディクショナリを取得する。
		/// </summary>
		public DRDataDictionary<long, DRDataQuestGroup> QuestGroupDict
		{
			get { return _questGroupDict; }
		}

		/// <summary>
		/// プレイヤーの現在のクエスト情報を取得する。
		/// </summary>
		public DRDataQuestChain PlayerCurrentQuest
		{
			// Stays null until one of the UpdatePlayerCurrentQuest overloads runs. Each call
			// replaces it with a new chain built from the quest's group, the quest and a route.
			get;
			private set;
		}

		/// <summary>
		/// すべてのクエストイベントのディクショナリを取得する。
		/// </summary>
		public DRDataDictionary<long, DRDataQuestEvent> QuestEventDict
		{
			get { return _questEventDict; }
		}

		/// <summary>
		/// プレイヤーの現在のサブクエスト情報を取得する。
		/// </summary>
		public long PlayerSubQuestID
		{
			get;
			private set;
		}

		/// <summary>
		/// Set only by UpdateDailyQuestClearHistory, which stores a fresh list copied from the
		/// given array. The value is null until that method has run once.
		/// </summary>
		public List<long> ClearedDailyQuestIDs
		{
			get;
			private set;
		}

		/// <summary>
		/// Filled the same way as ClearedDailyQuestIDs. A null array from the caller becomes an
		/// empty list, not null.
		/// </summary>
		public List<long> NotClearedDailyQuestIDs
		{
			get;
			private set;
		}

		/// <summary>
		/// Holds the timestamp given to UpdateDailyQuestClearHistory. When that timestamp is null,
		/// it holds the server time of the call instead.
		/// </summary>
		public DateTime LastUpdateDailyQuestStatus
		{
			get;
			private set;
		}
		// ============================================================
		// methods.
		// ============================================================
		/// <summary>
		/// クエストカテゴリデータIDからクエストカテゴリのデータを取得する。
		/// </summary>
		/// <param name="id">指定するクエストカテゴリデータID</param>
		/// <returns>指定したクエストカテゴリのデータを戻す。</returns>
		public DRDataQuestCategory GetQuestCategory(long id)
		{
			// The second argument of DRGetValue is the warning flag, as
			// GetQuestClearConditionReward shows by passing its logWarning straight through.
			// Master data lookups like this one pass true, so a missing id is logged.
			return _questCategoryDict.DRGetValue(id, true);
		}

		/// <summary>
		/// クエストグループデータIDからクエストグループのデータを取得する。
		/// </summary>
		/// <param name="id">指定するクエストグループデータID</param>
		/// <returns>指定したクエストグループのデータを戻す。</returns>
		public DRDataQuestGroup GetQuestGroup(long id)
		{
			return _questGroupDict.DRGetValue(id, true);
		}

		/// <summary>
		/// クエストグループ状態IDからクエストグループ状態のデータを取得する。
		/// </summary>
		/// <param name="id">指定するクエストグループデータID</param>
		/// <returns>指定したクエストグループのデータを戻す。</returns>
		public DRDataQuestGroupStatus GetQuestGroupStatus(long id)
		{
			// Passes false because a missing user status is expected. ResetQuestGroupStatus relies
			// on the null result to create the status on first sight.
			return _questGroupStatusDict.DRGetValue(id, false);
		}

		/// <summary>
		/// クエストデータIDからクエストのデータを取得する。
		/// </summary>
		/// <param name="id">指定するクエストデータID</param>
		/// <returns>指定したクエストのデータを戻す。</returns>
		public DRDataQuest GetQuest(long id)
		{
			// Master quest lookup with warning. UpdatePlayerCurrentQuest(questId, routeId) reads
			// _questDict directly without a warning instead.
			return _questDict.DRGetValue(id, true);
		}

		/// <summary>
		/// クエストの状態情報を取得する(user_quest_id)
		/// </summary>
		/// <param name="id">複合IDの方</param>
		/// <returns></returns>
		public DRDataQuestStatus GetQuestStatus(long id)
		{
			// The id is the user_quests row id, not the quest id. It passes false because
			// ResetQuestStatus treats a miss as a new row to create.
			return _questStatusDict.DRGetValue(id, false);
		}
		
		/// <summary>
		/// クエストイベントデータIDからクエストイベントのデータを取得する。
		/// </summary>
		/// <param name="id">指定するクエストイベントデータID</param>
		/// <returns></returns>
		public DRDataQuestEvent GetQuestEvent( long id )
		{
			return _questEventDict.DRGetValue( id, true );
		}

		/// <summary>
		/// クエストグループ特別評価値情報料付けデーブルデータを取得する。
		/// データが無い場合は、データベースから生成する。
		/// </summary>
		/// <returns>クエストグループ特別評価値情報料付けデーブルデータ</returns>
		public DRDataQuestGroupSpecialPointTable GetQuestGroupSpecialPointTable(long id)
		{
			// Lazy cache: the first request for an id loads the row from the database, links it
			// and stores it. Only a non-null result is stored, so an id with no row is looked up
			// in the database again on every call.
			if (!_questGroupSpecialPointTableDict.ContainsKey(id))
			{
				DRDataQuestGroupSpecialPointTable data = DRDataQuestGroupSpecialPointTable.LoadFromDB(id);

				if (data != null)
				{
					data.LinkDataReferences();
					_questGroupSpecialPointTableDict.Add(id, data);
				}
				return data;
			}
			else
			{
				// Entries come back as cached. ReplaceData refreshes them in place through
				// ResetQuestGroupSpecialPoint rather than replacing them.
				return _questGroupSpecialPointTableDict[id];
			}
		}

		/// <summary>
		/// クエストグループ特別評価値状態情報を取得する。
		/// </summary>
		/// <returns>クエストグループ特別評価値状態情報</returns>
		public DRDataQuestGroupSpecialPoints GetQuestGroupSpecialPoints(long id)
		{
			// Same lazy pattern as GetQuestGroupSpecialPointTable. UpdateRecord and
			// ResetQuestGroupSpecialPoint rely on this cache holding the live instance for an id.
			if (!_questGroupSpecialPointsDict.ContainsKey(id))
			{
				DRDataQuestGroupSpecialPoints data = DRDataQuestGroupSpecialPoints.LoadFromDB(id);

				if (data != null)
				{
					data.LinkDataReferences();
					_questGroupSpecialPointsDict.Add(id, data);
				}
				return data;
			}
			else
			{
				return _questGroupSpecialPointsDict[id];
			}
		}

		/// <summary>
		/// クエストのクリア条件のデータを取得する。
		/// </summary>
		/// <param name="id">指定するクエスト条件ID</param>
		/// <returns>指定したクエストのデータを戻す。</returns>
		public DRDataQuestClearCondition GetQuestSpecialClearCondition( long id )
		{
			// Despite the method name, this reads the general clear condition dictionary loaded by
			// InitializeFromDBQuestClearConditions.
			return _questClearConditionDict.DRGetValue( id, true );
		}

		/// <summary>
		/// クエストの特殊クリア条件報酬情報リストを取得する。
		/// </summary>
		/// <param name="quest_id">クエストID</param>
		/// <returns>クエストの特殊クリア条件報酬情報リストを戻す。((クエストが存在しない場合は空のリストを戻す。)</returns>
		public List<DRDataQuestClearConditionReward> GetQuestSpecialClearRewardList (long quest_id )
		{
			// Scans every loaded condition reward and keeps those whose QuestID matches. A quest
			// with none, or an unknown quest, yields an empty list.
			List<DRDataQuestClearConditionReward> rewards = new List<DRDataQuestClearConditionReward>();

			foreach (DRDataQuestClearConditionReward reward in _questConditionRewardDict.Values)
			{
				if (reward.QuestID == quest_id)
				{
					rewards.Add(reward);
				}
			}

			// Orders the matches by ascending reward ID. For example, ids 12, 4 and 9 come back as
			// 4, 9, 12.
			rewards.Sort((element1, element2) =>
						{
							return element1.ID > element2.ID ? 1 :-1;
						});

			return rewards;
		}

		public DRDataQuestSortieCondition GetQuestSortieCondition(long id)
		{
			return _questSortieConditionDict.DRGetValue(id, false);
		}

		/// <summary>
		/// The key here is named as a quest id, while GetQuestSortieCondition takes a condition id.
		/// Both pass false, so a miss returns null without a warning.
		/// </summary>
		public DRDataQuestSortieConditionSet GetQuestSortieConditionSet(long quest_id)
		{
			return _questSortieConditionSetDict.DRGetValue(quest_id, false);
		}

		/// <summary>
		/// クエストのクリア回数報酬リストを取得する。
		/// </summary>
		/// <param name="id">クエストID</param>
		/// <returns>クエストのクリア回数報酬リストを戻す。(クエストが存在しない場合は空のリストを戻す。)</returns>
		public List<DRDataQuestClearCountReward> GetQuestClearCountRewardList(long id)
		{
			// Collects the clear-count rewards of one quest by a linear scan of all loaded
			// rewards.
			List<DRDataQuestClearCountReward> rewards = new List<DRDataQuestClearCountReward>();

			foreach( DRDataQuestClearCountReward reward in _questClearCountRewardDict.Values )
			{
				if( reward.QuestID == id )
				{
					rewards.Add( reward );
				}
			}

			// Sorts ascending by ClearCount. For example, rewards at 10, 3 and 5 clears come back
			// as 3, 5, 10, so the next reward to reach comes first.
			rewards.Sort(
				(element1, element2) => {
					return element1.ClearCount - element2.ClearCount;
				});

			return rewards;
		}

		/// <summary>
		/// クエストのタイム報酬リストを取得する。
		/// </summary>
		/// <param name="id">クエストID</param>
		/// <returns>クエストタイム報酬リストを戻す。(クエストが存在しない場合は空のリストを戻す。)</returns>
		public List<DRDataQuestBestRecordReward> GetQuestClearTimeRewardList(long id)
		{
			// Collects the best-record rewards of one quest the same way as the clear-count list.
			List<DRDataQuestBestRecordReward> rewards = new List<DRDataQuestBestRecordReward>();

			foreach( DRDataQuestBestRecordReward reward in _questClearTimeRewardDict.Values )
			{
				if( reward.QuestID == id )
				{
					rewards.Add( reward );
				}
			}

			if (rewards.Count > 0)
			{
				// Orders by descending BottomBestRecord ticks, so the slowest threshold comes
				// first. For example, limits of 2:00, 3:00 and 1:30 become 3:00, 2:00, 1:30. The
				// count check skips the LINQ copy for an empty list.
				rewards = rewards.OrderByDescending(x => x.BottomBestRecord.Value.Ticks).ToList();
			}

			return rewards;
		}

		/// <summary>
		/// クエスト開放条件のデータを取得する。
		/// </summary>
		/// <param name="id">指定するクエスト開放条件ID</param>
		/// <returns>指定したクエストのデータを戻す。</returns>
		public DRDataQuestOpenCondition GetQuestOpenCondition(long id)
		{
			return _questOpenConditionDict.DRGetValue(id, true);
		}

		/// <summary>
		/// ルートデータIDからルート情報を取得する。
		/// </summary>
		/// <param name="id">指定するルートデータID。</param>
		/// <returns></returns>
		public DRDataRoute GetRoute(long id)
		{
			// Looks in the cache first, without a warning, because routes are normally loaded on
			// demand. A route read from the database is cached only when the load returns
			// non-null.
			DRDataRoute data = _routeDict.DRGetValue(id, false);
			
			if (data == null)
			{
				data = DRDataRoute.LoadFromDB(id);
				if (data != null)
				{
					_routeDict.Add(id, data);
				}
			}
			return data;
		}

		/// <summary>
		/// ウェーブデータIDからウェーブ情報を取得する。
		/// </summary>
		/// <param name="id">指定するウェーブデータID。</param>
		/// <returns></returns>
		public DRDataWave GetWave(long id)
		{
			// Loads a wave from the database and links it on every call. Nothing is stored in
			// _waveDict, so each call returns a new instance.
			DRDataWave data = DRDataWave.LoadFromDB(id);

			data.LinkDataReferences();

			return data;
		}

		/// <summary>
		/// ウェーブ敵出現セット情報を取得する。
		/// </summary>
		/// <param name="set_id">指定するウェーブ敵出現セットID。</param>
		/// <returns></returns>
		public DRDataWaveEnemyPopSet GetWaveEnemyPopSet(long set_id)
		{
			// Logs a miss only when PreloadData is set, because InitializeFromDBWaveEnemyPopSet
			// should then already have loaded every set. Otherwise a miss is normal, and the set
			// is loaded, linked and cached here.
			DRDataWaveEnemyPopSet data = _waveEnemyPopSetDict.DRGetValue(set_id, DRDataManager.PreloadData);
			
			if (data == null)
			{
				data = DRDataWaveEnemyPopSet.LoadFromDB(set_id);
				data.LinkDataReferences();
				_waveEnemyPopSetDict.Add(set_id, data);
			}
			return data;
		}

		/// <summary>
		/// ウェーブ敵出現位置情報を取得する。
		/// </summary>
		/// <param name="set_id">指定するウェーブ敵出現位置情報。</param>
		/// <returns></returns>
		public List<DRDataWaveEnemyPopPointSet> GetWaveEnemyPopPointSets(long set_id)
		{
			// The list for a set id is filled by reference from the database. Each element is
			// linked before the list is cached, so later calls get linked objects from the cache.
			List<DRDataWaveEnemyPopPointSet> data = _waveEnemyPopPointSetDict.DRGetValue(set_id, DRDataManager.PreloadData);
			
			if (data == null)
			{
				data = new List<DRDataWaveEnemyPopPointSet>();
				DRDataWaveEnemyPopPointSet.LoadFromDBBySetID(ref data, set_id);
				
				for (int i = 0; i < data.Count; i++)
				{
					data[i].LinkDataReferences();
				}
				_waveEnemyPopPointSetDict.Add(set_id, data);
			}
			return data;
		}

		/// <summary>
		/// Battle Schedule Set情報を取得する。
		/// </summary>
		/// <returns></returns>
		public DRDataBattleScheduleSet GetBattleScheduleSet(long id)
		{
			// Read fresh from the database and linked on each call. _battleScheduleSetDict is not
			// touched; only the tutorial route setup fills it.
			DRDataBattleScheduleSet data = DRDataBattleScheduleSet.LoadFromDB(id);
			data.LinkDataReferences();
			return data;
		}

		/// <summary>
		/// Battle Schedule情報を取得する。
		/// </summary>
		/// <returns></returns>
		public DRDataBattleSchedule GetBattleSchedule(long id)
		{
			// Same uncached load-and-link as GetBattleScheduleSet, but for a single schedule.
			DRDataBattleSchedule data = DRDataBattleSchedule.LoadFromDB(id);
			data.LinkDataReferences();
			return data;
		}

		/// <summary>
		/// Battle Schedule Entry情報を取得する。
		/// </summary>
		/// <returns></returns>
		public DRDataBattleScheduleEntry GetBattleScheduleEntry(long id)
		{
			// Same uncached load-and-link for one schedule entry.
			DRDataBattleScheduleEntry data = DRDataBattleScheduleEntry.LoadFromDB(id);
			data.LinkDataReferences();
			return data;
		}

		/// <summary>
		/// Battle Formationデータを取得する。
		/// </summary>
		/// <param name="id">ウェーブ敵設定ID</param>
		/// <returns>Battle Formaion設定</returns>
		public DRDataBattleFormation GetBattleFormation(long id)
		{
			// The formation dictionary is filled only by InitializeFromPutQuestPrepareNetwork,
			// which builds one entry per wave id. InitializeFromDB empties it, so lookups before
			// the prepare data arrives log a warning and miss.
			return _battleFormationDict.DRGetValue(id, true);
		}
		
		/// <summary>
		/// クエストイベントのNEWフラグを取得する。
		/// </summary>
		/// <param name="questEvent">クエストイベントデータ</param>
		/// <returns>NEWフラグ</returns>
		public bool GetQuestEventIsNew(DRDataQuestEvent questEvent)
		{
			// _accessedQuestEvents maps an event id string to the start of the event's current
			// period as a string. An event with no time condition, or no boundary at the current
			// server time, uses an empty string.
			string id		= questEvent.ID.ToString();
			string date     = string.Empty;

			if( questEvent.TimeConditionGroupSet != null )
			{
				DateTime? calcDate = questEvent.TimeConditionGroupSet.GetPeriodBoundary( DRServerTime.Time, DRDataTimeCondition.EPeriodBoundaryType.Start );
				if( calcDate.HasValue )
				{
					date = DRUtility.Data.DateTimeToString( calcDate );
				}
			}

			// The event counts as new unless the record for its id holds the same period start.
			// For example, an event seen during a period starting on one day becomes new again
			// once its next period starts, because the computed boundary no longer matches.
			bool isNew = true;
			string record;
			// NEWフラグ存在確認
			if (	_accessedQuestEvents.TryGetValue( id, out record )
				&&	record	== date
				)
			{
				// 入室済み
				isNew = false;
			}

			return isNew;
		}
		
		/// <summary>
		/// クエストイベントのNEWフラグを設定する。（NEWフラグをOFFにする場合）
		/// </summary>
		/// <param name="questEvent">クエストイベントデータ</param>
		/// <param name="isNew">NEWフラグ</param>
		public void SetQuestEventIsNew(DRDataQuestEvent questEvent, bool isNew)
		{
			// Passing true drops the record, which makes the event new again. Passing false stores
			// the current period start, computed the same way as in GetQuestEventIsNew.
			if ( isNew )
			{
				_accessedQuestEvents.Remove( questEvent.ID.ToString() );
			}
			else
			{
				// 入室していない
				string id		= questEvent.ID.ToString();
				string date     = string.Empty;
				if( questEvent.TimeConditionGroupSet != null )
				{
					DateTime? calcDate = questEvent.TimeConditionGroupSet.GetPeriodBoundary( DRServerTime.Time, DRDataTimeCondition.EPeriodBoundaryType.Start );
					if( calcDate.HasValue )
					{
						date = DRUtility.Data.DateTimeToString( calcDate );
					}
				}
	
				// Dictionary.Add throws on an existing key, so the old record is removed first to
				// let the add overwrite it.
				_accessedQuestEvents.Remove( id );
				_accessedQuestEvents.Add( id, date );
			}

			// Writes the whole dictionary to PlayerPrefs under "AccessedQuestEventIDs", using the
			// same separators and key that InitializeFromNonThreadSafe reads back.
			DRUtility.Data.PlayerPrefsWriteDictionary( _accessedQuestEvents, ',', ';', "AccessedQuestEventIDs" );
        }
		
		/// <summary>
		/// クエストイベントにNEWフラグをすべて立てる
		/// </summary>
		public void ResetQuestEventIsNew ()
		{
			// With every record gone, GetQuestEventIsNew returns true for all events. The empty
			// dictionary is saved so the reset outlasts a restart.
			_accessedQuestEvents.Clear();
			DRUtility.Data.PlayerPrefsWriteDictionary( _accessedQuestEvents, ',', ';', "AccessedQuestEventIDs" );
        }
        
		/// <summary>
		/// クエストグループが未読かフラグを取得する。未読ならtrue
		/// </summary>
		/// <param name="specialQuestGroup">クエストグループデータ</param>
		/// <returns>未読かフラグ</returns>
		public bool GetSpecialQuestGroupViewed ( DRDataQuestGroup specialQuestGroup )
		{
			// Uses the same id-to-period-start record as the event NEW flag, but with the opposite
			// polarity: a matching record means the group has been viewed.
			string id = specialQuestGroup.ID.ToString();
			string date = string.Empty;

			if (specialQuestGroup.TimeConditionGroupSet != null)
			{
				DateTime? calcDate = specialQuestGroup.TimeConditionGroupSet.GetPeriodBoundary(DRServerTime.Time, DRDataTimeCondition.EPeriodBoundaryType.Start);
				if (calcDate.HasValue)
				{
					date = DRUtility.Data.DateTimeToString(calcDate);
				}
			}

			// Defaults to not viewed. A group viewed in an earlier period counts as unviewed again
			// once its period start moves.
			bool viewed = false;
			string record;
			// NEWフラグ存在確認
			if (	_accessedSpecialQuestGroups.TryGetValue(id, out record)
				&&	record	== date
				)
			{
				// 入室済み
				viewed = true;
			}

			return viewed;
		}

		/// <summary>
		/// クエストグループの入室済みフラグを操作する。
		/// </summary>
		/// <param name="specialQuestGroup">クエストグループデータ</param>
		/// <param name="viewed">入室済みフラグ</param>
		public void SetSpecialQuestGroupViewed (DRDataQuestGroup specialQuestGroup, bool viewed)
		{
			// Polarity is opposite to SetQuestEventIsNew: false removes the record and true stores
			// the current period start.
			if (!viewed)
			{
				_accessedSpecialQuestGroups.Remove(specialQuestGroup.ID.ToString());
			}
			else
			{
				// 入室していない
				string id = specialQuestGroup.ID.ToString();
				string date = string.Empty;
				if (specialQuestGroup.TimeConditionGroupSet != null)
				{
					DateTime? calcDate = specialQuestGroup.TimeConditionGroupSet.GetPeriodBoundary(DRServerTime.Time, DRDataTimeCondition.EPeriodBoundaryType.Start);
					if (calcDate.HasValue)
					{
						date = DRUtility.Data.DateTimeToString(calcDate);
					}
				}

				_accessedSpecialQuestGroups.Remove(id);
				_accessedSpecialQuestGroups.Add(id, date);
			}

			// Saved under its own PlayerPrefs key, "AccessedSpecialQuestGroupIDs", separate from
			// the event records.
			DRUtility.Data.PlayerPrefsWriteDictionary(_accessedSpecialQuestGroups, ',', ';', "AccessedSpecialQuestGroupIDs");
		}
		
		/// <summary>
		/// クエストグループにNEWフラグをすべて立てる
		/// </summary>
		public void ResetSpecialQuestGroupViewed()
		{
			// Clears every group's viewed record and saves the empty dictionary.
			_accessedSpecialQuestGroups.Clear();
			DRUtility.Data.PlayerPrefsWriteDictionary(_accessedSpecialQuestGroups, ',', ';', "AccessedSpecialQuestGroupIDs");
		}

        /// <summary>
        /// アクティブなメインクエストカテゴリのリストを取得する。
        /// </summary>
        /// <returns>アクティブなメインクエストカテゴリのリスト</returns>
        public List<DRDataQuestCategory> GetActiveMainQuestCategoryList()
        {
			// Keeps categories of type Main whose status is not Unavailable and that are available
			// at the current server time. The result follows dictionary enumeration order and is
			// not sorted.
			List<DRDataQuestCategory>	dataList		= new List<DRDataQuestCategory>();
			DateTime					nowDateTime		= DRServerTime.Time;

			foreach(DRDataQuestCategory dataSet in QuestCategoryDict.Values)
			{
				if(dataSet.Type == EQuestType.Main && dataSet.Status != EQuestStatus.Unavailable)
				{
					if(dataSet.IsAvailable(nowDateTime))
					{
						dataList.Add(dataSet);
					}
				}
			}
			
			return dataList;
		}

        /// <summary>
        /// アクティブなスペシャルクエストカテゴリのリストを取得する。
        /// </summary>
        /// <returns>アクティブなスペシャルクエストカテゴリのリスト</returns>
        public List<DRDataQuestCategory> GetActiveSpecialQuestCategoryList()
        {
			List<DRDataQuestCategory>	dataList		= new List<DRDataQuestCategory>();
			DateTime					nowDateTime		= DRServerTime.Time;

			foreach(DRDataQuestCategory dataSet in QuestCategoryDict.Values)
			{
				// Both Special and Triathlon categories go into the special list. They then pass
				// the same status and availability checks as the main list.
				if(dataSet.Type == EQuestType.Special || dataSet.Type == EQuestType.Triathlon)
				{
					if(dataSet.Status != EQuestStatus.Unavailable)
					{
						if(dataSet.IsAvailable(nowDateTime))
						{
							dataList.Add(dataSet);
						}
					}
				}
			}
			
			return dataList;
		}

        /// <summary>
        /// アクティブなゲートクエストカテゴリのリストを取得する。
        /// </summary>
        /// <returns>アクティブなゲートクエストカテゴリのリスト</returns>
        public List<DRDataQuestCategory> GetActiveGateQuestCategoryList()
        {
			List<DRDataQuestCategory>	dataList		= new List<DRDataQuestCategory>();
			DateTime					nowDateTime		= DRServerTime.Time;

			foreach(DRDataQuestCategory dataSet in QuestCategoryDict.Values)
			{
				// Same filter as the main list, but for categories of type Gate.
				if(dataSet.Type == EQuestType.Gate && dataSet.Status != EQuestStatus.Unavailable)
				{
					if(dataSet.IsAvailable(nowDateTime))
					{
						dataList.Add(dataSet);
					}
				}
			}
			
			return dataList;
		}
		
		/// <summary>
		/// アクティブなメインクエストグループのリストを取得する。
		/// </summary>
		/// <returns>アクティブなメインクエストグループのリスト</returns>
		public List<DRDataQuestGroup> GetActiveMainQuestGroupList()
		{
			// All loaded groups of type Main that pass the status and time checks, regardless of
			// category, in dictionary order.
			List<DRDataQuestGroup>	dataList		= new List<DRDataQuestGroup>();
			DateTime				nowDateTime		= DRServerTime.Time;

			// リストに対応要素を引き渡し
			foreach(DRDataQuestGroup dataSet in QuestGroupDict.Values)
            {
				if(dataSet.Type == EQuestType.Main && dataSet.Status != EQuestStatus.Unavailable)
				{
					if(dataSet.IsAvailable(nowDateTime))
					{
						dataList.Add(dataSet);
					}
				}
			}
			
			return dataList;
		}

		/// <summary>
		/// クエストカテゴリに所属するアクティブなクエストグループリストを取得する
		/// </summary>
		/// <param name="questCategoryID">クエストカテゴリID</param>
		/// <returns>アクティブなクエストグループのリスト</returns>
		public List<DRDataQuestGroup> GetActiveQuestGroupList(long questCategoryID)
		{
			// Unlike the dictionary-based lists, this one keeps the order of the category's
			// FullQuestGroupList. It does not filter by type, so any group in the category passes
			// if it is available.
			DRDataQuestCategory categoryData = GetQuestCategory(questCategoryID);

			// 順序的に問題があるデータはアクセスしない
			List<DRDataQuestGroup>	dataSet			= categoryData.FullQuestGroupList;
			List<DRDataQuestGroup>	dataList		= new List<DRDataQuestGroup>();
			DateTime				nowDateTime		= DRServerTime.Time;
			
			// リストに対応要素を引き渡し
			for(int i = 0; i < dataSet.Count; i++)
			{
				// Unavailableは除く
				if(dataSet[i].Status != EQuestStatus.Unavailable)
				{
					// 現在配信中のもののみをリストアップする
					if(dataSet[i].IsAvailable(nowDateTime))
					{
						dataList.Add(dataSet[i]);
					}
				}
			}
			return dataList;
		}

		/// <summary>
		/// クエストカテゴリに所属するアクティブなメインクエストグループリストを取得する
		/// </summary>
		/// <param name="questCategoryID">クエストカテゴリID</param>
		/// <returns>アクティブなメインクエストグループのリスト</returns>
		public List<DRDataQuestGroup> GetActiveMainQuestGroupList(long questCategoryID)
		{
			// Does no Main type check; it returns every active group of the category.
			return GetActiveQuestGroupList(questCategoryID);
		}
		
		/// <summary>
		/// アクティブなスペシャルクエストグループのリストを取得する。
		/// </summary>
		/// <returns>アクティブなスペシャルクエストグループのリスト</returns>
		public List<DRDataQuestGroup> GetActiveSpecialQuestGroupList()
		{
			// Gathers Special and Triathlon groups that are not Unavailable and are available now.
			List<DRDataQuestGroup>	dataList		= new List<DRDataQuestGroup>();
			DateTime				nowDateTime		= DRServerTime.Time;

			// リストに対応要素を引き渡し
			foreach(DRDataQuestGroup dataSet in QuestGroupDict.Values)
			{
				if(dataSet.Type == EQuestType.Special || dataSet.Type == EQuestType.Triathlon)
				{
					if(dataSet.Status != EQuestStatus.Unavailable
						&& dataSet.IsAvailable(nowDateTime)
						)
					{
						dataList.Add(dataSet);
					}
				}
			}

			// 並び順を自動で追加するため、並び順ソート
			dataList.Sort(
				(DRDataQuestGroup x, DRDataQuestGroup y) => {
					// Sorts by OrderNumber, then by ID. For example, (order 2, id 5), (order 1, id
					// 9) and (order 1, id 3) come back as (1,3), (1,9), (2,5).
					if (x.OrderNumber != y.OrderNumber)
					{
						return (x.OrderNumber > y.OrderNumber) ? 1 : -1;
					}
					if (x.ID != y.ID)
					{
						return (x.ID > y.ID) ? 1 : -1;
					}
					return 0;
				});

			return dataList;
		}

		/// <summary>
		/// アクティブなチャレンジクエストグループのリストを取得する。
		/// </summary>
		/// <returns>アクティブなチャレンジクエストグループのリスト</returns>
		public List<DRDataQuestGroup> GetActiveChallengeQuestGroupList()
		{
			// Same filter-and-sort as the special list, but only for groups of type Challenge.
			List<DRDataQuestGroup>	dataList		= new List<DRDataQuestGroup>();
			DateTime				nowDateTime		= DRServerTime.Time;

			// リストに対応要素を引き渡し
			foreach(DRDataQuestGroup dataSet in QuestGroupDict.Values)
			{
				if(dataSet.Type == EQuestType.Challenge)
				{
					if(dataSet.Status != EQuestStatus.Unavailable
						&& dataSet.IsAvailable(nowDateTime)
						)
					{
						dataList.Add(dataSet);
					}
				}
			}

			// 並び順を自動で追加するため、並び順ソート
			dataList.Sort(
				(DRDataQuestGroup x, DRDataQuestGroup y) => {
					if (x.OrderNumber != y.OrderNumber)
					{
						return (x.OrderNumber > y.OrderNumber) ? 1 : -1;
					}
					if (x.ID != y.ID)
					{
						return (x.ID > y.ID) ? 1 : -1;
					}
					return 0;
				});

			return dataList;
		}

		/// <summary>
		/// クエストカテゴリに所属するアクティブなゲートクエストグループリストを取得する
		/// </summary>
		/// <param name="questCategoryID">クエストカテゴリID</param>
		/// <returns>アクティブなゲートクエストグループのリスト</returns>
		public List<DRDataQuestGroup> GetActiveGateQuestGroupList(long questCategoryID)
		{
			// Does no Gate type check; like GetActiveMainQuestGroupList, it returns every active
			// group of the category.
			return GetActiveQuestGroupList(questCategoryID);
		}
		
		/// <summary>
		/// クエストのクリア条件報酬情報を取得する。
		/// </summary>
		/// <param name="id">報酬情報ID</param>
		/// <param name="logWarning">警告log すか</param>
		/// <returns>クエストのクリア条件報酬情報</returns>
		public DRDataQuestClearConditionReward GetQuestClearConditionReward( long id, bool logWarning )
		{
			// The caller chooses whether a miss is logged, so code that probes for optional
			// rewards can stay quiet.
			return _questConditionRewardDict.DRGetValue( id, logWarning );
		}

		/// <summary>
		/// クエストトランスフォーメーション情報を取得する
		/// </summary>
		/// <param name="id">クエストトランスフォーメーションID</param>
		/// <returns>クエストトランスフォーメーション情報</returns>
		public DRDataQuestTransformation GetQuestTransformation( long id )
		{
			return _questTransformationDict.DRGetValue( id, true );
		}
		
		/// <summary>
		/// 通知用に参照するゲリラクエストグループIDを取得する
		/// </summary>
		/// <returns></returns>
		public DRScheduledQuest GetTodayGuerrillaSchedule()
		{
			// Takes the group id from the quest parameters and wraps it in a new DRScheduledQuest
			// on every call. Nothing is cached.
			long scheduleID = DRDataManager.Instance.ParameterManager.QuestParameters.NotifyGuerrillaQuestGroupID;
			return new DRScheduledQuest(scheduleID);
		}

		public DRDataQuestTip GetQuestTip( long id )
		{
			// Quest tips are not kept in a dictionary; each call loads and links a new instance.
			DRDataQuestTip data = DRDataQuestTip.LoadFromDB(id);

			data.LinkDataReferences();

			return data;
		}
		
		/// <summary>
		/// DBからデータ情報を初期化する。
		/// </summary>
		public void InitializeFromDB()
		{
			// クエストカテゴリ情報
			InitializeFromDBQuestCategory();

			// クエストグループ情報
			InitializeFromDBQuestGroups();
			
			// クエスト情報
			InitializeFromDBQuests();

			// クエストクリア条件情報
			InitializeFromDBQuestClearConditions();

			// クエストクリア回数報酬情報
			InitializeFromDBQuestClearCountRewards();
			
			// クエストクリアタイム報酬情報
			InitializeFromDBQuestClearTimeRewards();

			// クエスト条件報酬情報
			InitializeFromDBQuestClearConditionRewards();
			
			// クエスト攻城条件情報
			InitializeFromDBQuestSortieConditions();

			// クエスト攻城条件セット情報
			InitializeFromDBQuestSortieConditionSets();
			
			// クエストグループ状態情報
			InitializeFromDBQuestGroupStatuses();
			
			// クエスト状態情報
			InitializeFromDBQuestStatuses();

			// クエストイベント情報
			InitializeFromDBQuestEvents();
			
			// クエストグループ特別評価値情報料付けデーブル情報
			InitializeFromDBQuestGroupSpecialPointTables();
			
			// クエストグループ特別評価値情報
			InitializeFromDBQuestGroupSpecialPoints();

			// クエスト開放条件情報
			InitializeFromDBQuestOpenConditions();
			
			// ウェーブ敵出現情報
			InitializeFromDBWaveEnemyPopSet();

			// ウェーブ敵出現位置情報
			InitializeFromDBWaveEnemyPopPointSet();
			
			// バトルフォーメーション情報
			InitializeFromDBBattleFormations();

			// クエストトランスフォーメーション情報
			InitializeFromDBQuestTransformation();

			// 日別クリアクエストID情報
			UpdateDailyQuestClearHistory(
				DRTemporaryGameData.DataSystem.cleared_daily_quest_ids,
				DRTemporaryGameData.DataSystem.not_cleared_daily_quest_ids,
				DRTemporaryGameData.DataSystem.daily_quest_history_update_time );
		}

		/// <summary>
		/// Reads the two access records from PlayerPrefs, a Unity API, so this step stays out of
		/// InitializeFromDB. Until it runs, both dictionaries are the empty ones from the field
		/// initializers. Every event then reads as new and every group as unviewed.
		/// </summary>
		public void InitializeFromNonThreadSafe()
		{
			// クエストイベント情報
			_accessedQuestEvents			= DRUtility.Data.PlayerPrefsReadDictionary( ',', ';', "AccessedQuestEventIDs" );
            
            // クエストグループ入室完了情報
			_accessedSpecialQuestGroups		= DRUtility.Data.PlayerPrefsReadDictionary( ',', ';', "AccessedSpecialQuestGroupIDs" );
		}

		/// <summary>
		/// データ情報間の参照情報を取得する。
		/// </summary>
		public void LinkDataReferences()
		{
			// クエストカテゴリデータ
			foreach( DRDataQuestCategory category in _questCategoryDict.Values )
			{
				// Linking resolves references between loaded records. Each loop covers one
				// dictionary filled by InitializeFromDB or a lazy getter.
				category.LinkDataReferences();
			}
			
			// クエストグループデータ
			foreach( DRDataQuestGroup group in _questGroupDict.Values )
			{
				group.LinkDataReferences();
			}
			
			// クエストデータ
			foreach( DRDataQuest quest in _questDict.Values )
			{
				quest.LinkDataReferences();
			}

			// クエストクリア条件データ
			foreach( DRDataQuestClearCondition clearCondition in _questClearConditionDict.Values )
			{
				clearCondition.LinkDataReferences();
			}

			// クエストクリア回数報酬データ
			foreach( DRDataQuestClearCountReward clearCountReward in _questClearCountRewardDict.Values )
			{
				clearCountReward.LinkDataReferences();
			}
			
			// クエストクリアタイム報酬データ
			foreach( DRDataQuestBestRecordReward clearTimeReward in _questClearTimeRewardDict.Values )
			{
				clearTimeReward.LinkDataReferences();
			}
			
			// クエスト条件報酬データ
			foreach( DRDataQuestClearConditionReward clearCondition in _questConditionRewardDict.Values )
			{
				clearCondition.LinkDataReferences();
			}

			// クエストグループ状態データ
			foreach( DRDataQuestGroupStatus groupStatus in _questGroupStatusDict.Values )
			{
				groupStatus.LinkDataReferences();
			}
			
			// クエスト状態データ
			foreach( DRDataQuestStatus questStatus in _questStatusDict.Values )
			{
				questStatus.LinkDataReferences();
			}

			// クエストイベントデータ
			foreach( DRDataQuestEvent questEvent in _questEventDict.Values )
            {
				questEvent.LinkDataReferences();
            }
			// クエスト開放条件データ
			foreach( DRDataQuestOpenCondition questOpenCondition in _questOpenConditionDict.Values )
            {
				questOpenCondition.LinkDataReferences();
            }
			
			// クエストトランスフォーメーションデータ
			foreach(DRDataQuestTransformation questTransformation in _questTransformationDict.Values)
			{
				questTransformation.LinkDataReferences();
			}

			// These two caches are emptied by InitializeFromDB and refilled by their getters. Here
			// they may hold only the entries requested so far.
			foreach (DRDataQuestGroupSpecialPointTable data in _questGroupSpecialPointTableDict.Values)
			{
				data.LinkDataReferences();
			}
			
			foreach (DRDataQuestGroupSpecialPoints data in _questGroupSpecialPointsDict.Values)
			{
				data.LinkDataReferences();
			}
			
			// The route, wave and battle dictionaries below are bulk-filled only under
			// PreloadData. Without it, the wave enemy pop getters link their own entries as they
			// load them.
			if (!DRDataManager.PreloadData)
			{
				return;
			}

			// ルートデータ
			foreach (DRDataRoute route in _routeDict.Values)
			{
			    // Links routes cached so far by GetRoute or by InitializeFromDBRoutes.
			    route.LinkDataReferences();
			}


			// ウェーブデータ
			foreach( DRDataWave wave in _waveDict.Values )
			{
			    // _waveDict is filled only by InitializeFromDBWave during the tutorial route
			    // setup; GetWave does not store into it.
			    wave.LinkDataReferences();
			}

			// ウェーブ敵出現セットデータ
			foreach (DRDataWaveEnemyPopSet popSet in _waveEnemyPopSetDict.Values)
			{
				popSet.LinkDataReferences();
			}

			// ウェーブ敵出現位置セットデータ
			foreach (List<DRDataWaveEnemyPopPointSet> popPointSets in _waveEnemyPopPointSetDict.Values)
			{
				// Each set id maps to a list, so every element of each list is linked.
				for (int i = 0; i < popPointSets.Count; i++)
				{
					popPointSets[i].LinkDataReferences();
				}
			}
			
			// バトルスケジュールセットデータ
			foreach (DRDataBattleScheduleSet scheduleSet in _battleScheduleSetDict.Values)
			{
				scheduleSet.LinkDataReferences();
			}

			// バトルスケジュールデータ
			foreach (DRDataBattleSchedule schedule in _battleScheduleDict.Values)
			{
				schedule.LinkDataReferences();
			}

			// バトルスケジュールエントリーデータ
			foreach (DRDataBattleScheduleEntry entry in _battleScheduleEntryDict.Values)
			{
				entry.LinkDataReferences();
			}
			
			// バトルフォーメーションデータ
			foreach( DRDataBattleFormation formation in _battleFormationDict.Values )
			{
				// Formations built by InitializeFromPutQuestPrepareNetwork.
				formation.LinkDataReferences();
			}
		}
		
		/// <summary>
		/// 初期化の後処理
		/// </summary>
		public void PostInitialization()
		{
            // 非同期の初期化処理終了後に呼ばれる。Unity API使用可。
		}

		/// <summary>
        /// プレイヤーの現在のクエスト情報を更新する。
        /// </summary>
        /// <param name="questId">クエストID</param>
        /// <param name="routeId">ルートID</param>
        public void UpdatePlayerCurrentQuest(long questId, long routeId)
        {
			// Reads the quest straight from the dictionary without a warning. The route comes
			// through GetRoute, which may load and cache it.
			DRDataQuest questData			= _questDict.DRGetValue(questId, false);
            DRDataQuestGroup questGroup		= questData.QuestGroup;
			DRDataRoute route				= GetRoute(routeId);

			PlayerCurrentQuest = new DRDataQuestChain(questGroup, questData, route);
		}

        /// <summary>
        /// Takes server-provided records for the route, wave and battle schedule tables. It
        /// rewrites those tables, reloads the route from them and builds the current quest chain.
        /// </summary>
        public void UpdatePlayerCurrentQuest(
            long questId
            , string quest_routes
            , string quest_routes_waves
            , string waves
            , string battle_schedules
            , string battle_schedule_lots
            , string discreate_waves
            , string discreate_battle_schedules
            , string discreate_battle_schedule_lots
			, bool isFirstQuest
			, int staminaUsedInBattle)
        {
            DRDatabaseManager dbm = DRDatabaseManager.Instance;
            // 引数で与えられたqueryのテーブルをデータベースに挿入する

            // 必ず消してから挿入すること
            dbm.ClearTable("quest_routes");
            // Clearing first keeps rows from a previous quest out of the tables. The route reload
            // below takes whichever route comes first.
            dbm.InsertRecordWithColumnName("quest_routes", quest_routes);

            dbm.ClearTable("quest_routes_waves");
            dbm.InsertRecordWithColumnName("quest_routes_waves", quest_routes_waves);

            dbm.ClearTable("waves");
            dbm.InsertRecordWithColumnName("waves", waves);

            dbm.ClearTable("battle_schedules");
            dbm.InsertRecordWithColumnName("battle_schedules", battle_schedules);

            dbm.ClearTable("battle_schedule_lots");
            dbm.InsertRecordWithColumnName("battle_schedule_lots", battle_schedule_lots);

            // The discreate_ records are added after the base rows without clearing. Null or empty
            // strings are skipped.
            if(!string.IsNullOrEmpty(discreate_waves))
                dbm.InsertRecordWithColumnName("waves", discreate_waves);
            if(!string.IsNullOrEmpty(discreate_battle_schedules))
                dbm.InsertRecordWithColumnName("battle_schedules", discreate_battle_schedules);
            if(!string.IsNullOrEmpty(discreate_battle_schedule_lots))
                dbm.InsertRecordWithColumnName("battle_schedule_lots", discreate_battle_schedule_lots);

            // 再初期化を行う
            DRDataDictionary<long, DRDataRoute> routeDict = new DRDataDictionary<long, DRDataRoute>();
			// Routes are loaded into a local dictionary, so _routeDict and routes cached earlier
			// by GetRoute are left unchanged.
			DRDataRoute.LoadFromDB(ref routeDict);

            // とりあえず最初の一個だけ使用する
			DRDataRoute route = null;
            // Uses the first key in enumeration order. If the table yields several routes, only
            // that one feeds the chain.
            foreach (long id in routeDict.Keys)
            {
                route = routeDict[id];
                break;
            }

			// The route is linked before the chain is built so its wave and schedule references
			// are resolved.
			route.LinkDataReferences();

            // ルートデータを取得する
            DRDataQuest questData			= GetQuest(questId);
            DRDataQuestGroup questGroup		= questData.QuestGroup;

            // プレイヤーの現在のクエスト情報を更新する。
			PlayerCurrentQuest				= new DRDataQuestChain(questGroup, questData, route);
            // Both values are set on the chain's Quest after construction, so they follow the
            // latest call.
            PlayerCurrentQuest.Quest.IsFirstQuest = isFirstQuest;
            PlayerCurrentQuest.Quest.StaminaUsedInBattle = staminaUsedInBattle;
        }

		/// <summary>
		/// 各ユーザーテーブルの更新用
		/// </summary>
		/// <param name="tableName"></param>
		/// <param name="id"></param>
		/// <param name="data"></param>
		public void UpdateRecord(string tableName, long id, DRDataDictionary<string, string> data )
		{
			// A missing table name or an empty column map is ignored, and nothing is written.
			if (string.IsNullOrEmpty(tableName) || data == null || 0 == data.Count)
			{
				return;
			}

			// The database is updated first; the in-memory refresh below then re-reads from it.
			DRDatabaseManager.Instance.UpdateRecord(tableName, id, data);

			// Only special point rows have a memory refresh here. Other tables change only in the
			// database, and uncached special point ids load the new values the next time
			// GetQuestGroupSpecialPoints runs.
			switch (tableName)
			{
                    // ここから下はクエスト開始時の処理毎に行う。マスタデータ等同期よりも早く行われるデータの初期化処理

                case "user_quest_group_special_points":
                    // クエストグループ特別評価地状態情報は複合IDが姑息な感じなので、更新がかかった時に
                    // そのIDがわかるように紐付いているデータの再初期化を行う。
					if (_questGroupSpecialPointsDict.ContainsKey(id))
					{
						_questGroupSpecialPointsDict[id].InitializeFromDB();
						_questGroupSpecialPointsDict[id].LinkDataReferences();
					}
                    break;
			}
		}

		/// <summary>
		/// 各ユーザーテーブルの更新用
		/// </summary>
		/// <param name="tableName"></param>
		/// <param name="csv">CSV</param>
		public void ReplaceData(string tableName, string csv)
		{
			// An empty table name or CSV means nothing is replaced.
			if (string.IsNullOrEmpty(tableName) || string.IsNullOrEmpty(csv))
			{
				return;
			}

			// After the row is replaced, the id from the CSV picks which cached objects to
			// refresh.
			DRDatabaseManager.Instance.ReplaceRecord(tableName, csv);

			long id = DRUtility.Data.GetIDFromCsv(csv);

			switch (tableName)
			{
				// ここから下はクエスト開始時の処理毎に行う。マスタデータ等同期よりも早く行われるデータの初期化処理
				// テーブル登録データと紐付くクエストの再初期化を行う

				case "user_quests":
					// The id here is a user_quests row id, which ResetQuestStatus uses as its key.
					ResetQuestStatus(id);
					break;

				case "user_quest_groups":
                    ResetQuestGroupStatus(id);
					break;

				case "user_quest_group_special_points":
					// The id for special points is the CSV parameter at index 1, not the row id.
					// Quotes are stripped before parsing, so a value written as '123' becomes 123,
					// and that value keys the special point caches.
					string questGroupIdParam = DRUtility.Data.GetParamFromCsv(csv, 1);
					id = Int64.Parse(questGroupIdParam.Replace("'", string.Empty));
					ResetQuestGroupSpecialPoint(id);
					break;

				case "user_quest_reward_conditions":
					// Passes the reward condition row id; ResetQuestRewardConditionStatus looks up
					// the quest from it.
					ResetQuestRewardConditionStatus(id);
					break;

				default:
					break;
			}
		}
        
		/// <summary>
		/// チュートリアルのStep3以前に使用されるデータの初期化処理。
		/// </summary>
		public void TutorialInitializeFromDB()
		{
			// Loads only the master and status tables the early tutorial needs. Groups load before
			// their statuses, and quests before theirs.
			InitializeFromDBQuestCategory();
			InitializeFromDBQuestGroups();
			InitializeFromDBQuestGroupStatuses();
			
			InitializeFromDBQuests();
			InitializeFromDBQuestStatuses();

			InitializeFromDBQuestEvents();

			InitializeFromDBQuestClearConditions();
			InitializeFromDBQuestClearCountRewards();
			
			// The tutorial formations come from bundled text resources rather than the network
			// prepare step.
			InitializeFromDBBattleFormationsForTutorial();
		}

		/// <summary>
		/// チュートリアルのStep3以前に使用されるデータの依存関係を再リンクする
		/// </summary>
		public void TutorialLinkDataReferences()
		{
			// Links exactly the dictionaries that TutorialInitializeFromDB filled.
			foreach(DRDataQuestCategory dataSet in QuestCategoryDict.Values)
			{
				dataSet.LinkDataReferences();
			}

			foreach(DRDataQuestGroup dataSet in QuestGroupDict.Values)
			{
				dataSet.LinkDataReferences();
			}

			foreach(DRDataQuestGroupStatus dataSet in _questGroupStatusDict.Values)
			{
				dataSet.LinkDataReferences();
			}

			foreach(DRDataQuest dataSet in _questDict.Values)
			{
				dataSet.LinkDataReferences();
			}

			foreach(DRDataQuestStatus dataSet in _questStatusDict.Values)
			{
				dataSet.LinkDataReferences();
			}

			foreach(DRDataQuestEvent dataSet in QuestEventDict.Values)
			{
				dataSet.LinkDataReferences();
			}

			foreach(DRDataQuestClearCondition dataSet in _questClearConditionDict.Values)
			{
				dataSet.LinkDataReferences();
			}

			foreach(DRDataQuestClearCountReward dataSet in _questClearCountRewardDict.Values)
			{
				dataSet.LinkDataReferences();
			}
		}

		/// <summary>
		/// チュートリアルStep3で必要になるルート情報を初期化する
		/// </summary>
		public void TutorialQuestRouteSetup()
		{
			// The tables are written and reloaded first, so the linking that follows sees the new
			// routes, waves and schedules.
			InitializeFromDBQuestRoutesForTutorial();
			LinkDataReferenceQuestRoutesForTutorial();
		}

		// ============================================================
		// fields.
		// ============================================================

		private DRDataDictionary<long, DRDataQuestCategory>					_questCategoryDict						= new DRDataDictionary<long, DRDataQuestCategory>					();
		public DRDataDictionary<long, DRDataQuestGroup>						_questGroupDict							= new DRDataDictionary<long, DRDataQuestGroup>();
		private DRDataDictionary<long, DRDataQuestGroupStatus>				_questGroupStatusDict					= new DRDataDictionary<long, DRDataQuestGroupStatus>				();
		private DRDataDictionary<long, DRDataQuest>							_questDict								= new DRDataDictionary<long, DRDataQuest>							();
		private DRDataDictionary<long, DRDataQuestStatus>					_questStatusDict						= new DRDataDictionary<long, DRDataQuestStatus>						();
		private DRDataDictionary<long, DRDataQuestEvent>					_questEventDict							= new DRDataDictionary<long, DRDataQuestEvent>						();
		/// <summary>
		/// Not preloaded; GetQuestGroupSpecialPointTable fills it one id at a time.
		/// </summary>
		private DRDataDictionary<long, DRDataQuestGroupSpecialPointTable>	_questGroupSpecialPointTableDict		= new DRDataDictionary<long, DRDataQuestGroupSpecialPointTable>		();
		/// <summary>
		/// Also filled on demand, and keyed by quest group id as parsed in ReplaceData.
		/// </summary>
		private DRDataDictionary<long, DRDataQuestGroupSpecialPoints>		_questGroupSpecialPointsDict			= new DRDataDictionary<long, DRDataQuestGroupSpecialPoints>			();
		private DRDataDictionary<long, DRDataQuestClearCondition>			_questClearConditionDict				= new DRDataDictionary<long, DRDataQuestClearCondition>				();
		private DRDataDictionary<long, DRDataQuestSortieCondition>			_questSortieConditionDict				= new DRDataDictionary<long, DRDataQuestSortieCondition>			();
		private DRDataDictionary<long, DRDataQuestSortieConditionSet>		_questSortieConditionSetDict			= new DRDataDictionary<long, DRDataQuestSortieConditionSet>			();
		private DRDataDictionary<long, DRDataQuestClearCountReward>			_questClearCountRewardDict				= new DRDataDictionary<long, DRDataQuestClearCountReward>			();
		private DRDataDictionary<long, DRDataQuestBestRecordReward>			_questClearTimeRewardDict				= new DRDataDictionary<long, DRDataQuestBestRecordReward>			();
		private DRDataDictionary<long, DRDataQuestOpenCondition>			_questOpenConditionDict					= new DRDataDictionary<long, DRDataQuestOpenCondition>				();
		/// <summary>
		/// Filled on demand by GetRoute, or in bulk by InitializeFromDBRoutes in the tutorial route
		/// setup.
		/// </summary>
		private DRDataDictionary<long, DRDataRoute>							_routeDict								= new DRDataDictionary<long, DRDataRoute>							();
		private DRDataDictionary<long, DRDataWave>							_waveDict								= new DRDataDictionary<long, DRDataWave>							();
		private DRDataDictionary<long, DRDataWaveEnemyPopSet>				_waveEnemyPopSetDict					= new DRDataDictionary<long, DRDataWaveEnemyPopSet>					();
		/// <summary>
		/// Maps a set id to the list of its pop point sets.
		/// </summary>
		private DRDataDictionary<long, List<DRDataWaveEnemyPopPointSet>>	_waveEnemyPopPointSetDict				= new DRDataDictionary<long, List<DRDataWaveEnemyPopPointSet>>		();
		private DRDataDictionary<long, DRDataBattleScheduleSet>				_battleScheduleSetDict					= new DRDataDictionary<long, DRDataBattleScheduleSet>				();
		private DRDataDictionary<long, DRDataBattleSchedule>				_battleScheduleDict						= new DRDataDictionary<long, DRDataBattleSchedule>					();
		private DRDataDictionary<long, DRDataBattleScheduleEntry>			_battleScheduleEntryDict				= new DRDataDictionary<long, DRDataBattleScheduleEntry>				();
		private DRDataDictionary<long, DRDataBattleFormation>				_battleFormationDict					= new DRDataDictionary<long, DRDataBattleFormation>					();
		/// <summary>
		/// Maps an event id string to the period start string recorded when it was viewed; an empty
		/// string means no period.
		/// </summary>
		private Dictionary<string, string>											_accessedQuestEvents							= new Dictionary<string, string>									();
		/// <summary>
		/// Maps a group id string to the period start string recorded when it was viewed.
		/// </summary>
		private Dictionary<string, string>											_accessedSpecialQuestGroups			    = new Dictionary<string, string>									();
		private DRDataDictionary<long, DRDataQuestTransformation>			_questTransformationDict				= new DRDataDictionary<long, DRDataQuestTransformation>				();
		private DRDataDictionary<long, DRDataQuestClearConditionReward>		_questConditionRewardDict				= new DRDataDictionary<long, DRDataQuestClearConditionReward>		();

		/// <summary>
		/// クエストカテゴリ情報を初期化する。
		/// </summary>
		private void InitializeFromDBQuestCategory()
		{
			// Clearing before the by-reference load drops rows that are gone from the table when
			// the data is reloaded.
			_questCategoryDict.Clear();
			DRDataQuestCategory.LoadFromDB(ref _questCategoryDict);
		}
		
		/// <summary>
		/// クエストグループ情報を初期化する。
		/// </summary>
		private void InitializeFromDBQuestGroups()
		{
			_questGroupDict.Clear();
			DRDataQuestGroup.LoadFromDB(ref _questGroupDict);
		}

		/// <summary>
		/// クエストグループ状態情報を初期化する。
		/// </summary>
		private void InitializeFromDBQuestGroupStatuses()
		{
			_questGroupStatusDict.Clear();
			DRDataQuestGroupStatus.LoadFromDB(ref _questGroupStatusDict);
		}

		/// <summary>
		/// クエスト情報を初期化する。
		/// </summary>
		private void InitializeFromDBQuests()
		{
			_questDict.Clear();
			DRDataQuest.LoadFromDB(ref _questDict);
		}

		/// <summary>
		/// クエスト状態情報を初期化する。
		/// </summary>
		private void InitializeFromDBQuestStatuses()
		{
			_questStatusDict.Clear();
			DRDataQuestStatus.LoadFromDB(ref _questStatusDict);
		}
		
		/// <summary>
		/// クエストイベント情報を初期化する。
		/// </summary>
		private void InitializeFromDBQuestEvents()
		{
			_questEventDict.Clear();
			DRDataQuestEvent.LoadFromDB(ref _questEventDict);
		}
		
		/// <summary>
		/// クエストグループ特別評価地付けデーブル情報を初期化する。
		/// </summary>
		private void InitializeFromDBQuestGroupSpecialPointTables()
		{
			// Only cleared, not loaded; entries come back through GetQuestGroupSpecialPointTable
			// on demand.
			_questGroupSpecialPointTableDict.Clear();
		}
		
		/// <summary>
		/// クエストグループ特別評価地付けデーブル情報を初期化する。
		/// </summary>
		private void InitializeFromDBQuestGroupSpecialPoints()
		{
			// Only cleared; GetQuestGroupSpecialPoints refills it on demand.
			_questGroupSpecialPointsDict.Clear();
		}

		/// <summary>
		/// クエストクリア条件情報を初期化する。
		/// </summary>
		private void InitializeFromDBQuestClearConditions()
		{
			_questClearConditionDict.Clear();
			DRDataQuestClearCondition.LoadFromDB(ref _questClearConditionDict);
		}

		/// <summary>
		/// クエスト攻城クリア条件情報を初期化する。
		/// </summary>
		private void InitializeFromDBQuestSortieConditions()
		{
			_questSortieConditionDict.Clear();
			DRDataQuestSortieCondition.LoadFromDB(ref _questSortieConditionDict);
		}

		/// <summary>
		/// クエスト攻城クリア条件情報を初期化する。
		/// </summary>
		private void InitializeFromDBQuestSortieConditionSets()
		{
			_questSortieConditionSetDict.Clear();
			DRDataQuestSortieConditionSet.LoadFromDB(ref _questSortieConditionSetDict);
		}

		/// <summary>
		/// クエストクリア回数報酬情報を初期化する。
		/// </summary>
		private void InitializeFromDBQuestClearCountRewards()
		{
			_questClearCountRewardDict.Clear();
			DRDataQuestClearCountReward.LoadFromDB(ref _questClearCountRewardDict);
		}

		/// <summary>
		/// クエストクリアタイム報酬情報を初期化する。
		/// </summary>
		private void InitializeFromDBQuestClearTimeRewards()
		{
			_questClearTimeRewardDict.Clear();
			DRDataQuestBestRecordReward.LoadFromDB(ref _questClearTimeRewardDict);
		}
		
		
		/// <summary>
		/// クエスト開放条件情報を初期化する。
		/// </summary>
		private void InitializeFromDBQuestOpenConditions()
		{
			_questOpenConditionDict.Clear();
			DRDataQuestOpenCondition.LoadFromDB(ref _questOpenConditionDict);
		}

		/// <summary>
		/// ルート情報を初期化する。
		/// </summary>
		private void InitializeFromDBRoutes()
		{
			_routeDict.Clear();
			DRDataRoute.LoadFromDB(ref _routeDict);
		}
		
		/// <summary>
		/// ウェーブ情報を初期化する。
		/// </summary>
		private void InitializeFromDBWave()
		{
			_waveDict.Clear();
			DRDataWave.LoadFromDB(ref _waveDict);
		}

		/// <summary>
		/// ウェーブ敵出現情報を初期化する。
		/// </summary>
		private void InitializeFromDBWaveEnemyPopSet()
		{
			_waveEnemyPopSetDict.Clear();

			// Without PreloadData the dictionary stays empty, and GetWaveEnemyPopSet loads sets as
			// they are requested.
			if (DRDataManager.PreloadData)
			{
				DRDatabaseManager dbm = DRDatabaseManager.Instance;

				List<long> ids = new List<long>();
				try
				{
					// Collects each distinct set id once. A query exception is logged, and loading
					// goes on with the ids read so far.
					using (SqliteDataReader dataReader = dbm.ExecuteQuery("SELECT DISTINCT set_id FROM wave_enemy_pops"))
					{
						if (dataReader.HasRows)
						{
							while (dataReader.Read())
							{
								ids.Add(dataReader.GetInt64(0));
							}
						}
						else
						{
							DRDataDebug.LogWarning("could not read DRDataBattleFormation info from database table=[wave_enemy_pops]");
						}
					}
				}
				catch (Exception e)
				{
					DRDataDebug.LogError("Exception caught: " + e);
				}
					
				for (int i = 0; i < ids.Count; i++)
				{
					DRDataWaveEnemyPopSet popSet = DRDataWaveEnemyPopSet.LoadFromDB(ids[i]);
					// Keyed by the loaded set's ID. Entries are not linked here;
					// LinkDataReferences links them when PreloadData is set.
					_waveEnemyPopSetDict.Add(popSet.ID, popSet);
				}
			}
		}

		/// <summary>
		/// ウェーブ敵出現情報を初期化する。
		/// </summary>
		private void InitializeFromDBWaveEnemyPopPointSet()
		{
			_waveEnemyPopPointSetDict.Clear();
			// Same preload rule as the pop sets; without it GetWaveEnemyPopPointSets loads lists
			// on demand.
			if (DRDataManager.PreloadData )
			{
				DRDatabaseManager dbm = DRDatabaseManager.Instance;

				List<long> ids = new List<long>();
				try
				{
					// IDを読み込む(生成時に既に持っているなこれは
					using (SqliteDataReader dataReader = dbm.ExecuteQuery("SELECT DISTINCT set_id FROM wave_enemy_pop_points"))
					{
						if (dataReader.HasRows)
						{
							while (dataReader.Read())
							{
								ids.Add(dataReader.GetInt64(0));
							}
						}
						else
						{
							DRDataDebug.LogWarning("could not read DRDataBattleFormation info from database table=[wave_enemy_pop_points]");
						}
					}
				}
				catch (Exception e)
				{
					DRDataDebug.LogError("Exception caught: " + e);
				}

				for (int i = 0; i < ids.Count; i++)
				{
					List<DRDataWaveEnemyPopPointSet> data = new List<DRDataWaveEnemyPopPointSet>();
					// Each set id gets its own list, filled by reference and stored under that id.
					DRDataWaveEnemyPopPointSet.LoadFromDBBySetID(ref data, ids[i] );
					_waveEnemyPopPointSetDict.Add(ids[i], data);
				}
				
			}
		}

		/// <summary>
		/// バトルスケジュールセット情報を初期化する。
		/// </summary>
		private void InitializeFromDBBattleScheduleSets()
		{
			_battleScheduleSetDict.Clear();
			DRDataBattleScheduleSet.LoadFromDB(ref _battleScheduleSetDict);
		}
		
		/// <summary>
		/// バトルスケジュール情報を初期化する。
		/// </summary>
		private void InitializeFromDBBattleSchedules()
		{
			_battleScheduleDict.Clear();
			DRDataBattleSchedule.LoadFromDB(ref _battleScheduleDict);
		}

		/// <summary>
		/// バトルスケジュールエントリー情報を初期化する。
		/// </summary>
		private void InitializeFromDBBattleScheduleEntries()
		{
			_battleScheduleEntryDict.Clear();
			DRDataBattleScheduleEntry.LoadFromDB(ref _battleScheduleEntryDict);
		}
		
		/// <summary>
		/// バトルフォーメーション情報を初期化する。
		/// </summary>
		private void InitializeFromDBBattleFormations()
		{
			// リソースから初期化するのはDropされることが確定してからにする
			_battleFormationDict.Clear();
		}

		/// <summary>
		/// Loads a TextAsset from Resources under Database/TutorialDatas. Any failure, including a
		/// missing asset, is caught and yields an empty string.
		/// </summary>
		private string LoadTutorialDatas(string path)
		{
			string load = string.Empty;
			try
			{
				// リソースの読み込み
				TextAsset asset = Resources.Load(string.Format("Database/TutorialDatas/{0}", path)) as TextAsset;

				load = asset.ToString();
			}
			catch (Exception)
			{
			}

			return load;
		}

		/// <summary>
		/// チュートリアル用のバトルフォーメーションデータを初期化するする。
		/// </summary>
		private void InitializeFromDBBattleFormationsForTutorial()
		{
			// 本来はリソースから読ませるべきじゃないけど、チュートリアル18の修正のことを考えて
			// ここでデータを直接読み込ませる
			string wave_enemies = LoadTutorialDatas("wave_enemies/wave_enemies");
			
			// An empty string means the resource could not be read, so the formation data is left
			// as it is.
			if (wave_enemies != string.Empty)
			{
				InitializeFromPutQuestPrepareNetwork(wave_enemies);
			}
		}

		/// <summary>
		/// チュートリアル用のルート情報を初期化する。
		/// </summary>
		private void InitializeFromDBQuestRoutesForTutorial()
		{
			// 本来はリソースから読ませるべきじゃないけど、チュートリアル18の修正のことを考えて
			// ここでデータを直接読み込ませる
			string quest_routes = LoadTutorialDatas("quest_routes/quest_routes");
			// Each of the five tables has its own resource file, and any of them may come back
			// empty.
			string quest_routes_waves = LoadTutorialDatas("quest_routes_waves/quest_routes_waves");
			string waves = LoadTutorialDatas("waves/waves");
			string battle_schedules = LoadTutorialDatas("battle_schedules/battle_schedules");
			string battle_schedule_lots = LoadTutorialDatas("battle_schedule_lots/battle_schedule_lots");

			DRDatabaseManager dbm = DRDatabaseManager.Instance;
			// The clears and inserts run in one transaction. A table is replaced only when its
			// resource text is non-empty, so a missing file leaves its current rows in place.
			dbm.TransactionBegin();

			if(!string.IsNullOrEmpty(quest_routes))
			{
				dbm.ClearTable("quest_routes");
				dbm.InsertRecordWithColumnName("quest_routes", quest_routes);
			}

			if(!string.IsNullOrEmpty(quest_routes_waves))
			{
				dbm.ClearTable("quest_routes_waves");
				dbm.InsertRecordWithColumnName("quest_routes_waves", quest_routes_waves);
			}

			if(!string.IsNullOrEmpty(waves))
			{
				dbm.ClearTable("waves");
				dbm.InsertRecordWithColumnName("waves", waves);
			}

			if(!string.IsNullOrEmpty(battle_schedules))
			{
				dbm.ClearTable("battle_schedules");
				dbm.InsertRecordWithColumnName("battle_schedules", battle_schedules);
			}

			if(!string.IsNullOrEmpty(battle_schedule_lots))
			{
				dbm.ClearTable("battle_schedule_lots");
				dbm.InsertRecordWithColumnName("battle_schedule_lots", battle_schedule_lots);
			}
		
			dbm.TransactionCommit();

			// The tables are read back into memory after commit so the dictionaries match what was
			// just written.
			InitializeFromDBRoutes();
			InitializeFromDBWave();
			InitializeFromDBBattleSchedules();
			InitializeFromDBBattleScheduleEntries();
			InitializeFromDBBattleScheduleSets();
		}

		/// <summary>
		/// チュートリアル用のルート情報の依存関係を再リンクする
		/// </summary>
		private void LinkDataReferenceQuestRoutesForTutorial()
		{
			foreach(DRDataRoute dataSet in _routeDict.Values)
			{
				dataSet.LinkDataReferences();
			}

			foreach(DRDataWave dataSet in _waveDict.Values)
			{
				dataSet.LinkDataReferences();
			}

			foreach(DRDataBattleSchedule dataSet in _battleScheduleDict.Values)
			{
				dataSet.LinkDataReferences();
			}

			foreach(DRDataBattleScheduleEntry dataSet in _battleScheduleEntryDict.Values)
			{
				dataSet.LinkDataReferences();
			}

			foreach(DRDataBattleScheduleSet dataSet in _battleScheduleSetDict.Values)
			{
				dataSet.LinkDataReferences();
			}
		}

		/// <summary>
		/// Replaces the wave_enemies table with the given records. It then rebuilds one battle
		/// formation for each distinct wave id found in it.
		/// </summary>
		public void InitializeFromPutQuestPrepareNetwork(string tableRecords)
		{
			// データベースに敵取得情報をInsertし直す
			DRDatabaseManager dbm = DRDatabaseManager.Instance;
			dbm.TransactionBegin();

			dbm.ClearTable("wave_enemies");
			dbm.InsertRecordWithColumnName("wave_enemies", tableRecords);

			dbm.TransactionCommit();

			// データから必要なIDを抽出する
			List<long> ids = new List<long>();
			try
			{
				// A failed query is swallowed, which leaves the id list empty and the formation
				// dictionary empty after the clear below.
				using (SqliteDataReader dataReader = dbm.ExecuteQuery("SELECT DISTINCT wave_id FROM wave_enemies"))
				{
					if (dataReader.HasRows)
					{
						while (dataReader.Read())
						{
							ids.Add(dataReader.GetInt64(0));
						}
					}
				}
			}
			catch (Exception)
			{
			}

			// 敵の情報を更新する
			_battleFormationDict.Clear();
			foreach (long id in ids)
			{
				// Each formation is stored by its wave id, then its enemy parameters are
				// refreshed.
				DRDataBattleFormation formation = new DRDataBattleFormation(id);
				_battleFormationDict.Add(id, formation);

				formation.UpdateEnemiesParameters();
			}
		}

		private void InitializeFromDBQuestTransformation()
		{
			_questTransformationDict.Clear();
			DRDataQuestTransformation.LoadFromDB(ref _questTransformationDict);
		}
        
		/// <summary>
		/// クエストクリア条件報酬情報を初期化する。
		/// </summary>
		private void InitializeFromDBQuestClearConditionRewards()
		{
			_questConditionRewardDict.Clear();
			DRDataQuestClearConditionReward.LoadFromDB(ref _questConditionRewardDict);
		}

		/// <summary>
		/// 対象のユーザークエストデータの差し替え
		/// </summary>
		/// <param name="user_quests_id"></param>
		private void ResetQuestStatus(long user_quests_id)
		{
			// A status not yet cached is created from its id and added. One already cached is
			// reloaded in place so existing references to it stay valid.
			DRDataQuestStatus data = GetQuestStatus(user_quests_id);

			if (data == null)
			{
				data = new DRDataQuestStatus(user_quests_id);
				_questStatusDict.Add(user_quests_id, data);
				data.LinkDataReferences();
			}
			else
			{
				data.InitializeFromDB();
				// 内部で変わっていく値に影響はないが、数値のインスタンスが取れなくなる怖さがあるので、回しておく。
				data.LinkDataReferences();
			}

			// The quest and its group are re-read and relinked after the status, so they pick up
			// the changed status row.
			data.Quest.QuestGroup.InitializeFromDB();
			data.Quest.InitializeFromDB();

			// クエストが持つ、クエストグループ状態情報・クエスト状態情報···が対象に成り「日」
			data.Quest.QuestGroup.LinkDataReferences();
			data.Quest.LinkDataReferences();
		}

		/// <summary>
		/// 対象のユーザークエストグループデータの差し替え
		/// まだ対応する情報が無いことが多くあるので、その時はユーザーに紐付く状態情報から追加する。
		/// </summary>
		/// <param name="user_quest_groups_id"></param>
		private void ResetQuestGroupStatus(long user_quest_groups_id)
		{
			// Same create-or-reload rule as ResetQuestStatus, but for quest group status rows.
			DRDataQuestGroupStatus data = GetQuestGroupStatus(user_quest_groups_id);

			if (data == null)
			{
				data = new DRDataQuestGroupStatus(user_quest_groups_id);
				data.LinkDataReferences();
				_questGroupStatusDict.Add(user_quest_groups_id, data);
			}
			else
			{
				data.InitializeFromDB();
				data.LinkDataReferences();
			}

			// The owning group is re-read and relinked so it reflects the new group status.
			data.QuestGroup.InitializeFromDB();

			// クエストグループが持つ、クエストグループが対象になる
			data.QuestGroup.LinkDataReferences();
		}

		/// <summary>
		/// 対象のユーザー特別評価値情報データの差し替え
		/// まだ対応する情報が無いことが多くあるので、その時はユーザーに紐付く状態情報から追加する。
		/// </summary>
		/// <param name="id"></param>
		private void ResetQuestGroupSpecialPoint(long id)
		{
			// The getter already loads from the database on a cache miss, so null here means no
			// row was found. The object is then built from the id, cached, and its group and point
			// table are relinked.
			DRDataQuestGroupSpecialPoints data = GetQuestGroupSpecialPoints(id);

			if (data == null)
			{
				data = new DRDataQuestGroupSpecialPoints(id);
				data.LinkDataReferences();
				_questGroupSpecialPointsDict.Add(id, data);
				
				// The id is the quest group id parsed in ReplaceData, so it also keys the group
				// and its point table.
				DRDataQuestGroup questgroupData = GetQuestGroup(id);
				questgroupData.LinkDataReferences();

				DRDataQuestGroupSpecialPointTable pointTableData = GetQuestGroupSpecialPointTable(id);
				pointTableData.LinkDataReferences();
			}
			else
			{
				// A cached entry is refreshed in place, and the point table is relinked against
				// it.
				data.InitializeFromDB();
				data.LinkDataReferences();

				DRDataQuestGroupSpecialPointTable pointTableData = GetQuestGroupSpecialPointTable(id);
				pointTableData.LinkDataReferences();
			}
		}

		/// <summary>
		/// 対象のユーザーの特!条件報酬情報データはintanceが変わることがない気がするので
		/// ので再初期化だけ行う
		/// </summary>
		/// <param name="user_quest_reward_condition_id"></param>
		private void ResetQuestRewardConditionStatus(long user_quest_reward_condition_id)
		{
			// Finds the quest that owns the reward condition row, then reloads and relinks every
			// special clear condition reward of that quest. If the row is not found or the query
			// fails, nothing is refreshed.
			DRDatabaseManager dbm = DRDatabaseManager.Instance;

			DRDataQuest questData = null;
			try
			{
				SqliteDataReader dataReader = dbm.ExecuteQuery("SELECT quest_id FROM user_quest_reward_conditions WHERE id = " + user_quest_reward_condition_id);
				if (dataReader.HasRows)
				{
					dataReader.Read();
					long quest_id = dataReader.GetInt64(0);
					questData = GetQuest(quest_id);
				}
				else
				{
					Debug.LogWarning("Record not found in user_quest_reward_conditions ( ID=" + user_quest_reward_condition_id);
				}
			}
			catch
			{
			}

			if (questData != null)
			{
				foreach (DRDataQuestClearConditionReward clearConditions in questData.SpecialClearConditionRewardList)
				{
					clearConditions.InitializeFromDB();
					clearConditions.LinkDataReferences();
				}
			}
		}
		
		/// <summary>
		/// 日別クリアクエスト情報を初期化する。
		/// </summary>
		public void UpdateDailyQuestClearHistory(long[] cleared_quest_ids, long[] not_cleared_quest_ids, DateTime? lastUpdateHistory )
		{
			// The arrays are copied into new lists, and null becomes an empty list, so both
			// properties are non-null after this call.
			ClearedDailyQuestIDs = cleared_quest_ids != null ? new List<long>(cleared_quest_ids) : new List<long>();
			NotClearedDailyQuestIDs = not_cleared_quest_ids != null ? new List<long>(not_cleared_quest_ids) : new List<long>();
			
			// A missing timestamp falls back to the current server time.
			LastUpdateDailyQuestStatus = lastUpdateHistory.HasValue ? lastUpdateHistory.Value : DRServerTime.Time;
		}
	}

}
