/*
 * Parses the server's reply to a quest prepare post. The nested "data" dictionary supplies user,
 * quest, record and party snapshots as raw strings, friend-point id lists, non-friend users, the
 * route id and a per-wave drop table. Each DropEnemyGrid entry builds its own drop rows from its
 * sub-dictionary, so the whole tree is filled in one pass when the response object is constructed.
 */
using System.Collections;

namespace WebApi
{
	using DR = DRData.DRDataManager;

	public class PostQuestPrepare : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		
		//------- Sub Classes -------
		public class DropEnemyGrid
		{
			/// <summary>
			/// One enemy drop row: the drop value, the wave enemy it belongs to and the doping
			/// string, all read from the row's own dictionary.
			/// </summary>
			public class DropEnemy
			{
				public int		drop;
				public long		wave_enemy_id;
				public string	doping;
				public DropEnemy(IDictionary data)
				{
					Helper.Parse (data, "drop",				out this.drop, true);
					Helper.Parse (data, "wave_enemy_id",	out this.wave_enemy_id, true);
					Helper.Parse (data, "doping",			out this.doping, true);
				}
			}

			/// <summary>
			/// Ties an equipment id to the wave enemy that drops it.
			/// </summary>
			public class DropEquipment
			{
				public long	wave_enemy_id;
				public long equipment_id;
				public DropEquipment(IDictionary data)
				{
					Helper.Parse (data, "wave_enemy_id",	out this.wave_enemy_id, true);
					Helper.Parse (data, "equipment_id",		out this.equipment_id, true);
				}
			}

			/// <summary>
			/// Ties a reward set id to the wave enemy that drops it.
			/// </summary>
			public class DropItem
			{
				public long	wave_enemy_id;
				public long	reward_set_id;
				public DropItem(IDictionary data)
				{
					Helper.Parse (data, "wave_enemy_id",	out this.wave_enemy_id, true);
					Helper.Parse (data, "reward_set_id",	out this.reward_set_id, true);
				}
			}

			/// <summary>
			/// A weighted entry keyed by wave enemy; its weight is stored as read and is not
			/// compared with total_weight here.
			/// </summary>
			public class DropCandidate
			{
				public long	wave_enemy_id;
				public int	weight;
				public DropCandidate(IDictionary data)
				{
					Helper.Parse (data, "wave_enemy_id",	out this.wave_enemy_id, true);
					Helper.Parse (data, "weight",			out this.weight, true);
				}
			}
			//------- Columns -------
			public long		wave_id;
			public int		drop_rate;
			public int		total_weight;
			public DropEnemyGrid.DropEnemy[]	drop_enemies;
			public DropEnemyGrid.DropEquipment[]	drop_equipments;
			public DropEnemyGrid.DropItem[]		drop_items;
			public DropEnemyGrid.DropCandidate[]	drop_candidates;

			//------- Methods -------
			public DropEnemyGrid(IDictionary data)
			{
				Helper.Parse (data, "wave_id", out this.wave_id, true);
				// Each drop list is built through Helper.ParseArray, with the nested row type as
				// its element type.
				this.drop_enemies = Helper.ParseArray<DropEnemy>(data, "drop_enemies");
				this.drop_equipments = Helper.ParseArray<DropEquipment>(data, "drop_equipments");
				this.drop_items = Helper.ParseArray<DropItem>(data, "drop_items");
				// drop_rate and total_weight are plain integers, each read from its own key.
				Helper.Parse (data, "drop_rate", out this.drop_rate, true);
				Helper.Parse (data, "total_weight", out this.total_weight, true);
				this.drop_candidates = Helper.ParseArray<DropCandidate>(data, "drop_candidates");
			}
		}
		//------- Columns -------
		public string		user;
		public string		user_quest;
		public string		user_unit_record;
		public string		user_quest_group;
		public string		user_parties;
		public long			user_quest_history_id;
		public long[]		already_acquired_point_friend_user_ids;
		public long[]		not_yet_acquired_point_friend_user_ids;
		public Common.NotFriendUser[]	not_friend_users;
		public long 		quest_route_id;
		public DropEnemyGrid[]	drop_enemy_grid;
		public string		wave_enemies;

		//------- Methods -------
		public PostQuestPrepare(IDictionary dic) : base (dic)
		{
			// All fields below come from the nested "data" entry, not from the top level of dic
			// that the base class receives.
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse (data, "user", 								out this.user, true);
			Helper.Parse (data, "user_quest", 							out this.user_quest, true);
			Helper.Parse (data, "user_unit_record", 					out this.user_unit_record, true);
			// user_quest_group is the only snapshot here read through ParseNullable instead of
			// Parse.
			Helper.ParseNullable(data, "user_quest_group",				out this.user_quest_group);
			Helper.Parse (data, "user_parties", 						out this.user_parties, true);
			Helper.Parse (data, "user_quest_history_id", 						out this.user_quest_history_id, true);
			this.not_friend_users = Helper.ParseArray<Common.NotFriendUser> (data, "not_friend_users");
			// Both friend-point id lists are plain long arrays, read with ParseArrayStruct rather
			// than as nested objects.
			this.already_acquired_point_friend_user_ids = Helper.ParseArrayStruct<long>(data, "already_acquired_point_friend_user_ids");
			this.not_yet_acquired_point_friend_user_ids = Helper.ParseArrayStruct<long>(data, "not_yet_acquired_point_friend_user_ids");
			Helper.Parse (data, "quest_route_id", 						out this.quest_route_id, true);

			// Each element becomes one DropEnemyGrid, which parses its own drop rows.
			this.drop_enemy_grid = Helper.ParseArray<DropEnemyGrid>(data, "drop_enemy_grid");
			Helper.Parse(data, "wave_enemies", out this.wave_enemies, true);
		}
	}
}
