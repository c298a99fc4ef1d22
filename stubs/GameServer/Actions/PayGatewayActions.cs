// Stand-in for the pay platforms that the recharge screen asks itself, outside the game server
// (client.txt's aliPayListURL and yeePayURL point here). They answer plain JSON, never gzipped, as
// Recharge reads the pay list's text as it comes.
// alipay_pay.php, the pay page (aliDoPayURL) that the device's web view opens, takes no payment.
// alipay.php?do=GetPayList: {"code":"0","obj":{"plist":[{id, price, gem, unit, monthcard}]}} from the
// seed's products (price = Memory, gem = Cash, monthcard = ptype, else 0).
// pay_request.php, the card-pay gateway (fields frp_id, cardAmt, serial, password, user_id, ...): a
// card type, an amount above 0, a card number and a password take the order, {"msg":"success",
// "t":<order>}, whose result the client then asks; else {"msg":<what is wrong>,"t":"0"}.
// pay_result.php: {"status":"0"}: no card is ever charged here, the order stays unpaid.
using System.Globalization;
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    public static class PayGatewayActions
    {
        public static JsonObject GetPayList(ActionCall call)
        {
            JsonArray plist = new JsonArray();
            foreach (JsonNode node in call.State.List("products"))
            {
                JsonObject product = node.AsObject();
                plist.Add(new JsonObject
                {
                    ["id"] = Json.Str(product, "ProductId"),
                    ["price"] = Json.Str(product, "Memory") + ".00",
                    ["gem"] = Json.Str(product, "Cash"),
                    ["unit"] = "CNY",
                    ["monthcard"] = Json.Int(product, "ptype")
                });
            }
            return new JsonObject { ["code"] = "0", ["obj"] = new JsonObject { ["plist"] = plist } };
        }

        public static JsonObject YeepayRequest(ActionCall call)
        {
            double amount;
            string error = null;
            if (call.Field("frp_id").Length == 0)
                error = "no card type";
            else if (!double.TryParse(call.Field("cardAmt"), NumberStyles.Float, CultureInfo.InvariantCulture, out amount) || amount <= 0)
                error = "no card amount";
            else if (call.Field("serial").Length == 0 || call.Field("password").Length == 0)
                error = "no card number or password";
            if (error != null)
                return new JsonObject { ["msg"] = error, ["t"] = "0" };
            JsonArray orders = call.State.List("yeepayOrders");
            orders.Add(new JsonObject { ["user_id"] = call.Field("user_id"), ["frp_id"] = call.Field("frp_id"), ["cardAmt"] = call.Field("cardAmt") });
            return new JsonObject { ["msg"] = "success", ["t"] = "Y" + (100000 + orders.Count) };
        }

        public static JsonObject YeepayResult(ActionCall call)
        {
            return new JsonObject { ["status"] = "0", ["msg"] = "unpaid" };
        }
    }
}
