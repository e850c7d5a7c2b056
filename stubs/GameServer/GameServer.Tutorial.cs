// Stands in for the game server's tutorial routes: the progress with the gold that the tutorial reached, the initial units of
// the chosen group (initial_units master, placed in the current party in their order), and the tutorial draw, which ends
// the tutorial. The draw gives what a gacha draw gives (GameServer.Gacha.cs), for nothing.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		partial void RegisterTutorialRoutes()
		{
			On("put", "tutorial/progress", PutTutorial);
			On("post", "tutorial/gachas/{id}/user_units", TutorialGacha);
		}

		/// <summary>The progress, and the gold or the initial unit group that the request carries (WebApi.PutTutorial).</summary>
		Dictionary<string, object> PutTutorial(User user, JsonElement request, string[] ids)
		{
			if (Text(request, "initial_unit_group") != null)
			{
				long group = Number(request, "initial_unit_group");
				var initial = MasterRows("initial_units").Where(u => Long(u, "trademark") == group).ToList();
				if (initial.Count == 0 || initial.Any(u => Master("units", Long(u, "unit_id")) == null)) return NotFound("initial units of group " + group);
				long party = Long(user.row, "current_user_party_id");
				user.Rows("user_party_units").RemoveAll(p => Long(p, "user_party_id") == party);
				var records = new List<string>();
				for (int i = 0; i < initial.Count; i++)
				{
					var unit = AddUnit(user, Long(initial[i], "unit_id"), records);
					Add(user, "user_party_units", new Dictionary<string, object> { { "user_unit_id", unit["id"] }, { "user_party_id", party }, { "order_number", i + 1 } });
				}
				user.row["trademark"] = group;
			}
			if (Text(request, "gold_amount") != null) user.row["gold_amount"] = Number(request, "gold_amount");
			user.Rows("user_tutorials")[0]["progress"] = Number(request, "progress");
			return Success(new Dictionary<string, object> { { "progress", Number(request, "progress") }, { "gold_amount", Long(user.row, "gold_amount").ToString() } });
		}

		/// <summary>The tutorial draw with the gold that the tutorial reached: the tutorial ends (progress 5, Finished)
		/// (WebApi.PostTutorialGacha).</summary>
		Dictionary<string, object> TutorialGacha(User user, JsonElement request, string[] ids)
		{
			var gacha = Master("gachas", long.Parse(ids[0]));
			if (gacha == null) return NotFound("gacha " + ids[0]);
			if (Lottery(gacha) == null) return NotFound("lottery rows of gacha " + ids[0]);
			user.row["gold_amount"] = Number(request, "gold_amount");
			user.row["tutorial_ended_at"] = ServerTime();
			user.Rows("user_tutorials")[0]["progress"] = 5;
			return Draw(user, gacha, 1, null);
		}
	}
}
