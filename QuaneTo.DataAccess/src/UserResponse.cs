/*
 * Holds one user's profile as read from JSON: an external ID and a numeric ID, names,
 * organisation, email, language and picture URL.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// User Response from EllevoHub-backend service
    /// </summary>
    public class UserResponse
    {
        [JsonProperty("Auth0UserID")]
        public string Auth0UserId { get; set; }

        /// <summary>
        /// Non-nullable, so a missing key leaves 0, as it does for OrganisationId.
        /// </summary>
        [JsonProperty("UserID")]
        public long UserID { get; set; }

        [JsonProperty("GivenName")]
        public string GivenName { get; set; }

        [JsonProperty("FamilyName")]
        public string FamilyName { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        /// <summary>
        /// The JSON key Organisation fills this numeric ID, while OrganisationName carries the
        /// name.
        /// </summary>
        [JsonProperty("Organisation")]
        public long OrganisationId { get; set; }

        [JsonProperty("OrganisationName")]
        public string OrganisationName { get; set; }

        [JsonProperty("Email")]
        public string Email { get; set; }

        [JsonProperty("Language")]
        public string Language { get; set; }

        [JsonProperty("PictureUrl")]
        public string PictureUrl { get; set; }

        /// <summary>
        /// These have no attribute and bind by their own names.
        /// </summary>
        public string UserName { get; set; }
        public string ADUserName { get; set; }
        public long? LanguageID { get; set; }
        public string Phone { get; set; }
        public string Avatar { get; set; }
    }
}
