// Stand-in for the Auth0 OIDC client (Auth0.OidcClient.Auth0Client and its options): the hosted login.
// Where the real client opens the identity provider's login page in a browser, this one asks the
// person at the host (Android.App.HostInput) for user name and password and posts them to the
// password grant of the identity provider at the configured domain ("{authority}oauth/ro"); the
// tokens come back in a LoginResult. Nothing is kept here and no token is made up.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Http;
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Android.App;

namespace Auth0.OidcClient
{
    public class Auth0ClientOptions
    {
        /// <summary>The identity provider: a host name ("tenant.example", reached over https) or a
        /// whole address ("http://127.0.0.1:5080/").</summary>
        public string Domain { get; set; }

        public string ClientId { get; set; }

        public string Scope { get; set; } = "openid profile email";
    }

    public class Auth0Client
    {
        const string PasswordConnection = "Username-Password-Authentication";

        static readonly HttpClient http = new HttpClient();

        readonly Auth0ClientOptions options;

        public Auth0Client(Auth0ClientOptions options)
        {
            this.options = options ?? throw new ArgumentNullException(nameof(options));
        }

        /// <summary>The identity provider's base address, ending in "/".</summary>
        string Authority
        {
            get
            {
                var domain = options.Domain ?? string.Empty;
                var authority = domain.Contains("://") ? domain : "https://" + domain;
                return authority.EndsWith("/") ? authority : authority + "/";
            }
        }

        /// <summary>The hosted login. An empty user name is the person closing the login page
        /// (Error "UserCancel"); a refused password comes back as the provider's error. The extra
        /// parameters (an object's properties or a dictionary, e.g. connection) go with the
        /// request.</summary>
        public async Task<LoginResult> LoginAsync(object extraParameters = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var userName = HostInput.Read($"[sign-in] {Authority}: user name (empty: close the login page)");
            if (string.IsNullOrEmpty(userName))
            {
                return new LoginResult("UserCancel", "The login page was closed.");
            }
            var password = HostInput.Read("[sign-in] password") ?? string.Empty;

            var form = new Dictionary<string, string>
            {
                { "client_id", options.ClientId },
                { "connection", PasswordConnection },
                { "username", userName },
                { "password", password },
                { "grant_type", "password" },
                { "scope", options.Scope },
            };
            foreach (var parameter in Parameters(extraParameters))
            {
                form[parameter.Key] = parameter.Value;
            }

            string body;
            using (var response = await http.PostAsync(Authority + "oauth/ro", new FormUrlEncodedContent(form), cancellationToken))
            {
                body = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode && string.IsNullOrWhiteSpace(body))
                {
                    return new LoginResult("http_error", ((int)response.StatusCode).ToString() + " " + response.ReasonPhrase);
                }
            }

            var values = Flat(body);
            if (values.TryGetValue("error", out var error))
            {
                values.TryGetValue("error_description", out var description);
                return new LoginResult(error, description);
            }
            values.TryGetValue("access_token", out var accessToken);
            values.TryGetValue("id_token", out var identityToken);
            values.TryGetValue("refresh_token", out var refreshToken);
            var expiration = values.TryGetValue("expires_in", out var expiresIn) && int.TryParse(expiresIn, out var seconds)
                ? DateTime.Now.AddSeconds(seconds)
                : DateTime.MaxValue;
            return new LoginResult(accessToken, identityToken, refreshToken, expiration, User(identityToken));
        }

        static IEnumerable<KeyValuePair<string, string>> Parameters(object extraParameters)
        {
            if (extraParameters is IDictionary<string, string> dictionary)
            {
                return dictionary;
            }
            var result = new List<KeyValuePair<string, string>>();
            if (extraParameters != null)
            {
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(extraParameters))
                {
                    var value = property.GetValue(extraParameters);
                    if (value != null)
                    {
                        result.Add(new KeyValuePair<string, string>(property.Name, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)));
                    }
                }
            }
            return result;
        }

        /// <summary>The reply's top-level values as strings.</summary>
        static Dictionary<string, string> Flat(string json)
        {
            var values = new Dictionary<string, string>();
            try
            {
                using (var document = JsonDocument.Parse(json))
                {
                    if (document.RootElement.ValueKind == JsonValueKind.Object)
                    {
                        foreach (var property in document.RootElement.EnumerateObject())
                        {
                            values[property.Name] = property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString() : property.Value.GetRawText();
                        }
                    }
                }
            }
            catch (JsonException)
            {
                values["error"] = "invalid_response";
                values["error_description"] = json;
            }
            return values;
        }

        /// <summary>The user the id token names: the claims of its payload (a JWT's middle part).</summary>
        static ClaimsPrincipal User(string identityToken)
        {
            var claims = new List<Claim>();
            var parts = identityToken?.Split('.');
            if (parts != null && parts.Length == 3)
            {
                try
                {
                    var payload = parts[1].Replace('-', '+').Replace('_', '/');
                    payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
                    using (var document = JsonDocument.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload))))
                    {
                        foreach (var property in document.RootElement.EnumerateObject())
                        {
                            var value = property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString() : property.Value.GetRawText();
                            claims.Add(new Claim(property.Name, value));
                        }
                    }
                }
                catch (FormatException)
                {
                }
                catch (JsonException)
                {
                }
            }
            return new ClaimsPrincipal(new ClaimsIdentity(claims, claims.Count > 0 ? "oidc" : null, "name", "role"));
        }
    }

    /// <summary>The outcome of a login: the tokens and the user, or the error.</summary>
    public class LoginResult
    {
        public LoginResult(string error, string errorDescription = null)
        {
            Error = error;
            ErrorDescription = errorDescription;
        }

        public LoginResult(string accessToken, string identityToken, string refreshToken, DateTime accessTokenExpiration, ClaimsPrincipal user)
        {
            AccessToken = accessToken;
            IdentityToken = identityToken;
            RefreshToken = refreshToken;
            AccessTokenExpiration = accessTokenExpiration;
            User = user;
        }

        public bool IsError => Error != null;

        public string Error { get; }

        public string ErrorDescription { get; }

        public string AccessToken { get; }

        public string IdentityToken { get; }

        public string RefreshToken { get; }

        public DateTime AccessTokenExpiration { get; }

        public ClaimsPrincipal User { get; }
    }
}
