/*
 * Holds the Bluetooth GATT service and characteristic UUID strings as static fields for use in
 * sensor communication. The custom sensor entries share one suffix, and each service's
 * characteristics follow it in sequence: service aa20 has aa21 to aa23, and the configuration
 * service aa00 has aa01 to aa04. The last four entries use the standard Bluetooth base UUID
 * suffix, which is used for assigned 16-bit numbers. The instance constructor does nothing, and
 * all values are reached through the class.
 */
namespace QuaneTo.Core
{
    public class GattAttributes
    {
        public GattAttributes()
        {
        }

        public static string CONFIGURATION_SERVICE = "f000aa00-0451-4000-b000-000000000000";
        public static string CONFIG_REGISTER = "f000aa01-0451-4000-b000-000000000000";
        public static string CURRENT_DATETIME = "f000aa02-0451-4000-b000-000000000000";
        public static string NUMBER_OF_BYTES = "f000aa03-0451-4000-b000-000000000000";
        public static string DESCOVERABLE_INTERVAL = "f000aa04-0451-4000-b000-000000000000";

        public static string HUM_TEMP_SENSOR_SERVICE = "f000aa20-0451-4000-b000-000000000000";
        public static string CONTENT_OF_FLASH = "f000aa21-0451-4000-b000-000000000000";
        public static string HUM_TEMP_SENSOR_ENABLE = "f000aa22-0451-4000-b000-000000000000";
        public static string HUM_TEMP_SENSOR_INTERVAL = "f000aa23-0451-4000-b000-000000000000";

        /// <summary>
        /// In the water and lux groups no characteristic ends in 1 after the service; only the
        /// enable and interval entries are listed.
        /// </summary>
        public static string WATER_SENSOR_SERVICE = "f000aa40-0451-4000-b000-000000000000";
        public static string WATER_SENSOR_ENABLE = "f000aa42-0451-4000-b000-000000000000";
        public static string WATER_SENSOR_INTERVAL = "f000aa43-0451-4000-b000-000000000000";

        public static string LUX_SENSOR_SERVICE = "f000aa70-0451-4000-b000-000000000000";
        public static string LUX_SENSOR_ENABLED = "f000aa72-0451-4000-b000-000000000000";
        public static string LUX_SENSOR_INTERVAL = "f000aa73-0451-4000-b000-000000000000";

        public static string DEVICE_INFORMATION_SERVICE = "0000180a-0000-1000-8000-00805f9b34fb";
        public static string DEVICE_ID = "00002a23-0000-1000-8000-00805f9b34fb";

        public static string BATTERY_SERVICE = "0000180f-0000-1000-8000-00805f9b34fb";
        public static string BATTERY_LEVEL_INDICATOR = "00002a19-0000-1000-8000-00805f9b34fb";
    }
}
