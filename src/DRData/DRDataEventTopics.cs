/*
 * Holds one event_topics row: title, URL, whether it may be shown during the tutorial, and an
 * optional time-condition set ID. The time-condition set is looked up lazily by the
 * TimeConditionGroupSet getter through LinkDataReferences. IsAvailable, GetStartDate and
 * GetEndDate all read the set through that getter. LoadFromDB reads every row, turning a NULL
 * title or URL into null and a NULL tutorial flag into false.
 */
using UnityEngine;
using System.Text;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// イベント配信の話題にのぼるもの
	/// </summary>
	public class DRDataEventTopics : ADRDatabaseInitializedData
	{

		#region CONSTRUCTOR

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="id">生成するデータのID</param>
		/// <param name="title">タイトル</param>
		/// <param name="url">URL</param>
		/// <param name="isTutorial">チュートリアル中に配信可能か</param>
		/// <param name="timeConditionSetId">期間条件設定IDリスト</param>
		public DRDataEventTopics(long id, string title, string url, bool isTutorial, long? timeConditionSetId) : base(id)
		{
			this.URL		= url;
			this.Title		= title;
			this.IsTutorial = isTutorial;
			this._timeConditionSetID = timeConditionSetId;
		}

		#endregion CONSTRUCTOR

		#region PROPERTIES

		/// <summary>
		/// タイトル
		/// </summary>
		public string Title { get; private set; }
		
		/// <summary>
		/// URL
		/// </summary>
		public string URL { get; private set; }
		
		/// <summary>
		/// チュートリアル中に配信可能か
		/// </summary>
		public bool IsTutorial { get; private set; }

		/// <summary>
		/// 期間条件設定への参照
		/// </summary>
		public DRDataTimeConditionGroupSet TimeConditionGroupSet
		{
			// 参照は必要になるまで構築しないようにする
			get
			{
				// A topic with no set ID never links, and IsAvailable then treats it as available
				// at any time.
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
			// DateTime.MinValue marks a missing date; both an absent set and an absent boundary
			// return it.
			System.DateTime date = System.DateTime.MinValue;
			
			if(this.TimeConditionGroupSet == null)
			{
				return date;
			}

			// The boundary is computed against DRServerTime.Time, the current server time, not a
			// caller-supplied time.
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

			// Same steps as GetStartDate but for the End boundary; a missing end boundary returns
			// MinValue without any log.
			System.DateTime? tmpDate =
				this.TimeConditionGroupSet.GetPeriodBoundary(DRServerTime.Time
					, DRDataTimeCondition.EPeriodBoundaryType.End);
			if(tmpDate == null)
			{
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
			// Setting null when no ID is stored keeps the getter returning null without a lookup.
			if(this._timeConditionSetID == null)
			{
				this._timeConditionGroupSet = null;
			}
			else
			{
				this._timeConditionGroupSet =
					DRDataManager.Instance.MiscManager.GetTimeConditionGroupSet((long)this._timeConditionSetID);
			}
		}

		#endregion ADRDatabaseInitializedData_METHODS

		#region STATIC_PUBLIC_METHODS

		/// <summary>
		/// データベースからデータを読込みます。
		/// </summary>
		public static void LoadFromDB(ref DRDataDictionary<long, DRDataEventTopics> eventTopicDict)
		{
			DRDatabaseManager dbMgr = DRDatabaseManager.Instance;

			try
			{
				using(SqliteDataReader sqlReader = dbMgr.ExecuteQuery(
					"SELECT id , title , url , is_tutorial , time_condition_set_id FROM event_topics"))
				{
					if(sqlReader.HasRows)
					{
						while(sqlReader.Read())
						{
							// Every column except id is null-checked, so a row holding only an id
							// loads as a topic with no title or URL, not for the tutorial, and
							// always available.
							int index = 0;

							// ID
							long id = sqlReader.GetInt64(index++);

							// タイトル
							string title = sqlReader.IsDBNull(index) ? null : sqlReader.GetString(index);
							index++;

							// URL
							string url = sqlReader.IsDBNull(index) ? null : sqlReader.GetString(index);
							index++;

							// チュートリアル中に配信可能か
							bool isTutorial = sqlReader.IsDBNull(index) ? false : DRUtility.Data.DBIntegerToBool(sqlReader.GetInt32(index));
							index++;

							// 期間条件設定ID
							long? timeConditionSetId = sqlReader.IsDBNull(index) ? null : (long?)sqlReader.GetInt64(index);
							index++;

							DRDataEventTopics topic = new DRDataEventTopics(id, title, url, isTutorial, timeConditionSetId);

							// An exception while querying or adding ends the loop and is dropped
							// unlogged by the catch below.
							eventTopicDict.Add(topic.ID, topic);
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
		/// 期間条件設定IDリスト
		/// </summary>
		private long? _timeConditionSetID = null;

		/// <summary>
		/// 期間条件設定への参照
		/// </summary>
		private DRDataTimeConditionGroupSet _timeConditionGroupSet = null;

		#endregion FIELDS_AND_AUTO_PROPERTIES

	}

}
