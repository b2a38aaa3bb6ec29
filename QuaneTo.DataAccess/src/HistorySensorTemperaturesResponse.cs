/*
 * Deserializes sensor history from a JSON reply. Data holds timed readings, and Results, bound
 * from the details key, holds CurrentSensorTemperaturesResponse entries. Each
 * CurrentSensorTemperaturesData converts its CreatedDate to local time as it is set, and carries
 * an IsSent flag that JSON never reads or writes. HistorySensorTemperaturesResponse separately
 * describes a sensor device, with nullable ids, map position and unit settings.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    public class HistorySensorTemperaturesResponseResult
    {
        [JsonProperty("data")]
        public List<CurrentSensorTemperaturesData> Data { get; set; }
        [JsonProperty("details")]
        public List<CurrentSensorTemperaturesResponse> Results { get; set; }
    }
    public class CurrentSensorTemperaturesData
    {
        /// <summary>
        /// A backing field, so the setter can convert every assigned value, including the one the
        /// deserializer writes.
        /// </summary>
        private DateTime? createdDate;
        [JsonProperty("CreatedDate")]
        public DateTime? CreatedDate { get => createdDate; set => createdDate = value?.ToLocalTime(); }
        [JsonProperty("Event")]
        public long? Event { get; set; }
        [JsonProperty("Humidity")]
        public float? Humidity { get; set; }
        [JsonProperty("HumidityUnit")]
        public string HumidityUnit { get; set; }
        [JsonProperty("LowerTempLimit")]
        public float? LowerTempLimit { get; set; }
        [JsonProperty("Median")]
        public float? Median { get; set; }
        [JsonProperty("SensorDeviceID")]
        public long? SensorDeviceID { get; set; }
        [JsonProperty("Temperature")]
        public float? Temperature { get; set; }
        [JsonProperty("TemperatureUnit")]
        public string TemperatureUnit { get; set; }
        [JsonProperty("UpperTempLimit")]
        public float? UpperTempLimit { get; set; }
        /// <summary>
        /// Excluded from JSON, so it is false on every freshly deserialized item and changes only
        /// when code sets it.
        /// </summary>
        [JsonIgnore]
        public bool IsSent { get; set; }
    }
    public class HistorySensorTemperaturesResponse
    {
        [JsonProperty("APID")]
        public long? APID { get; set; }
        [JsonProperty("Active")]
        public bool? Active { get; set; }
        [JsonProperty("AlertType")]
        public string AlertType { get; set; }
        [JsonProperty("Description")]
        public string Description { get; set; }
        [JsonProperty("DisplayName")]
        public string DisplayName { get; set; }
        [JsonProperty("GPS")]
        public string GPS { get; set; }
        [JsonProperty("HumidityUnit")]
        public string HumidityUnit { get; set; }
        [JsonProperty("MACAddress")]
        public string MACAddress { get; set; }
        [JsonProperty("Manufacturer")]
        public string Manufacturer { get; set; }
        [JsonProperty("MapID")]
        public long? MapID { get; set; }
        [JsonProperty("MapX")]
        public float? MapX { get; set; }
        [JsonProperty("MapY")]
        public float? MapY { get; set; }
        [JsonProperty("Model")]
        public string Model { get; set; }
        /// <summary>
        /// Typed as object, so it takes whatever JSON value arrives, such as a number, a string or
        /// a JObject.
        /// </summary>
        [JsonProperty("MonthlyReportSampleNthCycle")]
        public object MonthlyReportSampleNthCycle { get; set; }
        [JsonProperty("MonthlyReportTypeID")]
        public long? MonthlyReportTypeID { get; set; }
        [JsonProperty("Name")]
        public string Name { get; set; }
        [JsonProperty("OrganisationID")]
        public long? OrganisationID { get; set; }
        [JsonProperty("QR")]
        public string QR { get; set; }
        [JsonProperty("SensorDeviceID")]
        public long? SensorDeviceID { get; set; }
        /// <summary>
        /// SensorType is a nullable int, while Type below is a string.
        /// </summary>
        [JsonProperty("SensorType")]
        public int? SensorType { get; set; }
        [JsonProperty("SerialNumber")]
        public string SerialNumber { get; set; }
        [JsonProperty("TemperatureUnit")]
        public string TemperatureUnit { get; set; }
        [JsonProperty("TimeZoneID")]
        public long? TimeZoneID { get; set; }
        [JsonProperty("Type")]
        public string Type { get; set; }
        [JsonProperty("Version")]
        public string Version { get; set; }
    }
}
