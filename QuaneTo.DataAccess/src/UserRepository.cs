/*
 * Handles sign-in, the user profile and sign-out, combining UserWebRepository calls with locally
 * stored settings and SQLite-backed repositories. Login paths save the refresh, access and id
 * tokens through base-class setters, and later calls read them back with CheckTokenId and
 * GetAccessToken before calling the web API. Fetching the profile or registering a demo user
 * copies user fields into settings, which the simple getters then read. Logout clears settings
 * except for a fixed set of keys and empties the local data tables. The web repository is tied to
 * the API type selected when this object is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    public class UserRepository : BaseRepository, IUserRepository
    {
        private const string AuthClientId = "YOUR_CLIENT_ID";
        /// <summary>
        /// Under OpenID Connect, offline_access asks the identity service to issue a refresh token
        /// alongside the other tokens.
        /// </summary>
        private const string AuthScope = "openid offline_access";

        private UserWebRepository webRepository;       
        private OrganizationDbRepository organizationRepository;
        private DataDbRepository dataRepository;
        private FingerprintDbRepository fingerprintDbRepository;
        /// <summary>
        /// All three database repositories share the given connection. The API type is read only
        /// here, so a later change of selected API takes effect only in a new instance.
        /// </summary>
        public UserRepository(SQLite.SQLiteConnection connection, IAuthComponent authComponent) : base(connection, authComponent)
        {
            var type = GetSelectedApi();
            webRepository = new UserWebRepository(type);
            organizationRepository = new OrganizationDbRepository(connection);
            dataRepository = new DataDbRepository(connection);
            fingerprintDbRepository = new FingerprintDbRepository(connection);
        }

        public async Task<AppVersionResponse> GetMinimalAppVersion(string currentVersion)
        {
            return await webRepository.GetMinimalAppVersion(currentVersion);
        }

        public async Task<List<AdDomainResponse>> GetAdDomains()
        {
            return await webRepository.GetAdDomains();
        }
        /// <summary>
        /// Tokens are saved before Delegation runs, so they remain stored even if that call fails.
        /// </summary>
        public async Task Login(string email, string password, string deviceId)
        {
            var response = await webRepository.Login(email, password, deviceId);
            SetRefreshToken(response.RefreshToken);
            SetAccessToken(response.AccessToken);
            SetTokenId(response.TokenId);
            await webRepository.Delegation(response.AccessToken, response.TokenId);
        }

        /// <summary>
        /// deviceId and domainConnection are not used. The result is whether the auth response
        /// flagged a possible demo registration.
        /// </summary>
        public async Task<bool> LoginByAzure(IAuthComponent authComponent, string deviceId, string domainConnection, string appVersion, Action onSuccess = null, bool allowSignup = false, bool demoAccount = false)
        {
            return await LoginBySocial(authComponent, appVersion, onSuccess, allowSignup, demoAccount);
        }

        /// <summary>
        /// Returns null when the web call gives no response object.
        /// </summary>
        public async Task<List<UserResponse>> GetUsers(string appVersion, string organisation)
        {
            await CheckTokenId();
            var allUsers = await webRepository.GetUsers(tokenId, appVersion, organisation);
            return allUsers?.Results;
        }

        /// <summary>
        /// tokenId is read again after CheckTokenId so the request uses the latest stored value.
        /// Every user field is then written into settings. Any failure, including a settings write,
        /// is rethrown wrapped in SessionExpireException.
        /// </summary>
        public async Task<UserResponse> GetUserInfo(string appVersion, string userId = null)
        {
            try
            {
                var accessToken = GetAccessToken();
                var refreshToken = GetRefreshToken();
                await CheckTokenId();
                tokenId = GetTokenId();
                var response = await webRepository.GetUser(accessToken, tokenId, appVersion, userId);

                settingsRepository.SaveSettings(SettingsKeys.UserId.ToString(), response.UserID.ToString());
                settingsRepository.SaveSettings(SettingsKeys.UserName.ToString(), response.Name);
                settingsRepository.SaveSettings(SettingsKeys.OrganizationId.ToString(), response.OrganisationId.ToString());
                settingsRepository.SaveSettings(SettingsKeys.OrganizationName.ToString(), response.OrganisationName);
                settingsRepository.SaveSettings(SettingsKeys.Email.ToString(), response.Email);
                settingsRepository.SaveSettings(SettingsKeys.Auth0Id.ToString(), response.Auth0UserId);
                settingsRepository.SaveSettings(SettingsKeys.Avatar.ToString(), response.PictureUrl);
                settingsRepository.SaveSettings(SettingsKeys.Language.ToString(), response.Language);

                return response;
            }
            catch (Exception ex)
            {
                throw new SessionExpireException(ex);
            }
        }

        /// <summary>
        /// The user counts as logged in only when a non-empty token id is stored. The call also
        /// refreshes the tokenId field.
        /// </summary>
        public bool IsLogin()
        {
            tokenId = GetTokenId();
            return !string.IsNullOrEmpty(tokenId);
        }

        public string GetUserName()
        {
            return settingsRepository.GetSettingsValue(SettingsKeys.UserName.ToString());
        }

        public string GetUserEmail()
        {
            return settingsRepository.GetSettingsValue(SettingsKeys.Email.ToString());
        }

        public string GetLastSynchronization()
        {
            return settingsRepository.GetSettingsValue(SettingsKeys.LastSync.ToString());
        }

        public void Logout()
        {
            // Only these keys survive sign-out: display mode, API choice, the social-login flag,
            // the two update-gate values, the database-update flag and the device id.
            settingsRepository.CleanExept(SettingsKeys.DisplayMode.ToString(),
                                          SettingsKeys.ApiType.ToString(),
                                          SettingsKeys.IsSocialLogin.ToString(),
                                          SettingsKeys.MinimalAppVersion.ToString(),
                                          SettingsKeys.IsForcedUpdate.ToString(),
                                          SettingsKeys.DbUpdateNeeded.ToString(), 
                                          SettingsKeys.DeviceId.ToString());
            organizationRepository.Cleanup();
            dataRepository.CleanAllTable();
        }

        public async Task<string> ResetPassword(string email)
        {
            return await webRepository.ResetPassword(email);
        }

        /// <summary>
        /// Builds 16 lowercase letters a to z from a cryptographic generator; GetInt32's upper
        /// bound is exclusive, so 122 ('z') is the largest code. The result is used as the state
        /// parameter of the authorize URL.
        /// </summary>
        private string RandomStatus()
        {
            char[] chars = new char[16];
            for (int i = 0; i < chars.Length; i++)
            {
                chars[i] = (char)RandomNumberGenerator.GetInt32(97, 123);
            }
            return new string(chars);
        }

        /// <summary>
        /// The stored IsSocialLogin flag becomes false when it is missing or cannot be parsed, and
        /// it is saved as true at the end, so every later call passes true. onSuccess runs as soon
        /// as the component returns, before any token is saved. The keys RefreshToken, AccessToken
        /// and IdentityToken must be present. When "uid" is present, Register also reads "email"
        /// and "name". bool.Parse throws if possibleDemoRegister holds text that is not a boolean.
        /// </summary>
        private async Task<bool> LoginBySocial(IAuthComponent component, string appVersion, Action onSuccess, bool allowSignup = false, bool demoAccount = false)
        {
            var possibleDemoRegister = false;
            bool.TryParse(settingsRepository.GetSettingsValue(SettingsKeys.IsSocialLogin.ToString()), out bool isSocialLogin);
            var response = await component.LoginByAuth(isSocialLogin, allowSignup, demoAccount);
            onSuccess?.Invoke();
            SetRefreshToken(response["RefreshToken"]);
            SetAccessToken(response["AccessToken"]);
            SetTokenId(response["IdentityToken"]);
            if (response.ContainsKey("uid"))
            {
                await webRepository.Register(response["email"], response["uid"], response["name"], response["IdentityToken"], appVersion);
            }
            if (response.ContainsKey("possibleDemoRegister"))
            {
                possibleDemoRegister = bool.Parse(response["possibleDemoRegister"]);
            }
            settingsRepository.SaveSettings(SettingsKeys.IsSocialLogin.ToString(), bool.TrueString);
            return possibleDemoRegister;
        }

        private async Task LoginBySocial(string connection, IAuthComponent component, string deviceId, string endUrl)
        {
            string url;
            if (!string.IsNullOrEmpty(connection))
            {
                url = string.Format("{0}authorize?client_id={1}&redirect_uri={2}&response_type=token&connection={3}&scope={4}",
                                                webRepository.CurrentApi.IdentityUrl, AuthClientId, Uri.EscapeDataString(endUrl), connection, AuthScope);
            }
            else
            {
                url = string.Format("{0}login?client={1}&redirect_uri={2}&response_type=token&scope={3}",
                                                webRepository.CurrentApi.IdentityUrl, AuthClientId, Uri.EscapeDataString(endUrl), AuthScope);
            }
            url += $"&device={deviceId}";
            var state = RandomStatus();
            url += $"&state={state}";
            Uri uri = new Uri(url);
            Uri redirectUri = new Uri(endUrl);
            IDictionary<string, string> response = await component.LoginByAuth(uri, redirectUri);
            SetRefreshToken(response["refresh_token"]);
            SetAccessToken(response["access_token"]);
            SetTokenId(response["id_token"]);
            await webRepository.Delegation(response["access_token"], response["id_token"]);
        }

       
        public async Task CheckAuth0Status()
        {
            await webRepository.CheckAuth0Status(webRepository.CurrentApi.IdentityUrl);
        }

        /// <summary>
        /// When the web call returns users, the first one's fields are saved and the account is
        /// marked as a demo user. A null or empty result saves nothing.
        /// </summary>
        public async Task RegisterDemoUser(string appVersion, bool isDemo = false)
        {
            await CheckTokenId();
            var accessToken = GetAccessToken();
            var response = await webRepository.RegisterDemo(appVersion, tokenId, accessToken, isDemo);
            if (response != null && response.Any())
            {
                settingsRepository.SaveSettings(SettingsKeys.UserId.ToString(), response.First().UserID.ToString());
                settingsRepository.SaveSettings(SettingsKeys.UserName.ToString(), response.First().Name);
                settingsRepository.SaveSettings(SettingsKeys.OrganizationId.ToString(), response.First().OrganisationId.ToString());
                settingsRepository.SaveSettings(SettingsKeys.OrganizationName.ToString(), response.First().OrganisationName);
                settingsRepository.SaveSettings(SettingsKeys.Email.ToString(), response.First().Email);
                settingsRepository.SaveSettings(SettingsKeys.Auth0Id.ToString(), response.First().Auth0UserId);
                settingsRepository.SaveSettings(SettingsKeys.Avatar.ToString(), response.First().PictureUrl);
                settingsRepository.SaveSettings(SettingsKeys.Language.ToString(), response.First().Language);
                settingsRepository.SaveSettings(SettingsKeys.IsDemoUser.ToString(), bool.TrueString);
            }
        }
    }
}
