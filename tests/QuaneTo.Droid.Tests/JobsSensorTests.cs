using System;
using System.Linq;
using Android.App;
using Android.Widget;
using MvvmCross.Platform;
using Plugin.BLE;
using QuaneTo.Core;
using QuaneTo.DataAccess;
using Xunit;

namespace QuaneTo.Droid.Tests
{
    /// <summary>
    /// The Bluetooth sensor job from the start: a scannable temperature question opens the scanner,
    /// a logger brought in range is read and its log sent to the stand-in server's event hub.
    /// </summary>
    [Collection("Mvx")]
    public class JobsSensorTests : Device
    {
        readonly Server server = new Server();
        readonly Adapter adapter = (Adapter)CrossBluetoothLE.Current.Adapter;
        Plugin.BLE.Device logger;

        public override void Dispose()
        {
            if (logger != null)
            {
                adapter.TakeOutOfRange(logger);
            }
            base.Dispose();
            server.Dispose();
        }

        /// <summary>One stored record: UTC seconds, hundredths of a degree, hundredths of a percent.</summary>
        static byte[] Record(DateTime utc, short temperature, ushort humidity)
        {
            return BitConverter.GetBytes((int)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds)
                .Concat(BitConverter.GetBytes(temperature)).Concat(BitConverter.GetBytes(humidity)).ToArray();
        }

        [Fact]
        public void ALoggersStoredReadingsReadFromATemperatureQuestionReachTheSensorsHistory()
        {
            // The Fridge 1 sensor's logger, its MAC in the id's last bytes, with its stored records.
            logger = new Plugin.BLE.Device(Guid.Parse("00000000-0000-0000-0000-c47c8d6a0001"), "Nordigi", -60, null);
            var config = logger.AddService(Guid.Parse(GattAttributes.CONFIGURATION_SERVICE));
            config.AddCharacteristic(Guid.Parse(GattAttributes.CONFIG_REGISTER));
            config.AddCharacteristic(Guid.Parse(GattAttributes.NUMBER_OF_BYTES)).Feed(BitConverter.GetBytes(16));
            var sensor = logger.AddService(Guid.Parse(GattAttributes.HUM_TEMP_SENSOR_SERVICE));
            sensor.AddCharacteristic(Guid.Parse(GattAttributes.HUM_TEMP_SENSOR_ENABLE));
            var hour = DateTime.UtcNow.AddHours(-2);
            hour = new DateTime(hour.Year, hour.Month, hour.Day, hour.Hour, 0, 0, DateTimeKind.Utc);
            sensor.AddCharacteristic(Guid.Parse(GattAttributes.CONTENT_OF_FLASH)).Feed(Record(hour, 310, 5000).Concat(Record(hour.AddMinutes(30), 720, 5100)).ToArray());
            adapter.BringInRange(logger);

            var main = SignIn();
            Press("No");
            // At the scan the person names it with what it advertises: 3.5 °C.
            Answers.Enqueue("C4:7C:8D:6A:00:01 Nordigi -60 59015E011027");
            var bar = main.BottomBarRadioGroup;
            foreach (var id in new[] { Resource.Id.main_tab_issues, Resource.Id.main_tab_calendar })
            {
                bar.FindViewById<RadioButton>(id);
            }
            bar.Check(Resource.Id.main_tab_calendar);
            var calendar = (CalendarViewModel)main.CurrentTabViewModel;
            Func<EventItem> reading = () => calendar.Weeks?.SelectMany(w => w.Days).SelectMany(d => d.Events).OfType<EventItem>().FirstOrDefault(e => e.questionID == 5002);
            WaitFor(() => reading() != null);
            Tap(() => reading().SelectCommand.Execute());
            var question = Screen<TemperatureQuestionViewModel>();
            WaitFor(() => question.Content != null);
            Tap(() => question.Content.OfType<CellTemperature>().Single().ReadSensorCommand.Execute());

            var scanner = Screen<BleScannerViewModel>();
            WaitFor(() => scanner.BleDevices?.Count == 1);
            Assert.Equal(("C4:7C:8D:6A:00:01", "3.5"), (scanner.BleDevices[0].Address, scanner.BleDevices[0].Temperature));
            Tap(() => scanner.BleDevices[0].ShowDetailsCommand.Execute());
            var details = Screen<TemperatureSensorDetailsViewModel>();
            WaitFor(() => details.Content?.Count == 2);
            Tap(() => details.SendMeasurementsCommand.Execute());
            WaitFor(() => details.Content.All(r => r.IsSent));

            var history = Mvx.Resolve<ISensorRepository>().GetHistoryTemperatures("1.0", 10005, 1, DateTime.Now.AddHours(-3), DateTime.Now).Result;
            var readings = history.Data.Select(r => (r.CreatedDate.Value.ToUniversalTime(), r.Temperature)).ToList();
            Assert.Contains((hour, (float?)3.1f), readings);
            Assert.Contains((hour.AddMinutes(30), (float?)7.2f), readings);
        }

        static void Tap(Action action)
        {
            AndroidSystem.RunOnUiThread(action);
        }

        static TViewModel Screen<TViewModel>() where TViewModel : class
        {
            WaitFor(() => (AndroidSystem.TopActivity as MvvmCross.Droid.Views.IMvxAndroidView)?.ViewModel is TViewModel);
            return (TViewModel)(AndroidSystem.TopActivity as MvvmCross.Droid.Views.IMvxAndroidView)?.ViewModel;
        }
    }
}
