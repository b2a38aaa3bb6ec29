/*
 * Bluetooth LE device helpers over Plugin.BLE devices: permission and enabled checks, address
 * lookup, LE type test, and reading advertisement data into a BluetoothSensorDevice, plus a
 * translation plugin.
 */
using Galnolio.MvvmCross.TranslatePlugin;

namespace QuaneTo.Core
{
    public interface IBleScannerService
    {
        ITranslatePlugin Translate { get; }
        bool CheckIfDeviceHasPermissions(object arg = null);
        string GetAdressFromDevice(Plugin.BLE.Abstractions.Contracts.IDevice device);
        bool CheckIfBluetoothIsEnabled();
        BluetoothSensorDevice ReadOrUpdateAdvertisementsData(Plugin.BLE.Abstractions.Contracts.IDevice device);
        bool CheckIfDeviceTypeIsLe(Plugin.BLE.Abstractions.Contracts.IDevice device);
    }
}
