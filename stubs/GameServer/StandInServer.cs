// Stand-in for the game's servers: builds and starts the web app, the same way for the command line
// (Program.Main) and for tests that start it in-process.
//   WebApplication app = StandInServer.Start("http://127.0.0.1:0");
//   string url = StandInServer.Address(app);   // "http://127.0.0.1:<port>"
//   StandInServer.Stop(app);
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace ServerStandIn
{
    public static class StandInServer
    {
        public static string DefaultSeedPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "seed.json"); }
        }

        /// Builds the app on url (port 0 picks a free port), loads a fresh state from the seed and starts it.
        public static WebApplication Start(string url, string seedPath = null)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                ContentRootPath = AppContext.BaseDirectory,
                // no file watchers: tests start many of these in one process
                Args = new[] { "--hostBuilder:reloadConfigOnChange=false" }
            });
            builder.WebHost.UseUrls(url);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);

            WebApplication app = builder.Build();
            ServerState state = ServerState.Load(seedPath ?? DefaultSeedPath);
            app.Run(context => Handle(context, state));
            app.Start();
            return app;
        }

        /// The address the app is bound to, with the real port.
        public static string Address(WebApplication app)
        {
            return app.Urls.First();
        }

        public static void Stop(WebApplication app)
        {
            app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)app).Dispose();
        }

        /// `.../online_config.txt` serves the online config; `.../<name>.php?do=<Action>` runs the action
        /// "<name>.php/<Action>" of ActionTable, and `.../<name>.do` the action "<name>.do/<posted action>".
        /// Only the last path segment counts.
        private static async Task Handle(HttpContext context, ServerState state)
        {
            string file = context.Request.Path.Value ?? string.Empty;
            file = file.Substring(file.LastIndexOf('/') + 1);

            if (file == "online_config.txt")
            {
                await JsonReply.Write(context, state.OnlineConfigAnswer());
                return;
            }

            ActionCall call = await ActionCall.Read(context, state);
            string action = file + "/" + (file.EndsWith(".do") ? call.Field("action") : context.Request.Query["do"].ToString());
            Func<ActionCall, System.Text.Json.Nodes.JsonObject> handler;
            if (!(file.EndsWith(".php") || file.EndsWith(".do")) || !ActionTable.Actions.TryGetValue(action, out handler))
            {
                Console.Error.WriteLine("[stand-in server] no action " + action);
                context.Response.StatusCode = 404;
                await JsonReply.Write(context, Answer.Error("no such action: " + action));
                return;
            }

            System.Text.Json.Nodes.JsonObject answer;
            lock (state)
                answer = handler(call);
            call.WriteSessionCookie();
            await JsonReply.Write(context, answer, !ActionTable.Plain.Contains(action));
        }
    }
}
