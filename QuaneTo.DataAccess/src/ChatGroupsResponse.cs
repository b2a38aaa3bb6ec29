/*
 * Deserializes a page of chat groups, each with its members, from a JSON reply. Every scalar is
 * nullable, so a field missing from the reply stays null instead of taking a default. ChatGroup
 * and ChatGroupMember both render as their Name.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    public class ChatGroupsResponse
    {
        [JsonProperty("HasNextPage")]
        public bool? HasNextPage { get; set; }
        [JsonProperty("Results")]
        public List<ChatGroup> Results { get; set; }
    }
    public class ChatGroup
    {
        public long? ID { get; set; }
        public bool? IsAdminGroup { get; set; }
        public bool? IsCaseGroup { get; set; }
        /// <summary>
        /// On a group, IsPrivate and IsRegistrarOnly are nullable ints, while the member flags of
        /// the same kind are nullable bools.
        /// </summary>
        public int? IsPrivate { get; set; }
        public int? IsRegistrarOnly { get; set; }
        public List<ChatGroupMember> Members { get; set; }
        public string Name { get; set; }
        public long? Organisation { get; set; }
        public string Rights { get; set; }
        public long? SortOrder { get; set; }
        public bool? Status { get; set; }
        public long? UserAccessControl { get; set; }
        public override string ToString()
        {
            // Returns null when the reply carried no name.
            return Name;
        }
    }
    public class ChatGroupMember
    {
        public long? ID { get; set; }
        public long? UserID { get; set; }
        public string Name { get; set; }
        public bool? IsRegistrarExtended { get; set; }
        public bool? IsRegistrarOnly { get; set; }
        public bool? IsReporting { get; set; }
        public bool? IsResponsible { get; set; }
        public override string ToString()
        {
            return Name;
        }
    }
}
