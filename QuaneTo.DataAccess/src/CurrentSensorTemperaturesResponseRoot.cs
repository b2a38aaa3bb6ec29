/*
 * Deserializes current sensor readings from a JSON reply. The root object wraps the page under
 * temperaturesList. The page holds paging fields and two reading lists, Results and a second
 * temperaturesList, each bound from its own key, so whichever key the reply uses fills the
 * matching list. Each reading carries nullable values together with their units and limits.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    public class CurrentSensorTemperaturesResponseRoot
    {
        [JsonProperty("temperaturesList")]
        public CurrentSensorTemperaturesResponseResult TemperaturesList { get; set; }
    }
    public class CurrentSensorTemperaturesResponseResult
    {
        [JsonProperty("HasNextPage")]
        public bool HasNextPage { get; set; }
        [JsonProperty("CurrentPage")]
        public int CurrentPage { get; set; }
        [JsonProperty("RowsPerPage")]
        public int RowsPerPage { get; set; }
        [JsonProperty("Results")]
        public List<CurrentSensorTemperaturesResponse> Results { get; set; }
        /// <summary>
        /// Uses the same key as the root's wrapper, but one level down, and holds readings rather
        /// than a page. When the key is absent this list stays null.
        /// </summary>
        [JsonProperty("temperaturesList")]
        public List<CurrentSensorTemperaturesResponse> TemperaturesList { get; set; }
    }
    public class CurrentSensorTemperaturesResponse
    {
        [JsonProperty("Active")]
        public bool? Active { get; set; }
        [JsonProperty("CreatedDate")]
        public DateTime? CreatedDate { get; set; }
        [JsonProperty("Description")]
        public string Description { get; set; }
        [JsonProperty("DisplayName")]
        public string DisplayName { get; set; }
        [JsonProperty("Humidity")]
        public float? Humidity { get; set; }
        [JsonProperty("HumidityUnit")]
        public string HumidityUnit { get; set; }
        /// <summary>
        /// Limits, readings and map coordinates are nullable floats, so a missing value stays null
        /// rather than becoming 0.
        /// </summary>
        [JsonProperty("LowerTempLimit")]
        public float? LowerTempLimit { get; set; }
        [JsonProperty("MapID")]
        public long? MapID { get; set; }
        [JsonProperty("MapX")]
        public float? MapX { get; set; }
        [JsonProperty("MapY")]
        public float? MapY { get; set; }
        [JsonProperty("SensorDeviceID")]
        public long? SensorDeviceID { get; set; }
        [JsonProperty("Temperature")]
        public float? Temperature { get; set; }
        [JsonProperty("TemperatureUnit")]
        public string TemperatureUnit { get; set; }
        [JsonProperty("UpperTempLimit")]
        public float? UpperTempLimit { get; set; }
    }
}
