/*
 * Describes one grid entry as bound from JSON: its id, content, name, type, a display flag and a
 * guid string.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class GridContent
    {
        /// <summary>
        /// Not nullable, so an absent "ID" key leaves 0; ShowInApp likewise defaults to false.
        /// </summary>
        [JsonProperty(PropertyName = "ID")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "Content")]
        public string Content { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "Type")]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "ShowInApp")]
        public bool ShowInApp { get; set; }

        [JsonProperty(PropertyName = "Guid")]
        public string Guid { get; set; }
    }
}
