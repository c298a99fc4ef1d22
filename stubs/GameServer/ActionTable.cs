// Stand-in for the game's servers: the actions served, keyed by "<name>.php/<do>", and for the
// passport service "httpService.do/<action>".
// Adding an action: a static method `JsonObject X(ActionCall call)` in a file under Actions/, and
// one line here.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    public static class ActionTable
    {
        public static readonly Dictionary<string, Func<ActionCall, JsonObject>> Actions =
            new Dictionary<string, Func<ActionCall, JsonObject>>(StringComparer.OrdinalIgnoreCase)
            {
                { "login.php/SppLogin", LoginActions.SppLogin },
                { "login.php/MpLogin", LoginActions.MpLogin },
                { "login.php/PassportLogin", LoginActions.PassportLogin },
                { "login.php/cdnurl", LoginActions.CdnUrl },
                { "httpService.do/serverlist", PassportActions.ServerList },
                { "httpService.do/udidlogin", PassportActions.UdidLogin },
                { "httpService.do/register", PassportActions.Register },
                { "httpService.do/findpassword", PassportActions.FindPassword },
                { "mpassport.php/Plogin", MasterActions.Plogin },
                { "mpassport.php/Pselect", MasterActions.Pselect },
                { "mpassport.php/Pcheck", MasterActions.Pcheck },
                { "user.php/GetUserinfo", UserActions.GetUserinfo },
                { "user.php/EditFresh", UserActions.EditFresh },
                { "user.php/EditLostPoint", UserActions.EditLostPoint },
                { "user.php/GetBackGround", UserActions.GetBackGround },
                { "thieves.php/GetThieves", call => UserActions.PlayerField(call, "Thieves") },
                { "card.php/GetCardGroup", call => UserActions.PlayerField(call, "CardGroup") },
                { "card.php/GetUserCards", call => UserActions.PlayerField(call, "Cards") },
                { "rune.php/GetUserRunes", call => UserActions.PlayerField(call, "Runes") },
                { "rune.php/GetUserRuneIds", RuneActions.GetUserRuneIds },
                { "activity.php/ActivityInfo", MainActions.ActivityInfo },
                { "shop.php/GetWelfare", MainActions.GetWelfare },
                { "shop.php/GetGoods", ShopActions.GetGoods },
                { "shop.php/Buy", ShopActions.Buy },
                { "mshop.php/Buy", ShopActions.MultiBuy },
                { "freecard.php/CheckStatus", MainActions.CheckFreeCard },
                { "onlineReward.php/GetCurStatus", MainActions.OnlineReward },
                { "boss.php/GetBoss", BossActions.GetBoss },
                { "boss.php/Fight", BossActions.Fight },
                { "legion.php/GetUserLegion", LegionActions.GetUserLegion },
                { "deposit.php/GetPayInfo", DepositActions.GetPayInfo },
                { "mpassport.php/CommPlatBillno", DepositActions.CommPlatBillno },
                { "mpassport.php/DepositUC", DepositActions.ChannelBillno },
                { "deposit_lenovo.php/LenovoBillno", DepositActions.ChannelBillno },
                { "deposit_wdj.php/WDJBillno", DepositActions.ChannelBillno },
                { "deposit_oppo.php/OppoBillno", DepositActions.ChannelBillno },
                { "deposit_baidudk.php/BaiduDkBillno", DepositActions.ChannelBillno },
                { "deposit_ppApple.php/PPBillno", DepositActions.ChannelBillno },
                { "deposit_kuaiyong.php/KuaiYongBillno", DepositActions.ChannelBillno },
                { "deposit_vivo.php/VivoOrder", DepositActions.VivoOrder },
                { "alipay.php/GetPayList", PayGatewayActions.GetPayList },
                { "alipay_pay.php/", call => Answer.Error("unpaid: no payment is taken here") },
                { "pay_request.php/", PayGatewayActions.YeepayRequest },
                { "pay_result.php/", PayGatewayActions.YeepayResult },
                { "ticket.php/GetTicket", TicketActions.GetTicket },
                { "ticket.php/ReadTicket", TicketActions.ReadTicket },
                { "ticket.php/DelTicket", TicketActions.DelTicket },
                { "ticket.php/DelTicketAll", TicketActions.DelTicketAll },
                { "ticket.php/SetTicket", TicketActions.SetTicket },
            };

        /// The pay platforms' actions, which answer plain JSON, never gzipped.
        public static readonly HashSet<string> Plain = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "alipay.php/GetPayList", "pay_request.php/", "pay_result.php/"
        };
    }
}
