using System.Collections.Generic;

/// <summary>
/// 奖励展示: collects the awards of a tutorial step and shows them in a box; its button closes it.
/// </summary>
public class BonusShow : MsgBoxBase
{
    private static readonly List<string> s_listBonus = new List<string>();

    public static void AddBonus(string bonus)
    {
        s_listBonus.Add(bonus);
    }

    public static void Show(MessageBox.MessageBoxCallback callback)
    {
        string text = string.Join("\n", s_listBonus.ToArray());
        s_listBonus.Clear();
        UISystem.Instance.CreateMessageBox("CommonWindows/BonusShow", delegate(UnityEngine.GameObject layer)
        {
            BonusShow box = layer.GetComponent<BonusShow>();
            box.setInfoText(text);
            box.SetCallback(ret => callback(ret));
        });
    }

    private void OnClickOK()
    {
        Close(0);
    }
}
