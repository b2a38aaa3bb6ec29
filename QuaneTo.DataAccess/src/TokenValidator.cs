using System;
using System.Text;
using Newtonsoft.Json.Linq;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Reads the expiry ("exp", seconds since 1970 UTC) of a JWT id token.
    /// </summary>
    public static class TokenValidator
    {
        /// <summary>
        /// A missing or unreadable token, or one without "exp", counts as expired.
        /// </summary>
        public static bool HasExpired(string token)
        {
            try
            {
                var parts = token.Split('.');
                var payload = parts[1].Replace('-', '+').Replace('_', '/');
                payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
                var claims = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
                var exp = claims.Value<long?>("exp");
                if (exp == null)
                {
                    return true;
                }
                return DateTimeOffset.FromUnixTimeSeconds(exp.Value) <= DateTimeOffset.UtcNow;
            }
            catch (Exception)
            {
                return true;
            }
        }
    }
}
