// Stand-in for the game's servers: user.php, the logged-in player's user info.
// GetUserinfo (&OpenCardChip=1 and the form field hallOpen change nothing here) answers data with
// the keys src/UserInfo.cs reads: Uid, UserName, NickName, InviteCode (text); Sex, Level, Coins,
// Cash, Ticket, LeaderShip, CardResidueDay, FriendApplyNum, SalaryCount, NewEmail,
// hadDailyChargedNum, hadCharged, hadDailyCharged, Boss (integers, the last three 0/1);
// FreshStep {"<guide id>": step}. Values come from the player's seed record, 0 or "" when absent.
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class UserActions
    {
        private static readonly string[] TextFields = { "Uid", "UserName", "NickName", "InviteCode" };

        private static readonly string[] IntFields =
        {
            "Sex", "Level", "Coins", "Cash", "Ticket", "LeaderShip", "CardResidueDay", "FriendApplyNum",
            "SalaryCount", "NewEmail", "hadDailyChargedNum", "hadCharged", "hadDailyCharged", "Boss"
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
            info["FreshStep"] = player["FreshStep"] != null ? player["FreshStep"].DeepClone() : new JsonObject();
            return Answer.Ok(info);
        }
    }
}
