// Stand-in for the game's servers: what the main screen asks after login.
// activity.php ActivityInfo: data, the seed's activities [{Id, Name}].
// shop.php GetWelfare: data {PayWelfare: [{Id, Get}], LevelWelfare: [{Level, Get?}]}, the player's
//   welfare (a level welfare without Get is not taken yet).
// freecard.php CheckStatus: data {"2": 0|1, "3": 0|1}, per goods with a free draw, 0 when the
//   player's is due (ShopActions.FreeIn).
// onlineReward.php GetCurStatus: data {actStatus: {status, time}, Award}: status 1 and the player's
//   OnlineReward with the seconds until it can be taken (OnlineRewardTime, counted down from the
//   server's start), or status 0 for a player without one.
// thieves.php GetThieves, card.php GetCardGroup and GetUserCards, rune.php GetUserRunes: the player's
//   Thieves, CardGroup, Cards and Runes.
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    public static class MainActions
    {
        public static JsonObject ActivityInfo(ActionCall call)
        {
            if (call.Player == null)
                return Answer.NotLoggedIn();
            return Answer.Ok(call.State.List("activities").DeepClone());
        }

        public static JsonObject GetWelfare(ActionCall call)
        {
            JsonObject player = call.Player;
            if (player == null)
                return Answer.NotLoggedIn();
            return Answer.Ok(player["Welfare"] != null ? player["Welfare"].DeepClone()
                : new JsonObject { ["PayWelfare"] = new JsonArray(), ["LevelWelfare"] = new JsonArray() });
        }

        public static JsonObject CheckFreeCard(ActionCall call)
        {
            JsonObject player = call.Player;
            if (player == null)
                return Answer.NotLoggedIn();
            JsonObject status = new JsonObject();
            foreach (JsonNode goods in call.State.List("goods"))
            {
                int freeIn = ShopActions.FreeIn(call, player, goods.AsObject());
                if (freeIn >= 0)
                    status[Json.Str(goods.AsObject(), "GoodsId")] = freeIn == 0 ? 0 : 1;
            }
            return Answer.Ok(status);
        }

        public static JsonObject OnlineReward(ActionCall call)
        {
            JsonObject player = call.Player;
            if (player == null)
                return Answer.NotLoggedIn();
            return Answer.Ok(new JsonObject
            {
                ["actStatus"] = new JsonObject
                {
                    ["status"] = Json.Str(player, "OnlineReward").Length > 0 ? 1 : 0,
                    ["time"] = System.Math.Max(0, Json.Int(player, "OnlineRewardTime") - call.State.Seconds)
                },
                ["Award"] = Json.Str(player, "OnlineReward")
            });
        }
    }
}
