/*
 * Runs the HTTP drivers against a TestHttpServer, which answers every request with the status and
 * body its handler returns and records what arrived, so each test can check both the parsed result
 * and what went over the wire. The OAuth tests cover a token reply and mapped error replies. The
 * client tests cover a bearer header, the machine id, an empty body read as None, retries on PUT,
 * and a single HttpClientError raised through SimpleControllerClient.
 */
using System.Linq;
using System.Threading.Tasks;
using Scalable.Drivers;
using Scalable.Tests.Support;
using Xunit;

namespace Scalable.Tests
{
    public class OAuthTests
    {
        [Fact]
        public async Task TokenReplyBecomesAccessTokenWithItsRoles()
        {
            // The handler ignores the request and always returns this token body, so only what
            // OAuth parses from it and what it sent is under test.
            using var server = new TestHttpServer((req, body) => (200,
                "{\"access_token\":\"abc\",\"token_type\":\"bearer\",\"id\":\"u1\",\"roles\":1,\"version\":\"1.0.0\",\"building\":\"Tower\",\"machine_id\":\"m1\"}"));
            var oauth = new OAuth(new CompressionHttpClient());

            // The fourth argument is the machine id, which is expected back as the x-machine-id
            // header.
            var result = await oauth.GetTokenAsync(server.Address, "admin", "secret", "m1");

            Assert.True(result.IsPass);
            var token = result.GetOr(null);
            Assert.Equal("abc", token.Key);
            // The reply's "roles" value of 1 is expected to map to AccessLevel.Administrators.
            Assert.Equal(AccessLevel.Administrators, token.Roles);
            Assert.Equal("Tower", token.Building);
            server.Requests.TryPeek(out var sent);
            Assert.Equal("/Token", sent.request.Url.AbsolutePath);
            Assert.Contains("grant_type=password", sent.body);
            Assert.Equal("m1", sent.request.Headers["x-machine-id"]);
        }

        /// <summary>
        /// Each error string comes back with status 400 and must map to its own ConnectionStatus.
        /// </summary>
        [Theory]
        [InlineData("server_error", ConnectionStatus.ServerError)]
        [InlineData("invalid_grant", ConnectionStatus.NotFound)]
        public async Task ErrorRepliesMapToTheirStatusAndAreNotRetried(string error, ConnectionStatus expected)
        {
            using var server = new TestHttpServer((req, body) => (400, "{\"error\":\"" + error + "\",\"error_description\":\"x\"}"));
            var oauth = new OAuth(new CompressionHttpClient());

            var result = await oauth.GetTokenAsync(server.Address, "admin", "wrong");

            Assert.True(result.IsFail);
            Assert.Equal(expected, result.GetFailOr(ConnectionStatus.None));
            // Exactly one recorded request shows that an error reply is not retried.
            Assert.Single(server.Requests);
        }
    }

    public class RestClientTests
    {
        [Fact]
        public async Task PutWithAnEmptyReplyIsResentByRetryClient()
        {
            using var server = new TestHttpServer((req, body) => (200, ""));
            var client = new RetryClient(new CompressionHttpClient()) { Address = server.Address };

            // The reply is 200 with an empty body, yet three requests arrive, so RetryClient
            // resends this PUT and still ends with None.
            var result = await client.PutAsync("AcUnits/1", new { OnOff = 3 });

            Assert.True(result.IsNone);
            Assert.Equal(3, server.Requests.Count);
        }

        [Fact]
        public async Task GetOfAnEmptyBodyIsNoneAndSendsBearerAndMachineId()
        {
            using var server = new TestHttpServer((req, body) => (200, ""));
            // The token's key and type, with DeviceId, are expected as the Authorization and
            // x-machine-id headers.
            var client = new RestClient(new CompressionHttpClient())
            {
                Address = server.Address,
                Token = new AccessToken("key1", "Bearer", "u", AccessLevel.Users, "1", "b", "m"),
                DeviceId = "device-9",
            };

            var result = await client.GetAsync<string[]>("AcUnits");

            Assert.True(result.IsNone);
            server.Requests.TryPeek(out var sent);
            // The relative path "AcUnits" is sent under /api/v1/.
            Assert.Equal("/api/v1/AcUnits", sent.request.Url.AbsolutePath);
            Assert.Equal("Bearer key1", sent.request.Headers["Authorization"]);
            Assert.Equal("device-9", sent.request.Headers["x-machine-id"]);
        }

        [Fact]
        public async Task AFailureIsReportedOnceThroughTheControllerClient()
        {
            // Every reply is 500, so RetryClient may send several requests, yet the test expects
            // only one HttpClientError.
            using var server = new TestHttpServer((req, body) => (500, ""));
            var controller = new SimpleControllerClient(new RetryClient(new CompressionHttpClient()), new HubClient(), new DownloadClient(new CompressionHttpClient())) { Address = server.Address };
            var errors = 0;
            ((INotifyDriver)controller).HttpClientError += e => errors++;

            await ((IRestClient)controller).GetAsync<string[]>("AcUnits");

            Assert.Equal(1, errors);
        }

        [Fact]
        public async Task GetDeserializesABody()
        {
            using var server = new TestHttpServer((req, body) => (200, "[\"a\",\"b\"]"));
            var client = new RestClient(new CompressionHttpClient()) { Address = server.Address };

            var result = await client.GetAsync<string[]>("AcUnits");

            // A JSON array body is deserialized into the requested type.
            Assert.Equal(new[] { "a", "b" }, result.GetOr(null));
        }
    }
}
