/*
 * Tests the validation base types and the HTTP client service. ValidationTests checks that a blank
 * message removes a field from ValidationErrors and that a form's IsValid changes only when
 * Validate runs. HttpClientServiceTests gives each test its own one-shot HttpListener on a free
 * loopback port. The service calls that listener, and the test then asserts on the request headers
 * the listener captured. The headers task finishes only after the request arrives, so it is
 * awaited after the client call returns.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Infrastructure.Common.Model;
using Infrastructure.Common.Services;
using Infrastructure.Common.Validation;
using Newtonsoft.Json;
using Xunit;

namespace Rallatia.Tests
{
    public class ValidationTests
    {
        /// <summary>
        /// A minimal ValidationBase whose ValidateSelf only ever writes the Name message and never
        /// blanks it, so the second test depends on Validate to drop a stale message once Name is
        /// filled.
        /// </summary>
        private class NameForm : ValidationBase
        {
            public string Name { get; set; }

            protected override void ValidateSelf()
            {
                if (string.IsNullOrEmpty(Name))
                {
                    // Writing a non-blank message through the indexer is what marks the field
                    // invalid.
                    ValidationErrors["Name"] = "Name is required";
                }
            }
        }

        [Fact]
        public void BlankMessageRemovesTheFieldAndClearEmptiesAll()
        {
            var errors = new ValidationErrors();
            errors["Name"] = "Required";
            errors["Email"] = "Invalid";
            Assert.False(errors.IsValid);

            // An all-space message removes the entry rather than storing it, and the other field
            // is left as it was.
            errors["Name"] = "  ";
            Assert.Equal(string.Empty, errors["Name"]);
            Assert.Equal("Invalid", errors["Email"]);

            // Reading a key that is not present gives string.Empty, not null or an exception, both
            // after a removal and after Clear.
            errors.Clear();
            Assert.True(errors.IsValid);
            Assert.Equal(string.Empty, errors["Email"]);
        }

        [Fact]
        public void IsValidIsTheSnapshotOfTheLastValidate()
        {
            var form = new NameForm();
            form.Validate();
            Assert.False(form.IsValid);
            Assert.Equal("Name is required", form.ValidationErrors["Name"]);

            // Setting the property does not revalidate, so IsValid keeps the result of the earlier
            // Validate until Validate runs again.
            form.Name = "Ana";
            Assert.False(form.IsValid);
            form.Validate();
            Assert.True(form.IsValid);
            Assert.Equal(string.Empty, form.ValidationErrors["Name"]);
        }
    }

    public class HttpClientServiceTests
    {
        /// <summary>
        /// Answers one request on 127.0.0.1 with the given body and hands back its headers.
        /// </summary>
        private static (string url, Task<WebHeaderCollection> headers) Serve(string body)
        {
            // Binding port 0 makes the OS pick a free port; the probe is stopped at once so
            // HttpListener can take that port through its prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            // The prefix must end with a slash; the returned URL adds "/feed", which still falls
            // under this prefix.
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            // Exactly one request is answered, after which the listener stops, so each Serve call
            // serves a single client call.
            var headers = Task.Run(async () =>
            {
                var context = await listener.GetContextAsync();
                // The headers are copied into a new collection before the response closes, so the
                // test can still read them after the context is gone.
                var received = new WebHeaderCollection();
                received.Add(context.Request.Headers);
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
                listener.Stop();
                return received;
            });
            return ($"http://127.0.0.1:{port}/feed", headers);
        }

        [Fact]
        public async Task KeyedCallsSendTheApplicationKey()
        {
            var (url, headers) = Serve("{}");
            await new HttpClientService().PostAsync("secret-key", url, new { Name = "x" });
            // The key passed as the first argument arrives in the X-ZUMO-APPLICATION request
            // header.
            Assert.Equal("secret-key", (await headers)["X-ZUMO-APPLICATION"]);
        }

        [Fact]
        public async Task TrackedCallsSendTheTrackAsJson()
        {
            var (url, headers) = Serve("{}");
            var track = new Track { Type = "User", Platform = "Android", Device = "d1", EventId = "e1" };
            await new HttpClientService().GetTrackedAsync("k", url, track);
            var received = await headers;
            Assert.Equal("k", received["X-ZUMO-APPLICATION"]);
            // The TRACK header holds the Track serialized as JSON with camel-case keys, so EventId
            // "e1" arrives as "eventId":"e1".
            var sent = JsonConvert.DeserializeObject<Dictionary<string, string>>(received["TRACK"]);
            Assert.Equal("e1", sent["eventId"]);
            Assert.Equal("User", sent["type"]);
        }

        public class Rss
        {
            public string Title { get; set; }
        }

        [Fact]
        public async Task FeedThatDoesNotParseGivesTheDefault()
        {
            // The body is not XML, so parsing fails and GetRSSAsync returns default, which is null
            // for the Rss class; the headers task is not needed here.
            var (url, _) = Serve("this is not xml");
            Assert.Null(await new HttpClientService().GetRSSAsync<Rss>(url));
        }
    }
}
