using System;
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Class for sensor messages.
    /// </summary>
    public class SensorMessage
    {

        /// <summary>
        /// Gets or sets the message id.
        /// </summary>
        /// <value>
        /// The message id.
        /// </value>
        public string MessageId { get; set; }

        /// <summary>
        /// Gets or sets the date time.
        /// </summary>
        /// <value>
        /// The date time.
        /// </value>
        public DateTime DateTime { get; set; }

        /// <summary>
        /// Gets or sets the param1.
        /// </summary>
        /// <value>
        /// The param1.
        /// </value>
        public string Param1 { get; set; }

        /// <summary>
        /// Gets or sets the param2.
        /// </summary>
        /// <value>
        /// The param2.
        /// </value>
        public string Param2 { get; set; }

        /// <summary>
        /// Gets or sets the device id.
        /// </summary>
        /// <value>
        /// The device id.
        /// </value>
        public string DeviceId { get; set; }

        /// <summary>
        /// Gets or sets the event.
        /// </summary>
        /// <value>
        /// The event.
        /// </value>
        public int Event { get; set; }

        /// <summary>
        /// Gets or sets the ap id.
        /// </summary>
        /// <value>
        /// The ap id.
        /// </value>
        public string ApId { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public int Status { get; set; }

        /// <summary>
        /// Gets or sets the sensor device id.
        /// </summary>
        /// <value>
        /// The sensor device id.
        /// </value>
        public string SensorDeviceId { get; set; }

        /// <summary>
        /// Gets or sets the sensors.
        /// </summary>
        /// <value>
        /// The sensors.
        /// </value>
        public List<SensorsArray> Sensors { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SensorMessage"/> class.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="deviceId">The device id.</param>
        /// <param name="dateTime">The date time.</param>
        /// <param name="sensors">The sensors.</param>
        public SensorMessage(int userId, string deviceId, DateTime dateTime, List<SensorsArray> sensors)
        {
            // The user id is sent in the ApId field.
            ApId = userId.ToString();
            // Every message built here carries event code 12.
            Event = 12;
            DeviceId = deviceId;
            DateTime = dateTime;
            Sensors = sensors;
        }
    }
}
