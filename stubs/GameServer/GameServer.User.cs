// Stands in for the game server's user routes: the users row that the client's user requests change.
using System.Collections.Generic;
using System.Text.Json;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		partial void RegisterUserRoutes()
		{
			On("put", "user", PutUser);
		}

		/// <summary>The name (WebApi.PutUser: the users row under "users").</summary>
		Dictionary<string, object> PutUser(User user, JsonElement request, string[] ids)
		{
			user.row["name"] = Text(request, "name");
			return Success(new Dictionary<string, object> { { "users", Row("users", user.row) } });
		}
	}
}
