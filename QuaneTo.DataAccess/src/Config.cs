/*
 * Holds a configuration entry whose Value is a JSON string. It is stored in SQLite under a local
 * auto-increment Id, while PrimaryKey reports the server ConfigurationId. Callers turn Value into
 * a typed model with GetValue and evaluate a ConfigOperator between two longs with the static
 * Compare.
 */
using System;
using Galnolio.DataAccess;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuaneTo.DataAccess
{
    public class Config : BaseEntity
    {
        public override object PrimaryKey
        {
            get
            {
                return ConfigurationId;
            }
        }

        [SQLite.PrimaryKeyAttribute]
        [SQLite.AutoIncrementAttribute]
        public int Id { get; set; }

        /// <summary>
        /// Bound from the JSON key Configurationid, which has a lowercase i.
        /// </summary>
        [JsonProperty("Configurationid")]
        public long ConfigurationId { get; set; }

        public long CategoryId { get; set; }

        public long CategoryName { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }

        public string Description { get; set; }

        public long UserId { get; set; }

        [JsonProperty("ExternalRecordID")]
        public long? ExternalRecordId { get; set; }

        public long OrganisationId { get; set; }

        /// <summary>
        /// Tries to deserialize received config value to concrete class being specified and returns it. If fails, returns null.
        /// </summary>
        public T GetValue<T>()
        {
            T returnObject;

            // Starts at default(T), so a failed parse gives null for reference types and zero or
            // false for value types.
            returnObject = default(T);

            try
            {
                returnObject = JsonConvert.DeserializeObject<T>(Value);
            }
            catch (Exception)
            {
                // ignored
            }

            return returnObject;
        }

        public static bool Compare(long first, ConfigOperator configOperator, long second)
        {
            // Stays false when the operator matches no case, so an unlisted ConfigOperator value
            // never passes.
            var comparison = false;
            switch (configOperator)
            {
                case ConfigOperator.Equal:
                    comparison = first == second;
                    break;
                case ConfigOperator.NotEqual:
                    comparison = first != second;
                    break;
                // The first argument is the left operand. For example, Compare(3, Lesser, 5)
                // evaluates 3 < 5 and returns true.
                case ConfigOperator.Lesser:
                    comparison = first < second;
                    break;
                case ConfigOperator.Greater:
                    comparison = first > second;
                    break;
                case ConfigOperator.LessOrEqual:
                    comparison = first <= second;
                    break;
                case ConfigOperator.GreaterOrEqual:
                    comparison = first >= second;
                    break;
            }

            return comparison;
        }
    }
}
