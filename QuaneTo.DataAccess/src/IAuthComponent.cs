using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Sign-in through the identity provider's own login (implemented on the platform). Both
    /// calls answer the tokens by name: RefreshToken, AccessToken, IdentityToken (plus uid, email,
    /// name and possibleDemoRegister after a sign-up), or refresh_token, access_token and id_token
    /// for a login at the given address.
    /// </summary>
    public interface IAuthComponent
    {
        Task<IDictionary<string, string>> LoginByAuth(bool isSocialLogin, bool allowSignup, bool demoAccount);

        Task<IDictionary<string, string>> LoginByAuth(Uri uri, Uri redirectUri);
    }
}
