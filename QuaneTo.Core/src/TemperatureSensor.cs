using System.Collections.Generic;
using System.Linq;
using QuaneTo.DataAccess;

namespace QuaneTo.Core
{
    /// <summary>
    /// List model of one temperature sensor with its current reading.
    /// </summary>
    public class TemperatureSensor : BaseMvxNotifyPropertyChanged
    {
        public CurrentSensorTemperaturesResponse Item { get; set; }

        public TemperatureSensor(CurrentSensorTemperaturesResponse item)
        {
            Item = item;
        }

        /// <summary>
        /// Returns an empty list, never null, for null input.
        /// </summary>
        public static List<TemperatureSensor> MapList(List<CurrentSensorTemperaturesResponse> input)
        {
            if (input == null)
            {
                return new List<TemperatureSensor>();
            }
            return input.Select(x => new TemperatureSensor(x)).ToList();
        }
    }
}
