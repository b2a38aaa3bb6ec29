/*
 * Bindable view of a Bluetooth sensor. Setters store the raw signal strength, address, temperature
 * and humidity, and also raise change for the formatted text properties derived from them. Three
 * commands publish messages carrying this device so listeners can show details, wake it up or
 * select it. The messenger and translation plugin are resolved lazily from the Mvx container and
 * kept in static fields, so all devices share one instance of each.
 */
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using System;
using MvvmCross.Platform;

namespace QuaneTo.Core
{
    public class BluetoothSensorDevice : BaseMvxNotifyPropertyChanged
    {
        public IMvxMessenger Messenger
        {
            get
            {
                if (messenger == null)
                {
                    messenger = Mvx.Resolve<IMvxMessenger>();
                }
                return messenger;
            }
        }

        private static IMvxMessenger messenger;

        public ITranslatePlugin Translate
        {
            get
            {
                if (translate == null)
                {
                    translate = Mvx.Resolve<ITranslatePlugin>();
                }
                return translate;
            }
        }

        private static ITranslatePlugin translate;

        private string deviceName;
        public string DeviceName
        {
            get { return deviceName; }
            set { SetProperty(ref deviceName, value); }
        }

        private int rssi;
        public int Rssi
        {
            get { return rssi; }
            set
            {
                SetProperty(ref rssi, value);
                // RssiText has no setter of its own, so its change must be raised here; for
                // example, -67 reads "-67 dBm".
                RaisePropertyChanged(() => RssiText);
            }
        }

        public string RssiText
        {
            get { return $"{rssi} dBm"; }
        }

        private string address;
        public string Address
        {
            get { return address; }
            set
            {
                SetProperty(ref address, value);
                RaisePropertyChanged(() => AddressText);
            }
        }

        public string AddressText
        {
            get
            {
                // Keeps only the last 14 characters of a longer address, so a 20-character address
                // shows characters 6 through 19. Null, empty or shorter addresses are returned
                // unchanged.
                if (!String.IsNullOrEmpty(address) && address.Length > 14)
                {
                    return address.Substring(address.Length - 14, 14);
                }
                else
                {
                    return address;
                }
            }
        }

        private string temperature;
        public string Temperature
        {
            get { return temperature; }
            set
            {
                SetProperty(ref temperature, value);

                RaisePropertyChanged(() => TemperatureText);
                // IsEnable also depends on the temperature, so it is refreshed along with the
                // text.
                RaisePropertyChanged(() => IsEnable);
            }
        }

        public string TemperatureText
        {
            get
            {
                if (!string.IsNullOrEmpty(Temperature))
                {
                    // Appends the unit only when a value is present; null or empty gives an empty
                    // string rather than a bare unit.
                    return Temperature + "°C";
                }

                return string.Empty;
            }
        }

        private string humidity;
        public string Humidity
        {
            get { return humidity; }
            set
            {
                SetProperty(ref humidity, value);
                RaisePropertyChanged(() => HumidityText);
            }
        }

        public string HumidityText
        {
            get
            {
                if (!string.IsNullOrEmpty(Humidity))
                {
                    // Same rule as the temperature text: the unit is added only to a non-empty
                    // value.
                    return Humidity + "%";
                }

                return string.Empty;
            }
        }

        public bool IsEnable
        {
            // A device counts as enabled only once a non-empty temperature has been set; the
            // humidity does not affect it.
            get { return !String.IsNullOrEmpty(temperature); }
        }

        #region Commands

        private IMvxCommand showDetailsCommand;
        public IMvxCommand ShowDetailsCommand
        {
            get
            {
                // Each command is created once on first access and reused, and each publishes a
                // message carrying this device.
                return showDetailsCommand ?? (showDetailsCommand = new MvxCommand(() =>
                {
                    Messenger.Publish(new ShowBleSensorDetailsMessage(this));
                }));
            }
        }

        private IMvxCommand wakeUpDeviceCommand;
        public IMvxCommand WakeUpDeviceCommand
        {
            get
            {
                return wakeUpDeviceCommand ?? (wakeUpDeviceCommand = new MvxCommand(() =>
                {
                    Messenger.Publish(new WakeUpBleSensorMessage(this));
                }));
            }
        }

        private IMvxCommand selectDeviceCommand;
        public IMvxCommand SelectDeviceCommand
        {
            get
            {
                return selectDeviceCommand ?? (selectDeviceCommand = new MvxCommand(() =>
                {
                    Messenger.Publish(new SelectBleSensorMessage(this));
                }));
            }
        }

        #endregion

        public BluetoothSensorDevice()
        {
        }
    }
}
