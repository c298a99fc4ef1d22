// Stand-in for the game's servers: ticket.php, the player's support tickets (src/Menu_Mail.cs,
// src/MailRecord.cs and src/Complaint.cs call these). A ticket: {TicketPostId, Uid, AddDate
// "yyyy-MM-dd HH:mm:ss", Title, Content, Status "0" unread / "1" read}.
// GetTicket: data, the player's tickets newest first (without Uid). ReadTicket, DelTicket: the
// player's ticket of TicketPostId is marked read / removed. DelTicketAll: removes all the player's.
// SetTicket: Title and Content (both needed) make a new read ticket.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    public static class TicketActions
    {
        public static JsonObject GetTicket(ActionCall call)
        {
            JsonObject player = call.Player;
            if (player == null)
                return Answer.NotLoggedIn();

            JsonArray list = new JsonArray();
            foreach (JsonObject ticket in Tickets(call, player).OrderByDescending(t => Json.Str(t, "AddDate"), StringComparer.Ordinal)
                                                               .ThenByDescending(t => Json.Int(t, "TicketPostId")))
            {
                JsonObject copy = ticket.DeepClone().AsObject();
                copy.Remove("Uid");
                list.Add(copy);
            }
            return Answer.Ok(list);
        }

        public static JsonObject ReadTicket(ActionCall call)
        {
            return WithTicket(call, ticket => ticket["Status"] = "1");
        }

        public static JsonObject DelTicket(ActionCall call)
        {
            return WithTicket(call, ticket => call.State.List("tickets").Remove(ticket));
        }

        public static JsonObject DelTicketAll(ActionCall call)
        {
            JsonObject player = call.Player;
            if (player == null)
                return Answer.NotLoggedIn();

            foreach (JsonObject ticket in Tickets(call, player).ToList())
                call.State.List("tickets").Remove(ticket);
            return Answer.Ok();
        }

        public static JsonObject SetTicket(ActionCall call)
        {
            JsonObject player = call.Player;
            if (player == null)
                return Answer.NotLoggedIn();
            string title = call.Field("Title").Trim(), content = call.Field("Content").Trim();
            if (title.Length == 0 || content.Length == 0)
                return Answer.Error("title and content are required");

            JsonArray tickets = call.State.List("tickets");
            int id = 1 + tickets.Select(t => Json.Int(t.AsObject(), "TicketPostId")).DefaultIfEmpty(0).Max();
            tickets.Add(new JsonObject
            {
                ["TicketPostId"] = id.ToString(),
                ["Uid"] = Json.Str(player, "Uid"),
                ["AddDate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                ["Title"] = title,
                ["Content"] = content,
                ["Status"] = "1"
            });
            return Answer.Ok(new JsonObject { ["TicketPostId"] = id.ToString() });
        }

        public static JsonObject[] Tickets(ActionCall call, JsonObject player)
        {
            return call.State.List("tickets").Select(t => t.AsObject())
                       .Where(t => Json.Str(t, "Uid") == Json.Str(player, "Uid")).ToArray();
        }

        /// The player's ticket of the posted TicketPostId, changed by the action.
        private static JsonObject WithTicket(ActionCall call, Action<JsonObject> action)
        {
            JsonObject player = call.Player;
            if (player == null)
                return Answer.NotLoggedIn();

            JsonObject ticket = call.State.Find("tickets", "TicketPostId", call.Field("TicketPostId"), "Uid", Json.Str(player, "Uid"));
            if (ticket == null)
                return Answer.Error("no such ticket");
            action(ticket);
            return Answer.Ok();
        }
    }
}
