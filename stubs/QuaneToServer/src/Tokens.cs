// Stand-in for the identity provider's tokens: JWT-shaped id tokens signed with HMAC-SHA256 under
// a key made at start, and opaque access and refresh tokens held in memory.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace QuaneToServer
{
    public class Tokens
    {
        private readonly byte[] key = RandomNumberGenerator.GetBytes(32);
        private readonly Dictionary<string, string> accessTokens = new Dictionary<string, string>();
        private readonly Dictionary<string, string> refreshTokens = new Dictionary<string, string>();

        public Tokens(int lifetimeSeconds)
        {
            Lifetime = lifetimeSeconds;
        }

        /// <summary>
        /// Seconds an id token stays valid.
        /// </summary>
        public int Lifetime { get; }

        public string NewAccessToken(string subject)
        {
            return Remember(accessTokens, subject);
        }

        public string NewRefreshToken(string subject)
        {
            return Remember(refreshTokens, subject);
        }

        public string SubjectOfAccessToken(string token)
        {
            return token != null && accessTokens.TryGetValue(token, out var subject) ? subject : null;
        }

        public string SubjectOfRefreshToken(string token)
        {
            return token != null && refreshTokens.TryGetValue(token, out var subject) ? subject : null;
        }

        /// <summary>
        /// header.payload.signature, base64url, with iss, sub, aud, iat, exp, email and name.
        /// </summary>
        public string NewIdToken(string issuer, string audience, string subject, string email, string name)
        {
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var header = new JsonObject { ["alg"] = "HS256", ["typ"] = "JWT" };
            var payload = new JsonObject
            {
                ["iss"] = issuer,
                ["sub"] = subject,
                ["aud"] = audience,
                ["iat"] = now,
                ["exp"] = now + Lifetime,
                ["email"] = email,
                ["name"] = name
            };
            var unsigned = Base64Url(Encoding.UTF8.GetBytes(header.ToJsonString())) + "." + Base64Url(Encoding.UTF8.GetBytes(payload.ToJsonString()));
            return unsigned + "." + Sign(unsigned);
        }

        /// <summary>
        /// The subject of an id token whose signature is this server's and whose exp lies ahead;
        /// null otherwise.
        /// </summary>
        public string SubjectOfIdToken(string token)
        {
            var parts = token?.Split('.');
            if (parts == null || parts.Length != 3)
            {
                return null;
            }
            var expected = Sign(parts[0] + "." + parts[1]);
            if (!CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(expected), Encoding.ASCII.GetBytes(parts[2])))
            {
                return null;
            }
            var payload = JsonNode.Parse(FromBase64Url(parts[1]));
            var exp = (long)payload["exp"];
            if (exp <= DateTimeOffset.UtcNow.ToUnixTimeSeconds())
            {
                return null;
            }
            return (string)payload["sub"];
        }

        /// <summary>
        /// A signature for a blob link's expiry, so links look like signed storage links.
        /// </summary>
        public string Sign(string value)
        {
            using (var hmac = new HMACSHA256(key))
            {
                return Base64Url(hmac.ComputeHash(Encoding.UTF8.GetBytes(value)));
            }
        }

        private static string Remember(Dictionary<string, string> table, string subject)
        {
            var token = Base64Url(RandomNumberGenerator.GetBytes(32));
            table[token] = subject;
            return token;
        }

        private static string Base64Url(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        private static byte[] FromBase64Url(string text)
        {
            var s = text.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(s.PadRight(s.Length + (4 - s.Length % 4) % 4, '='));
        }
    }
}
