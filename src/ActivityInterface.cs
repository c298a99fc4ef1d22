/*
 * Enter asks the server for activity info; on success Init writes each activity's Name on its own
 * line into the label and raises the EnterActivityUI guide event, while a failed reply changes
 * nothing. Back pops this layer.
 */
using System;
using LitJson;

/// <summary>
/// 活动界面: lists the activities that activity.php?do=ActivityInfo answers.
/// </summary>
public class ActivityInterface : UnityEngine.MonoBehaviour
{
    public UILabel m_labelList;

    public void Init(JsonData activities, DateTime serverTime)
    {
        string text = string.Empty;
        for (int i = 0; i < activities.Count; i++)
            text += activities[i]["Name"] + "\n";
        m_labelList.text = text.TrimEnd('\n');
        Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterActivityUI);
    }

    public void Enter()
    {
        HttpClient.Instance.Request("activity.php?do=ActivityInfo", null, delegate(Response ret)
        {
            if (ret.Success)
                Init(ret.Data, ret.ServerTime);
        });
    }

    private void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
