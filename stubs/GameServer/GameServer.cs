// Stands in for the game's server: the web API on 127.0.0.1 (login, master data from CSV files, the user's home data, and the
// routes of the GameServer.<Area>.cs files from a small per-user state), encrypted with the game's own Crypto. Unknown routes get
// the plain success envelope.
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

		readonly HttpListener listener = new HttpListener();
		readonly string masterFolder;
		readonly string resourcesFolder;
		readonly object stateLock = new object();
		Thread thread;

		/// <summary>The authenticated routes, keyed "method path-pattern" (e.g. "put user_friends/{id}/favorite"); a handler gets the
		/// user (null on "unauthenticateds/" paths), the decrypted request and the path's {id} segments, and answers the content.</summary>
		readonly Dictionary<string, Func<User, JsonElement, string[], Dictionary<string, object>>> routes = new Dictionary<string, Func<User, JsonElement, string[], Dictionary<string, object>>>();
		/// <summary>Routes answered as plain JSON, not in the encrypted envelope.</summary>
		readonly HashSet<string> plainRoutes = new HashSet<string>();

		public int Port { get; private set; }
		public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }

		/// <summary>downloadFolder holds the resource files that the client downloads (null: none). resourcesFolder holds
		/// Database/TableCreates, the client's table definitions; null looks for the repository's Resources folder from the
		/// working directory, then upwards from the server's assembly.</summary>
		public GameServer(int port, string masterFolder, string downloadFolder = null, string resourcesFolder = null)
		{
			Port = port;
			this.masterFolder = masterFolder;
			this.downloadFolder = downloadFolder;
			this.resourcesFolder = resourcesFolder ?? FindResources();
			listener.Prefixes.Add(BaseUrl);

			On("get", "masters/data_version", (user, request, ids) => DataVersions());
			On("get", "settings", (user, request, ids) => Settings());
			On("get", "user", (user, request, ids) => Home(user));
			RegisterUserRoutes();
			RegisterTutorialRoutes();
			RegisterGachaRoutes();
			RegisterMiscRoutes();
			RegisterUnitRoutes();
			RegisterFriendRoutes();
			RegisterQuestRoutes();
			RegisterShopRoutes();
		}

		partial void RegisterUserRoutes();
		partial void RegisterTutorialRoutes();
		partial void RegisterGachaRoutes();
		partial void RegisterMiscRoutes();
		partial void RegisterUnitRoutes();
		partial void RegisterFriendRoutes();
		partial void RegisterQuestRoutes();
		partial void RegisterShopRoutes();

		void On(string method, string pattern, Func<User, JsonElement, string[], Dictionary<string, object>> handler, bool plain = false)
		{
			routes[method + " " + pattern] = handler;
			if (plain) plainRoutes.Add(method + " " + pattern);
		}

		/// <summary>The route of a method and path: equal segments, or any segment where the pattern says {id}; the fewest {id}s win.</summary>
		string Match(string method, string path, out string[] ids)
		{
			string[] parts = path.Split('/');
			string best = null;
			ids = null;
			foreach (string key in routes.Keys)
			{
				string[] pattern = key.Substring(key.IndexOf(' ') + 1).Split('/');
				if (!key.StartsWith(method + " ") || pattern.Length != parts.Length) continue;
				var found = new List<string>();
				bool match = true;
				for (int i = 0; i < parts.Length && match; i++)
				{
					if (pattern[i] == "{id}") found.Add(parts[i]);
					else match = pattern[i] == parts[i];
				}
				if (match && (best == null || found.Count < ids.Length))
				{
					best = key;
					ids = found.ToArray();
				}
			}
			return best;
		}

		static string FindResources()
		{
			string here = Path.Combine(Directory.GetCurrentDirectory(), "Resources");
			if (Directory.Exists(Path.Combine(here, "Database", "TableCreates"))) return here;
			for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				if (Directory.Exists(Path.Combine(dir.FullName, "Resources", "Database", "TableCreates"))) return Path.Combine(dir.FullName, "Resources");
			}
			return here;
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
				Reply(ctx, 200, Serialize(new Dictionary<string, object> { { "content", Success(new Dictionary<string, object> { { "ip_address", req.RemoteEndPoint.Address.ToString() } }) } }));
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
				Reply(ctx, 200, Encrypted(Login(request.GetProperty("uuid").GetString(), request)));
				return;
			}

			string[] ids;
			string route = Match(method, path, out ids);
			if (route != null && path.StartsWith("unauthenticateds/"))
			{
				Dictionary<string, object> open;
				lock (stateLock) open = routes[route](null, request, ids);
				Reply(ctx, 200, Encrypted(open));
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

			Dictionary<string, object> content;
			lock (stateLock)
			{
				user.agent = req.UserAgent ?? string.Empty;
				// a retry sends the transaction id again: it gets the first answer, and nothing is applied twice
				string transaction = request.ValueKind == JsonValueKind.Object && request.TryGetProperty("transaction_id", out JsonElement t) ? t.ToString() : null;
				if (transaction != null && transaction == user.lastTransaction)
				{
					content = user.lastReply;
				}
				else
				{
					content = route == null ? Success(null) : routes[route](user, request, ids);
					// every success carries the stones: the client sets its free and paid stones from it (NetworkBase.UpdateMagicStones)
					if (content.TryGetValue("code", out object code) && Equals(code, 1)) content["dpoint"] = Stones(user);
					// and the missions that it achieved (NetworkBase.UpdateAchievedMission)
					if (user.achievedMissions.Count > 0) content["achieve_mission_ids"] = user.achievedMissions.ToArray();
					user.achievedMissions.Clear();
					if (transaction != null)
					{
						user.lastTransaction = transaction;
						user.lastReply = content;
					}
				}
			}
			Reply(ctx, 200, plainRoutes.Contains(route) ? Serialize(content) : Encrypted(content));
		}

		Dictionary<string, object> Login(string uuid, JsonElement request)
		{
			User user;
			lock (stateLock)
			{
				if (!usersByUuid.TryGetValue(uuid, out user))
				{
					user = NewUser(uuid, Text(request, "device_id"));
				}
				if (user.ssid != null) usersBySession.Remove(user.ssid);
				user.ssid = Guid.NewGuid().ToString("N");
				usersBySession[user.ssid] = user;
				user.row["accessed_at"] = ServerTime();
			}
			return Success(new Dictionary<string, object> { { "ssid", user.ssid }, { "secret_code", user.row["secret_code"] } });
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

		/// <summary>The settings table, when the folder has one.</summary>
		Dictionary<string, object> Settings()
		{
			var records = new Dictionary<string, object>();
			string settings = ReadTable("settings");
			if (settings != null) records["settings"] = settings;
			var content = Success(records);
			content["displayed_at"] = Now();
			return content;
		}

		/// <summary>A value of the settings table; null when it has none.</summary>
		string Setting(string key)
		{
			var row = MasterRows("settings").FirstOrDefault(r => Equals(Value(r, "key"), key));
			object value = Value(row, "value");
			return value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>A number of the settings table; 0 when it has none.</summary>
		long SettingNumber(string key)
		{
			long value;
			return long.TryParse(Setting(key), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		/// <summary>The settings table's master_data_encrypt: the client then expects each table zlib-deflated in Base64.</summary>
		bool MasterDataEncrypt()
		{
			string value = Setting("master_data_encrypt");
			return value != null && value != "0";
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

		/// <summary>The server's clock is UTC+9 (DRServerStatus compares it with server_status that way).</summary>
		static string Now()
		{
			return DateTime.UtcNow.AddHours(9).ToString("yyyy-MM-dd HH:mm:ss");
		}

		/// <summary>The success envelope; data is what the response class parses (null: none, an EmptyResponse).</summary>
		static Dictionary<string, object> Success(object data)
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

		/// <summary>The error for a request that names something (an id) that the state or the master does not hold; the client
		/// ends the request with its fatal pop-up (NetworkBase.OnFailed).</summary>
		static Dictionary<string, object> NotFound(string what)
		{
			return Error("AE_R_MNF", what + " not found");
		}

		/// <summary>The error for a request that spends more than the user holds (stones, gold, points, tickets).</summary>
		static Dictionary<string, object> NotEnough(string what)
		{
			return Error("AE_NE", "not enough " + what);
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
			Reply(ctx, status, Encoding.UTF8.GetBytes(json), "application/json");
		}

		static void Reply(HttpListenerContext ctx, int status, byte[] bytes, string contentType)
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = contentType;
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.OutputStream.Close();
		}
	}

	public static class Program
	{
		/// <summary>GameServer PORT MASTER_CSV_FOLDER [DOWNLOAD_FOLDER [RESOURCES_FOLDER]]</summary>
		public static int Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.Error.WriteLine("usage: GameServer PORT MASTER_CSV_FOLDER [DOWNLOAD_FOLDER [RESOURCES_FOLDER]]");
				return 2;
			}
			var server = new GameServer(int.Parse(args[0]), args[1], args.Length > 2 ? args[2] : null, args.Length > 3 ? args[3] : null);
			server.Start();
			Console.WriteLine("[GameServer] listening on " + server.BaseUrl);
			new ManualResetEvent(false).WaitOne();
			return 0;
		}
	}
}
