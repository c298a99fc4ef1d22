/*
 * A singleton Unity component that sends form, JSON and plain requests as coroutines. Each
 * coroutine polls its WWW once per frame until the request finishes, fails or passes a timeout,
 * then turns the body into LitJson data through Process. Request builds game-server URLs from
 * GameClient's host plus an incrementing &v= sequence. Request2 targets
 * GameClient.m_strPleasureGroundURL, and the RequestUrl overloads take a full URL. OnResponse
 * replies go through one shared Response object and Request2 replies through a shared Response2;
 * each is filled, handed to the global handlers and the caller, then reset. A cookie received on a
 * game-server reply is kept and added to m_hashHeaders by every later GenCookie.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Net;
using UnityEngine;
using ICSharpCode.SharpZipLib.GZip;
using LitJson;

/// <summary>
/// HTTP 通讯客户端
/// </summary>
public class HttpClient : MonoBehaviour
{
    private static HttpClient _instance = null;
    /// <summary>
    /// Shared decompression buffer used by every gzip reply; chunks of up to 1024 bytes are read
    /// into it and appended to a fresh output stream.
    /// </summary>
    private static byte[] m_szUnzipBuffer = new byte[1024];
    private static Dictionary<string, int> ban;

    //封包序列
    private int m_n32Opid = 0;

    //HTTP Timeout
    private float m_fTimeout = 30f;
    private float m_fBattleTimeout = 60f;
    /// <summary>
    /// Last SET-COOKIE value taken from a Request reply; while it is empty, GenCookie adds no
    /// Cookie header.
    /// </summary>
    private string m_strCookie = string.Empty;

    // Events
    private OnResponse m_pfunErrorHandler = null;
    /// <summary>
    /// Runs only on parsed replies to requests made through Request, where Post gets bFilter true.
    /// </summary>
    private OnResponse m_pfunFilter = null;
    private OnResponse2 m_pfunErrorHandler2 = null;
    /// <summary>
    /// Headers passed to every WWW built by Post, Post2 and PostUrlJson; Get sends none of them.
    /// </summary>
    public Dictionary<string, string> m_hashHeaders = new Dictionary<string, string>();
    /// <summary>
    /// One Response instance serves every OnResponse callback and the PostUrlJson error handler,
    /// and Post resets it after the callbacks return, so a callback must read what it needs before
    /// returning.
    /// </summary>
    private Response m_pobjResponse = new Response();
    private Response2 m_pobjResponse2 = new Response2();

    public delegate void OnResponse(Response ret);

    public delegate void OnResponse2(Response2 ret);

    public delegate void OnAck(JsonData ret);

    public delegate void OnGet(WWW www);

    public static HttpClient Instance
    {
        get
        {
            // An existing component in the loaded scene is used first, and a new GameObject is
            // created only if none is found; either way the object is renamed and kept across
            // scene loads.
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof (HttpClient)) as HttpClient;
                if (_instance == null)
                {
                    GameObject go = new GameObject();
                    _instance = go.AddComponent<HttpClient>();
                }

                _instance.gameObject.name = "HttpClient";
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    public float Timeout
    {
        // 秒
        set { m_fTimeout = value; }
        get { return m_fTimeout; }
    }

    public float BattleTimeout
    {
        // 秒
        set { m_fBattleTimeout = value; }
        get { return m_fBattleTimeout; }
    }

    void Awake()
    {
        // A second HttpClient placed in a scene destroys its whole GameObject, so only the
        // instance returned by Instance handles requests.
        if (Instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }
    }

    public void SetErrorHandler(OnResponse handler)
    {
        // Handlers are combined with +=, so each call adds one more, and registering the same
        // handler twice makes it run twice.
        m_pfunErrorHandler += handler;
    }

    public void SetErrorHandler2(OnResponse2 handler)
    {
        m_pfunErrorHandler2 += handler;
    }

    public void SetFilter(OnResponse filter)
    {
        m_pfunFilter += filter;
    }

    public void GenCookie()
    {
        // Called before each form request so the stored cookie is sent; Content-Type is set every
        // time regardless of the cookie.
        if (!String.IsNullOrEmpty(m_strCookie))
        {
            m_hashHeaders["Cookie"] = m_strCookie;
        }

        m_hashHeaders["Content-Type"] = "application/x-www-form-urlencoded";
    }

    public void ClearCookie()
    {
        m_strCookie = string.Empty;
        // Both the value and the header must go, because GenCookie only writes the header when a
        // cookie exists and would otherwise leave the old one in place.
        m_hashHeaders.Remove("Cookie");
    }

    public bool Request(string operation, WWWForm data, OnResponse callback, float timeout)
    {
        GenCookie();
        // Example: for the operation "login.php?do=MpLogin" and sequence 4321, the URL is the
        // host, then login.php?do=MpLogin&v=4321, then GameClient.Param; the operation must
        // already contain a query string for &v= to join it.
        string url = GameClient.Instance.m_strHost + operation + GenOpID() + GameClient.Instance.Param;
        DebugLog.Log("Request-->" + url);
        // Returns true at once; the result arrives later through callback.
        StartCoroutine(Post(url, data, callback, true, timeout));
        return true;
    }

    public bool Request(string operation, WWWForm data, OnResponse callback)
    {
        return Request(operation, data, callback, m_fTimeout);
    }

    public bool Request2(string operation, WWWForm data, OnResponse2 callback)
    {
        GenCookie();
        // No &v= sequence and no Param are added here, and the reply goes to Response2 with its
        // own error handler.
        string url = GameClient.Instance.m_strPleasureGroundURL + operation;
        DebugLog.Log("Request2-->" + url);
        StartCoroutine(Post2(url, data, callback));
        return true;
    }

    public bool RequestUrl(string url, WWWForm data, OnResponse callback)
    {
        DebugLog.Log("RequestUrl-->" + url);
        GenCookie();
        // With bFilter false, a SET-COOKIE on this reply is ignored and the filter is skipped, but
        // the error handler still runs on failure.
        StartCoroutine(Post(url, data, callback, false, m_fTimeout));
        return true;
    }

    public bool RequestUrlJson(string url, JsonData data, OnAck callback)
    {
        DebugLog.Log("RequestUrlJson-->" + url);
        // GenCookie is not called here, so the headers are whatever the last form request left,
        // including the form Content-Type.
        StartCoroutine(PostUrlJson(url, data, callback));
        return true;
    }

    public bool Request(string file, OnGet callback)
    {
        string url = GameClient.Instance.m_strHost + file;
        RequestUrl(url, callback);
        return true;
    }

    public bool RequestUrl(string url, OnGet callback)
    {
        return RequestUrl(url, null, callback);
    }

    public bool RequestUrl(string url, WWWForm data, OnGet callback)
    {
        DebugLog.Log("RequestUrl Get-->" + url);
        StartCoroutine(Get(url, data, callback));
        return true;
    }

    IEnumerator Post(string url, WWWForm data, OnResponse callback, bool bFilter, float timeout)
    {
        // An empty or missing form gives a null body, which makes WWW send a GET instead of a
        // POST.
        WWW www = new WWW(url,
                          data == null || data.data.Length == 0 ? null : data.data,
                          m_hashHeaders);

        float reqTime = 0;
        // Elapsed time is summed from Time.deltaTime once per frame; at 60 frames per second, a 30
        // s timeout is reached after about 1800 frames.
        while (!www.isDone && www.error == null && reqTime < timeout)
        {
            reqTime += Time.deltaTime;
            yield return 0;
        }

        // With no callback the reply is dropped entirely: no error handler, no filter and no
        // cookie update.
        if (callback == null)
            yield break;

        m_pobjResponse.m_strRequestURL = url;
        // Server no response
        if (!string.IsNullOrEmpty(www.error) || reqTime >= timeout)
        {
            // The word "timeout" or the WWW error text becomes the Response's error message.
            string error = reqTime >= timeout ? "timeout" : www.error;
            DebugLog.Log("Operation \"" + url + "\" failed because " + error);
            m_pobjResponse.Init(error);
            if (m_pfunErrorHandler != null)
                m_pfunErrorHandler(m_pobjResponse);
            if (callback != null)
                callback(m_pobjResponse);
            yield break;
        }

        // Only Request calls, where bFilter is true, may replace the stored cookie, and the new
        // value is sent from the next GenCookie onward.
        if (bFilter && www.responseHeaders.ContainsKey("SET-COOKIE"))
        {
            m_strCookie = www.responseHeaders["SET-COOKIE"];
            DebugLog.Log("SET-COOKIE: " + m_strCookie);
        }

        JsonData ret = Process(www);
        if (ret != null)
        {
            m_pobjResponse.Init(ret);
            if (!m_pobjResponse.Success)
            {
                DebugLog.Log("Operation \"" + url + "\" failed because " + m_pobjResponse.ErrorMessage);
            }

            // The filter sees successful and failed replies alike, before the caller does.
            if (m_pfunFilter != null && bFilter)
                m_pfunFilter(m_pobjResponse);
            if (callback != null)
                callback(m_pobjResponse);
        }
        else // Http 200 OK But no data
        {
            DebugLog.LogError("Error: HTTP Server return nothing  " + url);
            // A null string leaves NetError true and makes ErrorMessage return null for an empty
            // reply.
            m_pobjResponse.Init((string)null);
            if (m_pfunErrorHandler != null)
                m_pfunErrorHandler(m_pobjResponse);
            if (callback != null)
                callback(m_pobjResponse);
        }

        // The reset runs after the callbacks so the next reply starts without this body; it also
        // clears HasNewVersion.
        m_pobjResponse.Init((string)null);
    }

    IEnumerator Post2(string url, WWWForm data, OnResponse2 callback)
    {
        WWW www = new WWW(url,
                          data == null || data.data.Length == 0 ? null : data.data,
                          m_hashHeaders);

        float reqTime = 0;
        while (!www.isDone && www.error == null && reqTime < m_fTimeout)
        {
            reqTime += Time.deltaTime;
            yield return 0;
        }

        if (callback == null)
            yield break;

        m_pobjResponse2.m_strRequestURL = url;
        // Server no response
        if (!string.IsNullOrEmpty(www.error) || reqTime >= m_fTimeout)
        {
            string error = reqTime >= m_fTimeout ? "timeout" : www.error;
            DebugLog.Log("Operation \"" + url + "\" failed because " + error);
            m_pobjResponse2.Init(error);
            if (m_pfunErrorHandler2 != null)
                m_pfunErrorHandler2(m_pobjResponse2);
            if (callback != null)
                callback(m_pobjResponse2);
            yield break;
        }

        JsonData ret = Process(www);
        if (ret != null)
        {
            m_pobjResponse2.Init(ret);
            if (!m_pobjResponse2.Success)
            {
                DebugLog.Log("Operation \"" + url + "\" failed because " + m_pobjResponse2.Ret);
            }
            // Unlike in Post, error handler 2 runs for every parsed reply, successful ones
            // included.
            if (m_pfunErrorHandler2 != null)
                m_pfunErrorHandler2(m_pobjResponse2);
            if (callback != null)
                callback(m_pobjResponse2);
        }
        else // Http 200 OK But no data
        {
            DebugLog.LogError("Error: HTTP Server return nothing  " + url);
            m_pobjResponse2.Init((string)null);
            if (m_pfunErrorHandler2 != null)
                m_pfunErrorHandler2(m_pobjResponse2);
            if (callback != null)
                callback(m_pobjResponse2);
        }

        m_pobjResponse2.Init((string)null);
    }

    IEnumerator PostUrlJson(string url, JsonData data, OnAck callback)
    {
        byte[] buff = null;
        if (data != null)
        {
            buff = System.Text.Encoding.UTF8.GetBytes(data.ToJson());
        }

        WWW www = new WWW(url, buff, m_hashHeaders);

        float reqTime = 0;
        while (!www.isDone && www.error == null && reqTime < m_fTimeout)
        {
            reqTime += Time.deltaTime;
            yield return 0;
        }

        if (callback == null)
            yield break;

        // Server no response
        if (!string.IsNullOrEmpty(www.error) || reqTime >= m_fTimeout)
        {
            string error = reqTime >= m_fTimeout ? "timeout" : www.error;
            DebugLog.Log(error);
            m_pobjResponse.Init(error);
            if (m_pfunErrorHandler != null)
                m_pfunErrorHandler(m_pobjResponse);
            // On failure the caller receives null instead of a Response, and the error text goes
            // only to the OnResponse error handler.
            if (callback != null)
                callback(null);
            yield break;
        }

        JsonData ret = Process(www);

        // ret can be null here when the body was empty.
        if (callback != null)
            callback(ret);
    }

    IEnumerator Get(string url, WWWForm data, OnGet callback)
    {
        // With a form this becomes a POST. The loop below may end by timeout and the WWW is passed
        // on as it is, so the callback must check isDone and error itself.
        WWW www = data == null ? new WWW(url) : new WWW(url, data);

        float reqTime = 0;
        while (!www.isDone && www.error == null && reqTime < m_fTimeout)
        {
            reqTime += Time.deltaTime;
            yield return 0;
        }

        callback(www);
    }

    public JsonData Process(WWW www)
    {
        JsonData ret = Process(www, true);
        if (ret != null)
            DebugLog.Log(ret.ToJson());

        return ret;
    }

    public JsonData Process(WWW www, bool bUTF8)
    {
        DebugLog.Log("Process " + www.isDone + " " + www.bytes.Length + " " + www.url);

        // An unfinished WWW, such as one cut off by timeout, yields null, which Post treats as an
        // empty reply.
        if (!www.isDone)
            return null;

        string headEnc = string.Empty;

        if (www.responseHeaders.TryGetValue("CONTENT-ENCODING", out headEnc))
        {
            // Only gzip is decoded; any other encoding falls through, and the raw bytes are parsed
            // as they are.
            switch (headEnc)
            {
                case "gzip":
                    GZipInputStream gzi = new GZipInputStream(new MemoryStream(www.bytes));
                    MemoryStream ostream = new MemoryStream();
                    int szRead = 0;
                    while ((szRead = gzi.Read(m_szUnzipBuffer, 0, m_szUnzipBuffer.Length)) != 0)
                    {
                        ostream.Write(m_szUnzipBuffer, 0, szRead);
                    }
                    byte[] utfRead = ostream.ToArray();
                    gzi.Close();
                    ostream.Dispose();
                    // The gzip branch always decodes as UTF-8 and ignores bUTF8.
                    return JsonMapper.ToObject(new String(System.Text.Encoding.UTF8.GetChars(utfRead)));
                default:
                    break;
            }
        }

        // This test comes after the gzip handling, so only an uncompressed empty body gives null
        // here.
        if (www.bytes.Length == 0)
            return null;

        if (bUTF8)
            return JsonMapper.ToObject(System.Text.Encoding.UTF8.GetString(www.bytes, 0, www.bytes.Length));
        else
            return JsonMapper.ToObject(www.text);
    }

    /// <summary>
    /// 生成封包序列
    /// </summary>
    /// <returns></returns>
    public string GenOpID()
    {
        // The counter is seeded once with Random.Range(1000, 9999), which returns 1000 to 9998 for
        // integers. A seed of 4321 gives &v=4321, then &v=4322 on the next request, and the
        // counter is never reset.
        if (m_n32Opid == 0)
        {
            m_n32Opid = UnityEngine.Random.Range(1000, 9999);
        }

        return "&v=" + (m_n32Opid++);
    }
}
