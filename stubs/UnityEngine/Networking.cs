// Stand-in for Unity's web requests (UnityEngine.Networking): fetches for real from an http(s) or
// file URL on a worker thread; the request's AsyncOperation is done when the bytes are in.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] data;
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public DownloadHandlerTexture(bool readable)
        {
        }

        /// <summary>Null when the fetch failed.</summary>
        public Texture texture => data == null ? null : new Texture(data);
    }

    public class UnityWebRequest
    {
        readonly string url;
        public DownloadHandler downloadHandler;

        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        public AsyncOperation SendWebRequest()
        {
            var operation = new AsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    var uri = new Uri(url);
                    downloadHandler.data = uri.IsFile ? File.ReadAllBytes(uri.LocalPath) : await new HttpClient().GetByteArrayAsync(uri);
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message);
                }
                operation.done = true;
            });
            return operation;
        }

        public void Dispose()
        {
            downloadHandler = null;
        }
    }
}
