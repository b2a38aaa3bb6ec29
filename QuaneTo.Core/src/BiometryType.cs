namespace QuaneTo.Core
{
    /// <summary>
    /// Biometric method the device offers.
    /// </summary>
    public enum BiometryType
    {
        // Device does not support touch ID or face ID
        None,
        // Device supports authentication with touch ID
        Fingerprint,
        // This device supports authentication with face ID
        Face
    }
}
