/*
 * Holds the endpoints for one API type and performs the token refresh. The constructor picks two
 * Api entries from Constants by the same ApiType. Derived web repositories build their URLs from
 * CurrentApi and attach the app code, bearer token and key with SetHeader. RefreshToken posts a
 * form to the identity endpoint and returns the id_token from the JSON reply.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using Newtonsoft.Json.Linq;

namespace QuaneTo.DataAccess
{
    public class BaseWebRepository
    {
        private Api currentApi;
        private Api currentAzureApi;

        public Api CurrentApi => currentApi;

        public Api CurrentAzureAPI => currentAzureApi;

        public BaseWebRepository(ApiType apiType)
        {
            currentApi = Constants.ApiList[apiType];
            currentAzureApi = Constants.ApiFunctionsList[apiType];
        }

        /// <summary>
        /// Unlike the overload below, sends the token under the header name "Authentication" and
        /// sends no app version.
        /// </summary>
        protected void SetHeader(ApiRequest request, string tokenId)
        {

            request.DefaultRequestHeaders.Add("X-APP-CODE", "HMSXamarin");
            request.DefaultRequestHeaders.Add("Authentication", "Bearer " + tokenId);
            request.DefaultRequestHeaders.Add("X-ZUMO-APPLICATION", currentApi.Key);
        }

        protected void SetHeader(ApiRequest request, string tokenId, string appVersion)
        {
            request.DefaultRequestHeaders.Add("X-APP-CODE", "HMSXamarin");
            request.DefaultRequestHeaders.Add("X-APP-VERSION", appVersion);
            request.DefaultRequestHeaders.Add("authorization", "Bearer " + tokenId);
            request.DefaultRequestHeaders.Add("X-ZUMO-APPLICATION", currentApi.Key);
        }

        public async Task<string> RefreshToken(string refreshToken)
        {
            try
            {
                // The path is appended directly, so IdentityUrl must already end with its
                // separator.
                var url = currentApi.IdentityUrl + "delegation";
                
                var request = new ApiRequest(HttpMethod.Post, url, false)
                {
                    Parameters =
                    {
                        {"client_id" , "<AUTH_CLIENT_ID>"},
                        {"refresh_token" , refreshToken},
                        {"grant_type","urn:ietf:params:oauth:grant-type:jwt-bearer"}                   
                    }
                };

                // The same Parameters collection is form-encoded as the request body.
                var content = new FormUrlEncodedContent(request.Parameters);
                request.CreateContent(content);

                var responseString = await request.GetStringRespone();
                var refreshResponse = JObject.Parse(responseString);
                // JObject.GetValue returns null when id_token is absent, so the ToString call
                // below throws, and the catch turns that into RefreshTokenException.
                var tokenId = refreshResponse.GetValue("id_token");

                return tokenId.ToString();
            }
            catch (Exception ex)
            {

                // Every failure here, from network to parsing, becomes this type, which
                // BaseRepository rethrows unchanged instead of wrapping it as a session expiry.
                throw new RefreshTokenException("Refresh Token Failed", ex, false);
            }
          
        }
    }

}
