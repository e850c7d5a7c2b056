/*
 * Represents one sellable shop product. The bulk load joins shop_items with shop_item_sets (inner
 * join) and with shop_item_set_bonuses (left outer join). Each product is indexed by shop item ID
 * and grouped by shop ID. LinkDataReferences builds the Item reward and picks the Bonus. IsBuyable
 * refreshes the Bonus against current server time before deciding, because the bonus window can
 * open or close while the game is running.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;

namespace DRData
{
	/// <summary>
	/// ショップ商品情報クラス
	/// </summary>
	public class DRDataShopProduct : ADRDatabaseInitializedData
	{
		/// <summary>
		/// Item-set values held until LinkDataReferences builds Item. The bonus ID is null when the
		/// join found no bonus row.
		/// </summary>
		private EItemType			_shopItemType;
		private int					_shopItemAmount;
		private long?				_shopItemBonusID;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DRDataShopProduct(
			long id
			, long shop_id
			, string platform_type
			, string name
			, EShopItemDisplayType displayType
			, EConsumeType consume_type
			, int consume_amount
			, string product_id
			, int priority
			, int shop_item_sets_id
			, EItemType shop_item_sets_item_id
			, int shop_item_sets_amount
			, long? shop_item_set_bonuses_id
			) : base(id)
		{
			ShopID = shop_id;
			// The match is exact and case-sensitive. Only "ios" and "android" are recognised, and
			// any other string, such as "iOS", becomes Unknown.
			if (platform_type == "ios")
			{
				PlatformType = EPlatformType.iOS;
			}
			else if (platform_type == "android")
			{
				PlatformType = EPlatformType.Android;
			}
			else
			{
				PlatformType = EPlatformType.Unknown;
			}
			Name		= name;
			DisplayType = displayType;
			Currency	= consume_type;
			Cost		= consume_amount;
			ProductID	= product_id;
			Priority	= priority;

			ShopItemSetID = shop_item_sets_id;
			_shopItemType = shop_item_sets_item_id;
			_shopItemAmount = shop_item_sets_amount;

			_shopItemBonusID = shop_item_set_bonuses_id;
		}

		/// <summary>
		/// 所属するショップのID
		/// </summary>
		public long ShopID { get; private set; }
		/// <summary>
		/// 商店で表示する名称
		/// </summary>
		public string Name { get; private set; }
		/// <summary>
		/// 販売対象プラットフォームの種別
		/// </summary>
		public EPlatformType PlatformType { get; private set; }
		/// <summary>
		/// 支払い通貨の種別
		/// </summary>
		public EConsumeType Currency { get; private set; }
		/// <summary>
		/// 支払い金額
		/// </summary>
		public int Cost { get; private set; }
		/// <summary>
		/// 販売する商品の情報
		/// </summary>
		public DRRewardItem Item { get; private set; }
		/// <summary>
		/// ボーナス情報
		/// </summary>
		public DRDataShopBonus Bonus { get; private set; }
		/// <summary>
		/// AppStoreやGoogle Playの管理サイトで紐づける文字列ID
		/// </summary>
		public string ProductID { get; private set; }
		/// <summary>
		/// ショップで並ぶ順番を決定する際の優先度
		/// </summary>
		public int Priority { get; private set; }
		/// <summary>
		/// ショップ表示種別
		/// </summary>
		public EShopItemDisplayType DisplayType { get; private set; }
		/// <summary>
		/// 販売する商品セット情報ID
		/// </summary>
		public int ShopItemSetID { get; private set; }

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
			// The item is generated as an Item-type reward from the stored item type and amount.
			// The result is cast with as, so Item is null if the generated reward is not a
			// DRRewardItem.
			DRDataEconomyManager econommyManager = DRDataManager.Instance.EconomyManager;
			//アイテム
			Item = econommyManager.GenerateReward(ERewardType.Item, (int)_shopItemType, _shopItemAmount) as DRRewardItem;

			//ボーナスにアクセスする場合は必ず呼ぶ
			CheckBonusAvailability();
		}

		/// <summary>
		/// Fills two dictionaries: products keyed by ID, and products grouped by their shop ID for
		/// DRDataShop to use.
		/// </summary>
		public static void LoadFromDB(ref DRDataDictionary<long, DRDataShopProduct> shopProductDict, ref DRDataDictionary<long, List<DRDataShopProduct>> shopProductDictByShopID)
		{
			//データベースインスタンス
			DRDatabaseManager target_db = DRDatabaseManager.Instance;

			try
			{
				//データベースから
				string sqlQuery = "SELECT shop_items.id , shop_items.shop_id, shop_items.platform_type , shop_items.name , shop_items.display_type, shop_items.consume_type , shop_items.consume_amount , shop_items.product_id , shop_items.priority , shop_item_sets.id , shop_item_sets.item_id , shop_item_sets.amount , shop_item_set_bonuses.id , shop_item_set_bonuses.add_amount FROM shop_items INNER JOIN shop_item_sets ON shop_items.id = shop_item_sets.shop_item_id LEFT OUTER JOIN shop_item_set_bonuses ON shop_item_sets.id = shop_item_set_bonuses.shop_item_set_id ";
				// The inner join drops shop items that have no item set. The left outer join keeps
				// items that have no bonus, with NULL bonus columns.
				using (SqliteDataReader reader = target_db.ExecuteQuery(sqlQuery))
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							int index = 0;

							long tmpID					= reader.GetInt64(index)	; index++;
							long tmpShopID				= reader.GetInt64(index)	; index++;
							string tmpPlatformType		= reader.GetString(index)	; index++;
							string tmpName				= reader.GetString(index)	; index++;
							EShopItemDisplayType tmpSID	= (EShopItemDisplayType) reader.GetInt32(index)	; index++;
							EConsumeType tmpConsumeType	= (EConsumeType) reader.GetInt32(index)			; index++;
							int tmpConsumeAmount		= reader.GetInt32(index)	; index++;
							string tmpProductID			= reader.GetString(index)	; index++;
							// A NULL priority becomes 0.
							int tmpPriority				= reader.IsDBNull(index) ? 0 : reader.GetInt32(index)		; index++;
							int shop_item_sets_id = reader.GetInt32(index); ++index;// nullに対応していない
							EItemType shop_item_sets_item_id = (EItemType) reader.GetInt32(index); ++index; // nullに対応していない
							int shop_item_sets_amount = reader.GetInt32(index); ++index;// nullに対応していない
							// The bonus ID is null when the left join matched no bonus row.
							long? shop_item_set_bonuses_id = reader.IsDBNull(index) ? default(long?) : reader.GetInt64(index); ++index; // Bonusはあったりなかったり

							DRDataShopProduct tmpShopItem = new DRDataShopProduct(tmpID, tmpShopID, tmpPlatformType, tmpName, (EShopItemDisplayType) tmpSID
								, tmpConsumeType, tmpConsumeAmount, tmpProductID,
								tmpPriority, shop_item_sets_id, shop_item_sets_item_id, shop_item_sets_amount, shop_item_set_bonuses_id);

							//ショップアイテムテーブルに登録する
							shopProductDict.Add(tmpShopItem.ID, tmpShopItem);

							//ショップアイテムテーブルをショップIDで格納テーブルに登録する
							if (!shopProductDictByShopID.ContainsKey(tmpShopItem.ShopID))
							{
								// The first product seen for a shop creates that shop's list.
								// Products are then appended in query order.
								shopProductDictByShopID.Add(tmpShopItem.ShopID, new List<DRDataShopProduct>());
							}
							shopProductDictByShopID.DRGetValue(tmpShopItem.ShopID, true).Add(tmpShopItem);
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

		/// <summary>
		/// 現在購入可能かチェック
		/// </summary>
		public bool IsBuyable()
		{
			// Bonus is refreshed first so the check below uses the current server time.
			CheckBonusAvailability();
			// Only Bonus-display products are gated. Such a product is not buyable when its bonus
			// is missing or out of its window (Bonus null) or has no purchases left (PurchaseCount
			// 0). Every other display type is always buyable.
			if (this.DisplayType == EShopItemDisplayType.Bonus)
			{
				if (this.Bonus == null || this.Bonus.PurchaseCount == 0)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// ボーナスアイテムが購入可能かチェックして、Bonusフィールドを初期化する
		/// </summary>
		private void CheckBonusAvailability()
		{
			DRDataEconomyManager econommyManager = DRDataManager.Instance.EconomyManager;
			// The bonus is looked up only when the product has a bonus ID.
			DRDataShopBonus tmpShopBonus = _shopItemBonusID.HasValue ? econommyManager.GetShopBonus(_shopItemBonusID.Value) : null;
			// Bonus is cleared first, so a bonus whose window has closed since the last check is
			// dropped. It is reassigned only when the bonus's IsActive accepts the current server
			// time.
			Bonus = null;
			if (tmpShopBonus != null)
			{
				if (tmpShopBonus.IsActive(DRServerTime.Time))
				{
					Bonus = tmpShopBonus;
				}
			}
		}
	}
}
