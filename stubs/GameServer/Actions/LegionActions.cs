// Stand-in for the game's servers: legion.php, the player's legion.
// GetUserLegion answers data {"LegionId": int, "LegionName": text} (src/UserLegion.cs reads these):
// the seeded legion whose LegionId is the player's LegionId, or {"LegionId":0, "LegionName":""}
// for a player in none.
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    public static class LegionActions
    {
        public static JsonObject GetUserLegion(ActionCall call)
        {
            JsonObject player = call.Player;
            if (player == null)
                return Answer.NotLoggedIn();

            JsonObject legion = call.State.Find("legions", "LegionId", Json.Int(player, "LegionId").ToString());
            return Answer.Ok(new JsonObject
            {
                ["LegionId"] = legion == null ? 0 : Json.Int(legion, "LegionId"),
                ["LegionName"] = legion == null ? string.Empty : Json.Str(legion, "LegionName")
            });
        }
    }
}
