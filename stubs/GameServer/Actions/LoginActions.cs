// Stand-in for the game's servers: login.php, the game server logins (GameServerLogin). A login
// starts a session (Set-Cookie PHPSESSID) and answers data {"Uid", "isSetNick"}.
// isSetNick is what the client's callers act on: 1 = the player has no nick yet, so the client
// opens SetNickUI (AccountLogin_Register.Flashback); 0 = the player has a nick, the client enters
// the game. A refused login answers {"status":0, "type":2, "message"}: type 2 makes the client drop
// its kept login key.
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    public static class LoginActions
    {
        /// Fields PUID, PSign, PTime, PWSign, Udid, Devicetoken, Origin: the seeded account with this
        /// PUID (the spp passport user id) and PSign; PTime and PWSign are not checked.
        public static JsonObject SppLogin(ActionCall call)
        {
            JsonObject account = call.State.Find("accounts", "PUID", call.Field("PUID"));
            if (account == null || call.Field("PUID").Length == 0)
                return Answer.LoginRefused("unknown PUID");
            if (Json.Str(account, "PSign") != call.Field("PSign"))
                return Answer.LoginRefused("wrong PSign");
            return LogIn(call, call.State.Player(Json.Str(account, "Uid")));
        }

        /// Fields plat, Udid, uin, nick, time, ppsign, Origin, ...: the player of (plat, uin), made
        /// from the seed's newPlayer (no nick, UserName = nick) when there is none. plat, uin and ppsign
        /// must be given; ppsign is not checked further.
        public static JsonObject MpLogin(ActionCall call)
        {
            string plat = call.Field("plat"), uin = call.Field("uin");
            if (plat.Length == 0 || uin.Length == 0 || call.Field("ppsign").Length == 0)
                return Answer.LoginRefused("plat, uin and ppsign are required");
            JsonObject player = call.State.Find("players", "Plat", plat, "Uin", uin);
            if (player == null)
            {
                player = call.State.NewPlayer();
                player["Plat"] = plat;
                player["Uin"] = uin;
                player["UserName"] = call.Field("nick");
            }
            return LogIn(call, player);
        }

        /// Fields Udid, time, UserName, Origin, key, Password, Devicetoken: the seeded account with
        /// this UserName whose Uid is Password (the client sends the passport Uid there) and whose Key
        /// is key.
        public static JsonObject PassportLogin(ActionCall call)
        {
            JsonObject account = call.State.Find("accounts", "UserName", call.Field("UserName"));
            if (account == null || call.Field("UserName").Length == 0)
                return Answer.LoginRefused("unknown UserName");
            if (Json.Str(account, "Uid") != call.Field("Password") || Json.Str(account, "Key") != call.Field("key"))
                return Answer.LoginRefused("wrong Password or key");
            return LogIn(call, call.State.Player(Json.Str(account, "Uid")));
        }

        /// data {"cdnurl"}: where the client's resource updates are (AccountLogin_Register.Flashback).
        public static JsonObject CdnUrl(ActionCall call)
        {
            return Answer.Ok(new JsonObject { ["cdnurl"] = call.Host + "res/" });
        }

        private static JsonObject LogIn(ActionCall call, JsonObject player)
        {
            if (player == null)
                return Answer.LoginRefused("the account has no player");
            call.LogIn(player);
            return Answer.Ok(new JsonObject
            {
                ["Uid"] = Json.Str(player, "Uid"),
                ["isSetNick"] = Json.Str(player, "NickName").Length == 0 ? 1 : 0
            });
        }
    }
}
