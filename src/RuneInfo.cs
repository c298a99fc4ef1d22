using LitJson;

/// <summary>
/// 符文信息: one rune of the rune table; Property is its element, 1 to 4.
/// </summary>
public class RuneInfo
{
    public string RuneId;
    public string RuneName;
    public string Property;
    public string Star;

    public RuneInfo(JsonData data)
    {
        RuneId = data["RuneId"].ToString();
        RuneName = data["RuneName"].ToString();
        Property = data["Property"].ToString();
        Star = data["Star"].ToString();
    }
}
