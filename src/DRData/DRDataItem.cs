/*
 * Loads item master rows from SQLite into a caller dictionary and exposes each item's name, text,
 * type and cached icon path. LoadFromDB builds one instance per row, and the constructor sets
 * everything, deriving Type from the ID. Both override hooks are empty, so an item is complete
 * once it is constructed.
 */
using System;
using System.Linq;
using System.Text;

namespace DRData
{
	/// <summary>
	/// アイテムデータ.
	/// </summary>
	public class DRDataItem : ADRDatabaseInitializedData
	{
		/// <summary>
		/// インスタンスを初期化.
		/// </summary>
		public DRDataItem( long id, string name, string body, int icon_id ) :
				base( id )
		{
			Name = name;
			Description = body;
			IconID = icon_id;
			// The type is the numeric item ID cast to int and then to the enum, so item IDs double
			// as EItemType values.
			Type = ( EItemType )( ( int )ID );
		}

		/// <summary>
		/// 名前.
		/// </summary>
		public string Name
		{
			get; private set;
		}
		
		/// <summary>
		/// 説明文.
		/// </summary>
		public string Description
		{
			get; private set;
		}

		/// <summary>
		/// アイテムタイプ.
		/// </summary>
		public EItemType Type
		{
			get; private set;
		}

		/// <summary>
		/// アイコンID.
		/// </summary>
		public int IconID
		{
			get; private set;
		}
		
		/// <summary>
		/// 所有アイテム画像パスを生成して返す.
		/// </summary>
		public StringBuilder ImageIconPath
		{
			get
			{
				// The path is built once and cached; IconID 7 gives
				// texture/item/tex_item_0007.bin.
				if( _imageIconPath == null )
				{
					_imageIconPath = new StringBuilder();
					_imageIconPath.Append( "texture/item/tex_item_" );
					_imageIconPath.Append( IconID.ToString( "D4" ) );
					_imageIconPath.Append( ".bin" );
				}
				return _imageIconPath;
			}
		} private StringBuilder _imageIconPath;

		/// <summary>
		/// アイテムを初期化.
		/// </summary>
		public override void InitializeFromDB()
		{
		}
		
		/// <summary>
		/// リンク.
		/// </summary>
		public override void LinkDataReferences()
		{
		}
		
		/// <summary>
		/// アイテムデータ一覧をロードして、返す.
		/// </summary>
		public static void LoadFromDB( ref DRDataDictionary< long, DRDataItem > tipDict )
		{
			DRDatabaseManager DBManager = DRDatabaseManager.Instance;
			
			try
			{
				using( Mono.Data.Sqlite.SqliteDataReader reader = DBManager.ExecuteQuery(
						" SELECT id , name , body , icon_id FROM items " ) )
				{
					// The first Read happens here, so the do-while covers the first row.
					if( reader.HasRows == true && reader.Read() == true )
					{
						do
						{
							int columnIndex = 0;
							long id = reader.GetInt64( columnIndex ); columnIndex++;
							string name = reader.GetString( columnIndex ); columnIndex++;
							string body = reader.GetString( columnIndex ); columnIndex++;
							int icon_id = reader.GetInt32( columnIndex ); columnIndex++;
						
							DRDataItem item = new DRDataItem( id, name, body, icon_id );
						
							// Any exception, such as from a null column read with GetString, stops
							// the load; the catch drops it and keeps the items already added.
							tipDict.Add( item.ID, item );
						}
						while( reader.Read() == true );
					}
					else
					{
					}
				}
			}
			catch( System.Exception error )
			{
			}
		}
	}
}
