using LitJson;

/// <summary>
/// 在线奖励: the online award notice: the award and the seconds until it can be taken.
/// </summary>
public class ShowCDAward : PopupPanel
{
    public TimeCount m_TimeCount;

    public void Init(JsonData data)
    {
        m_labelInfo.text = data["Award"].ToString();
        m_TimeCount.setTime(int.Parse(data["actStatus"]["time"].ToString()));
    }
}
