// Stand-in for the game's servers: rune.php, the player's runes.
// GetUserRuneIds answers data {"RuneIds": [id, ...]} (src/Menu_Runes.cs reads it): the ids of the
// player's seeded Runes, an empty list when they have none.
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    public static class RuneActions
    {
        public static JsonObject GetUserRuneIds(ActionCall call)
        {
            JsonObject player = call.Player;
            if (player == null)
                return Answer.NotLoggedIn();
            return Answer.Ok(new JsonObject { ["RuneIds"] = player["Runes"] != null ? player["Runes"].DeepClone() : new JsonArray() });
        }
    }
}
