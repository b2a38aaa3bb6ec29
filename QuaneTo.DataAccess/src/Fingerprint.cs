/*
 * SQLite row that pairs a user id and name with an access token and a refresh token, keyed by an
 * auto-incremented Id that PrimaryKey also returns.
 */
using Galnolio.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class Fingerprint : BaseEntity
    {
        public override object PrimaryKey
        {
            get
            {
                return Id;
            }
        }

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
    }
}
