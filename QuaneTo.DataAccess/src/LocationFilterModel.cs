/*
 * Holds a location entry for filtering, with optional status and QR flags bound from JSON keys of
 * the same names.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class LocationFilterModel
    {
        [JsonProperty(PropertyName = "ID")]
        public long? ID { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }
        
        [JsonProperty(PropertyName = "Status")]
        public bool? Status { get; set; }
        
        [JsonProperty(PropertyName = "LocationStatus")]
        public bool? LocationStatus { get; set; }
        
        [JsonProperty(PropertyName = "MandatoryQR")]
        public bool? MandatoryQR { get; set; }
        
        /// <summary>
        /// String conversion yields Name alone, which is null when Name was never set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
