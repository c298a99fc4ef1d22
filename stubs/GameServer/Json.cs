// Stand-in for the game's servers: small helpers to read seed and answer JSON.
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    public static class Json
    {
        /// A field as text ("" when missing); numbers give their digits.
        public static string Str(JsonObject obj, string key)
        {
            JsonNode node = obj == null ? null : obj[key];
            return node == null ? string.Empty : node.ToString();
        }

        public static int Int(JsonObject obj, string key)
        {
            int value;
            return int.TryParse(Str(obj, key), out value) ? value : 0;
        }
    }
}
