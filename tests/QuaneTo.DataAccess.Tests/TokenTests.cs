/*
 * Covers how repositories store and renew tokens. TokenStoreTests checks that the three tokens are
 * stored in settings in a form different from what was saved, yet a new repository reads them back
 * unchanged. A stored value that cannot be read back throws SessionExpireException. TokenValidator
 * judges expiry by the exp claim. SessionTests runs against a LocalServer: an expired id token
 * makes the next fetch call /delegation with the refresh token first, and a refused refresh throws
 * RefreshTokenException without sending the fetch.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using Xunit;

namespace QuaneTo.DataAccess.Tests
{
    public class TokenStoreTests : DatabaseTest
    {
        [Fact]
        public void SavedTokensAreStoredEncryptedAndReadBack()
        {
            var repository = new BaseRepository(Connection, null);
            var settings = new SettingsDbRepositoy(Connection);
            var idToken = Jwt.WithExpiry(DateTimeOffset.UtcNow.AddHours(1));

            repository.SetTokenId(idToken);
            repository.SetAccessToken("access-1");
            repository.SetRefreshToken("refresh-1");

            // Reading the raw setting shows the value was not stored as given; the test does not
            // check which transformation was applied.
            Assert.NotEqual(idToken, settings.GetSettingsValue(SettingsKeys.TokenId.ToString()));
            Assert.NotEqual("access-1", settings.GetSettingsValue(SettingsKeys.AccessToken.ToString()));
            Assert.NotEqual("refresh-1", settings.GetSettingsValue(SettingsKeys.RefreshToken.ToString()));

            var later = new BaseRepository(Connection, null);
            Assert.Equal(idToken, later.GetTokenId());
            Assert.Equal("access-1", later.GetAccessToken());
            Assert.Equal("refresh-1", later.GetRefreshToken());
        }

        [Fact]
        public void AnUnreadableStoredTokenEndsTheSession()
        {
            var repository = new BaseRepository(Connection, null);
            // With nothing stored, the getter returns null rather than throwing.
            Assert.Null(repository.GetTokenId());

            // This writes the setting directly, bypassing SetTokenId, so the stored text is not in
            // the form the getter expects.
            new SettingsDbRepositoy(Connection).SaveSettings(SettingsKeys.TokenId.ToString(), "not encrypted");
            Assert.Throws<SessionExpireException>(() => repository.GetTokenId());
        }

        [Fact]
        public void TheIdTokenExpiresAtItsExpClaim()
        {
            Assert.True(TokenValidator.HasExpired(Jwt.WithExpiry(DateTimeOffset.UtcNow.AddMinutes(-1))));
            Assert.False(TokenValidator.HasExpired(Jwt.WithExpiry(DateTimeOffset.UtcNow.AddMinutes(5))));
            // A string that cannot be parsed as a token counts as expired.
            Assert.True(TokenValidator.HasExpired("not a token"));
        }
    }

    [Collection("LocalServer")]
    public class SessionTests : DatabaseTest
    {
        [Fact]
        public async Task AnExpiredIdTokenIsRefreshedBeforeTheRequest()
        {
            var fresh = Jwt.WithExpiry(DateTimeOffset.UtcNow.AddHours(1));
            // The handler routes by path: /delegation returns a fresh id token, the contacts path
            // returns one contact, and anything else returns 404.
            using (var server = new LocalServer((method, path) =>
                path == "/delegation" ? (200, "{\"id_token\":\"" + fresh + "\"}")
                : path == "/crisisPlan/GetContacts" ? (200, "[{\"Name\":\"Emergency desk\",\"Site\":\"Main site\",\"Group\":\"Emergency\"}]")
                : (404, "")))
            {
                var settings = new BaseRepository(Connection, null);
                settings.ChangeApi(ApiType.Local);
                // An id token that expired five minutes ago forces a refresh before any other
                // request is sent.
                settings.SetTokenId(Jwt.WithExpiry(DateTimeOffset.UtcNow.AddMinutes(-5)));
                settings.SetRefreshToken("refresh-1");

                var contacts = new ContactsRepository(Connection, null);
                await contacts.FetchContacts("Android_$1.0", "10005");

                // The path order shows the refresh happened first, and the bearer header shows the
                // fetch used the refreshed token.
                Assert.Equal(new[] { "/delegation", "/crisisPlan/GetContacts" }, server.Requests.Select(x => x.Path));
                Assert.Contains("refresh-1", server.Requests[0].Body);
                Assert.Equal("Bearer " + fresh, server.Requests[1].Authorization);
                // The refreshed token is saved back, so a later read returns it.
                Assert.Equal(fresh, contacts.GetTokenId());
                Assert.Equal("Emergency desk", (await contacts.GetContacts()).Single().Name);
            }
        }

        [Fact]
        public async Task AFailedRefreshIsReportedAsSuchAndNoRequestIsSent()
        {
            // Every path answers 401, so the refresh itself fails.
            using (var server = new LocalServer((method, path) => (401, "{\"error\":\"invalid_token\"}")))
            {
                var settings = new BaseRepository(Connection, null);
                settings.ChangeApi(ApiType.Local);
                settings.SetTokenId(Jwt.WithExpiry(DateTimeOffset.UtcNow.AddMinutes(-5)));
                settings.SetRefreshToken("refresh-1");

                var contacts = new ContactsRepository(Connection, null);
                await Assert.ThrowsAsync<RefreshTokenException>(() => contacts.FetchContacts("Android_$1.0", "10005"));

                // Only the refresh call reached the server; the contacts request was never sent.
                Assert.Equal(new[] { "/delegation" }, server.Requests.Select(x => x.Path));
            }
        }
    }
}
