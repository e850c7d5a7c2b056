/*
 * Reads one row of user_tickets by this object's ID during construction, keeping the ticket ID and
 * the owned amount. LinkDataReferences then resolves the ticket definition through the economy
 * manager, so ticket definitions must be loaded before this is linked.
 */
using Mono.Data.Sqlite;
using System;


namespace DRData
{
	/// <summary>
	/// ユーザーのチケット情報格納テーブルを管理するクラス
	/// </summary>
	public class DRDataTicketOwned : ADRDatabaseInitializedData
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DRDataTicketOwned(long id) : base(id)
		{
			// 初期化処理
			InitializeFromDB();
		}

		#region Properties
		/// <summary>
		/// チケット情報テーブル
		/// </summary>
		public DRDataTicket Ticket	{ get; private set; }
		/// <summary>
		/// 所持数
		/// </summary>
		public int Amount			{ get; private set; }
		#endregion

		/// <summary>
		/// The ticket master ID from the user row, used only by LinkDataReferences.
		/// </summary>
		private long	_ticketID;

		/// <summary>
		/// データベースから情報を取得して初期化
		/// </summary>
		public override void InitializeFromDB()
		{
			DRDatabaseManager target_db = DRDatabaseManager.Instance;
			try
			{
				//該当プレイヤー情報を持っているテーブルのIDをもとに割り出し
				//データベースから指定のリストを取得する
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT ticket_id , amount FROM user_tickets WHERE id = ");
				CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = target_db.ExecuteQuery(CommandStatementBuilder.ToString());

				// With no row, _ticketID and Amount stay 0, so linking looks up ticket ID 0.
				if (reader.HasRows)
				{
					//単一データのみ
					reader.Read();

					_ticketID = reader.GetInt64(0);
					Amount = reader.GetInt32(1);
				}
				else
				{
				}
				reader.Dispose();
			}
			catch (Exception ex)
			{
				//引数がちゃんとvalidateされてない
			}
		}

		/// <summary>
		/// 依存関係にあるデータをリンクする
		/// </summary>
		public override void LinkDataReferences()
		{
			DRDataEconomyManager economy_manager = DRDataManager.Instance.EconomyManager;

			//チケットIDから、チケット情報を参照してくる
			Ticket = economy_manager.GetTicket(_ticketID);
		}
	}
}
