/*
 * Sends user-related calls to the backend and identity services. Each call builds one ApiRequest,
 * awaits its string body and usually deserializes it with Newtonsoft.Json. Calls to CurrentApi.Url
 * go through CreateSecuredApiRequest, so they succeed only when the server presents the expected
 * public key. Register, RegisterDemo, GetUser and GetUsers also pass the request through
 * SetHeader. Calls to CurrentApi.IdentityUrl use a plain ApiRequest. GetUser and RegisterDemo
 * first call GetUserProfile to read the user ID from the userinfo JSON. A non-success status
 * surfaces as HttpRequestException.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuaneTo.DataAccess
{

	public class UserWebRepository : BaseWebRepository
	{
		public UserWebRepository (ApiType apiType) : base(apiType)
		{
		}

		public async Task<AppVersionResponse> GetMinimalAppVersion(string currentVersion){
			var apiUrl = CurrentApi.Url + "hms/minimalappversion";

			var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, apiUrl, false);
			// Sent as a query parameter, for example .../hms/minimalappversion?version=3.0.1.
			request.Parameters.Add("version", currentVersion);

			string minimalVersion = await request.GetStringRespone();

			return JsonConvert.DeserializeObject<AppVersionResponse>(minimalVersion);
		}

		public async Task<List<AdDomainResponse>> GetAdDomains(){
			var apiUrl = CurrentApi.Url + "hms/addomains";

			var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, apiUrl, false);
			string domains = await request.GetStringRespone();

			return JsonConvert.DeserializeObject<List<AdDomainResponse>>(domains);
		}
		
		public async Task<LoginResponse> Login (string username, string password, string deviceId)
		{
			var url = CurrentApi.IdentityUrl + "oauth/ro";

			// This POST has no content set, so GetResponse sends these parameters as an indented
			// JSON body with application/json.
			var apiRequest = new ApiRequest (HttpMethod.Post, url, false) {
				Parameters = {
					{ "client_id", "YOUR_CLIENT_ID" },
					{ "connection", "Username-Password-Authentication" },
					{ "username", username },
					{ "password", password },
					{ "grant_type", "password" },
					{ "scope", "openid offline_access" },
					{ "device", deviceId }
				}
			};
			var response = await apiRequest.GetStringRespone ();
			var loginResponse = LoginResponse.Parse (response);
			return loginResponse;
		}

		public async Task Register (string email, string userId, string name, string tokenId, string appVersion)
		{
			var apiUrl = CurrentApi.Url + "userToken";
			var request = ApiRequest.CreateSecuredApiRequest (HttpMethod.Post, apiUrl, false);
			SetHeader (request, tokenId, appVersion);
			request.Parameters.Add ("email", email);
			request.Parameters.Add ("uid", userId);
			request.Parameters.Add ("name", name);
			// true.ToString() produces "True", so the server receives the string "True".
			request.Parameters.Add ("skipEmail", true.ToString());

			// The body is discarded. A failed registration shows up only as the exception thrown
			// for a non-success status.
			string users = await request.GetStringRespone ();
		}

		public async Task<List<UserResponse>> RegisterDemo (string appVersion, string tokenId,string accessToken, bool isDemo = false)
		{
			// user_id and email must be present in the profile. GetValue returns null for a
			// missing key, and ToString then throws NullReferenceException. name is optional and
			// falls back to email.
			var jsonResponse =  JObject.Parse(await GetUserProfile(accessToken));

			var userId = jsonResponse.GetValue("user_id").ToString();
			var email = jsonResponse.GetValue("email").ToString();
			var name = jsonResponse.GetValue("name")?.ToString();

			var apiUrl = CurrentApi.Url + "userToken";
			var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Post, apiUrl, false);
			SetHeader (request, tokenId, appVersion);
			request.Parameters.Add("isDemo", isDemo.ToString());
			request.Parameters.Add ("email", email);
			request.Parameters.Add ("uid", userId);
			request.Parameters.Add ("name", name ?? email);
			request.Parameters.Add ("skipEmail", true.ToString());

			string users = await request.GetStringRespone ();
			return JsonConvert.DeserializeObject<List<UserResponse>>(users);
		}

		public async Task<UserResponse> GetUser(string accessToken, string tokenId, string appVersion, string userId){

			// The profile lookup runs only when no user ID is passed and an access token exists.
			// It prefers "sub" over "user_id", and a profile with neither throws. A null userId
			// with no token sends "user_id=".
			if (userId == null && !string.IsNullOrEmpty(accessToken)) {
				var jsonResponse = JObject.Parse (await GetUserProfile (accessToken));
				//User Id
				userId = jsonResponse.GetValue ("sub")?.ToString ();
				if(userId == null){
					userId = jsonResponse.GetValue ("user_id").ToString ();
				}
			}

			var apiUrl = CurrentApi.Url + "hms/show_userexists_v6";
			var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, apiUrl, false);
			SetHeader (request, tokenId, appVersion);
			request.Parameters.Add ("user_id", userId);

			string usersTask = await request.GetStringRespone ();
			return JsonConvert.DeserializeObject<UserResponse>(usersTask);
		}

		public async Task<UserListResponse> GetUsers(string tokenId, string appVersion, string organisationId){
			var apiUrl = CurrentApi.Url + "user";
			var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, apiUrl, false);
			SetHeader (request, tokenId, appVersion);
			request.Parameters.Add ("organisation", organisationId);
			// Sent as the string "True". The organisation ID is passed through as given.
			request.Parameters.Add ("is_active", true.ToString());
			string usersTask = await request.GetStringRespone ();
			return JsonConvert.DeserializeObject<UserListResponse>(usersTask);
		}


		public async Task<string> GetUserProfile(string accessToken){
			var url = (CurrentApi.IdentityUrl + "userinfo");
			// The token travels as a URL-encoded query parameter, giving
			// .../userinfo?access_token=....
			var request = new ApiRequest(HttpMethod.Get, url, false){
				Parameters = {
					{ "access_token", accessToken }
				}
			};
			return await request.GetStringRespone ();
		}

		public async Task Delegation (string accessToken, string tokenId)
		{
			// This is a POST, so the stored message is sent with this query still on its URL,
			// while Parameters go in the body.
			var url = CurrentApi.IdentityUrl + "delegation?access_token=" + accessToken;
			var request = new ApiRequest (HttpMethod.Post, url, false) {
				Parameters = {
					{ "target", "YOUR_TARGET_CLIENT_ID" },
					{ "scope", "openid offline_access" },
					{ "client_id", "YOUR_CLIENT_ID" },
					{ "id_token", tokenId },
					{ "client_secret", ("YOUR_CLIENT_SECRET") },
					{ "grant_type", "urn:ietf:params:oauth:grant-type:jwt-bearer" },
				}
			};

			// Setting the content stops GetResponse from building a JSON body, so the parameters
			// go as a form.
			var fd = new FormUrlEncodedContent (request.Parameters);

			request.CreateContent (fd);
			await request.GetStringRespone ();
		}

		public async Task<string> ResetPassword (string email)
		{
			var url = CurrentApi.IdentityUrl + "dbconnections/change_password";
			var request = new ApiRequest (HttpMethod.Post, url, false) {
				Parameters = {
					{ "connection", "Username-Password-Authentication" },
					{ "email", email },
					{ "client_id", "YOUR_CLIENT_ID" },
				}
			};
			// Returns the identity service's raw response text without parsing it.
			return await request.GetStringRespone ();
		}

		public async Task CheckAuth0Status (string identityUrl)
		{
			var url = identityUrl + "test";
			// The initializer runs after the constructor's 20-second default, so this 30-second
			// timeout applies to the request. Only success or failure matters, since the body is
			// ignored.
			var request = new ApiRequest (HttpMethod.Get, url, false) {
				Timeout = TimeSpan.FromSeconds(30)
			};
			await request.GetStringRespone ();
		}

	}
}
