// Stand-in for the game's servers: the command-line entry.
// dotnet run --project stubs/GameServer -- --urls http://127.0.0.1:8090
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;

namespace GameServer
{
    public static class Program
    {
        public const string DefaultUrl = "http://127.0.0.1:8090";

        public static void Main(string[] args)
        {
            string url = DefaultUrl;
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--urls")
                    url = args[i + 1];

            WebApplication app = StandInServer.Start(url);
            Console.WriteLine("stand-in game server listening on " + StandInServer.Address(app));
            app.WaitForShutdown();
        }
    }
}
