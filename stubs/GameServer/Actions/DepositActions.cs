// Stand-in for the game's servers: deposit.php, payments, and the channels' bill numbers.
// GetPayInfo answers {"status":1, "PayInfos":[{"Products":[...]}]}: the products at the top level
// of the answer, not under data (Recharge.cs and the SDK classes read ret.Body["PayInfos"][0]
// ["Products"]). Each product as seeded: ProductId (text), Memory (the price), Cash (the cash it
// gives), Description, waresid (text), and ptype (1) on a month card only. Month cards are listed
// only with MonthCard=1. No session is needed (some channels ask the master URL).
// mpassport.php?do=CommPlatBillno (fields plat, uin, amount, cash, server): the bill number of an
// order of the logged-in player for the product of that price (amount) and cash, data {billno}.
// The channels' bill requests that post nothing (deposit_lenovo.php LenovoBillno, deposit_wdj.php
// WDJBillno, deposit_oppo.php OppoBillno, deposit_baidudk.php BaiduDkBillno, deposit_ppApple.php
// PPBillno, deposit_kuaiyong.php KuaiYongBillno, mpassport.php DepositUC): a new bill of the
// logged-in player, data {billno}. deposit_vivo.php VivoOrder (cpOrder, a bill of the player, and
// price): Vivo's order for it, a new bill, data {vivoOrder, vivoSignature}; else "no such order".
// Bills are kept unpaid: no payment is ever confirmed here, and the player's cash does not change.
using System;
using System.Security.Cryptography;
using System.Text;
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
            return Answer.Ok(new JsonObject { ["billno"] = NewBill(call, player, call.Field("amount"), call.Field("cash")) });
        }

        public static JsonObject ChannelBillno(ActionCall call)
        {
            JsonObject player = call.Player;
            if (player == null)
                return Answer.NotLoggedIn();
            return Answer.Ok(new JsonObject { ["billno"] = NewBill(call, player, string.Empty, string.Empty) });
        }

        public static JsonObject VivoOrder(ActionCall call)
        {
            JsonObject player = call.Player;
            if (player == null)
                return Answer.NotLoggedIn();
            string cpOrder = call.Field("cpOrder");
            if (call.State.Find("bills", "billno", cpOrder, "Uid", Json.Str(player, "Uid")) == null)
                return Answer.Error("no such order");
            string order = NewBill(call, player, call.Field("price"), string.Empty);
            byte[] signed = SHA256.HashData(Encoding.UTF8.GetBytes(order + "&" + cpOrder + "&" + call.Field("price")));
            return Answer.Ok(new JsonObject { ["vivoOrder"] = order, ["vivoSignature"] = Convert.ToHexString(signed).ToLowerInvariant() });
        }

        /// A new unpaid bill of the player; its number.
        private static string NewBill(ActionCall call, JsonObject player, string amount, string cash)
        {
            JsonArray bills = call.State.List("bills");
            string billno = "B" + (100000 + bills.Count + 1);
            bills.Add(new JsonObject
            {
                ["billno"] = billno,
                ["Uid"] = Json.Str(player, "Uid"),
                ["amount"] = amount,
                ["cash"] = cash,
                ["paid"] = 0
            });
            return billno;
        }
    }
}
