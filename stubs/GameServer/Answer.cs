// Stand-in for the game's servers: the answer shapes the client's Response reads.
// Success: {"status":1, "data":..., "servertime":"yyyy-M-d-H-m-s"}; error: {"status":0, "message":...}.
using System;
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    public static class Answer
    {
        public const string NotLoggedInMessage = "not logged in";

        public static JsonObject Ok(JsonNode data)
        {
            JsonObject answer = Ok();
            answer["data"] = data;
            return answer;
        }

        /// A success answer with no data, for actions whose caller reads other top-level fields.
        public static JsonObject Ok()
        {
            return new JsonObject
            {
                ["status"] = 1,
                ["servertime"] = ServerTime(DateTime.Now)
            };
        }

        public static JsonObject Error(string message)
        {
            return new JsonObject { ["status"] = 0, ["message"] = message };
        }

        /// A refused login: type 2 tells the client its kept login key is no good (it deletes it).
        public static JsonObject LoginRefused(string message)
        {
            JsonObject answer = Error(message);
            answer["type"] = 2;
            return answer;
        }

        public static JsonObject NotLoggedIn()
        {
            return Error(NotLoggedInMessage);
        }

        /// Response.ServerTime splits this on '-'.
        public static string ServerTime(DateTime time)
        {
            return time.ToString("yyyy-M-d-H-m-s");
        }
    }
}
