/*
 * Drives the sensor job through the app's screens and then checks the result through the data
 * layer. After sign-in, the calendar's event for question 5002 opens its temperature question, and
 * reading its sensor leads to the scanner and then to the logger's details. The two queued answers
 * serve the scan and then the read, so both are queued before the first tap. The test passes when
 * the sensor history of the last three hours holds each sent record at its exact time.
 */
using System;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Widget;
using MvvmCross.Platform;
using QuaneTo.Core;
using QuaneTo.DataAccess;
using Xunit;

namespace QuaneTo.Droid.Tests
{
    /// <summary>
    /// The Bluetooth sensor job from the start: a scannable temperature question opens the scanner,
    /// a logger the person names is read and its log sent to the stand-in server's event hub.
    /// </summary>
    [Collection("Mvx")]
    public class JobsSensorTests : Device
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own server.
        /// </summary>
        readonly Server server = new Server();

        public override void Dispose()
        {
            base.Dispose();
            server.Dispose();
        }

        [Fact]
        public void ALoggersStoredReadingsReadFromATemperatureQuestionReachTheSensorsHistory()
        {
            var hour = DateTime.UtcNow.AddHours(-2);
            // Cuts the time to a whole UTC hour so the record offsets give exact times. For
            // example, at 14:47 UTC this gives 12:00, and the records fall at 12:00, 12:30 and
            // 13:00.
            hour = new DateTime(hour.Year, hour.Month, hour.Day, hour.Hour, 0, 0, DateTimeKind.Utc);
            var main = SignIn();
            Press("No");
            // At the scan the person names the Fridge 1 sensor's logger with what it advertises
            // (3.5 °C); at the read, the three records it holds.
            Answers.Enqueue("C4:7C:8D:6A:00:01 Nordigi -60 59015E011027");
            // Each record is its time, formatted with the invariant culture so the device's locale
            // can't change it, followed by its values; the records are joined by "; ".
            Answers.Enqueue(string.Join("; ", new[] { (0, "3.1 50"), (30, "7.2 51"), (60, "-0.5 52") }
                .Select(r => hour.AddMinutes(r.Item1).ToString("yyyy-MM-ddTHH:mm ", CultureInfo.InvariantCulture) + r.Item2)));
            var bar = main.BottomBarRadioGroup;
            foreach (var id in new[] { Resource.Id.main_tab_issues, Resource.Id.main_tab_calendar })
            {
                bar.FindViewById<RadioButton>(id);
            }
            bar.Check(Resource.Id.main_tab_calendar);
            var calendar = (CalendarViewModel)main.CurrentTabViewModel;
            // This is re-evaluated on each call, because Weeks is null until the calendar has
            // loaded and then holds the event once it arrives.
            Func<EventItem> reading = () => calendar.Weeks?.SelectMany(w => w.Days).SelectMany(d => d.Events).OfType<EventItem>().FirstOrDefault(e => e.questionID == 5002);
            WaitFor(() => reading() != null);
            Tap(() => reading().SelectCommand.Execute());
            var question = Screen<TemperatureQuestionViewModel>();
            WaitFor(() => question.Content != null);
            Tap(() => question.Content.OfType<CellTemperature>().Single().ReadSensorCommand.Execute());

            var scanner = Screen<BleScannerViewModel>();
            // Exactly one advertising logger is expected, so index 0 is the logger named in the
            // first answer.
            WaitFor(() => scanner.BleDevices?.Count == 1);
            Assert.Equal(("C4:7C:8D:6A:00:01", "3.5"), (scanner.BleDevices[0].Address, scanner.BleDevices[0].Temperature));
            Tap(() => scanner.BleDevices[0].ShowDetailsCommand.Execute());
            var details = Screen<TemperatureSensorDetailsViewModel>();
            WaitFor(() => details.Content?.Count == 3);
            Tap(() => details.SendMeasurementsCommand.Execute());
            // Waits until every one of the three records is marked sent.
            WaitFor(() => details.Content.All(r => r.IsSent));

            // The window of the last three hours covers records that lie between two hours and one
            // hour back.
            var history = Mvx.Resolve<ISensorRepository>().GetHistoryTemperatures("1.0", 10005, 1, DateTime.Now.AddHours(-3), DateTime.Now).Result;
            // Converts the times to UTC so they compare with the UTC times the records were built
            // from.
            var readings = history.Data.Select(r => (r.CreatedDate.Value.ToUniversalTime(), r.Temperature)).ToList();
            Assert.Contains((hour, (float?)3.1f), readings);
            Assert.Contains((hour.AddMinutes(30), (float?)7.2f), readings);
            Assert.Contains((hour.AddMinutes(60), (float?)-0.5f), readings);
        }
    }
}
