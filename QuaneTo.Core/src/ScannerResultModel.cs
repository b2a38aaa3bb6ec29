/*
 * Data types for scanner output: parsed GS1 fields, the GS1 parser's JSON reply with its error
 * object, a premium scanner result, and a category entry to be filled during scanning.
 * AdvancedScannerResult joins the raw text with optional parsed fields and can render those fields
 * as lines.
 */
using QuaneTo.DataAccess;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace QuaneTo.Core
{
    public class AdvancedScannerResult
    {
        public string ResultText { get; private set; }

        public List<GS1Details> Fields { get; private set; }

        public AdvancedScannerResult(string resultText, List<GS1Details> fields = null)
        {
            ResultText = resultText;
            Fields = fields;
        }

        /// <summary>
        /// An overload, not an override of object.ToString. Each field becomes "Description: Value"
        /// on its own line, and the field with ID 01, the GS1 GTIN identifier, is skipped unless
        /// withGTIN is true. Returns an empty string when there are no fields.
        /// </summary>
        public string ToString(bool withGTIN = false)
        {
            var result = string.Empty;

            if (Fields != null && Fields.Count > 0)
            {
                foreach (var item in Fields)
                {
                    if (!withGTIN && item.ID == "01")
                    {
                        continue;
                    }

                    result += $"{item.Description}: {item.Value}\n";
                }
            }

            return result;
        }
    }

    public class GS1Details
    {
        public string ID { get; set; }

        public string Description { get; set; }

        public string Value { get; set; }

        public string Type { get; set; }
    }

    public class GS1Error
    {
        /// <summary>
        /// The JSON keys contain spaces, so they are mapped explicitly for Newtonsoft.Json.
        /// </summary>
        [JsonProperty("Error Message")]
        public string ErrorMessage { get; set; }

        [JsonProperty("Error Code")]
        public int? ErrorCode { get; set; }
    }

    public class GS1ParserResult
    {
        public string Parser { get; set; }

        public string Version { get; set; }

        public string Status { get; set; }

        public List<GS1Details> Fields { get; set; }

        public GS1Error Error { get; set; }
    }

    public class PremiumScannerResult
    {
        public string Code { get; set; }

        public Dictionary<string, string> Data { get; set; }

        public bool IsGS1 { get; set; }
    }

    public class ScannerCategory
    {
        public long? CategoryId { get; set; }

        public string DimName { get; set; }

        public Category Item { get; set; }

        public bool IsRequired { get; set; }

        public string Value { get; set; }

        public ScannerCategory(long? categoryId, string dimName, Category item, bool isRequired, string value = null)
        {
            CategoryId = categoryId;
            DimName = dimName;
            Item = item;
            IsRequired = isRequired;
            Value = value;
        }

        /// <summary>
        /// Comma-joined dump of the id, name, required flag and value; null values print as empty.
        /// </summary>
        public override string ToString()
        {
            return $"{CategoryId}, {DimName}, {IsRequired}, {Value}";
        }
    }
}
