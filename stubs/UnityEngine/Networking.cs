// Stand-in for the engine's (Unity's) web calls: WWWForm, WWW and UnityWebRequest doing real HTTP.
// The environment variable GAME_WEB_REDIRECT (e.g. http://127.0.0.1:5123) points every request at
// this machine: the scheme, host and port of each URL are replaced by it, the path is kept.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal Task task;
        public bool isDone { get { return task == null || task.IsCompleted; } }
    }

    public class WWWForm
    {
        internal readonly List<(string name, string value)> fields = new List<(string, string)>();
        internal readonly List<(string name, byte[] data, string fileName, string mimeType)> files = new List<(string, byte[], string, string)>();
        public void AddField(string aFieldName, string aValue) { fields.Add((aFieldName, aValue)); }
        public void AddBinaryData(string aFieldName, byte[] aContents, string aFileName = null, string aMimeType = null)
        {
            files.Add((aFieldName, aContents, aFileName ?? "file.dat", aMimeType ?? "application/octet-stream"));
        }

        internal HttpContent ToContent()
        {
            if (files.Count == 0) return new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.name, f.value)));
            var content = new MultipartFormDataContent();
            foreach (var f in fields) content.Add(new StringContent(f.value ?? ""), f.name);
            foreach (var f in files)
            {
                var bytes = new ByteArrayContent(f.data);
                bytes.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.mimeType);
                content.Add(bytes, f.name, f.fileName);
            }
            return content;
        }
    }

    internal static class Web
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        internal static string Redirect(string aUrl)
        {
            string to = Environment.GetEnvironmentVariable("GAME_WEB_REDIRECT");
            if (string.IsNullOrEmpty(to)) return aUrl;
            var u = new Uri(aUrl);
            return to.TrimEnd('/') + u.PathAndQuery;
        }

        internal static async Task<HttpResponseMessage> Send(HttpRequestMessage aRequest)
        {
            aRequest.RequestUri = new Uri(Redirect(aRequest.RequestUri.ToString()));
            return await client.SendAsync(aRequest).ConfigureAwait(false);
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Task<string> task;
        public WWW(string aUrl)
        {
            url = aUrl;
            task = Task.Run(async () =>
            {
                try
                {
                    var r = await Web.Send(new HttpRequestMessage(HttpMethod.Get, aUrl)).ConfigureAwait(false);
                    // A response with a failing HTTP status still returns its body as text and
                    // leaves error null here, whereas Unity's WWW reports such a status in error.
                    return await r.Content.ReadAsStringAsync().ConfigureAwait(false);
                }
                catch (Exception e) { error = e.Message; return string.Empty; }
            });
        }
        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public string text { get { return task.Result; } }
        /// <summary>The frame waits for the answer (up to ten seconds), so a run of frames sees it in order.</summary>
        public override bool keepWaiting { get { task.Wait(10000); return !isDone; } }
        /// <summary>
        /// Dispose does nothing in this stub, while Unity's releases the request's native
        /// resources; UnityWebRequest.Dispose below is the same.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = string.Empty;
        public byte[] data { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        readonly HttpMethod method;
        readonly WWWForm form;
        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
        Dictionary<string, string> responseHeaders = new Dictionary<string, string>();

        UnityWebRequest(string aUrl, HttpMethod aMethod, WWWForm aForm) { url = aUrl; method = aMethod; form = aForm; }

        public static UnityWebRequest Post(string aUrl, WWWForm aForm) { return new UnityWebRequest(aUrl, HttpMethod.Post, aForm); }

        public string url { get; set; }
        public long responseCode { get; private set; }
        public bool isError { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();

        public void SetRequestHeader(string aName, string aValue) { requestHeaders[aName] = aValue; }
        public Dictionary<string, string> GetResponseHeaders() { return responseHeaders; }

        public UnityWebRequestAsyncOperation Send()
        {
            var op = new UnityWebRequestAsyncOperation();
            op.task = Task.Run(async () =>
            {
                try
                {
                    var request = new HttpRequestMessage(method, url) { Content = form?.ToContent() };
                    foreach (var h in requestHeaders) request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    var response = await Web.Send(request).ConfigureAwait(false);
                    responseCode = (long)response.StatusCode;
                    responseHeaders = response.Headers.Concat(response.Content.Headers).ToDictionary(h => h.Key, h => string.Join(", ", h.Value));
                    downloadHandler.data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    downloadHandler.text = System.Text.Encoding.UTF8.GetString(downloadHandler.data);
                }
                catch (Exception e)
                {
                    isError = true;
                    error = e.Message;
                }
                isDone = true;
            });
            return op;
        }

        public void Dispose() { }
    }
}
