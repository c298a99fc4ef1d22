/// <summary>
/// 首充面板: the first-charge gift panel; its button opens the recharge screen.
/// </summary>
public class ShowRecharge : PopupPanel
{
    public void Init(string id)
    {
        m_labelInfo.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("showRecharge_" + id);
        Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterShowRechargeUI);
    }

    private void OnClickRecharge()
    {
        PayCenter.Open();
        Destroy(gameObject);
    }
}
