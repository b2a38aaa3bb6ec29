/*
 * Scans for Bluetooth LE sensors, keeps a list of them for display, and connects to one either to
 * configure it or to download its stored temperature and humidity records. ScanForDevices hooks
 * the adapter's discovery and advertisement events. Those handlers fill Collection and the private
 * devices list side by side and refresh live readings. ReadStoredDataFromDevice and
 * WakeUpBleDevice look a device up by address in that list, so a scan that has seen the device
 * must come first. Progress and failures reach the caller only through the Action properties, and
 * caught errors are logged rather than rethrown.
 */
using QuaneTo.Core.Utils;
using QuaneTo.DataAccess;
using Cheesebaron.MvxPlugins.Connectivity;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Localization;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;
using Newtonsoft.Json;
using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace QuaneTo.Core
{
    public class BleScanner
    {
        /// <summary>
        /// Upper bound in milliseconds for connecting in ReadStoredDataFromDevice, and the delay of
        /// the watcher tasks that both connect methods start.
        /// </summary>
        const int CONNECTING_TIMEOUT = 30000; //miliseconds

        /// <summary>
        /// Assigned to Adapter.ScanTimeout in milliseconds, so each scan is limited to 10 seconds.
        /// </summary>
        public static readonly int SCANNING_DURATION = 10000;

        private bool readStoredDataMode = false;

        private string deviceAddress;

        private readonly IBluetoothLE bluetoothLE;

        private ITranslatePlugin translate;

        /// <summary>
        /// Resolved from the Mvx container on first use, so the container must hold an
        /// ITranslatePlugin before any progress text is produced.
        /// </summary>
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

        private ObservableCollection<BluetoothSensorDevice> collection;
        /// <summary>
        /// Created empty on first read. SortList swaps in a new instance, so bindings must read
        /// this property again after sorting.
        /// </summary>
        public ObservableCollection<BluetoothSensorDevice> Collection {
            get {

                if (collection == null)
                {
                    collection = new ObservableCollection<BluetoothSensorDevice>();
                }
                return collection;
            }
            set {
                collection = value;
            }
        }

        /// <summary>
        /// Set from the shared CrossBluetoothLE adapter in the constructor, and every scan, connect
        /// and disconnect goes through it.
        /// </summary>
        public IAdapter Adapter { get; set; }

        /// <summary>
        /// Raised after a device is added to Collection or an existing entry's readings are
        /// refreshed.
        /// </summary>
        public Action OnDeviceUpdate { get; set; }
        /// <summary>
        /// Raised when connecting or a later step throws; see the catch blocks for when
        /// cancellation suppresses it.
        /// </summary>
        public Action OnDeviceConnectionFailure { get; set; }
        /// <summary>
        /// Raised when a download yields at most one record, or when a wake-up hits a
        /// characteristic read error.
        /// </summary>
        public Action OnReadFailure { get; set; }
        /// <summary>
        /// Receives translated progress texts; ReadStoredDataFromDevice stops sending them once
        /// cancellation is requested.
        /// </summary>
        public Action<string> OnConnectionProgressChange { get; set; }

        /// <summary>
        /// Records from the latest ReadStoredDataFromDevice call. A new list replaces it at the
        /// start of each call, and the method also returns it.
        /// </summary>
        public List<CurrentSensorTemperaturesData> TemperatureData = new List<CurrentSensorTemperaturesData>();

        /// <summary>
        /// Raw adapter devices, added in Adapter_DeviceDiscovered together with their Collection
        /// entries. The connect methods search it by address.
        /// </summary>
        private List<IDevice> devices = new List<IDevice>();

        private IBleScannerService bleScannerService;
        /// <summary>
        /// Resolved on first use, and supplies address extraction, the LE check and advertisement
        /// parsing.
        /// </summary>
        private IBleScannerService BleScannerService
        {
            get
            {
                if (bleScannerService == null)
                {
                    bleScannerService = Mvx.Resolve<IBleScannerService>();
                }
                return bleScannerService;
            }
        }

        public BleScanner()
        {
            bluetoothLE = CrossBluetoothLE.Current;
            Adapter = CrossBluetoothLE.Current.Adapter;
        }

        public async Task ScanForDevices()
        {
            // Removing before adding keeps one subscription per handler when ScanForDevices is
            // called again, so no event is handled twice.
            Adapter.DeviceDiscovered -= Adapter_DeviceDiscovered;
            Adapter.DeviceAdvertised -= Adapter_DeviceAdvertised;
            Adapter.DeviceDiscovered += Adapter_DeviceDiscovered;
            Adapter.DeviceAdvertised += Adapter_DeviceAdvertised;
            Adapter.ScanTimeout = SCANNING_DURATION;
            await Adapter.StartScanningForDevicesAsync();
        }

        /// <summary>
        /// Connects to a scanned device, reads blocks from the flash-content characteristic until
        /// reads stop giving newer records, and returns them. If the address was never discovered,
        /// it returns an empty list without connecting. Cancelling cts ends the read loop and
        /// silences progress. The connection is torn down in the background from finally.
        /// </summary>
        public async Task<List<CurrentSensorTemperaturesData>> ReadStoredDataFromDevice(string address, System.Threading.CancellationTokenSource cts = null)
        {
            TemperatureData = new List<CurrentSensorTemperaturesData>();

            if (cts == null)
            {
                cts = new System.Threading.CancellationTokenSource();
            }

            // Null when no scan has reported this address, which skips all connect work below.
            IDevice deviceToConnect = devices.Where(dev => BleScannerService.GetAdressFromDevice(dev) == address).FirstOrDefault();

            var isConnectingFinished = false;

            bool isInitialSetupCompleted = false;
            ICharacteristic configCharacteristic = null, readCharacteristic = null;

            if (!cts.IsCancellationRequested)
            {
                OnConnectionProgressChange?.Invoke(Translate.GetText("ConnectingToDeviceProgress"));
            }

            if (deviceToConnect != null)
            {
                try
                {
                    deviceAddress = BleScannerService.GetAdressFromDevice(deviceToConnect);
                    var ct = cts != null ? cts.Token : default(System.Threading.CancellationToken);

                    // This token is cancelled by the caller or after CONNECTING_TIMEOUT, which
                    // stops the connect call.
                    var ctsTimeout = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(ct);
                    ctsTimeout.CancelAfter(CONNECTING_TIMEOUT);
                    var ctTimeout = ctsTimeout.Token;
                    var tokenTask = Task.Run(async () =>
                    {
                        await Task.Delay(CONNECTING_TIMEOUT);
                        if (!isConnectingFinished)
                        {
                            ctTimeout.ThrowIfCancellationRequested();
                        }
                    });

                    await Adapter.ConnectToDeviceAsync(deviceToConnect, new Plugin.BLE.Abstractions.ConnectParameters(), ctTimeout);

                    if (!cts.IsCancellationRequested)
                    {
                        OnConnectionProgressChange?.Invoke(Translate.GetText("ConnectingToDeviceFinishedProgress"));
                    }

                    // Set once connected, so the watcher task's check finds the connection done.
                    isConnectingFinished = true;

                    var configService = await deviceToConnect.GetServiceAsync(Guid.Parse(GattAttributes.CONFIGURATION_SERVICE));
                    var temperatureService = await deviceToConnect.GetServiceAsync(Guid.Parse(GattAttributes.HUM_TEMP_SENSOR_SERVICE));

                    configCharacteristic = await configService.GetCharacteristicAsync(Guid.Parse(GattAttributes.CONFIG_REGISTER));
                    await temperatureService.GetCharacteristicAsync(Guid.Parse(GattAttributes.HUM_TEMP_SENSOR_ENABLE));

                    readCharacteristic = await temperatureService.GetCharacteristicAsync(Guid.Parse(GattAttributes.CONTENT_OF_FLASH));
                    var contentCharacteristic = readCharacteristic;

                    var countCharacteristic = await configService.GetCharacteristicAsync(Guid.Parse(GattAttributes.NUMBER_OF_BYTES));

                    // From here on configCharacteristic is set, so finally may write to it before
                    // disconnecting.
                    isInitialSetupCompleted = true;

                    byte[] result = null;

                    if (!cts.IsCancellationRequested)
                    {
                        OnConnectionProgressChange?.Invoke(Translate.GetText("BeginReadingDataProgress"));
                    }

                    int numberOfReadings = 0;

                    var nordigiSensorType = NordigiSensorType.Standard;

                    try
                    {
                        // The count characteristic holds a byte count read as a 32-bit integer,
                        // and each record is 8 bytes. For example, 800 gives 800 / 8 = 100
                        // readings, which is used only in progress text.
                        var number = BitConverter.ToInt32(await countCharacteristic.ReadAsync(), 0);
                        numberOfReadings = number / 8;

                        // Byte 1 of the first manufacturer-specific advertisement record picks the
                        // temperature format. A value of 2 selects New. Anything else, including a
                        // missing record (which yields null), selects Old.
                        var deviceType = deviceToConnect.AdvertisementRecords.FirstOrDefault(x => x.Type == AdvertisementRecordType.ManufacturerSpecificData)?.Data[1];

                        nordigiSensorType = deviceType == 2 ? NordigiSensorType.New : NordigiSensorType.Old;
                    }
                    catch (Exception ex) {
                        // If these reads fail, the count stays 0 and the type stays Standard, and
                        // reading still goes on.
                        Utils.Logger.Instance.SendLog("BLE Sensor Error: " + ex.Message, ex.StackTrace, LogType.Crash, nameof(ReadStoredDataFromDevice));
                    }
                    // Counts kept records for the "j of numberOfReadings" progress text.
                    int j = 0;
                    do
                    {
                        if (cts.IsCancellationRequested)
                        {
                            break;
                        }

                        List<byte[]> data = new List<byte[]>();

                        result = null;
                        result = await contentCharacteristic.ReadAsync();
                        if (result != null)
                        {
                            // A block longer than 8 bytes is split into two 8-byte records, bytes
                            // 0–7 and 8–15. A block of 8 bytes or fewer is taken as a single
                            // record.
                            if (result.Length > 8)
                            {

                                var bytes8Arr = new byte[8];
                                Array.Copy(result, 0, bytes8Arr, 0, 8);
                                data.Add(bytes8Arr);


                                var bytes8Arr2 = new byte[8];
                                Array.Copy(result, 8, bytes8Arr2, 0, 8);
                                data.Add(bytes8Arr2);

                            }
                            else
                            {
                                data.Add(result);
                            }

                            foreach (var itemData in data)
                            {
                                // Record layout: bytes 0–3 are the time stamp, 4–5 the
                                // temperature, and 6–7 (idBase) the input to
                                // BleBitConverter.Humidity.
                                var timeByteArr = new byte[4];
                                var idBase = new byte[2];
                                var temperatureSensor = new byte[2];

                                Array.Copy(itemData, 0, timeByteArr, 0, 4);
                                Array.Copy(itemData, 4, temperatureSensor, 0, 2);
                                Array.Copy(itemData, 6, idBase, 0, 2);

                                // BitConverter reads in the platform's byte order, and
                                // BleBitConverter then turns the value into CreatedDate.
                                var timeStamp = BitConverter.ToInt32(timeByteArr, 0);



                                CurrentSensorTemperaturesData currentData = null;

                                currentData = new CurrentSensorTemperaturesData
                                {
                                    CreatedDate = BleBitConverter.UtcTimeStampToDateTime(timeStamp),
                                    Humidity = Convert.ToSingle(BleBitConverter.Humidity(idBase)),
                                    Temperature = Convert.ToSingle(BleBitConverter.Temperature(temperatureSensor, nordigiSensorType))
                                };

                                if (TemperatureData.Count > 0)
                                {
                                    var previousData = TemperatureData.LastOrDefault();

                                    // Time stamps must strictly increase. If the last kept record
                                    // is at 100 and the new one is also at 100, the new one is
                                    // dropped. Clearing result ends the do-while once this foreach
                                    // breaks.
                                    if (previousData.CreatedDate.Equals(currentData.CreatedDate) || previousData.CreatedDate > currentData.CreatedDate)
                                    {
                                        result = null;
                                        break;
                                    }
                                    TemperatureData.Add(currentData);
                                }
                                else
                                {
                                    TemperatureData.Add(currentData);
                                }

                                j = j + 1;

                                if (!cts.IsCancellationRequested)
                                {
                                    OnConnectionProgressChange?.Invoke(Translate.GetText("ReadNoProgress", j, numberOfReadings));
                                }
                            }
                        }
                    } while (result != null);

                    if (!cts.IsCancellationRequested)
                    {
                        OnConnectionProgressChange?.Invoke(Translate.GetText("ReadingFinishedProgress"));
                    }

                    // Zero or one record counts as a failed download. The callback and the log are
                    // skipped when cancelled.
                    if (TemperatureData != null && TemperatureData.Count <= 1)
                    {
                        if (!cts.IsCancellationRequested)
                        {
                            OnReadFailure?.Invoke();

                            Utils.Logger.Instance.SendLog("BLE Sensor Reading Error", null, LogType.Crash, nameof(ReadStoredDataFromDevice));
                        }
                    }

                }
                catch (Plugin.BLE.Abstractions.Exceptions.CharacteristicReadException crex) {

                    // A characteristic read error is handled like the end of the data. Progress
                    // says finished, only a result of at most one record counts as a failure, and
                    // the records read so far are still returned.
                    if (!cts.IsCancellationRequested)
                    {
                        OnConnectionProgressChange?.Invoke(Translate.GetText("ReadingFinishedProgress"));
                    }

                    if (TemperatureData != null && TemperatureData.Count <= 1)
                    {
                        if (!cts.IsCancellationRequested)
                        {
                            OnReadFailure?.Invoke();
                        }
                    }

                    Utils.Logger.Instance.SendLog("BLE Sensor Reading Error: " + crex.Message, crex.StackTrace, LogType.Crash, nameof(ReadStoredDataFromDevice));

                }
                catch (NullReferenceException ex)
                {
                    // Unlike the general case below, this reports connection failure even when
                    // cancellation was requested.
                    OnDeviceConnectionFailure?.Invoke();
                    Utils.Logger.Instance.SendLog("BLE Sensor Reading Error: " + ex.Message, ex.StackTrace, LogType.Crash, nameof(ReadStoredDataFromDevice));
                }
                catch (Exception ex)
                {
                    // Other errors, such as a failed connect, report connection failure only when
                    // the caller has not cancelled; logging happens either way.
                    if (!cts.IsCancellationRequested)
                    {
                        OnDeviceConnectionFailure?.Invoke();
                    }
                    Utils.Logger.Instance.SendLog("BLE Sensor Reading Error: " + ex.Message, ex.StackTrace, LogType.Crash, nameof(ReadStoredDataFromDevice));
                }

                finally
                {
                    // The disconnect runs in an unawaited task, so the records are returned
                    // without waiting for it. If the characteristics were fetched, the config
                    // register first gets 13 after a cancel or 15 otherwise.
                    var disconnectTask = Task.Run(async () =>
                    {
                        if (isInitialSetupCompleted)
                        {

                            if (cts.IsCancellationRequested)
                            {
                                await configCharacteristic.WriteAsync(new byte[] { 13 });
                            }
                            else
                            {
                                await configCharacteristic.WriteAsync(new byte[] { 15 });
                            }
                        }


                        await Adapter.DisconnectDeviceAsync(deviceToConnect);
                    });
                }
            }

            return TemperatureData;

        }
        
        /// <summary>
        /// Connects to a scanned device and writes its setup. The sensor enable characteristic is
        /// set to 0, then the current time, 1 to the discoverable interval and 30 to the sensor
        /// interval are written, then enable is set to 1 and 15 goes to the config register. Unlike
        /// the read method, the connect uses only the caller's token, and progress texts are sent
        /// even after cancelling.
        /// </summary>
        public async Task WakeUpBleDevice(string address, System.Threading.CancellationTokenSource cts = null)
        {
            if (cts == null)
            {
                cts = new System.Threading.CancellationTokenSource();
            }

            IDevice deviceToConnect = devices.Where(dev => BleScannerService.GetAdressFromDevice(dev) == address).FirstOrDefault();

            if (deviceToConnect != null)
            {
                try
                {
                    var isConnectingFinished = false;
                    deviceAddress = BleScannerService.GetAdressFromDevice(deviceToConnect);
                    var ct = cts.Token;
                    var tokenTask = Task.Run(async () =>
                    {
                        await Task.Delay(CONNECTING_TIMEOUT);
                        if (!isConnectingFinished)
                        {
                            ct.ThrowIfCancellationRequested();
                        }
                    });

                    OnConnectionProgressChange?.Invoke(Translate.GetText("ConnectingToDeviceProgress"));

                    await Adapter.ConnectToDeviceAsync(deviceToConnect, new Plugin.BLE.Abstractions.ConnectParameters(), ct);

                    OnConnectionProgressChange?.Invoke(Translate.GetText("ConnectingToDeviceFinishedProgress"));

                    isConnectingFinished = true;

                    OnConnectionProgressChange?.Invoke(Translate.GetText("ConfiguringDeviceProgress"));

                    var configService = await deviceToConnect.GetServiceAsync(Guid.Parse(GattAttributes.CONFIGURATION_SERVICE), ct);
                    var temperatureService = await deviceToConnect.GetServiceAsync(Guid.Parse(GattAttributes.HUM_TEMP_SENSOR_SERVICE), ct);

                    ICharacteristic temperatureSensorEnableCharacteristic = await temperatureService.GetCharacteristicAsync(Guid.Parse(GattAttributes.HUM_TEMP_SENSOR_ENABLE));
                    await temperatureSensorEnableCharacteristic.WriteAsync(new byte[1] { 0 }, ct);
                    ICharacteristic currentDateTimeCharacteristic = await configService.GetCharacteristicAsync(Guid.Parse(GattAttributes.CURRENT_DATETIME));
                    // Whole seconds since the Unix epoch in UTC, truncated by the int cast,
                    // written as 4 bytes in BitConverter's platform byte order.
                    int timeStamp = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                    await currentDateTimeCharacteristic.WriteAsync(BitConverter.GetBytes(timeStamp), ct);
                    var discoverableForMinutesCharacteristic = await configService.GetCharacteristicAsync(Guid.Parse(GattAttributes.DESCOVERABLE_INTERVAL));
                    await discoverableForMinutesCharacteristic.WriteAsync(new byte[1] { 1 }, ct);
                    var timeIntervalInMinutesCharacteristic = await temperatureService.GetCharacteristicAsync(Guid.Parse(GattAttributes.HUM_TEMP_SENSOR_INTERVAL));
                    await timeIntervalInMinutesCharacteristic.WriteAsync(new byte[] { 30 }, ct);
                    await temperatureSensorEnableCharacteristic.WriteAsync(new byte[1] { 1 }, ct);
                    var config = await configService.GetCharacteristicAsync(Guid.Parse(GattAttributes.CONFIG_REGISTER));
                    await config.WriteAsync(new byte[1] { 15 }, ct);

                    // When byte 1 of the advertisement record at index 1 equals 2, the water
                    // sensor enable characteristic is also written with 1.
                    var sensorType = deviceToConnect.AdvertisementRecords[1].Data[1] == 2 ? 1 : 0;
                    if (sensorType == 1)
                    {
                        var waterService = await deviceToConnect.GetServiceAsync(Guid.Parse(GattAttributes.WATER_SENSOR_SERVICE), ct);
                        var waterSensor = await waterService?.GetCharacteristicAsync(Guid.Parse(GattAttributes.WATER_SENSOR_ENABLE));
                        await waterSensor?.WriteAsync(new byte[1] { 1 }, ct);
                    }

                    OnConnectionProgressChange?.Invoke(Translate.GetText("ConfiguringDeviceFinishedProgress"));

                }
                catch (Plugin.BLE.Abstractions.Exceptions.CharacteristicReadException   crex)
                {

                    // Read errors are reported as read failure and other errors as connection
                    // failure, each only if not cancelled. Both are logged regardless.
                    if (!cts.IsCancellationRequested)
                    {
                        OnReadFailure?.Invoke();
                    }

                    Utils.Logger.Instance.SendLog("BLE Sensor Wakeup Error: " + crex.Message, crex.StackTrace, LogType.Crash, nameof(WakeUpBleDevice));

                }
                catch (Exception ex)

                {
                    if (!cts.IsCancellationRequested)
                    {
                        OnDeviceConnectionFailure?.Invoke();
                    }
                    Utils.Logger.Instance.SendLog("BLE Sensor Wakeup Error: " + ex.Message, ex.StackTrace, LogType.Crash, nameof(WakeUpBleDevice));
                }
                finally
                {
                    // Awaited, so the method completes only after disconnecting, whether setup
                    // succeeded or failed.
                    await Adapter.DisconnectDeviceAsync(deviceToConnect);
                }
            }
        }

        public async Task StopScaning()
        {
            await Adapter.StopScanningForDevicesAsync();
        }

        public void SortList()
        {
            // Strongest signal first, so an Rssi of -40 comes before -70. A new collection
            // instance replaces the old one.
            Collection = new ObservableCollection<BluetoothSensorDevice>(Collection.OrderByDescending(i => i.Rssi));

        }

        /// <summary>
        /// Adds a device the first time it is discovered, but only if it is LE, its address is not
        /// yet in Collection, and the service parses its advertisement into a device. Collection
        /// and devices get the entry together, which keeps the address lookup in the connect
        /// methods working.
        /// </summary>
        void Adapter_DeviceDiscovered(object sender, DeviceEventArgs e)
        {
            try
            {
                IDevice device = e.Device;

                if (BleScannerService.CheckIfDeviceTypeIsLe(device))
                {

                    var existingDevice = Collection.Where(dev => dev.Address == BleScannerService.GetAdressFromDevice(device)).FirstOrDefault();
                    if (existingDevice == null)
                    {
                        var bluetoothDevice = BleScannerService.ReadOrUpdateAdvertisementsData(device);

                        if (bluetoothDevice != null)
                        {
                            Collection.Add(bluetoothDevice);
                            
                            devices.Add(device);
                            
                            OnDeviceUpdate?.Invoke();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Utils.Logger.Instance.SendLog("BLE Sensor Error: " + exc.Message, null, LogType.Crash, nameof(Adapter_DeviceDiscovered));
            }
        }

        /// <summary>
        /// Refreshes the name, signal strength and readings of devices already in Collection.
        /// Advertisements from unknown devices are ignored, since only discovery adds entries.
        /// Errors are caught and logged, which matters in an async void handler, where an escaping
        /// exception cannot reach a caller.
        /// </summary>
        async void Adapter_DeviceAdvertised(object sender, DeviceEventArgs e)
        {
            try
            {
                IDevice device = e.Device;

                var existingDevice = Collection.Where(dev => dev.Address == BleScannerService.GetAdressFromDevice(device)).FirstOrDefault();
                if (existingDevice != null)
                {
                    var bluetoothDevice = BleScannerService.ReadOrUpdateAdvertisementsData(device);

                    if (bluetoothDevice != null)
                    {
                        existingDevice.DeviceName = bluetoothDevice.DeviceName;


                        existingDevice.Rssi = bluetoothDevice.Rssi;
                        existingDevice.Temperature = bluetoothDevice.Temperature;
                        existingDevice.Humidity = bluetoothDevice.Humidity;

                        OnDeviceUpdate?.Invoke();
                    }
                }
            }
            catch (Exception exc)
            {
                Utils.Logger.Instance.SendLog("BLE Sensor Error: " + exc.Message, null, LogType.Crash, nameof(Adapter_DeviceAdvertised));
            }
        }


    }
}
