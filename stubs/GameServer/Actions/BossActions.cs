// Stand-in for the game's servers: boss.php, the world boss.
// GetBoss: data {Boss: {BossHp, BossCurrentHp}, CanFightTime (seconds until the player may fight
//   again, 0 when now), MyHonor}.
// Fight: when the boss lives and the player may fight, takes the player's attack (Level x 100) off
//   the boss, adds as much honor and makes the player wait the seed's FightCooldown seconds;
//   otherwise an error.
using System;
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    public static class BossActions
    {
        private static int CanFightTime(JsonObject player)
        {
            long next = player["NextBossFight"] == null ? 0 : (long)player["NextBossFight"];
            return (int)Math.Max(0, next - DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        }

        public static JsonObject GetBoss(ActionCall call)
        {
            JsonObject player = call.Player;
            if (player == null)
                return Answer.NotLoggedIn();
            return Answer.Ok(new JsonObject
            {
                ["Boss"] = call.State.Find("boss").DeepClone(),
                ["CanFightTime"] = CanFightTime(player),
                ["MyHonor"] = Json.Int(player, "MyHonor")
            });
        }

        public static JsonObject Fight(ActionCall call)
        {
            JsonObject player = call.Player;
            if (player == null)
                return Answer.NotLoggedIn();
            JsonObject boss = call.State.Find("boss");
            int hp = Json.Int(boss, "BossCurrentHp");
            if (hp <= 0)
                return Answer.Error("the boss is dead");
            if (CanFightTime(player) > 0)
                return Answer.Error("not yet");
            int attack = Math.Min(hp, Json.Int(player, "Level") * 100);
            boss["BossCurrentHp"] = hp - attack;
            player["MyHonor"] = Json.Int(player, "MyHonor") + attack;
            player["NextBossFight"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + Json.Int(boss, "FightCooldown");
            return Answer.Ok(new JsonObject { ["Damage"] = attack });
        }
    }
}
