/*
 * Represents one shop bonus. The constructor reads the bonus definition from shop_item_set_bonuses
 * and the user's purchase count from user_shop_item_set_bonuses. The bonus window begins at
 * DateStart and lasts DurationHour hours. Depending on the period type, the start is either the
 * stored start time or is pushed later to the player's tutorial end. PurchaseCount reports how
 * many purchases remain, never less than zero.
 */
using System;
using Mono.Data.Sqlite;
using System.Text;

namespace DRData
{
	/// <summary>
	/// ショップボーナステーブル
	/// </summary>
	public class DRDataShopBonus : ADRDatabaseInitializedData
	{
		/// <summary>
		/// Caches the icon path the first time ImagePath is read.
		/// </summary>
		private StringBuilder	_imagePath		= null;

		/// <summary>
		/// Chooses how DateStart is worked out; see DateStart.
		/// </summary>
		public EShopBonusPeriodType	_periodType;
		private int			_imageID		= 0;
		private int			_maxCount		= 0;
		private int			_nowPurchaseCount	= 0;
		private DateTime	_startDate		= new DateTime();

		public DRDataShopBonus(long id) : base(id)
		{
			// 初期化処理
			InitializeFromDB();
		}

		public long ShopItemSetId			{ get; private set; }
		public DateTime DateStart {
			get {
				// For BeginStartAt the stored start_at is returned unchanged.
				switch (_periodType) {
				case EShopBonusPeriodType.BeginStartAt:
					return _startDate ;
				}
				// Any other period type uses the later of start_at and the player's tutorial end
				// date. The player data must be available when this property is read. For example,
				// start 10:00 and tutorial end 12:00 with DurationHour 24 give a window from 12:00
				// to 12:00 the next day.
				DateTime tutorialDateTime = DRDataManager.Instance.UserManager.Player.TutorialEndDate ;
				return (_startDate < tutorialDateTime) ? tutorialDateTime : _startDate ;
			}
		}
		public DateTime DateEnd			{ get { return this.DateStart.AddHours(this.DurationHour); } }
		public int DurationHour				{ get; private set; }
		public int PurchaseCount			{
			get
			{
				// Example: max 3 and 1 bought give 2 remaining. Max 3 and 5 bought give -2, which
				// is clamped to 0.
				int requestPurchasableCount = _maxCount - _nowPurchaseCount;
				// 数が0を下回っていたら0
				return (requestPurchasableCount < 0) ? 0 : requestPurchasableCount;
			}
		}
		public string BonusText				{ get; private set; }
		public int AddAmount				{ get; private set; }
		public StringBuilder ImagePath
		{
			get
			{
				if (_imagePath == null)
				{
					_imagePath = new StringBuilder();
					_imagePath.Append("texture/item/tex_item_");
					// A non-positive image ID falls back to 0001. Otherwise the ID is padded to
					// four digits, so 12 becomes tex_item_0012.bin. The path is built once and
					// cached.
					_imagePath.Append((_imageID <= 0) ? "0001" : _imageID.ToString("D4"));
					_imagePath.Append(".bin");
				}
				return _imagePath;
			}
		}

		public bool IsActive(DateTime checkTime)
		{
			// The window is half-open: it is active from DateStart inclusive up to DateEnd
			// exclusive.
			return checkTime >= DateStart && checkTime < DateEnd;
		}

		/// <summary>
		/// 風船表示の文字列
		/// </summary>
		public string BalloonMessage		{ get; private set; }
		public int Priority					{ get; private set; }

		public override void InitializeFromDB()
		{
			DRDatabaseManager target_db = DRDatabaseManager.Instance;
			try
			{
				//データベースから該当SQLテーブルの指定IDのリストを取得する
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT shop_item_set_id , period_type , start_at , duration_hour , max_count , ");
				CommandStatementBuilder.Append("original_text , original_icon , add_amount , balloon_message , priority ");
				CommandStatementBuilder.Append("FROM shop_item_set_bonuses WHERE id = ");
				CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = target_db.ExecuteQuery(CommandStatementBuilder.ToString());

				if (reader.HasRows)
				{
					int index = 0;

					//単一データのみ
					reader.Read();

					ShopItemSetId			= reader.GetInt64(index); index++;
					_periodType				= (EShopBonusPeriodType) reader.GetInt32(index); index++;
					// Start time, parsed from text. It stays default(DateTime) if no row was
					// found.
					_startDate				= DRUtility.Data.StringToDateTime(reader.GetString(index)); index++;
					DurationHour			= reader.GetInt32(index); index++;
					_maxCount				= reader.GetInt32(index); index++;
					// NULL bonus text becomes an empty string, as does a NULL balloon message
					// below.
					BonusText				= (!reader.IsDBNull(index)) ? reader.GetString(index) : string.Empty; index++ ;
					_imageID				= reader.GetInt32(index); index++;
					AddAmount				= reader.GetInt32(index); index++;
					BalloonMessage			= (!reader.IsDBNull(index)) ? reader.GetString(index) : string.Empty; index++ ;
					Priority				= reader.GetInt32(index); index++;
				}
				else
				{
				}
				reader.Dispose();


				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT buy_count ");
				CommandStatementBuilder.Append("FROM user_shop_item_set_bonuses WHERE shop_item_set_bonus_id = ");
				CommandStatementBuilder.Append(ID);
				reader = target_db.ExecuteQuery(CommandStatementBuilder.ToString());
				// 既に購入している回数がなかったら0
				_nowPurchaseCount = 0;
				if (reader.HasRows)
				{
					reader.Read();

					int index = 0;
					// buy_count is the only column selected, so ordinal 0 is read.
					_nowPurchaseCount = (!reader.IsDBNull(index)) ? reader.GetInt32(index) : 0;	index++;
				}
				reader.Dispose();
			}
			catch (Exception ex)
			{
				//引数がちゃんとvalidateされてない
			}
		}

		public override void LinkDataReferences()
		{
			// Nop
		}
	}
}
