/// <summary>
/// 游戏菜单 of the English client, laid out for its longer texts.
/// </summary>
public class GameMenu_en : GameMenu
{
}
