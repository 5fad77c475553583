// Stands in for the Unity engine: UnityEngine.WWW, real HTTP (and file://) on a background task.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : YieldInstruction, IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseCookies = false });
        private static int s_InFlight;

        // Requests still on the network: while any is, a frame takes its real time (EngineLoop.Step).
        internal static bool AnyInFlight { get { return Volatile.Read(ref s_InFlight) > 0; } }

        private readonly string m_Url;
        private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        private volatile bool m_Done;
        private float m_Progress;
        private string m_Error;
        private byte[] m_Bytes = new byte[0];
        private Dictionary<string, string> m_Headers = new Dictionary<string, string>();

        // A null postData makes a GET, anything else a POST of those bytes.
        public WWW(string url, byte[] postData, Hashtable headers)
        {
            m_Url = url;
            Interlocked.Increment(ref s_InFlight);
            Task.Run(() => Run(postData, headers));
        }

        public string url { get { return m_Url; } }
        public bool isDone { get { return m_Done; } }
        public float progress { get { return m_Done ? 1f : Volatile.Read(ref m_Progress); } }
        public string error { get { return m_Done ? m_Error : null; } }
        public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
        public Dictionary<string, string> responseHeaders { get { return m_Done ? m_Headers : new Dictionary<string, string>(); } }

        public string text
        {
            get
            {
                byte[] b = bytes;
                return System.Text.Encoding.UTF8.GetString(b).TrimStart('\uFEFF');
            }
        }

        public Texture2D texture
        {
            get
            {
                // When the bytes are not a PNG or JPEG, this stays an 8x8 texture with no pixels
                // filled in, where Unity gives a small question-mark image.
                var tex = new Texture2D(8, 8);
                tex.LoadImage(bytes);
                return tex;
            }
        }

        public AssetBundle assetBundle { get { return AssetBundle.FromBytes(bytes); } }

        internal override bool keepWaiting { get { return !isDone; } }

        public void Dispose()
        {
            m_Cancel.Cancel();
        }

        private async Task Run(byte[] postData, Hashtable headers)
        {
            try
            {
                if (m_Url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                {
                    m_Bytes = File.ReadAllBytes(new Uri(m_Url).LocalPath);
                    return;
                }
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, m_Url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null)
                {
                    foreach (DictionaryEntry entry in headers)
                    {
                        string name = entry.Key.ToString();
                        string value = Convert.ToString(entry.Value);
                        if (!request.Headers.TryAddWithoutValidation(name, value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(name);
                            request.Content.Headers.TryAddWithoutValidation(name, value);
                        }
                    }
                }
                using (HttpResponseMessage response = await s_Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token))
                {
                    // Header names in capitals, as the engine gives them; the last of repeated ones wins.
                    var found = new Dictionary<string, string>();
                    found["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (var h in response.Headers)
                    {
                        foreach (string v in h.Value) found[h.Key.ToUpperInvariant()] = v;
                    }
                    foreach (var h in response.Content.Headers)
                    {
                        foreach (string v in h.Value) found[h.Key.ToUpperInvariant()] = v;
                    }
                    m_Headers = found;
                    long total = response.Content.Headers.ContentLength ?? -1;
                    var body = new MemoryStream();
                    using (Stream stream = await response.Content.ReadAsStreamAsync(m_Cancel.Token))
                    {
                        var buffer = new byte[16384];
                        int n;
                        while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, m_Cancel.Token)) > 0)
                        {
                            body.Write(buffer, 0, n);
                            if (total > 0)
                            {
                                Volatile.Write(ref m_Progress, Math.Min(0.99f, (float)body.Length / total));
                            }
                        }
                    }
                    m_Bytes = body.ToArray();
                    if (!response.IsSuccessStatusCode)
                    {
                        m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                m_Error = e is OperationCanceledException ? "Aborted" : e.Message;
            }
            finally
            {
                m_Done = true;
                Interlocked.Decrement(ref s_InFlight);
            }
        }
    }
}
