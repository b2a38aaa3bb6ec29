/*
 * These tests drive the data-access web repositories against one ServerFixture shared by the whole
 * class. The fixture has pointed ApiType.Local at its URL. Since the server's store lives for the
 * whole class, each test tells its own data apart by unique notes or transaction ids. The Server
 * collection keeps these tests from running beside TokenExpiryTests, whose fixture rewrites the
 * same local entries.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using Xunit;

namespace QuaneToServer.Tests
{
    [Collection("Server")]
    public class ServerTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// The same version string is sent on every call here and is reused by TokenExpiryTests.
        /// </summary>
        internal const string AppVersion = "Android_$1.0";

        readonly UserWebRepository users = new UserWebRepository(ApiType.Local);

        [Fact]
        public async Task SeedUserSignsInAndReadsTheirUserInfo()
        {
            var login = await users.Login("alice@example.com", "alice-demo", "device-1");
            // Delegation runs with the login's tokens before GetUser, which is given both the
            // access token and the token id.
            await users.Delegation(login.AccessToken, login.TokenId);

            var user = await users.GetUser(login.AccessToken, login.TokenId, AppVersion, null);

            // These ids and the name are the seed data for alice.
            Assert.Equal(1001, user.UserID);
            Assert.Equal(10005, user.OrganisationId);
            Assert.Equal("Demo Organisation", user.OrganisationName);
        }

        [Fact]
        public async Task WrongPasswordGetsNoTokens()
        {
            // A refused login surfaces as HttpRequestException rather than as empty tokens.
            await Assert.ThrowsAsync<HttpRequestException>(() => users.Login("alice@example.com", "guess", "device-1"));
        }

        [Fact]
        public async Task PostedIssueAnswerIsAmongTheIssuesReadAfterSync()
        {
            // Login accepts the bare user name here as well as the email used above.
            var login = await users.Login("alice", "alice-demo", "device-1");

            var response = await new TransactionWebRepository(ApiType.Local).PostTransactions(login.TokenId, AppVersion, "1001", new List<Transaction> { Answer(41, "Water under the fridge") });
            var issues = await new ChatWebRepository(ApiType.Local).GetMessages(login.TokenId, AppVersion, "1001", true, 10005, 1, 20);

            // ControlTransID echoes the local Id 41 given to Answer, which is how the sender
            // matches results to its own rows.
            Assert.Equal(41, Assert.Single(response.Successful).ControlTransID);
            // The note picks out this test's issue among any others the shared store already
            // holds.
            var issue = issues.Results.Single(x => x.Note == "Water under the fridge");
            Assert.Equal("Kitchen", issue.Location.Name);
            // Location 101 and category 7001 from Answer come back resolved to the name Kitchen
            // and the answer text.
            Assert.Equal("big puddle", issue.Categories.Single().Value);
        }

        [Fact]
        public async Task BothAnswersOfOneSendAreStoredTheirResendOnceAndAnAnswerOutsideTheTreeFails()
        {
            var login = await users.Login("alice", "alice-demo", "device-1");
            var transactions = new TransactionWebRepository(ApiType.Local);
            var unknown = Answer(53, "Nowhere");
            // ControlId 999 puts this answer outside the tree, so it must come back in Failed.
            unknown.ControlId = 999;

            // Both answers carry the same UniqueId from Answer and differ only in Id and note.
            var first = await transactions.PostTransactions(login.TokenId, AppVersion, "1001", new List<Transaction> { Answer(51, "Resent"), Answer(52, "Sent with it") });
            var again = await transactions.PostTransactions(login.TokenId, AppVersion, "1001", new List<Transaction> { Answer(51, "Resent"), Answer(52, "Sent with it") });
            var failed = await transactions.PostTransactions(login.TokenId, AppVersion, "1001", new List<Transaction> { unknown });

            // Two distinct ids show that the two answers were stored separately despite the shared
            // UniqueId.
            Assert.Equal(2, first.Successful.Select(x => x.TransactionID).Distinct().Count());
            // The resend must give back the same ids in the same order, not create new rows.
            Assert.Equal(first.Successful.Select(x => x.TransactionID), again.Successful.Select(x => x.TransactionID));
            Assert.Empty(failed.Successful);
            // Assert.Same requires the failed entry to hold the very Transaction object that was
            // passed in.
            Assert.Same(unknown, Assert.Single(failed.Failed).Transaction);
        }

        [Fact]
        public async Task AnAuditForOneSupplierHoldsItsItemsAndNoAuditIsMadeWithoutItems()
        {
            var login = await users.Login("alice", "alice-demo", "device-1");
            var audits = new AuditWebRepository(ApiType.Local);

            // With an empty first list the audit for supplier S2 gets that supplier's items.
            var dairy = await audits.CreateAudit(login.TokenId, 10005, AppVersion, "Dairy count", new List<long>(), new List<string> { "S2" }, 101, null);
            // Passing a list holding 4 instead must leave no items, and then CreateAudit returns
            // null rather than an empty audit.
            var none = await audits.CreateAudit(login.TokenId, 10005, AppVersion, "Dairy ice cream", new List<long> { 4 }, new List<string> { "S2" }, 101, null);

            // The names are sorted so that the order the server returns items in does not matter.
            Assert.Equal(new[] { "Cream 0.5L", "Milk 1L" }, dairy.Items.Select(x => x.ItemName).OrderBy(x => x));
            Assert.Null(none);
        }

        /// <summary>
        /// Builds an answer for seed user 1001 in organisation 10005 with control 1, location 101,
        /// question 5003 and category 7001. Only the local Id and the note vary between calls, and
        /// the date and UniqueId are fixed.
        /// </summary>
        static Transaction Answer(int localId, string note)
        {
            return new Transaction
            {
                Id = localId,
                UserId = 1001,
                ControlId = 1,
                LocationId = 101,
                ObjectId = 1001,
                QuestionsId = 5003,
                OrganisationId = "10005",
                Note = note,
                Date = "2024-05-02 10:00:00",
                UniqueId = "device-1:638500000000000000",
                Categories = new List<TransactionCategory> { new TransactionCategory { CategoryID = 7001, CategoryAnswer = "big puddle" } },
                Files = new List<TransactionFile>()
            };
        }
    }
}
