/// <summary>
/// 对话: the text (a string key) of a dialog and the people on its left and right.
/// </summary>
public class Dialogue
{
    public string strId;
    public string leftPerson;
    public string leftName;
    public string rightPerson;
    public string rightName;
    public string dialogFlyCard;
}
