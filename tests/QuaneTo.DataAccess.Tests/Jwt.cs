using System;
using System.Text;

namespace QuaneTo.DataAccess.Tests
{
    /// <summary>
    /// A JWT-shaped id token (unsigned) whose "exp" is the given time.
    /// </summary>
    public static class Jwt
    {
        public static string WithExpiry(DateTimeOffset expiry)
        {
            return Part("{\"alg\":\"none\",\"typ\":\"JWT\"}") + "." + Part("{\"sub\":\"1001\",\"exp\":" + expiry.ToUnixTimeSeconds() + "}") + ".";
        }

        private static string Part(string json)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}
