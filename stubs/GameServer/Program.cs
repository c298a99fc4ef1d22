// Stand-in for the game's servers: the command-line entry.
// dotnet run --project stubs/GameServer -- --urls http://127.0.0.1:8090 [--chat-port 8091]
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;

namespace ServerStandIn
{
    public static class Program
    {
        public const string DefaultUrl = "http://127.0.0.1:8090";

        public static void Main(string[] args)
        {
            string url = DefaultUrl;
            int chatPort = 0;
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--urls")
                    url = args[i + 1];
                else if (args[i] == "--chat-port")
                    chatPort = int.Parse(args[i + 1]);

            WebApplication app = StandInServer.Start(url);
            Console.WriteLine("stand-in game server listening on " + StandInServer.Address(app));
            if (chatPort > 0)
                Console.WriteLine("stand-in chat server listening on 127.0.0.1:" + ChatServer.Start(chatPort).Port);
            app.WaitForShutdown();
        }
    }
}
