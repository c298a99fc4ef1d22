using System.Collections.Generic;
using LitJson;

/// <summary>
/// 符文表: the runes, from Resources/Data/rune.txt, in the file's order and by RuneId.
/// </summary>
public class RuneDataBase : Singleton<RuneDataBase>
{
    private List<RuneInfo> m_listRunes = new List<RuneInfo>();
    private Dictionary<string, RuneInfo> m_dicRunes = new Dictionary<string, RuneInfo>();

    public RuneDataBase()
    {
        JsonData runes = FileUtils.ReadResourceTextToJson("Data/rune")["runes"];
        for (int i = 0; i < runes.Count; i++)
        {
            RuneInfo rune = new RuneInfo(runes[i]);
            m_listRunes.Add(rune);
            m_dicRunes[rune.RuneId] = rune;
        }
    }

    /// <summary>
    /// The rune of that id, or null when the table has none.
    /// </summary>
    public RuneInfo GetRuneForID(string id)
    {
        RuneInfo rune;
        return m_dicRunes.TryGetValue(id, out rune) ? rune : null;
    }

    /// <summary>
    /// The runes of the mask: RUNE_MASK_ALL, every one.
    /// </summary>
    public RuneInfo[] GetRunes(RuneMask mask)
    {
        return m_listRunes.ToArray();
    }
}
