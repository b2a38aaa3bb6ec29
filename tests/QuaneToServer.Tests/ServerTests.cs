using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

namespace QuaneToServer.Tests
{
    [Collection("Server")]
    public class ServerTests : IClassFixture<ServerFixture>
    {
        readonly HttpClient client = new HttpClient { BaseAddress = new System.Uri(ServerFixture.Url) };

        internal static async Task<JsonNode> Login(HttpClient client, string user, string password)
        {
            var body = new JsonObject { ["client_id"] = "YOUR_CLIENT_ID", ["username"] = user, ["password"] = password, ["grant_type"] = "password" };
            var response = await client.PostAsync("oauth/ro", new StringContent(body.ToJsonString(), Encoding.UTF8, "application/json"));
            return response.IsSuccessStatusCode ? JsonNode.Parse(await response.Content.ReadAsStringAsync()) : null;
        }

        internal static HttpRequestMessage Authorized(HttpMethod method, string path, string idToken, JsonNode body = null)
        {
            var request = new HttpRequestMessage(method, path);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", idToken);
            if (body != null)
            {
                request.Content = new StringContent(body.ToJsonString(), Encoding.UTF8, "application/json");
            }
            return request;
        }

        [Fact]
        public async Task SeedUserSignsInAndReadsTheirUserInfo()
        {
            var tokens = await Login(client, "alice@example.com", "alice-demo");

            var profile = JsonNode.Parse(await client.GetStringAsync("userinfo?access_token=" + (string)tokens["access_token"]));
            var user = await client.SendAsync(Authorized(HttpMethod.Get, "hms/show_userexists_v6?user_id=" + (string)profile["sub"], (string)tokens["id_token"]));
            var info = JsonNode.Parse(await user.Content.ReadAsStringAsync());
            Assert.Equal(1001, (long)info["UserID"]);
            Assert.Equal(10005, (long)info["Organisation"]);
            Assert.Equal("Demo Organisation", (string)info["OrganisationName"]);
        }

        [Fact]
        public async Task WrongPasswordGetsNoTokens()
        {
            var response = await client.PostAsync("oauth/ro", new StringContent("{\"username\":\"alice@example.com\",\"password\":\"guess\"}", Encoding.UTF8, "application/json"));

            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
            Assert.Contains("error", await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task PostedIssueAnswerIsAmongTheIssuesReadAfterSync()
        {
            var idToken = (string)(await Login(client, "alice", "alice-demo"))["id_token"];
            var answer = Answer("sync-test:1", 41, "Water under the fridge");

            var posted = await client.SendAsync(Authorized(HttpMethod.Post, "hms/transaction_v9/multiple", idToken, new JsonArray(answer)));
            var result = JsonNode.Parse(await posted.Content.ReadAsStringAsync());
            Assert.Equal(41, (long)Assert.Single(result["successful"].AsArray())["controltrans_id"]);

            var issues = await client.SendAsync(Authorized(HttpMethod.Get, "casetransaction?my_transactions=true&without_closed=true&with_closed_14days_issues=true&orderBy=LogDate&orderMethod=-1&organisation=10005&page=1&per_page=20", idToken));
            var issue = JsonNode.Parse(await issues.Content.ReadAsStringAsync())["Results"].AsArray().Single(x => (string)x["Note"] == "Water under the fridge");
            Assert.Equal("Kitchen", (string)issue["Location"]["Name"]);
            Assert.Equal("big puddle", (string)issue["Categories"][0]["Note"]);
        }

        [Fact]
        public async Task ResentAnswerIsStoredOnceAndAnAnswerOutsideTheTreeFails()
        {
            var idToken = (string)(await Login(client, "alice", "alice-demo"))["id_token"];
            var first = await Post(idToken, Answer("sync-test:2", 51, "Resent"));
            var again = await Post(idToken, Answer("sync-test:2", 52, "Resent"));
            var unknown = Answer("sync-test:3", 53, "Nowhere");
            unknown["control_id"] = 999;
            var failed = await Post(idToken, unknown);

            Assert.Equal((long)first["successful"][0]["transaction_id"], (long)again["successful"][0]["transaction_id"]);
            Assert.Empty(failed["successful"].AsArray());
            Assert.Equal(53, (long)Assert.Single(failed["failed"].AsArray())["ControlTransID"]);
        }

        async Task<JsonNode> Post(string idToken, JsonObject answer)
        {
            var response = await client.SendAsync(Authorized(HttpMethod.Post, "hms/transaction_v9/multiple", idToken, new JsonArray(answer)));
            return JsonNode.Parse(await response.Content.ReadAsStringAsync());
        }

        static JsonObject Answer(string uniqueId, int localId, string note)
        {
            return new JsonObject
            {
                ["user_id"] = 1001, ["control_id"] = 1, ["location_id"] = 101, ["questions_id"] = 5003, ["organisation"] = "10005",
                ["control_trans_id"] = localId, ["object_id"] = 1001, ["answer"] = null, ["note"] = note,
                ["trans_date"] = "2024-05-02 10:00:00", ["unique_id"] = uniqueId, ["image_count"] = 0, ["feedback_value"] = false,
                ["temperature"] = null, ["issueLoqId"] = null,
                ["categories"] = new JsonArray(new JsonObject { ["id"] = 7001, ["note"] = "big puddle", ["grid"] = null })
            };
        }
    }
}
