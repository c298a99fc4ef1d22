// Stand-in for the game's servers: the publisher's passport service, httpService.do, whose posted
// field "action" names the action (src/Renbemex/SPP.cs posts it with Udid, ClientType, GameName,
// Locale, Origin). Answers {"retcode":0, "data":...} or {"retcode":1, "message":...}.
// A passport, data.puinfo, is {PUID, PSign, PTime, PWSign, UserName}: login.php?do=SppLogin takes
// its PUID and PSign.
using System;
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    public static class PassportActions
    {
        /// data {"serverlist": [{ServerId, ServerName, GSHost}], "CommendServer", "NewServer"}: the
        /// seed's gameServers, each hosted by this server.
        public static JsonObject ServerList(ActionCall call)
        {
            JsonArray list = new JsonArray();
            foreach (JsonNode server in call.State.List("gameServers"))
                list.Add(new JsonObject
                {
                    ["ServerId"] = Json.Str(server.AsObject(), "ServerId"),
                    ["ServerName"] = Json.Str(server.AsObject(), "ServerName"),
                    ["GSHost"] = call.Host
                });
            return Ok(new JsonObject
            {
                ["serverlist"] = list,
                ["CommendServer"] = Json.Str(call.State.Find("gameServers", "Commend", "1"), "ServerId"),
                ["NewServer"] = Json.Str(call.State.Find("gameServers", "New", "1"), "ServerId")
            });
        }

        /// The account of Udid logs in. A new Udid gets an account (and its game player, no nick) and
        /// data null: the client logs in again a little later.
        public static JsonObject UdidLogin(ActionCall call)
        {
            string udid = call.Field("Udid");
            if (udid.Length == 0)
                return Error("Udid is required");
            JsonObject account = call.State.Find("accounts", "Udid", udid);
            if (account == null)
            {
                NewAccount(call, udid, string.Empty, string.Empty);
                return Ok(null);
            }
            return Ok(new JsonObject { ["puinfo"] = PassportOf(account) });
        }

        /// Fields UserName (a mail), Password, ServerId: a new account and its game player (no nick).
        public static JsonObject Register(ActionCall call)
        {
            string name = call.Field("UserName"), password = call.Field("Password");
            if (name.Length == 0 || password.Length == 0)
                return Error("UserName and Password are required");
            if (call.State.Find("accounts", "UserName", name) != null)
                return Error("This account is already registered.");
            JsonObject account = NewAccount(call, string.Empty, name, password);
            return Ok(new JsonObject { ["puinfo"] = PassportOf(account) });
        }

        /// Field UserName: a known account is mailed its password (retcode 0, no data).
        public static JsonObject FindPassword(ActionCall call)
        {
            if (call.State.Find("accounts", "UserName", call.Field("UserName")) == null)
                return Error("No account with this name.");
            return Ok(null);
        }

        private static JsonObject NewAccount(ActionCall call, string udid, string name, string password)
        {
            JsonObject player = call.State.NewPlayer();
            player["UserName"] = name;
            string puid = call.State.NextId("accounts", "PUID", 900001);
            JsonObject account = new JsonObject
            {
                ["PUID"] = puid,
                ["PSign"] = "spp-sign-" + puid,
                ["UserName"] = name,
                ["Password"] = password,
                ["Udid"] = udid,
                ["Uid"] = Json.Str(player, "Uid")
            };
            call.State.List("accounts").Add(account);
            return account;
        }

        private static JsonObject PassportOf(JsonObject account)
        {
            return new JsonObject
            {
                ["PUID"] = Json.Str(account, "PUID"),
                ["PSign"] = Json.Str(account, "PSign"),
                ["PTime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(),
                ["PWSign"] = "spp-pwsign-" + Json.Str(account, "PUID"),
                ["UserName"] = Json.Str(account, "UserName")
            };
        }

        private static JsonObject Ok(JsonNode data)
        {
            return new JsonObject { ["retcode"] = 0, ["data"] = data };
        }

        private static JsonObject Error(string message)
        {
            return new JsonObject { ["retcode"] = 1, ["message"] = message };
        }
    }
}
