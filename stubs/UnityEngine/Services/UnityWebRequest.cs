// Stand-in for UnityEngine.Networking's UnityWebRequest (the engine is not on this machine): real
// HTTP through HttpClient on a worker task; the frame runner polls it and marks the request done
// on the first frame after the response has been read (a failed request ends done with no body, or
// with the body of its error status, and a result other than Success).
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError
        }

        private static readonly HttpClient Client = new HttpClient();

        private readonly HttpMethod method;
        private readonly string url;
        private readonly HttpContent content;
        private long received;
        private long total;
        private int status;

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isDone { get; private set; }
        public Result result { get; private set; }

        private UnityWebRequest(HttpMethod method, string url, HttpContent content)
        {
            this.method = method;
            this.url = url;
            this.content = content;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(HttpMethod.Get, uri, null);
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            return new UnityWebRequest(HttpMethod.Post, uri, new FormUrlEncodedContent(formFields));
        }

        public float downloadProgress
        {
            get
            {
                long length = Interlocked.Read(ref total);
                if (isDone)
                {
                    return 1;
                }
                return length > 0 ? (float)Interlocked.Read(ref received) / length : 0;
            }
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
            Task<byte[]> task = Task.Run(Fetch);
            EngineLoop.AddTicker(() =>
            {
                if (!task.IsCompleted)
                {
                    return true;
                }
                downloadHandler.data = task.IsCompletedSuccessfully ? task.Result : new byte[0];
                result = !task.IsCompletedSuccessfully ? Result.ConnectionError : status >= 400 ? Result.ProtocolError : Result.Success;
                isDone = true;
                operation.isDone = true;
                return false;
            });
            return operation;
        }

        private async Task<byte[]> Fetch()
        {
            using HttpRequestMessage request = new HttpRequestMessage(method, url) { Content = content };
            using HttpResponseMessage response = await Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
            status = (int)response.StatusCode;
            Interlocked.Exchange(ref total, response.Content.Headers.ContentLength ?? 0);
            using Stream stream = await response.Content.ReadAsStreamAsync();
            MemoryStream body = new MemoryStream();
            byte[] buffer = new byte[8192];
            int count;
            while ((count = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
            {
                body.Write(buffer, 0, count);
                Interlocked.Add(ref received, count);
            }
            return body.ToArray();
        }

        // Nothing is left to release here: the HTTP message and its form body go when the reply
        // has been read.
        public void Dispose()
        {
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }

        public string text
        {
            get { return data == null ? null : Encoding.UTF8.GetString(data); }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }
}
