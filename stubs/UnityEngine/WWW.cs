// Stand-in for Unity's WWW (no network here): file:// URLs are read at once, http(s)://localhost and 127.0.0.1
// are fetched from this machine, and any other host ends at once with an error, so the game takes its local path.
using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Unity's WWW also exposes bytes, texture, responseHeaders and Dispose; this stub offers only
    /// text and the status members.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient();
        byte[] data = new byte[0];
        string failure;
        volatile bool done;

        public WWW(string url)
        {
            this.url = url;
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
                Finish(null, "Malformed URL");
            else if (uri.IsFile)
                Read(uri.LocalPath);
            else if ((uri.Scheme == "http" || uri.Scheme == "https") && (uri.Host == "localhost" || uri.Host == "127.0.0.1"))
                client.GetAsync(uri).ContinueWith(task =>
                {
                    if (task.IsFaulted)
                        Finish(null, task.Exception.GetBaseException().Message);
                    else if (!task.Result.IsSuccessStatusCode)
                        Finish(null, (int)task.Result.StatusCode + " " + task.Result.ReasonPhrase);
                    else
                        Finish(task.Result.Content.ReadAsByteArrayAsync().Result, null);
                });
            else
                Finish(null, "Cannot resolve destination host");
        }

        void Read(string path)
        {
            try { Finish(File.ReadAllBytes(path), null); }
            catch (Exception e) { Finish(null, e.Message); }
        }

        void Finish(byte[] result, string error)
        {
            data = result ?? new byte[0];
            failure = error;
            done = true;
        }

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        /// <summary>
        /// This is only 0 or 1 here, while Unity's WWW reports fractional progress as a download
        /// runs.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public string error { get { return done ? failure : null; } }
        public string text { get { return done ? Encoding.UTF8.GetString(data) : ""; } }
        public override bool keepWaiting { get { return !done; } }
    }
}
