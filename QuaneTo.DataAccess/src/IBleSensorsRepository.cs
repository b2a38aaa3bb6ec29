using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract for sending Bluetooth sensor measurements.
    /// </summary>
    public interface IBleSensorsRepository : IBaseRepository
    {
        Task SendMeasurement(CurrentSensorTemperaturesData measurment, string userName, string deviceId);
    }
}
