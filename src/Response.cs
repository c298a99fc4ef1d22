/*
 * Wraps one parsed JSON reply or a connection error, filled by HttpClient through Init and read
 * through properties. Response counts a reply as successful when status is 1, ret is 0 or retcode
 * is 0, unless HasNewVersion is set; Response2 accepts only ret 0. A null body marks a network
 * error, and then the error text comes from Init instead of the reply's message or msg field.
 * Integer fields are parsed from the string form of the JSON value, so a missing key yields a
 * default value, while a non-numeric value makes int.Parse throw.
 */
using System;
using LitJson;

/// <summary>
/// 通讯回复
/// </summary>
public class Response
{
    private JsonData m_pobjData = null; // Raw data
    private string m_strwwwError; // www.error 错误消息，当连接错误时
    public string m_strRequestURL;
    /// <summary>
    /// When true, Success is false whatever the body says; only Init(string) clears it.
    /// </summary>
    public bool HasNewVersion;

    public Response()
    {
    }

    public void Init(JsonData ret)
    {
        // A null reply is recorded as a network error with a fixed message, so ErrorMessage can
        // report it.
        if (ret == null)
        {
            DebugLog.LogError("HTTP 200 OK but no data");
            m_strwwwError = "HTTP 200 OK but no data";
        }
        // HasNewVersion and any earlier error text are left as they were.
        m_pobjData = ret;
    }

    public void Init(string wwwError)
    {
        m_pobjData = null;
        m_strwwwError = wwwError;
        HasNewVersion = false;
    }

    public int Status
    {
        get
        {
            // A missing status returns 0, which does not count as success.
            if (NetError || !m_pobjData.Contains("status"))
                return 0;

            return int.Parse(m_pobjData["status"].ToString());
        }
    }

    public int Ret
    {
        get
        {
            // Returning -1 for a missing key keeps an absent ret from matching the success value
            // 0.
            if (NetError || !m_pobjData.Contains("ret"))
                return -1;

            return int.Parse(m_pobjData["ret"].ToString());
        }
    }

    public int Retcode
    {
        get
        {
            if (NetError || !m_pobjData.Contains("retcode"))
                return -1;

            return int.Parse(m_pobjData["retcode"].ToString());
        }
    }

    public bool NetError
    {
        get { return (m_pobjData == null); }
    }

    public bool Success
    {
        get
        {
            // Example: {"status":0,"ret":1} gives Status 0, Ret 1 and Retcode -1, so it fails;
            // {"ret":0} succeeds through Ret alone.
            return ((Status == 1) || (Ret == 0) || (Retcode == 0)) && !HasNewVersion;
        }
    }

    public JsonData Body
    {
        get { return m_pobjData; }
    }

    public JsonData Data
    {
        // Only the data member of a successful reply is exposed, and failures give null, so
        // callers should test Success first.
        get { return Success ? m_pobjData["data"] : null; }
    }

    public string ErrorMessage
    {
        get
        {
            if (Success)
                return string.Empty;

            if (NetError)
                return m_strwwwError;

            // message is preferred over msg when both are present.
            if (m_pobjData.Contains("message"))
                return m_pobjData["message"].ToString();
            if (m_pobjData.Contains("msg"))
                return m_pobjData["msg"].ToString();

            return "Unkown error.";
        }
    }

    public string ErrorType
    {
        get
        {
            if (Success || NetError)
                return string.Empty;

            if (!m_pobjData.Contains("type"))
                return string.Empty;
            else
                return m_pobjData["type"].ToString();
        }
    }

    /// <summary>
    /// This property, like Achievements, ServerTime, IsServerTime and ToJson, reads the body
    /// directly and expects NetError to be false.
    /// </summary>
    public JsonData Version
    {
        get { return m_pobjData.Contains("version") ? m_pobjData["version"] : null; }
    }

    public JsonData Achievements
    {
        get { return m_pobjData.Contains("AchievementInfos") ? m_pobjData["AchievementInfos"] : null; }
    }

    public DateTime ServerTime
    {
        get
        {
            if (m_pobjData.Contains("servertime"))
            {
                // servertime is read as six dash-separated integers in the order year, month, day,
                // hour, minute, second; fewer parts make the indexing throw.
                string[] stemp = m_pobjData["servertime"].ToString().Split('-');
                return new DateTime(int.Parse(stemp[0]), int.Parse(stemp[1]), int.Parse(stemp[2]), int.Parse(stemp[3]), int.Parse(stemp[4]), int.Parse(stemp[5]));
            }

            // Without servertime the local clock is returned; IsServerTime tells the two cases
            // apart.
            return DateTime.Now;
        }
    }

    public bool IsServerTime
    {
        get { return m_pobjData.Contains("servertime"); }
    }

    public string ToJson()
    {
        return m_pobjData.ToJson();
    }
}


/// <summary>
/// Reply type for Request2: Success needs a body with ret 0, and Data returns the whole body rather
/// than its data member.
/// </summary>
public class Response2
{
    private JsonData m_pobjData = null; // Raw data
    private string m_strwwwError; // www.error 错误消息，当连接错误时
    public string m_strRequestURL;

    public Response2()
    {
    }

    public void Init(JsonData ret)
    {
        if (ret == null)
        {
            DebugLog.LogError("HTTP 200 OK but no data");
            m_strwwwError = "HTTP 200 OK but no data";
        }
        m_pobjData = ret;
    }

    public void Init(string wwwError)
    {
        m_pobjData = null;
        m_strwwwError = wwwError;
    }

    public int Ret
    {
        get
        {
            if (NetError || !m_pobjData.Contains("ret"))
                return -1;

            return int.Parse(m_pobjData["ret"].ToString());
        }
    }

    public bool Success
    {
        get { return (m_pobjData != null) && (Ret == 0); }
    }

    public bool NetError
    {
        get { return (m_pobjData == null); }
    }

    public JsonData Data
    {
        get { return m_pobjData; }
    }

    public string ErrorMessage
    {
        get
        {
            if (Success)
                return string.Empty;

            if (NetError)
                return m_strwwwError;

            if (m_pobjData.Contains("message"))
                return m_pobjData["message"].ToString();
            if (m_pobjData.Contains("msg"))
                return m_pobjData["msg"].ToString();

            return "Unkown error.";
        }
    }

    public string ToJson()
    {
        return m_pobjData.ToJson();
    }
}
