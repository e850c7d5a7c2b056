/*
 * Parses the reply to a friend request, declared with the put method: per-user friend counts, the
 * request record, leader unit strings, and leader unit ids that arrive as one comma-separated
 * string and are turned into a list of longs.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PostUserFriendsRequests : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;
		//------- Sub Classes -------
		public class User
		{
			//------- Columns -------
			// 申請を終えたUserのID
			public long	id;
			// 申請を終えたUserのフレンド数
			public int friend_amount;
			// 申請を終えたUserのフレンド管理数
			public int friend_pending_amount;

			//------- Methods -------
			public User(IDictionary data)
			{
				Helper.Parse (data, "id", out this.id, true);
				Helper.Parse (data, "friend_amount", out this.friend_amount, true);
                Helper.Parse (data, "friend_pending_amount", out this.friend_pending_amount, true);
			}
		}
		public string user_friend_request;
		public User[] users;

		public string[] leader_units;
		public List<long> leader_unit_ids;

		//------- Methods -------
		public PostUserFriendsRequests(IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			this.users = Helper.ParseArray<User>(data, "users");
			Helper.Parse(data, "user_friend_request", out this.user_friend_request, true);

			this.leader_units = Helper.ParseArrayString(data, "leader_units");

			// leader_unit_ids arrives as a single comma-separated string, not as an array.
			string unitListString = string.Empty;
			Helper.Parse(data, "leader_unit_ids", out unitListString, true);

			// Empty pieces are skipped, so "12,,34" gives [12, 34] and an empty string gives an
			// empty list; a non-numeric piece makes Convert.ToInt64 throw FormatException.
			string[] unitListStrings = unitListString.Split(',');
			this.leader_unit_ids = new List<long>();
			foreach(string unitIdString in unitListStrings)
			{
				if(string.IsNullOrEmpty(unitIdString))
					continue;
				this.leader_unit_ids.Add(System.Convert.ToInt64(unitIdString));
			}

		}
	}
}
