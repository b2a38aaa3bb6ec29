/*
 * Scans for Bluetooth LE sensors, lists them with a countdown of the scan time, and lets the user
 * read a sensor's stored data, wake a sensor, or pick its current temperature. List items send
 * messages that OnCreate subscribes to, and each handler reads the message sender as a
 * BluetoothSensorDevice. OnResume starts Scan, which hooks the scanner's events and starts the
 * countdown, and OnSuspend stops the scan and the countdown. ShowDetails and WakeUpBleDevice share
 * the progress popup, the cts field and OnCancel, so Cancel acts on the token of whichever
 * operation started last.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using MvvmCross.Plugins.Messenger;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;
using Plugin.BLE.Abstractions.Extensions;
using Plugin.BLE.Abstractions;
using Plugin.BLE;
using QuaneTo.DataAccess;
using QuaneTo.Core.Utils;
using MvvmCross.Core.ViewModels;

namespace QuaneTo.Core
{
    public class BleScannerViewModel : ProjectBaseViewModel
    {
        /// <summary>
        /// Read by RunCounter on every tick, and cleared by StopCounter to end the countdown early.
        /// </summary>
        private bool isCounterStarted = false;
        /// <summary>
        /// Replaced at the start of each read or wake-up, and cancelled by OnCancel while the popup
        /// is shown.
        /// </summary>
        private CancellationTokenSource cts;
        /// <summary>
        /// The tokens are static and so shared by all instances: a new instance's OnCreate
        /// unsubscribes the previous handler first, so each message type has one handler.
        /// </summary>
        private static MvxSubscriptionToken showBleSensorDetailsToken;
        private static MvxSubscriptionToken selectBleSensorToken;
        private static MvxSubscriptionToken wakeUpBleSensorToken;

        private ObservableCollection<BluetoothSensorDevice> bleDevices;
        private bool counterVisible = false;
        private int counter;

        public ObservableCollection<BluetoothSensorDevice> BleDevices
        {
            // Raises the change even when the same collection is assigned again, which
            // OnDeviceUpdated and SortCollection rely on to refresh the view.
            get => bleDevices; set
            {
                bleDevices = value;
                this.RaisePropertyChanged(() => BleDevices);
            }
        }

        public bool CounterVisible
        {
            get => counterVisible; set => SetProperty(ref counterVisible, value);
        }

        public int Counter
        {
            get => counter; set => SetProperty(ref counter, value);
        }

        IMvxCommand sortListCommand;

        public IMvxCommand SortListCommand
        {
            get
            {
                if (this.sortListCommand == null)
                    this.sortListCommand = new MvxCommand(this.SortCollection);
                return this.sortListCommand;
            }
        }

        IMvxCommand rescanCommand;

        public IMvxCommand RescanCommand
        {
            get
            {
                if (this.rescanCommand == null)
                    this.rescanCommand = new MvxCommand(() => this.Scan());
                return this.rescanCommand;
            }
        }

        /// <summary>
        /// Owns the device list: BleDevices only ever points at this scanner's Collection, or at
        /// the fixed list in ScanMock.
        /// </summary>
        private BleScanner bleScanner = new BleScanner();

        public ProgressPopupModel ProgressModel { get; set; }

        public BleScannerViewModel() : base(false)
        {
            ProgressModel = new ProgressPopupModel(true);
            ProgressModel.Information = Translate.GetText("ProgressInformation");
        }

        public override void OnCreate()
        {
            if (showBleSensorDetailsToken != null && Messenger.HasSubscriptionsFor<ShowBleSensorDetailsMessage>())
                Messenger.Unsubscribe<ShowBleSensorDetailsMessage>(showBleSensorDetailsToken);

            showBleSensorDetailsToken = Messenger.Subscribe<ShowBleSensorDetailsMessage>((message) =>
            {
                var device = message.Sender as BluetoothSensorDevice;
                RunInAsync(async () =>
                {
                    await ShowDetails(device.Address);
                });
            });

            if (wakeUpBleSensorToken != null && Messenger.HasSubscriptionsFor<WakeUpBleSensorMessage>())
                Messenger.Unsubscribe<WakeUpBleSensorMessage>(wakeUpBleSensorToken);

            wakeUpBleSensorToken = Messenger.Subscribe<WakeUpBleSensorMessage>((message) =>
            {
                var device = message.Sender as BluetoothSensorDevice;
                RunInAsync(async () =>
                {
                    await WakeUpBleDevice(device.Address);
                });
            });

            if (selectBleSensorToken != null && Messenger.HasSubscriptionsFor<SelectBleSensorMessage>())
                Messenger.Unsubscribe<SelectBleSensorMessage>(selectBleSensorToken);

            selectBleSensorToken = Messenger.Subscribe<SelectBleSensorMessage>((message) =>
            {
                var device = message.Sender as BluetoothSensorDevice;

                // A sensor that has not reported a temperature cannot be chosen: the user gets an
                // alert and stays on the list.
                if (string.IsNullOrEmpty(device.Temperature))
                {
                    Notificator.ShowAlert(Translate.GetText("Error"), Translate.GetText("BleTemperatureAlert"),
                        Translate.GetText("Ok"), null);
                    return;
                }

                // The choice is handed back through shared State, then this screen closes.
                State.CurrentTemperature = device.Temperature;
                Close(this);
            });

            base.OnCreate();
        }

        public override void OnSuspend()
        {
            // Stopping the scan is started and not awaited, so suspend goes on at once. Only the
            // failure handler is removed here; Scan re-attaches all three handlers.
            Task.Run(async () => await bleScanner.StopScaning());
            bleScanner.OnDeviceConnectionFailure -= OnDeviceConnectionFailure;
            StopCounter();
            base.OnSuspend();
        }

        protected override void OnBack()
        {
            // Leaving by Back drops any data read from a sensor so that later screens do not see
            // it.
            State.StoredTemperatureData = null;
            base.OnBack();
        }

        public override void OnResume()
        {
            RunInAsync(Scan);
            base.OnResume();
        }

        /// <summary>
        /// Fills the list with four fixed devices and does not use the scanner. The second one has
        /// no temperature, which triggers the alert on selection, and the last two share an
        /// address.
        /// </summary>
        private void ScanMock()
        {
            var bl = new ObservableCollection<BluetoothSensorDevice>()
            {
                new BluetoothSensorDevice
                {
                    Humidity = "60",
                    Temperature = "24.2",
                    Rssi = -56,
                    DeviceName = "BLE mock sensor 1",
                    Address = "11-22-33-44-55-66-77"
                },
                new BluetoothSensorDevice
                {
                    Rssi = -58,
                    DeviceName = "BLE mock sensor 2",
                    Address = "0000-2346-9877-6465"
                },
                new BluetoothSensorDevice()
                {
                    Humidity = "59",
                    Temperature = "24.2",
                    Rssi = -156,
                    DeviceName = "BLE mock sensor 3",
                    Address = "2343-2346-9877-6465"
                },
                new BluetoothSensorDevice()
                {
                    Humidity = "99",
                    Temperature = "21.2",
                    Rssi = -186,
                    DeviceName = "BLE mock sensor 4",
                    Address = "2343-2346-9877-6465"
                }
            };
            BleDevices = bl;
        }

        private async Task Scan()
        {
            try
            {
                // Removing each handler before adding it keeps one subscription per handler, even
                // though Scan runs on every resume and on each Rescan.
                bleScanner.OnDeviceUpdate -= OnDeviceUpdated;
                bleScanner.OnDeviceUpdate += OnDeviceUpdated;
                bleScanner.OnDeviceConnectionFailure -= OnDeviceConnectionFailure;
                bleScanner.OnDeviceConnectionFailure += OnDeviceConnectionFailure;
                bleScanner.OnReadFailure -= OnDataReadFailure;
                bleScanner.OnReadFailure += OnDataReadFailure;

                // A Rescan while a scan is running does nothing, so a second countdown never
                // starts. The countdown is in whole seconds: a SCANNING_DURATION of 10000 ms gives
                // 10, and integer division makes 10500 ms also give 10.
                if (bleScanner != null && bleScanner.Adapter != null && !bleScanner.Adapter.IsScanning)
                {
                    Counter = BleScanner.SCANNING_DURATION / 1000;
                    // Not awaited, so the countdown runs alongside the scan.
                    Task.Run(RunCounter);
                    await bleScanner.ScanForDevices();
                }
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
        }

        private async Task ShowDetails(string address)
        {
            // For the length of this read, connection status text from the scanner is shown in the
            // popup; the finally block removes the handler.
            bleScanner.OnConnectionProgressChange += OnConnectionStateChange;
            ProgressModel.OnCancel += OnCancel;
            RunOnMainThread(() => { ProgressModel.IsShown = true; });

            try
            {
                // Cleared before the read so that a failed or cancelled read cannot leave the
                // previous sensor's data behind.
                State.StoredTemperatureData = null;
                cts = new CancellationTokenSource();
                State.StoredTemperatureData = await bleScanner.ReadStoredDataFromDevice(address, cts);
                State.BleSensorId = address;

                if (State.StoredTemperatureData != null)
                {
                    // Only more than one record opens the details screen. With null, zero or one
                    // record the user stays on the list, but BleSensorId is still set.
                    if (State.StoredTemperatureData?.Count > 1)
                    {
                        StopCounter();
                        ShowViewModel<TemperatureSensorDetailsViewModel>();
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
            finally
            {
                // Hides the popup and detaches OnCancel in the same main-thread step, so a late
                // Cancel tap cannot reach a finished operation.
                RunOnMainThread(() => { ProgressModel.IsShown = false; ProgressModel.OnCancel -= OnCancel; });
                bleScanner.OnConnectionProgressChange -= OnConnectionStateChange;
            }
        }

        private async Task WakeUpBleDevice(string address)
        {
            ProgressModel.OnCancel += OnCancel;
            bleScanner.OnConnectionProgressChange += OnConnectionStateChange;
            RunOnMainThread(() => { ProgressModel.IsShown = true; });
            try
            {
                cts = new CancellationTokenSource();
                await bleScanner.WakeUpBleDevice(address, cts);
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
            finally
            {
                RunOnMainThread(() => { ProgressModel.IsShown = false; ProgressModel.OnCancel -= OnCancel; });
                bleScanner.OnConnectionProgressChange -= OnConnectionStateChange;
            }
        }

        private void OnDeviceUpdated()
        {
            // Re-assigns the scanner's collection so that the setter raises a change notification
            // for each update.
            BleDevices = bleScanner.Collection;
        }

        private void OnDeviceConnectionFailure()
        {
            Notificator.ShowAlert(Translate.GetText("Error"), Translate.GetText("ConnectionFailure"),
                Translate.GetText("Ok"), null);
        }

        private void OnDataReadFailure()
        {
            Notificator.ShowAlert(Translate.GetText("Error"), Translate.GetText("NoDataMessage"),
                Translate.GetText("Ok"), null);
        }

        private void OnCancel()
        {
            // Repeated Cancel taps do nothing after the first one. The pending text stays until
            // the operation's finally block hides the popup.
            if (!cts.IsCancellationRequested)
            {
                ProgressModel.Information = Translate.GetText("CancelationPendingProgress");
                cts.Cancel();
            }
        }

        private void OnConnectionStateChange(string status)
        {
            ProgressModel.Information = status;
        }

        private void SortCollection()
        {
            // Nothing to sort before the first scan has produced a list. Sorting happens inside
            // the scanner, and the list is then assigned again to refresh the view.
            if (BleDevices != null)
            {
                bleScanner.SortList();
                BleDevices = bleScanner.Collection;
            }
        }

        /// <summary>
        /// Counts down one step per second from the current Counter: starting from 10 it waits ten
        /// times and ends at 0. After StopCounter the next check sets Counter to 0 and leaves the
        /// loop. A stop that comes during a delay still lets that one decrement happen.
        /// </summary>
        private async Task RunCounter()
        {
            CounterVisible = true;
            isCounterStarted = true;

            for (int i = Counter; i > 0; --i)
            {
                if (isCounterStarted)
                {
                    await Task.Delay(1000);
                    --Counter;
                }
                else
                {
                    Counter = 0;
                    break;
                }
            }
            CounterVisible = false;
            isCounterStarted = false;
        }

        private void StopCounter()
        {
            // Only sets the flag and does not wait, so the countdown can take up to one more
            // second to end.
            isCounterStarted = false;
        }
    }
}
