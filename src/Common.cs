/// <summary>
/// 公共定义: the chat's message types, and filling a string's "$0", "$1"... with values.
/// </summary>
public static class Common
{
    public enum ChatMessageType
    {
        ChatMessageType_Channel = 1,    // a player's line in a channel: world or legion
        ChatMessageType_Wisper,         // a player's line to one player
        ChatMessageType_BroadCast,      // a system line; to one player, a notice ("pay", "friend"...)
        ChatMessageType_Legion,         // a legion's system line to one player
        ChatMessageType_Group,          // a system line to one player
        ChatMessageType_FriendSys,      // a friends' system line
        ChatMessageType_Say,            // the world boss is up
        ChatMessageType_SayBlock,       // the world boss's HP
        ChatMessageType_SayDel,         // a change in the legion battle
        ChatMessageType_List,           // the world boss's awards, as JSON
        ChatMessageType_ListAction,     // a legion line
        ChatMessageType_Label,          // the legion battle's end
        ChatMessageType_RankActive      // a rank activity's line
    }

    public static string FillString(string text, string[] args)
    {
        return LanguageSystem.Format(text, args);
    }
}
