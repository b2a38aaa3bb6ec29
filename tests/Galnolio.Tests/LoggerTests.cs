/*
 * Tests the logger against a temporary folder registered as the MvvmCross file store. A session
 * with a file handler writes messages at or above the session level in the formatter's XML shape.
 * CombinedHandler stores messages in a file while its primary handler fails, and it resends them
 * once the handler succeeds.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Galnolio.MvvmCross.Logger;
using MvvmCross.Platform;
using MvvmCross.Plugins.File;
using Xunit;

namespace Galnolio.Tests
{
    [Collection("Mvx")]
    public class LoggerTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets a new folder, deleted in Dispose, so log files from one test
        /// never reach another.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "logger-" + Guid.NewGuid());

        public LoggerTests()
        {
            Mvx.Reset();
            Mvx.RegisterSingleton<IMvxFileStore>(new MvxFileStore(folder));
        }

        public void Dispose()
        {
            // Ends the session a test started before its folder is removed.
            Logger.SessionStop();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void MessageLoggedWithFileHandlerIsReadBackInTheFormattersShape()
        {
            var parameters = new RequiredLogParameters { DeviceId = "device-1", SessionId = "session-1", LogLevel = LogLevel.Info };
            Logger.SessionStart(parameters, new XmlFormatter(), new FileHandler("Logs"));
            var finished = false;

            // Debug is below the Info level of the session, so it must not be written. The
            // read-back expects one file whose last element is the Error message.
            Logger.Instance.Debug("below the session level");
            Logger.Instance.Error("sync failed", () => finished = true);

            var reader = new LogReader("Logs");
            var file = Assert.Single(reader.GetLogFiles());
            var log = XElement.Parse(reader.GetLogFromFile(Path.GetFileName(file)));
            Assert.True(finished);
            Assert.Equal("device-1", log.Element("DeviceId").Value);
            Assert.Equal("session-1", log.Element("SessionId").Value);
            Assert.Equal("Error", log.Element("LogLevel").Value);
            Assert.Equal("sync failed", log.Elements().Last().Value);

            reader.RemoveLogFile(Path.GetFileName(file));
            Assert.Empty(reader.GetLogFiles());
        }

        [Fact]
        public void CombinedHandlerFallsBackToTheFileAndResendsItAfterASuccess()
        {
            var primary = new FlakyHandler { Fails = true };
            var reader = new LogReader("Logs");
            var combined = new CombinedHandler(primary, new FileHandler("Logs"), reader);

            combined.Send("offline message", null, null);
            Assert.Single(reader.GetLogFiles());

            primary.Fails = false;
            combined.Send("online message", null, null);

            // After the success, the primary handler must get the new message first and then the
            // stored one, and the stored file must be gone.
            Assert.Equal(new[] { "online message", "offline message" }, primary.Sent);
            Assert.Empty(reader.GetLogFiles());
        }

        /// <summary>
        /// Fails through whenError with an IOException while Fails is set. Otherwise it records the
        /// message and calls whenFinish if one is given.
        /// </summary>
        class FlakyHandler : ILogHandler
        {
            public bool Fails;
            public System.Collections.Generic.List<string> Sent = new System.Collections.Generic.List<string>();

            public void Send(string message, Action whenFinish, Action<Exception> whenError)
            {
                if (Fails)
                {
                    whenError(new IOException("offline"));
                    return;
                }
                Sent.Add(message);
                whenFinish?.Invoke();
            }

            public void Dispose()
            {
            }
        }
    }
}
