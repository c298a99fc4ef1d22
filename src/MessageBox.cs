/// <summary>
/// 消息框: the answer of a box that the player closes.
/// </summary>
public class MessageBox
{
    public delegate void MessageBoxCallback(int ret);
}
