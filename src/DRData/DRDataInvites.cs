/*
 * Holds one invites row: name, description, URL, banner ID and a fixed date range built from
 * start_at and end_at. The period is stored directly as a DRDataTimeConditionDateRange at load
 * time, so there is nothing to link and LinkDataReferences does nothing. IsAvailable checks that
 * range. ImageBannerPath builds and caches the banner texture path from the banner ID.
 */
using UnityEngine;
using Mono.Data.Sqlite;
using System.Text;

namespace DRData
{
	//////////////////////////////////////////////////
	/// <summary>
	/// 招待情報を表すデータ
	/// </summary>
	//////////////////////////////////////////////////
	public class DRDataInvites : ADRDatabaseInitializedData
	{
		#region CONSTRUCTORS
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="id">ID</param>
		/// <param name="name">変数ネーム</param>
		/// <param name="dateRange">期間</param>
		/// <param name="description">説明</param>
		/// <param name="url">URL</param>
		/// <param name="bannerID">バナーID</param>
		public DRDataInvites( long id, string name, DRDataTimeConditionDateRange dateRange, string description, string url, int bannerID ) :
			base( id )
		{
			this.Name = name;
			this.DateRange = dateRange;
			this.Description = description;
			this.URL = url;
			this._bannerID = bannerID;
		}
		#endregion	

		#region PROPERTYS
		/// <summary>
		/// 名前
		/// </summary>
		public string Name { get; private set; }
		/// <summary>
		/// 開催期間
		/// </summary>
		public DRDataTimeConditionDateRange DateRange { get; protected set; }
		/// <summary>
		/// 説明
		/// </summary>
		public string Description { get; private set; }
		/// <summary>
		/// URL
		/// </summary>
		public string URL { get; private set; }
		/// <summary>
		/// 画像バナーのパス
		/// </summary>
		public StringBuilder ImageBannerPath
		{
			get
			{
				// Built on first read and cached, and the same StringBuilder is handed back every
				// time, so callers share it; banner 3 gives texture/event/tex_event_0003.bin.
				if( _imageBannerPath == null ) {
					_imageBannerPath = new StringBuilder();
					_imageBannerPath.Append( "texture/event/tex_event_" );
					_imageBannerPath.Append( string.Format( "{0:D4}", _bannerID ) );
					_imageBannerPath.Append( ".bin" );
				}
				return _imageBannerPath;
			}
		}
		#endregion

		#region PRIVATE_METHODS
		#endregion

		#region PUBLIC_METHODS

		/// <summary>
		/// イベントが開催中かどうかを調べます
		/// </summary>
		/// <param name="checkTime">チェックする日時</param>
		/// <returns>イベントが開催中かどうか</returns>
		public bool IsAvailable( System.DateTime checkTime )
		{
			// 期間未設定なら開催中と判定
			return DateRange == null || DateRange.IsConditionMet( checkTime ) == true;

		}
		#endregion

		#region FIELDS_AND_AUTO_PROPERTIES
		private StringBuilder _imageBannerPath = null;
		private int _bannerID = int.MinValue;
		#endregion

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
		}
		#endregion

		#region STATIC_PUBLIC_METHODS
		/// <summary>
		/// データベースからデータを読込みます。
		/// </summary>
		public static void LoadFromDB( ref DRDataDictionary<long, DRDataInvites> inviteDict )
		{
			DRDatabaseManager dbMgr = DRDatabaseManager.Instance;
			try
			{
				using( SqliteDataReader sqlReader = dbMgr.ExecuteQuery(
					"SELECT "
						+ "id "
						+ ", name "
						+ ", start_at "
						+ ", end_at "
						+ ", description "
						+ ", event_banner_id "
						+ ", url"
					+ " FROM invites " ) )
				{
					// 招待の情報を読込みます。
					if( sqlReader.HasRows ) {

						while( sqlReader.Read() ) {
							// Columns are read by position in SELECT order, with event_banner_id
							// read before url; none of them has a null check.
							int index = 0;

							// ID
							long id = sqlReader.GetInt64( index++ );

							// 変数名
							string name = sqlReader.GetString( index++ );

							// 開始日
							System.DateTime start_at = DRUtility.Data.StringToDateTime( sqlReader.GetString( index++ ) );

							// 終了日
							System.DateTime end_at = DRUtility.Data.StringToDateTime( sqlReader.GetString( index++ ) );

							// 説明
							string description = sqlReader.GetString( index++ );

							// バナーID
							int bannerId = sqlReader.GetInt32( index++ );

							// URL
							string url = sqlReader.GetString( index++ );

							// 期間のみ登録
							DRDataTimeConditionDateRange dr = new DRDataTimeConditionDateRange( start_at, end_at );

							// Every loaded invite gets a non-null range here, so the null branch
							// of IsAvailable applies only to instances built elsewhere.
							DRDataInvites eventdata = new DRDataInvites( id, name, dr, description, url, bannerId );
							
							// An exception stops reading further rows, and the catch below keeps
							// no log of it; earlier rows stay in the dictionary.
							inviteDict.Add( eventdata.ID, eventdata );
						}
					}
					else
					{
					}
				}
			}
			catch( System.Exception )
			{
			}
		}
		#endregion
	}
}
