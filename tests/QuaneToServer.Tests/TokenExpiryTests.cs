/*
 * A server whose tokens live three seconds lets a login's token id expire during the test. The
 * expired token id must be refused, and a fresh one obtained from the refresh token must work.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using Xunit;

namespace QuaneToServer.Tests
{
    [Collection("Server")]
    public class TokenExpiryTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own short-lived-token server instead of the class fixture's default
        /// of 3600 seconds.
        /// </summary>
        readonly ServerFixture server = new ServerFixture(3);

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public async Task ExpiredIdTokenIsRefusedAndReplacedThroughDelegation()
        {
            var users = new UserWebRepository(ApiType.Local);
            var login = await users.Login("alice", "alice-demo", "device-1");
            // Waiting 3.5 seconds passes the 3-second lifetime with half a second to spare.
            await Task.Delay(3500);

            Assert.True(TokenValidator.HasExpired(login.TokenId));
            await Assert.ThrowsAsync<HttpRequestException>(() => users.GetUser(null, login.TokenId, ServerTests.AppVersion, "1001"));
            // The refresh token from the original login yields a new token id, used in place of
            // the expired one.
            var fresh = await new BaseWebRepository(ApiType.Local).RefreshToken(login.RefreshToken);

            Assert.Equal(1001, (await users.GetUser(null, fresh, ServerTests.AppVersion, "1001")).UserID);
        }
    }
}
