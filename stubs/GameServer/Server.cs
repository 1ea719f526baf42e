// Stands in for the game's server: the HttpListener, the sessions and the users kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// Answers `POST /api/method/&lt;Name&gt;` with {"code","data","time"} (Apis.cs holds the
	/// handlers), `GET /page/&lt;name&gt;` with a small page and `GET /files/&lt;path&gt;` with a
	/// file of data/files. Requests are served one at a time.
	/// </summary>
	public partial class Server
	{
		private sealed class User
		{
			public int id, rank = 1, favoriteActorId = 1, agreedPolicy, trainingActorId = 1, bonusIndex;
			public int enne, ticket, ticketMax, freeTacarat, paidTacarat;
			public string deviceId, os, name, comment = "", token, takeOverId, takeOverPassword;
			public string conversionDay, bonusDay, trainingDay, infoDay;
			public readonly Dictionary<int, JsonObject> actors = new Dictionary<int, JsonObject>();
			public readonly Dictionary<int, JsonObject> costumes = new Dictionary<int, JsonObject>();
			public readonly Dictionary<int, int> items = new Dictionary<int, int>(), grades = new Dictionary<int, int>(), bought = new Dictionary<int, int>();
			public readonly Dictionary<string, int> counters = new Dictionary<string, int>(), trainingRuns = new Dictionary<string, int>();
			public readonly Dictionary<int, string> novels = new Dictionary<int, string>();
			public readonly HashSet<int> claimed = new HashSet<int>(), follows = new HashSet<int>(), gachaDrawn = new HashSet<int>();
			public readonly HashSet<string> songMissions = new HashSet<string>();
			public readonly List<JsonNode> presents = new List<JsonNode>();
		}
		
		private sealed class Call
		{
			public JsonObject body;
			public User user;
			public int code, authCode;
			public readonly JsonObject root = new JsonObject();
			
			public string Str(string key)
			{
				return S(body[key]);
			}
			
			public int Int(string key)
			{
				return ToInt(body[key]);
			}
			
			public List<int> Ints(string key)
			{
				return body[key] is JsonArray a ? a.Select(ToInt).ToList() : new List<int>();
			}
		}
		
		private static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		
		private readonly object _lock = new object();
		private readonly Dictionary<string, Func<Call, JsonNode>> _apis = new Dictionary<string, Func<Call, JsonNode>>();
		private readonly Dictionary<string, JsonObject> _master = new Dictionary<string, JsonObject>();
		private readonly Dictionary<string, User> _devices = new Dictionary<string, User>();
		private readonly Dictionary<int, User> _users = new Dictionary<int, User>();
		private readonly Dictionary<string, User> _tokens = new Dictionary<string, User>();
		private readonly string _dataDir;
		private HttpListener _listener;
		private Thread _thread;
		private int _nextUserId = 100001;
		private readonly Random _random = new Random(1);
		
		public Server(string dataDir = null)
		{
			_dataDir = dataDir ?? FindDataDir();
			
			foreach (string file in Directory.GetFiles(_dataDir, "*.json"))
			{
				_master[Path.GetFileNameWithoutExtension(file)] = JsonNode.Parse(File.ReadAllText(file)).AsObject();
			}
			
			policyVersion = (int)M("misc")["policyVersion"];
			cautionUsers = new HashSet<int>(M("misc")["ban"]["caution"].AsArray().Select(ToInt));
			BuildPacks();
			Register();
		}
		
		public int port { get; private set; }
		
		public string baseUrl => "http://127.0.0.1:" + port + "/";
		
		/// <summary>The policy version that login asks for (204 until a user agrees to it).</summary>
		public int policyVersion { get; set; }
		
		/// <summary>Whether the first LoginBonus/Get of a day gives the bonus (code 0) rather than 800.</summary>
		public bool loginBonus { get; set; } = true;
		
		/// <summary>The user ids whose requests answer 304 until User/CancelBan (misc.json's ban.caution).</summary>
		public HashSet<int> cautionUsers { get; }
		
		public void Start(int port_)
		{
			port = port_;
			_listener = new HttpListener();
			_listener.Prefixes.Add(baseUrl);
			_listener.Start();
			_thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			_thread.Start();
		}
		
		public void Stop()
		{
			if (_listener == null)
			{
				return;
			}
			
			_listener.Stop();
			_listener.Close();
			_thread.Join(2000);
			_listener = null;
		}
		
		/// <summary>Ends every session: the next call with an old token answers 310.</summary>
		public void ExpireSessions()
		{
			lock (_lock)
			{
				_tokens.Clear();
				
				foreach (User u in _users.Values)
				{
					u.token = null;
				}
			}
		}
		
		/// <summary>The port of the api direction in the game's GameSetting.asset, found beside the program or above it.</summary>
		public static int PortFromGameSetting()
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			{
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					foreach (string rel in new[] { "Resources/GameSetting.asset", "src/Resources/GameSetting.asset" })
					{
						string path = Path.Combine(dir.FullName, rel);
						
						if (File.Exists(path))
						{
							JsonNode setting = JsonNode.Parse(File.ReadAllText(path), null, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
							JsonNode info = setting["_serverApiInfo"] ?? setting["serverApiInfo"];
							JsonNode direction = info["_apiDirections"][ToInt(info["_selectedApiDirection"])];
							return new Uri((string)direction["path"]).Port;
						}
					}
				}
			}
			
			throw new FileNotFoundException("GameSetting.asset not found; give --port N");
		}
		
		private static string FindDataDir()
		{
			string beside = Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "GameServerData");
			
			for (DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory()); !Directory.Exists(beside) && dir != null; dir = dir.Parent)
			{
				string source = Path.Combine(dir.FullName, "stubs/GameServer/data");
				
				if (Directory.Exists(source))
				{
					return source;
				}
			}
			
			return beside;
		}
		
		private void Loop()
		{
			HttpListener listener = _listener;
			
			while (listener.IsListening)
			{
				HttpListenerContext hc;
				
				try
				{
					hc = listener.GetContext();
				}
				catch (Exception)
				{
					break;
				}
				
				try
				{
					Serve(hc);
				}
				catch (Exception e) when (listener.IsListening)
				{
					Console.Error.WriteLine("[GameServer] " + e);
					Quietly(() => hc.Response.StatusCode = 500);
				}
				catch (Exception)
				{
					break;
				}
				finally
				{
					Quietly(hc.Response.Close);
				}
			}
		}
		
		/// <summary>Runs a step on a response the client or Stop may already have closed.</summary>
		private static void Quietly(Action step)
		{
			try
			{
				step();
			}
			catch (Exception e) when (e is ObjectDisposedException || e is InvalidOperationException || e is HttpListenerException)
			{
			}
		}
		
		private void Serve(HttpListenerContext hc)
		{
			string path = Uri.UnescapeDataString(hc.Request.Url.AbsolutePath);
			
			if (path.StartsWith("/api/method/"))
			{
				string text = new StreamReader(hc.Request.InputStream, Encoding.UTF8).ReadToEnd();
				JsonObject body;
				
				try
				{
					body = JsonNode.Parse(text) as JsonObject ?? new JsonObject();
				}
				catch (JsonException)
				{
					body = new JsonObject();
				}
				
				string answer;
				
				lock (_lock)
				{
					answer = Invoke(path.Substring("/api/method/".Length), body);
				}
				
				Write(hc, answer == null ? 404 : 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(answer ?? "{}"));
			}
			else if (path.StartsWith("/assetbundle/") && _packs.ContainsKey(path.Substring("/assetbundle/".Length)))
			{
				Write(hc, 200, "application/octet-stream", _packs[path.Substring("/assetbundle/".Length)]);
			}
			else if (path.StartsWith("/page/"))
			{
				string name = path.Substring("/page/".Length);
				string html = "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(name) + "</title></head><body><h1>" + WebUtility.HtmlEncode(PageTitle(name)) + "</h1></body></html>";
				Write(hc, 200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(html));
			}
			else
			{
				string root = Path.GetFullPath(Path.Combine(_dataDir, "files")) + Path.DirectorySeparatorChar;
				string file = path.StartsWith("/files/") ? Path.GetFullPath(Path.Combine(root, path.Substring("/files/".Length))) : null;
				bool found = file != null && file.StartsWith(root) && File.Exists(file);
				Write(hc, found ? 200 : 404, file != null && file.EndsWith(".png") ? "image/png" : "application/octet-stream", found ? File.ReadAllBytes(file) : new byte[0]);
			}
		}
		
		private static void Write(HttpListenerContext hc, int status, string type, byte[] bytes)
		{
			hc.Response.StatusCode = status;
			hc.Response.ContentType = type;
			hc.Response.ContentLength64 = bytes.Length;
			hc.Response.OutputStream.Write(bytes, 0, bytes.Length);
		}
		
		/// <summary>Runs one API: null for an unknown name.</summary>
		private string Invoke(string name, JsonObject body)
		{
			Func<Call, JsonNode> run;
			
			if (!_apis.TryGetValue(name, out run))
			{
				return null;
			}
			
			Call c = new Call { body = body };
			c.user = Auth(body, out c.authCode);
			JsonNode data = Gate(name, c) ?? run(c) ?? new JsonObject();
			JsonObject answer = O("code", c.code, "data", data, "time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
			
			foreach (KeyValuePair<string, JsonNode> kv in c.root.ToList())
			{
				c.root.Remove(kv.Key);
				answer[kv.Key] = kv.Value;
			}
			
			return answer.ToJsonString(s_json);
		}
		
		/// <summary>
		/// What misc.json switches on for every API: maintenance (100), an appVersion below
		/// appUpgrade.minAppVersion (200 with the store url), and the user ids under ban.stop (305) or
		/// under caution (304, but for User/CancelBan); null lets the API run.
		/// </summary>
		private JsonNode Gate(string name, Call c)
		{
			JsonNode misc = M("misc"), ban = misc["ban"];
			User u = c.user;
			Version min, app;
			
			if (u == null)
			{
				_devices.TryGetValue(c.Str("deviceId") ?? "", out u);
			}
			
			if ((bool)misc["maintenance"]["on"])
			{
				c.root["msg"] = S(misc["maintenance"]["msg"]);
				return Fail(c, 100);
			}
			
			if (Version.TryParse(S(misc["appUpgrade"]["minAppVersion"]), out min) && Version.TryParse(c.Str("appVersion"), out app) && min > app)
			{
				c.root["msg"] = S(misc["appUpgrade"]["msg"]);
				c.root["url"] = S(misc["appUpgrade"]["url"]);
				return Fail(c, 200);
			}
			
			if (u != null && ban["stop"].AsArray().Any(id => ToInt(id) == u.id))
			{
				c.root["msg"] = S(ban["stopMsg"]);
				return Fail(c, 305);
			}
			
			if (u != null && cautionUsers.Contains(u.id) && name != "User/CancelBan")
			{
				c.root["msg"] = S(ban["cautionMsg"]);
				return Fail(c, 304);
			}
			
			return null;
		}
		
		/// <summary>
		/// The session's user, from the access token (and the userId beside it). An unknown token,
		/// or a userId without one, answers 310 so the game logs in again; no user at all, 300.
		/// </summary>
		private User Auth(JsonObject body, out int code)
		{
			string token = S(body["accessToken"]);
			string userId = S(body["userId"]);
			User u;
			
			if (!string.IsNullOrEmpty(token) && _tokens.TryGetValue(token, out u) && (string.IsNullOrEmpty(userId) || userId == u.id.ToString()))
			{
				code = 0;
				return u;
			}
			
			code = string.IsNullOrEmpty(token) && string.IsNullOrEmpty(userId) ? 300 : 310;
			return null;
		}
		
		/// <summary>Registers an API; one that needs a user answers the session's error code without one.</summary>
		private void Api(string name, Func<Call, JsonNode> run, bool needsUser = true)
		{
			_apis[name] = c => needsUser && c.user == null ? Fail(c, c.authCode) : run(c);
		}
		
		private static JsonNode Fail(Call c, int code, JsonNode data = null)
		{
			c.code = code;
			return data ?? new JsonObject();
		}
		
		private string NewToken(User u)
		{
			if (u.token != null)
			{
				_tokens.Remove(u.token);
			}
			
			u.token = Guid.NewGuid().ToString("N");
			_tokens[u.token] = u;
			return u.token;
		}
		
		// ---- master data ----
		
		private JsonObject M(string file)
		{
			return _master[file];
		}
		
		private IEnumerable<JsonNode> A(string file, string key)
		{
			return M(file)[key].AsArray();
		}
		
		private JsonNode Find(string file, string key, string idKey, int id)
		{
			return A(file, key).FirstOrDefault(n => ToInt(n[idKey]) == id);
		}
		
		private JsonNode Costume(int costumeId)
		{
			return Find("costumes", "costumes", "costumeId", costumeId);
		}
		
		private string PageTitle(string name)
		{
			return S(M("misc")["pages"][name]) ?? name;
		}
		
		// ---- JSON helpers ----
		
		private static string S(JsonNode n)
		{
			return n is JsonValue v && v.TryGetValue(out string s) ? s : n?.ToJsonString();
		}
		
		private static int ToInt(JsonNode n)
		{
			if (n is JsonValue v)
			{
				if (v.TryGetValue(out int i)) return i;
				if (v.TryGetValue(out double d)) return (int)d;
				if (v.TryGetValue(out bool b)) return b ? 1 : 0;
				if (v.TryGetValue(out string s) && int.TryParse(s, out i)) return i;
			}
			
			return 0;
		}
		
		private static JsonObject O(params object[] keyValues)
		{
			JsonObject o = new JsonObject();
			
			for (int i = 0; i + 1 < keyValues.Length; i += 2)
			{
				o[(string)keyValues[i]] = N(keyValues[i + 1]);
			}
			
			return o;
		}
		
		private static JsonNode N(object value)
		{
			switch (value)
			{
			case null: return null;
			case JsonNode n: return n.DeepClone();
			case string s: return JsonValue.Create(s);
			case bool b: return JsonValue.Create(b);
			case int i: return JsonValue.Create(i);
			case IEnumerable<JsonNode> nodes: return new JsonArray(nodes.Select(N).ToArray());
			case IEnumerable<int> ints: return new JsonArray(ints.Select(x => (JsonNode)x).ToArray());
			default: return JsonValue.Create(value.ToString());
			}
		}
		
		private static JsonObject Clone(JsonNode n, params string[] without)
		{
			JsonObject o = n.DeepClone().AsObject();
			
			foreach (string key in without)
			{
				o.Remove(key);
			}
			
			return o;
		}
		
		private static string Today()
		{
			return DateTime.Now.ToString("yyyy-MM-dd");
		}
	}
}
