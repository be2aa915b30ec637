/*
 * Runs RestClient against a one-shot HttpListener on the loopback address. Each test checks both
 * the parsed JSON reply and what the server received: method, content type, body and Accept
 * header.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using TaldaLor.Common.Http;
using Xunit;

namespace TaldaLor.Common.Tests
{
    public class RestClientTests
    {
        // Serves one request on 127.0.0.1 and answers the JSON number 7; the task yields what was received.
        private static (string url, Task<string[]> request) ServeOnce()
        {
            // Binding a TcpListener to port 0 lets the system pick a free port, which is released
            // again so that the HttpListener can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            string url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(url);
            listener.Start();
            return (url, Task.Run(async () =>
            {
                var context = await listener.GetContextAsync();
                var req = context.Request;
                string body = new StreamReader(req.InputStream).ReadToEnd();
                var reply = Encoding.UTF8.GetBytes("7");
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
                // The listener stops after one request, so each ServeOnce call serves exactly one
                // request.
                listener.Stop();
                return new[] { req.HttpMethod, req.ContentType, body, req.Headers["Accept"] };
            }));
        }

        [Fact]
        public async Task GetReadsJsonBody()
        {
            var (url, request) = ServeOnce();

            var response = await new RestClient().Get<int>(url);

            Assert.True(response.IsSuccess);
            Assert.Equal(7, response.Body);
            // A GET sends no content type and an empty body, and asks for application/json.
            Assert.Equal(new[] { "GET", null, "", "application/json" }, await request);
        }

        [Theory]
        [InlineData(null, "application/json; charset=utf-8", "\"a=1\"")]
        [InlineData("application/x-www-form-urlencoded", "application/x-www-form-urlencoded; charset=utf-8", "a=1")]
        public async Task PostSendsBodyByContentType(string contentTypeHeader, string sentType, string sentBody)
        {
            var (url, request) = ServeOnce();
            // With no headers, the string a=1 is sent as a quoted JSON string under a UTF-8 JSON
            // content type. With a form content type, the same string goes out unchanged and a
            // charset is appended to the type.
            var headers = contentTypeHeader == null ? null : new Dictionary<string, string> { { "Content-Type", contentTypeHeader } };

            var response = await new RestClient().Post<int>(url, "a=1", new Dictionary<string, string>(), headers);

            Assert.Equal(7, response.Body);
            // Accept is null on the POST, unlike on the GET.
            Assert.Equal(new[] { "POST", sentType, sentBody, null }, await request);
        }
    }
}
