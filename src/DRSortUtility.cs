/*
 * Sorts and filters unit, encyclopedia, friend, support-user and equipment lists in place, and
 * saves each list's sort key, sort direction and filter flags through DRPlayerPrefs. Each public
 * Sort… entry method stores the caller's list and direction in static fields and loads the saved
 * filter flags with InitializeFilterSetting. It then runs FilteringUnit or FilteringEquipment over
 * every item, which fills a shared cache mapping each ID to whether it passes. Next it calls
 * CheckSortType, whose per-key method sorts the stored list with a comparer that reads those
 * static fields and that cache. The entry method then saves the key and direction and returns the
 * same list object it was given, now reordered, together with a reference to the shared cache. All
 * state is static, so each call overwrites what the last call left, and the comparers rely on the
 * filtering pass having run earlier in the same call.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * StandardModuleソートユーティリティークラス
 */
public class DRSortUtility
{
	/** リストの種類ID */
	public enum ListTypeID : int
	{
		/// <summary>
		/// ReinforcedSyntheticBaseList and ReinforcedSyntheticMaterialList have their own saved
		/// keys but no comparer branches, because the sort methods switch only on the other six
		/// values. They get sorted by being routed through SortPlayerUnitListData, which always
		/// passes UnitDataList to CheckSortType.
		/// </summary>
		UnitDataList,			// ユニットリスト
		FriendList,				// フレンド一覧
		QuestHelperList,		// サポーター一覧
		PictorialBookList,		// 図鑑リスト
		EquipmentList,			// 装備一覧
		QuestHelperUnitList,	// サポーターユニット一覧
		ReinforcedSyntheticBaseList,	// 上級者合成時のベースユニットリスト
		ReinforcedSyntheticMaterialList,// 上級者合成時の素材ユニットリスト
	};

	/** ソートの種類ID */
	public enum SortTypeID : int
	{
		/// <summary>
		/// SaveSortType stores these values as ints and GetSaveSortType casts them back, so each
		/// member's numeric position is part of the saved format. Inserting or reordering members
		/// would remap settings already saved on a device. UnitFavorite has branches only for unit
		/// lists, and UserFavorite only for the friend and support-user lists.
		/// </summary>
		UnitFavorite,			// お気に入り順
		UserFavorite,			// お気に入り順
		ObtainingDate,			// 取得日順
		Element,				// 属性順
		Class,					// 職業順
		Level,					// レベル順
		Hp,						// HP順
		Recovery,				// 回復力順
		AttackPower,			// 攻撃力順
		UnitCost,				// コスト順
		Rarity,					// レアリティ順
		FriendRegistrationDate,	// フレンド登録順
		LastLoginDate,			// 最近ログイン順
		OrderNumber,			// 図鑑登録番号順
		SellingPrice,			// 売却価格順
		Experience,				// 経験値
		UserRank,				// ユーザランク
		EquipmentType,			// 装備タイプ順
		SupportCorrection,		// サポートユニットの補正情報
		Trusty,					// 信頼度順
		StatusPoint,			// 成長値順
	};

	/** リストオーダーの種類ID */
	public enum ListOrderTypeID : int
	{
		/// <summary>
		/// SaveSortOrderType stores this as an int. AscendingOrder is the value that sets
		/// IsReverseOrder in every entry method.
		/// </summary>
		AscendingOrder,			// 昇順
		DescendingOrder,		// 降順
	};

	/** ソートイベントデリゲート */
	public delegate void OnStartSortingListDelegate();
	/// <summary>
	/// Multicast delegate shared by all callers. It stays null until the first
	/// AddStartSortingListDelegate, which is why StartSort tests for null.
	/// </summary>
	private static OnStartSortingListDelegate OnStartSortingList;

	/** 各ソートに必要なデータリスト */
	private static List<DRData.DRDataPlayerUnitInstance> PlayerUnitInstanceDataList = new List<DRData.DRDataPlayerUnitInstance>();
	/// <summary>
	/// These fields hold references to the caller's lists, not copies. Each entry method replaces
	/// the reference, the per-key methods call List.Sort on it in place, and the entry method
	/// returns the same object, so the caller's own list ends up reordered.
	/// </summary>
	private static List<DRData.DRDataEncyclopediaEntry> PictorialBookUnitDataList = new List<DRData.DRDataEncyclopediaEntry>();
	private static List<DRData.DRDataFriend> FriendDataList = new List<DRData.DRDataFriend>();
	private static List<DRData.DRAssistUser> QuestHelperDataList = new List<DRData.DRAssistUser>();
	private static List<DRData.DRDataEquipmentManager.DREquipData> EquipmentDataList = new List<DRData.DRDataEquipmentManager.DREquipData>();

	/** ユニット番号をソートするかどうか */
	private static bool IsSetUnitSort = false;

	/** 装備できるもの(true)できないもの(false)のいずれかにソートする */
	private static bool IsEquippableSort = false;

	/** 昇順(false)降順(true)のいずれかにソートする */
	private static bool IsReverseOrder = false;

	/** 有効なフィルターがあるかどうか */
	private static bool IsElementFilterActive = false;
	/// <summary>
	/// These three flags are true when the matching filter restricts nothing.
	/// InitializeFilterSetting sets the element and class flags when every saved flag is equal (all
	/// on or all off), and the equipment-type flag when the saved type is All. FilteringUnit and
	/// FilteringEquipment skip any check whose flag is true.
	/// </summary>
	private static bool IsClassFilterActive = false;
	private static bool IsEquipmentTypeFilterActive = false;

	/** 現在有効なフィルター状態を格納したList */
	private static List<bool> NowElementFilterFlagList = new List<bool>();
	/// <summary>
	/// Index i holds the saved flag for enum value i + 1, because the filtering methods subtract
	/// one from the Element or Class value before indexing. A value whose index falls outside the
	/// list fails a restricting filter.
	/// </summary>
	private static List<bool> NowClassFilterFlagList = new List<bool>();
	/// <summary>
	/// Loaded from the saved equipment-type setting. All means no equipment-type restriction.
	/// </summary>
	private static DRData.EEquipmentType NowEquipmentTypeFilter = DRData.EEquipmentType.All;

	/** キャッシュされたフィルター状態を格納したDictionary */
	private static Dictionary<long, bool> FilterActiveUnitDictionary = new Dictionary<long, bool>();
	/// <summary>
	/// Caches of the last filter result per ID, where true means the item passes. Nothing here
	/// clears them: each filtering pass overwrites the IDs it visits and keeps entries from earlier
	/// calls. Unit entries are keyed by the unit base ID and equipment entries by the master
	/// equipment ID, so instances that share a base or master share one entry. The entry methods'
	/// out parameters return these same dictionary objects.
	/// </summary>
	private static Dictionary<long, bool> FilterActiveEquipmentDictionary = new Dictionary<long, bool>();

	/*---------------------------------------------
		ソート開始
	-----------------------------------------------*/
	public static void StartSort()
	{
		// With no subscribers the delegate is null, and invoking it would throw
		// NullReferenceException. The early return turns StartSort into a no-op instead.
		if(OnStartSortingList == null) return;
		// Only notifies subscribers, in the order they were added; no list is sorted by this call.
		OnStartSortingList.Invoke();
	}

	/*---------------------------------------------
		開始イベントDELEGATE設定
	-----------------------------------------------*/
	public static void AddStartSortingListDelegate(OnStartSortingListDelegate action ){
		// Adding the same delegate twice makes StartSort call it twice.
		OnStartSortingList += action;
	}

	/*---------------------------------------------
		開始イベントDELEGATE削除
	-----------------------------------------------*/
	public static void RemoveStartSortingListDelegate(OnStartSortingListDelegate action ){
		// Removes the last matching subscription. Removing a delegate that was never added leaves
		// the invocation list unchanged.
		OnStartSortingList -= action;
	}

	/*---------------------------------------------
		ソートしてソート済みプレイヤーユニットデータリストを返す
	-----------------------------------------------*/
	public static List<DRData.DRDataPlayerUnitInstance> SortPlayerUnitListData( ListTypeID listTypeID , SortTypeID sortTypeID , ListOrderTypeID orderTypeID , List<DRData.DRDataPlayerUnitInstance> playerUnitInstanceDataList, out Dictionary<long, bool> filterDictionary , bool isSetUnitSort = false )
	{
		// IsSetUnitSort makes ComparePartySort the second key in the unit comparers. The value
		// persists after this call, and SortQuestHelperUnitListData never assigns it, so that path
		// uses whatever the most recent SortPlayerUnitListData call (either overload) left.
		IsSetUnitSort = isSetUnitSort;
		// Stores the caller's list; the comparer sorts this same object in place.
		PlayerUnitInstanceDataList = playerUnitInstanceDataList;
		// IsReverseOrder becomes true for AscendingOrder, and each comparer then swaps its two
		// operands. Unswapped, the numeric and date keys put larger values and newer dates first,
		// so DescendingOrder gives largest first and AscendingOrder smallest first. The swap also
		// reverses the filter grouping, but tie-breakers written on the unswapped operands keep
		// one direction in both orders.
		IsReverseOrder = (orderTypeID == ListOrderTypeID.AscendingOrder);

		// Called on DRGlobalCalculateManager before the filter settings are reloaded and the cache
		// is rewritten below.
		DRGlobalCalculateManager.Inst.StopPreCheckFileterUnits();

		// Loads the flags saved for this listTypeID, so filtering matches what the screen for that
		// list last stored.
		InitializeFilterSetting( listTypeID );
		// Every unit must go through FilteringUnit before sorting. The comparers index
		// FilterActiveUnitDictionary by base ID, and a missing key throws KeyNotFoundException.
		for( int i = 0, count = PlayerUnitInstanceDataList.Count; i < count; i++ )
		{
			FilteringUnit(PlayerUnitInstanceDataList[i].PlayerUnitBase);
		}

		// Sorting always uses the UnitDataList comparer branches, whatever listTypeID is, while
		// the two save calls below use listTypeID. So QuestHelperUnitList or the reinforced lists
		// passed here sort exactly like UnitDataList, including RaritySort's IsCheap rule, but
		// keep their own saved settings.
		CheckSortType( sortTypeID , ListTypeID.UnitDataList );
		// Saved after sorting, so GetSaveSortType and GetSaveSortOrderType return these choices
		// for this list type next time.
		SaveSortType( listTypeID , sortTypeID );
		SaveSortOrderType( listTypeID , orderTypeID );

		// Hands out the shared static dictionary itself. A later sort of any unit list overwrites
		// its entries.
		filterDictionary = FilterActiveUnitDictionary;

		return PlayerUnitInstanceDataList;
	}

	/*---------------------------------------------
		ソートしてソート済み図鑑ユニットデータリストを返す
	-----------------------------------------------*/
	public static List<DRData.DRDataEncyclopediaEntry> SortPlayerUnitListData( SortTypeID sortTypeID , ListOrderTypeID orderTypeID , List<DRData.DRDataEncyclopediaEntry> pictorialBookUnitDataList, out Dictionary<long, bool> filterDictionary )
	{
		// Party priority never applies to encyclopedia entries. Resetting the flag here also
		// affects the next SortQuestHelperUnitListData call, which does not set it.
		IsSetUnitSort = false;
		PictorialBookUnitDataList = pictorialBookUnitDataList;
		IsReverseOrder = (orderTypeID == ListOrderTypeID.AscendingOrder);

		DRGlobalCalculateManager.Inst.StopPreCheckFileterUnits();

		InitializeFilterSetting( ListTypeID.PictorialBookList );
		// Each entry is filtered through its PlayerUnit, so every ID the encyclopedia comparers
		// look up is in the cache.
		for( int i = 0; i < PictorialBookUnitDataList.Count; i++ )
		{
			FilteringUnit(PictorialBookUnitDataList[i].PlayerUnit);
		}
		// Only Element, Class, Hp, Recovery, AttackPower, UnitCost, Rarity and OrderNumber have an
		// encyclopedia branch. Any other key returns without sorting and leaves the list in its
		// incoming order.
		CheckSortType( sortTypeID , ListTypeID.PictorialBookList );
		SaveSortType( ListTypeID.PictorialBookList , sortTypeID );
		SaveSortOrderType( ListTypeID.PictorialBookList , orderTypeID );

		filterDictionary = FilterActiveUnitDictionary;

		return PictorialBookUnitDataList;
	}

	/*---------------------------------------------
		ソートしてソート済みフレンドリストデータリストを返す
	-----------------------------------------------*/
	public static List<DRData.DRDataFriend> SortFriendListData( SortTypeID sortTypeID , ListOrderTypeID orderTypeID , List<DRData.DRDataFriend> friendDataList )
	{
		FriendDataList = friendDataList;
		// Same direction rule as the unit path: AscendingOrder swaps the comparer operands.
		IsReverseOrder = (orderTypeID == ListOrderTypeID.AscendingOrder);

		// Friendのソート項目に存在しないソートタイプもいるかもしれないので、Friendではフィルター化を行わない場合に統一する5/10
		CheckSortType( sortTypeID , ListTypeID.FriendList );
		SaveSortType( ListTypeID.FriendList , sortTypeID );
		SaveSortOrderType( ListTypeID.FriendList , orderTypeID );

		return FriendDataList;
	}

	/*---------------------------------------------
		ソートしてフィルター化したサポート一覧リストを返す
	-----------------------------------------------*/	
	public static List<DRData.DRAssistUser> SortQuestHelperListData( SortTypeID sortTypeID , ListOrderTypeID orderTypeID , List<DRData.DRAssistUser> questHelperDataList , out Dictionary<long, bool> filterDictionary )
	{
		QuestHelperDataList = questHelperDataList;
		// Sets the direction for the support-user comparers; IsSetUnitSort plays no part on this
		// path.
		IsReverseOrder = (orderTypeID == ListOrderTypeID.AscendingOrder);

		// StopPreCheckFileterUnits is not called on this path, unlike the unit and encyclopedia
		// paths.
		InitializeFilterSetting( ListTypeID.QuestHelperList );
		// Every leader unit of every support user is filtered, so CompareFilteringAssistUser can
		// look each one up.
		for (int i = 0; i < QuestHelperDataList.Count; i++)
		{
			for (int unitCount = 0; unitCount < QuestHelperDataList[i].Player.LeaderUnits.Count; unitCount++)
			{
				FilteringUnit(QuestHelperDataList[i].Player.LeaderUnits[unitCount].PlayerUnitBase);
			}
		}
		// The support-user list has branches for the same twelve keys as the friend list, and any
		// other key leaves it as given. Unlike friends, each support-user comparer first groups
		// users by the cached filter result.
		CheckSortType( sortTypeID , ListTypeID.QuestHelperList );
		SaveSortType( ListTypeID.QuestHelperList , sortTypeID );
		SaveSortOrderType( ListTypeID.QuestHelperList , orderTypeID );

		// The same shared unit cache as the unit paths, now holding entries for leader units.
		filterDictionary = FilterActiveUnitDictionary;

		return QuestHelperDataList;
	}

	/*---------------------------------------------
		ソートしてフィルター化したサポートユニットリストを返す
	-----------------------------------------------*/
	public static List<DRData.DRDataPlayerUnitInstance> SortQuestHelperUnitListData( SortTypeID sortTypeID , ListOrderTypeID orderTypeID , List<DRData.DRDataPlayerUnitInstance> playerUnitInstanceDataList , out Dictionary<long, bool> filterDictionary )
	{
		// IsSetUnitSort is not assigned on this path, so party priority follows whatever the last
		// SortPlayerUnitListData call set.
		PlayerUnitInstanceDataList = playerUnitInstanceDataList;
		IsReverseOrder = (orderTypeID == ListOrderTypeID.AscendingOrder);

		InitializeFilterSetting( ListTypeID.QuestHelperUnitList );
		// Fills the unit cache for every unit, which the comparers need before sorting.
		for( int i = 0; i < PlayerUnitInstanceDataList.Count; i++ )
		{
			FilteringUnit(PlayerUnitInstanceDataList[i].PlayerUnitBase);
		}

		// QuestHelperUnitList itself reaches the comparers here. Every unit branch treats it like
		// UnitDataList except RaritySort, which applies the IsCheap rule only to UnitDataList.
		CheckSortType( sortTypeID , ListTypeID.QuestHelperUnitList );
		SaveSortType( ListTypeID.QuestHelperUnitList , sortTypeID );
		SaveSortOrderType( ListTypeID.QuestHelperUnitList , orderTypeID );

		filterDictionary = FilterActiveUnitDictionary;

		return PlayerUnitInstanceDataList;
	}
	
	
	/*---------------------------------------------
		ソートしてフィルター化した装備リストを返す
	-----------------------------------------------*/
	public static List<DRData.DRDataEquipmentManager.DREquipData> SortEquipmentListData( SortTypeID sortTypeID , ListOrderTypeID orderTypeID , List<DRData.DRDataEquipmentManager.DREquipData> equipmentDataList , bool isEquippableSort , out Dictionary<long, bool> filterDictionary , DRData.EEquipmentSkillType equipmentSkillType )
	{
		// When true, the equipment comparers put items whose IsCanEquip() is true ahead of the
		// rest in both directions. The filter ranking then applies only between two equippable
		// items.
		IsEquippableSort = isEquippableSort;
		EquipmentDataList = equipmentDataList;
		IsReverseOrder = (orderTypeID == ListOrderTypeID.AscendingOrder);

		InitializeFilterSetting( ListTypeID.EquipmentList );
		// Filters the master equipment, so results are cached by master ID, and the one skill type
		// passed in applies to every item.
		for( int i = 0, count = equipmentDataList.Count; i < count; i++ )
		{
			FilteringEquipment(equipmentDataList[i].UserEquip.MasterEquipMent, equipmentSkillType);
		}

		// Keys with an EquipmentList branch are ObtainingDate, Hp, Recovery, AttackPower,
		// UnitCost, Rarity, SellingPrice and EquipmentType. Any other key leaves the list
		// unsorted.
		CheckSortType( sortTypeID , ListTypeID.EquipmentList );
		SaveSortType( ListTypeID.EquipmentList , sortTypeID );
		SaveSortOrderType( ListTypeID.EquipmentList , orderTypeID );
		// The skill type is saved under one key, not per list type, and GetSaveEquipmentSkillType
		// reads it back.
		SaveEquipmentSkillType( equipmentSkillType );

		// Returns the shared equipment cache, not the unit cache.
		filterDictionary = FilterActiveEquipmentDictionary;

		return EquipmentDataList;
	}
	
	/*---------------------------------------------
		リストタイプ毎にソート状態を保存
	-----------------------------------------------*/
	public static void SaveSortType( ListTypeID listTypeID , SortTypeID sortTypeID )
	{
		// Stores the key's int value under the save key for this list type. Every ListTypeID
		// member has a case; a value outside the enum stores nothing.
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.UnitDataListSortTypeSaveKey , (int)sortTypeID);
				break;

			case ListTypeID.PictorialBookList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.PictorialBookListSortTypeSaveKey , (int)sortTypeID);
				break;
			
			case ListTypeID.FriendList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.FriendListSortTypeSaveKey , (int)sortTypeID);
				break;
			
			case ListTypeID.QuestHelperList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.QuestHelperListSortTypeSaveKey , (int)sortTypeID);
				break;
			
			case ListTypeID.EquipmentList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.EquipmentListSortTypeSaveKey , (int)sortTypeID);
				break;
			
			case ListTypeID.QuestHelperUnitList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.QuestHelperUnitListSortTypeSaveKey , (int)sortTypeID);
				break;
			
			case ListTypeID.ReinforcedSyntheticBaseList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.ReinforcedSyntheticBaseListSortTypeSaveKey , (int)sortTypeID);
				break;

			case ListTypeID.ReinforcedSyntheticMaterialList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.ReinforcedSyntheticMaterialListSortTypeSaveKey , (int)sortTypeID);
				break;
		}
	}

	/*---------------------------------------------
		リストタイプ毎に保存されたソート状態を返す
	-----------------------------------------------*/
	public static SortTypeID GetSaveSortType( ListTypeID listTypeID )
	{
		// Returned only when listTypeID matches no case; each case assigns its own default.
		SortTypeID sortTypeID = SortTypeID.Element;

		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
				// Any stored int is cast to the enum without a range check. A value that names no
				// member then matches no case in CheckSortType, and nothing is sorted.
				sortTypeID = DRPlayerPrefs.HasKey( DRCommonUIUtility.UnitDataListSortTypeSaveKey ) ? (SortTypeID)DRPlayerPrefs.GetInt( DRCommonUIUtility.UnitDataListSortTypeSaveKey ) : SortTypeID.ObtainingDate;
				break;

			case ListTypeID.PictorialBookList:
				// The encyclopedia defaults to OrderNumber, the friend and support lists to
				// Element, and the unit and equipment lists to ObtainingDate.
				sortTypeID = DRPlayerPrefs.HasKey( DRCommonUIUtility.PictorialBookListSortTypeSaveKey ) ? (SortTypeID)DRPlayerPrefs.GetInt( DRCommonUIUtility.PictorialBookListSortTypeSaveKey ) : SortTypeID.OrderNumber;
				break;
			
			case ListTypeID.FriendList:
				sortTypeID = DRPlayerPrefs.HasKey( DRCommonUIUtility.FriendListSortTypeSaveKey ) ? (SortTypeID)DRPlayerPrefs.GetInt( DRCommonUIUtility.FriendListSortTypeSaveKey ) : SortTypeID.Element;
				break;
			
			case ListTypeID.QuestHelperList:
				sortTypeID = DRPlayerPrefs.HasKey( DRCommonUIUtility.QuestHelperListSortTypeSaveKey ) ? (SortTypeID)DRPlayerPrefs.GetInt( DRCommonUIUtility.QuestHelperListSortTypeSaveKey ) : SortTypeID.Element;
				break;
			
			case ListTypeID.EquipmentList:
				sortTypeID = DRPlayerPrefs.HasKey( DRCommonUIUtility.EquipmentListSortTypeSaveKey ) ? (SortTypeID)DRPlayerPrefs.GetInt( DRCommonUIUtility.EquipmentListSortTypeSaveKey ) : SortTypeID.ObtainingDate;
				break;
			
			case ListTypeID.QuestHelperUnitList:
				sortTypeID = DRPlayerPrefs.HasKey( DRCommonUIUtility.QuestHelperUnitListSortTypeSaveKey ) ? (SortTypeID)DRPlayerPrefs.GetInt( DRCommonUIUtility.QuestHelperUnitListSortTypeSaveKey ) : SortTypeID.Element;
				break;
			
			case ListTypeID.ReinforcedSyntheticBaseList:
				// The reinforced lists fall back in three steps: their own saved key, then the
				// UnitDataList key, then ObtainingDate. For example, if only the unit list has a
				// saved Hp setting, this returns Hp until a setting is saved for the reinforced
				// base list.
				if (DRPlayerPrefs.HasKey(DRCommonUIUtility.ReinforcedSyntheticBaseListSortTypeSaveKey))
				{
					sortTypeID = (SortTypeID)DRPlayerPrefs.GetInt(DRCommonUIUtility.ReinforcedSyntheticBaseListSortTypeSaveKey);
				}
				else if (DRPlayerPrefs.HasKey(DRCommonUIUtility.UnitDataListSortTypeSaveKey))
				{
					sortTypeID = (SortTypeID)DRPlayerPrefs.GetInt(DRCommonUIUtility.UnitDataListSortTypeSaveKey);
				}
				else
				{
					sortTypeID = SortTypeID.ObtainingDate;
				}
				break;

			case ListTypeID.ReinforcedSyntheticMaterialList:
				// Same three-step fallback as the base list, using the material list's own key
				// first.
				if (DRPlayerPrefs.HasKey(DRCommonUIUtility.ReinforcedSyntheticMaterialListSortTypeSaveKey))
				{
					sortTypeID = (SortTypeID)DRPlayerPrefs.GetInt(DRCommonUIUtility.ReinforcedSyntheticMaterialListSortTypeSaveKey);
				}
				else if (DRPlayerPrefs.HasKey(DRCommonUIUtility.UnitDataListSortTypeSaveKey))
				{
					sortTypeID = (SortTypeID)DRPlayerPrefs.GetInt(DRCommonUIUtility.UnitDataListSortTypeSaveKey);
				}
				else
				{
					sortTypeID = SortTypeID.ObtainingDate;
				}
				break;
		}

		return sortTypeID;
	}

	/*---------------------------------------------
		リストタイプ毎にソート状態を保存
	-----------------------------------------------*/
	public static void SaveSortOrderType( ListTypeID listTypeID , ListOrderTypeID orderTypeID )
	{
		// Stores the direction's int value under the order key for this list type, mirroring
		// SaveSortType.
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.UnitDataListSortOrderTypeSaveKey , (int)orderTypeID);
				break;

			case ListTypeID.PictorialBookList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.PictorialBookListSortOrderTypeSaveKey , (int)orderTypeID);
				break;
			
			case ListTypeID.FriendList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.FriendListSortOrderTypeSaveKey , (int)orderTypeID);
				break;
			
			case ListTypeID.QuestHelperList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.QuestHelperListSortOrderTypeSaveKey , (int)orderTypeID);
				break;
			
			case ListTypeID.EquipmentList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.EquipmentListSortOrderTypeSaveKey , (int)orderTypeID);
				break;
			
			case ListTypeID.QuestHelperUnitList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.QuestHelperUnitListSortOrderTypeSaveKey , (int)orderTypeID);
				break;
			
			case ListTypeID.ReinforcedSyntheticBaseList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.ReinforcedSyntheticBaseListSortOrderTypeSaveKey , (int)orderTypeID);
				break;

			case ListTypeID.ReinforcedSyntheticMaterialList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.ReinforcedSyntheticMaterialListSortOrderTypeSaveKey , (int)orderTypeID);
				break;
		}
	}

	/*---------------------------------------------
		リストタイプ毎に保存されたソートオーダー状態を返す
	-----------------------------------------------*/
	public static ListOrderTypeID GetSaveSortOrderType( ListTypeID listTypeID )
	{
		// Every list type defaults to DescendingOrder, which leaves IsReverseOrder false, so
		// comparers run unswapped: larger values and newer dates first.
		ListOrderTypeID orderTypeID = ListOrderTypeID.DescendingOrder;

		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
				orderTypeID = DRPlayerPrefs.HasKey( DRCommonUIUtility.UnitDataListSortOrderTypeSaveKey ) ? (ListOrderTypeID)DRPlayerPrefs.GetInt( DRCommonUIUtility.UnitDataListSortOrderTypeSaveKey ) : ListOrderTypeID.DescendingOrder;
				break;

			case ListTypeID.PictorialBookList:
				orderTypeID = DRPlayerPrefs.HasKey( DRCommonUIUtility.PictorialBookListSortOrderTypeSaveKey ) ? (ListOrderTypeID)DRPlayerPrefs.GetInt( DRCommonUIUtility.PictorialBookListSortOrderTypeSaveKey ) : ListOrderTypeID.DescendingOrder;
				break;
			
			case ListTypeID.FriendList:
				orderTypeID = DRPlayerPrefs.HasKey( DRCommonUIUtility.FriendListSortOrderTypeSaveKey ) ? (ListOrderTypeID)DRPlayerPrefs.GetInt( DRCommonUIUtility.FriendListSortOrderTypeSaveKey ) : ListOrderTypeID.DescendingOrder;
				break;
			
			case ListTypeID.QuestHelperList:
				orderTypeID = DRPlayerPrefs.HasKey( DRCommonUIUtility.QuestHelperListSortOrderTypeSaveKey ) ? (ListOrderTypeID)DRPlayerPrefs.GetInt( DRCommonUIUtility.QuestHelperListSortOrderTypeSaveKey ) : ListOrderTypeID.DescendingOrder;
				break;
			
			case ListTypeID.EquipmentList:
				orderTypeID = DRPlayerPrefs.HasKey( DRCommonUIUtility.EquipmentListSortOrderTypeSaveKey ) ? (ListOrderTypeID)DRPlayerPrefs.GetInt( DRCommonUIUtility.EquipmentListSortOrderTypeSaveKey ) : ListOrderTypeID.DescendingOrder;
				break;
			
			case ListTypeID.QuestHelperUnitList:
				orderTypeID = DRPlayerPrefs.HasKey( DRCommonUIUtility.QuestHelperUnitListSortOrderTypeSaveKey ) ? (ListOrderTypeID)DRPlayerPrefs.GetInt( DRCommonUIUtility.QuestHelperUnitListSortOrderTypeSaveKey ) : ListOrderTypeID.DescendingOrder;
				break;
			
			case ListTypeID.ReinforcedSyntheticBaseList:
				orderTypeID = DRPlayerPrefs.HasKey( DRCommonUIUtility.ReinforcedSyntheticBaseListSortOrderTypeSaveKey ) ? (ListOrderTypeID)DRPlayerPrefs.GetInt( DRCommonUIUtility.ReinforcedSyntheticBaseListSortOrderTypeSaveKey ) : ListOrderTypeID.DescendingOrder;
				break;

			case ListTypeID.ReinforcedSyntheticMaterialList:
				orderTypeID = DRPlayerPrefs.HasKey( DRCommonUIUtility.ReinforcedSyntheticMaterialListSortOrderTypeSaveKey ) ? (ListOrderTypeID)DRPlayerPrefs.GetInt( DRCommonUIUtility.ReinforcedSyntheticMaterialListSortOrderTypeSaveKey ) : ListOrderTypeID.DescendingOrder;
				break;
		}

		return orderTypeID;
	}

	/*---------------------------------------------
		概要：フィルタースキル種別状態を返す
	-----------------------------------------------*/
	public static DRData.EEquipmentSkillType GetSaveEquipmentSkillType()
	{
		// Without a saved value this returns None, which FilteringEquipment treats as no skill
		// restriction.
		return DRPlayerPrefs.HasKey( DRCommonUIUtility.EquipmentSkillTypeSaveKey ) ? (DRData.EEquipmentSkillType)DRPlayerPrefs.GetInt( DRCommonUIUtility.EquipmentSkillTypeSaveKey ) : DRData.EEquipmentSkillType.None;
	}

	/*---------------------------------------------
		概要：フィルタースキル種別状態を設定
	-----------------------------------------------*/
	public static void SaveEquipmentSkillType( DRData.EEquipmentSkillType type )
	{
		// One global key for all lists; SortEquipmentListData calls this on every equipment sort.
		DRPlayerPrefs.SetInt( DRCommonUIUtility.EquipmentSkillTypeSaveKey , (int)type );
	}

	/*---------------------------------------------
		リストタイプ毎にフィルター状態を保存
	-----------------------------------------------*/
	public static void SaveFilterElementType( ListTypeID listTypeID , List<string> filterFlagList )
	{
		// The flags are stored as one comma-joined string, so the list True, False, True is saved
		// as True,False,True and GetSaveFilterElementType splits it back. Each entry must be text
		// that bool.Parse accepts, because InitializeFilterSetting parses every element.
		string textList = string.Join(",", filterFlagList.ToArray());
		// FriendList has no case, so element flags for it are never saved.
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
				DRPlayerPrefs.SetString( DRCommonUIUtility.UnitDataListFilterElementTypeSaveKey , textList );
				break;

			case ListTypeID.PictorialBookList:
				DRPlayerPrefs.SetString( DRCommonUIUtility.PictorialBookListFilterElementTypeSaveKey , textList );
				break;
			
			case ListTypeID.QuestHelperList:
				DRPlayerPrefs.SetString( DRCommonUIUtility.QuestHelperListFilterElementTypeSaveKey , textList );
				break;
			
			case ListTypeID.EquipmentList:
				DRPlayerPrefs.SetString( DRCommonUIUtility.EquipmentListFilterElementTypeSaveKey , textList );
				break;

			case ListTypeID.QuestHelperUnitList:
				DRPlayerPrefs.SetString( DRCommonUIUtility.QuestHelperUnitListFilterElementTypeSaveKey , textList );
				break;

			case ListTypeID.ReinforcedSyntheticBaseList:
				DRPlayerPrefs.SetString( DRCommonUIUtility.ReinforcedSyntheticBaseListFilterElementTypeSaveKey , textList );
				break;

			case ListTypeID.ReinforcedSyntheticMaterialList:
				DRPlayerPrefs.SetString( DRCommonUIUtility.ReinforcedSyntheticMaterialListFilterElementTypeSaveKey , textList );
				break;
		}
	}

	/*---------------------------------------------
		リストタイプ毎に保存されたフィルター状態を返す
	-----------------------------------------------*/
	public static List<string> GetSaveFilterElementType( ListTypeID listTypeID )
	{
		List<string> saveData = new List<string>();

		string saveKey = string.Empty;
		// Only these list types map to a save key; any other value leaves saveKey at its initial
		// value.
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
				saveKey = DRCommonUIUtility.UnitDataListFilterElementTypeSaveKey;
				break;

			case ListTypeID.PictorialBookList:
				saveKey = DRCommonUIUtility.PictorialBookListFilterElementTypeSaveKey;
				break;
			
			case ListTypeID.QuestHelperList:
				saveKey = DRCommonUIUtility.QuestHelperListFilterElementTypeSaveKey;
				break;
			
			case ListTypeID.EquipmentList:
				saveKey = DRCommonUIUtility.EquipmentListFilterElementTypeSaveKey;
				break;

			case ListTypeID.QuestHelperUnitList:
				saveKey = DRCommonUIUtility.QuestHelperUnitListFilterElementTypeSaveKey;
				break;

			case ListTypeID.ReinforcedSyntheticBaseList:
				saveKey = DRCommonUIUtility.ReinforcedSyntheticBaseListFilterElementTypeSaveKey;
				break;

			case ListTypeID.ReinforcedSyntheticMaterialList:
				saveKey = DRCommonUIUtility.ReinforcedSyntheticMaterialListFilterElementTypeSaveKey;
				break;
		}

		if( DRPlayerPrefs.HasKey(saveKey) )
		{
			// The list gets one entry per comma-separated part that was saved, so its length
			// follows the saved data rather than the default length.
			saveData = new List<string>( DRPlayerPrefs.GetString( saveKey ).Split(',') );
		}
		else
		{
			// Six False flags by default. Flags that are all equal make InitializeFilterSetting
			// treat the element filter as unrestricted.
			saveData = new List<string>{ bool.FalseString , bool.FalseString , bool.FalseString , bool.FalseString , bool.FalseString , bool.FalseString };
		}
		
		return( saveData );
	}

	/*---------------------------------------------
		リストタイプ毎にフィルター状態を保存
	-----------------------------------------------*/
	public static void SaveFilterEquipmentType( ListTypeID listTypeID , DRData.EEquipmentType equipmentType )
	{
		// The enum's int is stored as text; a member with value 2, for example, is saved as the
		// string 2. Only the EquipmentList case persists anything.
		string type = ((int)equipmentType).ToString();

		switch( listTypeID )
		{
			case ListTypeID.EquipmentList:
				DRPlayerPrefs.SetString( DRCommonUIUtility.EquipmentTypeFilterTypeSaveKey , type );
				break;
		}
	}

	/*---------------------------------------------
		リストタイプ毎に保存されたフィルター状態を返す
	-----------------------------------------------*/
	public static DRData.EEquipmentType GetSaveFilterEquipmentType( ListTypeID listTypeID )
	{
		// All is returned when nothing is saved, which means no equipment-type restriction.
		DRData.EEquipmentType equipmentType = DRData.EEquipmentType.All;

		string saveKey = string.Empty;
		// InitializeFilterSetting calls this for every list type, but only EquipmentList maps to a
		// save key.
		switch( listTypeID )
		{
			case ListTypeID.EquipmentList:
				saveKey = DRCommonUIUtility.EquipmentTypeFilterTypeSaveKey;
				break;
		}

		if( DRPlayerPrefs.HasKey(saveKey) )
		{
			// int.Parse throws FormatException if the stored text is not an integer. A valid
			// integer is cast to the enum without a range check.
			equipmentType = (DRData.EEquipmentType)int.Parse( DRPlayerPrefs.GetString( saveKey ) );
		}
		
		return( equipmentType );
	}

	/*---------------------------------------------
		リストタイプ毎にフィルター状態を保存
	-----------------------------------------------*/
	public static void SaveFilterClassType( ListTypeID listTypeID , List<string> filterFlagList )
	{
		// Same comma-joined format as the element flags; FriendList has no case here either.
		string textList = System.String.Join(",", filterFlagList.ToArray());
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
				DRPlayerPrefs.SetString( DRCommonUIUtility.UnitDataListFilterClassTypeSaveKey , textList );
				break;

			case ListTypeID.PictorialBookList:
				DRPlayerPrefs.SetString( DRCommonUIUtility.PictorialBookListFilterClassTypeSaveKey , textList );
				break;
			
			case ListTypeID.QuestHelperList:
				DRPlayerPrefs.SetString( DRCommonUIUtility.QuestHelperListFilterClassTypeSaveKey , textList );
				break;
			
			case ListTypeID.EquipmentList:
				DRPlayerPrefs.SetString( DRCommonUIUtility.EquipmentListFilterClassTypeSaveKey , textList );
				break;
			
			case ListTypeID.QuestHelperUnitList:
				DRPlayerPrefs.SetString( DRCommonUIUtility.QuestHelperUnitListFilterClassTypeSaveKey , textList );
				break;

			case ListTypeID.ReinforcedSyntheticBaseList:
				DRPlayerPrefs.SetString( DRCommonUIUtility.ReinforcedSyntheticBaseListFilterClassTypeSaveKey , textList );
				break;

			case ListTypeID.ReinforcedSyntheticMaterialList:
				DRPlayerPrefs.SetString( DRCommonUIUtility.ReinforcedSyntheticMaterialListFilterClassTypeSaveKey , textList );
				break;
		}
	}

	/*---------------------------------------------
		リストタイプ毎に保存されたフィルター状態を返す
	-----------------------------------------------*/
	public static List<string> GetSaveFilterClassType( ListTypeID listTypeID )
	{
		List<string> saveData = new List<string>();

		string saveKey = string.Empty;
		// Same key mapping as GetSaveFilterElementType, using the class keys.
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
				saveKey = DRCommonUIUtility.UnitDataListFilterClassTypeSaveKey;
				break;

			case ListTypeID.PictorialBookList:
				saveKey = DRCommonUIUtility.PictorialBookListFilterClassTypeSaveKey;
				break;
			
			case ListTypeID.QuestHelperList:
				saveKey = DRCommonUIUtility.QuestHelperListFilterClassTypeSaveKey;
				break;
			
			case ListTypeID.EquipmentList:
				saveKey = DRCommonUIUtility.EquipmentListFilterClassTypeSaveKey;
				break;

			case ListTypeID.QuestHelperUnitList:
				saveKey = DRCommonUIUtility.QuestHelperUnitListFilterClassTypeSaveKey;
				break;

			case ListTypeID.ReinforcedSyntheticBaseList:
				saveKey = DRCommonUIUtility.ReinforcedSyntheticBaseListFilterClassTypeSaveKey;
				break;

			case ListTypeID.ReinforcedSyntheticMaterialList:
				saveKey = DRCommonUIUtility.ReinforcedSyntheticMaterialListFilterClassTypeSaveKey;
				break;
		}

		if( DRPlayerPrefs.HasKey(saveKey) )
		{
			// The list length follows the saved data, as with the element flags.
			saveData = new List<string>( DRPlayerPrefs.GetString( saveKey ).Split(',') );
		}
		else
		{
			// Ten False flags by default, which InitializeFilterSetting treats as an unrestricted
			// class filter.
			saveData = new List<string>{ bool.FalseString , bool.FalseString , bool.FalseString , bool.FalseString , bool.FalseString , bool.FalseString , bool.FalseString , bool.FalseString , bool.FalseString , bool.FalseString };
		}
		return saveData;
	}

	/*---------------------------------------------
		リストタイプ毎に保存されたスキルフィルター状態を返す
	-----------------------------------------------*/
	public static void SaveFilterSkillKindType( ListTypeID listTypeID , List<string> filterFlagList )
	{
		// Only EquipmentList is stored. FilteringEquipment takes the skill type from its argument,
		// not from these flags.
		string textList = System.String.Join(",", filterFlagList.ToArray());
		switch( listTypeID )
		{
			case ListTypeID.EquipmentList:
				DRPlayerPrefs.SetString( DRCommonUIUtility.EquipmentListFilterSkillKindTypeSaveKey , textList );
				break;
		}
	}

	/*---------------------------------------------
		リストタイプ毎に保存されたスキルフィルター状態を返す
	-----------------------------------------------*/
	public static List<string> GetSaveFilterSkillKindType( ListTypeID listTypeID )
	{
		List<string> saveData = new List<string>();

		string saveKey = string.Empty;
		switch( listTypeID )
		{
			case ListTypeID.EquipmentList:
				saveKey = DRCommonUIUtility.EquipmentListFilterSkillKindTypeSaveKey;
				break;
		}

		// Reads the comma-joined skill flags back for the equipment list.
		if( DRPlayerPrefs.HasKey(saveKey) )
		{
			saveData = new List<string>( DRPlayerPrefs.GetString( saveKey ).Split(',') );
		}
		else
		{
			// Seven False flags by default.
			saveData = new List<string>{ bool.FalseString , bool.FalseString , bool.FalseString , bool.FalseString , bool.FalseString , bool.FalseString , bool.FalseString };
		}
		return( saveData );
	}

	/*---------------------------------------------
		Unitのソートで必要な値を、ソートタイプから取得（最大最小比較値）
	-----------------------------------------------*/	
	public static int GetSortByUnitData( SortTypeID sortTypeID , DRData.DRDataPlayerUnitInstance unitData )
	{
		// Returns -1 for keys without a case, such as dates, element, class, level and the
		// friend-only keys, so a caller collecting minimum and maximum values gets -1 for those.
		int minmaxData = -1;

		switch( sortTypeID )
		{
		case SortTypeID.Hp:
			minmaxData = unitData.HP;
			break;
		case SortTypeID.Recovery:
			minmaxData = unitData.Recovery;
			break;
		case SortTypeID.AttackPower:
			minmaxData = unitData.Attack;
			break;
		case SortTypeID.UnitCost:
			minmaxData = unitData.TotalCost;
			break;
		case SortTypeID.Rarity:
			minmaxData = unitData.Rank;
			break;
		case SortTypeID.SellingPrice:
			minmaxData = unitData.Price;
			break;
		case SortTypeID.Experience:
			minmaxData = unitData.CombineExperience;
			break;
		case SortTypeID.SupportCorrection:
			// The two correction percentages are added and then rounded down, so 12.5 + 3.7 = 16.2
			// gives 16. SupportCorrectionSort compares the unrounded float sum instead.
			minmaxData = Mathf.FloorToInt(unitData.SupportUnitLevelCorrectionPercent + unitData.SupportUnitSkillLevelCorrectionPercent);
			break;
		case SortTypeID.Trusty:
			minmaxData = unitData.Trusty;
			break;
		case SortTypeID.StatusPoint:
			minmaxData = unitData.StatusPoint;
			break;
		}

		return( minmaxData );
	}

	/*---------------------------------------------
		Unitのソートで必要な値を、ソートタイプから取得（最大最小比較値）
	-----------------------------------------------*/	
	public static int GetSortByUnitData( SortTypeID sortTypeID , DRData.DRDataPlayerUnitBase unitData )
	{
		// Reads base stats (HPBase, RecoveryBase, AttackBase, Cost, Rank), the same fields the
		// encyclopedia comparers sort on. Other keys return -1.
		int minmaxData = -1;

		switch( sortTypeID )
		{
		case SortTypeID.Hp:
			minmaxData = unitData.HPBase;
			break;
		case SortTypeID.Recovery:
			minmaxData = unitData.RecoveryBase;
			break;
		case SortTypeID.AttackPower:
			minmaxData = unitData.AttackBase;
			break;
		case SortTypeID.UnitCost:
			minmaxData = unitData.Cost;
			break;
		case SortTypeID.Rarity:
			minmaxData = unitData.Rank;
			break;
		}

		return( minmaxData );
	}

	/*---------------------------------------------
		Equipmenmtのソートで必要な値を、ソートタイプから取得（最大最小比較値）
	-----------------------------------------------*/	
	public static int GetSortByEquipmentData( SortTypeID sortTypeID , DRData.DRDataUserEquipment equipmentData )
	{
		// Only Rarity and SellingPrice map to a master-equipment value; every other key returns
		// -1.
		int minmaxData = -1;

		switch( sortTypeID )
		{
		case SortTypeID.Rarity:
			minmaxData = equipmentData.MasterEquipMent.Rarity;
			break;
		case SortTypeID.SellingPrice:
			minmaxData = equipmentData.MasterEquipMent.Price;
			break;
		}

		return( minmaxData );
	}

	/*---------------------------------------------
		概要：フィルターをかける前に、フィルター状況の事前チェックを行っておく
	-----------------------------------------------*/
	public static void PreCheckFilterUnits ( DRData.DRDataPlayerUnitBase unitData )
	{
		// Writes one unit's result into the shared cache using the filter flags that the last
		// InitializeFilterSetting call loaded. It does not reload them, so it reflects whichever
		// list type was initialized most recently.
		FilteringUnit(unitData);
	}
	
	#region ***** フィルターヘルパーメソッド *****

	/*---------------------------------------------
		フィルター状態をSortManagerのメンバ変数に反映
	-----------------------------------------------*/
	public static void InitializeFilterSetting( DRSortUtility.ListTypeID listTypeID )
	{
        // bool.Parse throws FormatException on any saved entry that is not True or False text, so
        // a malformed saved string fails here, before any filtering.
        NowClassFilterFlagList = GetSaveFilterClassType(listTypeID).ConvertAll<bool>(data => bool.Parse(data));

        NowElementFilterFlagList = GetSaveFilterElementType( listTypeID ).ConvertAll( data => bool.Parse(data) );

		// Loaded for every list type; only the equipment filter reads it.
		NowEquipmentTypeFilter = GetSaveFilterEquipmentType( listTypeID );
		

		//属性フィルターを初期化する
		IsElementFilterActive = NowElementFilterFlagList.TrueForAll( data => data == true ) || NowElementFilterFlagList.TrueForAll( data => data == false ) == true;
		
		// Element and class share one rule: the filter is unrestricted when every flag is true or
		// every flag is false. An empty flag list also counts as unrestricted, because TrueForAll
		// returns true when there are no elements. For example, flags False, True, False make the
		// filter restricting, and only units with element value 2 (index 1) pass.
		IsClassFilterActive = NowClassFilterFlagList.TrueForAll( data => data == true ) || NowClassFilterFlagList.TrueForAll( data => data == false ) == true;
		
		// Only All counts as unrestricted. Any specific type makes FilteringEquipment compare
		// equipment types.
		IsEquipmentTypeFilterActive = NowEquipmentTypeFilter == DRData.EEquipmentType.All;
	}

	/*---------------------------------------------
		比較フィルターの状況を返す
	-----------------------------------------------*/
	private static int CompareFilteringUnit(DRData.DRDataPlayerUnitBase data1, DRData.DRDataPlayerUnitBase data2, ListTypeID listTypeID)
	{
		// Both IDs must already be in the cache; a missing one throws KeyNotFoundException. The
		// listTypeID parameter is not read.
		bool a = FilterActiveUnitDictionary[data1.ID];

		bool b = FilterActiveUnitDictionary[data2.ID];

		// This puts passing items before failing ones. If data1 passes and data2 fails,
		// false.CompareTo(true) is negative, so data1 sorts first. With IsReverseOrder the caller
		// has swapped the operands, so failing items lead instead.
		return b.CompareTo(a); //CompareToは小のときー、同じとき０、大のとき＋のヤツ
	}

	/*---------------------------------------------
		比較フィルターの状況を返す
	-----------------------------------------------*/
	private static int CompareFilteringAssistUser( DRData.DRAssistUser data1 , DRData.DRAssistUser data2 , ListTypeID listTypeID)
	{
		// A support user counts as passing when Find locates any leader whose cached result is
		// true. A user with no leaders counts as failing. Each leader's base ID must already be
		// cached.
		bool a = data1.Player.LeaderUnits.Find( data => FilterActiveUnitDictionary[data.PlayerUnitBase.ID] == true ) != null;
		bool b = data2.Player.LeaderUnits.Find( data => FilterActiveUnitDictionary[data.PlayerUnitBase.ID] == true ) != null;

		return b.CompareTo(a);
	}

	/*---------------------------------------------
		比較フィルターの状況を返す
	-----------------------------------------------*/
	private static int CompareFilteringEquipment(DRData.DRDataEquipment data1, DRData.DRDataEquipment data2)
	{
		// Same pass-before-fail ordering as CompareFilteringUnit, keyed by master equipment ID.
		bool a = FilterActiveEquipmentDictionary[data1.ID];
		bool b = FilterActiveEquipmentDictionary[data2.ID];

		return b.CompareTo(a);
	}

	/*---------------------------------------------
		フィルターの状況判定
	-----------------------------------------------*/
	private static bool FilteringUnit(DRData.DRDataPlayerUnitBase unit)
	{
		// A null unit counts as passing but writes no cache entry.
		if (unit == null) return true;

		// フィルターが全ON(true)もしくは全OFF(false)の状態はフィルターチェックをスキップ
		if (IsElementFilterActive && IsClassFilterActive)
		{
			// The ContainsKey/Add step followed by the indexer write leaves exactly one entry set
			// to true, whether or not this ID was cached before.
			if (!FilterActiveUnitDictionary.ContainsKey(unit.ID))
			{
				FilterActiveUnitDictionary.Add(unit.ID, true);
			}
			FilterActiveUnitDictionary[unit.ID] = true;
			return true;
		}

		// Each result starts as its filter's unrestricted flag, so an unrestricted filter passes.
		// For a restricting filter the start value is false, and it stays false when the index
		// falls outside the flag list.
		bool elementFilter = IsElementFilterActive;
		bool classFilter = IsClassFilterActive;

		if (!IsElementFilterActive)
		{
			// Element values map to flags offset by one: element value 3 reads
			// NowElementFilterFlagList[2], and value 0 gives index -1, which fails.
			int elementIndex = (int) unit.Element - 1;
			if (elementIndex >= 0 && elementIndex < NowElementFilterFlagList.Count)
			{
				elementFilter = NowElementFilterFlagList[elementIndex];
			}
		}
		if (!IsClassFilterActive)
		{
			// A unit keeps its own class if CheckUsableUnitClass accepts it and its cost is above
			// zero, or if it is a support-party unit. Every other unit is filtered as
			// ReinforcementSacrifice. For example, a cost-0 unit that is not a support unit uses
			// the ReinforcementSacrifice flag even when its own class is usable.
			DRData.EClass unitClass = (DRCommonUIUtility.CheckUsableUnitClass(unit.Class) && unit.Cost > 0) || unit.PartyUnitType == DRData.EPartyUnitType.Support ? unit.Class : DRData.EClass.ReinforcementSacrifice;
			// Same offset-by-one mapping as elements; an index out of range fails the restricting
			// class filter.
			int classIndex = (int)unitClass - 1;
			if (classIndex >= 0 && classIndex < NowClassFilterFlagList.Count)
			{
				classFilter = NowClassFilterFlagList[classIndex];
			}
		}

		// The unit passes only when both the element and the class checks pass.
		bool isValidFilter = elementFilter && classFilter == true ? true : false;

		if (!FilterActiveUnitDictionary.ContainsKey(unit.ID))
		{
			FilterActiveUnitDictionary.Add(unit.ID, isValidFilter);
		}
		// Overwrites any earlier result for this base ID, so the latest pass wins.
		FilterActiveUnitDictionary[unit.ID] = isValidFilter;
		return isValidFilter;
	}

	/*---------------------------------------------
		装備フィルターの状況判定
	-----------------------------------------------*/
	private static bool FilteringEquipment(DRData.DRDataEquipment equipment, DRData.EEquipmentSkillType equipmentSkillType)
	{
		// A null equipment counts as passing but writes no cache entry.
		if (equipment == null) return true;
		// The shortcut needs all four filters unrestricted. With a skill type chosen, the full
		// check runs even when no flags restrict.
		if (IsElementFilterActive && IsClassFilterActive && IsEquipmentTypeFilterActive && equipmentSkillType == DRData.EEquipmentSkillType.None)
		{
			if (!FilterActiveEquipmentDictionary.ContainsKey(equipment.ID))
			{
				FilterActiveEquipmentDictionary.Add(equipment.ID, true);
			}
			FilterActiveEquipmentDictionary[equipment.ID] = true;
			return true;
		}

		// Unlike FilteringUnit, these start false. They become true when their filter is
		// unrestricted or when a target matches.
		bool elementFilter = false;
		bool classFilter = false;

		if (!IsElementFilterActive)
		{
			// The equipment passes the element filter if any one of its target elements has its
			// flag on. Targets with values 1 and 4, for example, pass when flag index 0 or index 3
			// is true; equipment with no target elements fails a restricting filter.
			foreach (DRData.EElement element in equipment.TargetElement)
			{
				var elementIndex = (int) element - 1;
				if (0 <= elementIndex && elementIndex < NowElementFilterFlagList.Count && NowElementFilterFlagList[elementIndex])
				{
					elementFilter = true;
					break;
				}
			}
		}
		else
		{
			elementFilter = true;
		}

		if (!IsClassFilterActive)
		{
			// Same any-match rule for target classes, with the same offset-by-one indexing.
			foreach (DRData.EClass equipClass in equipment.TargetClass)
			{
				var classIndex = (int) equipClass - 1;
				if (0 <= classIndex && classIndex < NowClassFilterFlagList.Count && NowClassFilterFlagList[classIndex])
				{
					classFilter = true;
					break;
				}
			}
		}
		else
		{
			classFilter = true;
		}
		// A selected equipment type works together with the class result. If the class filter is
		// unrestricted, only a matching type passes; if the class flags restrict, either a class
		// match or a type match passes.
		if (!IsEquipmentTypeFilterActive)
		{
			if (IsClassFilterActive)
			{
				// Removes the pass granted by an unrestricted class filter, so the type comparison
				// alone decides.
				classFilter = false;
			}
			// Exact type equality sets classFilter true, whatever the class check gave.
			if (equipment.EquipmentType == NowEquipmentTypeFilter)
			{
				classFilter = true;
			}
		}
		
		bool skillTypeFilter = false;
		// Skill type None (no filter) passes everything. Any other skill type requires at least one skill of
		// exactly that type, so equipment with no skills fails.
		if (equipmentSkillType != DRData.EEquipmentSkillType.None)
		{
			List<DRData.DRDataEquipmentSkill> equipmentSkills = equipment.EquipmentSkills;
			// Each skill's Type is compared exactly, and the first match ends the loop.
			foreach(DRData.DRDataEquipmentSkill equipmentSkill in equipmentSkills)
			{
				if (equipmentSkill.Type == equipmentSkillType)
				{
					skillTypeFilter =true;
					break;
				}
			}
		}
		else
		{
			skillTypeFilter = true;
		}

		// Element, the combined class/type result and skill type must all pass.
		bool isValidFilter = elementFilter && classFilter && skillTypeFilter ? true : false;

		if (!FilterActiveEquipmentDictionary.ContainsKey(equipment.ID))
		{
			FilterActiveEquipmentDictionary.Add(equipment.ID, isValidFilter);
		}
		// Overwrites any earlier entry for this master ID, so equipment sharing a master always
		// shares the latest result.
		FilterActiveEquipmentDictionary[equipment.ID] = isValidFilter;
		return isValidFilter;
	}

	/*---------------------------------------------
		フィルターの状況でソートを行う
	-----------------------------------------------*/
	private static int SortFilteredEquippables(int result, DRData.DRDataEquipmentManager.DREquipData equipment1, DRData.DRDataEquipmentManager.DREquipData equipment2) 
	{
		// Called only when IsEquippableSort is on and both items can be equipped. When their
		// cached results differ, the passing item goes first and replaces the key comparison; when
		// they match, the caller's result is kept. The operands arrive already swapped for
		// IsReverseOrder.
		bool equip1Filtered = FilterActiveEquipmentDictionary[equipment1.UserEquip.MasterEquipMent.ID];
		bool equip2Filtered = FilterActiveEquipmentDictionary[equipment2.UserEquip.MasterEquipMent.ID];
		if (equip1Filtered != equip2Filtered)
		{
			result = CompareFilteringEquipment(equipment1.UserEquip.MasterEquipMent, equipment2.UserEquip.MasterEquipMent);
		}
		return result;
	}
	#endregion

	#region - - - - - ソート種類毎のメソッド - - - - -
	/*---------------------------------------------
		表示対象のソートを行う
	-----------------------------------------------*/	
	private static void CheckSortType( SortTypeID sortTypeID , ListTypeID listTypeID )
	{
		// Dispatches to one method per key, and each method switches on the list type. A
		// combination with no branch returns without calling Sort, leaving the list in its
		// incoming order. Every comparer reads the static list fields, IsReverseOrder and the
		// filter caches set earlier in the same entry call.
		switch( sortTypeID )
		{
			case SortTypeID.UnitFavorite:
				UnitFavoriteSort(listTypeID);
				break;

			case SortTypeID.UserFavorite:
				UserFavoriteSort(listTypeID);
				break;
			
			case SortTypeID.ObtainingDate:
				ObtainingDateSort(listTypeID);
				break;
			
			case SortTypeID.Element:
				ElementSort(listTypeID);
				break;
			
			case SortTypeID.Class:
				ClassSort(listTypeID);
				break;
			
			case SortTypeID.Level:
				LevelSort(listTypeID);
				break;
			
			case SortTypeID.Hp:
				HpSort(listTypeID);
				break;
			
			case SortTypeID.Recovery:
				RecoverySort(listTypeID);
				break;
			
			case SortTypeID.AttackPower:
				AttackPowerSort(listTypeID);
				break;
				
			case SortTypeID.UnitCost:
				UnitCostSort(listTypeID);
				break;
			case SortTypeID.Rarity:
				RaritySort(listTypeID);
				break;
			case SortTypeID.FriendRegistrationDate:
				FriendRegistrationDateSort(listTypeID);
				break;
			case SortTypeID.LastLoginDate:
				LastLoginDateSort(listTypeID);
				break;
			case SortTypeID.OrderNumber:
				OrderNumberSort(listTypeID);
				break;
			case SortTypeID.SellingPrice:
				SellingPriceSort(listTypeID);
				break;
			case SortTypeID.Experience:
				ExperienceSort(listTypeID);
				break;
			case SortTypeID.UserRank:
				UserRankSort(listTypeID);
				break;
			case SortTypeID.EquipmentType:
				EquipmentTypeSort (listTypeID);
				break;
			case SortTypeID.SupportCorrection:
				SupportCorrectionSort (listTypeID);
				break;
			case SortTypeID.Trusty:
				TrustySort(listTypeID);
				break;
			case SortTypeID.StatusPoint:
				StatusPointSort(listTypeID);
				break;
		}
	}

	/*--------------------------------------------------------
		隊列や部隊構成に対するソートで優先順位をつける
	--------------------------------------------------------*/
	private static int ComparePartySort( DRData.DRDataPlayerUnitInstance unit1 , DRData.DRDataPlayerUnitInstance unit2 )
	{
		int result = 0;
		// Party membership is reduced to 1 or 0, so only belonging to any party counts, not how
		// many.
		int unit1Priority = unit1.PartyList.Count > 0 ? 1 : 0;
		int unit2Priority = unit2.PartyList.Count > 0 ? 1 : 0;
		int unit1PriorityS = unit1.SupportUnitPartyList.Count > 0 ? 1 : 0;
		int unit2PriorityS = unit2.SupportUnitPartyList.Count > 0 ? 1 : 0;
		result = unit2Priority.CompareTo( unit1Priority );
		// Regular-party units come first, and among ties support-party units come first. For
		// example, if unit1 is in two parties and unit2 in none, 0.CompareTo(1) = -1 and unit1
		// sorts earlier.
		result = result != 0 ? result : unit2PriorityS.CompareTo(unit1PriorityS);
		return( result );
	}
	#endregion

	#region - - - - - UnitDataList - - - - -
	/*---------------------------------------------
		お気に入り順ソート
	-----------------------------------------------*/
	private static void UnitFavoriteSort(ListTypeID listTypeID)
	{
		// Only the unit lists have a branch. The keys run in order: filter result, then party
		// (when IsSetUnitSort), favorite, element, sort order and level.
		switch (listTypeID)
		{
			case ListTypeID.UnitDataList:
			case ListTypeID.QuestHelperUnitList:
				{
					PlayerUnitInstanceDataList.Sort(delegate(DRData.DRDataPlayerUnitInstance unit1, DRData.DRDataPlayerUnitInstance unit2)
						{
							DRData.DRDataPlayerUnitInstance data1 = IsReverseOrder ? unit2 : unit1;
							DRData.DRDataPlayerUnitInstance data2 = IsReverseOrder ? unit1 : unit2;
							int result = 0;

							// Filter grouping comes first in every unit comparer, so passing units
							// cluster together before any key is compared.
							result = CompareFilteringUnit(data1.PlayerUnitBase, data2.PlayerUnitBase, listTypeID);
							if (IsSetUnitSort)
							{
								result = result == 0 ? ComparePartySort(data1, data2) : result;
							}
							// Favorite is compared with data2 as the receiver, so larger or true
							// values lead under DescendingOrder.
							result = result == 0 ? data2.Favorite.CompareTo(data1.Favorite) : result;
							// These tie-breakers use the unswapped unit1 and unit2, so element,
							// sort order and level always run ascending, whatever the chosen
							// direction.
							result = result == 0 ? unit1.Element.CompareTo(unit2.Element) : result;
							result = result == 0 ? unit1.SortOrder.CompareTo(unit2.SortOrder) : result;
							result = result == 0 ? unit1.Level.CompareTo(unit2.Level) : result;

							return result;
						}
					);
					break;
				}
			case ListTypeID.PictorialBookList:
				break;
			case ListTypeID.FriendList:
				break;
			case ListTypeID.QuestHelperList:
				break;
			case ListTypeID.EquipmentList:
				break;
		}
	}
	#endregion

	#region - - - - - FriendList - - - - -
	/*---------------------------------------------
		ユーザお気に入り順ソート
	-----------------------------------------------*/
	private static void UserFavoriteSort( ListTypeID listTypeID )
	{
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
			case ListTypeID.QuestHelperUnitList:
				break;

			case ListTypeID.PictorialBookList:
				break;

			case ListTypeID.FriendList:
				// Friend comparers have no filter step; they start directly with the key.
				FriendDataList.Sort(delegate(DRData.DRDataFriend friend1 , DRData.DRDataFriend friend2)
					{
						DRData.DRDataFriend data1 = IsReverseOrder ? friend2 : friend1;
						DRData.DRDataFriend data2 = IsReverseOrder ? friend1 : friend2;
						// Favorite first, with larger or true values leading under
						// DescendingOrder.
						int result = data2.Favorite.CompareTo(data1.Favorite);
						result = result == 0 ? friend1.LeaderUnit.SortOrder.CompareTo(friend2.LeaderUnit.SortOrder): result;
						// Player ID is the last tie-breaker, which gives distinct friends a
						// definite order even though List.Sort is not stable.
						result = result == 0 ? friend1.Player.ID.CompareTo(friend2.Player.ID) : result;
			    		return( result );
					}
				);

				break;
			
			case ListTypeID.QuestHelperList:
				// Support users are grouped by filter result first, then ordered by the keys.
				QuestHelperDataList.Sort(delegate(DRData.DRAssistUser player1, DRData.DRAssistUser player2)
					{
						DRData.DRAssistUser data1 = IsReverseOrder ? player2 : player1;
						DRData.DRAssistUser data2 = IsReverseOrder ? player1 : player2;

						int result = 0;

						result = CompareFilteringAssistUser(data1, data2, listTypeID);
						// Friends come before non-friends, because true compares greater than
						// false and data2 is the receiver.
						result = result == 0 ? data2.IsFriend.CompareTo(data1.IsFriend) : result;
						result = result == 0 ? data2.Favorite.CompareTo(data1.Favorite) : result;
			    		// Leader sort order and player ID break the remaining ties on the
			    		// unswapped operands.
			    		result = result == 0 ? player1.Player.LeaderUnit.SortOrder.CompareTo(player2.Player.LeaderUnit.SortOrder) : result;
						result = result == 0 ? player1.Player.ID.CompareTo(player2.Player.ID) : result;

						return( result );
					}
				);
				break;
			
			case ListTypeID.EquipmentList:
				break;
		}
	}
	#endregion

	#region - - - - - UnitDataList - - - - -
	/*---------------------------------------------
		取得日順ソート
	-----------------------------------------------*/
	private static void ObtainingDateSort( ListTypeID listTypeID )
	{
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
			case ListTypeID.QuestHelperUnitList:
			{
				// Date sort for units, newest first under DescendingOrder; no tie-breaker follows
				// the date.
				PlayerUnitInstanceDataList.Sort(delegate(DRData.DRDataPlayerUnitInstance unit1, DRData.DRDataPlayerUnitInstance unit2)
					{
						DRData.DRDataPlayerUnitInstance data1 = IsReverseOrder ? unit2 : unit1;
						DRData.DRDataPlayerUnitInstance data2 = IsReverseOrder ? unit1 : unit2;
						// GetUnitDate is cast to DateTime before comparing.
						System.DateTime compare1 = (System.DateTime)data1.GetUnitDate;
						System.DateTime compare2 = (System.DateTime)data2.GetUnitDate;
			    		int result = 0;

						result = CompareFilteringUnit(data1.PlayerUnitBase, data2.PlayerUnitBase, listTypeID);
						if (IsSetUnitSort)
						{
							result = result == 0 ? ComparePartySort(data1, data2) : result;
						}
						// Compare(compare2, compare1) puts later dates first when the operands are
						// not swapped.
						return( result == 0 ? System.DateTime.Compare( compare2 , compare1 ) : result );
					}
				);
			}
				break;

			case ListTypeID.PictorialBookList:
				break;

			case ListTypeID.FriendList:
				break;
			
			case ListTypeID.QuestHelperList:
				break;
			
			case ListTypeID.EquipmentList:
				// The equipment comparers all share one shape: filter, equippability grouping,
				// key, and a filter check among equippable pairs.
				EquipmentDataList.Sort(delegate(DRData.DRDataEquipmentManager.DREquipData equipment1, DRData.DRDataEquipmentManager.DREquipData equipment2)
					{
						DRData.DRDataEquipmentManager.DREquipData data1 = IsReverseOrder ? equipment2 : equipment1;
						DRData.DRDataEquipmentManager.DREquipData data2 = IsReverseOrder ? equipment1 : equipment2;
						System.DateTime compare1 = data1.UserEquip.TimeCreated;
						System.DateTime compare2 = data2.UserEquip.TimeCreated;

						int result = 0;
			    		// Without IsEquippableSort this filter comparison is the first key; with
			    		// it, the next block overwrites it.
			    		result = CompareFilteringEquipment(data1.UserEquip.MasterEquipMent, data2.UserEquip.MasterEquipMent);
						// 装備出来るもの、出来ないもので現在装備が表示される位置を変更
						if (IsEquippableSort)
						{
							// Uses the unswapped equipment1 and equipment2, so equippable items
							// come first in both directions. This assignment replaces the filter
							// comparison just made.
							result = equipment2.IsCanEquip().CompareTo(equipment1.IsCanEquip());
							// condition1 and condition2 are true when both items share the same
							// equippability. Then the grouping decides nothing and the date is
							// compared.
							bool condition1 = data1.IsCanEquip() && (data2.IsCanEquip() == true);
							bool condition2 = !data1.IsCanEquip() && (data2.IsCanEquip() == false);
							result = condition1 ? System.DateTime.Compare( compare2 , compare1 ) : result;
							result = condition2 ? System.DateTime.Compare( compare2 , compare1 ) : result;
						}
						// With IsEquippableSort off, this is the date tie-break after filter
						// grouping. With it on, it compares dates only if the previous result is
						// 0.
						result = result == 0 ? System.DateTime.Compare( compare2 , compare1 ) : result;
						// フィルターされているからどうかを比較する
						if (IsEquippableSort && data1.IsCanEquip() && data2.IsCanEquip())
						{
							// Between two equippable items, a filter mismatch overrides the date.
							// Non-equippable pairs never reach a filter comparison while
							// IsEquippableSort is on.
							result = SortFilteredEquippables(result, data1, data2);
						}
						return result;
					}
				);
				break;
		}
	}
	#endregion

	#region - - - - - UnitDataList - - - - -
	/*---------------------------------------------
		属性カラー順ソート
	-----------------------------------------------*/
	private static void ElementSort( ListTypeID listTypeID )
	{
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
			case ListTypeID.QuestHelperUnitList:
				// Element sort for units, with the same filter and party steps as the other unit
				// keys.
				PlayerUnitInstanceDataList.Sort(delegate(DRData.DRDataPlayerUnitInstance unit1, DRData.DRDataPlayerUnitInstance unit2)
					{
						DRData.DRDataPlayerUnitInstance data1 = IsReverseOrder ? unit2 : unit1;
						DRData.DRDataPlayerUnitInstance data2 = IsReverseOrder ? unit1 : unit2;
			    		int result = 0;
						result = CompareFilteringUnit(data1.PlayerUnitBase, data2.PlayerUnitBase, listTypeID);
						if (IsSetUnitSort)
						{
							result = result == 0 ? ComparePartySort(data1, data2) : result;
						}
			    		// Element is compared data1 to data2, so DescendingOrder lists lower
			    		// element values first and AscendingOrder higher first, the reverse of the
			    		// numeric keys.
			    		result = result == 0 ? data1.Element.CompareTo(data2.Element) : result;

			    		// SortOrder on the unswapped operands breaks ties in ascending order in
			    		// both directions.
			    		return( result == 0 ? unit1.SortOrder.CompareTo(unit2.SortOrder) : result );
					}
				);
				break;
			case ListTypeID.PictorialBookList:
				PictorialBookUnitDataList.Sort(delegate(DRData.DRDataEncyclopediaEntry unit1, DRData.DRDataEncyclopediaEntry unit2)
					{
						DRData.DRDataEncyclopediaEntry data1 = IsReverseOrder ? unit2 : unit1;
						DRData.DRDataEncyclopediaEntry data2 = IsReverseOrder ? unit1 : unit2;
			    		int result = 0;
						// Encyclopedia comparers group by filter result but have no party step.
						result = CompareFilteringUnit(data1.PlayerUnit, data2.PlayerUnit, listTypeID);
			    		// Element of the entry's PlayerUnit, compared the same way as for
			    		// instances.
			    		result = result == 0 ? data1.PlayerUnit.Element.CompareTo(data2.PlayerUnit.Element) : result;

			    		return( result == 0 ? unit1.PlayerUnit.SortOrder.CompareTo(unit2.PlayerUnit.SortOrder) : result );
					}
				);
				break;

			case ListTypeID.FriendList:
				FriendDataList.Sort(delegate(DRData.DRDataFriend friend1 , DRData.DRDataFriend friend2)
					{
						DRData.DRDataFriend data1 = IsReverseOrder ? friend2 : friend1;
						DRData.DRDataFriend data2 = IsReverseOrder ? friend1 : friend2;
			    		// Friends are compared by their leader unit's element, with lower values
			    		// first under DescendingOrder.
			    		int result = data1.LeaderUnit.Element.CompareTo(data2.LeaderUnit.Element);
			    		result = result == 0 ? friend1.LeaderUnit.SortOrder.CompareTo(friend2.LeaderUnit.SortOrder): result;
			    		result = result == 0 ? friend1.Player.ID.CompareTo(friend2.Player.ID) : result;

			    		return( result );
					}
				);
				break;
			
			case ListTypeID.QuestHelperList:
				QuestHelperDataList.Sort(delegate(DRData.DRAssistUser player1 , DRData.DRAssistUser player2)
					{
						DRData.DRAssistUser data1 = IsReverseOrder ? player2 : player1;
						DRData.DRAssistUser data2 = IsReverseOrder ? player1 : player2;
						int result = 0;

						result = CompareFilteringAssistUser(data1, data2, listTypeID);
			    		// Element of the support user's leader unit, compared after filter
			    		// grouping.
			    		result = result == 0 ? data1.Player.LeaderUnit.Element.CompareTo(data2.Player.LeaderUnit.Element) : result;
			    		result = result == 0 ? player1.Player.LeaderUnit.SortOrder.CompareTo(player2.Player.LeaderUnit.SortOrder) : result;
			    		result = result == 0 ? player1.Player.ID.CompareTo(player2.Player.ID) : result;

			    		return( result );
					}
				);
				break;
			
			case ListTypeID.EquipmentList:
				break;
		}
	}
	#endregion

	#region - - - - - UnitDataList - - - - -
	/*---------------------------------------------
		職業順ソート
	-----------------------------------------------*/
	private static void ClassSort( ListTypeID listTypeID )
	{
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
			case ListTypeID.QuestHelperUnitList:
				PlayerUnitInstanceDataList.Sort(delegate(DRData.DRDataPlayerUnitInstance unit1, DRData.DRDataPlayerUnitInstance unit2)
					{
						DRData.DRDataPlayerUnitInstance data1 = IsReverseOrder ? unit2 : unit1;
						DRData.DRDataPlayerUnitInstance data2 = IsReverseOrder ? unit1 : unit2;
			    		int result = 0;
						result = CompareFilteringUnit(data1.PlayerUnitBase, data2.PlayerUnitBase, listTypeID);
						if (IsSetUnitSort)
						{
							result = result == 0 ? ComparePartySort(data1, data2) : result;
						}
			    		// Class is compared data1 to data2, so DescendingOrder lists lower class
			    		// values first.
			    		result = result == 0 ? data1.Class.CompareTo(data2.Class) : result;

			    		return( result == 0 ? unit1.SortOrder.CompareTo(unit2.SortOrder) : result );
					}
				);
				break;
			case ListTypeID.PictorialBookList:
				PictorialBookUnitDataList.Sort(delegate(DRData.DRDataEncyclopediaEntry unit1, DRData.DRDataEncyclopediaEntry unit2)
					{
						DRData.DRDataEncyclopediaEntry data1 = IsReverseOrder ? unit2 : unit1;
						DRData.DRDataEncyclopediaEntry data2 = IsReverseOrder ? unit1 : unit2;
			    		int result = 0;
						result = CompareFilteringUnit(data1.PlayerUnit, data2.PlayerUnit, listTypeID);
			    		// Class of the entry's PlayerUnit; SortOrder breaks ties.
			    		result = result == 0 ? data1.PlayerUnit.Class.CompareTo(data2.PlayerUnit.Class) : result;

			    		return( result == 0 ? unit1.PlayerUnit.SortOrder.CompareTo(unit2.PlayerUnit.SortOrder) : result );
					}
				);
				break;

			case ListTypeID.FriendList:
				FriendDataList.Sort(delegate(DRData.DRDataFriend friend1 , DRData.DRDataFriend friend2)
					{
						DRData.DRDataFriend data1 = IsReverseOrder ? friend2 : friend1;
						DRData.DRDataFriend data2 = IsReverseOrder ? friend1 : friend2;
			    		// Friends are compared by leader class, then leader sort order and player
			    		// ID.
			    		int result = data1.LeaderUnit.Class.CompareTo(data2.LeaderUnit.Class);
			    		result = result == 0 ? friend1.LeaderUnit.SortOrder.CompareTo(friend2.LeaderUnit.SortOrder): result;
			    		result = result == 0 ? friend1.Player.ID.CompareTo(friend2.Player.ID) : result;

			    		return( result );
					}
				);
				break;
			
			case ListTypeID.QuestHelperList:
				QuestHelperDataList.Sort(delegate(DRData.DRAssistUser player1 , DRData.DRAssistUser player2)
					{
						DRData.DRAssistUser data1 = IsReverseOrder ? player2 : player1;
						DRData.DRAssistUser data2 = IsReverseOrder ? player1 : player2;
			    		int result = 0;
						result = CompareFilteringAssistUser(data1, data2, listTypeID);
			    		// Support users are compared by leader class after filter grouping.
			    		result = result == 0 ? data1.Player.LeaderUnit.Class.CompareTo(data2.Player.LeaderUnit.Class) : result;
			    		result = result == 0 ? player1.Player.LeaderUnit.SortOrder.CompareTo(player2.Player.LeaderUnit.SortOrder) : result;
			    		result = result == 0 ? player1.Player.ID.CompareTo(player2.Player.ID) : result;

			    		return( result );
					}
				);
				break;
			
			case ListTypeID.EquipmentList:
				break;
		}
	}
	#endregion

	#region - - - - - UnitDataList - - - - -
	/*---------------------------------------------
		レベル順ソート
	-----------------------------------------------*/
	private static void LevelSort( ListTypeID listTypeID )
	{
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
			case ListTypeID.QuestHelperUnitList:
				PlayerUnitInstanceDataList.Sort(delegate(DRData.DRDataPlayerUnitInstance unit1, DRData.DRDataPlayerUnitInstance unit2)
					{
						DRData.DRDataPlayerUnitInstance data1 = IsReverseOrder ? unit2 : unit1;
						DRData.DRDataPlayerUnitInstance data2 = IsReverseOrder ? unit1 : unit2;
			    		int result = 0;
						result = CompareFilteringUnit(data1.PlayerUnitBase, data2.PlayerUnitBase, listTypeID);
						if (IsSetUnitSort)
						{
							result = result == 0 ? ComparePartySort(data1, data2) : result;
						}
			    		// Higher level comes first under DescendingOrder; SortOrder breaks ties.
			    		result = result == 0 ? data2.Level.CompareTo(data1.Level): result;

			    		return( result == 0 ? unit1.SortOrder.CompareTo(unit2.SortOrder) : result );
					}
				);
				break;
				
			case ListTypeID.PictorialBookList:
				break;

			case ListTypeID.FriendList:
				FriendDataList.Sort(delegate(DRData.DRDataFriend friend1 , DRData.DRDataFriend friend2)
					{
						DRData.DRDataFriend data1 = IsReverseOrder ? friend2 : friend1;
						DRData.DRDataFriend data2 = IsReverseOrder ? friend1 : friend2;
			    		// Friends are compared by leader level, highest first under
			    		// DescendingOrder.
			    		int result = data2.LeaderUnit.Level.CompareTo(data1.LeaderUnit.Level);
			    		result = result == 0 ? friend1.LeaderUnit.SortOrder.CompareTo(friend2.LeaderUnit.SortOrder): result;
			    		result = result == 0 ? friend1.Player.ID.CompareTo(friend2.Player.ID) : result;

			    		return( result );
					}
				);
				break;
			
			case ListTypeID.QuestHelperList:
				QuestHelperDataList.Sort(delegate(DRData.DRAssistUser player1 , DRData.DRAssistUser player2)
					{
						DRData.DRAssistUser data1 = IsReverseOrder ? player2 : player1;
						DRData.DRAssistUser data2 = IsReverseOrder ? player1 : player2;
			    		int result = 0;
						result = CompareFilteringAssistUser(data1, data2, listTypeID);
			    		// Support users are compared by leader level after filter grouping.
			    		result = result == 0 ? data2.Player.LeaderUnit.Level.CompareTo(data1.Player.LeaderUnit.Level) : result;
			    		result = result == 0 ? player1.Player.LeaderUnit.SortOrder.CompareTo(player2.Player.LeaderUnit.SortOrder) : result;
			    		result = result == 0 ? player1.Player.ID.CompareTo(player2.Player.ID) : result;

			    		return( result );
					}
				);
				break;
			
			case ListTypeID.EquipmentList:
				break;
		}
	}
	#endregion

	#region - - - - - UnitDataList - - - - -
	/*---------------------------------------------
		HP順ソート
	-----------------------------------------------*/
	private static void HpSort( ListTypeID listTypeID )
	{
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
			case ListTypeID.QuestHelperUnitList:
				PlayerUnitInstanceDataList.Sort(delegate(DRData.DRDataPlayerUnitInstance unit1, DRData.DRDataPlayerUnitInstance unit2)
					{
						DRData.DRDataPlayerUnitInstance data1 = IsReverseOrder ? unit2 : unit1;
						DRData.DRDataPlayerUnitInstance data2 = IsReverseOrder ? unit1 : unit2;
			    		int result = 0;
						result = CompareFilteringUnit(data1.PlayerUnitBase, data2.PlayerUnitBase, listTypeID);
						if (IsSetUnitSort)
						{
							result = result == 0 ? ComparePartySort(data1, data2) : result;
						}
			    		// Uses instance HP; the encyclopedia branch below uses HPBase instead.
			    		result = result == 0 ? data2.HP.CompareTo(data1.HP) : result;
			    		return( result == 0 ? unit1.SortOrder.CompareTo(unit2.SortOrder) : result );
					}
				);
				break;
			case ListTypeID.PictorialBookList:
				PictorialBookUnitDataList.Sort(delegate(DRData.DRDataEncyclopediaEntry unit1, DRData.DRDataEncyclopediaEntry unit2)
					{
						DRData.DRDataEncyclopediaEntry data1 = IsReverseOrder ? unit2 : unit1;
						DRData.DRDataEncyclopediaEntry data2 = IsReverseOrder ? unit1 : unit2;
			    		int result = 0;
						result = CompareFilteringUnit(data1.PlayerUnit, data2.PlayerUnit, listTypeID);
			    		// Base HP, highest first under DescendingOrder.
			    		result = result == 0 ? data2.PlayerUnit.HPBase.CompareTo(data1.PlayerUnit.HPBase) : result;

			    		return( result == 0 ? unit1.PlayerUnit.SortOrder.CompareTo(unit2.PlayerUnit.SortOrder) : result );
					}
				);
				break;

			case ListTypeID.FriendList:
				FriendDataList.Sort(delegate(DRData.DRDataFriend friend1 , DRData.DRDataFriend friend2)
					{
						DRData.DRDataFriend data1 = IsReverseOrder ? friend2 : friend1;
						DRData.DRDataFriend data2 = IsReverseOrder ? friend1 : friend2;
			    		// Friends are compared by leader HP, highest first.
			    		int result = data2.LeaderUnit.HP.CompareTo(data1.LeaderUnit.HP);
			    		result = result == 0 ? friend1.LeaderUnit.SortOrder.CompareTo(friend2.LeaderUnit.SortOrder): result;
			    		result = result == 0 ? friend1.Player.ID.CompareTo(friend2.Player.ID) : result;

			    		return( result );
					}
				);
				break;
			
			case ListTypeID.QuestHelperList:
				QuestHelperDataList.Sort(delegate(DRData.DRAssistUser player1 , DRData.DRAssistUser player2)
					{
						DRData.DRAssistUser data1 = IsReverseOrder ? player2 : player1;
						DRData.DRAssistUser data2 = IsReverseOrder ? player1 : player2;
			    		int result = 0;
						result = CompareFilteringAssistUser(data1, data2, listTypeID);
			    		// Support users are compared by leader HP after filter grouping.
			    		result = result == 0 ? data2.Player.LeaderUnit.HP.CompareTo(data1.Player.LeaderUnit.HP) : result;
			    		result = result == 0 ? player1.Player.LeaderUnit.SortOrder.CompareTo(player2.Player.LeaderUnit.SortOrder) : result;
			    		result = result == 0 ? player1.Player.ID.CompareTo(player2.Player.ID) : result;

			    		return( result );
					}
				);
				break;
			
			case ListTypeID.EquipmentList:
				// 装備出来るリストがどちらにズレるかは、リバースオーダー次第
				EquipmentDataList.Sort(delegate(DRData.DRDataEquipmentManager.DREquipData equipment1 , DRData.DRDataEquipmentManager.DREquipData equipment2)
					{
						DRData.DRDataEquipmentManager.DREquipData data1 = IsReverseOrder ? equipment2 : equipment1;
						DRData.DRDataEquipmentManager.DREquipData data2 = IsReverseOrder ? equipment1 : equipment2;
			    		int result = 0;
			    		result = CompareFilteringEquipment(data1.UserEquip.MasterEquipMent, data2.UserEquip.MasterEquipMent);
						// 装備出来るもの、出来ないもので現在装備が表示される位置を変更
						if (IsEquippableSort)
						{
							// Same equippability grouping as the equipment date sort: the
							// unswapped operands put equippable items first, and master HP,
							// largest first, decides within a group.
							result = equipment2.IsCanEquip().CompareTo(equipment1.IsCanEquip());
							bool condition1 = data1.IsCanEquip() && (data2.IsCanEquip() == true);
							bool condition2 = !data1.IsCanEquip() && (data2.IsCanEquip() == false);
							result = condition1 ? data2.UserEquip.MasterEquipMent.Hp.CompareTo(data1.UserEquip.MasterEquipMent.Hp) : result;
							result = condition2 ? data2.UserEquip.MasterEquipMent.Hp.CompareTo(data1.UserEquip.MasterEquipMent.Hp) : result;
						}
			    		// Master HP tie-break, which also serves as the main key when
			    		// IsEquippableSort is off.
			    		result = result == 0 ? data2.UserEquip.MasterEquipMent.Hp.CompareTo(data1.UserEquip.MasterEquipMent.Hp) : result;
						// フィルターされているからどうかを比較する
						if (IsEquippableSort && data1.IsCanEquip() && data2.IsCanEquip())
						{
							// Filter pass wins over HP between two equippable items.
							result = SortFilteredEquippables(result, data1, data2);
						}
			    		return( result );
					}
				);
				break;
		}
	}
	#endregion

	#region - - - - - UnitDataList - - - - -
	/*---------------------------------------------
		回復力順ソート
	-----------------------------------------------*/
	private static void RecoverySort( ListTypeID listTypeID )
	{
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
			case ListTypeID.QuestHelperUnitList:
				PlayerUnitInstanceDataList.Sort(delegate(DRData.DRDataPlayerUnitInstance unit1, DRData.DRDataPlayerUnitInstance unit2)
					{
						DRData.DRDataPlayerUnitInstance data1 = IsReverseOrder ? unit2 : unit1;
						DRData.DRDataPlayerUnitInstance data2 = IsReverseOrder ? unit1 : unit2;
			    		int result = 0;
						result = CompareFilteringUnit(data1.PlayerUnitBase, data2.PlayerUnitBase, listTypeID);
						if (IsSetUnitSort)
						{
							result = result == 0 ? ComparePartySort(data1, data2) : result;
						}
			    		// Instance Recovery, highest first under DescendingOrder.
			    		result = result == 0 ? data2.Recovery.CompareTo(data1.Recovery) : result;

			    		return( result == 0 ? unit1.SortOrder.CompareTo(unit2.SortOrder) : result );
					}
				);
				break;
			case ListTypeID.PictorialBookList:
				PictorialBookUnitDataList.Sort(delegate(DRData.DRDataEncyclopediaEntry unit1, DRData.DRDataEncyclopediaEntry unit2)
					{
						DRData.DRDataEncyclopediaEntry data1 = IsReverseOrder ? unit2 : unit1;
						DRData.DRDataEncyclopediaEntry data2 = IsReverseOrder ? unit1 : unit2;
			    		int result = 0;
						result = CompareFilteringUnit(data1.PlayerUnit, data2.PlayerUnit, listTypeID);
			    		// Encyclopedia entries use RecoveryBase.
			    		result = result == 0 ? data2.PlayerUnit.RecoveryBase.CompareTo(data1.PlayerUnit.RecoveryBase) : result;

			    		return( result == 0 ? unit1.PlayerUnit.SortOrder.CompareTo(unit2.PlayerUnit.SortOrder) : result );
					}
				);
				break;

			case ListTypeID.FriendList:
				FriendDataList.Sort(delegate(DRData.DRDataFriend friend1 , DRData.DRDataFriend friend2)
					{
						DRData.DRDataFriend data1 = IsReverseOrder ? friend2 : friend1;
						DRData.DRDataFriend data2 = IsReverseOrder ? friend1 : friend2;
			    		// Friends are compared by leader Recovery.
			    		int result = data2.LeaderUnit.Recovery.CompareTo(data1.LeaderUnit.Recovery);
			    		result = result == 0 ? friend1.LeaderUnit.SortOrder.CompareTo(friend2.LeaderUnit.SortOrder): result;
			    		result = result == 0 ? friend1.Player.ID.CompareTo(friend2.Player.ID) : result;

			    		return( result );
					}
				);
				break;
			
			case ListTypeID.QuestHelperList:
				QuestHelperDataList.Sort(delegate(DRData.DRAssistUser player1 , DRData.DRAssistUser player2)
					{
						DRData.DRAssistUser data1 = IsReverseOrder ? player2 : player1;
						DRData.DRAssistUser data2 = IsReverseOrder ? player1 : player2;
			    		int result = 0;
						result = CompareFilteringAssistUser(data1, data2, listTypeID);
			    		// Support users are compared by leader Recovery after filter grouping.
			    		result = result == 0 ? data2.Player.LeaderUnit.Recovery.CompareTo(data1.Player.LeaderUnit.Recovery) : result;
			    		result = result == 0 ? player1.Player.LeaderUnit.SortOrder.CompareTo(player2.Player.LeaderUnit.SortOrder) : result;
			    		result = result == 0 ? player1.Player.ID.CompareTo(player2.Player.ID) : result;

			    		return( result );
					}
				);
				break;
			
			case ListTypeID.EquipmentList:
				EquipmentDataList.Sort(delegate(DRData.DRDataEquipmentManager.DREquipData equipment1 , DRData.DRDataEquipmentManager.DREquipData equipment2)
					{
						DRData.DRDataEquipmentManager.DREquipData data1 = IsReverseOrder ? equipment2 : equipment1;
						DRData.DRDataEquipmentManager.DREquipData data2 = IsReverseOrder ? equipment1 : equipment2;
			    		int result = 0;
			    		result = CompareFilteringEquipment(data1.UserEquip.MasterEquipMent, data2.UserEquip.MasterEquipMent);
						// 装備出来るもの、出来ないもので現在装備が表示される位置を変更
						if (IsEquippableSort)
						{
							result = equipment2.IsCanEquip().CompareTo(equipment1.IsCanEquip());
							bool condition1 = data1.IsCanEquip() && (data2.IsCanEquip() == true);
							bool condition2 = !data1.IsCanEquip() && (data2.IsCanEquip() == false);
							// Equipment compares the master's RecoveryCapacity within each
							// equippability group.
							result = condition1 ? data2.UserEquip.MasterEquipMent.RecoveryCapacity.CompareTo(data1.UserEquip.MasterEquipMent.RecoveryCapacity) : result;
							result = condition2 ? data2.UserEquip.MasterEquipMent.RecoveryCapacity.CompareTo(data1.UserEquip.MasterEquipMent.RecoveryCapacity) : result;
						}
			    		// RecoveryCapacity tie-break, or the main key when IsEquippableSort is
			    		// off.
			    		result = result == 0 ? data2.UserEquip.MasterEquipMent.RecoveryCapacity.CompareTo(data1.UserEquip.MasterEquipMent.RecoveryCapacity) : result;
						// フィルターされているからどうかを比較する
						if (IsEquippableSort && data1.IsCanEquip() && data2.IsCanEquip())
						{
							result = SortFilteredEquippables(result, data1, data2);
						}
			    		return( result );
					}
				);
				break;
		}
	}
	#endregion

	#region - - - - - UnitDataList - - - - -
	/*---------------------------------------------
		攻撃力順ソート
	-----------------------------------------------*/
	private static void AttackPowerSort( ListTypeID listTypeID )
	{
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
			case ListTypeID.QuestHelperUnitList:
				PlayerUnitInstanceDataList.Sort(delegate(DRData.DRDataPlayerUnitInstance unit1, DRData.DRDataPlayerUnitInstance unit2)
					{
						DRData.DRDataPlayerUnitInstance data1 = IsReverseOrder ? unit2 : unit1;
						DRData.DRDataPlayerUnitInstance data2 = IsReverseOrder ? unit1 : unit2;
			    		int result = 0;
						result = CompareFilteringUnit(data1.PlayerUnitBase, data2.PlayerUnitBase, listTypeID);
						if (IsSetUnitSort)
						{
							result = result == 0 ? ComparePartySort(data1, data2) : result;
						}
			    		// Instance Attack, highest first under DescendingOrder.
			    		result = result == 0 ? data2.Attack.CompareTo(data1.Attack) : result;

			    		return( result == 0 ? unit1.SortOrder.CompareTo(unit2.SortOrder) : result );
					}
				);
				break;
			case ListTypeID.PictorialBookList:
				PictorialBookUnitDataList.Sort(delegate(DRData.DRDataEncyclopediaEntry unit1, DRData.DRDataEncyclopediaEntry unit2)
					{
						DRData.DRDataEncyclopediaEntry data1 = IsReverseOrder ? unit2 : unit1;
						DRData.DRDataEncyclopediaEntry data2 = IsReverseOrder ? unit1 : unit2;
			    		int result = 0;
						result = CompareFilteringUnit(data1.PlayerUnit, data2.PlayerUnit, listTypeID);
			    		// Encyclopedia entries use AttackBase.
			    		result = result == 0 ? data2.PlayerUnit.AttackBase.CompareTo(data1.PlayerUnit.AttackBase) : result;

			    		return( result == 0 ? unit1.PlayerUnit.SortOrder.CompareTo(unit2.PlayerUnit.SortOrder) : result );
					}
				);
				break;

			case ListTypeID.FriendList:
				FriendDataList.Sort(delegate(DRData.DRDataFriend friend1 , DRData.DRDataFriend friend2)
					{
						DRData.DRDataFriend data1 = IsReverseOrder ? friend2 : friend1;
						DRData.DRDataFriend data2 = IsReverseOrder ? friend1 : friend2;
			    		// Friends are compared by leader Attack.
			    		int result = data2.LeaderUnit.Attack.CompareTo(data1.LeaderUnit.Attack);
			    		result = result == 0 ? friend1.LeaderUnit.SortOrder.CompareTo(friend2.LeaderUnit.SortOrder): result;
			    		result = result == 0 ? friend1.Player.ID.CompareTo(friend2.Player.ID) : result;

			    		return( result );
					}
				);
				break;
			
			case ListTypeID.QuestHelperList:
				QuestHelperDataList.Sort(delegate(DRData.DRAssistUser player1 , DRData.DRAssistUser player2)
					{
						DRData.DRAssistUser data1 = IsReverseOrder ? player2 : player1;
						DRData.DRAssistUser data2 = IsReverseOrder ? player1 : player2;
			    		int result = 0;
						result = CompareFilteringAssistUser(data1, data2, listTypeID);
			    		// Support users are compared by leader Attack after filter grouping.
			    		result = result == 0 ? data2.Player.LeaderUnit.Attack.CompareTo(data1.Player.LeaderUnit.Attack) : result;
			    		result = result == 0 ? player1.Player.LeaderUnit.SortOrder.CompareTo(player2.Player.LeaderUnit.SortOrder) : result;
			    		result = result == 0 ? player1.Player.ID.CompareTo(player2.Player.ID) : result;

			    		return( result );
					}
				);
				break;
			
			case ListTypeID.EquipmentList:
				EquipmentDataList.Sort(delegate(DRData.DRDataEquipmentManager.DREquipData equipment1 , DRData.DRDataEquipmentManager.DREquipData equipment2)
					{
						DRData.DRDataEquipmentManager.DREquipData data1 = IsReverseOrder ? equipment2 : equipment1;
						DRData.DRDataEquipmentManager.DREquipData data2 = IsReverseOrder ? equipment1 : equipment2;
			    		int result = 0;
			    		result = CompareFilteringEquipment(data1.UserEquip.MasterEquipMent, data2.UserEquip.MasterEquipMent);
						// 装備出来るもの、出来ないもので現在装備が表示される位置を変更
						if (IsEquippableSort)
						{
							result = equipment2.IsCanEquip().CompareTo(equipment1.IsCanEquip());
							bool condition1 = data1.IsCanEquip() && (data2.IsCanEquip() == true);
							bool condition2 = !data1.IsCanEquip() && (data2.IsCanEquip() == false);
							// Equipment compares the master's Attack within each equippability
							// group.
							result = condition1 ? data2.UserEquip.MasterEquipMent.Attack.CompareTo(data1.UserEquip.MasterEquipMent.Attack) : result;
							result = condition2 ? data2.UserEquip.MasterEquipMent.Attack.CompareTo(data1.UserEquip.MasterEquipMent.Attack) : result;
						}
			    		// Master Attack tie-break, or the main key when IsEquippableSort is off.
			    		result = result == 0 ? data2.UserEquip.MasterEquipMent.Attack.CompareTo(data1.UserEquip.MasterEquipMent.Attack) : result;
						// フィルターされているからどうかを比較する
						if (IsEquippableSort && data1.IsCanEquip() && data2.IsCanEquip())
						{
							result = SortFilteredEquippables(result, data1, data2);
						}
			    		return( result );
					}
				);
				break;
		}
	}
	#endregion

	#region - - - - - UnitDataList - - - - -
	/*---------------------------------------------
		コスト順ソート
	-----------------------------------------------*/
	private static void UnitCostSort( ListTypeID listTypeID )
	{
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
			case ListTypeID.QuestHelperUnitList:
				PlayerUnitInstanceDataList.Sort(delegate(DRData.DRDataPlayerUnitInstance unit1, DRData.DRDataPlayerUnitInstance unit2)
					{
						DRData.DRDataPlayerUnitInstance data1 = IsReverseOrder ? unit2 : unit1;
						DRData.DRDataPlayerUnitInstance data2 = IsReverseOrder ? unit1 : unit2;
			    		int result = 0;
						result = CompareFilteringUnit(data1.PlayerUnitBase, data2.PlayerUnitBase, listTypeID);
						if (IsSetUnitSort)
						{
							result = result == 0 ? ComparePartySort(data1, data2) : result;
						}

			    		// Units are compared by TotalCost, not the base Cost the encyclopedia
			    		// branch uses; highest first under DescendingOrder.
			    		result = result == 0 ? data2.TotalCost.CompareTo(data1.TotalCost) : result;

			    		return( result == 0 ? unit1.SortOrder.CompareTo(unit2.SortOrder) : result );
					}
				);
				break;
			case ListTypeID.PictorialBookList:
				PictorialBookUnitDataList.Sort(delegate(DRData.DRDataEncyclopediaEntry unit1, DRData.DRDataEncyclopediaEntry unit2)
					{
						DRData.DRDataEncyclopediaEntry data1 = IsReverseOrder ? unit2 : unit1;
						DRData.DRDataEncyclopediaEntry data2 = IsReverseOrder ? unit1 : unit2;
			    		int result = 0;
						result = CompareFilteringUnit(data1.PlayerUnit, data2.PlayerUnit, listTypeID);
					
			    		// Encyclopedia entries use the base Cost.
			    		result = result == 0 ? data2.PlayerUnit.Cost.CompareTo(data1.PlayerUnit.Cost) : result;

			    		return( result == 0 ? unit1.PlayerUnit.SortOrder.CompareTo(unit2.PlayerUnit.SortOrder) : result );
					}
				);
				break;

			case ListTypeID.FriendList:
				FriendDataList.Sort(delegate(DRData.DRDataFriend friend1 , DRData.DRDataFriend friend2)
					{
						DRData.DRDataFriend data1 = IsReverseOrder ? friend2 : friend1;
						DRData.DRDataFriend data2 = IsReverseOrder ? friend1 : friend2;
			    		// Friends are compared by leader Cost.
			    		int result = data2.LeaderUnit.Cost.CompareTo(data1.LeaderUnit.Cost);
			    		result = result == 0 ? friend1.LeaderUnit.SortOrder.CompareTo(friend2.LeaderUnit.SortOrder): result;
			    		result = result == 0 ? friend1.Player.ID.CompareTo(friend2.Player.ID) : result;

			    		return( result );
					}
				);
				break;
			
			case ListTypeID.QuestHelperList:
				QuestHelperDataList.Sort(delegate(DRData.DRAssistUser player1 , DRData.DRAssistUser player2)
					{
						DRData.DRAssistUser data1 = IsReverseOrder ? player2 : player1;
						DRData.DRAssistUser data2 = IsReverseOrder ? player1 : player2;
			    		int result = 0;
						result = CompareFilteringAssistUser(data1, data2, listTypeID);
			    		// Support users are compared by leader Cost after filter grouping.
			    		result = result == 0 ? data2.Player.LeaderUnit.Cost.CompareTo(data1.Player.LeaderUnit.Cost) : result;
			    		result = result == 0 ? player1.Player.LeaderUnit.SortOrder.CompareTo(player2.Player.LeaderUnit.SortOrder) : result;
			    		result = result == 0 ? player1.Player.ID.CompareTo(player2.Player.ID) : result;

			    		return( result );
					}
				);
				break;
			
			case ListTypeID.EquipmentList:
				EquipmentDataList.Sort(delegate(DRData.DRDataEquipmentManager.DREquipData equipment1 , DRData.DRDataEquipmentManager.DREquipData equipment2)
					{
						DRData.DRDataEquipmentManager.DREquipData data1 = IsReverseOrder ? equipment2 : equipment1;
						DRData.DRDataEquipmentManager.DREquipData data2 = IsReverseOrder ? equipment1 : equipment2;
			    		int result = 0;
			    		result = CompareFilteringEquipment(data1.UserEquip.MasterEquipMent, data2.UserEquip.MasterEquipMent);
						// 装備出来るもの、出来ないもので現在装備が表示される位置を変更
						if (IsEquippableSort)
						{
							result = equipment2.IsCanEquip().CompareTo(equipment1.IsCanEquip());
							bool condition1 = data1.IsCanEquip() && (data2.IsCanEquip() == true);
							bool condition2 = !data1.IsCanEquip() && (data2.IsCanEquip() == false);
							// Equipment compares the master's Cost within each equippability
							// group.
							result = condition1 ? data2.UserEquip.MasterEquipMent.Cost.CompareTo(data1.UserEquip.MasterEquipMent.Cost) : result;
							result = condition2 ? data2.UserEquip.MasterEquipMent.Cost.CompareTo(data1.UserEquip.MasterEquipMent.Cost) : result;
						}
			    		// Master Cost tie-break, or the main key when IsEquippableSort is off.
			    		result = result == 0 ? data2.UserEquip.MasterEquipMent.Cost.CompareTo(data1.UserEquip.MasterEquipMent.Cost) : result;
						// フィルターされているからどうかを比較する
						if (IsEquippableSort && data1.IsCanEquip() && data2.IsCanEquip())
						{
							result = SortFilteredEquippables(result, data1, data2);
						}
			    		return( result );
					}
				);
				break;
		}
	}
	#endregion

	#region - - - - - UnitDataList - - - - -
	/*---------------------------------------------
		レアリティ順ソート
	-----------------------------------------------*/
	private static void RaritySort( ListTypeID listTypeID )
	{
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
			case ListTypeID.QuestHelperUnitList:
				PlayerUnitInstanceDataList.Sort(delegate(DRData.DRDataPlayerUnitInstance unit1, DRData.DRDataPlayerUnitInstance unit2)
					{
						DRData.DRDataPlayerUnitInstance data1 = IsReverseOrder ? unit2 : unit1;
						DRData.DRDataPlayerUnitInstance data2 = IsReverseOrder ? unit1 : unit2;
			    		int result = 0;
						result = CompareFilteringUnit(data1.PlayerUnitBase, data2.PlayerUnitBase, listTypeID);
						if (IsSetUnitSort)
						{
							result = result == 0 ? ComparePartySort(data1, data2) : result;
						}
						
						// For UnitDataList only, a unit whose base is IsCheap is ranked as rarity
						// 0, after every unit with a positive rank under DescendingOrder. For
						// example, a cheap rank-4 unit compares as 0 against a rank-2 unit and
						// follows it. QuestHelperUnitList uses the real Rank.
						int data1Rarity = listTypeID == ListTypeID.UnitDataList && data1.PlayerUnitBase.IsCheap ? 0 : data1.Rank;
						int data2Rarity = listTypeID == ListTypeID.UnitDataList && data2.PlayerUnitBase.IsCheap ? 0 : data2.Rank;
			    		// Highest effective rarity first under DescendingOrder.
			    		result = result == 0 ? data2Rarity.CompareTo(data1Rarity) : result;

			    		return( result == 0 ? unit1.SortOrder.CompareTo(unit2.SortOrder) : result );
					}
				);
				break;
			case ListTypeID.PictorialBookList:
				PictorialBookUnitDataList.Sort(delegate(DRData.DRDataEncyclopediaEntry unit1, DRData.DRDataEncyclopediaEntry unit2)
					{
						DRData.DRDataEncyclopediaEntry data1 = IsReverseOrder ? unit2 : unit1;
						DRData.DRDataEncyclopediaEntry data2 = IsReverseOrder ? unit1 : unit2;
			    		int result = 0;
						result = CompareFilteringUnit(data1.PlayerUnit, data2.PlayerUnit, listTypeID);
			    		// Encyclopedia entries compare the base Rank with no IsCheap adjustment.
			    		result = result == 0 ? data2.PlayerUnit.Rank.CompareTo(data1.PlayerUnit.Rank) : result;

			    		return( result == 0 ? unit1.PlayerUnit.SortOrder.CompareTo(unit2.PlayerUnit.SortOrder) : result );
					}
				);
				break;

			case ListTypeID.FriendList:
				FriendDataList.Sort(delegate(DRData.DRDataFriend friend1 , DRData.DRDataFriend friend2)
					{
						DRData.DRDataFriend data1 = IsReverseOrder ? friend2 : friend1;
						DRData.DRDataFriend data2 = IsReverseOrder ? friend1 : friend2;
			    		// Friends are compared by leader Rank.
			    		int result = data2.LeaderUnit.Rank.CompareTo(data1.LeaderUnit.Rank);
			    		result = result == 0 ? friend1.LeaderUnit.SortOrder.CompareTo(friend2.LeaderUnit.SortOrder): result;
			    		result = result == 0 ? friend1.Player.ID.CompareTo(friend2.Player.ID) : result;

			    		return( result );
					}
				);
				break;
			
			case ListTypeID.QuestHelperList:
				QuestHelperDataList.Sort(delegate(DRData.DRAssistUser player1 , DRData.DRAssistUser player2)
					{
						DRData.DRAssistUser data1 = IsReverseOrder ? player2 : player1;
						DRData.DRAssistUser data2 = IsReverseOrder ? player1 : player2;
			    		int result = 0;
						result = CompareFilteringAssistUser(data1, data2, listTypeID);
			    		// Support users are compared by leader Rank after filter grouping.
			    		result = result == 0 ? data2.Player.LeaderUnit.Rank.CompareTo(data1.Player.LeaderUnit.Rank) : result;
			    		result = result == 0 ? player1.Player.LeaderUnit.SortOrder.CompareTo(player2.Player.LeaderUnit.SortOrder) : result;
			    		result = result == 0 ? player1.Player.ID.CompareTo(player2.Player.ID) : result;

			    		return( result );
					}
				);
				break;
			
			case ListTypeID.EquipmentList:
				EquipmentDataList.Sort(delegate(DRData.DRDataEquipmentManager.DREquipData equipment1 , DRData.DRDataEquipmentManager.DREquipData equipment2)
					{
						DRData.DRDataEquipmentManager.DREquipData data1 = IsReverseOrder ? equipment2 : equipment1;
						DRData.DRDataEquipmentManager.DREquipData data2 = IsReverseOrder ? equipment1 : equipment2;
			    		int result = 0;
			    		result = CompareFilteringEquipment(data1.UserEquip.MasterEquipMent, data2.UserEquip.MasterEquipMent);
						// 装備出来るもの、出来ないもので現在装備が表示される位置を変更
						if (IsEquippableSort)
						{
							result = equipment2.IsCanEquip().CompareTo(equipment1.IsCanEquip());
							bool condition1 = data1.IsCanEquip() && (data2.IsCanEquip() == true);
							bool condition2 = !data1.IsCanEquip() && (data2.IsCanEquip() == false);
							// Equipment compares the master's Rarity within each equippability
							// group.
							result = condition1 ? data2.UserEquip.MasterEquipMent.Rarity.CompareTo(data1.UserEquip.MasterEquipMent.Rarity) : result;
							result = condition2 ? data2.UserEquip.MasterEquipMent.Rarity.CompareTo(data1.UserEquip.MasterEquipMent.Rarity) : result;
						}
			    		// Master Rarity tie-break, or the main key when IsEquippableSort is off.
			    		result = result == 0 ? data2.UserEquip.MasterEquipMent.Rarity.CompareTo(data1.UserEquip.MasterEquipMent.Rarity) : result;
						// フィルターされているからどうかを比較する
						if (IsEquippableSort && data1.IsCanEquip() && data2.IsCanEquip())
						{
							result = SortFilteredEquippables(result, data1, data2);
						}
			    		return( result );
					}
				);
				break;
		}
	}
	#endregion

	#region - - - - - FriendList - - - - -
	/*---------------------------------------------
		フレンド登録日ソート
	-----------------------------------------------*/
	private static void FriendRegistrationDateSort( ListTypeID listTypeID )
	{
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
			case ListTypeID.QuestHelperUnitList:
				break;
			case ListTypeID.PictorialBookList:
				break;

			case ListTypeID.FriendList:
				FriendDataList.Sort(delegate(DRData.DRDataFriend friend1 , DRData.DRDataFriend friend2)
					{
						DRData.DRDataFriend data1 = IsReverseOrder ? friend2 : friend1;
						DRData.DRDataFriend data2 = IsReverseOrder ? friend1 : friend2;
			    		// Most recent FriendFixDate first under DescendingOrder. No player-ID
			    		// tie-breaker follows, so friends equal in date and leader sort order may
			    		// land in either order.
			    		int result = System.DateTime.Compare( data2.FriendFixDate , data1.FriendFixDate );
			    		return( result == 0 ? friend1.LeaderUnit.SortOrder.CompareTo(friend2.LeaderUnit.SortOrder) : result );
					}
				);
				break;
			case ListTypeID.QuestHelperList:
				QuestHelperDataList.Sort(delegate(DRData.DRAssistUser player1 , DRData.DRAssistUser player2)
					{
						DRData.DRAssistUser data1 = IsReverseOrder ? player2 : player1;
						DRData.DRAssistUser data2 = IsReverseOrder ? player1 : player2;
			    		int result = 0;
						result = CompareFilteringAssistUser(data1, data2, listTypeID);
			    		// Support users are compared by RegistDate, newest first, after filter
			    		// grouping.
			    		result = result == 0 ? System.DateTime.Compare( data2.RegistDate , data1.RegistDate ) : result;
			    		return( result == 0 ? player1.Player.LeaderUnit.SortOrder.CompareTo(player2.Player.LeaderUnit.SortOrder) : result );
					}
				);
				break;
			
			case ListTypeID.EquipmentList:
				break;
		}
	}
	#endregion

	#region - - - - - FriendList - - - - -
	/*---------------------------------------------
		最近ログイン順ソート
	-----------------------------------------------*/
	private static void LastLoginDateSort( ListTypeID listTypeID )
	{
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
			case ListTypeID.QuestHelperUnitList:
				break;
			case ListTypeID.PictorialBookList:
				break;

			case ListTypeID.FriendList:
				FriendDataList.Sort(delegate(DRData.DRDataFriend friend1 , DRData.DRDataFriend friend2)
					{
						DRData.DRDataFriend data1 = IsReverseOrder ? friend2 : friend1;
						DRData.DRDataFriend data2 = IsReverseOrder ? friend1 : friend2;
			    		// Friends are compared by last access, most recent first under
			    		// DescendingOrder.
			    		int result = System.DateTime.Compare( data2.Player.LastAccessDate , data1.Player.LastAccessDate );
			    		return( result == 0 ? friend1.LeaderUnit.SortOrder.CompareTo(friend2.LeaderUnit.SortOrder) : result );
					}
				);
				break;
			case ListTypeID.QuestHelperList:
				QuestHelperDataList.Sort(delegate(DRData.DRAssistUser player1 , DRData.DRAssistUser player2)
					{
						DRData.DRAssistUser data1 = IsReverseOrder ? player2 : player1;
						DRData.DRAssistUser data2 = IsReverseOrder ? player1 : player2;
			    		int result = 0;
						result = CompareFilteringAssistUser(data1, data2, listTypeID);
			    		// Support users are compared by last access after filter grouping.
			    		result = result == 0 ? System.DateTime.Compare( data2.Player.LastAccessDate , data1.Player.LastAccessDate ) : result;
			    		return( result == 0 ? player1.Player.LeaderUnit.SortOrder.CompareTo(player2.Player.LeaderUnit.SortOrder) : result );
					}
				);
				break;
			
			case ListTypeID.EquipmentList:
				break;
		}
	}
	#endregion

	#region - - - - - UnitDataList - - - - -
	/*---------------------------------------------
		図鑑登録番号順ソート
	-----------------------------------------------*/
	private static void OrderNumberSort( ListTypeID listTypeID )
	{
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
			case ListTypeID.QuestHelperUnitList:
				PlayerUnitInstanceDataList.Sort(delegate(DRData.DRDataPlayerUnitInstance unit1, DRData.DRDataPlayerUnitInstance unit2)
					{
						DRData.DRDataPlayerUnitInstance data1 = IsReverseOrder ? unit2 : unit1;
						DRData.DRDataPlayerUnitInstance data2 = IsReverseOrder ? unit1 : unit2;
			    		// No party step here, even when IsSetUnitSort is on.
			    		int result = CompareFilteringUnit(data1.PlayerUnitBase, data2.PlayerUnitBase, listTypeID);
			    		// Subtracting gives the sign directly: SortOrder 10 against 25 gives -15,
			    		// so lower numbers come first under DescendingOrder and higher under
			    		// AscendingOrder.
			    		return( result == 0 ? data1.SortOrder - data2.SortOrder : result );
					}
				);
				break;
			case ListTypeID.PictorialBookList:
				PictorialBookUnitDataList.Sort(delegate(DRData.DRDataEncyclopediaEntry unit1, DRData.DRDataEncyclopediaEntry unit2)
					{
						DRData.DRDataEncyclopediaEntry data1 = IsReverseOrder ? unit2 : unit1;
						DRData.DRDataEncyclopediaEntry data2 = IsReverseOrder ? unit1 : unit2;
			    		int result = CompareFilteringUnit(data1.PlayerUnit, data2.PlayerUnit, listTypeID);
			    		// Same subtraction on the entry's PlayerUnit SortOrder.
			    		return( result == 0 ? data1.PlayerUnit.SortOrder - data2.PlayerUnit.SortOrder : result );
					}
				);
				break;

			case ListTypeID.FriendList:
				break;
			
			case ListTypeID.QuestHelperList:
				break;
			
			case ListTypeID.EquipmentList:
				break;
		}
	}
	#endregion

	#region - - - - - UnitDataList - - - - -
	/*---------------------------------------------
		売却価格順ソート
	-----------------------------------------------*/
	private static void SellingPriceSort( ListTypeID listTypeID )
	{
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
			case ListTypeID.QuestHelperUnitList:
				PlayerUnitInstanceDataList.Sort(delegate(DRData.DRDataPlayerUnitInstance unit1, DRData.DRDataPlayerUnitInstance unit2)
					{
						DRData.DRDataPlayerUnitInstance data1 = IsReverseOrder ? unit2 : unit1;
						DRData.DRDataPlayerUnitInstance data2 = IsReverseOrder ? unit1 : unit2;
			    		int result = 0;
						result = CompareFilteringUnit(data1.PlayerUnitBase, data2.PlayerUnitBase, listTypeID);
						if (IsSetUnitSort)
						{
							result = result == 0 ? ComparePartySort(data1, data2) : result;
						}
			    		// Instance Price, highest first under DescendingOrder.
			    		result = result == 0 ? data2.Price.CompareTo(data1.Price) : result;

			    		return( result == 0 ? unit1.SortOrder.CompareTo(unit2.SortOrder) : result );
					}
				);
				break;
			case ListTypeID.PictorialBookList:
				break;

			case ListTypeID.FriendList:
				break;
			
			case ListTypeID.QuestHelperList:
				break;
			
			case ListTypeID.EquipmentList:
				EquipmentDataList.Sort(delegate(DRData.DRDataEquipmentManager.DREquipData equipment1 , DRData.DRDataEquipmentManager.DREquipData equipment2)
					{
						DRData.DRDataEquipmentManager.DREquipData data1 = IsReverseOrder ? equipment2 : equipment1;
						DRData.DRDataEquipmentManager.DREquipData data2 = IsReverseOrder ? equipment1 : equipment2;
			    		int result = 0;
			    		result = CompareFilteringEquipment(data1.UserEquip.MasterEquipMent, data2.UserEquip.MasterEquipMent);
						// 装備出来るもの、出来ないもので現在装備が表示される位置を変更
						if (IsEquippableSort)
						{
							result = equipment2.IsCanEquip().CompareTo(equipment1.IsCanEquip());
							bool condition1 = data1.IsCanEquip() && (data2.IsCanEquip() == true);
							bool condition2 = !data1.IsCanEquip() && (data2.IsCanEquip() == false);
							// Equipment compares the master's Price within each equippability
							// group.
							result = condition1 ? data2.UserEquip.MasterEquipMent.Price.CompareTo(data1.UserEquip.MasterEquipMent.Price) : result;
							result = condition2 ? data2.UserEquip.MasterEquipMent.Price.CompareTo(data1.UserEquip.MasterEquipMent.Price) : result;
						}
			    		// Master Price tie-break, or the main key when IsEquippableSort is off.
			    		result = result == 0 ? data2.UserEquip.MasterEquipMent.Price.CompareTo(data1.UserEquip.MasterEquipMent.Price) : result;
						// フィルターされているからどうかを比較する
						if (IsEquippableSort && data1.IsCanEquip() && data2.IsCanEquip())
						{
							result = SortFilteredEquippables(result, data1, data2);
						}
			    		return( result );
					}
				);
				break;
		}
	}
	#endregion

	#region - - - - - UnitDataList - - - - -
	/*---------------------------------------------
		経験値順ソート
	-----------------------------------------------*/
	private static void ExperienceSort( ListTypeID listTypeID )
	{
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
			case ListTypeID.QuestHelperUnitList:
				PlayerUnitInstanceDataList.Sort(delegate(DRData.DRDataPlayerUnitInstance unit1, DRData.DRDataPlayerUnitInstance unit2)
					{
						DRData.DRDataPlayerUnitInstance data1 = IsReverseOrder ? unit2 : unit1;
						DRData.DRDataPlayerUnitInstance data2 = IsReverseOrder ? unit1 : unit2;
			    		int result = 0;
						result = CompareFilteringUnit(data1.PlayerUnitBase, data2.PlayerUnitBase, listTypeID);
						if (IsSetUnitSort)
						{
							result = result == 0 ? ComparePartySort(data1, data2) : result;
						}

			    		// CombineExperience, highest first under DescendingOrder; SortOrder breaks
			    		// ties.
			    		result = result == 0 ? data2.CombineExperience.CompareTo(data1.CombineExperience) : result;

			    		return( result == 0 ? unit1.SortOrder.CompareTo(unit2.SortOrder) : result );
					}
				);
				break;

			case ListTypeID.PictorialBookList:
				break;

			case ListTypeID.FriendList:
				break;
			
			case ListTypeID.QuestHelperList:
				break;
			
			case ListTypeID.EquipmentList:
				break;
		}
	}
	#endregion

	#region - - - - - FriendList - - - - -
	/*---------------------------------------------
		ユーザランク順ソート
	-----------------------------------------------*/
	private static void UserRankSort( ListTypeID listTypeID )
	{
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
			case ListTypeID.QuestHelperUnitList:
				break;

			case ListTypeID.PictorialBookList:
				break;

			case ListTypeID.FriendList:
				FriendDataList.Sort(delegate(DRData.DRDataFriend friend1 , DRData.DRDataFriend friend2)
					{
						DRData.DRDataFriend data1 = IsReverseOrder ? friend2 : friend1;
						DRData.DRDataFriend data2 = IsReverseOrder ? friend1 : friend2;
			    		// Player level, highest first, then leader element, leader sort order and
			    		// player ID on the unswapped operands.
			    		int result = data2.Player.Level.CompareTo(data1.Player.Level);
			    		result = result == 0 ? friend1.LeaderUnit.Element.CompareTo(friend2.LeaderUnit.Element): result;
			    		result = result == 0 ? friend1.LeaderUnit.SortOrder.CompareTo(friend2.LeaderUnit.SortOrder): result;
			    		result = result == 0 ? friend1.Player.ID.CompareTo(friend2.Player.ID) : result;

			    		return( result );
					}
				);
				break;
			
			case ListTypeID.QuestHelperList:
				QuestHelperDataList.Sort(delegate(DRData.DRAssistUser player1 , DRData.DRAssistUser player2)
					{
						DRData.DRAssistUser data1 = IsReverseOrder ? player2 : player1;
						DRData.DRAssistUser data2 = IsReverseOrder ? player1 : player2;
			    		int result = 0;
						result = CompareFilteringAssistUser(data1, data2, listTypeID);
			    		// Player level after filter grouping for support users.
			    		result = result == 0 ? data2.Player.Level.CompareTo(data1.Player.Level) : result;
			    		result = result == 0 ? player1.Player.LeaderUnit.Element.CompareTo(player2.Player.LeaderUnit.Element) : result;
			    		result = result == 0 ? player1.Player.LeaderUnit.SortOrder.CompareTo(player2.Player.LeaderUnit.SortOrder) : result;
			    		result = result == 0 ? player1.Player.ID.CompareTo(player2.Player.ID) : result;

			    		return( result );
					}
				);
				break;
			
			case ListTypeID.EquipmentList:
				break;
		}
	}
	#endregion

	#region - - - - - EquipmentList - - - - -
	/*---------------------------------------------
		装備タイプ順ソート
	-----------------------------------------------*/
	private static void EquipmentTypeSort( ListTypeID listTypeID )
	{
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
			case ListTypeID.QuestHelperUnitList:
				break;

			case ListTypeID.PictorialBookList:
				break;

			case ListTypeID.FriendList:
				break;
			
			case ListTypeID.QuestHelperList:
				break;
			
			case ListTypeID.EquipmentList:
				EquipmentDataList.Sort(delegate(DRData.DRDataEquipmentManager.DREquipData equipment1 , DRData.DRDataEquipmentManager.DREquipData equipment2)
					{
						DRData.DRDataEquipmentManager.DREquipData data1 = IsReverseOrder ? equipment2 : equipment1;
						DRData.DRDataEquipmentManager.DREquipData data2 = IsReverseOrder ? equipment1 : equipment2;
			    		int result = 0;
			    		result = CompareFilteringEquipment(data1.UserEquip.MasterEquipMent, data2.UserEquip.MasterEquipMent);
						// 装備出来るもの、出来ないもので現在装備が表示される位置を変更
						if (IsEquippableSort)
						{
							result = equipment2.IsCanEquip().CompareTo(equipment1.IsCanEquip());
							bool condition1 = data1.IsCanEquip() && (data2.IsCanEquip() == true);
							bool condition2 = !data1.IsCanEquip() && (data2.IsCanEquip() == false);
							// Equipment type is compared data1 to data2, so DescendingOrder lists
							// lower type values first within each equippability group.
							result = condition1 ? data1.UserEquip.MasterEquipMent.EquipmentType.CompareTo(data2.UserEquip.MasterEquipMent.EquipmentType) : result;
							result = condition2 ? data1.UserEquip.MasterEquipMent.EquipmentType.CompareTo(data2.UserEquip.MasterEquipMent.EquipmentType) : result;
						}
			    		// Type is the main key when IsEquippableSort is off.
			    		result = result == 0 ? data1.UserEquip.MasterEquipMent.EquipmentType.CompareTo(data2.UserEquip.MasterEquipMent.EquipmentType) : result;
			    		// Master SortOrder on the unswapped operands breaks type ties in ascending
			    		// order in both directions.
			    		result = result == 0 ? equipment1.UserEquip.MasterEquipMent.SortOrder.CompareTo(equipment2.UserEquip.MasterEquipMent.SortOrder): result;
						// フィルターされているからどうかを比較する
						if (IsEquippableSort && data1.IsCanEquip() && data2.IsCanEquip())
						{
							// Filter pass wins between two equippable items, even over type.
							result = SortFilteredEquippables(result, data1, data2);
						}
			    		return( result );
					}
				);
				break;
		}
	}
	#endregion

	#region - - - - - UnitDataList - - - - -
	/*---------------------------------------------
		概要：サポート補正値順ソート
	-----------------------------------------------*/
	private static void SupportCorrectionSort( ListTypeID listTypeID )
	{
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
			case ListTypeID.QuestHelperUnitList:
				PlayerUnitInstanceDataList.Sort(delegate(DRData.DRDataPlayerUnitInstance unit1, DRData.DRDataPlayerUnitInstance unit2)
					{
						DRData.DRDataPlayerUnitInstance data1 = IsReverseOrder ? unit2 : unit1;
						DRData.DRDataPlayerUnitInstance data2 = IsReverseOrder ? unit1 : unit2;
			    		int result = 0;
						result = CompareFilteringUnit(data1.PlayerUnitBase, data2.PlayerUnitBase, listTypeID);
						if (IsSetUnitSort)
						{
							result = result == 0 ? ComparePartySort(data1, data2) : result;
						}
						// The two correction percentages are summed as floats and compared without
						// rounding. A unit at 10.5 therefore precedes one at 10.2, where
						// GetSortByUnitData would floor both to 10.
						float support1 = data1.SupportUnitLevelCorrectionPercent + data1.SupportUnitSkillLevelCorrectionPercent;
						float support2 = data2.SupportUnitLevelCorrectionPercent + data2.SupportUnitSkillLevelCorrectionPercent;
			    		// Highest combined correction first under DescendingOrder.
			    		result = result == 0 ? support2.CompareTo(support1) : result;
			    		return( result == 0 ? unit1.SortOrder.CompareTo(unit2.SortOrder) : result );
					}
				);
				break;
			case ListTypeID.PictorialBookList:
				break;

			case ListTypeID.FriendList:
				break;
			
			case ListTypeID.QuestHelperList:
				break;
			
			case ListTypeID.EquipmentList:
				break;
		}
	}
	#endregion
	#region - - - - - Unit - - - - -
	/*---------------------------------------------
		概要：信頼度順ソート
	-----------------------------------------------*/
	private static void TrustySort( ListTypeID listTypeID )
	{
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
			case ListTypeID.QuestHelperUnitList:
                PlayerUnitInstanceDataList.Sort(delegate(DRData.DRDataPlayerUnitInstance unit1, DRData.DRDataPlayerUnitInstance unit2)
				{
					DRData.DRDataPlayerUnitInstance data1 = IsReverseOrder ? unit2 : unit1;
					DRData.DRDataPlayerUnitInstance data2 = IsReverseOrder ? unit1 : unit2;
                    // No party step and no tie-breaker after the key.
                    int result = CompareFilteringUnit(data1.PlayerUnitBase, data2.PlayerUnitBase, listTypeID);
					// data2 minus data1 puts higher Trusty first under DescendingOrder. With 80
					// against 50 the result is 30, so the 80 unit goes ahead; equal values may
					// land in either order.
					return( result == 0 ? data2.Trusty - data1.Trusty : result);
				});
                break;
			
			case ListTypeID.PictorialBookList:
				break;

			case ListTypeID.FriendList:
				break;
			
			case ListTypeID.QuestHelperList:
				break;
			
			case ListTypeID.EquipmentList:
				break;
		}
	}
	#endregion
	#region - - - - - Unit - - - - -
	/*---------------------------------------------
		概要：成長値順ソート
	-----------------------------------------------*/
	private static void StatusPointSort( ListTypeID listTypeID )
	{
		switch( listTypeID )
		{
			case ListTypeID.UnitDataList:
			case ListTypeID.QuestHelperUnitList:
                PlayerUnitInstanceDataList.Sort(delegate(DRData.DRDataPlayerUnitInstance unit1, DRData.DRDataPlayerUnitInstance unit2)
				{
					DRData.DRDataPlayerUnitInstance data1 = IsReverseOrder ? unit2 : unit1;
					DRData.DRDataPlayerUnitInstance data2 = IsReverseOrder ? unit1 : unit2;
                    // Same structure as TrustySort: filter grouping, then the key, with no party
                    // step.
                    int result = CompareFilteringUnit(data1.PlayerUnitBase, data2.PlayerUnitBase, listTypeID);
					// Higher StatusPoint first under DescendingOrder, by subtraction: 40 against
					// 55 gives 15 from data2's side, so the 55 unit leads.
					return( result == 0 ? data2.StatusPoint - data1.StatusPoint : result);
				});
                break;
			
			case ListTypeID.PictorialBookList:
				break;

			case ListTypeID.FriendList:
				break;
			
			case ListTypeID.QuestHelperList:
				break;
			
			case ListTypeID.EquipmentList:
				break;
		}
	}
	#endregion

}
