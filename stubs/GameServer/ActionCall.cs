// Stand-in for the game's servers: one request to an action: its query and posted form fields, the
// session named by its Cookie header, and the session cookie a login sets.
using System;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace ServerStandIn
{
    public sealed class ActionCall
    {
        public const string CookieName = "PHPSESSID";

        private readonly HttpContext m_context;
        private IFormCollection m_form = FormCollection.Empty;
        private string m_sessionId;
        private string m_newSessionId;

        public ServerState State { get; private set; }

        private ActionCall(HttpContext context, ServerState state)
        {
            m_context = context;
            State = state;
        }

        public static async Task<ActionCall> Read(HttpContext context, ServerState state)
        {
            ActionCall call = new ActionCall(context, state);
            if (context.Request.HasFormContentType)
                call.m_form = await context.Request.ReadFormAsync();
            call.m_sessionId = SessionIdOf(context.Request.Headers["Cookie"].ToString());
            return call;
        }

        /// A posted form field, else a query parameter, else "".
        public string Field(string name)
        {
            if (m_form.ContainsKey(name))
                return m_form[name].ToString();
            return m_context.Request.Query[name].ToString();
        }

        /// The address the request came to, "http://host:port/": every game server of the lists is this one.
        public string Host
        {
            get { return m_context.Request.Scheme + "://" + m_context.Request.Host + "/"; }
        }

        /// The player of the request's session, or null when it has no valid session.
        public JsonObject Player
        {
            get { return State.PlayerOfSession(m_newSessionId ?? m_sessionId); }
        }

        /// Starts a session for the player: the answer sets the cookie.
        public void LogIn(JsonObject player)
        {
            m_newSessionId = State.NewSession(Json.Str(player, "Uid"));
        }

        public void WriteSessionCookie()
        {
            if (m_newSessionId != null)
                m_context.Response.Headers["Set-Cookie"] = CookieName + "=" + m_newSessionId + "; path=/";
        }

        /// The client sends back the raw Set-Cookie value ("PHPSESSID=...; path=/"), so any
        /// ';' or ',' separated part named PHPSESSID counts.
        private static string SessionIdOf(string cookieHeader)
        {
            foreach (string part in cookieHeader.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = part.Trim().Split('=', 2);
                if (pair.Length == 2 && pair[0].Trim() == CookieName)
                    return pair[1].Trim();
            }
            return null;
        }
    }
}
