// Stand-in for Unity's web requests (UnityEngine.Networking.UnityWebRequest and the legacy
// UnityEngine.WWW): real HTTP through .NET's HttpClient, which honours http_proxy. A request runs
// in the background; coroutines wait on it and read the result on the main thread once it is done.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace UnityEngine
{
    // What a finished request gives: the body and the HTTP status, or the failure's message.
    internal sealed class HttpResult
    {
        public string text = string.Empty;
        public int status;
        public string reason;
        public string failure;

        // Never faults: a failure is recorded in the result. A client per request, so it takes the
        // proxy (HttpClient.DefaultProxy, from http_proxy) as it is now.
        public static async Task<HttpResult> Send(string url, byte[] postData)
        {
            HttpResult result = new HttpResult();
            try
            {
                using HttpClient client = new HttpClient();
                HttpResponseMessage response;
                if (postData == null)
                {
                    response = await client.GetAsync(url).ConfigureAwait(false);
                }
                else
                {
                    ByteArrayContent content = new ByteArrayContent(postData);
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    response = await client.PostAsync(url, content).ConfigureAwait(false);
                }
                using (response)
                {
                    result.status = (int)response.StatusCode;
                    result.reason = response.ReasonPhrase ?? response.StatusCode.ToString();
                    result.text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                result.failure = e.Message;
            }
            return result;
        }
    }

    public class WWW : CustomYieldInstruction
    {
        private readonly Task<HttpResult> request;

        // Starts a GET at once.
        public WWW(string url)
        {
            request = HttpResult.Send(url, null);
        }

        // Starts a POST of the bytes at once.
        public WWW(string url, byte[] postData)
        {
            request = HttpResult.Send(url, postData ?? new byte[0]);
        }

        public override bool keepWaiting
        {
            get { return !request.IsCompleted; }
        }

        // The body; "" until done.
        public string text
        {
            get { return request.IsCompleted ? request.Result.text : string.Empty; }
        }

        // null until done and on success; "404 Not Found" for an HTTP failure, else the failure's message.
        public string error
        {
            get
            {
                if (!request.IsCompleted)
                {
                    return null;
                }
                HttpResult r = request.Result;
                if (r.failure != null)
                {
                    return r.failure;
                }
                return r.status >= 400 ? r.status + " " + r.reason : null;
            }
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private readonly string url;
        private Task<HttpResult> request;

        private UnityWebRequest(string url)
        {
            this.url = url;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        // Starts the request; the operation is done when it has finished.
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (request != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its properties cannot be modified");
            }
            request = HttpResult.Send(url, null);
            return new UnityWebRequestAsyncOperation(this);
        }

        // The body; "" until done.
        public DownloadHandler downloadHandler
        {
            get { return new DownloadHandler(isDone ? request.Result.text : string.Empty); }
        }

        internal bool isDone
        {
            get { return request != null && request.IsCompleted; }
        }

        // null until done and on success; "HTTP/1.1 404 Not Found" for an HTTP failure, else the
        // failure's message.
        public string error
        {
            get
            {
                if (!isDone)
                {
                    return null;
                }
                HttpResult r = request.Result;
                if (r.failure != null)
                {
                    return r.failure;
                }
                return r.status >= 400 ? "HTTP/1.1 " + r.status + " " + r.reason : null;
            }
        }

        // Lets go of the response it holds, as the engine frees the request's native buffers.
        public void Dispose()
        {
            request = null;
        }
    }

    // What UnityWebRequest.Get receives into: the body.
    public class DownloadHandler
    {
        internal DownloadHandler(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly UnityWebRequest webRequest;

        internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest)
        {
            this.webRequest = webRequest;
        }

        public override bool isDone
        {
            get { return webRequest.isDone; }
        }
    }
}
