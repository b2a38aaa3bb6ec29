/*
 * Fingerprint operations: choosing among stored fingerprints, registering, starting, stopping and
 * authenticating. Results come back through callbacks or a FingerprintResult, and the device id
 * can be fetched again on request.
 */
using System;
using System.Collections.Generic;
using QuaneTo.DataAccess;

namespace QuaneTo.Core
{
    public interface IFingerprintService
    {
        void SelectFingerprint(List<Fingerprint> fingerprints, Action<Fingerprint> callback);
        void Register(Action<Fingerprint, string> callback);
        string GetDeviceId(bool refreshId = false);
        FingerprintResult Start();
        void Stop();
        void Authenticate(Action<bool> callback);
        FingerprintResult IsAvailable();
    }
}
