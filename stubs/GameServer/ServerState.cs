// Stand-in for the game's servers: what the server knows. It starts as a copy of the seed file and
// keeps what requests store (sessions, created players) in memory for the life of the app.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    public sealed class ServerState
    {
        private readonly JsonObject m_seed;
        private readonly Dictionary<string, string> m_sessions = new Dictionary<string, string>(); // session id -> player Uid
        private readonly DateTime m_started = DateTime.UtcNow;

        /// Whole seconds since the server started: the clock of the seed's times (FreeCard).
        public int Seconds
        {
            get { return (int)(DateTime.UtcNow - m_started).TotalSeconds; }
        }

        private ServerState(JsonObject seed)
        {
            m_seed = seed;
        }

        public static ServerState Load(string seedPath)
        {
            return new ServerState(JsonNode.Parse(File.ReadAllText(seedPath)).AsObject());
        }

        /// A list of the seed ("accounts", "players", "legions", "products"), changed in place.
        public JsonArray List(string name)
        {
            if (m_seed[name] == null)
                m_seed[name] = new JsonArray();
            return m_seed[name].AsArray();
        }

        /// The first object of a seed list whose fields hold the given values (compared as text).
        public JsonObject Find(string list, params string[] fieldsAndValues)
        {
            foreach (JsonNode node in List(list))
            {
                bool match = true;
                for (int i = 0; i + 1 < fieldsAndValues.Length; i += 2)
                    match &= Json.Str(node.AsObject(), fieldsAndValues[i]) == fieldsAndValues[i + 1];
                if (match)
                    return node.AsObject();
            }
            return null;
        }

        public JsonObject Player(string uid)
        {
            return Find("players", "Uid", uid);
        }

        /// A new player made from the seed's "newPlayer" template, with the next free Uid.
        public JsonObject NewPlayer()
        {
            int next = 1 + List("players").Select(p => int.TryParse(Json.Str(p.AsObject(), "Uid"), out int n) ? n : 0)
                                          .DefaultIfEmpty(100000).Max();
            JsonObject player = m_seed["newPlayer"] != null ? m_seed["newPlayer"].DeepClone().AsObject() : new JsonObject();
            player["Uid"] = next.ToString();
            List("players").Add(player);
            return player;
        }

        /// One more than the largest number in that field of the list, or first for an empty list.
        public string NextId(string list, string field, int first)
        {
            return (1 + List(list).Select(n => int.TryParse(Json.Str(n.AsObject(), field), out int id) ? id : 0)
                                  .DefaultIfEmpty(first - 1).Max()).ToString();
        }

        public string NewSession(string uid)
        {
            string id = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
            m_sessions[id] = uid;
            return id;
        }

        public JsonObject PlayerOfSession(string sessionId)
        {
            string uid;
            if (sessionId == null || !m_sessions.TryGetValue(sessionId, out uid))
                return null;
            return Player(uid);
        }

        /// online_config.txt: the seed's "onlineConfig" as the answer's data (OnlineConfig reads ret.Data).
        public JsonObject OnlineConfigAnswer()
        {
            lock (this)
                return Answer.Ok(m_seed["onlineConfig"]?.DeepClone() ?? new JsonObject());
        }
    }
}
