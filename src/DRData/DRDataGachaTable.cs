/*
 * Holds one gacha row from the game master SQLite table and derives what the gacha screen needs
 * from it and from the player's current state. LoadFromDB reads each row whose end time has not
 * passed, builds one instance per row through the constructor, and adds it to the caller's
 * dictionary keyed by ID. LinkDataReferences must run after the economy manager holds its cost,
 * featured unit, specific, consumption set and bonus step data. It turns the stored raw consume
 * fields into reward objects and refills the four lists from that manager. DateEnd, IsActive,
 * PossibleCount and NeededCount are recomputed on each read from the tutorial end date, currencies
 * and tickets, so their results follow that state.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace DRData
{
	/// <summary>
	/// ガチャの実データ.
	/// 主にガチャ画面に情報を渡すために使用する.
	/// </summary>
	public class DRDataGachaTable : ADRDatabaseInitializedData
	{
		/// <summary>
		/// ガチャ画面ID.
		/// </summary>
		public EGachaType Type { get; private set; }
		/// <summary>
		/// 名称.
		/// </summary>
		public string Name { get; private set; }
		/// <summary>
		/// 説明内容.
		/// </summary>
		public string Description { get; private set; }
		/// <summary>
		/// ガチャ画面ID.
		/// galchaImageテーブルのid.
		/// </summary>
		public int ImageID { get; private set; }
		/// <summary>
		/// URL.
		/// </summary>
		public string Url { get; private set; }
		/// <summary>
		/// ユーザーのガチャ限定挑戦回数.
		/// </summary>
		public int? DrawLimitCount { get; private set; }
		/// <summary>
		/// ユーザーのランク限定挑戦回数.
		/// </summary>
		public int? DrawLimitRank { get; private set; }
		/// <summary>
		/// お知らせ情報フラグ.
		/// </summary>
		public bool Announcement { get; private set; }
		/// <summary>
		/// ガチャ画像の表示順.
		/// </summary>
		public int Priority { get; private set; }
		/// <summary>
		/// 1回ガチャの文言.
		/// </summary>
		public string SingleDrawText { get; private set; }
		/// <summary>
		/// 新規ガチャかどうか.
		/// </summary>
		public bool IsNew
		{
			get
			{
				// IsNew is not stored here; the economy manager decides it from this instance on
				// every read.
				return DRDataManager.Instance.EconomyManager.GetGachaTableIsNew( this );
			}
		}
		/// <summary>
		/// ビギナー向けガチャ。ビギナー向けでなければnullが入る.
		/// </summary>
		private int? _hourLimitFromFinishTutorial;
		/// <summary>
		/// ビギナー向けガチャかどうか.
		/// </summary>
		public bool IsBeginner
		{
			get
			{
				// A null hour limit in the row marks a gacha as not for beginners; any value, zero
				// included, makes it a beginner gacha.
				return _hourLimitFromFinishTutorial.HasValue;
			}
		}
		/// <summary>
		/// ビギナー向けガチャのの終了日を返す.
		/// データがなくても正常終了するようにする.
		/// </summary>
		public DateTime DateEndForBeginner
		{
			get
			{
				if( IsBeginner == false )
				{
					// MaxValue lets DateEnd take the earlier of this and the table end date
					// without a null check, so a non-beginner gacha ends at the table end date, or
					// at MaxValue when that is null too.
					return DateTime.MaxValue;
				}
				else
				{
					// Example: the tutorial ended at 10:00 and the limit is 72, so the beginner
					// gacha ends three days later at 10:00. Reading this needs a loaded player,
					// and each read follows the player's current tutorial end date.
					return DRDataManager.Instance.UserManager.Player.TutorialEndDate.AddHours( _hourLimitFromFinishTutorial.Value );
				}
			}
		}
		/// <summary>
		/// ガチャ画像のパスを生成して返す.
		/// </summary>
		public StringBuilder ImagePath
		{
			get
			{
				// ガチャの種類に応じて画像を切り替え.
				switch( Type )
				{
				case EGachaType.Tutorial:
				case EGachaType.Paid:
					// The path is built once and cached. ImageID and Type are assigned only in the
					// constructor, so the cached text stays valid. Callers get the cached
					// StringBuilder itself, so anything appended to it shows up in later reads.
					if( _paidImagePath == null )
					{
						_paidImagePath = new StringBuilder();
						_paidImagePath.Append( "texture/gacha_rare_header/tex_gacha_rare_header_" );
						// D4 pads to at least four digits: ImageID 12 gives a path ending in
						// tex_gacha_rare_header_0012.bin, while 12345 stays 12345.
						_paidImagePath.Append( ImageID.ToString( "D4" ) );
						_paidImagePath.Append( ".bin" );
					}
					return _paidImagePath;
				case EGachaType.FriendPoint:
					if( _friendPointImagePath == null )
					{
						_friendPointImagePath = new StringBuilder();
						_friendPointImagePath.Append( "texture/gacha_friend_image/tex_gacha_friend_image_" );
						_friendPointImagePath.Append( ImageID.ToString( "D4" ) );
						_friendPointImagePath.Append( ".bin" );
					}
					return _friendPointImagePath;
				// Equipment and ticket gachas share the ticket image folder and the same cached
				// builder.
				case EGachaType.Equipment:
				case EGachaType.Ticket:
					if( _ticketImagePath == null )
					{
						_ticketImagePath = new StringBuilder();
						_ticketImagePath.Append("texture/gacha_ticket_image/tex_gacha_ticket_");
						_ticketImagePath.Append( ImageID.ToString( "D4" ) );
						_ticketImagePath.Append( ".bin" );
					}
					return _ticketImagePath;
				default:
					// 該当なし.
					break;
				}
				// Types without a case, such as HighFriendPoint, fall through to here and get
				// null, so callers must check the result before use.
				return null;
			}
		}

		/// <summary>
		/// ボタン用のガチャ画像のパスを生成して返す.
		/// </summary>
		public StringBuilder ImageButtonPath
		{
			get
			{
				// Unlike ImagePath, this builds a fresh builder on every read and overwrites the
				// field, so each caller gets its own instance.
				_buttonImagePath = new StringBuilder();
				_buttonImagePath.Append( "texture/gacha_rare_button/tex_gacha_rare_button_" );
				_buttonImagePath.Append( ImageID.ToString( "D4" ) );
				_buttonImagePath.Append( ".bin" );
				return _buttonImagePath;
			}
		}

		/// <summary>
		/// 開始日.
		/// </summary>
		public DateTime? DateStart { get; private set; }
		/// <summary>
		/// 終了日.
		/// </summary>
		public DateTime? DateEnd
		{
			get {
				// Starts from the beginner end date, then keeps the earlier of it and the table
				// end_at. Example: beginner end in 3 days and table end in 7 days gives 3 days.
				// Because DateEndForBeginner is never null, this never returns null; with no end
				// date at all it returns MaxValue.
				DateTime? ret = DateEndForBeginner;
				 
				if( _dateEnd != null )
				{
					// Both values are present here; on a tie the beginner date is kept, and the
					// result is the same either way.
					ret = ret < _dateEnd ? ret : _dateEnd;
				}
				
				return ret;
			}
		}
		/// <summary>
		/// ガチャ消費の種類. 1:パネル単位 2:ガチャ単位 3:ガチャ単位(回数補正メダル中は1枚で10回).
		/// </summary>
		public EDrawType DrawType { get; private set; }
		/// <summary>
		/// リング消費のガチャ消費の種類.1:パネルごと 2:回数ごと 3:回数ごと(回数補正があれば、1枚で10回).
		/// </summary>
		public EDrawType RingDrawType { get; private set; }
		/// <summary>
		/// 1回あたりの消費量・ガチャを回す単位。１回１枚とか.
		/// </summary>
		public DRReward CostPerDraw { get; private set; }
		/// <summary>
		/// 1回あたりのリング消費量・ガチャを回す単位。１回１枚とか.
		/// </summary>
		public DRReward RingCostPerDraw { get; private set; }
		/// <summary>
		/// サーバーから取得した消費情報からチケットデータを返す.
		/// サガチケットとかの表示に使う.
		/// </summary>
		public DRRewardTicket CostPerDrawAsRewardTicket
		{
			// The as cast yields null whenever the cost is not a ticket reward, for example a paid
			// currency cost.
			get{ return (CostPerDraw == null) ? null : (CostPerDraw as DRRewardTicket); }
		}
		/// <summary>
		/// 1回のガチャで何パネル引けるか.
		/// </summary>
		public int MaxDrawCount { get; private set; }
		/// <summary>
		/// 演出キャラクター確率テーブル.
		/// </summary>
		public List<DRDataGachaFeaturedUnit> FeaturedUnitList { get; private set; }
		/// <summary>
		/// 当たり枠テーブル.
		/// </summary>
		public List<DRDataSpecificGacha> SpecificGachaList { get; private set; }
		/// <summary>
		/// ガチャ回し回数補正テーブル.
		/// </summary>
		public List<DRDataGachaConsumptionAmountSet> GachaConsumptionAmountSetList { get; private set; }
		/// <summary>
		/// ガチャ連続ボーナステーブル.
		/// </summary>
		public List<DRDataGachaBonusStep> GachaBonusStepList { get; private set; }
		/// <summary>
		/// 消費ガチャチケットID.
		/// null:なし.
		/// </summary>
		public long? consumeTicketID
		{
			get { return _consumeTicketID; }
		}

		/// <summary>
		/// 開催中かどうか.
		/// </summary>
		/// <returns><c>true</c> if this instance is active the specified checkTime; otherwise, <c>false</c>.</returns>
		/// <param name="checkTime">Check time.</param>
		public bool IsActive( DateTime checkTime ){

			//reliefの場合は開始時間はない
			if( DRDataUserManager.UserRole.IsHero == true)
			{
				// For the hero role the start date is ignored, so a gacha counts as active before
				// its start, up to its end.
				return DateEnd == null || checkTime < DateEnd;
			}

			// The start is inclusive and the end exclusive: a checkTime equal to DateEnd already
			// counts as inactive.
			return ( DateStart == null || checkTime >= DateStart ) && ( DateEnd == null || checkTime < DateEnd );
		}

		/// <summary>
		/// 入力値を基に、保有ジェムからガチャを回せる回数を返す.
		/// </summary>
		public int PossibleCount
		{
			get
			{
				// With no linked cost, because LinkDataReferences has not run or the consume
				// amount was null, zero draws are reported.
				if( CostPerDraw == null ) { return 0; }

				// Integer division rounds down: 250 owned at 100 per draw gives 2 draws.
				return NeededCount / CostPerDraw.Amount;
			}
		}

		public int PossibleCountByRing
		{
			get
			{
				if( RingCostPerDraw == null ) { return 0; }
				
				// Uses the same floor division against the ring balance: 95 rings at 30 per draw
				// gives 3.
				return DRDataManager.Instance.EconomyManager.Ring / RingCostPerDraw.Amount;
			}
		}
		
		public int NeededCount
		{
			get
			{
				// Returns the balance of whatever pays for this gacha: paid stones for Paid and
				// Tutorial, and friend points for both friend point types.
				if( Type == EGachaType.Paid || Type == EGachaType.Tutorial )
				{
					// 課金ガチャ.
					return DRDataManager.Instance.EconomyManager.MagicStones;
				}
				
				if( Type == EGachaType.FriendPoint || Type == EGachaType.HighFriendPoint )
				{
					// フレンドポイントガチャ.
					return DRDataManager.Instance.EconomyManager.FriendPoints;
				}
				
				// チケットガチャ.
				return DRDataManager.Instance.EconomyManager.GetTicketOwned( (int)CostPerDrawAsRewardTicket.Ticket.Type ).Amount;
			}
		}
		/// <summary>
		/// 現在〜の時点で適応すべきSpecificリストを返す.
		/// プレゼント箱を見たりしたときはやってはいけない. 
		/// </summary>
		/// <returns></returns>
		public List<DRDataSpecificGacha> GetCanApplySpecificList( int tryCount )
		{
			// Builds a new list on each call, keeping the order of SpecificGachaList and only the
			// entries whose IsCanApply accepts tryCount; when none match, the list is empty.
			List<DRDataSpecificGacha> specificGachaList = new List<DRDataSpecificGacha>();
			
			foreach( DRDataSpecificGacha currentData in SpecificGachaList )
			{
				if( !currentData.IsCanApply( tryCount ) )
				{
					continue;
				}
				specificGachaList.Add( currentData );
			}
			
			return specificGachaList;
		}
		/// <summary>
		/// ステップボーナスのボーナス名称を返す.
		/// 対象ではなかったら、空文字を返す.
		/// </summary>
		/// <returns>ボーナス名称.</returns>
		public string GetBonusName( int step )
		{
			// Entries are checked in list order and the first match wins, so the order the economy
			// manager supplies decides the name when several entries match the same step.
			foreach( DRDataGachaBonusStep currentData in GachaBonusStepList ){
				// loopCount is how many draws step lies past the entry's starting count; a
				// negative value means the entry has not started.
				int loopCount = step - currentData.Count;
				if( loopCount < 0 )
				{
					// 回数を満たしていない.
				}
				else
				{
					if( currentData.LoopCount == 0 )
					{
						// ループしない.
						if( loopCount == 0 )
						{
							// A non-looping entry matches only at exactly its count: Count 5
							// matches step 5 and nothing after it.
							return currentData.Name;
						}
					}
					else
					{
						// A looping entry matches at Count and then every LoopCount draws: Count 5
						// with LoopCount 3 matches steps 5, 8 and 11, but not 4 or 6.
						if( loopCount % currentData.LoopCount == 0 )
						{
							return currentData.Name;
						}
					}
				}
			}
			// An empty string means no bonus applies at this step.
			return string.Empty;
		}
		
		public override void InitializeFromDB()
		{
		}
		
		public override void LinkDataReferences(){
            DRDataEconomyManager EconomyManager = DRDataManager.Instance.EconomyManager;
			
			// The tutorial gacha ignores the table's consume columns and costs the fixed paid
			// currency amount from the constant.
			if( Type == EGachaType.Tutorial )
			{
				// 回数指定.
				CostPerDraw = EconomyManager.GenerateRewardFromConsume( EConsumeType.PaidCurrency, DRConstant.TutorialGachaConsumptionAmount );
			}
			else
			{
				// A null amount leaves CostPerDraw unset, so PossibleCount reports 0 for it.
				if( _consumeAmount != null ){
					CostPerDraw = EconomyManager.GenerateRewardFromConsume( _consumeType, (int)_consumeAmount, _consumeTicketID );
				}
				if( _consumeRingAmount != null ){
					// The ring cost passes the same ticket ID as the main cost.
					RingCostPerDraw = EconomyManager.GenerateRewardFromConsume( EConsumeType.Ring, (int)_consumeRingAmount, _consumeTicketID );
				}
			}
			
			// 演出
			List<DRDataGachaFeaturedUnit> featuredUnits = EconomyManager.GetGachaFeaturedUnitByGachaID( ID );
			// Each list is cleared before it is refilled, so a second LinkDataReferences replaces
			// entries instead of duplicating them; a null from the manager leaves the list empty.
			FeaturedUnitList.Clear();
			if( featuredUnits != null ){
				for( int i = 0; i < featuredUnits.Count; i++ )
				{
					FeaturedUnitList.Add( featuredUnits[i] );
				}
			}
			
			// 当たり枠.
			List<DRDataSpecificGacha> specificGacha = EconomyManager.GetSpecificGachaByGachaID( ID );
			SpecificGachaList.Clear();
			if( specificGacha != null ){
				for( int i = 0; i < specificGacha.Count; i++ )
				{
					SpecificGachaList.Add( specificGacha[i] );
				}
			}
			// 回数補正.
			List<DRDataGachaConsumptionAmountSet> consumptionAmountSet = EconomyManager.GetGachaConsumptionAmountSetByGachaID( ID );
			GachaConsumptionAmountSetList.Clear();
			if( consumptionAmountSet != null ){
				for( int i = 0; i < consumptionAmountSet.Count; i++ )
				{
					GachaConsumptionAmountSetList.Add( consumptionAmountSet[i] );
				}
			}
			// 連続ボーナス
			List<DRDataGachaBonusStep> bonusSteps = EconomyManager.GetGachaBonusStepByGachaID( ID );
			GachaBonusStepList.Clear();
			if( bonusSteps != null ){
				for( int i = 0; i < bonusSteps.Count; i++ )
				{
					GachaBonusStepList.Add( bonusSteps[i] );
				}
			}
		}
		
		/// <summary>
		/// ガチャの基礎データをゲームマスター（SQLite）から読み出し.
		/// </summary>
		/// <param name="gachaTableDict">読み出し先.</param>
		public static void LoadFromDB( ref DRDataDictionary<long, DRDataGachaTable> gachaTableDict )
		{
			DRDatabaseManager DBManager = DRDatabaseManager.Instance;
			
			try
			{
				// 未終了のガチャを取得
				StringBuilder sb = new StringBuilder();
				// Tables whose end_at is already past are skipped. A null end_at means no end
				// date, so those tables are loaded.
				sb.Length = 0;
				sb.Append( "SELECT id , type , name , description , consume_type , ticket_id , " );
				sb.Append( "consume_amount_per_draw , coin_consume_amount_per_draw , draw_type , coin_draw_type , max_draw_count , " );
				sb.Append( "image_id , start_at , end_at , url , announcement , draw_limit_count , draw_limit_rank , " );
				sb.Append( "priority , single_draw_description , hour_limit_from_finish_tutorial " );
				sb.Append( "FROM gachas " );
				// The current server time is formatted as text and compared with end_at inside
				// SQLite; the comparison is inclusive, so a gacha ending exactly now is still
				// loaded.
				sb.Append( "WHERE end_at IS NULL OR '" + DRUtility.Data.DateTimeToString( DRServerTime.Time ) + "' <= end_at" );

            using (Mono.Data.Sqlite.SqliteDataReader reader = DBManager.ExecuteQuery(sb.ToString()))
            {
                // The first Read happens here, so the do-while handles the first row before it
                // reads the next one.
                if (reader.HasRows == true && reader.Read() == true)
                {
                    do
                    {
						// columnIndex advances in SELECT order, so a new column must be added at
						// the same position in both the query and this sequence.
						int columnIndex = 0;
                        long id = reader.GetInt64(columnIndex);
                        columnIndex++;
                        int type = reader.GetInt32(columnIndex);
                        columnIndex++;
                        string name = reader.GetString(columnIndex);
                        columnIndex++;
                        string description = reader.GetString(columnIndex);
                        columnIndex++;
                        int consume_type = reader.GetInt32(columnIndex);
                        columnIndex++;
                        long? ticket_id = (reader.IsDBNull(columnIndex) == true) ? (long?)null : reader.GetInt64(columnIndex);
                        columnIndex++;
                        int? consume_amount_per_draw = (reader.IsDBNull(columnIndex) == true) ? (int?)null : reader.GetInt32(columnIndex);
                        columnIndex++;
                        int? ring_consume_amount_per_draw = (reader.IsDBNull(columnIndex) == true) ? (int?)null : reader.GetInt32(columnIndex);
                        columnIndex++;
                        // When the column is null, draw type defaults to 0 and ring draw type to
                        // 3.
                        int draw_type = (reader.IsDBNull(columnIndex) == true) ? 0 : reader.GetInt32(columnIndex);
                        columnIndex++;
                        int ring_draw_type = (reader.IsDBNull(columnIndex) == true) ? 3 : reader.GetInt32(columnIndex);
                        columnIndex++;
                        int max_draw_count = reader.GetInt32(columnIndex);
                        columnIndex++;
                        int image_id = reader.GetInt32(columnIndex);
                        columnIndex++;
                        DateTime? start_at = (reader.IsDBNull(columnIndex) == true) ? (DateTime?)null : DRUtility.Data.StringToDateTime(reader.GetString(columnIndex));
                        columnIndex++;
                        DateTime? end_at = (reader.IsDBNull(columnIndex) == true) ? (DateTime?)null : DRUtility.Data.StringToDateTime(reader.GetString(columnIndex));
                        columnIndex++;
                        string url = (reader.IsDBNull(columnIndex) == true) ? string.Empty : reader.GetString(columnIndex);
                        columnIndex++;
                        bool announcement = (reader.IsDBNull(columnIndex) == false) && DRUtility.Data.DBIntegerToBool(reader.GetInt32(columnIndex));
                        columnIndex++;
                        // A null in either limit column becomes 0 here, so DrawLimitCount and
                        // DrawLimitRank are never null after loading, even though both are
                        // nullable.
                        int draw_limit_count = (reader.IsDBNull(columnIndex) == true) ? 0 : reader.GetInt32(columnIndex);
                        columnIndex++;
                        int draw_limit_rank = (reader.IsDBNull(columnIndex) == true) ? 0 : reader.GetInt32(columnIndex);
                        columnIndex++;
                        int priority = (reader.IsDBNull(columnIndex) == true) ? 0 : reader.GetInt32(columnIndex);
                        columnIndex++;
                        string singleDrawDescription = (reader.IsDBNull(columnIndex) == true) ? String.Empty : reader.GetString(columnIndex);
                        columnIndex++;
                        int? hour_limit_from_finish_tutorial = (reader.IsDBNull(columnIndex) == true) ? (int?)null : reader.GetInt32(columnIndex);
                        columnIndex++;
                        DRDataGachaTable gachaTable = new DRDataGachaTable(id, type, name, description,
                            consume_type, ticket_id, consume_amount_per_draw, ring_consume_amount_per_draw,
                            draw_type, ring_draw_type, max_draw_count, image_id, start_at, end_at, url,
                            announcement, draw_limit_count, draw_limit_rank, priority, singleDrawDescription, 
							hour_limit_from_finish_tutorial);
						
                        // Any exception from a read or an add ends the loop; the empty catch keeps
                        // the rows already added and returns without a signal.
                        gachaTableDict.Add(gachaTable.ID, gachaTable);
                    } while(reader.Read() == true);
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

		/// <summary>
		/// These are the path builders cached by ImagePath. Since Type does not change, at most one
		/// of the three is ever filled for a given instance.
		/// </summary>
		private StringBuilder _paidImagePath;
		private StringBuilder _friendPointImagePath;
		private StringBuilder _ticketImagePath;
		private StringBuilder _buttonImagePath;

		/// <summary>
		/// These raw table values are kept for LinkDataReferences and DateEnd; _dateEnd is the
		/// table end before the beginner limit is applied.
		/// </summary>
		private DateTime? _dateEnd;
		private EConsumeType _consumeType;
		private long? _consumeTicketID;
		private int? _consumeAmount;
		private int? _consumeRingAmount;
	
		/// <summary>
		/// ガチャ画面インスタンス生成.
		/// </summary>
		public DRDataGachaTable(long id,
								int type,
								string name,
								string description,
								int consume_type,
								long? ticket_id,
								int? consume_amount_per_draw,
								int? ring_consume_amount_per_draw,
								int draw_type,
								int ring_draw_type,
								int max_draw_count,
								int image_id,
								DateTime? start_at,
								DateTime? end_at,
								string url,
								bool announcement,
								int draw_limit_count,
								int draw_limit_rank,
								int priority,
								string single_draw_description,
								int? hour_limit_from_finish_tutorial)
			: base(id)
		{
			// The lists are created empty here, so reads before LinkDataReferences see empty lists
			// rather than null.
			FeaturedUnitList = new List<DRDataGachaFeaturedUnit>();
			SpecificGachaList = new List<DRDataSpecificGacha>();
			GachaConsumptionAmountSetList = new List<DRDataGachaConsumptionAmountSet>();
			GachaBonusStepList = new List<DRDataGachaBonusStep>();

            // The integer codes are cast without range checks, so an unknown type code becomes an
            // enum value that no switch case matches.
            Type = (EGachaType)type;
			Name = name;
			Description = description;

			_consumeType = (EConsumeType)consume_type;
			_consumeTicketID = ticket_id;
			_consumeAmount = consume_amount_per_draw;
			_consumeRingAmount = ring_consume_amount_per_draw;
			DrawType = (EDrawType)draw_type;
			RingDrawType = (EDrawType)ring_draw_type;
			MaxDrawCount = max_draw_count;

			ImageID = image_id;
			DateStart = start_at;
			_dateEnd = end_at;
			Url = url;
			Announcement = announcement;

			DrawLimitCount = draw_limit_count;
			DrawLimitRank = draw_limit_rank;

			Priority = priority;
			
			SingleDrawText = single_draw_description;
			
			_hourLimitFromFinishTutorial = hour_limit_from_finish_tutorial;
		}
	}
}
