/*
 * Holds tracking settings: app and advertiser identifiers, a record type for one purchased item,
 * and named event identifier strings meant to be passed as the eventID argument of MATtrackAction.
 */
using UnityEngine;

public class MATPlugins : MonoBehaviour
{
    private const string m_strAppID_Android = "YOUR_MAT_APP_ID";
    private const string m_strAdvertiserKey = "YOUR_MAT_ADVERTISER_KEY";
    private const string m_strAdvertiserID = "YOUR_MAT_ADVERTISER_ID";
    private const string m_strAppID_IOS = "YOUR_MAT_APP_ID";

    public bool m_IsDebug;

    #region "Const and Structs"

    /// <summary>
    /// Plain data record for one purchased item; revenue is stored apart from unitPrice and
    /// quantity, so nothing here keeps them consistent.
    /// </summary>
    public struct MATItem
    {
        public string name;
        public double unitPrice;
        public int quantity;
        public double revenue;
        public string attribute1;
        public string attribute2;
        public string attribute3;
        public string attribute4;
        public string attribute5;
    }

    /// <summary>
    /// Static read-only properties return fixed strings, so callers read values like
    /// EventID.Purchase without an instance.
    /// </summary>
    public struct EventID
    {
        public static string Install
        {
            get { return "838622818"; }
        }

        public static string Open
        {
            get { return "838622822"; }
        }

        public static string Purchase
        {
            get { return "838622902"; }
        }

        public static string Register
        {
            get { return "838622866"; }
        }

        public static string Tutorialfinish
        {
            get { return "838869682"; }
        }

        public static string Update
        {
            get { return "838622820"; }
        }
    }

    #endregion

    private void Start()
    {
    }

    public static void MATSetUserID(string strID)
    {
    }

    public static void MATtrackAction(string eventID, double revenue, string currencyCode)
    {
    }
}
