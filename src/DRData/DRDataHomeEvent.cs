/*
 * Holds one home_events row describing a home-screen banner: its banner ID, priority, action type,
 * platform, optional time-condition set and a destination. LoadFromDB reads the single
 * action_value column and, by action type, stores it as either the URL or the scene name. The
 * other of the two is left null. The time-condition set is fetched lazily through the
 * TimeConditionGroupSet getter, which IsAvailable uses. ImageBannerPath builds and caches the
 * banner texture path.
 */
using System.Text;
using Mono.Data.Sqlite;

namespace DRData
{
	
	/// <summary>
	/// HOME 画面のイベントバナー情報
	/// </summary>
	public class DRDataHomeEvent : ADRDatabaseInitializedData
	{
		
		#region CONSTRUCTOR

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="id">生成するデータのID</param>
		/// <param name="bannerId">バナーID</param>
		/// <param name="actionType">アクションタイプ</param>
		/// <param name="url">遷移先URL</param>
		/// <param name="sceneName">遷移先シーン名</param>
		/// <param name="timeConditionSetId">期間条件設定IDリスト</param>
		/// <param name="platform">プラットフォームタイプ</param>
		/// <param name="priority">優先度</param>
		public DRDataHomeEvent(long id, int bannerId, EHomeEventActionType actionType, string url, string sceneName
					, long? timeConditionSetId, EPlatformType platform, int priority) : base(id)
		{
			this._bannerID = bannerId;
			this.ActionType = actionType;
			this.URL = url;
			this.SceneName = sceneName;
			this._timeConditionSetID = timeConditionSetId;
			this.PlatformType = platform;
			this.Priority = priority;
		}

		#endregion CONSTRUCTOR

		#region PROPERTIES

		/// <summary>
		/// 優先度
		/// </summary>
		public int Priority { get; private set; }

		/// <summary>
		/// アクションタイプ
		/// </summary>
		public EHomeEventActionType ActionType { get; private set; }

		/// <summary>
		/// バナー押下時遷移URL
		/// </summary>
		public string URL { get; private set; }

		/// <summary>
		/// バナー押下時遷移先SCENE名
		/// </summary>
		public string SceneName { get; private set; }

		/// <summary>
		/// 期間条件設定への参照
		/// </summary>
		public DRDataTimeConditionGroupSet TimeConditionGroupSet
		{
			// 参照は必要になるまで構築しないようにする
			get
			{
				// The lookup happens on first read when an ID exists; a null result from the
				// manager is not cached, so the next read tries again.
				if(this._timeConditionGroupSet == null)
				{
					if(this._timeConditionSetID != null)
					{
						this.LinkDataReferences();
					}
				}
				
				return this._timeConditionGroupSet;
			}
		}

		/// <summary>
		/// プラットフォームタイプ
		/// </summary>
		public EPlatformType PlatformType { get; protected set; }

		/// <summary>
		/// 画像バナーのパス
		/// </summary>
		public StringBuilder ImageBannerPath
		{
			get
			{
				if(this._imageBannerPath == null)
				{
					this._imageBannerPath = new StringBuilder();
					this._imageBannerPath.Append("texture/event/tex_event_");
					// Four-digit zero padding: banner 25 gives texture/event/tex_event_0025.bin,
					// and a longer ID such as 12345 keeps all its digits.
					this._imageBannerPath.Append(string.Format("{0:D4}", this._bannerID));
					this._imageBannerPath.Append(".bin");
				}
				
				return this._imageBannerPath;
			}
		}

		#endregion PROPERTIES

		#region PUBLIC_METHODS

		/// <summary>
		/// イベントが開催中かどうかを調べます
		/// </summary>
		/// <param name="checkTime">チェックする日時</param>
		/// <returns>開催中かどうか</returns>
		public bool IsAvailable(System.DateTime checkTime)
		{
			// 期間未設定なら開催中と判定
			return this.TimeConditionGroupSet == null
				|| (this.TimeConditionGroupSet.IsConditionMet(checkTime) == true);
		}

		#endregion PUBLIC_METHODS

		#region ADRDatabaseInitializedData_METHODS

		/// <summary>
		/// 初期化
		/// </summary>
		public override void InitializeFromDB()
		{
		}

		/// <summary>
		/// リンクデータの構築
		/// </summary>
		public override void LinkDataReferences()
		{
			if(this._timeConditionSetID == null)
			{
				this._timeConditionGroupSet = null;
			}
			
			else
			{
				// The null check above guarantees the cast has a value.
				this._timeConditionGroupSet =
					DRDataManager.Instance.MiscManager.GetTimeConditionGroupSet((long)this._timeConditionSetID);
			}
		}

		#endregion ADRDatabaseInitializedData_METHODS

		#region STATIC_PUBLIC_METHODS

		/// <summary>
		/// データベースからデータを読込みます。
		/// </summary>
		public static void LoadFromDB(ref DRDataDictionary<long, DRDataHomeEvent> homeEventDict)
		{
			DRDatabaseManager dbMgr = DRDatabaseManager.Instance;

			try
			{
				using(SqliteDataReader sqlReader = dbMgr.ExecuteQuery(
					"SELECT id , banner_id , priority , action_type , action_value , platform_type"
					+ " , time_condition_set_id FROM home_events"))
				{
					if(sqlReader.HasRows)
					{
						while(sqlReader.Read())
						{
							// Column order must match the SELECT: id, banner_id, priority,
							// action_type, action_value, platform_type, time_condition_set_id.
							int index = 0;

							// ID
							int id = sqlReader.GetInt32(index++);

							// バナーID
							int bannerId = sqlReader.GetInt32(index++);

							// 優先度
							int priority = sqlReader.GetInt32(index++);

							// アクションタイプ
							EHomeEventActionType actionType = (EHomeEventActionType)sqlReader.GetInt32(index++);

							// アクションの値
							string actionValue = sqlReader.IsDBNull(index) ? null : sqlReader.GetString(index);
							index++;

							// プラットフォーム
							string platformName = sqlReader.GetString(index++);

							// 期間条件設定ID
							long? timeConditionSetId = sqlReader.IsDBNull(index) ? null : (long?)sqlReader.GetInt64(index);
							index++;

							EPlatformType platform = DRUtility.Data.PlatformTypeFromString(platformName);

							// アクションタイプに応じて遷移先を振り分けます
							string url = null;
							string sceneName = null;
							// Both URL action types take action_value as the URL, and ChangeScene
							// takes it as the scene name. For any other action type the value is
							// dropped and both stay null. Example: ChangeScene with action_value
							// "Shop" gives SceneName "Shop" and URL null.
							if(actionType == EHomeEventActionType.OpenURL || actionType == EHomeEventActionType.OpenUrlByBrowser)
							{
								url = actionValue;
							}
							else if(actionType == EHomeEventActionType.ChangeScene)
							{
								sceneName = actionValue;
							}

							DRDataHomeEvent homeEvent = new DRDataHomeEvent(id, bannerId, actionType, url, sceneName
								, timeConditionSetId, platform, priority);

							// An exception during the query or a row stops the loop and is
							// discarded by the empty catch; rows added earlier remain.
							homeEventDict.Add(homeEvent.ID, homeEvent);
						}
					}
					else
					{
					}
				}
			}
			catch(System.Exception)
			{
			}
		}

		#endregion STATIC_PUBLIC_METHODS

		#region PRIVATE_METHODS
		#endregion PRIVATE_METHODS
		
		#region FIELDS_AND_AUTO_PROPERTIES

		/// <summary>
		/// 期間条件設定への参照
		/// </summary>
		private DRDataTimeConditionGroupSet _timeConditionGroupSet = null;

		/// <summary>
		/// イベント画像のパス
		/// </summary>
		private StringBuilder _imageBannerPath = null;

		/// <summary>
		/// バナーID
		/// </summary>
		private int _bannerID = int.MinValue;

		/// <summary>
		/// 期間条件設定IDリスト
		/// </summary>
		private long? _timeConditionSetID = null;

		#endregion FIELDS_AND_AUTO_PROPERTIES

	}

}
