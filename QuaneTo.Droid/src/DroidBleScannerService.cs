using System;
using System.Globalization;
using System.Linq;
using Android;
using Android.App;
using Android.Bluetooth;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using QuaneTo.Core;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Reads the temperature sensors' advertisements. A sensor sends a manufacturer-specific
    /// record (type 255): byte 1 is the sensor type (2 for the external probe), bytes 2-3 the
    /// temperature and bytes 4-5 the humidity, encoded as in the sensor's stored records.
    /// </summary>
    public class DroidBleScannerService : IBleScannerService
    {
        private ITranslatePlugin translate;
        public ITranslatePlugin Translate => translate ?? (translate = Mvx.Resolve<ITranslatePlugin>());

        /// <summary>
        /// Scanning for sensors needs the location permission; it is requested from the given
        /// activity, or the one on top, when missing.
        /// </summary>
        public bool CheckIfDeviceHasPermissions(object arg = null)
        {
            var activity = arg as Activity ?? Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            return AndroidPermissionChecker.CheckIfUserGrantPermission(activity, new[] { Manifest.Permission.AccessFineLocation });
        }

        /// <summary>
        /// The device's MAC address, which the scanner keeps in the last six bytes of the device
        /// id, e.g. "C4:7C:8D:6A:12:0B".
        /// </summary>
        public string GetAdressFromDevice(IDevice device)
        {
            var hex = device.Id.ToString("N").Substring(20).ToUpperInvariant();
            return string.Join(":", Enumerable.Range(0, 6).Select(i => hex.Substring(i * 2, 2)));
        }

        public bool CheckIfBluetoothIsEnabled()
        {
            var adapter = BluetoothAdapter.DefaultAdapter;
            return adapter != null && adapter.IsEnabled;
        }

        /// <summary>
        /// Null for a device that sends no sensor record, so it is not listed.
        /// </summary>
        public BluetoothSensorDevice ReadOrUpdateAdvertisementsData(IDevice device)
        {
            var record = device.AdvertisementRecords?.FirstOrDefault(x => x.Type == AdvertisementRecordType.ManufacturerSpecificData);
            if (record == null || record.Data == null || record.Data.Length < 6)
            {
                return null;
            }

            var sensorType = record.Data[1] == 2 ? NordigiSensorType.External : NordigiSensorType.Standard;
            var temperature = BleBitConverter.Temperature(new[] { record.Data[2], record.Data[3] }, sensorType);
            var humidity = BleBitConverter.Humidity(new[] { record.Data[4], record.Data[5] });

            return new BluetoothSensorDevice
            {
                DeviceName = device.Name,
                Rssi = device.Rssi,
                Address = GetAdressFromDevice(device),
                Temperature = temperature.ToString("0.0", CultureInfo.InvariantCulture),
                Humidity = humidity.ToString("0", CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// A Bluetooth Low Energy device advertises records; a classic device found in the scan
        /// does not.
        /// </summary>
        public bool CheckIfDeviceTypeIsLe(IDevice device)
        {
            return device.AdvertisementRecords != null && device.AdvertisementRecords.Any();
        }
    }
}
