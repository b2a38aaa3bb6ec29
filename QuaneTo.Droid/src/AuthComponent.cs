using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Auth0.OidcClient;
using MvvmCross.Platform;
using MvvmCross.Plugins.WebBrowser;
using QuaneTo.DataAccess;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Sign-in through the identity provider's hosted login, at the identity address of the
    /// environment chosen on the login screen.
    /// </summary>
    public class AuthComponent : IAuthComponent
    {
        private const string ClientId = "YOUR_CLIENT_ID";
        private const string Scope = "openid profile email offline_access";

        /// <summary>
        /// Opens the hosted login. Closing it throws AuthException, which the login screen only logs;
        /// a sign-in the provider refuses (a wrong password) throws HttpRequestException, which the
        /// login screen answers with its "cannot log in" message.
        /// </summary>
        public async Task<IDictionary<string, string>> LoginByAuth(bool isSocialLogin, bool allowSignup, bool demoAccount)
        {
            var client = new Auth0Client(new Auth0ClientOptions
            {
                Domain = GetSelectedApi().IdentityUrl,
                ClientId = ClientId,
                Scope = Scope
            });

            var result = await client.LoginAsync();
            if (result.IsError && result.Error == "UserCancel")
            {
                throw new AuthException($"{result.Error}: {result.ErrorDescription}");
            }
            if (result.IsError)
            {
                throw new HttpRequestException($"{result.Error}: {result.ErrorDescription}", null, HttpStatusCode.Unauthorized);
            }

            return new Dictionary<string, string>
            {
                { "RefreshToken", result.RefreshToken },
                { "AccessToken", result.AccessToken },
                { "IdentityToken", result.IdentityToken }
            };
        }

        /// <summary>
        /// Opens the login address in the browser and waits for the provider to send it back to
        /// redirectUri, which reaches LoginActivity; the tokens are the parameters of that address.
        /// </summary>
        public async Task<IDictionary<string, string>> LoginByAuth(Uri uri, Uri redirectUri)
        {
            var redirect = new TaskCompletionSource<string>();
            ActivityMediator.MessageReceivedEventHandler onMessage = message =>
            {
                if (message != null && message.StartsWith(redirectUri.GetLeftPart(UriPartial.Path), StringComparison.OrdinalIgnoreCase))
                {
                    redirect.TrySetResult(message);
                }
            };

            ActivityMediator.Instance.ActivityMessageReceived += onMessage;
            try
            {
                Mvx.Resolve<IMvxWebBrowserTask>().ShowWebPage(uri.AbsoluteUri);
                var response = new Uri(await redirect.Task);
                // The tokens come in the fragment (response_type=token) or, failing that, the query.
                var parameters = string.IsNullOrEmpty(response.Fragment) ? response.Query : response.Fragment;
                return parameters.TrimStart('#', '?')
                                 .Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                                 .Select(x => x.Split(new[] { '=' }, 2))
                                 .ToDictionary(x => Uri.UnescapeDataString(x[0]), x => x.Length > 1 ? Uri.UnescapeDataString(x[1]) : string.Empty);
            }
            finally
            {
                ActivityMediator.Instance.ActivityMessageReceived -= onMessage;
            }
        }

        /// <summary>
        /// The environment stored by the login screen's picker; Production when none is stored.
        /// </summary>
        private Api GetSelectedApi()
        {
            var apiType = Mvx.Resolve<ISettingsRepository>().GetSettingsValue(SettingsKeys.ApiType.ToString());
            return DataAccess.Constants.ApiList[string.IsNullOrEmpty(apiType) ? ApiType.Production : (ApiType)int.Parse(apiType)];
        }
    }
}
