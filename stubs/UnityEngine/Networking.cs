// Stand-in for UnityEngine.Networking (UnityWebRequest): a real HTTP GET through HttpClient on a task;
// the operation is done on a later frame. HttpClient's default proxy reads http_proxy on Linux.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal volatile bool m_Done;
        public override bool isDone { get { return m_Done; } }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient();
        string url;
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest { url = uri };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage res = await s_Client.GetAsync(url))
                    {
                        int code = (int)res.StatusCode;
                        downloadHandler.text = Encoding.UTF8.GetString(await res.Content.ReadAsByteArrayAsync());
                        if (code >= 400)
                        {
                            isHttpError = true;
                            error = "HTTP/1.1 " + code + " " + res.ReasonPhrase;
                        }
                    }
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    // On failure the error is the message of the thrown .NET exception (its inner
                    // one when present), so its wording differs from Unity's own network error
                    // texts.
                    error = e.InnerException != null ? e.InnerException.Message : e.Message;
                }
                op.m_Done = true;
            });
            return op;
        }

        // The response is read and released in SendWebRequest; nothing native is held.
        public void Dispose() { }
    }
}
