// Stand-in for the game's HTTP backend: command line start of the server stand-in.
using System;
using System.Threading;

namespace GameServer
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port = 8080;
            string version = "1.09", data = null;
            for (int i = 0; i < args.Length; i += 2)
            {
                switch (i + 1 < args.Length ? args[i] : "")
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--version": version = args[i + 1]; break;
                    case "--data": data = args[i + 1]; break;
                    default: Console.Error.WriteLine("usage: GameServer [--port N] [--version V] [--data FILE]"); return 2;
                }
            }
            Server server = Server.Start(port, version, data);
            Console.WriteLine("game server at " + server.Url + " version " + version + (data != null ? " data " + data : ""));
            ManualResetEvent done = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            new Thread(() => { while (Console.In.ReadLine() != null) { } done.Set(); }) { IsBackground = true }.Start();
            done.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
