// Part of the stand-in server (see Program.cs): the identity provider's routes, at the paths the
// app's code writes after its identity host.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace QuaneToServer
{
    /// <summary>
    /// Maps the sign-in, profile and token-renewal routes on the open group, so none of them needs
    /// a bearer token. Each handler reads the store's users and tokens only while it holds
    /// store.Sync.
    /// </summary>
    public static class IdentityRoutes
    {
        public static void Map(IEndpointRouteBuilder open, Store store)
        {
            // Health check before every interactive sign-in.
            open.MapGet("test", () => Results.Text("OK"));

            // Password grant: checks the user's password and issues id, access and refresh tokens.
            open.MapPost("oauth/ro", async (HttpContext context) =>
            {
                // The body is read before the lock is taken, because an await cannot sit inside a
                // lock statement. Json.Body turns a form post into an object of strings, so form
                // and JSON posts give the same keys.
                var body = await Json.Body(context);
                lock (store.Sync)
                {
                    var user = store.FindUser((string)body["username"]);
                    // "#Password" is one of the server's own "#" keys, which Json.Out strips from
                    // what it sends. An unknown user and a wrong password give the same 401
                    // answer.
                    if (user == null || (string)user["#Password"] != (string)body["password"])
                    {
                        return Results.Json(new { error = "invalid_user_password", error_description = "Wrong email or password." }, statusCode: 401);
                    }
                    // The user's "Auth0UserID" is the token subject. The userinfo and delegation
                    // routes map a subject back to its user through UserBySubject.
                    var subject = (string)user["Auth0UserID"];
                    return Json.Ok(new JsonObject
                    {
                        ["access_token"] = store.Tokens.NewAccessToken(subject),
                        ["id_token"] = IdToken(context, store, user, (string)body["client_id"]),
                        ["refresh_token"] = store.Tokens.NewRefreshToken(subject),
                        ["token_type"] = "Bearer",
                        ["expires_in"] = store.Tokens.Lifetime
                    });
                }
            });

            // Profile of the access token's user.
            open.MapGet("userinfo", (HttpContext context) =>
            {
                lock (store.Sync)
                {
                    // Json.Q gives null for an absent or empty access_token. When no subject comes
                    // back, the user lookup is skipped and the route answers 401.
                    var subject = store.Tokens.SubjectOfAccessToken(Json.Q(context, "access_token"));
                    var user = subject == null ? null : store.UserBySubject(subject);
                    if (user == null)
                    {
                        return Results.Unauthorized();
                    }
                    // "sub" and "user_id" both carry the same subject.
                    return Json.Ok(new JsonObject
                    {
                        ["sub"] = subject,
                        ["user_id"] = subject,
                        ["email"] = (string)user["Email"],
                        ["name"] = (string)user["Name"],
                        ["picture"] = (string)user["PictureUrl"]
                    });
                }
            });

            // Delegation after a password login or a refresh: an id token or a refresh token this
            // server issued buys a new id token.
            open.MapPost("delegation", async (HttpContext context) =>
            {
                var body = await Json.Body(context);
                lock (store.Sync)
                {
                    // When a refresh_token key is present, only it is checked; otherwise the
                    // id_token is used. For example, {"refresh_token":"r","id_token":"i"} ignores
                    // "i". A JSON null value for refresh_token counts as absent.
                    var subject = body["refresh_token"] == null
                        ? store.Tokens.SubjectOfIdToken((string)body["id_token"])
                        : store.Tokens.SubjectOfRefreshToken((string)body["refresh_token"]);

                    var user = subject == null ? null : store.UserBySubject(subject);
                    if (user == null)
                    {
                        return Results.Json(new { error = "invalid_grant", error_description = "Unknown token." }, statusCode: 401);
                    }
                    return Json.Ok(new JsonObject
                    {
                        ["id_token"] = IdToken(context, store, user, (string)body["client_id"]),
                        ["token_type"] = "Bearer",
                        ["expires_in"] = store.Tokens.Lifetime
                    });
                }
            });
        }

        /// <summary>
        /// Both the password grant and delegation issue id tokens here. Each token gets the
        /// request's base URL (scheme, host and a trailing slash), and the client id is "QuaneTo"
        /// when the body names none.
        /// </summary>
        private static string IdToken(HttpContext context, Store store, JsonObject user, string clientId)
        {
            return store.Tokens.NewIdToken(Json.BaseUrl(context), clientId ?? "QuaneTo", (string)user["Auth0UserID"], (string)user["Email"], (string)user["Name"]);
        }
    }
}
