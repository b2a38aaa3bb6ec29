/*
 * Turns a raw token reply into access, refresh and id tokens, or throws AuthException.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuaneTo.DataAccess
{
    public class LoginResponse
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }

        public string TokenId { get; set; }

        /// <summary>
        /// Parses a token reply. Any failure, including the AuthExceptions raised inside, is
        /// wrapped again as an Unexpected response, with the original failure as inner exception.
        /// </summary>
        public static LoginResponse Parse(string response)
        {
            try
            {
                // Reads the reply as a flat string map, so a nested object value fails conversion
                // and lands in the catch below.
                Dictionary<string, string> result = JObject.Parse(response).ToObject<Dictionary<string, string>>();

                // The error check runs first, so a reply that has both error and access_token
                // fails.
                if (result.ContainsKey("error"))
                {
                    throw new AuthException($"Error authenticating: {result["error"]}");
                }
                else if (result.ContainsKey("access_token"))
                {
                    // refresh_token and id_token must also be present. A missing key makes the
                    // indexer throw KeyNotFoundException, which the catch then wraps.
                    return new LoginResponse
                    {
                        AccessToken = result["access_token"],
                        RefreshToken = result["refresh_token"],
                        TokenId = result["id_token"]
                    };
                }

                throw new AuthException("Expected access_token in access token response, but did not receive one.");
            }
            catch (Exception e)
            {
                throw new AuthException("Unexpected response", e);
            }
        }

    }
}
