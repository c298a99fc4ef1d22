// Stand-in for the TalkingData game analytics account API (TDGAAccount): called members only, each
// printed.
public class TDGAAccount
{
    public static TDGAAccount SetAccount(string accountId)
    {
        SdkCall.Print("TDGAAccount.SetAccount", accountId);
        return new TDGAAccount();
    }

    public void SetAccountName(string accountName)
    {
        SdkCall.Print("TDGAAccount.SetAccountName", accountName);
    }

    public void SetGameServer(string gameServer)
    {
        SdkCall.Print("TDGAAccount.SetGameServer", gameServer);
    }
}
