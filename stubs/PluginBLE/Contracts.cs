// Stand-in for Plugin.BLE's contracts (Plugin.BLE.Abstractions.Contracts, .EventArgs, .Exceptions and the
// record/parameter types of Plugin.BLE.Abstractions): the members the project calls.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE.Abstractions.Contracts
{
    public interface IBluetoothLE
    {
        IAdapter Adapter { get; }
    }

    public interface IAdapter
    {
        event EventHandler<DeviceEventArgs> DeviceDiscovered;

        event EventHandler<DeviceEventArgs> DeviceAdvertised;

        /// <summary>Scan length in milliseconds.</summary>
        int ScanTimeout { get; set; }

        bool IsScanning { get; }

        Task StartScanningForDevicesAsync();

        Task StopScanningForDevicesAsync();

        Task ConnectToDeviceAsync(IDevice device, ConnectParameters connectParameters = default(ConnectParameters),
            CancellationToken cancellationToken = default(CancellationToken));

        Task DisconnectDeviceAsync(IDevice device);
    }

    public interface IDevice
    {
        Guid Id { get; }

        string Name { get; }

        int Rssi { get; }

        IList<AdvertisementRecord> AdvertisementRecords { get; }

        Task<IService> GetServiceAsync(Guid id, CancellationToken cancellationToken = default(CancellationToken));
    }

    public interface IService
    {
        Guid Id { get; }

        Task<ICharacteristic> GetCharacteristicAsync(Guid id);
    }

    public interface ICharacteristic
    {
        Guid Id { get; }

        Task<byte[]> ReadAsync(CancellationToken cancellationToken = default(CancellationToken));

        Task<bool> WriteAsync(byte[] data, CancellationToken cancellationToken = default(CancellationToken));
    }
}

namespace Plugin.BLE.Abstractions
{
    /// <summary>
    /// Only three advertisement data types are named here, with the numbers Plugin.BLE uses.
    /// Plugin.BLE's enum names the other types too, so here a record of another type is an unnamed
    /// value.
    /// </summary>
    public enum AdvertisementRecordType
    {
        Flags = 0x01,
        CompleteLocalName = 0x09,
        ManufacturerSpecificData = 0xFF
    }

    public class AdvertisementRecord
    {
        public AdvertisementRecord(AdvertisementRecordType type, byte[] data)
        {
            Type = type;
            Data = data;
        }

        public AdvertisementRecordType Type { get; private set; }

        public byte[] Data { get; private set; }
    }

    /// <summary>
    /// Empty in this stub, whereas Plugin.BLE's struct carries auto-connect and force-BLE-transport
    /// options, so no connect option can be passed through here.
    /// </summary>
    public struct ConnectParameters
    {
    }
}

namespace Plugin.BLE.Abstractions.EventArgs
{
    using Plugin.BLE.Abstractions.Contracts;

    public class DeviceEventArgs : System.EventArgs
    {
        public IDevice Device { get; set; }
    }
}

namespace Plugin.BLE.Abstractions.Exceptions
{
    public class CharacteristicReadException : Exception
    {
        public CharacteristicReadException(string message) : base(message)
        {
        }
    }

    public class DeviceConnectionException : Exception
    {
        public DeviceConnectionException(Guid deviceId, string deviceName, string message) : base(message)
        {
            DeviceId = deviceId;
            DeviceName = deviceName;
        }

        public Guid DeviceId { get; private set; }

        public string DeviceName { get; private set; }
    }
}

namespace Plugin.BLE.Abstractions.Extensions
{
    // Imported by the project without a member used; a namespace needs a type to exist.
    internal static class NamespaceMarker
    {
    }
}
