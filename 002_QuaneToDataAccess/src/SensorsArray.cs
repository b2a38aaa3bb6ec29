using System;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Sensor reading as exchanged in JSON; property names differ from the wire keys, so the
    /// JsonProperty attributes define the contract.
    /// </summary>
    public class SensorsArray
    {
        [JsonProperty("rssi")]
        public int Rssi { get; set; }

        [JsonProperty("dateTime")]
        public DateTime DateTime { get; set; }

        [JsonProperty("id")]
        public string SensorDeviceId { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("temp")]
        public string Temperature { get; set; }

        [JsonProperty("light")]
        public string Luxometer { get; set; }

        [JsonProperty("battery")]
        public int Battery { get; set; }

        /// <summary>
        /// The wire key is spelled "humidy"; renaming it here would stop humidity from binding.
        /// </summary>
        [JsonProperty("humidy")]
        public string Humidity { get; set; }

        [JsonProperty("moisture")]
        public string Waterdetect { get; set; }

        /// <summary>
        /// Rssi, Battery, Luxometer and Waterdetect are left at their defaults by this constructor.
        /// </summary>
        public SensorsArray(DateTime dateTime, string sensorDeviceId, string temperature, string humidity, string type = "nordigi")
        {
            this.DateTime = dateTime;
            this.SensorDeviceId = sensorDeviceId;
            this.Temperature = temperature;
            this.Humidity = humidity;
            this.Type = type;
        }
    }
}
