// Stand-in for the game's server (not rebuilt): answers the client's protobuf commands over HTTP on
// 127.0.0.1, reading the command name from the request header "cmd", from a small in-memory player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using ProtoBuf;

public sealed partial class GameServer
{
	[AttributeUsage(AttributeTargets.Method)]
	sealed class CmdAttribute : Attribute
	{
		public readonly string[] names;
		public CmdAttribute(params string[] names) { this.names = names; }
	}

	sealed class Rejection : Exception
	{
		public Rejection(string reason) : base(reason) { }
	}

	readonly Dictionary<string, MethodInfo> commands = new Dictionary<string, MethodInfo>();
	HttpListener listener;
	readonly string[] zoneNames = { "zone1", "zone2" };
	string requestZone;

	public int Port { get; private set; }
	public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }

	public GameServer()
	{
		foreach (var m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
			foreach (var name in m.GetCustomAttribute<CmdAttribute>()?.names ?? new string[0])
				commands[name] = m;
	}

	public static int ConfigPort()
	{
		var path = Path.Combine(AppContext.BaseDirectory, "Resources", "config.json");
		if (!File.Exists(path))
			return 18080;
		using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
			return doc.RootElement.TryGetProperty("LoginURL", out var url) ? new Uri(url.GetString()).Port : 18080;
	}

	// A cell of the game's own tables (Resources/tables/resRoot.json beside the assembly), or "" if there is none.
	static string TableValue(string table, string key, string column)
	{
		var path = Path.Combine(AppContext.BaseDirectory, "Resources", "tables", "resRoot.json");
		if (!File.Exists(path))
			return "";
		using (var doc = JsonDocument.Parse(File.ReadAllText(path), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }))
		{
			var files = doc.RootElement.GetProperty("Files").EnumerateArray().Select(f => f.GetString()).ToList();
			int index = files.IndexOf(table);
			if (index < 0)
				return "";
			var items = doc.RootElement.GetProperty("resFiles")[index].GetProperty("Items").EnumerateArray().ToList();
			int row = items[0].GetProperty("columns").EnumerateArray().Select(c => c.GetString()).ToList().IndexOf(key);
			var col = items.FirstOrDefault(i => i.GetProperty("Key").GetString() == column);
			return row < 0 || col.ValueKind == JsonValueKind.Undefined ? "" : col.GetProperty("columns")[row].GetString();
		}
	}

	// A general as a new player or a recruit gets it, armed as the game's startAni table arms it, with the fight its values give.
	static WuJiangBase NewGeneral(string name)
	{
		int.TryParse(TableValue("startAni", name, "weaponHandType"), out int hand);
		WuJiangBase wj = Fill(new WuJiangBase { name = name, star = 1, level = 1, isWuJiang = true, weapon = TableValue("startAni", name, "weapon"),
			assistWeapon = TableValue("startAni", name, "assistWeapon"), weaponHandType = hand });
		wj.fight = Attr(wj, wj.star).fight;
		return wj;
	}

	// Run on its own (the player starts it so): serves until its standard input closes, keeping its players in
	// players.json beside it.
	public static void Main(string[] args)
	{
		var server = new GameServer { PlayersFile = Path.Combine(AppContext.BaseDirectory, "players.json") };
		server.Start(args.Length > 0 ? int.Parse(args[0]) : ConfigPort());
		Console.WriteLine("GameServer listening on " + server.BaseUrl);
		Console.In.ReadToEnd();
		server.Stop();
	}

	public void Start()
	{
		Start(ConfigPort());
	}

	public void Start(int port)
	{
		LoadPlayers();
		Port = port;
		listener = new HttpListener();
		listener.Prefixes.Add(BaseUrl);
		listener.Start();
		Task.Run(() => Serve(listener));
	}

	public void Stop()
	{
		if (listener != null)
			listener.Close();
		listener = null;
	}

	async Task Serve(HttpListener l)
	{
		while (l.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = await l.GetContextAsync(); }
			catch (Exception) { return; }
			lock (commands)
			{
				Answer(ctx);
				SavePlayers();
			}
		}
	}

	void Answer(HttpListenerContext ctx)
	{
		var http = ctx.Response;
		try
		{
			string cmd = ctx.Request.Headers["cmd"];
			if (cmd == null && ServePackage(ctx))
				return;
			MethodInfo handler;
			if (cmd == null || !commands.TryGetValue(cmd, out handler))
			{
				http.StatusCode = 404;
				http.StatusDescription = "Unknown command";
				return;
			}
			var body = new MemoryStream();
			ctx.Request.InputStream.CopyTo(body);
			string[] segments = ctx.Request.Url.AbsolutePath.Trim('/').Split('/');
			requestZone = zoneNames.Contains(segments[0]) ? segments[0] : null;
			bool pathB = segments[segments.Length - 1] != "server.do";
			Type reqType = handler.GetParameters()[0].ParameterType;
			byte[] bytes = body.ToArray();
			Undo(ref bytes, cmd, pathB);
			object req = Serializer.NonGeneric.Deserialize(reqType, new MemoryStream(bytes)) ?? Activator.CreateInstance(reqType);
			object resp;
			try { resp = handler.Invoke(this, new[] { req }); }
			catch (TargetInvocationException e) when (e.InnerException is Rejection)
			{
				resp = Rejected(handler.ReturnType, e.InnerException.Message);
				if (resp == null)
				{
					http.StatusCode = 403;
					http.StatusDescription = e.InnerException.Message;
					return;
				}
			}
			var ms = new MemoryStream();
			Serializer.NonGeneric.Serialize(ms, resp);
			bytes = ms.ToArray();
			if (bytes.Length == 0)
				bytes = emptyMessage;
			Encode(ref bytes, pathB);
			http.ContentType = "application/octet-stream";
			http.OutputStream.Write(bytes, 0, bytes.Length);
		}
		catch (Exception e)
		{
			Console.Error.WriteLine("GameServer: " + e);
			http.StatusCode = 500;
		}
		finally
		{
			http.Close();
		}
	}

	// An unknown field (2047, varint 0) that protobuf skips: the client takes an empty body for no answer.
	static readonly byte[] emptyMessage = { 0xF8, 0x7F, 0 };

	partial void Undo(ref byte[] body, string cmd, bool pathB);
	partial void Encode(ref byte[] body, bool pathB);

	// A rejection in the response type's own terms: success = false and its reason, where it has them.
	static object Rejected(Type type, string reason)
	{
		FieldInfo success = type.GetField("success");
		if (success == null || success.FieldType != typeof(bool))
			return null;
		object resp = Fill(Activator.CreateInstance(type));
		success.SetValue(resp, false);
		type.GetField("reason")?.SetValue(resp, reason);
		return resp;
	}

	static T Rejected<T>(string reason)
	{
		object resp = Rejected(typeof(T), reason);
		if (resp == null)
			Reject(reason);
		return (T)resp;
	}

	static void Reject(string reason)
	{
		throw new Rejection(reason);
	}

	// Gives every unset message, list and string member a value, so the client finds the parts it reads.
	static T Fill<T>(T msg)
	{
		Fill(msg, 0);
		return msg;
	}

	static void Fill(object msg, int depth)
	{
		foreach (var f in msg.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (f.GetValue(msg) != null || f.GetCustomAttribute<ProtoMemberAttribute>() == null)
				continue;
			Type t = f.FieldType;
			if (t == typeof(string))
				f.SetValue(msg, "");
			else if (t.IsArray)
				f.SetValue(msg, Array.CreateInstance(t.GetElementType(), 0));
			else if (typeof(IList).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
				f.SetValue(msg, Activator.CreateInstance(t));
			else if (depth < 3 && t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null && t.GetCustomAttribute<ProtoContractAttribute>() != null)
			{
				object part = Activator.CreateInstance(t);
				Fill(part, depth + 1);
				f.SetValue(msg, part);
			}
		}
	}
}
