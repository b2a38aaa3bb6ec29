using System;

namespace QuaneTo.Core
{
    /// <summary>
    /// Decodes the fields of a stored sensor record: a little-endian Unix time in seconds and
    /// 16-bit little-endian raw temperature and humidity values.
    /// </summary>
    public static class BleBitConverter
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The same seconds-since-1970 form the wake-up writes to the sensor's clock.
        /// </summary>
        public static DateTime? UtcTimeStampToDateTime(int timeStamp)
        {
            return UnixEpoch.AddSeconds(timeStamp);
        }

        /// <summary>
        /// Relative humidity in percent, sent in hundredths: 4550 is 45.5 %.
        /// </summary>
        public static double Humidity(byte[] data)
        {
            return BitConverter.ToUInt16(data, 0) / 100.0;
        }

        /// <summary>
        /// Degrees Celsius. The standard sensor sends signed hundredths (-1250 is -12.5), the
        /// external probe signed sixteenths (200 is 12.5).
        /// </summary>
        public static double Temperature(byte[] data, NordigiSensorType sensorType)
        {
            var raw = BitConverter.ToInt16(data, 0);
            return sensorType == NordigiSensorType.External ? raw / 16.0 : raw / 100.0;
        }
    }
}
