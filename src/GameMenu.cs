using UnityEngine;

/// <summary>
/// 游戏菜单: the game menu: mail, help and runes, and back to the main screen.
/// </summary>
public class GameMenu : MonoBehaviour
{
    private void OnClickMail()
    {
        UISystem.Instance.CreateLayer("GameMenu/Menu_Mail");
    }

    private void OnClickHelp()
    {
        UISystem.Instance.CreateLayer("GameMenu/Menu_HelpInterface");
    }

    private void OnClickRunes()
    {
        UISystem.Instance.CreateLayer("GameMenu/Menu_Runes");
    }

    private void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
