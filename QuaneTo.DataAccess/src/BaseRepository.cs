/*
 * Keeps the session tokens in the settings store, each encrypted with its own fixed key, and
 * refreshes the identity token before web calls. The constructor reads the chosen API type from
 * settings and builds the web helper for it. Derived repositories await CheckTokenId before each
 * request. That call loads the token and user id into the protected fields, renews an expired
 * token through the web helper, stores the new one and reloads tokenId, so callers then read the
 * fresh value. A missing or unreadable token surfaces as SessionExpireException.
 */
using System;
using Galnolio.DataAccess;
using Newtonsoft.Json.Linq;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class BaseRepository : IBaseRepository
    {
        /// <summary>
        /// Filled only by CheckTokenId, so derived classes must await that call before reading this
        /// or userId; before the first check it is null.
        /// </summary>
        protected string tokenId;
        protected string userId;
        protected SettingsDbRepositoy settingsRepository;
        protected BaseWebRepository baseRepository;
        protected IAuthComponent authComponent;


        public BaseRepository(SQLiteConnection connection, IAuthComponent authComponent)
        {
            settingsRepository = new SettingsDbRepositoy(connection);
            // The web helper is built once here, and ChangeApi only writes the setting, so a new
            // API choice reaches repositories created afterwards, not this instance.
            var type = GetSelectedApi();
            baseRepository = new BaseWebRepository(type);
            this.authComponent = authComponent;
        }

        /// <summary>
        /// Order matters: the token and user id are read first, the refresh may store a new token,
        /// and the final read picks that stored value up.
        /// </summary>
        protected async System.Threading.Tasks.Task CheckTokenId()
        {
            tokenId = GetTokenId();
            userId = settingsRepository.GetSettingsValue(SettingsKeys.UserId.ToString());

            var refreshToken = GetRefreshToken();

            // A missing refresh token ends the session even when the current identity token is
            // still valid.
            if (!string.IsNullOrEmpty(refreshToken))
            {
               await IsTokenExpired(tokenId, refreshToken);
            }
            else
            {
                throw new SessionExpireException(new Exception("RefreshToken missing"));
            }

            // Reloaded because IsTokenExpired may have saved a refreshed token through SetTokenId;
            // without this the field would keep the expired value.
            tokenId = GetTokenId();

        }

        /// <summary>
        /// Returns nothing: when the token has expired it fetches a new one and stores it.
        /// RefreshTokenException passes through as is, and any other failure becomes
        /// SessionExpireException, including the one thrown for an empty token, which the general
        /// catch wraps a second time.
        /// </summary>
        private async System.Threading.Tasks.Task IsTokenExpired(string token, string refreshToken)
        {
            try
            {
                if (TokenValidator.HasExpired(token))
                {
                    var refreshedTokenId = await baseRepository.RefreshToken(refreshToken);
                    
                    if (string.IsNullOrEmpty(refreshedTokenId))
                    {
                        throw new SessionExpireException(new Exception("BaseRepository.IsTokenExpired(): Token is Empty"));
                    }

                    SetTokenId(refreshedTokenId);
                }
            }
            catch (RefreshTokenException s)
            {
                throw s;
            }
            catch (System.Exception exc)
            {
                throw new SessionExpireException(exc);
            }
            
        }


        /// <summary>
        /// The setting holds the enum as integer text, as written by ChangeApi. A missing or empty
        /// value falls back to Production, and non-numeric text makes int.Parse throw
        /// FormatException.
        /// </summary>
        public ApiType GetSelectedApi()
        {
            var result = settingsRepository.GetSettingsValue(SettingsKeys.ApiType.ToString());

            if (!string.IsNullOrEmpty(result))
            {
                return (ApiType) int.Parse(result);
            }

            return ApiType.Production;
        }

        public void ChangeApi(ApiType type)
        {
            settingsRepository.SaveSettings(SettingsKeys.ApiType.ToString(), ((int)type).ToString());
        }

        /// <summary>
        /// Each token kind uses its own key string, so a value can only be read back through the
        /// getter of the same kind.
        /// </summary>
        public void SetTokenId(string tokenId)
        {
            var encrypedValue = CodingHelper.Encrypt(tokenId, "TOKENKEY");
            settingsRepository.SaveSettings(SettingsKeys.TokenId.ToString(), encrypedValue);
        }

        /// <summary>
        /// Any exception from reading or decrypting is replaced by SessionExpireException, so
        /// callers see one type and the original cause is dropped.
        /// </summary>
        public string GetTokenId()
        {
            try
            {
                var encryptedValue = settingsRepository.GetSettingsValue(SettingsKeys.TokenId.ToString());
                return CodingHelper.Decrypt(encryptedValue, "TOKENKEY");
            }
            catch
            {
                throw new SessionExpireException(new Exception("User Token ID is expired or can not be decoded."));
            }
        }

        public void SetAccessToken(string accessToken)
        {
            var encrypedValue = CodingHelper.Encrypt(accessToken, "ACCESKEY");
            settingsRepository.SaveSettings(SettingsKeys.AccessToken.ToString(), encrypedValue);
        }

        public string GetAccessToken()
        {
            try
            {
                var encryptedValue = settingsRepository.GetSettingsValue(SettingsKeys.AccessToken.ToString());
                return CodingHelper.Decrypt(encryptedValue, "ACCESKEY");
            }
            catch
            {
                throw new SessionExpireException(new Exception("Access Token is expired or can not be decoded."));
            }
        }

        public void SetRefreshToken(string refreshToken)
        {
            var encrypedValue = CodingHelper.Encrypt(refreshToken, "REFRSKEY");
            settingsRepository.SaveSettings(SettingsKeys.RefreshToken.ToString(), encrypedValue);
        }

        public string GetRefreshToken()
        {
            try
            {
               var encryptedValue = settingsRepository.GetSettingsValue(SettingsKeys.RefreshToken.ToString());
               return CodingHelper.Decrypt(encryptedValue, "REFRSKEY");
            }
            catch
            {
                throw new SessionExpireException(new Exception("Refresh Token is expired or can not be decoded."));
            }
        }
    }
}
