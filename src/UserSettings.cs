/*
 * Each flag is one PlayerPrefs int whose key is the property's name, written as 1 for true and 0
 * for false. A key never set reads false because Get defaults to 0, and any nonzero stored value
 * reads true.
 */
using UnityEngine;

/// <summary>
/// 用户设置: the player's flags, kept in PlayerPrefs.
/// </summary>
public static class UserSettings
{
    private static bool Get(string key)
    {
        return PlayerPrefs.GetInt(key, 0) != 0;
    }

    /// <summary>
    /// Writes only call PlayerPrefs.SetInt; nothing here calls PlayerPrefs.Save.
    /// </summary>
    private static void Set(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static bool D3CameraMoving
    {
        get { return Get("D3CameraMoving"); }
        set { Set("D3CameraMoving", value); }
    }

    public static bool AutoBoss
    {
        get { return Get("AutoBoss"); }
        set { Set("AutoBoss", value); }
    }

    public static bool HaveDoTicketBugGuide
    {
        get { return Get("HaveDoTicketBugGuide"); }
        set { Set("HaveDoTicketBugGuide", value); }
    }

    public static bool HaveDoPurchaseGuide
    {
        get { return Get("HaveDoPurchaseGuide"); }
        set { Set("HaveDoPurchaseGuide", value); }
    }

    public static bool HaveDoRechargeGuide
    {
        get { return Get("HaveDoRechargeGuide"); }
        set { Set("HaveDoRechargeGuide", value); }
    }
}
