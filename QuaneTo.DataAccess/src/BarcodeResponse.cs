/*
 * Holds barcode fields from a JSON reply, all kept as strings, and renders the ones that are set
 * as labeled lines.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class BarcodeResponse
    {
        [JsonProperty("GTIN")]
        public string GTIN { get; set; }
        
        [JsonProperty("SSCC")]
        public string SSCC { get; set; }
        
        [JsonProperty("NoOfRPacks")]
        public string NoOfRPacks { get; set; }
        
        [JsonProperty("BestBeforeDate")]
        public string BestBeforeDate { get; set; }
        
        [JsonProperty("BatchLotNumber")]
        public string BatchLotNumber { get; set; }
        public override string ToString()
        {
            // Each non-empty field adds a Label: value line in a fixed order. Null and empty
            // fields are skipped, so with none set the result is an empty string.
            string stringresult = string.Empty;
            if (!string.IsNullOrEmpty(GTIN))
            {
                stringresult += $"GTIN: {GTIN}\n";
            }
            if (!string.IsNullOrEmpty(SSCC))
            {
                stringresult += $"SSCC: {SSCC}\n";
            }
            if (!string.IsNullOrEmpty(NoOfRPacks))
            {
                stringresult += $"NoOfRPacks: {NoOfRPacks}\n";
            }
            if (!string.IsNullOrEmpty(BestBeforeDate))
            {
                stringresult += $"BestBeforeDate: {BestBeforeDate}\n";
            }
            if (!string.IsNullOrEmpty(BatchLotNumber))
            {
                // Only this last line has no trailing newline; the earlier lines keep theirs. With
                // only GTIN 123 set, the result is GTIN: 123 followed by a newline.
                stringresult += $"BatchLotNumber: {BatchLotNumber}";
            }
            return stringresult;
        }
    }
}
