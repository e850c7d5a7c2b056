/*
 * Response types for single web API calls, each deriving from HttpResponse. All but
 * GetSportsDayRanking pass the whole decoded response map to the base constructor and then read
 * their own fields. Most take the "data" sub-map with Helper.Cast and read fields with the same
 * Helper parsers the Common records use, reusing WebApi.Common types for nested lists. Most also
 * declare a constant RequestMethod naming the HTTP verb. GetMasterTable and GetSettings copy every
 * entry of "data" instead of named keys, and GetSportsDayRanking writes into the static
 * DRTemporaryGameData.SportsDayRankingData fields rather than into its own.
 */
using System.Collections;
using System.Collections.Generic;
using System;

namespace WebApi
{
	/// <summary>
	/// Result of removing a friend: updated friend counts of the users involved, id lists, and the
	/// users who are no longer friends.
	/// </summary>
	public class DeleteFriend : HttpResponse
	{
		public const RequestMethod method = RequestMethod.delete;
		/// <summary>
		/// user_friends holds plain ids read through ParseArrayStruct&lt;long&gt;, not UserFriend
		/// records.
		/// </summary>
		public long[] user_friends;
		public User[] users;
		public long[] already_acquired_point_friend_user_ids;
		public long[] not_yet_acquired_point_friend_user_ids;
        /// <summary>
        /// Filled from the key "not_friend_users".
        /// </summary>
        public WebApi.Common.NotFriendUser[] notfriendUser;

		public DeleteFriend (IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary> (dic, "data");
			// User here resolves to the nested DeleteFriend.User, because C# finds the nested type
			// before WebApi.Common.User, so only id and the two friend counts are read.
			users = Helper.ParseArray<User> (data, "users");
			user_friends = Helper.ParseArrayStruct<long> (data, "user_friends");
			notfriendUser = Helper.ParseArray<WebApi.Common.NotFriendUser> (data, "not_friend_users");
			already_acquired_point_friend_user_ids = Helper.ParseArrayStruct<long> (data, "already_acquired_point_friend_user_ids");
			not_yet_acquired_point_friend_user_ids = Helper.ParseArrayStruct<long> (data, "not_yet_acquired_point_friend_user_ids");
		}
		
		/// <summary>
		/// Reduced user record that carries only the counts a friend deletion changes.
		/// </summary>
		public class User
		{
			public long id;
			public int friend_amount;
			public int friend_pending_amount;
			
			public User (IDictionary data)
			{
				Helper.Parse<long> (data, "id", out id, true);
				Helper.Parse<int> (data, "friend_amount", out friend_amount, true);
				Helper.Parse<int> (data, "friend_pending_amount", out friend_pending_amount, true);
			}
		}
	}

	/// <summary>
	/// Result of selling units and equipment: the sold ids and the new gold, unit and fragment_soul
	/// totals.
	/// </summary>
	public class DeleteSale : HttpResponse
	{
		public const RequestMethod method = RequestMethod.delete;
	    public long[] user_unit_ids;
        public long[] user_equipment_ids;
	    public int  	gold_amount;
        public int unit_amount;
        public int fragment_soul_amount;

		
		public DeleteSale (IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary> (dic, "data");
            Helper.Parse<int>(data, "gold_amount", out gold_amount, true);
		    user_unit_ids = Helper.ParseArrayStruct<long>(data, "user_unit_ids");
		    user_equipment_ids = Helper.ParseArrayStruct<long>(data, "user_equipment_ids");
		    Helper.Parse<int>(data, "unit_amount", out unit_amount, true);
		    Helper.Parse<int>(data, "fragment_soul_amount", out fragment_soul_amount, true);
		}
	}

    public class DeleteSaleEquipment : HttpResponse
    {
        public const RequestMethod method = RequestMethod.delete;
        public long[] user_equipment_ids;
        /// <summary>
        /// Despite its plural name, this single string is read from the key "user".
        /// </summary>
        public string users;
        public DeleteSaleEquipment(IDictionary dic) : base(dic)
        {
            IDictionary data = Helper.Cast<IDictionary>(dic, "data");
            user_equipment_ids = Helper.ParseArrayStruct<long>(data, "user_equipment_ids");
            Helper.Parse<string>(data, "user", out users, true);
        }
    }

	/// <summary>
	/// Declares no RequestMethod constant, unlike most responses here.
	/// </summary>
	public class GetAdvertisementBanner : HttpResponse
	{
		public bool show_ad;
		public Banner[] banners;
		public GetAdvertisementBanner(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			// The banner list is read from the key "banner_data".
			banners = Helper.ParseArray<Banner>(data, "banner_data");
			Helper.Parse<bool>(data, "show_ad", out show_ad, true);
		}

		public class Banner
		{
			public string url;
			public string resource_path;
			public Banner(IDictionary data)
			{
				Helper.Parse<string>(data, "url", out url, true);
				Helper.Parse<string>(data, "resource_path", out resource_path, true);
			}
		}		
	}

	/// <summary>
	/// Returns the three host endpoints: app, resource and masters.
	/// </summary>
	public class GetAvailableServer : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;
		public string endpoint_app_host;
		public string endpoint_resource_host;
		public string endpoint_masters_host;
		
		public GetAvailableServer (IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary> (dic, "data");
			Helper.Parse<string> (data, "endpoint_app_host", out endpoint_app_host, true);
			Helper.Parse<string> (data, "endpoint_resource_host", out endpoint_resource_host, true);
			Helper.Parse<string> (data, "endpoint_masters_host", out endpoint_masters_host, true);
		}
	}

	public class GetGachaWinner : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;
		public WebApi.Common.GachaWinner[] winner_users;

		public GetGachaWinner (IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary> (dic, "data");
			winner_users = Helper.ParseArray<WebApi.Common.GachaWinner>(data, "winner_users");
		}
	}

	public class GetGlobalIpAddress : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;
		public string ip_address;
		
		public GetGlobalIpAddress (IDictionary dic) : base(dic)
		{
			
			IDictionary data = Helper.Cast<IDictionary> (dic, "data");
			Helper.Parse<string> (data, "ip_address", out ip_address, true);
		}
	}

	public class GetManifest : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;
		public Dictionary<string, object> manifests;
		
		public GetManifest (IDictionary dic) : base(dic)
		{
			// The whole "data" map is kept as it is, cast to Dictionary<string, object>, with no
			// per-key parsing.
			manifests = Helper.Cast<Dictionary<string, object>> (dic, "data");
		}
	}
	

	public class GetMasterTable : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;
		public string[] table_names;
		public Dictionary<string, string> records;
		public DateTime displayed_at;
		
		public GetMasterTable (IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary> (dic, "data");
			// The array is sized to the entry count, so with a standard IDictionary the index
			// below ends exactly at its length; an empty "data" gives a zero-length array and an
			// empty dictionary.
			table_names = new string[data.Count];
			records = new Dictionary<string, string> ();
			int index = 0;
			// Each key is cast to string by the foreach, so a non-string key throws
			// InvalidCastException.
			foreach (string key in data.Keys) {
				table_names [index++] = key;
				// Each value must be a string or null; any other object makes the cast throw
				// InvalidCastException. Table names keep the map's enumeration order.
				records [key] = (string)data [key];
			}
			// displayed_at comes from the top-level map, not from "data".
			Helper.Parse<DateTime> (dic, "displayed_at", out displayed_at, true);
		}
	}
	

	
	public class GetMasterTableUpdate : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;
		public DataVersion[] data_versions;
		
		public GetMasterTableUpdate (IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary> (dic, "data");
			// The array is read from the singular key "data_version".
			data_versions = Helper.ParseArray<DataVersion> (data, "data_version");
		}
		
		public class DataVersion
		{
			public long id;
			public string table_name;
			public DateTime updated_at;
			
			public DataVersion (IDictionary data)
			{
				Helper.Parse<long> (data, "id", out id, true);
				Helper.Parse<string> (data, "table_name", out table_name, true);
				Helper.Parse<DateTime> (data, "updated_at", out updated_at, true);
			}
		}
	}

	
	public class GetMigrateUserInfo : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;
		public string mail_address;
		public int? secret_question;
		public bool? backup_support_mission_achieved;
		
		public GetMigrateUserInfo (IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary> (dic, "data");
			Helper.ParseNullable (data, "mail_address", out mail_address);
			Helper.ParseNullable<int> (data, "secret_question", out secret_question);
			// The key is checked first, so a response without it leaves
			// backup_support_mission_achieved explicitly null.
			if (data.Contains ("backup_support_mission_achieved")) {
				Helper.ParseNullable<bool> (data, "backup_support_mission_achieved", out backup_support_mission_achieved);
			} else {
				backup_support_mission_achieved = null;
			}
		}
	}

	public class GetOptionCurrent : HttpResponse
	{
		public WebApi.Common.UserOption[] user_options;
		
		public GetOptionCurrent (IDictionary dic) : base(dic)
		{			
			// Here "data" itself is the list, so it is handed straight to ParseArray, with no
			// sub-map cast.
			user_options = Helper.ParseArray<WebApi.Common.UserOption> (dic, "data");
		}
	}
	

	public class GetQuestRouteMaster : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;
		public string quest_routes;
		public string quest_routes_waves;
		public string waves;
		public string battle_schedules;
		public string battle_schedule_lots;
		public string discreate_waves;
		public string discreate_battle_schedules;
		public string discreate_battle_schedule_lots;
		public bool is_first_quest;
		public int staminaUsedInBattle;
		
		public GetQuestRouteMaster (IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary> (dic, "data");
			Helper.Parse<string> (data, "quest_routes", out quest_routes, true);
			Helper.Parse<string> (data, "quest_routes_waves", out quest_routes_waves, true);
			Helper.Parse<string> (data, "waves", out waves, true);
			Helper.Parse<string> (data, "battle_schedules", out battle_schedules, true);
			Helper.Parse<string> (data, "battle_schedule_lots", out battle_schedule_lots, true);
			Helper.Parse<string> (data, "discreate_waves", out discreate_waves, true);
			Helper.Parse<string> (data, "discreate_battle_schedules", out discreate_battle_schedules, true);
			Helper.Parse<string> (data, "discreate_battle_schedule_lots", out discreate_battle_schedule_lots, true);
			Helper.Parse<bool> (data, "is_first_quest", out is_first_quest, true);
			// The stamina cost is read from the key "consumption_stamina".
			Helper.Parse<int> (data, "consumption_stamina", out staminaUsedInBattle, true);
		}
	}
	
	public class GetSecretQuestion : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;
		public string secret_question;
		
		public GetSecretQuestion (IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary> (dic, "data");
			Helper.Parse<string> (data, "secret_question", out secret_question, true);
		}
	}
	
	/// <summary>
	/// Same copy-every-entry parsing as GetMasterTable, with displayed_at again read from the
	/// top-level map.
	/// </summary>
	public class GetSettings : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;
		public string[] table_names;
		public Dictionary<string, string> records;
		public DateTime displayed_at;
		
		public GetSettings (IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary> (dic, "data");
			table_names = new string[data.Count];
			records = new Dictionary<string, string> ();
			int index = 0;
			foreach (string key in data.Keys) {
				table_names [index++] = key;
				records [key] = (string)data [key];
			}
			Helper.Parse<DateTime> (dic, "displayed_at", out displayed_at, true);
		}
	}

	public class GetSportsDayRanking : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;
		public string[] table_names;
		public Dictionary<string, string> records;
		public DateTime displayed_at;

		/// <summary>
		/// Reads "event" and "user" from the top-level map, not from "data". Each part has its own
		/// catch, so a failure in one part does not undo the other.
		/// </summary>
		public GetSportsDayRanking (IDictionary dic)
		{
			try {
				IDictionary eventData = Helper.Cast<IDictionary> (dic, "event");
				// If "event" or its "triathlon" value cannot be read, totalpoint is reset to 0.
				Helper.Parse<int> (eventData, "triathlon", out DRTemporaryGameData.SportsDayRankingData.totalpoint, true);
			} catch (Exception) {
				DRTemporaryGameData.SportsDayRankingData.totalpoint = 0;
			}
			try {
				IDictionary userData = Helper.Cast<IDictionary> (dic, "user");
				Helper.Parse<string> (userData, "name", out DRTemporaryGameData.SportsDayRankingData.username, true);
				Helper.Parse<int> (userData, "point", out DRTemporaryGameData.SportsDayRankingData.point, true);
				Helper.Parse<string> (userData, "percentage", out DRTemporaryGameData.SportsDayRankingData.percentage, true);
				try {
					// CastNullable lets "border" be absent. When it is null, the three border
					// fields keep whatever values they held before.
					IDictionary borderData = Helper.CastNullable<IDictionary> (userData, "border");
					if (borderData != null) {
						Helper.Parse<int> (borderData, "percentage", out DRTemporaryGameData.SportsDayRankingData.border_percentage, true);
						Helper.Parse<int> (borderData, "point", out DRTemporaryGameData.SportsDayRankingData.border_point, true);
						Helper.Parse<int> (borderData, "total_count", out DRTemporaryGameData.SportsDayRankingData.border_totalcount, true);
					}
				} catch (Exception) {
					DRTemporaryGameData.SportsDayRankingData.border_percentage = 0;
					DRTemporaryGameData.SportsDayRankingData.border_point = 0;
					DRTemporaryGameData.SportsDayRankingData.border_totalcount = 0;
				}
			} catch (Exception) {
				DRTemporaryGameData.SportsDayRankingData.username = string.Empty;
				DRTemporaryGameData.SportsDayRankingData.point = 0;
				DRTemporaryGameData.SportsDayRankingData.percentage = string.Empty;
			}
		}
	}
}
