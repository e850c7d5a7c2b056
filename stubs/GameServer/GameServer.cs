// Stands in for the game's server: the web API on 127.0.0.1 (login, master data from CSV files, the user's home data, the plain success envelope elsewhere), encrypted with the game's own Crypto.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>The key the client decrypts responses with (WWWTemplete.BaseTemplate.GetContent).</summary>
		public const string RESPONSE_KEY = "<RESPONSE_DECRYPTION_KEY>";

		class User
		{
			public long id;
			public string uuid;
			public string ssid;
			public string secret_code;
			public string name = string.Empty;
		}

		readonly HttpListener listener = new HttpListener();
		readonly string masterFolder;
		readonly Dictionary<string, User> usersByUuid = new Dictionary<string, User>();
		readonly Dictionary<string, User> usersBySession = new Dictionary<string, User>();
		readonly object stateLock = new object();
		long nextUserId = 1;
		Thread thread;

		public int Port { get; private set; }
		public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }

		public GameServer(int port, string masterFolder, string resourceFolder = null)
		{
			Port = port;
			this.masterFolder = masterFolder;
			this.resourceFolder = resourceFolder;
			listener.Prefixes.Add(BaseUrl);
		}

		public void Start()
		{
			listener.Start();
			thread = new Thread(Loop) { IsBackground = true };
			thread.Start();
		}

		public void Stop()
		{
			listener.Close();
		}

		void Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { return; }
				try { Handle(ctx); }
				catch (Exception e)
				{
					Console.Error.WriteLine("[GameServer] " + e);
					Reply(ctx, 500, "{}");
				}
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			var req = ctx.Request;
			string endpoint = req.RawUrl.TrimStart('/');
			string path = endpoint.Split('?')[0];
			Console.WriteLine("[GameServer] " + req.HttpMethod + " /" + endpoint);

			// BuildForMaster: a plain GET with the table in the query
			if (req.HttpMethod == "GET")
			{
				if (path == "masters")
				{
					Reply(ctx, 200, Encrypted(Masters(req.QueryString["tb"])));
					return;
				}
				if (path == "server_status")
				{
					// the time check: seconds since 1970 (UTC)
					Reply(ctx, 200, Serialize(new Dictionary<string, object> { { "current_time", DateTimeOffset.UtcNow.ToUnixTimeSeconds() } }));
					return;
				}
				// the resource manifest and the resource files (GameServer.Resources.cs)
				if (ServeResource(ctx, path)) return;
				Reply(ctx, 404, "{}");
				return;
			}

			string body;
			using (var reader = new StreamReader(req.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
			Dictionary<string, string> form = ParseForm(body);
			string method = form.ContainsKey("_method") ? form["_method"] : "post";
			string data = form.ContainsKey("data") ? form["data"] : string.Empty;

			// X-SIGNATURE = Base64(HMAC("POST&/" + endpoint + "&" + data + "&" + timestamp))
			string signature = Encoding.UTF8.GetString(Convert.FromBase64String(req.Headers["X-SIGNATURE"] ?? string.Empty));
			string expected = WebApi.HMACSHA1.createCode("POST&/" + endpoint + "&" + data + "&" + req.Headers["X-TIMESTAMP"]);
			if (signature != expected)
			{
				Reply(ctx, 200, Encrypted(Error("AE_IS", "invalid signature")));
				return;
			}

			JsonElement request = default(JsonElement);
			if (data.Length > 0)
			{
				string plain = Crypto.Decryptor(data, Crypto.key, form["iv"]);
				request = JsonDocument.Parse(plain).RootElement;
			}

			if (path == "client_informations/global_ip_address")
			{
				// the client reads this one without encryption
				Reply(ctx, 200, Serialize(new Dictionary<string, object> { { "content", Success(new Dictionary<string, object> { { "ip_address", "127.0.0.1" } }) } }));
				return;
			}
			if (path == "unauthenticateds/endpoint_hosts")
			{
				Reply(ctx, 200, Encrypted(Success(new Dictionary<string, object> {
					{ "endpoint_app_host", BaseUrl }, { "endpoint_resource_host", BaseUrl }, { "endpoint_masters_host", BaseUrl } })));
				return;
			}
			if (path == "login")
			{
				Reply(ctx, 200, Encrypted(Login(request.GetProperty("uuid").GetString())));
				return;
			}

			// everything else needs the session of a login
			User user;
			lock (stateLock) usersBySession.TryGetValue(req.Headers["X-SESSION"] ?? string.Empty, out user);
			if (user == null)
			{
				Reply(ctx, 200, Encrypted(Error("AE_LS", "session lost")));
				return;
			}

			if (path == "masters/data_version" && method == "get")
			{
				Reply(ctx, 200, Encrypted(DataVersions()));
				return;
			}
			if (path == "settings" && method == "get")
			{
				// the settings table, when the folder has one
				var records = new Dictionary<string, object>();
				string settings = ReadTable("settings");
				if (settings != null) records["settings"] = settings;
				var content = Success(records);
				content["displayed_at"] = Now();
				Reply(ctx, 200, Encrypted(content));
				return;
			}
			if (path == "user" && method == "get")
			{
				Reply(ctx, 200, Encrypted(Home(user)));
				return;
			}
			if (path == "user" && method == "put")
			{
				lock (stateLock) user.name = request.GetProperty("name").GetString();
				Reply(ctx, 200, Encrypted(Success(new Dictionary<string, object> { { "users", UserRow(user) } })));
				return;
			}
			Reply(ctx, 200, Encrypted(Success(null)));
		}

		Dictionary<string, object> Login(string uuid)
		{
			User user;
			lock (stateLock)
			{
				if (!usersByUuid.TryGetValue(uuid, out user))
				{
					user = new User { id = nextUserId++, uuid = uuid };
					user.secret_code = (100000000000000L + user.id * 7919L).ToString();
					usersByUuid[uuid] = user;
				}
				if (user.ssid != null) usersBySession.Remove(user.ssid);
				user.ssid = Guid.NewGuid().ToString("N");
				usersBySession[user.ssid] = user;
			}
			return Success(new Dictionary<string, object> { { "ssid", user.ssid }, { "secret_code", user.secret_code } });
		}

		IEnumerable<string> TableFiles()
		{
			return Directory.Exists(masterFolder) ? Directory.GetFiles(masterFolder, "*.csv").OrderBy(f => f, StringComparer.Ordinal) : Enumerable.Empty<string>();
		}

		Dictionary<string, object> DataVersions()
		{
			var versions = new List<object>();
			long id = 1;
			foreach (string file in TableFiles())
			{
				versions.Add(new Dictionary<string, object> {
					{ "id", id++ }, { "table_name", Path.GetFileNameWithoutExtension(file) },
					{ "updated_at", File.GetLastWriteTimeUtc(file).AddHours(9).ToString("yyyy-MM-dd HH:mm:ss") } });
			}
			return Success(new Dictionary<string, object> { { "data_version", versions } });
		}

		/// <summary>A table's text as the client stores it: the column line, then one line of SQL values per record.</summary>
		string ReadTable(string table)
		{
			string file = Path.Combine(masterFolder, Path.GetFileName(table) + ".csv");
			return File.Exists(file) ? File.ReadAllText(file).Replace("\r\n", "\n") : null;
		}

		/// <summary>The settings table's master_data_encrypt: the client then expects each table zlib-deflated in Base64.</summary>
		bool MasterDataEncrypt()
		{
			string settings = ReadTable("settings");
			if (settings == null) return false;
			foreach (string line in settings.Split('\n').Skip(1))
			{
				string[] fields = line.Split(',').Select(f => f.Trim().Trim('\'')).ToArray();
				if (fields.Length >= 2 && fields[0] == "master_data_encrypt") return fields[1] != "0";
			}
			return false;
		}

		static string Deflate(string text)
		{
			using (var output = new MemoryStream())
			{
				using (var zlib = new ZLibStream(output, CompressionLevel.Optimal))
				{
					byte[] bytes = Encoding.UTF8.GetBytes(text);
					zlib.Write(bytes, 0, bytes.Length);
				}
				return Convert.ToBase64String(output.ToArray());
			}
		}

		/// <summary>tb names one table (or several, comma-separated); each one's text, deflated when the settings say so.</summary>
		Dictionary<string, object> Masters(string tb)
		{
			var records = new Dictionary<string, object>();
			bool encrypt = MasterDataEncrypt();
			foreach (string table in (tb ?? string.Empty).Split(',').Where(t => t.Length > 0))
			{
				string text = ReadTable(table);
				if (text != null) records[table] = encrypt ? Deflate(text) : text;
			}
			var content = Success(records);
			content["displayed_at"] = Now();
			return content;
		}

		/// <summary>The home data of the user: its users row and empty lists for everything it does not own yet.</summary>
		Dictionary<string, object> Home(User user)
		{
			string[] lists = { "user_units", "user_equipments", "user_unit_records", "user_equipment_records", "user_parties",
				"user_party_possessions", "user_party_units", "user_tickets", "user_quests", "user_treasures", "user_options",
				"user_login_board_bonuses", "user_login_total_bonuses", "user_quest_reward_conditions", "user_gachas",
				"user_quest_groups", "user_invites", "user_treasure_groups", "user_quest_events", "user_quest_group_special_points",
				"user_support_slot_units", "not_cleared_daily_quest_ids", "cleared_daily_quest_ids",
				"already_acquired_point_friend_user_ids", "not_yet_acquired_point_friend_user_ids", "not_friend_users",
				"already_transmitted_yell_user_ids", "user_battle_items", "user_fragment_soul_exchange_rewards",
				"user_ring_exchange_rewards", "user_shop_item_set_bonuses", "display_gachas_count" };
			string[] numbers = { "assist_count_friend_only", "assist_count_without_friend", "total_login_count", "yell_items_count",
				"user_presents_count", "user_collabo_serial_codes_count", "user_type", "team_id" };
			var data = new Dictionary<string, object>();
			foreach (string key in lists) data[key] = new object[0];
			foreach (string key in numbers) data[key] = 0;
			lock (stateLock)
			{
				data["user"] = UserRow(user);
				data["total_login_count"] = 1;
			}
			data["user_friend_requests"] = new Dictionary<string, object> { { "requesting", new object[0] } };
			data["login_board_bonus_receive"] = false;
			data["login_total_bonus_receive"] = false;
			data["invited_flag"] = false;
			// the user_tutorials row (id,progress): a new user has not started the tutorial
			data["user_tutorial"] = user.id + ",0";
			return Success(data);
		}

		/// <summary>The user's row of the users table as the client stores it: SQL values in the column order of its table definition, a new user's values.</summary>
		string UserRow(User user)
		{
			lock (stateLock) return user.id + ",0,0,0,0,0,0,0,NULL,100,100,1,10,10,'" + user.uuid + "','" + user.name.Replace("'", "''") +
				"',0,1,1,0,10,10,NULL,0,10,'',0,NULL,NULL,'android','','','',0,'" + user.secret_code + "','',0,0,0,NULL,NULL";
		}

		/// <summary>The server's clock is UTC+9 (DRServerStatus compares it with server_status that way).</summary>
		static string Now()
		{
			return DateTime.UtcNow.AddHours(9).ToString("yyyy-MM-dd HH:mm:ss");
		}

		static Dictionary<string, object> Success(Dictionary<string, object> data)
		{
			var content = new Dictionary<string, object> { { "code", 1 }, { "message", string.Empty }, { "current_time", Now() } };
			if (data != null) content["data"] = data;
			return content;
		}

		/// <summary>An error: "code" is the ErrorCode's name as a string.</summary>
		static Dictionary<string, object> Error(string code, string message)
		{
			return new Dictionary<string, object> { { "code", code }, { "message", message }, { "current_time", Now() } };
		}

		/// <summary>The envelope the client reads: {"content": Base64 cipher text, "iv": Base64 of the IV}.</summary>
		static string Encrypted(Dictionary<string, object> content)
		{
			string iv = Crypto.RandomIV();
			return Serialize(new Dictionary<string, object> {
				{ "content", Crypto.Encryptor(Serialize(content), RESPONSE_KEY, iv) }, { "iv", Crypto.GetBase64(iv) } });
		}

		static string Serialize(object value)
		{
			return JsonSerializer.Serialize(value);
		}

		static Dictionary<string, string> ParseForm(string body)
		{
			var form = new Dictionary<string, string>();
			foreach (string pair in body.Split('&'))
			{
				if (pair.Length == 0) continue;
				int eq = pair.IndexOf('=');
				string key = eq < 0 ? pair : pair.Substring(0, eq);
				string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
				form[WebUtility.UrlDecode(key)] = WebUtility.UrlDecode(value);
			}
			return form;
		}

		static void Reply(HttpListenerContext ctx, int status, string json)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(json);
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = "application/json";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.OutputStream.Close();
		}
	}

	public static class Program
	{
		/// <summary>GameServer PORT MASTER_CSV_FOLDER [RESOURCE_FOLDER]</summary>
		public static int Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.Error.WriteLine("usage: GameServer PORT MASTER_CSV_FOLDER [RESOURCE_FOLDER]");
				return 2;
			}
			var server = new GameServer(int.Parse(args[0]), args[1], args.Length > 2 ? args[2] : null);
			server.Start();
			Console.WriteLine("[GameServer] listening on " + server.BaseUrl);
			new ManualResetEvent(false).WaitOne();
			return 0;
		}
	}
}
