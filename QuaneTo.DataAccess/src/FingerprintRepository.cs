/*
 * Keeps the locally stored fingerprint login. It checks for and returns a stored fingerprint
 * holding both tokens, logs in by exchanging that fingerprint's refresh token for a new token id,
 * and registers or removes the fingerprint. Each write runs Cleanup before Register on
 * FingerprintDbRepository. The user id is read from settings once, in the constructor.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.Linq;

namespace QuaneTo.DataAccess
{
    public class FingerprintRepository : BaseRepository, IFingerprintRepository
    {
        private readonly FingerprintDbRepository dbRepository;

        public FingerprintRepository(SQLite.SQLiteConnection connection, IAuthComponent authComponent) : base(connection, authComponent)
        {
            var selectedApi = GetSelectedApi();
            dbRepository = new FingerprintDbRepository(connection);

            // Captured once here and stamped onto every fingerprint that Register stores.
            userId = settingsRepository.GetSettingsValue(SettingsKeys.UserId.ToString());
        }

        public bool IsRegistered()
        {
            var fingerprints = dbRepository.GetAll();

            if (fingerprints == null)
            {
                return false;
            }

            // Only a row with both a refresh token and an access token counts; a row missing
            // either is ignored.
            return fingerprints.Any(x => !string.IsNullOrEmpty(x.RefreshToken) && !string.IsNullOrEmpty(x.AccessToken));
        }

        public Fingerprint Get()
        {
            var fingerprints = dbRepository.GetAll();

            if (fingerprints == null)
            {
                return null;
            }

            return fingerprints.FirstOrDefault(x => !string.IsNullOrEmpty(x.RefreshToken) && !string.IsNullOrEmpty(x.AccessToken));
        }

        public async Task<bool> LoginViaFingerprint(Fingerprint fingerprint)
        {
            try
            {
                // A null or empty token id means the login failed, and nothing is stored in that
                // case.
                var tokenId = await baseRepository.RefreshToken(fingerprint.RefreshToken);

                if (!string.IsNullOrEmpty(tokenId))
                {
                    // On success the session token, access token and refresh token are stored
                    // before the fingerprint row is rewritten through Cleanup and Register.
                    SetTokenId(tokenId);
                    SetAccessToken(fingerprint.AccessToken);
                    SetRefreshToken(fingerprint.RefreshToken);
                    dbRepository.Cleanup();
                    dbRepository.Register(fingerprint);
                    return true;
                }

                return false;

            }
            catch (HttpRequestException)
            {
                // Only HttpRequestException is turned into false; any other exception propagates
                // to the caller.
                return false;
            }
        }

        public async Task Register(Fingerprint fingerprint, string appVersion)
        {
            // The token is checked before the settings are read and the row is written.
            await CheckTokenId();

            fingerprint.UserId = userId;
            fingerprint.UserName = settingsRepository.GetSettingsValue(SettingsKeys.UserName.ToString());

            dbRepository.Cleanup();
            dbRepository.Register(fingerprint);
        }

        public void Remove()
        {
            dbRepository.Cleanup();
        }
    }
}
