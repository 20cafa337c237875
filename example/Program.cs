/*
 * Main chooses the game server: the --server URL if given, otherwise a local GameServer.Server
 * started with --version (default the app version) and --data, and points Host at it. Redirected
 * input runs Piped, a terminal runs Interactive. Afterwards Quit is sent unless the last handled
 * line was quit, and any local server is stopped.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

// The start: the game server stand-in in-process (unless --server names one), the scenes, and typed lines.
// Piped lines run on simulated time (Host.Step seconds after each line); at a terminal time is real.
static class Program
{
	static void Main(string[] args)
	{
		string server = Option(args, "--server"), version = Option(args, "--version") ?? TanksMP.NetworkManagerCustom.appVersion;
		GameServer.Server local = server == null ? GameServer.Server.Start(0, version, Option(args, "--data")) : null;
		Host.Setup(server ?? local.Url);
		Console.WriteLine("Game server: " + Host.ServerUrl);

		if (Console.IsInputRedirected)
			Piped();
		else
			Interactive();

		if (!quitSent)
			EngineHost.Quit();
		local?.Stop();
	}

	static bool quitSent;

	static void Piped()
	{
		EngineHost.Run(Host.Step);
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			Print(Host.Run(line));
			// Reassigned on every line, so only the most recent line counts.
			quitSent = line.Trim() == "quit";
		}
	}

	static void Interactive()
	{
		ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
		bool ended = false;
		// A background thread blocks on ReadLine so the frame loop never waits for input; ended
		// marks the end of input.
		new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Enqueue(l); ended = true; }) { IsBackground = true }.Start();
		Stopwatch clock = Stopwatch.StartNew();
		double last = 0;
		while (!EngineHost.QuitRequested)
		{
			while (lines.TryDequeue(out string line))
			{
				Print(Host.Apply(line));
				quitSent = line.Trim() == "quit";
			}
			if (ended && lines.IsEmpty)
				break;
			double now = clock.Elapsed.TotalSeconds;
			// The frame step is capped at 0.1 s: a 0.5 s stall runs as one 0.1 s frame.
			EngineHost.Frame((float)Math.Min(now - last, 0.1));
			last = now;
			Thread.Sleep(16);
		}
	}

	static void Print(string output)
	{
		if (!string.IsNullOrEmpty(output))
			Console.WriteLine(output);
	}

	static string Option(string[] args, string name)
	{
		int i = Array.IndexOf(args, name);
		// The value must follow the flag; a flag given last, or absent, yields null.
		return i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
	}
}
