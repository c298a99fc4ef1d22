// Stand-in for the game's servers: the store's card draws (src/UIStore.cs and
// src/UIStoreContinueBuy.cs call these). A goods of the seed's "goods": GoodsId, Name, Content,
// ExtraContent (text); its price in one of Coins, Cash, Ticket (the others 0); Add, added to the
// price for each time the player bought it; Freetime (the seconds between its free draws, -1 for
// none); Chips, the chips a draw with Chip=1 gives. The player's FreeCard holds, per goods, the
// second of the server's clock (ServerState.Seconds) at which its free draw is due; without one, a
// whole Freetime from the start.
// shop.php GetGoods: data, the goods with the player's Count (times bought, kept in GoodsCount) and
// Freetime, the seconds until the player's free draw (0 when due).
// shop.php Buy (GoodsId, Chip) draws one card, mshop.php Buy (GoodsId, BuyType = 1..10 draws) that
// many: the price of each is taken from the player's coins, cash or tickets, except for a shop.php
// draw whose free draw is due, which starts its time again; data "id_id_..." (ids of
// the card table, Resources/Data/card.txt), and "chips" "id_..." at the top level when there are
// chips. The cards and chips join the player's Cards and Chips. Errors: "no such goods", "bad
// BuyType", and "nomorecoin" / "nomoregamecoin" / "no_magicCard" when the coins, cash or tickets
// are too few.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    public static class ShopActions
    {
        private static readonly string[] TextFields = { "GoodsId", "Name", "Content", "ExtraContent" };
        private static readonly string[] IntFields = { "Coins", "Cash", "Ticket", "Add" };
        private static List<string> s_cards;

        public static JsonObject GetGoods(ActionCall call)
        {
            JsonObject player = call.Player;
            if (player == null)
                return Answer.NotLoggedIn();
            JsonArray list = new JsonArray();
            foreach (JsonNode node in call.State.List("goods"))
            {
                JsonObject goods = node.AsObject();
                JsonObject item = new JsonObject();
                foreach (string key in TextFields)
                    item[key] = Json.Str(goods, key);
                foreach (string key in IntFields)
                    item[key] = Json.Int(goods, key);
                item["Count"] = Count(player, Json.Str(goods, "GoodsId"));
                item["Freetime"] = FreeIn(call, player, goods);
                list.Add(item);
            }
            return Answer.Ok(list);
        }

        public static JsonObject Buy(ActionCall call)
        {
            return Draw(call, 1, call.Field("Chip") == "1", true);
        }

        public static JsonObject MultiBuy(ActionCall call)
        {
            int times;
            if (!int.TryParse(call.Field("BuyType"), out times) || times < 1 || times > 10)
                return Answer.Error("bad BuyType");
            return Draw(call, times, false, false);
        }

        private static JsonObject Draw(ActionCall call, int times, bool withChips, bool mayBeFree)
        {
            JsonObject player = call.Player;
            if (player == null)
                return Answer.NotLoggedIn();
            string id = call.Field("GoodsId");
            JsonObject goods = call.State.Find("goods", "GoodsId", id);
            if (goods == null)
                return Answer.Error("no such goods");

            string currency = Json.Int(goods, "Coins") > 0 ? "Coins" : Json.Int(goods, "Cash") > 0 ? "Cash" : "Ticket";
            int total = (Json.Int(goods, currency) + Json.Int(goods, "Add") * Count(player, id)) * times;
            if (mayBeFree && FreeIn(call, player, goods) == 0)
            {
                total = 0;
                if (player["FreeCard"] == null)
                    player["FreeCard"] = new JsonObject();
                player["FreeCard"][id] = call.State.Seconds + Json.Int(goods, "Freetime");
            }
            if (Json.Int(player, currency) < total)
                return Answer.Error(currency == "Coins" ? "nomorecoin" : currency == "Cash" ? "nomoregamecoin" : "no_magicCard");
            player[currency] = Json.Int(player, currency) - total;
            if (player["GoodsCount"] == null)
                player["GoodsCount"] = new JsonObject();
            player["GoodsCount"][id] = Count(player, id) + times;

            JsonObject answer = Answer.Ok(DrawCards(player, "Cards", times));
            int chips = Json.Int(goods, "Chips");
            if (withChips && chips > 0)
                answer["chips"] = DrawCards(player, "Chips", chips);
            return answer;
        }

        /// Seconds until the player's free draw of the goods, -1 for goods without one.
        public static int FreeIn(ActionCall call, JsonObject player, JsonObject goods)
        {
            int cycle = Json.Int(goods, "Freetime");
            if (cycle < 0)
                return -1;
            JsonObject due = player["FreeCard"] as JsonObject;
            string id = Json.Str(goods, "GoodsId");
            return Math.Max(0, (due != null && due[id] != null ? Json.Int(due, id) : cycle) - call.State.Seconds);
        }

        private static int Count(JsonObject player, string goodsId)
        {
            return Json.Int(player["GoodsCount"] as JsonObject, goodsId);
        }

        /// Random ids of the card table, added to the player's list; answered as "id_id_...".
        private static string DrawCards(JsonObject player, string list, int count)
        {
            if (player[list] == null)
                player[list] = new JsonArray();
            string[] ids = new string[count];
            for (int i = 0; i < count; i++)
            {
                ids[i] = CardIds()[Random.Shared.Next(CardIds().Count)];
                player[list].AsArray().Add(int.Parse(ids[i]));
            }
            return string.Join("_", ids);
        }

        /// The card table, copied beside the assembly from the client's Resources/Data/card.txt.
        private static List<string> CardIds()
        {
            if (s_cards == null)
            {
                List<string> ids = new List<string>();
                JsonNode table = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "card.txt")));
                foreach (JsonNode card in table["cards"].AsArray())
                    ids.Add(card["CardId"].ToString());
                s_cards = ids;
            }
            return s_cards;
        }
    }
}
