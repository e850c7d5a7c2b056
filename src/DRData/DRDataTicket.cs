/*
 * Loads every ticket definition in bulk. Each ticket's type is taken directly from its numeric ID.
 * The class also provides a cached icon path, and helpers that treat a missing expiry as "never
 * expires".
 */
using System;
using System.Text;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// チケット情報
	/// </summary>
	public class DRDataTicket : ADRDatabaseInitializedData
	{
		/// <summary>
		/// Built on the first read of ImageIconPath and reused after that.
		/// </summary>
		private StringBuilder _imageIconPath	= null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DRDataTicket(
			long id
			, string name
			, string body
			, int icon_id
			, DateTime? expired_at
		) : base(id)
		{
			Name		= name;
			Description	= body;
			IconID		= icon_id;
			Expiry	= expired_at;

			// The type is the ID cast to int and then to ETicketType, so the ticket with ID 3 has
			// type value 3.
			Type = (ETicketType) (int) ID;
		}

		#region Properties
		/// <summary>
		/// チケットの名称
		/// </summary>
		public string Name				{ get; private set; }
		/// <summary>
		/// チケットの説明文
		/// </summary>
		public string Description		{ get; private set; }
		/// <summary>
		/// 何のチケットであるかという区分
		/// </summary>
		public ETicketType Type			{ get; private set; }
		/// <summary>
		/// チケットのアイコン画像ID
		/// </summary>
		public int IconID				{ get; private set; }
		/// <summary>
		/// チケットのアイコン画像パス
		/// </summary>
		public StringBuilder ImageIconPath
		{
			get
			{
				if (_imageIconPath == null)
				{
					_imageIconPath = new StringBuilder();
					_imageIconPath.Append("texture/item/tex_item_");
					// The icon ID is padded to four digits, so IconID 5 gives
					// texture/item/tex_item_0005.bin. Unlike the shop bonus, there is no fallback
					// for non-positive IDs.
					_imageIconPath.Append(IconID.ToString("D4"));
					_imageIconPath.Append(".bin");
				}
				return _imageIconPath;
			}
		}
		/// <summary>
		/// 有効期限
		/// </summary>
		public DateTime? Expiry			{ get; private set; }
		/// <summary>
		/// 有効期限Nullableでない、Nullならば、非常に大きい年を入れる
		/// 比較用
		/// </summary>
		public DateTime ExpiryNonNullable
		{
			get
			{
				// A ticket without an expiry gets 1 January 2100. This lets it sort after dated
				// tickets in comparisons.
				return (this.Expiry.HasValue == true ) ? this.Expiry.Value : new DateTime(2100,1,1) ;
			}
		}

		/// <summary>
		/// 有効期限内であるかどうか
		/// </summary>
		public bool IsValid(System.DateTime dateTime)
		{
			if (this.Expiry.HasValue == false)
			{
				// 有効期限無し
				return true;
			}
			// The comparison is strict, so at exactly the expiry time the ticket is no longer
			// valid.
			return (dateTime < this.Expiry.Value);
		}
		#endregion // Properties

		/// <summary>
		/// データベースから情報を取得して初期化
		/// </summary>
		public override void InitializeFromDB()
		{
		}

		/// <summary>
		/// 依存関係にあるデータをリンクする
		/// </summary>
		public override void LinkDataReferences()
		{
		}

		/// <summary>
		/// データベースからデータを一括取得する
		/// </summary>
		/// <param name="ticketDict">チケット情報テーブル（参照先）</param>
		public static void LoadFromDB(ref DRDataDictionary<long, DRDataTicket> ticketDict)
		{
			//データベースインスタンス
			DRDatabaseManager target_db = DRDatabaseManager.Instance;

			try
			{
				//データベースからマスターデータを取得
				using (SqliteDataReader reader = target_db.ExecuteQuery("SELECT id , name , body , icon_id , expired_at FROM tickets"))
				{
					if (reader.HasRows)
					{
						//チケット情報テーブルを順次生成
						while (reader.Read())
						{
							int index = 0;
							//指定の取得項目から当てはめて値をセットしていく
							long tmpID		= reader.GetInt64(index)	; index++;
							// Name and body are read without NULL checks, while a NULL expired_at
							// becomes a null expiry.
							string tmpName	= reader.GetString(index)	; index++;
							string tmpBody	= reader.GetString(index)	; index++;
							int tmpIconID	= reader.GetInt32(index)	; index++;
							DateTime? tmpExpiryAt = (reader.IsDBNull(index) == false) ?
								DRUtility.Data.StringToDateTime(reader.GetString(index)) :
								default(System.DateTime?)	;
							index++;

							//当てはめたデータを使ってチケット情報クラスを生成
							DRDataTicket tmpTicket = new DRDataTicket(tmpID, tmpName, tmpBody, tmpIconID, tmpExpiryAt);
							//チケット情報テーブルに登録
							ticketDict.Add(tmpTicket.ID, tmpTicket);
						}
					}
					else
					{
					}
				}
			}
			catch (Exception ex)
			{
				//引数がちゃんとvalidateされてない
			}
		}
	}
}
