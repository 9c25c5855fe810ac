// Stand-in for the game server (the real one is not here): HTTP on 127.0.0.1, form field `json` encrypted like the
// client's DBCommandBase, answers {isSuccess, now, responseType{type, message}, data} encrypted the same way.
// API scheme: every static method `Reply name(Call call)` of this assembly marked [Api("Group/name")] is served at that
// path (found by reflection), so a new Api/*.cs file needs no edit elsewhere. Auth.hash (default) wants a known
// member{id, loginHash}, Auth.id a known id only (login), Auth.none nothing. Handlers run one at a time (lock on state).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Web;

namespace GameServer
{
	public enum Auth { none, id, hash }

	[AttributeUsage(AttributeTargets.Method)]
	public class ApiAttribute : Attribute
	{
		public readonly string path;
		public readonly Auth auth;
		public ApiAttribute(string path, Auth auth = Auth.hash) { this.path = path; this.auth = auth; }
	}

	// ResponseType.ErrorType of the client
	public static class ErrorType
	{
		public const int ok = 0, memberIDfailed = 100, differentLoginHash = 101, checkDataFailed = 200, systemError = 998;
	}

	/// <summary> One request: its decrypted body and the member it names. </summary>
	public class Call
	{
		public Server server;
		public State state;
		public StaticTables tables;
		public JsonObject body;
		public Member member;
		public long now;

		public JsonNode this[string key] { get { return body[key]; } }
		public long getLong(string key, long defaultValue = -1) { return toLong(body[key], defaultValue); }
		public int getInt(string key, int defaultValue = -1) { return (int)toLong(body[key], defaultValue); }
		public bool getBool(string key) { return body[key] != null && body[key].ToString().ToLowerInvariant() == "true"; }
		public string getString(string key, string defaultValue = "") { return body[key] == null ? defaultValue : body[key].ToString(); }

		// the client sends numbers either as JSON numbers or as text (loginHash, evreVioId)
		public static long toLong(JsonNode node, long defaultValue = -1)
		{
			long value;
			return node != null && long.TryParse(node.ToString(), out value) ? value : defaultValue;
		}
	}

	public class Reply
	{
		public bool isSuccess;
		public int type;
		public string message = string.Empty;
		public JsonObject data;

		public static Reply ok(JsonObject data = null) { return new Reply { isSuccess = true, data = data }; }
		public static Reply fail(int type, string message, JsonObject data = null) { return new Reply { type = type, message = message, data = data }; }
	}

	public class Server
	{
		public const string clientVersion = "1.0.0";	// GlobalSettings.version of the client
		const string keyString = "YOUR_16BYTE_KEY_";

		public readonly State state;
		public readonly StaticTables tables;
		public readonly int port;
		public string url { get { return "http://127.0.0.1:" + port + "/"; } }
		public int chatPort = int.Parse(Environment.GetEnvironmentVariable("GAME_CHAT_PORT") ?? "6667");
		public TextWriter log;

		HttpListener listener;
		readonly Dictionary<string, (ApiAttribute api, Func<Call, Reply> run)> apis = new Dictionary<string, (ApiAttribute, Func<Call, Reply>)>();

		public static long now { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }

		/// <summary> port 0: a free port. </summary>
		public Server(int port = 0, StaticTables tables = null)
		{
			this.port = port > 0 ? port : freePort();
			this.tables = tables ?? new StaticTables();
			this.state = new State(this.tables);
			foreach (MethodInfo m in typeof(Server).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
			{
				ApiAttribute api = m.GetCustomAttribute<ApiAttribute>();
				if (api != null) apis.Add(api.path, (api, m.CreateDelegate<Func<Call, Reply>>()));
			}
		}

		static int freePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int p = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return p;
		}

		public void Start()
		{
			listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			Task.Run(serve);
		}

		public void Stop()
		{
			HttpListener l = listener;
			listener = null;
			if (l != null) l.Close();
		}

		async Task serve()
		{
			while (listener != null)
			{
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				try
				{
					string form = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
					// a GET is a picture that the client shows (an announcement's): missing art, blank
					string answer = context.Request.HttpMethod == "GET" ? string.Empty
						: handle(context.Request.Url.AbsolutePath.Trim('/'), HttpUtility.ParseQueryString(form)["json"] ?? string.Empty);
					byte[] bytes = Encoding.UTF8.GetBytes(answer);
					context.Response.ContentType = "text/plain";
					context.Response.ContentLength64 = bytes.Length;
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
					context.Response.Close();
				}
				catch (Exception e)
				{
					if (log != null) log.WriteLine("GameServer: " + e.Message);
					context.Response.Abort();
				}
			}
		}

		/// <summary> One request: API path (empty = versionCheck) and the encrypted form field; returns the encrypted answer. </summary>
		public string handle(string path, string encrypted)
		{
			Reply reply;
			try
			{
				reply = dispatch(path, JsonNode.Parse(decrypt(encrypted)) as JsonObject ?? new JsonObject());
			}
			catch (Exception e)
			{
				reply = Reply.fail(ErrorType.systemError, "systemError: " + e.Message);
			}
			if (log != null) log.WriteLine("GameServer: /{0} -> {1} {2} {3}", path, reply.isSuccess, reply.type, reply.message);
			JsonObject envelope = new JsonObject
			{
				["isSuccess"] = reply.isSuccess,
				["now"] = now,
				["responseType"] = new JsonObject { ["type"] = reply.type, ["message"] = reply.message },
				["data"] = reply.data ?? new JsonObject(),
			};
			return encrypt(envelope.ToJsonString(new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		}

		Reply dispatch(string path, JsonObject body)
		{
			(ApiAttribute api, Func<Call, Reply> run) entry;
			if (!apis.TryGetValue(path, out entry))
			{
				return Reply.fail(ErrorType.systemError, "unknown API: " + path);
			}
			Call call = new Call { server = this, state = state, tables = tables, body = body, now = now };
			lock (state)
			{
				if (entry.api.auth != Auth.none)
				{
					JsonObject member = body["member"] as JsonObject;
					long id = Call.toLong(member == null ? null : member["id"]);
					call.member = state.find(id);
					if (call.member == null)
					{
						return Reply.fail(ErrorType.memberIDfailed, "no member " + id);
					}
					if (entry.api.auth == Auth.hash && Call.toLong(member["loginHash"]) != call.member.loginHash)
					{
						return Reply.fail(ErrorType.differentLoginHash, "loginHash differs for member " + id);
					}
				}
				return Progress.apply(call, path, entry.run);
			}
		}

		// the client's scheme: AES-128-CBC, zero IV, ISO10126 padding, upper-case hex text
		static Aes createAes()
		{
			Aes aes = Aes.Create();
			aes.Key = Encoding.UTF8.GetBytes(keyString);
			return aes;
		}

		public static string encrypt(string plaintext)
		{
			using (Aes aes = createAes())
			{
				return Convert.ToHexString(aes.EncryptCbc(Encoding.UTF8.GetBytes(plaintext), new byte[16], PaddingMode.ISO10126));
			}
		}

		public static string decrypt(string ciphertext)
		{
			using (Aes aes = createAes())
			{
				return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromHexString(ciphertext.Trim()), new byte[16], PaddingMode.ISO10126)).TrimEnd('\0');
			}
		}

		// dotnet run --project stubs/GameServer [--port N] [--past-tutorial]; default port from GAME_SERVER
		static void Main(string[] args)
		{
			int port = new Uri(Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:18080/").Port;
			int i = Array.IndexOf(args, "--port");
			if (i >= 0 && i + 1 < args.Length) port = int.Parse(args[i + 1]);
			Server server = new Server(port) { log = Console.Out };
			server.state.pastTutorial = Array.IndexOf(args, "--past-tutorial") >= 0;
			server.Start();
			Console.WriteLine("GameServer: serving " + server.url + " (static data " + server.tables.folder + ")");
			Console.WriteLine("GameServer: press Enter or Ctrl+C to stop");
			if (Console.ReadLine() == null) Task.Delay(-1).Wait();	// no console: run until killed
			server.Stop();
		}
	}
}
