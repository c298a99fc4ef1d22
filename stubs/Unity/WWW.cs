// Stand-in for the Unity engine: WWW does real HTTP with System.Net.Http (POST when it has data,
// else GET; no automatic decompression). error is null on a 2xx answer; responseHeaders keys are
// upper case. WWWForm builds application/x-www-form-urlencoded data.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private static readonly System.Net.Http.HttpClient s_http = new System.Net.Http.HttpClient(
            new HttpClientHandler { AutomaticDecompression = DecompressionMethods.None, UseCookies = false, AllowAutoRedirect = true })
        {
            Timeout = System.Threading.Timeout.InfiniteTimeSpan
        };

        private readonly string m_url;
        // As in Unity, an answer shows from the frame after the request, never inside the frame
        // that made it.
        private readonly int m_frame = Time.frameCount;
        private volatile bool m_done;
        private string m_error;
        private byte[] m_bytes = new byte[0];
        private Dictionary<string, string> m_headers = new Dictionary<string, string>();

        public WWW(string url) : this(url, (byte[])null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        public WWW(string url, byte[] postData) : this(url, postData, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_url = url;
            HttpRequestMessage request;
            try
            {
                request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            }
            catch (Exception e)
            {
                m_error = e.Message;
                m_done = true;
                return;
            }
            string contentType = "application/x-www-form-urlencoded";
            if (headers != null)
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                        contentType = h.Value;
                    else
                        request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            Task.Run(() => Send(request));
        }

        private async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await s_http.SendAsync(request))
                {
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
                        headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
                        headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    m_bytes = await response.Content.ReadAsByteArrayAsync();
                    m_headers = headers;
                    if (!response.IsSuccessStatusCode)
                        m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            m_done = true;
        }

        public string url
        {
            get { return m_url; }
        }

        public bool isDone
        {
            get { return m_done && Time.frameCount > m_frame; }
        }

        /// <summary>
        /// Progress is only 0 or 1 here, while Unity's WWW reports fractional progress during a
        /// download.
        /// </summary>
        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        public string error
        {
            get { return isDone ? m_error : null; }
        }

        public byte[] bytes
        {
            get { return isDone ? m_bytes : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public Dictionary<string, string> responseHeaders
        {
            get { return isDone ? m_headers : new Dictionary<string, string>(); }
        }

        /// A blank image: there is no renderer.
        public Texture2D texture
        {
            get { return new Texture2D(2, 2); }
        }

        /// <summary>
        /// Uri.EscapeDataString writes a space as %20, where Unity's EscapeURL writes +, and
        /// WWWForm.AddField here escapes the same way.
        /// </summary>
        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s);
        }
    }

    public class WWWForm
    {
        private readonly StringBuilder m_body = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (m_body.Length > 0)
                m_body.Append('&');
            m_body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? string.Empty));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(m_body.ToString()); }
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}
