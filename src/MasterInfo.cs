/// <summary>
/// 渠道登录信息: what Master keeps of a channel login (Master.m_info); the kept passport is in
/// UserPassportData.
/// </summary>
public class MasterInfo
{
}
