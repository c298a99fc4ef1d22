// Stand-in for the game's servers: deposit.php, payments.
// GetPayInfo answers {"status":1, "PayInfos":[{"Products":[...]}]}: the products at the top level
// of the answer, not under data (Recharge.cs and the SDK classes read ret.Body["PayInfos"][0]
// ["Products"]). Each product as seeded: ProductId (text), Memory (the price), Cash (the cash it
// gives), Description, waresid (text), and ptype (1) on a month card only. Month cards are listed
// only with MonthCard=1. No session is needed (some channels ask the master URL).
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
    }
}
