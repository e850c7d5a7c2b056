/*
 * Turns the decoded JSON of a get-user reply into typed fields. The base HttpResponse constructor
 * reads the envelope first, then the GetUser constructor reads each entry of the "data" object,
 * mostly as arrays of strings kept exactly as they arrive. Nested types build themselves from
 * their own sub-dictionaries, either directly or through Helper.ParseArray, which calls their
 * IDictionary constructors by reflection. Parsing has one side effect: the per-gacha display
 * counts are copied into static tables of DRTemporaryGameData. UsedUnitsData indexes which quests
 * of each quest group have entries and which unit IDs each used, and answers used-unit and
 * cleared-quest questions from that index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WebApi
{
	/// <summary>
	/// Created by HttpResponse.Parse&lt;GetUser&gt; through Activator.CreateInstance, which needs
	/// this public constructor taking a single IDictionary.
	/// </summary>
	public class GetUser : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;

		/// <summary>
		/// Wraps the "user_friend_requests" object; only its "requesting" array is read, giving one
		/// Record per element.
		/// </summary>
		[Serializable]
		public class UserFriendRequests
		{
			/// <summary>
			/// One pending request; the server's "user_equipment" key fills leader_unit_equipment,
			/// while the other fields keep their key names.
			/// </summary>
			[Serializable]
			public class Record
			{
				public string	user_friend_request;
				public string	user;
				public string[]	leader_units;
				public string	leader_unit_equipment;

				/// <summary>
				/// leader_units must be an array of strings, because each element is cast rather
				/// than converted, so a numeric element throws InvalidCastException.
				/// </summary>
				public Record(IDictionary data)
				{
					Helper.Parse(data, "user_friend_request", out this.user_friend_request);
					Helper.Parse(data, "user", out this.user);
					Helper.Parse(data, "user_equipment", out this.leader_unit_equipment);
					this.leader_units = Helper.ParseArrayString(data, "leader_units");
				}
			}
			public Record[] requesting;

			public UserFriendRequests(IDictionary data)
			{
				// ParseArray builds each Record through the IDictionary constructor above, so an
				// empty JSON array yields an empty, non-null array.
				this.requesting = Helper.ParseArray<Record>(data, "requesting");
			}

		}

		/// <summary>
		/// One entry of "not_friend_users"; as in Record, the "user_equipment" key is stored in
		/// leader_unit_equipment.
		/// </summary>
		[Serializable]
		public class Not_Friend_Users
		{
			public string user;
			public string leader_unit;
			public string leader_unit_equipment;
			public int already_acquired_point;

			public Not_Friend_Users(IDictionary data)
			{
				Helper.Parse(data, "user", out this.user);
				Helper.Parse(data, "leader_unit", out this.leader_unit);
				Helper.Parse(data, "user_equipment", out this.leader_unit_equipment);
				// Converted with Convert.ChangeType, so a JSON integer outside the int range makes
				// this throw OverflowException, and a null value throws as well.
				Helper.Parse(data, "already_acquired_point", out this.already_acquired_point);
			}
		}

		/// <summary>
		/// Per-gacha draw counts from "display_gachas_count"; the GetUser constructor copies each
		/// one into DRTemporaryGameData by id.
		/// </summary>
		public class DisplayGachasCount
		{
			public long id;
			public int singleCount;
			public int multipleCount;

			public DisplayGachasCount(IDictionary data)
			{
				Helper.Parse(data, "id", out this.id);
				Helper.Parse(data, "single_count", out this.singleCount);
				Helper.Parse(data, "multiple_count", out this.multipleCount);
			}
		}

		/// <summary>
		/// Index over the optional "used_units" object, shaped quest-group id → quest id → list of
		/// unit ids, with the ids written as string keys. Every quest id placed in UseQuests also
		/// gets an entry in UsedUnits, which IsUsed relies on when it indexes UsedUnits without a
		/// check.
		/// </summary>
		public class UsedUnitsData
		{
			public Dictionary<long, List<long>> UseQuests;
			public Dictionary<long, List<long>> UsedUnits;

			/// <summary>
			/// Example: {"10": {"101": [5, 7], "102": []}} gives UseQuests[10] = [101, 102],
			/// UsedUnits[101] = [5, 7] and UsedUnits[102] = empty. Both maps are created before the
			/// null check, so a missing or null "used_units" leaves them empty, not null.
			/// </summary>
			public UsedUnitsData(IDictionary data)
			{
				UseQuests = new Dictionary<long, List<long>>();
				UsedUnits = new Dictionary<long, List<long>>();

				if (data != null)
				{
					foreach (string questGroupIdKey in data.Keys)
					{
						// Keys must be decimal digits; long.Parse throws FormatException for
						// anything else.
						long questGroupId = long.Parse(questGroupIdKey);

						UseQuests.Add(questGroupId, new List<long>());

						// The value must itself be an object; anything else becomes null here and
						// the inner loop then throws NullReferenceException.
						IDictionary quests = data[questGroupIdKey] as IDictionary;

						foreach (string questIdKey in quests.Keys)
						{
							long questId = long.Parse(questIdKey);

							UseQuests[questGroupId].Add(questId);

							// UsedUnits is flat across groups, so the same quest id under two
							// groups makes Add throw ArgumentException.
							UsedUnits.Add(questId, new List<long>());

							// Each element is unboxed to long, so the list must hold boxed long
							// values; a boxed int or double throws InvalidCastException.
							foreach (long unitId in quests[questIdKey] as IList)
							{
								UsedUnits[questId].Add(unitId);
							}
						}
					}
				}
			}

			/// <summary>
			/// True when the unit's base ID appears in the used list of any quest in the group; a
			/// null unit or an unknown group gives false.
			/// </summary>
			public bool IsUsed(long quest_group_id, DRData.DRDataPlayerUnitInstance unit)
			{
				if (unit != null && UseQuests.ContainsKey(quest_group_id))
				{
					foreach (long quest_id in UseQuests[quest_group_id])
					{
						if (UsedUnits[quest_id].Contains(unit.UnitBase.ID))
						{
							return true;
						}
					}
				}
				return false;
			}

			/// <summary>
			/// Returns the list stored in UseQuests itself, so changes made by a caller change the
			/// index; null for an unknown group.
			/// </summary>
			public List<long> GetUseQuests(long quest_group_id)
			{
				if (UseQuests.ContainsKey(quest_group_id))
				{
					return UseQuests[quest_group_id];
				}
				return null;
			}

			/// <summary>
			/// Returns the list stored in UsedUnits itself; null means the quest has no entry,
			/// which IsQuestCleard reads as not cleared.
			/// </summary>
			public List<long> GetUsedUnits(long quest_id)
			{
				if (UsedUnits.ContainsKey(quest_id))
				{
					return UsedUnits[quest_id];
				}
				return null;
			}

			/// <summary>
			/// A quest counts as cleared whenever it has an entry, even with an empty unit list, as
			/// quest 102 in the example above.
			/// </summary>
			public bool IsQuestCleard(long quest_id)
			{
				if(GetUsedUnits(quest_id) != null)
				{
					return true;
				}

				return false;
			}

			/// <summary>
			/// With PreviousQuest set, only that quest must be cleared; otherwise every entry in
			/// OpenConditions must be, so an empty condition list gives true. A quest without
			/// previous quest ids also gives true.
			/// </summary>
			public bool IsPreviousQuestCleard(DRData.DRDataQuest quest)
			{
				if (quest.HasPreviousQuestsId)
				{
					if (quest.PreviousQuest != null)
					{
						return IsQuestCleard(quest.PreviousQuest.ID);
					}
					else
					{
						foreach (DRData.DRDataQuestOpenCondition condition in quest.OpenConditions)
						{
							if (!IsQuestCleard(condition.QuestID))
							{
								return false;
							}
						}
						return true;
					}
				}
				else
				{
					return true;
				}
			}
		}

		public string			user;
		public int				assist_count_friend_only;
		public int				assist_count_without_friend;
		public string[]			user_units;
		public string[]			user_equipments;
		public string[]			user_equipment_records;
		public string[]			user_unit_records;
		public string[]			user_parties;
		public string[]			user_party_possessions;
		public string[]			user_party_units;
		public UserFriendRequests user_friend_requests;
		public string[]			user_tickets;
		public string[]			user_quests;
		public string[]			user_treasures;
		public string[]			user_options;
		public string[]			user_login_board_bonuses;
		public string[]			user_login_total_bonuses;
		public int				total_login_count;
		public bool				login_board_bonus_receive;
		public bool				login_total_bonus_receive;
		public string[]			user_quest_reward_conditions;
		public string[]			user_gachas;
		public string[]			user_quest_groups;
		public string[]			user_invites;
		public string			user_tutorial;
		public string[]			user_treasure_groups;
		public string[]			user_quest_events;
		public string[]			user_quest_group_special_points;
		public string[]			user_support_slot_units;
		public bool				invited_flag;
		public long[]			not_cleared_daily_quest_ids;
		public long[]			cleared_daily_quest_ids;
		public long[]			already_acquired_point_friend_user_ids;
		public long[]			not_yet_acquired_point_friend_user_ids;
		public Not_Friend_Users[] not_friend_users;
		public long[]			already_transmitted_yell_user_ids;
		public string[]			user_battle_items;
		public string[]			user_fragment_soul_exchange_rewards;
		public string[]			user_ring_exchange_rewards;
		public string[]			user_shop_item_set_bonuses;
		public int				yell_items_count;
		public int				user_presents_count;
		public int				user_collabo_serial_codes_count;
		public DisplayGachasCount[] display_gachas_count;
		public int				user_type;
		public int				team_id;
		public UsedUnitsData	used_units;

		/// <summary>
		/// Every key read here must be present and convertible, apart from team_id and used_units;
		/// a failed conversion throws and aborts the whole response.
		/// </summary>
		public GetUser(IDictionary dic) : base(dic)
		{
			IDictionary	data;

			data = Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse(data, "user", out this.user);
			Helper.Parse(data, "assist_count_friend_only", out this.assist_count_friend_only);
			Helper.Parse(data, "assist_count_without_friend", out this.assist_count_without_friend);
			this.user_units = Helper.ParseArrayString(data, "user_units");
			this.user_equipments = Helper.ParseArrayString(data, "user_equipments");
			this.user_unit_records = Helper.ParseArrayString(data, "user_unit_records");
			this.user_equipment_records = Helper.ParseArrayString(data, "user_equipment_records");
			this.user_parties = Helper.ParseArrayString(data, "user_parties");
			this.user_party_possessions = Helper.ParseArrayString(data, "user_party_possessions");
			this.user_party_units= Helper.ParseArrayString(data, "user_party_units");
			// Read with Cast rather than CastNullable, so the reply must carry
			// "user_friend_requests" as an object for UserFriendRequests to parse.
			this.user_friend_requests = new UserFriendRequests(Helper.Cast<IDictionary>(data, "user_friend_requests"));
			this.user_tickets = Helper.ParseArrayString(data, "user_tickets");
			this.user_quests = Helper.ParseArrayString(data, "user_quests");
			this.user_treasures = Helper.ParseArrayString(data, "user_treasures");
			this.user_options = Helper.ParseArrayString(data, "user_options");
			this.user_login_board_bonuses = Helper.ParseArrayString(data, "user_login_board_bonuses");
			this.user_login_total_bonuses = Helper.ParseArrayString(data, "user_login_total_bonuses");
			Helper.Parse(data, "total_login_count", out this.total_login_count);
			Helper.Parse(data, "login_board_bonus_receive", out this.login_board_bonus_receive);
			Helper.Parse(data, "login_total_bonus_receive", out this.login_total_bonus_receive);
			this.user_quest_reward_conditions = Helper.ParseArrayString(data, "user_quest_reward_conditions");
			this.user_gachas = Helper.ParseArrayString(data, "user_gachas");
			this.user_quest_groups = Helper.ParseArrayString(data, "user_quest_groups");
			this.user_invites = Helper.ParseArrayString(data, "user_invites");
			Helper.Parse(data, "user_tutorial", out this.user_tutorial);
			this.user_treasure_groups = Helper.ParseArrayString(data, "user_treasure_groups");
			this.user_quest_events = Helper.ParseArrayString(data, "user_quest_events");
			this.user_quest_group_special_points = Helper.ParseArrayString(data, "user_quest_group_special_points");
			this.user_support_slot_units = Helper.ParseArrayString(data, "user_support_slot_units");
			Helper.Parse(data, "invited_flag", out this.invited_flag);
			// ParseArrayStruct converts each element with Convert.ChangeType, so JSON integers of
			// any integer type end up as long.
			this.not_cleared_daily_quest_ids = Helper.ParseArrayStruct<long>(data, "not_cleared_daily_quest_ids");
			this.cleared_daily_quest_ids = Helper.ParseArrayStruct<long>(data, "cleared_daily_quest_ids");
			this.already_acquired_point_friend_user_ids = Helper.ParseArrayStruct<long>(data, "already_acquired_point_friend_user_ids");
			this.not_yet_acquired_point_friend_user_ids = Helper.ParseArrayStruct<long>(data, "not_yet_acquired_point_friend_user_ids");
			this.not_friend_users = Helper.ParseArray<Not_Friend_Users>(data, "not_friend_users");
			this.already_transmitted_yell_user_ids = Helper.ParseArrayStruct<long>(data, "already_transmitted_yell_user_ids");
			this.user_battle_items = Helper.ParseArrayString(data, "user_battle_items");
			this.user_fragment_soul_exchange_rewards = Helper.ParseArrayString(data, "user_fragment_soul_exchange_rewards");
			this.user_ring_exchange_rewards = Helper.ParseArrayString(data, "user_ring_exchange_rewards");
			this.user_shop_item_set_bonuses = Helper.ParseArrayString(data, "user_shop_item_set_bonuses");
			Helper.Parse(data, "yell_items_count", out this.yell_items_count);
			Helper.Parse(data, "user_presents_count", out this.user_presents_count);
			Helper.Parse(data, "user_collabo_serial_codes_count", out this.user_collabo_serial_codes_count);
			this.display_gachas_count = Helper.ParseArray<DisplayGachasCount>(data, "display_gachas_count");
			// Copies each count into the static tables of DRTemporaryGameData, indexed by the
			// gacha id, so the values outlive this response object.
			for (int i = 0; i < this.display_gachas_count.Length; i++)
			{
				DRTemporaryGameData.DisplayGachasCount.singleCountList[this.display_gachas_count[i].id] = this.display_gachas_count[i].singleCount;
				DRTemporaryGameData.DisplayGachasCount.multipleCountList[this.display_gachas_count[i].id] = this.display_gachas_count[i].multipleCount;
			}
			Helper.Parse(data, "user_type", out this.user_type);
			// team_id is optional: a missing or null value leaves it at 0 instead of throwing,
			// unlike user_type just above.
			Helper.TryParse(data, "team_id", out this.team_id, (int)0);
			// CastNullable returns null when the key is absent, and UsedUnitsData treats null as
			// an empty index.
			this.used_units = new UsedUnitsData(Helper.CastNullable<IDictionary>(data, "used_units"));
		}
	}
}
