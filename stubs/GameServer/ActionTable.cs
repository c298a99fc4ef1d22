// Stand-in for the game's servers: the actions served, keyed by "<name>.php/<do>".
// Adding an action: a static method `JsonObject X(ActionCall call)` in a file under Actions/, and
// one line here.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class ActionTable
    {
        public static readonly Dictionary<string, Func<ActionCall, JsonObject>> Actions =
            new Dictionary<string, Func<ActionCall, JsonObject>>(StringComparer.OrdinalIgnoreCase)
            {
                { "login.php/SppLogin", LoginActions.SppLogin },
                { "login.php/MpLogin", LoginActions.MpLogin },
                { "login.php/PassportLogin", LoginActions.PassportLogin },
                { "user.php/GetUserinfo", UserActions.GetUserinfo },
                { "legion.php/GetUserLegion", LegionActions.GetUserLegion },
                { "deposit.php/GetPayInfo", DepositActions.GetPayInfo },
                { "ticket.php/GetTicket", TicketActions.GetTicket },
                { "ticket.php/ReadTicket", TicketActions.ReadTicket },
                { "ticket.php/DelTicket", TicketActions.DelTicket },
                { "ticket.php/DelTicketAll", TicketActions.DelTicketAll },
                { "ticket.php/SetTicket", TicketActions.SetTicket },
            };
    }
}
