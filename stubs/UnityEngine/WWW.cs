// Stand-in for the engine's UnityEngine.WWW and WWWForm: a real HTTP GET/POST through HttpClient (or a
// file:// read) on a thread-pool task; isDone flips when it ends, so callers may poll or busy-wait.
// The environment variable GAME_SERVER_URL (e.g. http://127.0.0.1:5000) sends every http(s) request to
// that base URL instead of the host the code names, keeping the path and query.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        /// <summary>
        /// Requests give up after 60 seconds and the failure shows up in error; the engine's WWW
        /// has no such timeout.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        volatile bool finished;
        byte[] body = new byte[0];
        string errorText;
        Dictionary<string, string> headers = new Dictionary<string, string>();
        Texture2D textureValue;

        public string url { get; }

        public WWW(string url) : this(url, null, (Hashtable)null)
        {
        }

        public WWW(string url, byte[] postData) : this(url, postData, (Hashtable)null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headersTable())
        {
        }

        public WWW(string url, byte[] postData, Hashtable headers)
        {
            this.url = url;
            Task.Run(() => run(postData, headers));
        }

        internal static string target(string url)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(server) || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || (uri.Scheme != "http" && uri.Scheme != "https")) return url;
            return server.TrimEnd('/') + uri.PathAndQuery;
        }

        void run(byte[] postData, Hashtable requestHeaders)
        {
            try
            {
                if (url.StartsWith("file://"))
                {
                    body = File.ReadAllBytes(url.Substring("file://".Length));
                    return;
                }
                var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, target(url));
                if (postData != null) request.Content = new ByteArrayContent(postData);
                if (requestHeaders != null)
                    foreach (DictionaryEntry h in requestHeaders)
                    {
                        string name = h.Key.ToString(), value = h.Value?.ToString() ?? "";
                        if (!request.Headers.TryAddWithoutValidation(name, value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(name);
                            request.Content.Headers.TryAddWithoutValidation(name, value);
                        }
                    }
                using (HttpResponseMessage response = client.Send(request))
                {
                    body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    var received = new Dictionary<string, string>();
                    int code = (int)response.StatusCode;
                    received["STATUS"] = "HTTP/" + response.Version + " " + code + " " + response.ReasonPhrase;
                    foreach (var h in response.Headers) received[h.Key] = string.Join(", ", h.Value);
                    foreach (var h in response.Content.Headers) received[h.Key] = string.Join(", ", h.Value);
                    headers = received;
                    if (code < 200 || code >= 300) errorText = code + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                errorText = e.InnerException?.Message ?? e.Message;
            }
            finally
            {
                finished = true;
            }
        }

        public bool isDone => finished;

        public string error => finished ? errorText : null;

        public byte[] bytes => finished ? body : new byte[0];

        public string text => finished ? Encoding.UTF8.GetString(body) : "";

        public string data => text;

        public Dictionary<string, string> responseHeaders => finished ? headers : new Dictionary<string, string>();

        public Texture2D texture
        {
            get
            {
                // Builds one texture once the download has ended and returns that same object on
                // every later read, whereas the engine's texture makes a new Texture2D on each
                // read; before the end this gives null.
                if (textureValue == null && finished)
                {
                    textureValue = new Texture2D(2, 2);
                    textureValue.LoadImage(body);
                }
                return textureValue;
            }
        }

        public AssetBundle assetBundle { get; private set; }

        /// <summary>
        /// Empty here, so the download goes on, while the engine's Dispose stops an unfinished
        /// download and frees its data.
        /// </summary>
        public void Dispose()
        {
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            var www = new WWW(url);
            // The version is ignored and nothing is cached; assetBundle is an empty AssetBundle
            // named after the URL, set at once rather than built from the downloaded data as in
            // the engine.
            www.assetBundle = new AssetBundle { name = url };
            return www;
        }

        public static string EscapeURL(string s)
        {
            return System.Web.HttpUtility.UrlEncode(s, Encoding.UTF8);
        }

        public static string UnEscapeURL(string s)
        {
            return System.Web.HttpUtility.UrlDecode(s, Encoding.UTF8);
        }
    }

    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public byte[] data
        {
            get
            {
                var form = new StringBuilder();
                foreach (KeyValuePair<string, string> f in fields)
                {
                    if (form.Length > 0) form.Append('&');
                    form.Append(WWW.EscapeURL(f.Key)).Append('=').Append(WWW.EscapeURL(f.Value));
                }
                return Encoding.UTF8.GetBytes(form.ToString());
            }
        }

        internal Hashtable headersTable()
        {
            return new Hashtable(headers);
        }
    }
}
