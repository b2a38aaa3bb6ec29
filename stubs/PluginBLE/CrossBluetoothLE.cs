// Stand-in for Plugin.BLE's entry point and its platform implementation (Plugin.BLE): an adapter that
// finds the sensors the person at the host brings in range, and devices whose services and
// characteristics answer reads with the values the host feeds them and keep what is written to them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;

namespace Plugin.BLE
{
    public static class CrossBluetoothLE
    {
        static readonly Lazy<IBluetoothLE> implementation = new Lazy<IBluetoothLE>(() => new BluetoothLE());

        public static IBluetoothLE Current
        {
            get { return implementation.Value; }
        }
    }

    public class BluetoothLE : IBluetoothLE
    {
        public BluetoothLE()
        {
            Adapter = new Adapter();
        }

        public IAdapter Adapter { get; private set; }
    }

    public class Adapter : IAdapter
    {
        readonly object sync = new object();
        readonly List<Device> inRange = new List<Device>();
        CancellationTokenSource scanCancellation;

        public event EventHandler<DeviceEventArgs> DeviceDiscovered;

        public event EventHandler<DeviceEventArgs> DeviceAdvertised;

        public int ScanTimeout { get; set; } = 10000;

        public bool IsScanning { get; private set; }

        /// <summary>The sensors the host has brought in range.</summary>
        public IReadOnlyList<Device> DevicesInRange
        {
            get { lock (sync) { return inRange.ToList(); } }
        }

        /// <summary>The host brings a sensor in range; a running scan discovers it at once.</summary>
        public void BringInRange(Device device)
        {
            lock (sync)
            {
                if (!inRange.Contains(device))
                {
                    inRange.Add(device);
                }
            }
            if (IsScanning)
            {
                DeviceDiscovered?.Invoke(this, new DeviceEventArgs { Device = device });
            }
        }

        /// <summary>
        /// A sensor the person names (address, name, which may hold spaces, signal strength, the
        /// manufacturer-specific record in hex): its id holds the address in its last six bytes, as
        /// Android's adapter makes it, and it advertises its flags, then that record; a sensor already
        /// in range sends the new advertisement, a new one is a logger.
        /// </summary>
        Device BringInRange(string[] words)
        {
            var id = Guid.Parse("00000000-0000-0000-0000-" + words[0].Replace(":", string.Empty));
            var rssi = int.Parse(words[words.Length - 2]);
            var records = new List<AdvertisementRecord>
            {
                new AdvertisementRecord(AdvertisementRecordType.Flags, new byte[] { 0x06 }),
                new AdvertisementRecord(AdvertisementRecordType.ManufacturerSpecificData, Convert.FromHexString(words[words.Length - 1]))
            };
            var known = DevicesInRange.FirstOrDefault(d => d.Id == id);
            if (known != null)
            {
                Advertise(known, records, rssi);
                return known;
            }
            var device = Logger(new Device(id, string.Join(" ", words.Skip(1).Take(words.Length - 3)), rssi, records));
            BringInRange(device);
            return device;
        }

        static Guid Uuid(string number)
        {
            return Guid.Parse("f000" + number + "-0451-4000-b000-000000000000");
        }

        /// <summary>
        /// A logger's services: configuration (config register, current date-time, byte count,
        /// discoverable interval), temperature (flash content, enable, interval) and water sensor
        /// (enable), each taking writes. Reading the byte count asks the person for the records the
        /// logger holds; the flash then hands them out one 8-byte record a read, then nothing.
        /// </summary>
        static Device Logger(Device device)
        {
            var config = device.AddService(Uuid("aa00"));
            config.AddCharacteristic(Uuid("aa01"));
            config.AddCharacteristic(Uuid("aa02"));
            var count = config.AddCharacteristic(Uuid("aa03"));
            config.AddCharacteristic(Uuid("aa04"));
            var temperature = device.AddService(Uuid("aa20"));
            var flash = temperature.AddCharacteristic(Uuid("aa21"));
            temperature.AddCharacteristic(Uuid("aa22"));
            temperature.AddCharacteristic(Uuid("aa23"));
            device.AddService(Uuid("aa40")).AddCharacteristic(Uuid("aa42"));
            var log = new Queue<byte[]>();
            count.Reading = () =>
            {
                var answer = HostInput.Read("[bluetooth] the records logger " + device.Name + " holds, oldest first, each as: UTC time, °C, % humidity"
                    + " (or the 8-byte record in hex), ';' between them (e.g. 2026-12-14T08:00 3.1 50; 2026-12-14T08:30 7.2 51; empty: none)");
                log = new Queue<byte[]>((answer ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(record => Record(record.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))));
                count.Feed(BitConverter.GetBytes(log.Count * 8));
            };
            flash.Reading = () => flash.Feed(log.Count > 0 ? log.Dequeue() : null);
            return device;
        }

        /// <summary>A stored record as the person types it: the 8 bytes in hex, or time, °C and % humidity
        /// (seconds since 1970, hundredths of a degree, hundredths of a percent).</summary>
        static byte[] Record(string[] words)
        {
            if (words.Length == 1)
            {
                return Convert.FromHexString(words[0]);
            }
            var time = DateTimeOffset.Parse(words[0], CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
            var hundredths = words.Skip(1).Select(word => (int)Math.Round(double.Parse(word, CultureInfo.InvariantCulture) * 100)).ToArray();
            return BitConverter.GetBytes((int)time.ToUnixTimeSeconds()).Concat(BitConverter.GetBytes((short)hundredths[0]))
                .Concat(BitConverter.GetBytes((ushort)hundredths[1])).ToArray();
        }

        public void TakeOutOfRange(Device device)
        {
            lock (sync)
            {
                inRange.Remove(device);
            }
            device.IsConnected = false;
        }

        /// <summary>The host sends a new advertisement of a sensor in range (e.g. a new reading).</summary>
        public void Advertise(Device device, IList<AdvertisementRecord> records = null, int? rssi = null)
        {
            if (records != null)
            {
                device.AdvertisementRecords = records;
            }
            if (rssi.HasValue)
            {
                device.Rssi = rssi.Value;
            }
            if (IsScanning && DevicesInRange.Contains(device))
            {
                DeviceAdvertised?.Invoke(this, new DeviceEventArgs { Device = device });
            }
        }

        /// <summary>
        /// Asks the person at the host which sensors are in range now and brings them in range (the
        /// others go out of range), discovers the sensors in range and then listens until ScanTimeout
        /// or a stop.
        /// </summary>
        public async Task StartScanningForDevicesAsync()
        {
            var answer = HostInput.Read("[bluetooth] the sensors in range, each as: address name signal manufacturer-record-hex, ';' between them"
                + " (e.g. C4:7C:8D:6A:00:01 Nordigi -60 59015E011027; empty: none)");
            var named = (answer ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(sensor => BringInRange(sensor.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))).ToList();
            foreach (var device in DevicesInRange.Except(named))
            {
                TakeOutOfRange(device);
            }
            var cancellation = new CancellationTokenSource();
            scanCancellation = cancellation;
            IsScanning = true;
            try
            {
                foreach (var device in DevicesInRange)
                {
                    DeviceDiscovered?.Invoke(this, new DeviceEventArgs { Device = device });
                }
                await Task.Delay(ScanTimeout, cancellation.Token);
            }
            catch (TaskCanceledException)
            {
            }
            finally
            {
                if (scanCancellation == cancellation)
                {
                    IsScanning = false;
                }
            }
        }

        public Task StopScanningForDevicesAsync()
        {
            IsScanning = false;
            scanCancellation?.Cancel();
            return Task.CompletedTask;
        }

        public Task ConnectToDeviceAsync(IDevice device, ConnectParameters connectParameters = default(ConnectParameters),
            CancellationToken cancellationToken = default(CancellationToken))
        {
            cancellationToken.ThrowIfCancellationRequested();
            var known = device as Device;
            if (known == null || !DevicesInRange.Contains(known))
            {
                throw new DeviceConnectionException(device?.Id ?? Guid.Empty, device?.Name, "Device is not in range");
            }
            known.IsConnected = true;
            return Task.CompletedTask;
        }

        public Task DisconnectDeviceAsync(IDevice device)
        {
            var known = device as Device;
            if (known != null)
            {
                known.IsConnected = false;
            }
            return Task.CompletedTask;
        }
    }

    public class Device : IDevice
    {
        readonly List<Service> services = new List<Service>();

        public Device(Guid id, string name, int rssi, IList<AdvertisementRecord> advertisementRecords)
        {
            Id = id;
            Name = name;
            Rssi = rssi;
            AdvertisementRecords = advertisementRecords ?? new List<AdvertisementRecord>();
        }

        public Guid Id { get; private set; }

        public string Name { get; set; }

        public int Rssi { get; set; }

        public IList<AdvertisementRecord> AdvertisementRecords { get; set; }

        public bool IsConnected { get; internal set; }

        public Service AddService(Guid id)
        {
            var service = new Service(this, id);
            services.Add(service);
            return service;
        }

        public Task<IService> GetServiceAsync(Guid id, CancellationToken cancellationToken = default(CancellationToken))
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (!IsConnected)
            {
                throw new DeviceConnectionException(Id, Name, "Device is not connected");
            }
            return Task.FromResult<IService>(services.FirstOrDefault(s => s.Id == id));
        }
    }

    public class Service : IService
    {
        readonly List<Characteristic> characteristics = new List<Characteristic>();

        public Service(Device device, Guid id)
        {
            Device = device;
            Id = id;
        }

        public Device Device { get; private set; }

        public Guid Id { get; private set; }

        public Characteristic AddCharacteristic(Guid id)
        {
            var characteristic = new Characteristic(this, id);
            characteristics.Add(characteristic);
            return characteristic;
        }

        public Task<ICharacteristic> GetCharacteristicAsync(Guid id)
        {
            return Task.FromResult<ICharacteristic>(characteristics.FirstOrDefault(c => c.Id == id));
        }
    }

    public class Characteristic : ICharacteristic
    {
        readonly object sync = new object();
        readonly Queue<byte[]> pending = new Queue<byte[]>();
        readonly List<byte[]> written = new List<byte[]>();

        public Characteristic(Service service, Guid id)
        {
            Service = service;
            Id = id;
        }

        public Service Service { get; private set; }

        public Guid Id { get; private set; }

        /// <summary>What the characteristic holds now: the last value read, fed or written.</summary>
        public byte[] Value { get; private set; }

        /// <summary>Every value written to the characteristic, in order.</summary>
        public IReadOnlyList<byte[]> Written
        {
            get { lock (sync) { return written.ToList(); } }
        }

        /// <summary>Runs before each read; it may feed the value read.</summary>
        public Action Reading { get; set; }

        /// <summary>The host feeds values; each read hands out the next one, then the last value again.</summary>
        public void Feed(params byte[][] values)
        {
            lock (sync)
            {
                foreach (var value in values)
                {
                    pending.Enqueue(value);
                }
            }
        }

        public Task<byte[]> ReadAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (!Service.Device.IsConnected)
            {
                throw new CharacteristicReadException("Device is not connected");
            }
            Reading?.Invoke();
            lock (sync)
            {
                if (pending.Count > 0)
                {
                    Value = pending.Dequeue();
                }
                return Task.FromResult(Value);
            }
        }

        public Task<bool> WriteAsync(byte[] data, CancellationToken cancellationToken = default(CancellationToken))
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (!Service.Device.IsConnected)
            {
                return Task.FromResult(false);
            }
            lock (sync)
            {
                written.Add(data);
                Value = data;
            }
            return Task.FromResult(true);
        }
    }
}
