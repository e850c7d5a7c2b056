/*
 * Holds the featured units listed for gachas. The static LoadFromDB reads gacha_topics rows only
 * for gachas whose end_at is not before the current server time. It files each row by id and
 * groups the rows per gacha id. Rows arrive ordered by id, then order_number. LinkDataReferences
 * resolves UnitID to a doped unit through the unit manager, so Unit is usable only after linking.
 * The two image paths are built on first access and cached. CheckInvalidData warns about gachas
 * with fewer than two topics or with order numbers that are not 0, 1, 2 and so on.
 */
using System;
using System.Collections.Generic;

using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// ガチャ注目キャラ
	/// </summary>
	public class DRDataGachaFeaturedUnit : ADRDatabaseInitializedData
	{
		//========================================
		#region Member
		//----------------------------------------
		// 引継ぎ情報
		public long GachaID{ get; protected set; }
		public long UnitID{ get; protected set; }
		public int OrderNumber{ get; protected set; }
		public int ImageID { get; protected set; }
		//----------------------------------------
		private System.Text.StringBuilder _imageRecommendPath = null;
		public System.Text.StringBuilder ImageRecommendPath
		{
			get
			{
				// The path is built once and the same StringBuilder is returned afterwards. A
				// later change to ImageID is not reflected.
				if( this._imageRecommendPath == null ) {
					this._imageRecommendPath = new System.Text.StringBuilder();
					_imageRecommendPath.Append("texture/gacha_rare_select/tex_gacha_rare_select_");
					_imageRecommendPath.Append(this.ImageID.ToString("D4"));//マスターIDは4ケタ
					this._imageRecommendPath.Append(".bin");
				}
				return this._imageRecommendPath;
			}
		}
		//----------------------------------------
		private System.Text.StringBuilder _imageBlurbPath = null;
		public System.Text.StringBuilder ImageBlurbPath
		{
			get
			{
				if( this._imageBlurbPath == null ) {
					this._imageBlurbPath = new System.Text.StringBuilder();
					this._imageBlurbPath.Append("texture/gacha_rare_blurb/tex_gacha_rare_blurb_");
					// Unlike the recommend path, the blurb path pads to five digits. For example,
					// ImageID 42 gives "tex_gacha_rare_blurb_00042.bin" but
					// "tex_gacha_rare_select_0042.bin".
					this._imageBlurbPath.Append(this.ImageID.ToString("D5"));
					this._imageBlurbPath.Append(".bin");
				}
				return this._imageBlurbPath;
			}
		}
		//----------------------------------------
		private DRDataDopedUnit _dopedUnit;
		/// <summary>
		/// ドープ済みユニット
		/// </summary>
		public DRDataPlayerUnitBase Unit
		{
			// _dopedUnit is assigned only in LinkDataReferences.
			get { return this._dopedUnit.Unit; }
		}
		//----------------------------------------
		#endregion

		//========================================
		#region Public Method
		//--------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DRDataGachaFeaturedUnit(long id, long gacha_id, long unit_id, int order_number, int image_id)
			:base(id)
		{
			this.GachaID = gacha_id;
			this.UnitID = unit_id;
			this.OrderNumber = order_number;
			this.ImageID = image_id;
		}

		public override void InitializeFromDB()
		{
			// ※※※引継ぎデータから復元してるからここでやることなし
		}

		public override void LinkDataReferences()
		{
			var unit_manager = DRDataManager.Instance.UnitManager;
			// The lookup key is the unit id read from gacha_topics.
			this._dopedUnit = unit_manager.GetDopedUnit(this.UnitID);
		}
		//--------------------------------------------
		#endregion

		//=============================================
		#region Static
		//---------------------------------------------
		/// <summary>
		/// DBからロード
		/// </summary>
		public static void LoadFromDB(ref DRDataDictionary<long, DRDataGachaFeaturedUnit> gachaFeaturedUnitDict
			, ref DRDataDictionary<long, List<DRDataGachaFeaturedUnit>> gachaFeaturedUnitDictByGachaID)
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			try
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				sb.Length = 0;

				// The subquery keeps only gachas whose end_at is not before now. Topics of gachas
				// that have already ended are never loaded.
				sb.Append("SELECT id , gacha_id , unit_id , order_number, image_id FROM gacha_topics AS topics ");
				sb.Append("WHERE topics.gacha_id IN ( ");
				sb.Append("SELECT id FROM gachas AS gacha ");
				sb.Append("WHERE '");
				// The current server time is formatted with DRUtility.Data.DateTimeToString and
				// compared to end_at as a quoted string inside SQL.
				sb.Append(DRUtility.Data.DateTimeToString(DRServerTime.Time));
				sb.Append("' <= gacha.end_at");
				sb.Append(") ORDER BY id, order_number ");

				using (SqliteDataReader sr = databaseManager.ExecuteQuery(sb.ToString()))
				{
					if (sr.HasRows == true)
					{
						while (sr.Read() == true)
						{
							int columnIndex = 0;

							// columnIndex restarts at 0 for each row, and the read order must
							// match the SELECT.
							long id = sr.GetInt64(columnIndex); columnIndex++;
							long gacha_id = sr.GetInt64(columnIndex); columnIndex++;
							long unit_id = sr.GetInt64(columnIndex); columnIndex++;
							int order_number = sr.GetInt32(columnIndex); columnIndex++;
							int image_id = sr.GetInt32(columnIndex); columnIndex++;

							DRDataGachaFeaturedUnit item = new DRDataGachaFeaturedUnit(id, gacha_id, unit_id, order_number, image_id);
							// 同じものが入らないというチェックがあるため、これでいい
							gachaFeaturedUnitDict.Add(item.ID, item);
							// A gacha's list is created the first time its id is seen. Rows then
							// append to it in the query's order.
							if (gachaFeaturedUnitDictByGachaID.ContainsKey(item.GachaID) == false)
							{
								gachaFeaturedUnitDictByGachaID.Add(item.GachaID, new System.Collections.Generic.List<DRDataGachaFeaturedUnit>());
							}
							gachaFeaturedUnitDictByGachaID.DRGetValue(item.GachaID, true).Add(item);
						}
					}
				}
			}
			catch (Exception exception)
			{
				// A failure is logged and loading stops there. Rows already added stay in both
				// dictionaries.
				DRDataDebug.LogException(exception);
			}
		}
		//----------------------------------------
		/// <summary>
		/// 指定したガチャに登録されているレコード数をチェックし、登録ミスを警告する
		/// </summary>
		/// <param name="gachaFeaturedUnitDictByGachaID"></param>
		private static void CheckInvalidData(ref DRDataDictionary<long, List<DRDataGachaFeaturedUnit>> gachaFeaturedUnitDictByGachaID)
		{
			// gacha_topics.order_numberがgacha.idごとに0始まりの連番
			foreach(KeyValuePair<long,List<DRDataGachaFeaturedUnit>> pair in gachaFeaturedUnitDictByGachaID)
			{
				// This is the same list object stored in the dictionary, so the sort below
				// reorders the stored list in place.
				List<DRDataGachaFeaturedUnit> list = pair.Value;
				// ガチャごとに確認
				if( list.Count < 2 ) {
					DRDataDebug.LogWarning("おすすめガチャユニットが足りません。2つ以上登録して下さい。gachas.id = "+pair.Key);
				}
				// 一旦ソートして確認
				list.Sort ((item1,item2)=>{ return ( item1.OrderNumber - item2.OrderNumber ); } );
				for(int ii = 0; ii < list.Count; ii++) {
					// After sorting, each position must equal its order number. For example,
					// orders 0 and 2 put 2 at index 1, which logs a warning for that row.
					// Duplicate order numbers are also caught, because two equal values cannot
					// both match their positions.
					if( ii != list[ii].OrderNumber) {
						DRDataDebug.LogWarning("order_numberが不正な値です。同じガチャIDに対して0始まりの連番で登録して下さい。gacha_topics.id = "+list[ii].ID);
					}
				}
			}
		}
		//---------------------------------------------
		#endregion
	}
}
