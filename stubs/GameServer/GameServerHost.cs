// Stand-in for the game's server (the PHP protocol that ServerProcess talks to): HTTP on 127.0.0.1,
// paths <base>/<name>.php, each body Crypt.AESEncrypt256(json) under ServerProcess's key, each answer
// encrypted the same way: {"code":"100","serverTime":<unix seconds>,"data":...} or another code with
// "comment". This file holds the envelope, the routing and the in-process API; the answers live in one
// file per php name, as static methods marked [Protocol("name.php", type)].
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using LitJson;

namespace GameServer
{
	/// <summary>Marks a static method <c>JsonData M(Call call)</c> as the answer to one php file and type.</summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ProtocolAttribute : Attribute
	{
		public readonly string Php;
		public readonly int Type;
		public ProtocolAttribute(string php, int type) { Php = php; Type = type; }
	}

	/// <summary>Thrown by a handler to answer with another code than "100" (the comment goes along).</summary>
	public sealed class ProtocolError : Exception
	{
		public readonly string Code;
		public ProtocolError(string code, string comment) : base(comment) { Code = code; }
	}

	/// <summary>Settings of the stand-in server; the version answer can be changed while it runs.</summary>
	public sealed class GameServerSettings
	{
		public string AppVersion = GameDebug.CLIENT_VERSION;   // system.php 0 "appVer"
		public string AppSeason = GameDebug.CLIENT_SEASON;     // system.php 0 "appSeason"
		public long StartMoney = long.Parse(Environment.GetEnvironmentVariable("GAME_START_MONEY") ?? "100000");  // a new user's money
		public int StartCash = 10;
		public int StartTicket = 10;
		public string ResourcesDir;                            // null: the Resources folder beside the game assembly
		public string DataDir;                                 // where the users' state is kept; null: GAME_DATA_DIR at start
		public bool Log;                                       // one console line a request
	}

	/// <summary>One request: the decrypted JSON, the time, and the user it names.</summary>
	public sealed class Call
	{
		public GameServerHost Server;
		public JsonData Request;
		public long Now;
		public string BaseUrl;

		public ServerState State { get { return Server.State; } }

		/// <summary>The request's "data" object, or an empty one.</summary>
		public JsonData Data
		{
			get { return Has(Request, "data") && Request["data"].IsObject ? Request["data"] : Json.Obj(); }
		}

		/// <summary>The user named by "key", else "fb_id", else "gt_id": 406 for an unknown key, 302 for an unknown id.</summary>
		public User User
		{
			get
			{
				User user;
				if (Has(Request, "key"))
				{
					user = State.FindByKey((string)Request["key"]);
					if (user == null) throw new ProtocolError("406", "unknown user key");
					return user;
				}
				user = State.FindById(Str(Request, "fb_id"), Str(Request, "gt_id"));
				if (user == null) throw new ProtocolError("302", "unknown user");
				return user;
			}
		}

		public static bool Has(JsonData obj, string key) { return obj != null && obj.IsObject && obj.Keys.Contains(key) && obj[key] != null; }
		public static string Str(JsonData obj, string key) { return Has(obj, key) ? obj[key].ToString() : string.Empty; }
		public static long Num(JsonData obj, string key, long fallback = 0)
		{
			if (!Has(obj, key)) return fallback;
			JsonData v = obj[key];
			if (v.IsInt) return (int)v;
			if (v.IsLong) return (long)v;
			if (v.IsDouble) return (long)(double)v;
			if (v.IsBoolean) return (bool)v ? 1 : 0;
			long n;
			return long.TryParse(v.ToString(), out n) ? n : fallback;
		}
		public static double Dbl(JsonData obj, string key)
		{
			if (!Has(obj, key)) return 0;
			JsonData v = obj[key];
			if (v.IsDouble) return (double)v;
			return Num(obj, key);
		}
		public static bool Bool(JsonData obj, string key) { return Has(obj, key) && (obj[key].IsBoolean ? (bool)obj[key] : Num(obj, key) != 0); }
	}

	/// <summary>Small builders for answers (LitJson, as the client reads them).</summary>
	public static class Json
	{
		public static JsonData Obj() { var d = new JsonData(); d.SetJsonType(JsonType.Object); return d; }
		public static JsonData Arr() { var d = new JsonData(); d.SetJsonType(JsonType.Array); return d; }
		/// <summary>A whole number as the client casts it: (int) when it fits, else long.</summary>
		public static JsonData Int(long n) { return n >= int.MinValue && n <= int.MaxValue ? new JsonData((int)n) : new JsonData(n); }
	}

	public sealed class GameServerHost
	{
		const string NoticeImage = "iVBORw0KGgoAAAANSUhEUgAAABAAAAAJCAIAAAC0SDtlAAAAFElEQVR42mM4oaFBEmIY1TAoNAAADHGdgXhg4zAAAAAASUVORK5CYII=";

		static readonly Dictionary<string, MethodInfo> s_routes = FindRoutes();

		readonly HttpListener m_listener = new HttpListener();
		readonly object m_lock = new object();
		readonly Crypt m_crypt = new Crypt(SecureKey);

		public readonly GameServerSettings Settings;
		public readonly ServerState State;
		public readonly GameTables Tables;
		public int Port { get; private set; }
		/// <summary>The client's base URL, e.g. http://127.0.0.1:8787/vegas/ (GAME_SERVER_URL).</summary>
		public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/vegas/"; } }
		/// <summary>Unix seconds of "now": the real time at the device's first request, plus the device's
		/// own (simulated) time since then, which each request sends as X-Device-Time; a test may replace it.</summary>
		public Func<long> Clock;
		double m_deviceTime = -1, m_deviceAnchor;
		long m_realAnchor;
		bool m_stopped;

		long DeviceClock()
		{
			if (m_deviceTime < 0) return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			return m_realAnchor + (long)(m_deviceTime - m_deviceAnchor);
		}

		void SetDeviceTime(string header)
		{
			if (!double.TryParse(header, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double t)) return;
			lock (m_lock)
			{
				// A device that starts again (its clock went back) is anchored anew, at the time already reached.
				if (m_deviceTime < 0 || t < m_deviceTime) { m_realAnchor = Math.Max(DeviceClock(), DateTimeOffset.UtcNow.ToUnixTimeSeconds()); m_deviceAnchor = t; }
				m_deviceTime = t;
			}
		}
		/// <summary>While true every request fails at the HTTP level (the client's network-error path).</summary>
		public volatile bool RefuseRequests;

		/// <summary>ServerProcess's private SECURE_KEY, read from the game assembly.</summary>
		static string SecureKey
		{
			get { return (string)typeof(ServerProcess).GetField("SECURE_KEY", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
		}

		/// <summary>A static number of the game (GameDefine or another class, by reflection), or the fallback when it has none.</summary>
		public static int GameConstant(string name, int fallback, string className = "GameDefine")
		{
			Type type = typeof(ServerProcess).Assembly.GetType(className);
			if (type == null) return fallback;
			FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
			if (field != null) return Convert.ToInt32(field.GetValue(null));
			PropertyInfo prop = type.GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
			return prop != null ? Convert.ToInt32(prop.GetValue(null)) : fallback;
		}

		GameServerHost(GameServerSettings settings)
		{
			Clock = DeviceClock;
			Settings = settings ?? new GameServerSettings();
			Settings.DataDir ??= Environment.GetEnvironmentVariable("GAME_DATA_DIR");
			Tables = new GameTables(Settings.ResourcesDir);
			State = new ServerState(this);
		}

		/// <summary>Starts serving on 127.0.0.1:port (0 picks a free port). See BaseUrl.</summary>
		public static GameServerHost Start(int port, GameServerSettings settings = null)
		{
			var host = new GameServerHost(settings);
			for (int attempt = 0; ; attempt++)
			{
				host.Port = port != 0 ? port : FreePort();
				host.m_listener.Prefixes.Clear();
				host.m_listener.Prefixes.Add("http://127.0.0.1:" + host.Port + "/");
				try { host.m_listener.Start(); break; }
				catch (HttpListenerException) { if (port != 0 || attempt > 5) throw; }
			}
			var thread = new Thread(host.Serve) { IsBackground = true, Name = "GameServer" };
			thread.Start();
			return host;
		}

		public void Stop()
		{
			lock (m_lock) m_stopped = true;   // no state file is written afterwards
			try { m_listener.Stop(); m_listener.Close(); } catch (ObjectDisposedException) { }
		}

		static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		static Dictionary<string, MethodInfo> FindRoutes()
		{
			var routes = new Dictionary<string, MethodInfo>();
			foreach (Type type in typeof(GameServerHost).Assembly.GetTypes())
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
					foreach (ProtocolAttribute p in method.GetCustomAttributes<ProtocolAttribute>())
						routes.Add(p.Php + " " + p.Type, method);
			return routes;
		}

		void Serve()
		{
			while (m_listener.IsListening)
			{
				HttpListenerContext context;
				try { context = m_listener.GetContext(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Answer(context));
			}
		}

		void Answer(HttpListenerContext context)
		{
			HttpListenerResponse response = context.Response;
			try
			{
				string path = context.Request.Url.AbsolutePath;
				SetDeviceTime(context.Request.Headers["X-Device-Time"]);
				if (RefuseRequests)
				{
					response.StatusCode = 503;
				}
				else if (path.EndsWith(".png"))
				{
					byte[] png = Convert.FromBase64String(NoticeImage);
					response.ContentType = "image/png";
					response.OutputStream.Write(png, 0, png.Length);
				}
				else if (path.EndsWith(".php"))
				{
					string body;
					using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
					string php = path.Substring(path.LastIndexOf('/') + 1);
					string baseUrl = "http://127.0.0.1:" + Port + path.Substring(0, path.LastIndexOf('/') + 1);
					byte[] bytes = Encoding.UTF8.GetBytes(m_crypt.AESEncrypt256(Handle(php, m_crypt.AESDecrypt256(body), baseUrl)));
					response.ContentType = "text/plain";
					response.OutputStream.Write(bytes, 0, bytes.Length);
				}
				else
				{
					response.StatusCode = 404;
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("#GameServer " + context.Request.Url.AbsolutePath + ": " + e);
				response.StatusCode = 500;
			}
			try { response.Close(); } catch (Exception) { }
		}

		/// <summary>Answers one decrypted request; returns the envelope JSON (before encryption).</summary>
		string Handle(string php, string json, string baseUrl)
		{
			lock (m_lock)
			{
				var call = new Call { Server = this, Request = JsonMapper.ToObject(json), Now = Clock(), BaseUrl = baseUrl };
				string type = Call.Str(call.Request, "type");
				JsonData envelope = Json.Obj();
				MethodInfo method;
				try
				{
					if (!s_routes.TryGetValue(php + " " + type, out method))
						throw new ProtocolError("404", "no protocol " + php + " type " + type);
					JsonData data = (JsonData)method.Invoke(null, new object[] { call });
					envelope["code"] = "100";
					if (data != null) envelope["data"] = data;
				}
				catch (TargetInvocationException e) when (e.InnerException is ProtocolError)
				{
					SetError(envelope, (ProtocolError)e.InnerException);
				}
				catch (ProtocolError e)
				{
					SetError(envelope, e);
				}
				envelope["serverTime"] = (int)call.Now;
				if (!m_stopped) State.Save();
				if (Settings.Log) Console.WriteLine("#GameServer " + php + " " + type + " -> " + (string)envelope["code"]);
				return envelope.ToJson();
			}
		}

		static void SetError(JsonData envelope, ProtocolError e)
		{
			envelope["code"] = e.Code;
			envelope["comment"] = e.Message;
		}
	}
}
