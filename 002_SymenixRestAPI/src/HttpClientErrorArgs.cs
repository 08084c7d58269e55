using System.Net.Http;

namespace Symenix.RestAPI
{
    /// <summary>
    /// Handed to BaseClient.OnHttpRequestFailed; setting Retry sends the request again.
    /// RetryCount is 0 on the first failure.
    /// </summary>
    public class HttpClientErrorArgs
    {
        public HttpClientErrorArgs(HttpRequestMessage request, IResponse response, int retryCount)
        {
            Request = request;
            Response = response;
            RetryCount = retryCount;
        }

        public HttpRequestMessage Request { get; }

        public IResponse Response { get; }

        public int RetryCount { get; }

        public bool Retry { get; set; }
    }
}
