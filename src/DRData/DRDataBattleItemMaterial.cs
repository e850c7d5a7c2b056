/*
 * Holds one row of battle_item_materials and loads the whole table into a dictionary keyed by ID.
 * LoadFromDB reads each row by column position and builds the object; the constructor derives the
 * icon path. The battle item manager then looks materials up in that dictionary by ID.
 */
using System;
using System.Text;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>バトルアイテムの素材のデータクラス</summary>
	public class DRDataBattleItemMaterial : ADRDatabaseInitializedData
	{
		#region プロパティ
		/// <summary>表示順序</summary>
		public int OrderNumber { get; private set; }

		/// <summary>種類</summary>
		public EBattleItemMaterialType Type { get; private set; }

		/// <summary>名前</summary>
		public string Name { get; private set; }

		/// <summary>アイコン画像</summary>
		public StringBuilder ImageIconPath { get; private set; }
		#endregion

		#region コンストラクタ
		/// <summary>
		/// The icon path is built like the battle items' from a zero-padded four-digit ID: iconId 7
		/// gives "texture/battleitem/tex_battlematerial_0007.bin".
		/// </summary>
		public DRDataBattleItemMaterial(long id, int orderNumber, EBattleItemMaterialType type, string name, int iconId)
			: base(id)
		{
			this.OrderNumber = orderNumber;
			this.Type = type;
			this.Name = name;

			this.ImageIconPath = new StringBuilder();
			// D4 sets a minimum width of four digits, not a maximum, so iconId 12345 gives
			// "tex_battlematerial_12345".
			this.ImageIconPath.AppendFormat("texture/battleitem/tex_battlematerial_{0:D4}", iconId);
			this.ImageIconPath.Append(".bin");
		}
		#endregion

		#region スタティック
		private static readonly string SELECT_ALL
			= "SELECT id , order_number , kind , name , icon_id FROM battle_item_materials ";
		#endregion

		#region メソッド
		public override void InitializeFromDB()
		{
			// 別途LoadFromDBメソッド経由でインスタンス取得の為、ここでは何もしない
		}

		/// <summary>全データを取りだす</summary>
		public static void LoadFromDB(ref DRDataDictionary<long, DRDataBattleItemMaterial> materialDict)
		{
			var dbMgr = DRDatabaseManager.Instance;
			try
			{
				// The reader is disposed when this block ends, including when a row read throws.
				using (SqliteDataReader reader = dbMgr.ExecuteQuery(SELECT_ALL))
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							// The index advances with each read, so the reads must stay in the
							// SELECT order: id, order_number, kind, name, icon_id.
							int cur = 0;

							long id = reader.GetInt64(cur++);	// id
							int orderNumber = reader.GetInt32(cur++);	// order_number
							// The integer in kind is cast straight to EBattleItemMaterialType.
							EBattleItemMaterialType type = (EBattleItemMaterialType)reader.GetInt32(cur++);	// kind
							string name = reader.GetString(cur++);	// name
							int iconId = reader.GetInt32(cur++);	// icon_id

							var data = new DRDataBattleItemMaterial(id, orderNumber, type, name, iconId);
							materialDict.Add(data.ID, data);
						}
					}
				}
			}
			catch (Exception e)
			{
				// Any exception, whether from the query or from a row, ends the load and is only
				// logged. Rows added before the exception stay in the dictionary.
				DRDebug.Log("エラー:DRDataBattleItemMaterial.LoadFromDB() on failed(battle_item_materials). " + e.Message);
			}
		}
		#endregion
	}
}
