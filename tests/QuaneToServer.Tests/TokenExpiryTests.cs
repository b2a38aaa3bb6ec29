using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

namespace QuaneToServer.Tests
{
    [Collection("Server")]
    public class TokenExpiryTests : IDisposable
    {
        readonly ServerFixture server = new ServerFixture(1);
        readonly HttpClient client = new HttpClient { BaseAddress = new Uri(ServerFixture.Url) };

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public async Task ExpiredIdTokenIsRefusedAndReplacedThroughDelegation()
        {
            var tokens = await ServerTests.Login(client, "alice", "alice-demo");
            await Task.Delay(2100);

            var refused = await client.SendAsync(ServerTests.Authorized(HttpMethod.Get, "hms/show_userexists_v6?user_id=1001", (string)tokens["id_token"]));
            var refresh = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "client_id", "<AUTH_CLIENT_ID>" },
                { "refresh_token", (string)tokens["refresh_token"] },
                { "grant_type", "urn:ietf:params:oauth:grant-type:jwt-bearer" }
            });
            var newToken = (string)JsonNode.Parse(await (await client.PostAsync("delegation", refresh)).Content.ReadAsStringAsync())["id_token"];
            var accepted = await client.SendAsync(ServerTests.Authorized(HttpMethod.Get, "hms/show_userexists_v6?user_id=1001", newToken));

            Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
            Assert.Equal(HttpStatusCode.OK, accepted.StatusCode);
        }
    }
}
