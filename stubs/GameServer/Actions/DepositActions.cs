// Stand-in for the game's servers: deposit.php, payments, and the channels' bill numbers.
// GetPayInfo answers {"status":1, "PayInfos":[{"Products":[...]}]}: the products at the top level
// of the answer, not under data (Recharge.cs and the SDK classes read ret.Body["PayInfos"][0]
// ["Products"]). Each product as seeded: ProductId (text), Memory (the price), Cash (the cash it
// gives), Description, waresid (text), and ptype (1) on a month card only. Month cards are listed
// only with MonthCard=1. No session is needed (some channels ask the master URL).
// mpassport.php?do=CommPlatBillno (fields plat, uin, amount, cash, server): the bill number of an
// order of the logged-in player for the product of that price (amount) and cash, data {billno}. The
// bill is kept unpaid: no payment is ever confirmed here, and the player's cash does not change.
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    public static class DepositActions
    {
        public static JsonObject GetPayInfo(ActionCall call)
        {
            // Some callers append the client version right after "MonthCard=1", so only its start counts.
            bool withMonthCards = call.Field("MonthCard").StartsWith("1");

            JsonArray products = new JsonArray();
            foreach (JsonNode product in call.State.List("products"))
                if (withMonthCards || product["ptype"] == null)
                    products.Add(product.DeepClone());

            JsonObject answer = Answer.Ok();
            answer["PayInfos"] = new JsonArray(new JsonObject { ["Products"] = products });
            return answer;
        }

        public static JsonObject CommPlatBillno(ActionCall call)
        {
            JsonObject player = call.Player;
            if (player == null)
                return Answer.NotLoggedIn();
            if (call.State.Find("products", "Memory", call.Field("amount"), "Cash", call.Field("cash")) == null)
                return Answer.Error("no product of that amount and cash");

            JsonArray bills = call.State.List("bills");
            string billno = "B" + (100000 + bills.Count + 1);
            bills.Add(new JsonObject
            {
                ["billno"] = billno,
                ["Uid"] = Json.Str(player, "Uid"),
                ["amount"] = call.Field("amount"),
                ["cash"] = call.Field("cash"),
                ["paid"] = 0
            });
            return Answer.Ok(new JsonObject { ["billno"] = billno });
        }
    }
}
