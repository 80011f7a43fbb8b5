// Stand-in for the servers the game calls by fixed URL: the page album's photo upload (Graph API),
// the game's fallback token helper and the geo-location service. One small HTTP server on loopback
// that works from each request; GAME_WEB_REDIRECT points the game's requests at it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Servers
{
    public class StandInServer : IDisposable
    {
        public class Upload
        {
            public string albumID;
            public Dictionary<string, string> fields = new Dictionary<string, string>();
            public int imageBytes;
            public bool accepted;
        }

        readonly HttpListener listener = new HttpListener();
        readonly HashSet<string> pageTokens;
        readonly string fallbackToken, condiment;
        public readonly List<Upload> uploads = new List<Upload>();
        public readonly List<Dictionary<string, string>> helperRequests = new List<Dictionary<string, string>>();
        public string Url { get; private set; }

        /// <summary>Starts on a free loopback port; the album takes aPageTokens and aFallbackToken, which the helper hands out to callers who hash with aCondiment.</summary>
        public StandInServer(IEnumerable<string> aPageTokens, string aFallbackToken, string aCondiment)
        {
            pageTokens = new HashSet<string>(aPageTokens) { aFallbackToken };
            fallbackToken = aFallbackToken;
            condiment = aCondiment;
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            Task.Run(Serve);
        }

        /// <summary>Points the game's web requests at this server.</summary>
        public void Redirect() { Environment.SetEnvironmentVariable("GAME_WEB_REDIRECT", Url); }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception e) { Reply(context, 500, "{\"error\":\"" + e.Message + "\"}"); }
            }
        }

        void Answer(HttpListenerContext aContext)
        {
            var request = aContext.Request;
            string path = request.Url.AbsolutePath;
            byte[] body;
            using (var ms = new MemoryStream()) { request.InputStream.CopyTo(ms); body = ms.ToArray(); }
            var files = new Dictionary<string, byte[]>();
            var fields = Form(request.ContentType ?? "", body, files);

            // Any path starting with /json gets the caller's address with an empty country and
            // city and zero coordinates, where a geo-location service would look the address up.
            if (path.StartsWith("/json"))
            {
                Reply(aContext, 200, "{\"ip\":\"" + request.RemoteEndPoint.Address + "\",\"country_code\":\"\",\"country_name\":\"\",\"city\":\"\",\"latitude\":0,\"longitude\":0}");
            }
            else if (path == "/backup/helper.php" && request.HttpMethod == "POST")
            {
                helperRequests.Add(fields);
                string expected = MD5(Get(fields, "userID") + Get(fields, "accessToken") + condiment);
                bool ok = Get(fields, "hash") == expected;
                Reply(aContext, 200, ok ? "{\"error\":false,\"accessToken\":\"" + new string(fallbackToken.Reverse().ToArray()) + "\"}" : "{\"error\":true}");
            }
            else if (path.EndsWith("/photos") && request.HttpMethod == "POST")
            {
                var upload = new Upload { albumID = path.Trim('/').Split('/')[0], fields = fields, imageBytes = files.TryGetValue("image", out var img) ? img.Length : 0 };
                // Any token in the set with any non-empty file part named image is accepted; the
                // bytes are never checked as a picture, as the Graph API would check them.
                upload.accepted = pageTokens.Contains(Get(fields, "access_token")) && upload.imageBytes > 0;
                uploads.Add(upload);
                // Ids are counted here, rejected uploads included: a third upload, if accepted,
                // gets id 1003 and post_id made of the album id, an underscore and 3.
                if (upload.accepted) Reply(aContext, 200, "{\"id\":\"" + (1000 + uploads.Count) + "\",\"post_id\":\"" + upload.albumID + "_" + uploads.Count + "\"}");
                else Reply(aContext, 400, "{\"error\":{\"message\":\"Error validating access token\",\"type\":\"OAuthException\",\"code\":190}}");
            }
            else Reply(aContext, 404, "{\"error\":{\"message\":\"Unknown path\",\"code\":803}}");
        }

        static string Get(Dictionary<string, string> aFields, string aKey) { return aFields.TryGetValue(aKey, out var v) ? v : null; }

        static string MD5(string aText)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(aText)).Select(b => b.ToString("x2")));
        }

        /// <summary>The fields of a url-encoded or multipart body; multipart files go to aFiles.</summary>
        static Dictionary<string, string> Form(string aContentType, byte[] aBody, Dictionary<string, byte[]> aFiles)
        {
            var fields = new Dictionary<string, string>();
            if (aContentType.StartsWith("application/x-www-form-urlencoded"))
            {
                foreach (string pair in Encoding.UTF8.GetString(aBody).Split('&').Where(p => p.Length > 0))
                {
                    string[] kv = pair.Split(new[] { '=' }, 2);
                    fields[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
                }
            }
            else if (aContentType.StartsWith("multipart/form-data"))
            {
                string boundary = "--" + aContentType.Split(new[] { "boundary=" }, StringSplitOptions.None)[1].Trim('"');
                string text = Encoding.Latin1.GetString(aBody);
                foreach (string part in text.Split(new[] { boundary }, StringSplitOptions.None))
                {
                    int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                    if (split < 0) continue;
                    string headers = part.Substring(0, split);
                    string value = part.Substring(split + 4);
                    if (value.EndsWith("\r\n")) value = value.Substring(0, value.Length - 2);
                    string name = headers.Split(new[] { "name=" }, StringSplitOptions.None)[1].Split(';', '\r')[0].Trim('"');
                    if (headers.Contains("filename=")) aFiles[name] = Encoding.Latin1.GetBytes(value);
                    else fields[name] = Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(value));
                }
            }
            return fields;
        }

        static void Reply(HttpListenerContext aContext, int aStatus, string aJson)
        {
            byte[] data = Encoding.UTF8.GetBytes(aJson);
            aContext.Response.StatusCode = aStatus;
            aContext.Response.ContentType = "application/json";
            aContext.Response.OutputStream.Write(data, 0, data.Length);
            aContext.Response.Close();
        }

        public void Dispose() { listener.Close(); }
    }
}
