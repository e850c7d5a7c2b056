/*
 * Loads quest group master rows from the local database and exposes them, together with their
 * child quests, the player's group status, events, reward set, category, time conditions and
 * texture change set. Static LoadFromDB builds every group in three passes: quest IDs grouped by
 * quest_group_id, user_quest_groups IDs keyed by quest_group_id, and then one quest_groups row per
 * instance. InitializeFromDB instead reloads a single existing instance by its ID. Both paths
 * store only IDs, and LinkDataReferences turns them into objects through the DRDataManager
 * managers. Most reference properties call LinkDataReferences on demand, so they can be read
 * without linking first.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Collections;
using System.Collections.Generic;


namespace DRData
{
/////////////////////////////////////////////////////////////////////////////////////////////////
	public class DRDataQuestGroup : ADRDatabaseInitializedData
	{
		/// <summary>
		/// Built only by LinkDataReferences, in the same order as _questIDList; null until the
		/// first link.
		/// </summary>
		private List<DRDataQuest> _fullQuestList;
		private DRDataTimeConditionGroupSet _timeConditionGroupSet;
		private DRDataRewardSet _clearRewardSet;
		private DRDataQuestGroupSpecialPointTable _specialPointTable;
		/// <summary>
		/// Set once SpecialPointTable has been evaluated, so a null result is cached too and is not
		/// looked up again.
		/// </summary>
		private bool Link_specialPointTable = false;
		private DRDataQuestCategory _questCategory;
		private StringBuilder _imageSpecialPointPath;
		private StringBuilder _imageIconPath;
		private DRDataEnemyDropTextureChangeSet _enemyDropTextureChangeSet;

		/// <summary>
		/// Filled only by LinkDataReferences, so GetActiveEvent sees an empty list until a link has
		/// run.
		/// </summary>
		private List<DRDataQuestEvent> _eventList = new List<DRDataQuestEvent>();
		/// <summary>
		/// The constructor replaces this with the list it is given, not a copy, and
		/// InitializeFromDB clears and refills whichever list is held.
		/// </summary>
		private List<Int64> _questIDList = new List<Int64>();

		/// <summary>
		/// Assigned only in LinkDataReferences, from _statusID; stays null when the player has no
		/// user_quest_groups row.
		/// </summary>
		private DRDataQuestGroupStatus _status;
		private Int64? _statusID;
		private Int64? _clearRewardSetID;
		private Int64? _timeConditionSetID;
		private int? _specialQuestType;
		private Int64? _questCategoryId;
		private int? _iconId;
		private string _rankingUrlFormat;
		private string _hintsAndTipsPageHash;
		private Int64? _enemyDropTextureChangeSetID;

		public DRDataQuestGroup(
			Int64 id,
			string name,
			EQuestType kind,
			int orderNumber,
			Int64? rewardSetID,
			string url,
			EElement trademark,
			Int64? timeConditionSetID,
			int? specialQuestType,
			Int64? questCategoryID,
			int? iconID,
			bool isImpossibleRec,
			string rankingUrl, 
			string hintsAndTipsPageHash,
			Int64? enemyDropTextureChangeSetID,
			EUserGrade userGrade,
			List<Int64> questIDs,
			Int64? userQuestID,
			IDictionary<string, object> jsonParams)
			: base(id)
		{
			this.Name = name;
			this.Type = kind;
			this.OrderNumber = orderNumber;
			this._clearRewardSetID = rewardSetID;
			this.SpecialWebViewURL = url;
			this.Element = trademark;
			this._timeConditionSetID = timeConditionSetID;
			this._specialQuestType = specialQuestType;
			this._questCategoryId = questCategoryID;
			this._iconId = iconID;
			this.IsImpossibleRec = isImpossibleRec;
			this._questIDList = questIDs;
			this._statusID = userQuestID;
			this._rankingUrlFormat = rankingUrl;
			this._hintsAndTipsPageHash = hintsAndTipsPageHash;
			this._enemyDropTextureChangeSetID = enemyDropTextureChangeSetID;
			this.UserGrade = userGrade;

			this.SetJsonParams(jsonParams);
		}

		public static int SPECIAL_QUEST_REGULARS = 19;
		
		/// <summary>
		/// Column order here must match the reader index sequence in LoadFromDB, because values are
		/// read by position.
		/// </summary>
		private static readonly string SELECT_ALL =
			"SELECT id , name , kind , order_number , reward_set_id , url , trademark , time_condition_set_id ," +
			"special_quest_type , quest_category_id , icon_id , is_impossible_rec , ranking_url , hint_url , " +
			"enemy_drop_texture_change_set_id, user_grade, params " +
			"FROM quest_groups ";

		public string Name { get; private set; }
		public EQuestType Type { get; private set; }
		public int OrderNumber { get; private set; }
		/// <summary>
		/// Starts from a default chosen by Type, then lets the linked group status override it, and
		/// finally raises it to New if any quest available now is New. For example, a Gate group
		/// with a default-access quest starts as New; a Main group starts as Unavailable. Types not
		/// listed in the switch start from 0.
		/// </summary>
		public EQuestStatus Status
		{
			get
			{
				EQuestStatus status = 0;
				switch (Type)
				{
					case EQuestType.Main:
					case EQuestType.Sub:
						status = EQuestStatus.Unavailable;
						break;
						
					case EQuestType.Special:
					case EQuestType.Gate:
					case EQuestType.Challenge:
					case EQuestType.Triathlon:
						// 通常はいつでもプレイ可能なので、具体的なステータスは初期化しない
						status = HasDefaultAccessQuest ? EQuestStatus.New : EQuestStatus.Unavailable;
						break;
				}
				
				// _status is only set by LinkDataReferences; on Special, Gate, Challenge and
				// Triathlon the HasDefaultAccessQuest read above has already triggered that link
				// through FullQuestList.
				if (_status != null)
				{
					status = _status.Status;

					// DRDataQuestのいずれかのステータスがNewだったら、DRDataQuestGroupのステータスもNewにしてあげよう
					var quests = this.FullQuestList;
					for (int i = 0; i < quests.Count; ++i)
					{
						var quest = quests[i];
						if (quest.IsAvailable(DRServerTime.Time) == true && quest.Status == EQuestStatus.New)
						{
							status = EQuestStatus.New;
							break;
						}
					}
				}

				return status;
			}
		}

		/// <summary>
		/// True as soon as one quest in the full list allows default access; false for an empty
		/// list.
		/// </summary>
		public bool HasDefaultAccessQuest
		{
			get
			{
				var quests = this.FullQuestList;
				for (int i = 0; i < quests.Count; ++i)
				{
					if (quests[i].CanDefaultAccess == true)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Builds a new list on each read, keeping full-list order and dropping quests whose
		/// IsAvailable is false at the current server time.
		/// </summary>
		public List<DRDataQuest> QuestList
		{
			get
			{
				List<DRDataQuest> list = new List<DRDataQuest>();
				List<DRDataQuest> fullQuestList = this.FullQuestList;
				for (int i = 0; i < fullQuestList.Count; ++i)
				{
					if (fullQuestList[i].IsAvailable(DRServerTime.Time) == true)
					{
						list.Add(fullQuestList[i]);
					}
				}
				return list;
			}
		}

		public List<DRDataQuest> FullQuestList
		{
			get
			{
				// Triggers a full relink, which rebuilds this list and every other reference.
				if (_fullQuestList == null)
				{
					LinkDataReferences();
				}
				return _fullQuestList;
			}
		}

		public DRDataTimeConditionGroupSet TimeConditionGroupSet
		{
			get
			{
				// Only a null check guards this, so a group with no time condition set ID relinks
				// on every read and still returns null.
				if (_timeConditionGroupSet == null)
				{
					LinkDataReferences();
				}
				return _timeConditionGroupSet;
			}
		}

		public string SpecialWebViewURL { get; private set; }

		public DRDataRewardSet ClearRewardSet
		{
			get
			{
				// The ID check prevents relinking when the group has no reward set.
				if (_clearRewardSet == null && _clearRewardSetID != null)
				{
					LinkDataReferences();
				}
				return _clearRewardSet;
			}
		}

		public EElement Element { get; private set; }

		public DRDataQuestGroupSpecialPointTable SpecialPointTable
		{
			get
			{
				// Runs once per instance; a group whose special quest type is null or not
				// SpecialPoint keeps a null table.
				if (!Link_specialPointTable)
				{
					if (_specialQuestType != null)
					{
						_specialPointTable = null;

						if (_specialQuestType.Value == (int)ESpecialQuestType.SpecialPoint)
						{
							_specialPointTable = DRDataManager.Instance.QuestManager.GetQuestGroupSpecialPointTable(this.ID);
							// Runs a full relink alongside the table lookup, rebuilding the quest
							// list, status and other references.
							LinkDataReferences();
						}
					}
					Link_specialPointTable = true;
				}
				return _specialPointTable;
			}
		}

		public DRDataQuestCategory QuestCategory
		{
			get
			{
				if (_questCategory == null && _questCategoryId != null)
				{
					LinkDataReferences();
				}
				return _questCategory;
			}
		}

		/// <summary>
		/// A group without a time condition set counts as always available.
		/// </summary>
		public bool IsAvailable(DateTime checkTime)
		{
			return (this.TimeConditionGroupSet == null ||
				this.TimeConditionGroupSet.IsConditionMet(checkTime));
		}
		
		/// <summary>
		/// Built once from the ID padded to six digits, e.g. ID 123 gives
		/// "texture/specialpoint/tex_specialpoint_000123.bin". The same StringBuilder is returned
		/// each time, so a caller that edits it changes the cached path.
		/// </summary>
		public StringBuilder ImageSpecialPointPath
		{
			get
			{
				if (_imageSpecialPointPath == null)
				{
					_imageSpecialPointPath = new StringBuilder();
					_imageSpecialPointPath.Append("texture/specialpoint/tex_specialpoint_");
					_imageSpecialPointPath.Append(this.ID.ToString("D6"));
					_imageSpecialPointPath.Append(".bin");
				}
				return _imageSpecialPointPath;
			}
		}

		/// <summary>
		/// Pads the icon ID to four digits, e.g. 7 gives
		/// "texture/specialquest_icon/tex_specialquest_icon_0007.bin"; with no icon ID it returns
		/// null and caches nothing.
		/// </summary>
		public StringBuilder ImageIconPath
		{
			get
			{
				if (_imageIconPath == null)
				{
					if (_iconId == null)
					{
						return null;
					}
					
					_imageIconPath = new StringBuilder();
					_imageIconPath.Append("texture/specialquest_icon/tex_specialquest_icon_");
					_imageIconPath.Append(_iconId.Value.ToString("D4"));
					_imageIconPath.Append(".bin");
				}
				return _imageIconPath;
			}
		}

		public bool IsImpossibleRec
		{
			get;
			private set;
		}

		/// <summary>
		/// Null when the format is null or empty, which covers both loaders: LoadFromDB keeps a DB
		/// null, InitializeFromDB turns it into an empty string. Otherwise every "{0}" is replaced
		/// by the player's invite code.
		/// </summary>
		public string TimeAttackRankingURL
		{
			get
			{
				if (string.IsNullOrEmpty(_rankingUrlFormat))
				{
					return null;
				}

				string userPlayerID = DRDataManager.Instance.UserManager.Player.InviteCode;
				return _rankingUrlFormat.Replace("{0}", userPlayerID);
			}
		}

		/// <summary>
		/// Null when the group has no linked status or the status has no entry.
		/// </summary>
		public Int64? EntriedRankingQuestID
		{
			get
			{
				return ((_status == null || _status.EntriedRankingQuestID == null) ? null : (Int64?)_status.EntriedRankingQuestID.Value);
			}
		}

		public string HintsAndTipsPageHash
		{
			get
			{
				return _hintsAndTipsPageHash;
			}
		}

		public DRDataEnemyDropTextureChangeSet EnemyDropTextureChangeSet
		{
			get
			{
				if (_enemyDropTextureChangeSetID != null && _enemyDropTextureChangeSet == null)
				{
					LinkDataReferences();
				}
				return _enemyDropTextureChangeSet;
			}
		}

		public EUserGrade UserGrade { get; private set; }

		/// <summary>
		/// コラボ
		/// </summary>
		public bool Collabo { get; private set; }

		/// <summary>
		/// 強
		/// </summary>
		public bool Strong { get; private set; }

		/// <summary>
		/// ビギナー
		/// </summary>
		public bool Beginner { get; private set; }

		/// <summary>
		/// すべて
		/// </summary>
		public bool ShowAll { get; private set; }

		public string SpecialCategory { get; private set; }

		/// <summary>
		/// A null dictionary, for example when the params column is null or its JSON is not an
		/// object, gives the defaults: every flag false except ShowAll, which is true. A flag is
		/// set only when its value's ToString is exactly "1", so a missing key keeps the default.
		/// </summary>
		private void SetJsonParams(IDictionary<string, object> jsonParams)
		{
			if (jsonParams == null)
			{
				this.Collabo = false;
				this.Strong = false;
				this.Beginner = false;
				this.ShowAll = true;
				this.SpecialCategory = null;
				return;
			}

			this.Collabo = jsonParams.ContainsKey("collabo") ? jsonParams["collabo"].ToString() == "1" : false;
			this.Strong = jsonParams.ContainsKey("strong") ? jsonParams["strong"].ToString() == "1" : false;
			this.Beginner = jsonParams.ContainsKey("beginner") ? jsonParams["beginner"].ToString() == "1" : false;
			this.ShowAll = jsonParams.ContainsKey("show_all") ? jsonParams["show_all"].ToString() == "1" : true;
			this.SpecialCategory = jsonParams.ContainsKey("sp_category") ? jsonParams["sp_category"].ToString() : null;
		}

		public bool IsUnitLimitQuest
		{
			// Compares the raw special quest type against 5; a null type is never a unit limit
			// quest.
			get { return (_specialQuestType != null && _specialQuestType.Value == 5); }
		}

		public bool IsMultipleUnitsLimitQuest
		{
			get { return Type == EQuestType.Triathlon; }
		}

		////////////////////////////////////////////////////
		// ADRDatabaseInitializedData

		/// <summary>
		/// DBからデータを取ってくる
		/// </summary>
		public override void InitializeFromDB()
		{
			// Reloads this instance in place from its own ID; any exception ends the load
			// silently, leaving fields already assigned and the quest ID list possibly partly
			// filled.
			DRDatabaseManager dataManager = DRDatabaseManager.Instance;

			// 親子関係を同期化するリストはクリア
			_questIDList.Clear();

			try
			{
				// 自分のプロパティを初期化
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT name , kind , order_number , reward_set_id , url , trademark , time_condition_set_id , ");
				CommandStatementBuilder.Append("special_quest_type , quest_category_id , icon_id , is_impossible_rec , ranking_url , hint_url, ");
				CommandStatementBuilder.Append("enemy_drop_texture_change_set_id, user_grade, params ");
				CommandStatementBuilder.Append("FROM quest_groups WHERE id=");
				CommandStatementBuilder.Append(this.ID);
				using (var reader = dataManager.ExecuteQuery(CommandStatementBuilder.ToString()))
				{
					if (reader.HasRows)
					{
						// i walks the columns in SELECT order, and nullable columns advance it on
						// a separate line after the IsDBNull check.
						int i = 0;
						reader.Read();

						// DBから情報を取ってきて自分のプロパティを初期化してやるぜ！
						this.Name = reader.GetString(i++);
						this.Type = (EQuestType)reader.GetInt32(i++);
						this.OrderNumber = reader.GetInt32(i++);
						this._clearRewardSetID = reader.IsDBNull(i) ? (Int64?)null : reader.GetInt64(i);
						i++;
						this.SpecialWebViewURL = reader.IsDBNull(i) ? null : reader.GetString(i);
						i++;
						this.Element = (EElement)reader.GetInt32(i++);
						this._timeConditionSetID = reader.IsDBNull(i) ? (Int64?)null : reader.GetInt64(i);
						i++;
						this._specialQuestType = reader.IsDBNull(i) ? (int?)null : reader.GetInt32(i);
						i++;
						this._questCategoryId = reader.IsDBNull(i) ? (int?)null : (int?)reader.GetInt64(i);
						i++;
						this._iconId = reader.IsDBNull(i) ? (int?)null : (int?)reader.GetInt64(i);
						i++;
						this.IsImpossibleRec = reader.IsDBNull(i) ? false : DRUtility.Data.DBIntegerToBool(reader.GetInt32(i));
						i++;
						// Null ranking and hint columns become empty strings here.
						this._rankingUrlFormat = reader.IsDBNull(i) ? string.Empty : reader.GetString(i);
						i++;
						this._hintsAndTipsPageHash = reader.IsDBNull(i) ? string.Empty : reader.GetString(i);
						i++;
						this._enemyDropTextureChangeSetID = reader.IsDBNull(i) ? (Int64?)null : reader.GetInt64(i);
						i++;
						// A null user grade becomes enum value 0.
						this.UserGrade = (EUserGrade)(reader.IsDBNull(i) ? 0 : reader.GetInt32(i));
						i++;
						var json = reader.IsDBNull(i) ? null : reader.GetString(i);
						i++;
						var jsonParams = MiniJSON.Json.Deserialize(json) as IDictionary<string, object>;

						// パラメータの設定
						SetJsonParams(jsonParams);
					}
					else
					{
						// DB上にデータが存在しない場合は処理しない
					}
				}

				// インスタンス作成のために、questのIDを先に作る
				using (var reader = dataManager.ExecuteQuery("SELECT id FROM quests WHERE quest_group_id=" + this.ID + " ORDER BY order_number"))
				{
					// ORDER BY order_number keeps the child IDs in play order, and
					// LinkDataReferences relies on that order for the full quest list.
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							int i = 0;

							// DBから情報を取ってきて自分のプロパティを初期化してやるぜ！
							Int64 childID = reader.GetInt64(i++);
							this._questIDList.Add(childID);
						}
					}
					else
					{
						// DB上にデータが存在しない場合は処理スルー
					}
				}

				// UserQuestGroupのIDを設定
				using (var reader = dataManager.ExecuteQuery("SELECT id FROM user_quest_groups WHERE quest_group_id=" + this.ID))
				{
					// ユーザーデータは無データの可能性があるので、一旦リセットしてから設定する
					this._statusID = null;

					// Only the first matching user row is used; without one _statusID stays null
					// and no status is linked.
					if (reader.HasRows)
					{
						reader.Read();
						this._statusID = ((Int64?)reader.GetInt64(0));
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// 他のデータと参照を貼る
		/// 例：前提クエストへの参照、次に出現するクエストへの参照、などなど
		/// </summary>
		public override void LinkDataReferences()
		{
			// Safe to call repeatedly: the quest list and event list are rebuilt from scratch and
			// the other references are reassigned from their stored IDs.
			DRDataManager dataManager = DRDataManager.Instance;

			// フルクエスト配列を設定
			this._fullQuestList = new List<DRDataQuest>();
			DRDataQuestManager questManager = dataManager.QuestManager;
			for (int i = 0; i < _questIDList.Count; ++i)
			{
				// Adds whatever GetQuest returns for each ID, keeping the order of _questIDList.
				this._fullQuestList.Add(questManager.GetQuest(_questIDList[i]));
			}

			// QuestGroupStatusへの参照設定
			if (_statusID != null)
			{
				this._status = questManager.GetQuestGroupStatus(_statusID.Value);
			}

			this._eventList.Clear();
			// Scans every known quest event and keeps those whose group ID list contains this
			// group.
			foreach (DRDataQuestEvent dataQuestEvent in questManager.QuestEventDict.Values)
			{
				if (dataQuestEvent.QuestGroupIDList.Contains(this.ID))
				{
					_eventList.Add(dataQuestEvent);
				}
			}

			if (_clearRewardSetID != null)
			{
				this._clearRewardSet = dataManager.EconomyManager.GetRewardSet(_clearRewardSetID.Value);
			}

			// Logs only; linking continues with a null special quest type.
			if (_specialQuestType == null)
			{
				Debug.LogError("DRDataQuestGroup _specialQuestType is null.");
			}

			if (_questCategoryId != null)
			{
				this._questCategory = DRDataManager.Instance.QuestManager.GetQuestCategory(_questCategoryId.Value);
			}

			// Unlike the other references this is reset to null when there is no ID, so relinking
			// can clear it.
			this._timeConditionGroupSet = _timeConditionSetID == null ? null : dataManager.MiscManager.GetTimeConditionGroupSet(_timeConditionSetID.Value);

			if (_enemyDropTextureChangeSetID != null)
			{
				this._enemyDropTextureChangeSet = DRDataManager.Instance.UnitManager.GetEnemyDropTextureChangeSet(_enemyDropTextureChangeSetID.Value, true);
			}
		}

		/// <summary>
		/// Returns the first linked event whose time conditions hold at checkTime, in the order the
		/// event dictionary was scanned, or null when none match.
		/// </summary>
		public DRDataQuestEvent GetActiveEvent(DateTime checkTime)
		{
			foreach (DRDataQuestEvent dataQuestEvent in _eventList)
			{
				if (dataQuestEvent.TimeConditionGroupSet.IsConditionMet(checkTime))
				{
					return dataQuestEvent;
				}
			}

			return null;
		}

		/// <summary>
		/// Both helper dictionaries are filled first, so each row can be given its quest IDs and
		/// user group ID at construction time. An exception stops the loop silently, keeping the
		/// groups already added.
		/// </summary>
		public static void LoadFromDB(ref DRDataDictionary<Int64, DRDataQuestGroup> questGroupDict)
		{
			DRDatabaseManager dataManager = DRDatabaseManager.Instance;

			var questIDGroupDict = new DRDataDictionary<Int64, List<Int64>>();
			DRDataQuestGroup.LoadQuestIDFromDB(ref questIDGroupDict);

			var userQuestGroupIDDict = new DRDataDictionary<Int64, Int64>();
			DRDataQuestGroup.LoadUserQuestGroupIDFromDB(ref userQuestGroupIDDict);

			try
			{
				using (var reader = dataManager.ExecuteQuery(SELECT_ALL))
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							int i = 0;
							Int64 id = reader.GetInt64(i++);
							string name = reader.GetString(i++);
							EQuestType kind = (EQuestType)reader.GetInt32(i++);
							int orderNumber = reader.GetInt32(i++);
							Int64? rewardSetID = reader.IsDBNull(i) ? (Int64?)null : reader.GetInt64(i);
							i++;
							string url = reader.IsDBNull(i) ? null : reader.GetString(i);
							i++;
							EElement trademark = (EElement)reader.GetInt32(i++);
							Int64? timeConditionSetID = reader.IsDBNull(i) ? (Int64?)null : reader.GetInt64(i);
							i++;
							int? specialQuestType = reader.IsDBNull(i) ? (int?)null : reader.GetInt32(i);
							i++;
							Int64? questCategoryID = reader.IsDBNull(i) ? (int?)null : (int?)reader.GetInt64(i);
							i++;
							int? iconID = reader.IsDBNull(i) ? (int?)null : (int?)reader.GetInt64(i);
							i++;
							bool isImpossibleRec = reader.IsDBNull(i) ? false : DRUtility.Data.DBIntegerToBool(reader.GetInt32(i));
							i++;
							string rankingUrlFormat = reader.IsDBNull(i) ? null : reader.GetString(i);
							i++;
							string hintHash = reader.IsDBNull(i) ? string.Empty : reader.GetString(i);
							i++;
							// The index is advanced on the same line here, unlike the neighbouring
							// columns.
							Int64? enemyDropTextureChangeSetID = reader.IsDBNull(i) ? (Int64?)null : reader.GetInt64(i); i++;
							EUserGrade userGrade = (EUserGrade)(reader.IsDBNull(i) ? 0 : reader.GetInt32(i));
							i++;
							var json = reader.IsDBNull(i) ? null : reader.GetString(i);
							i++;
							var jsonParams = MiniJSON.Json.Deserialize(json) as IDictionary<string, object>;

							var questIDList = questIDGroupDict.DRGetValue(id, true);
							// The containment check leaves userQuestGroupID null when the player
							// has no row for this group.
							Int64? userQuestGroupID = (userQuestGroupIDDict.ContainsKey(id) ? (Int64?)userQuestGroupIDDict.DRGetValue(id, true) : null);

							DRDataQuestGroup dataQuestGroup = new DRDataQuestGroup(id,
																					name,
																					kind,
																					orderNumber,
																					rewardSetID,
																					url,
																					trademark,
																					timeConditionSetID,
																					specialQuestType,
																					questCategoryID,
																					iconID,
																					isImpossibleRec,
																					rankingUrlFormat,
																					hintHash,
																					enemyDropTextureChangeSetID,
																					userGrade,
																					questIDList,
																					userQuestGroupID,
																					jsonParams);
							questGroupDict.Add(dataQuestGroup.ID, dataQuestGroup);
						}
					}
					else
					{
						// DB上にデータが存在しない場合は無視
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Builds one ID list per quest group. Because the query sorts all quests by order_number,
		/// appending as rows arrive leaves each group's list in play order.
		/// </summary>
		private static void LoadQuestIDFromDB(ref DRDataDictionary<Int64, List<Int64>> questIDDict)
		{
			DRDatabaseManager dataManager = DRDatabaseManager.Instance;

			try
			{
				// この状態でリストに入れると読込み順が狂う可能性があるために、order_number順で取ってくる
				using (var reader = dataManager.ExecuteQuery("SELECT id, quest_group_id FROM quests ORDER BY order_number "))
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							int i = 0;
							Int64 id = reader.GetInt64(i++);
							Int64 questGroupID = reader.GetInt64(i++);

							var questIDList = questIDDict.DRGetValue(questGroupID, false);
							// The first quest seen for a group creates that group's list.
							if (questIDList == null)
							{
								questIDList = new List<Int64>();
								questIDDict.Add(questGroupID, questIDList);
							}
							questIDList.Add(id);
						}
					}
					else
					{
						// DB上にデータが存在しない場合は処理しない
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Maps quest_group_id to the user_quest_groups row ID, the reverse of the column order in
		/// the query.
		/// </summary>
		private static void LoadUserQuestGroupIDFromDB(ref DRDataDictionary<Int64, Int64> userQuestGroupIDDict)
		{
			DRDatabaseManager dataManager = DRDatabaseManager.Instance;

			try
			{
				using (var reader = dataManager.ExecuteQuery("SELECT id , quest_group_id FROM user_quest_groups"))
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							int i = 0;
							Int64 id = reader.GetInt64(i++);
							Int64 questGroupID = reader.GetInt64(i++);

							userQuestGroupIDDict.Add(questGroupID, id);
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
