namespace QuaneTo.Core
{
    /// <summary>
    /// What the device's biometric sensor offers: none, fingerprint or face.
    /// </summary>
    public class FingerprintResult
    {
        public BiometryType Result { get; set; }

        public FingerprintResult(BiometryType result)
        {
            Result = result;
        }
    }
}
