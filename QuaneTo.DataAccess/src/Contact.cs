/*
 * Models a contact that is stored in SQLite and read from JSON, and a contact can hold nested
 * contacts and a list of sites. The constructor creates both lists and sets ParentControl to false
 * and ParentControlId to -1, so new objects start with empty lists. The local ContactId, Terms and
 * OrganisationId are kept out of JSON, while the nested lists and the edit fields are kept out of
 * the table.
 */
using Galnolio.DataAccess;
using Newtonsoft.Json;
using SQLite;
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    public class Contact : BaseEntity
    {
        public Contact()
        {
            SiteList = new List<string>();
            ContactList = new List<Contact>();
            ParentControl = false;
            ParentControlId = -1;
        }

        [JsonIgnoreAttribute]
        public override object PrimaryKey
        {
            get
            {
                return ContactId;
            }
        }

        [JsonIgnoreAttribute]
        [PrimaryKey]
        [AutoIncrement]
        public int ContactId { get; set; }

        [JsonProperty("Site")]
        public string Site { get; set; }

        [JsonProperty("IsCentral")]
        public bool? IsCentral { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("Group")]
        public string Group { get; set; }

        [JsonProperty("FirstName")]
        public string FirstName { get; set; }

        [JsonProperty("LastName")]
        public string LastName { get; set; }

        [JsonProperty("Phone")]
        public string Phone { get; set; }

        [JsonIgnoreAttribute]
        public string Terms { get; set; }

        [JsonIgnoreAttribute]
        public long? OrganisationId { get; set; }

        /// <summary>
        /// Not stored by SQLite, so nested contacts exist only in memory after they are read from
        /// JSON.
        /// </summary>
        [Ignore]
        [JsonProperty("Contacts")]
        public List<Contact> ContactList { get; set; }

        [Ignore]
        [JsonProperty("Sites")]
        public List<string> SiteList { get; set; }

        #region edit
        [Ignore]
        [JsonIgnore]
        public bool ParentControl { get; set; }

        [Ignore]
        [JsonIgnore]
        public long ParentControlId { get; set; }
        #endregion edit
    }
}
