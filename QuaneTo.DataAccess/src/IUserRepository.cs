/*
 * Covers version checks, sign-in by password or identity provider, demo registration, the stored
 * user details and logout. GetMinimalAppVersion returns the AppVersionResponse type that
 * ForcedUpdateException carries.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract for sign-in, the stored user profile and logout.
    /// </summary>
    public interface IUserRepository : IBaseRepository
    {
        Task<AppVersionResponse> GetMinimalAppVersion(string currentVersion);
        Task<List<AdDomainResponse>> GetAdDomains();
        Task Login(string email, string password, string deviceId);
        /// <summary>
        /// Takes the same allowSignup and demoAccount flags as IAuthComponent.LoginByAuth;
        /// onSuccess is optional and the bool reports the outcome.
        /// </summary>
        Task<bool> LoginByAzure(IAuthComponent authComponent, string deviceId, string domainConnection, string appVersion, Action onSuccess = null, bool allowSignup = false, bool demoAccount = false);
        Task<List<UserResponse>> GetUsers(string appVersion, string organisation);
        Task<UserResponse> GetUserInfo(string appVersion, string userId = null);
        bool IsLogin();
        string GetUserName();
        string GetUserEmail();
        string GetLastSynchronization();
        void Logout();
        Task<string> ResetPassword(string email);
        Task CheckAuth0Status();
        Task RegisterDemoUser(string appVersion, bool isDemo = false);
    }
}
