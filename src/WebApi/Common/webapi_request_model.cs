/*
 * Defines plain record types that each fill their public fields from one decoded key/value map (an
 * IDictionary), reading one key per field through Helper. Fields of non-nullable type go through
 * Helper.Parse<T> with the flag true, and nullable fields go through Helper.ParseNullable.
 * UserParty and Friend build nested records by handing a sub-key to Helper.ParseArray, so the
 * outer and inner types are filled from the same map in a single constructor call. UserUnit is the
 * only type here that also turns itself back into text, through ToString. Keys match field names
 * except where noted below.
 */
using System.Collections;
using System.Collections.Generic;
using System;

namespace WebApi.Common
{
	/// <summary>
	/// Full profile record of a user; comment and the three timestamps are nullable fields read
	/// with ParseNullable, while every other field is read with Parse&lt;T&gt; under a key equal to
	/// its name.
	/// </summary>
	public class User
	{
		public long id;
		public string name;
		public int level;
		public int exp;
		public int stamina;
		public int max_stamina;
		public DateTime? stamina_recovered_at;
		public int magic_stone_amount;
		public int gold_amount;
		public int friend_point;
		public int unit_amount;
		public int max_unit_amount;
		public int max_friend_amount;
		public int friend_amount;
		public int friend_pending_amount;
		public long current_user_party_id;
		public int party_cost;
		public int unit_record_amount;
		public string comment;
		public DateTime? tutorial_ended_at;
		public DateTime? accessed_at;

		/// <summary>
		/// Each key is looked up on its own, so the order of these calls does not affect the
		/// result; it differs from the field declaration order, with stamina_recovered_at read near
		/// the end.
		/// </summary>
		public User (IDictionary data)
		{
			Helper.Parse<long> (data, "id", out id, true);
			Helper.Parse<string> (data, "name", out name, true);
			Helper.Parse<int> (data, "level", out level, true);
			Helper.Parse<int> (data, "exp", out exp, true);
			Helper.Parse<int> (data, "stamina", out stamina, true);
			Helper.Parse<int> (data, "max_stamina", out max_stamina, true);
						
			Helper.Parse<int> (data, "magic_stone_amount", out magic_stone_amount, true);
			Helper.Parse<int> (data, "gold_amount", out gold_amount, true);
			
			Helper.Parse<int> (data, "friend_point", out friend_point, true);
			Helper.Parse<int> (data, "unit_amount", out unit_amount, true);
			Helper.Parse<int> (data, "max_unit_amount", out max_unit_amount, true);
			Helper.Parse<int> (data, "max_friend_amount", out max_friend_amount, true);
			Helper.Parse<int> (data, "friend_amount", out friend_amount, true);
			Helper.Parse<int> (data, "friend_pending_amount", out friend_pending_amount, true);
			
			Helper.Parse<long> (data, "current_user_party_id", out current_user_party_id, true);
			Helper.Parse<int> (data, "party_cost", out party_cost, true);
			
			Helper.Parse<int> (data, "unit_record_amount", out unit_record_amount, true);
			Helper.ParseNullable (data, "comment", out comment);
			
			Helper.ParseNullable (data, "stamina_recovered_at", out stamina_recovered_at);
			Helper.ParseNullable (data, "tutorial_ended_at", out tutorial_ended_at);
			Helper.ParseNullable (data, "accessed_at", out accessed_at);	
		}
	}
	
	/// <summary>
	/// Progress record for one quest of one user, read key for key from the map with
	/// Parse&lt;T&gt;.
	/// </summary>
	public class UserQuest
	{
		public long id;
		public long user_id;
		public long quest_id;
		public long quest_group_id;
		public int clear_count;
		public bool achieved_reward_count;
		public bool is_sub;
		
		public UserQuest (IDictionary data)
		{
			Helper.Parse<long> (data, "id", out id, true);
			Helper.Parse<long> (data, "user_id", out user_id, true);
			Helper.Parse<long> (data, "quest_id", out quest_id, true);
			Helper.Parse<long> (data, "quest_group_id", out quest_group_id, true);
			Helper.Parse<int> (data, "clear_count", out clear_count, true);
			Helper.Parse<bool> (data, "achieved_reward_count", out achieved_reward_count, true);
			Helper.Parse<bool> (data, "is_sub", out is_sub, true);
		}
	}

	/// <summary>
	/// Link record between a user and a friend user, with a favorite flag.
	/// </summary>
	public class UserFriend
	{
		public long id;
		public long user_id;
		public long friend_user_id;
		public bool favorite;		

		public UserFriend (IDictionary data)
		{
			Helper.Parse<long> (data, "id", out id, true);
			Helper.Parse<long> (data, "user_id", out user_id, true);
			Helper.Parse<long> (data, "friend_user_id", out friend_user_id, true);
			Helper.Parse<bool> (data, "favorite", out favorite, true);
		}
	}

	/// <summary>
	/// Owned-unit record; user_equipment_id, total_cost and growth_up_limit_id are the nullable
	/// fields and go through ParseNullable, while created_at is a non-nullable DateTime read with
	/// Parse&lt;DateTime&gt;.
	/// </summary>
	public class UserUnit
	{
		public long id;
		public long user_id;
		public long unit_id;
		public int level;
		public int exp;
		public int hp;
		public int attack;
		public int recovery_capacity;
		public int skill_level;
		public int composition_exp;
		public int price;
		public int hp_plus;
		public int attack_plus;
		public int recovery_plus;
		public bool favorite;
		public long? user_equipment_id;
		public int? total_cost;
		public int trusty;
		public int status_point;
		public int? growth_up_limit_id;
		public DateTime created_at;

		public UserUnit (IDictionary data)
		{
			Helper.Parse<long> (data, "id", out id, true);
			Helper.Parse<long> (data, "user_id", out user_id, true);
			Helper.Parse<long> (data, "unit_id", out unit_id, true);
			Helper.Parse<int> (data, "level", out level, true);
			Helper.Parse<int> (data, "exp", out exp, true);
			Helper.Parse<int> (data, "hp", out hp, true);
			Helper.Parse<int> (data, "attack", out attack, true);
			Helper.Parse<int> (data, "recovery_capacity", out recovery_capacity, true);
			Helper.Parse<int> (data, "skill_level", out skill_level, true);
			Helper.Parse<int> (data, "composition_exp", out composition_exp, true);
			Helper.Parse<int> (data, "price", out price, true);
			Helper.Parse<int> (data, "hp_plus", out hp_plus, true);
			Helper.Parse<int> (data, "attack_plus", out attack_plus, true);
			Helper.Parse<int> (data, "recovery_plus", out recovery_plus, true);
			Helper.Parse<bool> (data, "favorite", out favorite, true);
			Helper.ParseNullable (data, "user_equipment_id", out user_equipment_id);
			Helper.ParseNullable (data, "total_cost", out total_cost);
			Helper.Parse<int> (data, "trusty", out trusty, true);
			Helper.Parse<int> (data, "status_point", out status_point, true);
			Helper.ParseNullable (data, "growth_up_limit_id", out growth_up_limit_id);
			Helper.Parse<DateTime> (data, "created_at", out created_at, true);
		}

		/// <summary>
		/// Writes the fields as one comma-separated line in declaration order, with no spaces. For
		/// example, id 5, user_id 7, favorite true, user_equipment_id null and total_cost 3 give a
		/// line that starts "5,7,", contains ",1,NULL,3," at those positions, and ends with the
		/// quoted created_at.
		/// </summary>
		public override string ToString ()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder ();
			stringBuilder.Append (id);
			stringBuilder.Append ("," + user_id);
			stringBuilder.Append ("," + unit_id);
			stringBuilder.Append ("," + level);
			stringBuilder.Append ("," + exp);
			stringBuilder.Append ("," + hp);
			stringBuilder.Append ("," + attack);
			stringBuilder.Append ("," + recovery_capacity);
			stringBuilder.Append ("," + skill_level);
			stringBuilder.Append ("," + composition_exp);
			stringBuilder.Append ("," + price);
			stringBuilder.Append ("," + hp_plus);
			stringBuilder.Append ("," + attack_plus);
			stringBuilder.Append ("," + recovery_plus);
			// The flag is written as 1 or 0, not as True or False.
			stringBuilder.Append ("," + (favorite ? 1 : 0));
			// A nullable without a value is written as the literal NULL, not as an empty field, so
			// the field count stays the same whatever is null.
			stringBuilder.Append ("," + (user_equipment_id.HasValue ? user_equipment_id.Value.ToString () : "NULL"));
			stringBuilder.Append ("," + (total_cost.HasValue ? total_cost.Value.ToString () : "NULL"));
			stringBuilder.Append ("," + trusty);
			stringBuilder.Append ("," + status_point);
			// Same rule as above written another way: a null growth_up_limit_id becomes NULL,
			// otherwise its value's text is appended.
			if (growth_up_limit_id == null)
				stringBuilder.Append (",NULL");
			else
				stringBuilder.Append ("," + growth_up_limit_id);
			// created_at is formatted by DRUtility.Data.DateTimeToString and wrapped in single
			// quotes. It is the only quoted field.
			stringBuilder.Append ("," + "'" + DRUtility.Data.DateTimeToString (created_at) + "'");
			return stringBuilder.ToString ();
		}
	}

	public class UserFriendRequest
	{
		public long id;
		public long user_id;
		public long requested_user_id;

		public UserFriendRequest (IDictionary data)
		{
			Helper.Parse<long> (data, "id", out id, true);
			Helper.Parse<long> (data, "user_id", out user_id, true);
			Helper.Parse<long> (data, "requested_user_id", out requested_user_id, true);
		}
	}

	/// <summary>
	/// Party record whose members come from the "user_party_units" sub-list of the same map.
	/// </summary>
	public class UserParty
	{
		public long id;
		public int order_number;
		public UserPartyUnit[] user_party_units;
		
		public UserParty (IDictionary data)
		{
			Helper.Parse<long> (data, "id", out id, true);
			Helper.Parse<int> (data, "order_number", out order_number, true);
			// Each element of the sub-list becomes a UserPartyUnit.
			user_party_units = Helper.ParseArray<UserPartyUnit> (data, "user_party_units");
		}
		
		/// <summary>
		/// One slot of a party; user_unit_id and order_number are nullable and read with
		/// ParseNullable, while id and user_party_id are required reads.
		/// </summary>
		public class UserPartyUnit
		{
			public long id;
			public long? user_unit_id;
			public long user_party_id;
			public int? order_number;

			public UserPartyUnit (IDictionary data)
			{
				Helper.Parse<long> (data, "id", out id, true);
				Helper.Parse<long> (data, "user_party_id", out user_party_id, true);
				Helper.ParseNullable (data, "user_unit_id", out user_unit_id);
				Helper.ParseNullable (data, "order_number", out order_number);
			}
		}
	}

	/// <summary>
	/// Holding of one ticket type by one user, with its amount.
	/// </summary>
	public class UserTicket
	{
		public long id;
		public long ticket_id;
		public int amount;
		public long user_id;

		public UserTicket (IDictionary data)
		{
			Helper.Parse<long> (data, "id", out id, true);
			Helper.Parse<long> (data, "ticket_id", out ticket_id, true);
			Helper.Parse<int> (data, "amount", out amount, true);
			Helper.Parse<long> (data, "user_id", out user_id, true);
		}
	}

	/// <summary>
	/// Unlike the other records it has no id field; base_unit_id and user_id are the only
	/// identifiers read here.
	/// </summary>
	public class UserUnitRecord
	{		
		public long base_unit_id;	
		public long user_id;
		public int status;
		public int trusty;
		
		public UserUnitRecord(IDictionary data)
		{
			Helper.Parse<long> (data, "base_unit_id", out base_unit_id, true);
			Helper.Parse<long> (data, "user_id", out user_id, true);
			Helper.Parse<int> (data, "status", out status, true);
			Helper.Parse<int> (data, "trusty", out trusty, true);
		}
	}
	
	
	/// <summary>
	/// Invite record with the user's invite_id and invite_count.
	/// </summary>
	public class UserInvite
	{
		public long id;
		public long user_id;
		public long invite_id;
		public int invite_count;
		
		public UserInvite(IDictionary data)
		{
			Helper.Parse<long> (data, "id", out id, true);
			Helper.Parse<long> (data, "user_id", out user_id, true);
			Helper.Parse<long> (data, "invite_id", out invite_id, true);
			Helper.Parse<int> (data, "invite_count", out invite_count, true);
		}
	}
	
	/// <summary>
	/// Pairs an inviter with an invitee under one invite_id.
	/// </summary>
	public class UserInviteHistory
	{
		public long id;
		public long inviter_user_id;
		public long invitee_user_id;
		public long invite_id;
		
		public UserInviteHistory(IDictionary data)
		{
			Helper.Parse<long> (data, "id", out id, true);
			Helper.Parse<long> (data, "inviter_user_id", out inviter_user_id, true);
			Helper.Parse<long> (data, "invitee_user_id", out invitee_user_id, true);
			Helper.Parse<long> (data, "invite_id", out invite_id, true);
		}		
	}
	
	/// <summary>
	/// One option setting of a user, with its value held as a long.
	/// </summary>
	public class UserOption
	{
		public long id;
		public long user_id;
		public long option_id;
		public long value;
		
		public UserOption(IDictionary data)
		{
			Helper.Parse<long> (data, "id", out id, true);
			Helper.Parse<long> (data, "user_id", out user_id, true);
			Helper.Parse<long> (data, "option_id", out option_id, true);
			Helper.Parse<long> (data, "value", out value, true);
		}		
	}	
	
	/// <summary>
	/// Owned-equipment record; equipment_state is read as an int.
	/// </summary>
	public class UserEquipment
	{
		public long id;
		public long user_id;
		public long equipment_id;
		public int equipment_state;
		
		public UserEquipment(IDictionary data)
		{
			Helper.Parse<long> (data, "id", out id, true);
			Helper.Parse<long> (data, "user_id", out user_id, true);
			Helper.Parse<long> (data, "equipment_id", out equipment_id, true);
			Helper.Parse<int> (data, "equipment_state", out equipment_state, true);
		}		
	}

	/// <summary>
	/// Friend-list payload made of two sub-lists, current friends and pending requests, each parsed
	/// into its nested type.
	/// </summary>
	public class Friend
	{
		public User_friends[] user_friends;
		public Pending_user_friend_requests[] pending_user_friend_requests;

		public Friend (IDictionary data)
		{
			user_friends = Helper.ParseArray<User_friends> (data, "user_friends");
			pending_user_friend_requests = Helper.ParseArray<Pending_user_friend_requests> (data, "pending_user_friend_requests");
		}

		public class User_friends
		{
			/// <summary>
			/// user and user_friend are kept as string values, not built into the User or
			/// UserFriend types of this file.
			/// </summary>
			public string user;
			public string user_friend;
			public string[] leader_units;

			public User_friends (IDictionary data)
			{
				Helper.Parse<string> (data, "user", out user, true);
				Helper.Parse<string> (data, "user_friend", out user_friend, true);
				// leader_units is read as an array of strings through ParseArrayString.
				leader_units = Helper.ParseArrayString (data, "leader_units");
			}
		}

		/// <summary>
		/// Pending request entry; like User_friends it keeps its nested values as strings.
		/// </summary>
		public class Pending_user_friend_requests
		{
			public string user_friend_request;
			public string user;
			public string[] leader_units;
			public string leader_unit_equipment;

			public Pending_user_friend_requests (IDictionary data)
			{
				Helper.Parse<string> (data, "user_friend_request", out user_friend_request, true);
				Helper.Parse<string> (data, "user", out user, true);
				// The key read is "user_equipment", not the field's name leader_unit_equipment.
				Helper.Parse<string> (data, "user_equipment", out leader_unit_equipment, true);

				leader_units = Helper.ParseArrayString (data, "leader_units");
			}
		}
	}

	/// <summary>
	/// Entry for a user who is not a friend, with one leader unit and the point value
	/// already_acquired_point.
	/// </summary>
	public class NotFriendUser
	{
		public string user;
		public string leader_unit;
		public string leader_unit_equipment;
		public int already_acquired_point;

		public NotFriendUser (IDictionary data)
		{
			Helper.Parse<string> (data, "user", out user, true);
			Helper.Parse<string> (data, "leader_unit", out leader_unit, true);
			// As in Pending_user_friend_requests, the key "user_equipment" fills
			// leader_unit_equipment.
			Helper.Parse<string> (data, "user_equipment", out leader_unit_equipment, true);
			Helper.Parse<int> (data, "already_acquired_point", out already_acquired_point, true);
		}
	}

	/// <summary>
	/// Gacha result entry naming a user_name, the base_unit_id won and the gacha_id.
	/// </summary>
	public class GachaWinner
	{
		public string user_name;
		public long base_unit_id;
		public long gacha_id;

		public GachaWinner(IDictionary data)
		{
			Helper.Parse<string> (data, "user_name", out user_name, true);
			Helper.Parse<long> (data, "base_unit_id", out base_unit_id, true);
			Helper.Parse<long> (data, "gacha_id", out gacha_id, true);
		}
	}
}
