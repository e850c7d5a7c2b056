/*
 * Loads every shop (ID and name) in bulk. LinkDataReferences fetches the products belonging to
 * this shop from the economy manager and sorts them by platform into ProductListDict. The product
 * data must therefore be loaded before shops are linked.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;

namespace DRData
{
	/// <summary>
	/// ショップ情報クラス
	/// </summary>
	public class DRDataShop : ADRDatabaseInitializedData
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="id">ショップ情報ID</param>
		/// <param name="name">ショップ名</param>
		public DRDataShop(long id, string name) : base(id)
		{
			// Created empty here so that LinkDataReferences can clear and rebuild it.
			ProductListDict = new DRDataDictionary<EPlatformType, List<DRDataShopProduct>>();
			Name = name;
		}

		/// <summary>
		/// 商店で表示する名称
		/// </summary>
		public string Name { get; private set; }
		/// <summary>
		/// プラットフォームIDで分けた商品リスト
		/// </summary>
		public DRDataDictionary<EPlatformType, List<DRDataShopProduct>> ProductListDict { get; private set; }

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
			DRDataEconomyManager economyManager = DRDataManager.Instance.EconomyManager;
			// Cleared first so that linking again does not append duplicate products.
			ProductListDict.Clear();

			//ショップに所属する商品を取得して、プラットフォーム別に仕分ける
			List<DRDataShopProduct> shopProducts = economyManager.GetShopProductByShopID(ID, true);
			if (shopProducts != null)
			{
				for (int i = 0; i < shopProducts.Count; i++)
				{
					DRDataShopProduct shopProduct = shopProducts[i];
					EPlatformType platformID = shopProduct.PlatformType;
					// Looks up the list for this platform. A null result means this is the first
					// product seen for that platform.
					List<DRDataShopProduct> platformShopProducts = ProductListDict.DRGetValue(platformID, false);
					if (platformShopProducts == null)
					{
						platformShopProducts = new List<DRDataShopProduct>();
						// The new list is registered before the product is added. Products keep
						// the order in which the economy manager returned them.
						ProductListDict.Add(platformID, platformShopProducts);
					}

					platformShopProducts.Add(shopProduct);
				}
			}
		}

		public static void LoadFromDB(ref DRDataDictionary<long, DRDataShop> shopDict)
		{
			//データベースインスタンス
			DRDatabaseManager target_db = DRDatabaseManager.Instance;

			try
			{
				//データベースから
				using (SqliteDataReader reader = target_db.ExecuteQuery("SELECT id , name FROM shops"))
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							int index = 0;

							long tmpID		= reader.GetInt64(index)	; index++;
							// The name is read without a NULL check.
							string tmpName	= reader.GetString(index)	; index++;

							//ショップテーブル作成
							DRDataShop tmpShop = new DRDataShop(tmpID, tmpName);

							//ショップテーブルに登録
							shopDict.Add(tmpShop.ID, tmpShop);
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
