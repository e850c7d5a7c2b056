/*
 * Holds one events row: description, URL, action type, platform, banner, priority, whether the end
 * time is hidden, and an optional time-condition set ID. The time-condition set is resolved
 * lazily: the TimeConditionGroupSet getter calls LinkDataReferences on first use when an ID is
 * present. IsAvailable, GetStartDate and GetEndDate all go through that getter. LoadFromDB reads
 * every row, maps the platform string through PlatformTypeFromString, defaults NULL optional
 * columns, and adds one object per row.
 */
using UnityEngine;
using System.Text;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// イベント情報
	/// </summary>
	public class DRDataEvent : ADRDatabaseInitializedData
	{

		#region CONSTRUCTOR

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="id">生成するデータのID</param>
		/// <param name="bannerId">バナーID</param>
		/// <param name="description">バナーの下に載せるイベントの説明</param>
		/// <param name="url">遷移URL</param>
		/// <param name="actionType">アクションタイプ</param>
		/// <param name="timeConditionSetId">期間条件設定IDリスト</param>
		/// <param name="platform">	プラットフォームタイプ</param>
		/// <param name="hideTime">終了時間を非表示にする場合はtrue</param>
		/// <param name="priority">優先度</param>
		public DRDataEvent(long id, int bannerId, string description, string url
					, EHomeEventActionType actionType, long? timeConditionSetId
					, EPlatformType platform, bool hideTime, int priority) : base(id)
		{
			this._bannerID = bannerId;
			this.Description = description;
			this.URL = url;
			this.EventActionType = actionType;
			this._timeConditionSetID = timeConditionSetId;
			this.PlatformType = platform;
			this.IsHideTime = hideTime;
			this.Priority = priority;
		}

		#endregion CONSTRUCTOR

		#region PROPERTIES

		/// <summary>
		/// バナーの下に載せるイベントの説明
		/// </summary>
		public string Description { get; private set; }

		/// <summary>
		/// 遷移URL
		/// </summary>
		public string URL { get; private set; }

		/// <summary>
		/// アクションタイプ
		/// </summary>
		public EHomeEventActionType EventActionType { get; private set; }

		/// <summary>
		/// 期間条件設定への参照
		/// </summary>
		public DRDataTimeConditionGroupSet TimeConditionGroupSet
		{
			// 参照は必要になるまで構築しないようにする
			get
			{
				// With no ID the getter never links and returns null. If the manager returns null
				// for an ID, the field stays null and each later read looks it up again.
				if(this._timeConditionGroupSet == null)
				{
					if(this._timeConditionSetID != null)
					{
						// LinkDataReferences overwrites the cached field, so calling it directly
						// also refreshes the reference.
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
		/// 終了時間を非表示にする場合はtrue
		/// </summary>
		public bool IsHideTime { get; protected set; }

		/// <summary>
		/// 優先度
		/// </summary>
		public int Priority { get; private set; }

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
					// Pads the banner ID to four digits, so 7 gives
					// texture/event/tex_event_0007.bin. Non-positive IDs get no fallback texture,
					// and the result is cached after the first read.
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

		/// <summary>
		/// 開始日時を取得する
		/// </summary>
		/// <returns>開始日時。MinValueなら開始日時無し</returns>
		public System.DateTime GetStartDate()
		{
			// MinValue marks "no start date"; it is returned both when no time condition is set
			// and when the group set gives no start boundary.
			System.DateTime date = System.DateTime.MinValue;
			
			if(this.TimeConditionGroupSet == null)
			{
				return date;
			}

			// The boundary is taken relative to the current server time, not a caller-supplied
			// time, so the answer can change as time passes.
			System.DateTime? tmpDate =
				this.TimeConditionGroupSet.GetPeriodBoundary(DRServerTime.Time
					, DRDataTimeCondition.EPeriodBoundaryType.Start);
			if(tmpDate == null)
			{
				return date;
			}
			date = (System.DateTime)tmpDate;

			return date;
		}

		/// <summary>
		/// 終了日時を取得する
		/// </summary>
		/// <returns>終了日時。MinValueなら終了日時無し</returns>
		public System.DateTime GetEndDate()
		{
			System.DateTime date = System.DateTime.MinValue;
			
			if(this.TimeConditionGroupSet == null)
			{
				return date;
			}

			System.DateTime? tmpDate =
				this.TimeConditionGroupSet.GetPeriodBoundary(DRServerTime.Time
					, DRDataTimeCondition.EPeriodBoundaryType.End);
			if(tmpDate == null)
			{
				// Only the end path logs a warning when the set gives no boundary; a missing start
				// date is returned silently.
				Debug.LogWarning("EndDate is null in DRDataEvent.");
				return date;
			}
			date = (System.DateTime)tmpDate;

			return date;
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
				// The null case is handled above, so the cast always has a value here.
				this._timeConditionGroupSet =
					DRDataManager.Instance.MiscManager.GetTimeConditionGroupSet((long)this._timeConditionSetID);
			}
		}

		#endregion ADRDatabaseInitializedData_METHODS

		#region STATIC_PUBLIC_METHODS

		/// <summary>
		/// データベースからデータを読込みます。
		/// </summary>
		public static void LoadFromDB(ref DRDataDictionary<long, DRDataEvent> eventDict)
		{
			DRDatabaseManager dbMgr = DRDatabaseManager.Instance;

			try
			{
				using(SqliteDataReader sqlReader = dbMgr.ExecuteQuery(
					"SELECT id , body , banner_id , url , platform_type , time_condition_set_id"
					+ " , is_hide_time , priority , action_type FROM events"))
				{
					if(sqlReader.HasRows)
					{
						while(sqlReader.Read())
						{
							// Columns are read by position in SELECT order: id, body, banner_id,
							// url, platform_type, time_condition_set_id, is_hide_time, priority,
							// action_type.
							int index = 0;

							// ID
							long id = sqlReader.GetInt64(index++);

							// 説明
							string description = sqlReader.GetString(index++);

							// バナーID
							int bannerId = sqlReader.GetInt32(index++);

							// URL
							string url = sqlReader.GetString(index++);

							// プラットフォーム
							string platformName = sqlReader.GetString(index++);

							// 期間条件設定ID
							long? timeConditionSetId = sqlReader.IsDBNull(index) ? null : (long?)sqlReader.GetInt64(index);
							index++;

							// 終了時間を非表示にするか
							bool hideTime = sqlReader.IsDBNull(index) ? false : DRUtility.Data.DBIntegerToBool(sqlReader.GetInt32(index));
							index++;

							// 優先度
							int priority = sqlReader.IsDBNull(index) ? 0 : sqlReader.GetInt32(index);
							index++;

							// アクションタイプ
							int actionType = sqlReader.IsDBNull(index) ? 0 : sqlReader.GetInt32(index);
							index++;

							EPlatformType platform = DRUtility.Data.PlatformTypeFromString(platformName);

							// The action type integer is cast to the enum without a range check.
							DRDataEvent eventData = new DRDataEvent(id, bannerId, description, url
								, (EHomeEventActionType)actionType, timeConditionSetId, platform, hideTime, priority);

							// An exception anywhere in the loop ends the load, and the empty catch
							// below drops it without logging; rows already added stay.
							eventDict.Add(eventData.ID, eventData);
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
