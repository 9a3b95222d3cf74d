// Stand-in for the Unity player: starts the game-server stand-in (GameServer.dll beside this program, when
// it is there, as a child process), opens the first scene (one GameObject holding InitManager), runs frames
// at real time, 30 a second, and reads commands from stdin, one a line:
//   click NAME-OR-PATH   type PATH TEXT   drag PATH X Y   screen   wait FRAMES   quit
// A path segment NAME#N names the N-th (from 0) active one of like-named siblings, such as the items of a list.
// A "click" reaches only an object whose collider is there and enabled; else it says why it took none.
// "drag" drags the scroll view that holds PATH by X, Y pixels as a finger does, 20 a frame (Y up: a positive Y
// brings a vertical list's later rows into view), then lets go. "quit" saves the prefs, as Unity does.
// "screen" prints the active UI objects as the stand-in renderer: labels, sprites, inputs and buttons.
// Commands run between frames and clicks land in the next frame, so "wait" before looking at the result.
// The engine's log goes to stderr; screen output and command replies to stdout. --no-server skips the server.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using UnityEngine;

public static class Program
{
	static readonly BlockingCollection<string> commands = new BlockingCollection<string>();

	public static int Main(string[] args)
	{
		Process server = args.Contains("--no-server") ? null : StartServer();
		try
		{
			Type initManager = Type.GetType("InitManager, Assembly-CSharp");
			if (initManager == null)
			{
				Console.WriteLine("InitManager is not in the game assembly");
				return 1;
			}
			new GameObject("Main").AddComponent(initManager);
			new Thread(ReadCommands) { IsBackground = true }.Start();
			Run();
			return 0;
		}
		finally
		{
			if (server != null && !server.HasExited) server.Kill(true);
		}
	}

	static void ReadCommands()
	{
		string line;
		while ((line = Console.In.ReadLine()) != null)
			if (line.Trim().Length > 0) commands.Add(line.Trim());
		commands.Add("quit");
	}

	static void Run()
	{
		var clock = Stopwatch.StartNew();
		int waitFrames = 0;
		while (!EngineLoop.quitRequested)
		{
			if (waitFrames == 0 && commands.TryTake(out string line))
			{
				if (!Execute(line, ref waitFrames)) return;
				continue;
			}
			EngineLoop.RunFrame();
			if (waitFrames > 0) waitFrames--;
			int ahead = (int)(EngineLoop.frameCount * EngineLoop.deltaStep * 1000 - clock.ElapsedMilliseconds);
			if (ahead > 0) Thread.Sleep(ahead);
		}
	}

	static bool Execute(string line, ref int waitFrames)
	{
		string[] parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		GameObject target = parts.Length > 1 ? EngineLoop.Find(parts[1]) : null;
		switch (parts[0])
		{
			case "quit":
				Application.Quit();
				return false;
			case "screen":
				PrintScreen();
				break;
			case "wait":
				waitFrames = parts.Length > 1 && int.TryParse(parts[1], out int n) ? Math.Max(n, 0) : 1;
				break;
			case "click":
			case "type":
				if (target == null) Console.WriteLine("no active object " + (parts.Length > 1 ? parts[1] : ""));
				else if (parts[0] == "click" && target.GetComponent<Collider>() == null) Console.WriteLine(parts[1] + " has no collider: it takes no click");
				else if (parts[0] == "click" && !target.GetComponent<Collider>().enabled) Console.WriteLine(parts[1] + " is disabled (its collider is off): the click is refused");
				else EngineLoop.input.Enqueue(new InputEvent { kind = parts[0], target = target, text = parts.Length > 2 ? parts[2] : "" });
				break;
			case "drag":
				string[] by = (parts.Length > 2 ? parts[2] : "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (target == null) Console.WriteLine("no active object " + (parts.Length > 1 ? parts[1] : ""));
				else if (by.Length == 2 && float.TryParse(by[0], out float x) && float.TryParse(by[1], out float y))
					EngineLoop.input.Enqueue(new InputEvent { kind = "drag", target = target, delta = new Vector2(x, y) });
				else Console.WriteLine("drag PATH X Y");
				break;
			default:
				Console.WriteLine("commands: click NAME-OR-PATH | type PATH TEXT | drag PATH X Y | screen | wait FRAMES | quit");
				break;
		}
		return true;
	}

	static void PrintScreen()
	{
		var text = new StringBuilder();
		foreach (GameObject root in EngineLoop.Roots)
		{
			if (!root.activeInHierarchy) continue;
			var lines = new StringBuilder();
			foreach (Transform t in root.GetComponentsInChildren<Transform>())
			{
				if (t == root.transform) continue;
				string path = PathOf(t, root.transform);
				if (t.parent == root.transform && t.GetComponents<MonoBehaviour>().Any(IsUIManager))
					lines.AppendLine("window " + t.name);
				UILabel label = t.GetComponent<UILabel>();
				UIInput input = t.GetComponent<UIInput>();
				UISprite sprite = t.GetComponent<UISprite>();
				if (input != null) lines.AppendLine("  input " + path + ": " + input.value);
				else if (label != null && !string.IsNullOrEmpty(label.text)) lines.AppendLine("  label " + path + ": " + label.text);
				if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) lines.AppendLine("  sprite " + path + ": " + sprite.spriteName);
				if (t.GetComponents<MonoBehaviour>().Any(c => c is UIButton || c.GetType().Name == "UIEvent" || c.GetType().Name == "OnClickWrapper"))
					lines.AppendLine("  button " + path + ButtonCaption(t));
			}
			if (lines.Length > 0) text.Append("== " + root.name + "\n" + lines);
		}
		Console.Write(text.Length > 0 ? text.ToString() : "(nothing on screen)\n");
		Console.Out.Flush();
	}

	static bool IsUIManager(MonoBehaviour c)
	{
		for (Type t = c.GetType(); t != null; t = t.BaseType)
			if (t.Name == "UIManager") return true;
		return false;
	}

	static string ButtonCaption(Transform t)
	{
		UILabel label = t.GetComponentInChildren<UILabel>();
		return label != null && label.transform != t && !string.IsNullOrEmpty(label.text) ? " [" + label.text + "]" : "";
	}

	static string PathOf(Transform t, Transform root)
	{
		string path = t.name;
		for (Transform p = t.parent; p != null && p != root; p = p.parent) path = p.name + "/" + path;
		return path;
	}

	static Process StartServer()
	{
		string dll = Path.Combine(AppContext.BaseDirectory, "GameServer.dll");
		if (!File.Exists(dll)) return null;
		var info = new ProcessStartInfo("dotnet", "\"" + dll + "\"") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		Process server = Process.Start(info);
		server.OutputDataReceived += (s, e) => { if (e.Data != null) Console.Error.WriteLine("[server] " + e.Data); };
		server.ErrorDataReceived += (s, e) => { if (e.Data != null) Console.Error.WriteLine("[server] " + e.Data); };
		server.BeginOutputReadLine();
		server.BeginErrorReadLine();
		WaitForPort(new Uri(LoginURL()).Port);
		return server;
	}

	static string LoginURL()
	{
		using var config = JsonDocument.Parse(File.ReadAllText(Path.Combine(UnityEngine.Resources.root, "config.json")));
		return config.RootElement.GetProperty("LoginURL").GetString();
	}

	static void WaitForPort(int port)
	{
		for (int i = 0; i < 100; i++)
		{
			try
			{
				using var client = new TcpClient("127.0.0.1", port);
				return;
			}
			catch (SocketException)
			{
				Thread.Sleep(100);
			}
		}
		Console.Error.WriteLine("the game server did not open port " + port);
	}
}
