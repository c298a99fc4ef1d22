// Stand-in for the game's servers: user.php, the logged-in player's user info.
// GetUserinfo (&OpenCardChip=1 and the form field hallOpen change nothing here) answers data with
// the keys src/UserInfo.cs reads: Uid, UserName, NickName, InviteCode (text); Sex, Level, Coins,
// Cash, Ticket, LeaderShip, CardResidueDay, FriendApplyNum, SalaryCount, NewEmail,
// hadDailyChargedNum, hadCharged, hadDailyCharged, Boss (integers, the last three 0/1);
// FreshStep {"<guide id>": step}. Values come from the player's seed record, 0 or "" when absent;
// NewEmail counts the player's unread tickets.
// EditFresh (FreshStep "<guide id>_<step>") keeps the tutorial step that GetUserinfo then answers;
// EditLostPoint (LostPoint) keeps the tutorial's last point; GetBackGround answers the player's
// background (BackGround, 0 when none).
using System.Linq;
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    public static class UserActions
    {
        private static readonly string[] TextFields = { "Uid", "UserName", "NickName", "InviteCode" };

        private static readonly string[] IntFields =
        {
            "Sex", "Level", "Coins", "Cash", "Ticket", "LeaderShip", "CardResidueDay", "FriendApplyNum",
            "SalaryCount", "hadDailyChargedNum", "hadCharged", "hadDailyCharged", "Boss"
        };

        public static JsonObject GetUserinfo(ActionCall call)
        {
            JsonObject player = call.Player;
            if (player == null)
                return Answer.NotLoggedIn();

            JsonObject info = new JsonObject();
            foreach (string key in TextFields)
                info[key] = Json.Str(player, key);
            foreach (string key in IntFields)
                info[key] = Json.Int(player, key);
            info["NewEmail"] = TicketActions.Tickets(call, player).Count(t => Json.Str(t, "Status") == "0");
            info["FreshStep"] = player["FreshStep"] != null ? player["FreshStep"].DeepClone() : new JsonObject();
            return Answer.Ok(info);
        }

        public static JsonObject EditFresh(ActionCall call)
        {
            JsonObject player = call.Player;
            if (player == null)
                return Answer.NotLoggedIn();
            string[] fresh = call.Field("FreshStep").Split('_');
            int step;
            if (fresh.Length != 2 || !int.TryParse(fresh[1], out step))
                return Answer.Error("bad FreshStep");
            if (player["FreshStep"] == null)
                player["FreshStep"] = new JsonObject();
            player["FreshStep"][fresh[0]] = step;
            return Answer.Ok(new JsonObject());
        }

        public static JsonObject EditLostPoint(ActionCall call)
        {
            JsonObject player = call.Player;
            if (player == null)
                return Answer.NotLoggedIn();
            int point;
            int.TryParse(call.Field("LostPoint"), out point);
            player["LostPoint"] = point;
            return Answer.Ok(new JsonObject());
        }

        public static JsonObject GetBackGround(ActionCall call)
        {
            JsonObject player = call.Player;
            if (player == null)
                return Answer.NotLoggedIn();
            return Answer.Ok(new JsonObject { ["BackGround"] = Json.Int(player, "BackGround") });
        }

        /// The player's seed field (a list or object) as the data: cards, card group, runes, thieves.
        public static JsonObject PlayerField(ActionCall call, string field)
        {
            JsonObject player = call.Player;
            if (player == null)
                return Answer.NotLoggedIn();
            return Answer.Ok(player[field] != null ? player[field].DeepClone() : new JsonArray());
        }
    }
}
