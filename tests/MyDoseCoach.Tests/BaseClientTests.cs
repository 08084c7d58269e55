/*
 * Tests BaseClient against an HttpListener on a free local port. Each test starts a background
 * serving loop with Serve, whose handler chooses the status and body, then checks what the
 * client's response object reports. The nested Client sends GET and POST through SendRequest,
 * counts failure callbacks and retries only 401 answers. Closing the listener in Dispose also ends
 * the serving loop. One test skips the network and passes a response message straight to
 * SetResponseMessage.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Symenix.RestAPI;
using Xunit;

namespace MyDoseCoach.Tests
{
    public class BaseClientTests : IDisposable
    {
        /// <summary>
        /// Only "name" is mapped; Newtonsoft's default deserialization skips JSON members with no
        /// property, such as the served "other".
        /// </summary>
        class NameResponse : BaseSerializableResponse
        {
            [JsonProperty("name")]
            public string Name { get; set; }
        }

        class Client : BaseClient
        {
            /// <summary>
            /// Counts calls to OnHttpRequestFailed, so a test can tell how many failed attempts the
            /// client reported.
            /// </summary>
            public int Failures;

            public Client(string baseAddress)
            {
                BaseAddress = baseAddress;
                // Longer than the 3 s server delay in CancelledCallGivesCanceled, so there the
                // token ends the call, not this timeout.
                Timeout = TimeSpan.FromSeconds(10);
            }

            public Task<NameResponse> Get(string path, UrlEncodedValues values = null) => SendRequest<NameResponse>(HttpMethod.Get, path, values);

            public Task<NameResponse> Post(string path, JObject body, CancellationToken token) => SendRequest<NameResponse>(HttpMethod.Post, path, body, token);

            protected override void OnHttpRequestFailed(HttpClientErrorArgs args)
            {
                Failures++;
                // As UnauthorizedIsRetriedUntilTheThirdTry expects, RetryCount 0 and 1 ask for a
                // retry and 2 does not, giving three requests and three failures; any other status
                // is not retried.
                args.Retry = args.Response.StatusCode == 401 && args.RetryCount < 2;
            }
        }

        readonly HttpListener listener = new HttpListener();
        readonly string address;

        public BaseClientTests()
        {
            // Port 0 lets the system pick a free port; the probe is stopped so the HttpListener
            // can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // HttpListener prefixes must end with "/"; the client's paths are relative to this
            // base address.
            address = $"http://127.0.0.1:{port}/api/1.0/";
            listener.Prefixes.Add(address);
            listener.Start();
        }

        /// <summary>
        /// Closing the listener makes the pending GetContextAsync in Serve throw, which ends its
        /// loop.
        /// </summary>
        public void Dispose() => listener.Close();

        // Answers each request with the status and body that the handler returns for it.
        void Serve(Func<HttpListenerRequest, (int, string)> handler, TimeSpan delay = default)
        {
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    // A closed listener throws here, and the loop stops.
                    try { ctx = await listener.GetContextAsync(); } catch { return; }
                    var (status, body) = handler(ctx.Request);
                    // The default delay is zero, so answers go out at once unless a test asks for
                    // a wait.
                    await Task.Delay(delay);
                    ctx.Response.StatusCode = status;
                    var bytes = Encoding.UTF8.GetBytes(body);
                    // Write errors are swallowed, since the client may already have dropped the
                    // connection, as a cancelled call does.
                    try { await ctx.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length); ctx.Response.Close(); } catch { }
                }
            });
        }

        [Fact]
        public async Task JsonBodyPopulatesResponseAndValuesBecomeQuery()
        {
            string query = null;
            Serve(r => { query = r.Url.Query; return (200, "{\"name\":\"ok\",\"other\":1}"); });
            var values = new UrlEncodedValues();
            values.Add(("limit", "1"), ("status", "active,pending"));

            var response = await new Client(address).Get("patient/7/careplan", values);

            Assert.True(response.Success);
            Assert.Equal(200, response.StatusCode);
            Assert.Equal("ok", response.Name);
            // Values become the query in the order added, and the comma is percent-encoded as %2C.
            Assert.Equal("?limit=1&status=active%2Cpending", query);
        }

        [Fact]
        public async Task UnauthorizedIsRetriedUntilTheThirdTry()
        {
            int calls = 0;
            Serve(r => { Interlocked.Increment(ref calls); return (401, ""); });
            var client = new Client(address);

            var response = await client.Get("patient");

            Assert.Equal(3, calls);
            Assert.Equal(3, client.Failures);
            Assert.False(response.Success);
            Assert.Equal(401, response.StatusCode);
        }

        [Fact]
        public async Task UnparsableBodyGivesBadContent()
        {
            // Status 200 with a body that is not JSON must still be reported as failed.
            Serve(r => (200, "<html>"));

            var response = await new Client(address).Get("clientcheck");

            Assert.False(response.Success);
            Assert.Equal(-4093, response.StatusCode);
        }

        // A body that arrives after its headers, not yet buffered.
        class LateContent : HttpContent
        {
            protected override async Task SerializeToStreamAsync(System.IO.Stream stream, TransportContext context)
            {
                await Task.Delay(200);
                var bytes = Encoding.UTF8.GetBytes("<html>");
                await stream.WriteAsync(bytes, 0, bytes.Length);
            }

            protected override bool TryComputeLength(out long length)
            {
                // With no known length, the body can only be had through SerializeToStreamAsync,
                // after its 200 ms wait.
                length = -1;
                return false;
            }
        }

        [Fact]
        public void UnbufferedBodyIsReadAndCheckedBeforeTheCallReturns()
        {
            IResponse response = new NameResponse();

            // The call is synchronous and the asserts follow it directly, so the late body must
            // already be read and parsed when it returns.
            response.SetResponseMessage(new HttpResponseMessage(HttpStatusCode.OK) { Content = new LateContent() });

            Assert.Equal("<html>", response.RawContent);
            Assert.Equal(-4093, response.StatusCode);
        }

        [Fact]
        public async Task CancelledCallGivesCanceled()
        {
            Serve(r => (200, "{}"), TimeSpan.FromSeconds(3));
            // The token fires after 200 ms, well before the server's 3 s delayed answer.
            using var cts = new CancellationTokenSource(TimeSpan.FromMilliseconds(200));

            var response = await new Client(address).Post("identity/x", new JObject(), cts.Token);

            Assert.Equal(-4094, response.StatusCode);
        }

        [Fact]
        public async Task UnreachableHostGivesException()
        {
            // Closed before any request, so nothing listens at the address and the connection
            // fails; one failure callback means the client made no retry.
            listener.Close();
            var client = new Client(address);

            var response = await client.Get("clientcheck");

            Assert.Equal(-4095, response.StatusCode);
            Assert.Equal(1, client.Failures);
        }
    }
}
