// Stand-in for the game's servers: mpassport.php, the master login of the channel SDKs (src/Master.cs).
// Plogin answers data {"uinfo", "list", "current", "new"}: uinfo {Plat, Uin, UserName, Uid (the
// master uid), Timestamp, Sign, Ppsign} is the passport the client keeps; list the game servers
// {GS_ID, GS_NAME, GS_IP}, each hosted by this server; current the account's server, or the
// commended one; new true while the account has picked no server. Pselect records the pick.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    public static class MasterActions
    {
        /// The fields of src/Master.cs Login that name the channel's user, in this order, and else
        /// those of its login token or session.
        private static readonly string[] LoginFields =
        {
            "uid", "loginUin", "loginUid", "openid", "mid", "userid", "loginId", "username", "uname", "name",
            "token", "sid", "sessionId", "sessionid", "tokenKey", "token_key", "authorizationCode", "lpsust"
        };

        /// Fields plat and the channel's login: the first of LoginFields posted is the channel
        /// account (Uin), made on its first login. The channel's token is not checked.
        public static JsonObject Plogin(ActionCall call)
        {
            string plat = call.Field("plat");
            string uin = LoginFields.Select(call.Field).FirstOrDefault(value => value.Length > 0) ?? string.Empty;
            if (plat.Length == 0 || uin.Length == 0)
                return Answer.Error("plat and the channel login are required");
            JsonObject account = call.State.Find("masterAccounts", "Plat", plat, "Uin", uin);
            if (account == null)
            {
                account = new JsonObject
                {
                    ["Plat"] = plat,
                    ["Uin"] = uin,
                    ["MUid"] = call.State.NextId("masterAccounts", "MUid", 500001),
                    ["GS_ID"] = string.Empty
                };
                call.State.List("masterAccounts").Add(account);
            }
            string time = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            account["Sign"] = "msign-" + Json.Str(account, "MUid") + "-" + time;

            JsonArray list = new JsonArray();
            JsonObject current = null;
            foreach (JsonNode node in call.State.List("gameServers"))
            {
                JsonObject server = ServerOf(call, node.AsObject());
                list.Add(server);
                if (Json.Str(server, "GS_ID") == Json.Str(account, "GS_ID")
                    || (current == null && Json.Str(node.AsObject(), "Commend") == "1"))
                    current = server;
            }
            return Answer.Ok(new JsonObject
            {
                ["uinfo"] = new JsonObject
                {
                    ["Plat"] = plat,
                    ["Uin"] = uin,
                    ["UserName"] = uin,
                    ["Uid"] = Json.Str(account, "MUid"),
                    ["Timestamp"] = time,
                    ["Sign"] = Json.Str(account, "Sign"),
                    ["Ppsign"] = "ppsign-" + Json.Str(account, "MUid")
                },
                ["list"] = list,
                ["current"] = current?.DeepClone(),
                ["new"] = Json.Str(account, "GS_ID").Length == 0
            });
        }

        /// Fields plat, uin, sign (of the last Plogin), GS_ID: the account's server becomes GS_ID.
        public static JsonObject Pselect(ActionCall call)
        {
            JsonObject account;
            JsonObject error = Check(call, out account);
            if (error != null)
                return error;
            account["GS_ID"] = call.Field("GS_ID");
            return Answer.Ok();
        }

        /// The same fields: whether the passport is good for GS_ID.
        public static JsonObject Pcheck(ActionCall call)
        {
            JsonObject account;
            return Check(call, out account) ?? Answer.Ok();
        }

        private static JsonObject Check(ActionCall call, out JsonObject account)
        {
            account = call.State.Find("masterAccounts", "Plat", call.Field("plat"), "Uin", call.Field("uin"));
            if (account == null || Json.Str(account, "Sign") != call.Field("sign"))
                return Answer.Error("wrong passport");
            if (call.State.Find("gameServers", "ServerId", call.Field("GS_ID")) == null)
                return Answer.Error("no such server");
            return null;
        }

        private static JsonObject ServerOf(ActionCall call, JsonObject server)
        {
            return new JsonObject
            {
                ["GS_ID"] = Json.Str(server, "ServerId"),
                ["GS_NAME"] = Json.Str(server, "ServerName"),
                ["GS_IP"] = call.Host
            };
        }
    }
}
