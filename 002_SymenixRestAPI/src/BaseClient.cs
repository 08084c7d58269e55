/*
 * All five SendRequest overloads funnel into Send, which runs one attempt per loop pass: it builds
 * the URI and message, calls OnSendingHttpRequest, sends through the shared or own HttpClient,
 * calls OnHttpResponseReceived, and lets the response object judge success. A failed attempt goes
 * to OnHttpRequestFailed, and only its Retry flag starts another pass. Each pass gets a new
 * response object and a new request message, so nothing carries over between attempts. Caller
 * cancellation ends the loop at once, while a timeout is recorded as an exception and can be
 * retried.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Symenix.RestAPI
{
    /// <summary>
    /// Sends requests relative to BaseAddress and hands every outcome to a response object. A
    /// failed request goes through OnHttpRequestFailed, which may ask for it to be sent again.
    /// </summary>
    public abstract class BaseClient
    {
        /// <summary>
        /// Both clients have an infinite timeout so the Timeout property, applied per request
        /// through the linked token source, is the only limit; that lets instances with different
        /// timeouts share this client.
        /// </summary>
        static readonly HttpClient sharedClient = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        HttpClient ownClient;

        /// <summary>
        /// True: all clients share one HttpClient.
        /// </summary>
        public bool UseSingleton { get; set; }

        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(100);

        public string UserAgent { get; set; }

        public string BaseAddress { get; set; }

        HttpClient Client
        {
            get
            {
                if (UseSingleton)
                {
                    return sharedClient;
                }
                // Created on first use when UseSingleton is false and kept for the instance's
                // lifetime.
                return ownClient ?? (ownClient = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan });
            }
        }

        protected Task<T> SendRequest<T>(HttpMethod method, string path) where T : IResponse, new()
        {
            return Send<T>(method, path, null, null, CancellationToken.None);
        }

        protected Task<T> SendRequest<T>(HttpMethod method, string path, UrlEncodedValues parameters) where T : IResponse, new()
        {
            return Send<T>(method, path, parameters, null, CancellationToken.None);
        }

        protected Task<T> SendRequest<T>(HttpMethod method, string path, JObject content) where T : IResponse, new()
        {
            return Send<T>(method, path, null, content, CancellationToken.None);
        }

        protected Task<T> SendRequest<T>(HttpMethod method, string path, CancellationToken token) where T : IResponse, new()
        {
            return Send<T>(method, path, null, null, token);
        }

        protected Task<T> SendRequest<T>(HttpMethod method, string path, JObject content, CancellationToken token) where T : IResponse, new()
        {
            return Send<T>(method, path, null, content, token);
        }

        protected virtual void OnSendingHttpRequest(HttpRequestMessage request)
        {
        }

        protected virtual void OnHttpResponseReceived(HttpRequestMessage request, HttpResponseMessage response)
        {
        }

        protected virtual void OnHttpRequestFailed(HttpClientErrorArgs args)
        {
        }

        async Task<T> Send<T>(HttpMethod method, string path, UrlEncodedValues parameters, JObject content, CancellationToken token) where T : IResponse, new()
        {
            // There is no upper bound: the loop ends only on success, on caller cancellation, or
            // when the handler leaves Retry false; RetryCount is 0 on the first failure, 1 on the
            // second.
            for (int retryCount = 0; ; retryCount++)
            {
                var response = new T();
                var uri = new UriBuilder(new Uri(new Uri(BaseAddress), path));
                if (parameters != null)
                {
                    // Setting Query replaces any query already written in path.
                    uri.Query = parameters.ToString();
                }

                // The request is disposed at the end of each pass, so HttpClientErrorArgs.Request
                // is only usable inside OnHttpRequestFailed.
                using (var request = new HttpRequestMessage(method, uri.Uri))
                using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(token))
                {
                    if (content != null)
                    {
                        request.Content = new StringContent(content.ToString(Formatting.None), Encoding.UTF8, "application/json");
                    }
                    if (!String.IsNullOrEmpty(UserAgent))
                    {
                        request.Headers.TryAddWithoutValidation("User-Agent", UserAgent);
                    }

                    try
                    {
                        OnSendingHttpRequest(request);
                        // The timer starts after OnSendingHttpRequest, so time spent in that hook
                        // is not counted.
                        timeout.CancelAfter(Timeout);
                        using (var msg = await Client.SendAsync(request, HttpCompletionOption.ResponseContentRead, timeout.Token).ConfigureAwait(false))
                        {
                            OnHttpResponseReceived(request, msg);
                            await msg.Content.LoadIntoBufferAsync().ConfigureAwait(false);
                            response.SetResponseMessage(msg);
                        }
                    }
                    catch (OperationCanceledException) when (token.IsCancellationRequested)
                    {
                        response.SetCanceled();
                        return response;
                    }
                    catch (OperationCanceledException ex)
                    {
                        // Any other cancellation comes from the linked source's timer.
                        response.SetException(new TimeoutException("The request timed out", ex));
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from the two hooks land here too, because they run inside the
                        // try.
                        response.SetException(ex);
                    }

                    if (response.Success)
                    {
                        return response;
                    }

                    var args = new HttpClientErrorArgs(request, response, retryCount);
                    OnHttpRequestFailed(args);
                    if (!args.Retry)
                    {
                        return response;
                    }
                }
            }
        }
    }
}
