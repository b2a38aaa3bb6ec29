/*
 * Registers, reads and removes one stored fingerprint: Get and Remove take no key, and only
 * registering and signing in are asynchronous, with sign-in reporting success as a bool.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract for the fingerprint sign-in.
    /// </summary>
    public interface IFingerprintRepository : IBaseRepository
    {
        bool IsRegistered();
        Fingerprint Get();
        Task<bool> LoginViaFingerprint(Fingerprint fingerprint);
        Task Register(Fingerprint fingerprint, string appVersion);
        void Remove();
    }
}
