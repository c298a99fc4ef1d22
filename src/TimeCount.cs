using UnityEngine;

/// <summary>
/// 倒计时: a label that counts down the seconds it was set to, as m:ss.
/// </summary>
public class TimeCount : UILabel
{
    private float m_fLeft;

    public void setTime(int seconds)
    {
        m_fLeft = seconds;
        Show();
    }

    void Update()
    {
        if (m_fLeft <= 0f)
            return;
        m_fLeft = Mathf.Clamp(m_fLeft - Time.deltaTime, 0f, m_fLeft);
        Show();
    }

    private void Show()
    {
        int left = (int)System.Math.Ceiling(m_fLeft);
        text = (left / 60) + ":" + (left % 60).ToString("00");
    }
}
