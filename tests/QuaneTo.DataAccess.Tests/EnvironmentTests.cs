/*
 * Checks that the environment choice lives in the database rather than in a repository instance.
 * With no choice stored, Production is reported. A Local choice made through one repository is
 * read by a new UserRepository and survives Logout, while the id token does not.
 */
using QuaneTo.DataAccess;
using Xunit;

namespace QuaneTo.DataAccess.Tests
{
    public class EnvironmentTests : DatabaseTest
    {
        [Fact]
        public void WithoutAChoiceTheEnvironmentIsProduction()
        {
            Assert.Equal(ApiType.Production, new BaseRepository(Connection, null).GetSelectedApi());
        }

        [Fact]
        public void AChosenEnvironmentIsReadByNewRepositoriesAndOutlivesTheLogout()
        {
            new BaseRepository(Connection, null).ChangeApi(ApiType.Local);

            var user = new UserRepository(Connection, null);
            Assert.Equal(ApiType.Local, user.GetSelectedApi());

            user.SetTokenId(Jwt.WithExpiry(System.DateTimeOffset.UtcNow.AddHours(1)));
            user.Logout();

            Assert.Equal(ApiType.Local, new UserRepository(Connection, null).GetSelectedApi());
            Assert.Null(user.GetTokenId());
        }
    }
}
