/*
 * Builds diagnostic log records that carry user, organisation and device details, and hands them
 * to a logger repository. When delivery fails, it keeps them in a JSON file on local storage
 * instead. Each SendLog call runs on a background task: it first flushes any stored logs, then
 * sends the new one, and if either step throws, the new log is appended to the file. One semaphore
 * guards every read, write and delete of that file, so appends and flushes never interleave. The
 * shared instance resolves its dependencies from the Mvx container, so they must be registered
 * before first use.
 */
using Galnolio.DataAccess;
using Galnolio.MvvmCross.Core;
using MvvmCross.Platform;
using MvvmCross.Plugins.File;
using Newtonsoft.Json;
using QuaneTo.DataAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace QuaneTo.Core.Utils
{
    public class Logger
    {
        private const string fileName = "ellevo_logs";
        private ILoggerRepository loggerRepository;
        private ISettingsRepository settingsRepository;
        private IPathHelper pathHelper;
        private IMvxFileStore fileStore;
        private IDeviceInformation deviceInfo;
        private string logfilePath;
        /// <summary>
        /// A count of one makes this a mutex shared by StoreLog and SendStoredLogs.
        /// </summary>
        private Semaphore fileSemaphore = new Semaphore(1, 1);
        /// <summary>
        /// Captured once at construction, so every log from this instance carries the same session
        /// stamp.
        /// </summary>
        private DateTime sessionId;

        private static Logger instance;
        public static Logger Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Logger();
                }
                return instance;
            }
        }

        public Logger()
        {
            loggerRepository = Mvx.Resolve<ILoggerRepository>();
            settingsRepository = Mvx.Resolve<ISettingsRepository>();
            pathHelper = Mvx.Resolve<IPathHelper>();
            fileStore = Mvx.Resolve<IMvxFileStore>();
            deviceInfo = Mvx.Resolve<IDeviceInformation>();
            logfilePath = fileStore.PathCombine(pathHelper.DatabaseDirectory, fileName);
            sessionId = DateTime.Now;
        }

        public async Task GetLogs(string appVersion)
        {
            await loggerRepository.GetLogs(appVersion);
        }

        /// <summary>
        /// Only the logger repository is resolved again; the other dependencies keep the instances
        /// resolved in the constructor.
        /// </summary>
        public void UpdateEnvironment()
        {
            loggerRepository = Mvx.Resolve<ILoggerRepository>();
        }

        /// <summary>
        /// Returns at once and never lets an exception reach the caller; the compiler fills the
        /// caller attributes with the calling member, source file and line.
        /// </summary>
        public void SendLog(Exception ex, LogType logType = LogType.Error, [CallerMemberName]string memberName = "", [CallerFilePath]string filePath = "", [CallerLineNumber]int lineNumber = 0)
        {
            Task.Run(async () =>
            {
                var path = GetPath(memberName, filePath, lineNumber);
                var log = CreateLog(ex.Message, ex.StackTrace, path, logType);
                try
                {
                    // Stored logs go first so older entries reach the repository ahead of the new
                    // one; if this throws, the new log is not sent but stored.
                    await SendStoredLogs();
                    var logs = new List<Log>();
                    logs.Add(log);
                    await loggerRepository.SendLogs(logs);
                }
                catch (Exception)
                {
                    // If the flush failed, the file was not deleted, so this appends to the
                    // existing stored logs.
                    StoreLog(log);
                }
            });
        }

        /// <summary>
        /// Same flow as the exception overload; stackTrace may stay null.
        /// </summary>
        public void SendLog(string message, string stackTrace = null, LogType logType = LogType.Error, [CallerMemberName]string memberName = "", [CallerFilePath]string filePath = "", [CallerLineNumber]int lineNumber = 0)
        {
            Task.Run(async () =>
            {
                var path = GetPath(memberName, filePath, lineNumber);
                var log = CreateLog(message, stackTrace, path, logType);
                try
                {
                    await SendStoredLogs();
                    var logs = new List<Log>();
                    logs.Add(log);
                    await loggerRepository.SendLogs(logs);
                }
                catch (Exception)
                {
                    StoreLog(log);
                }
            });
        }

        /// <summary>
        /// Only writes to the file; the log is delivered by the next successful flush inside
        /// SendLog.
        /// </summary>
        public void StoreLog(Exception ex, LogType logType, [CallerMemberName]string memberName = "", [CallerFilePath]string filePath = "", [CallerLineNumber]int lineNumber = 0)
        {

            var path = GetPath(memberName, filePath, lineNumber);
            var log = CreateLog(ex.Message, ex.StackTrace, path, logType);
            StoreLog(log);
        }

        /// <summary>
        /// Rewrites the whole JSON array: reads the file, deserializes it, appends the log and
        /// writes it all back. Exceptions are swallowed, and the semaphore is still released in
        /// finally.
        /// </summary>
        private void StoreLog(Log log)
        {
            fileSemaphore.WaitOne();
            try
            {
                var exist = fileStore.Exists(logfilePath);
                var storedLogsString = string.Empty;
                if (exist)
                {
                    fileStore.TryReadTextFile(logfilePath, out storedLogsString);
                }

                // A missing or empty file starts a new one-element array.
                if (!string.IsNullOrEmpty(storedLogsString))
                {
                    var storedLogs = JsonConvert.DeserializeObject<List<Log>>(storedLogsString);
                    storedLogs.Add(log);
                    var logsString = JsonConvert.SerializeObject(storedLogs);
                    fileStore.WriteFile(logfilePath, logsString);
                }
                else
                {
                    var logs = new List<Log>() { log };
                    var logsString = JsonConvert.SerializeObject(logs);
                    fileStore.WriteFile(logfilePath, logsString);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                fileSemaphore.Release();
            }
        }

        private async Task SendStoredLogs()
        {
            // WaitOne blocks the pool thread for the whole awaited send, so concurrent StoreLog
            // calls wait until the flush ends.
            fileSemaphore.WaitOne();
            try
            {
                var exist = fileStore.Exists(logfilePath);
                var storedLogsString = string.Empty;
                if (exist)
                {
                    fileStore.TryReadTextFile(logfilePath, out storedLogsString);
                }

                if (!string.IsNullOrEmpty(storedLogsString))
                {
                    var storedLogs = JsonConvert.DeserializeObject<List<Log>>(storedLogsString);
                    if (storedLogs != null && storedLogs.Any())
                    {
                        await loggerRepository.SendLogs(storedLogs);
                        // The file is deleted only after SendLogs completes without throwing;
                        // otherwise it stays for a later attempt.
                        fileStore.DeleteFile(logfilePath);
                    }
                }

            }
            catch (Exception ex)
            {
                // Rethrowing lets the caller's catch store the new log.
                throw ex;
            }
            finally
            {
                fileSemaphore.Release();
            }
        }

        private Log CreateLog(string message, string stackTrace, string path, LogType logType)
        {
            // CreateDate is the time of this call, while SessionId is fixed per instance.
            var log = new Log() { SessionId = sessionId, CreateDate = DateTime.Now, Type = logType.ToString() };

            log.Login = settingsRepository.GetSettingsValue(SettingsKeys.Email.ToString());

            var userIdStr = settingsRepository.GetSettingsValue(SettingsKeys.LoggedInUserId.ToString());
            long userId = 0;
            // A missing or non-numeric id leaves userId at 0.
            long.TryParse(userIdStr, out userId);
            log.UserId = userId;

            log.Organisation = settingsRepository.GetSettingsValue(SettingsKeys.CurrentCompanyName.ToString());
            var organisationIdStr = settingsRepository.GetSettingsValue(SettingsKeys.CurrentCompanyId.ToString());
            long organisationId = 0;
            long.TryParse(organisationIdStr, out organisationId);
            log.OrganisationId = organisationId;
            log.Path = path;
            log.Message = message;
            log.StackTrace = stackTrace;

            log.AppName = "QuaneTo";
            // A release version "2.1" and build "45" give "2.1(45)".
            log.AppVersion = string.Format("{0}({1})", deviceInfo.ReleaseVersion, deviceInfo.BuildVersion);
            log.DeviceId = deviceInfo.ID;
            log.DeviceType = deviceInfo.Model;
            log.System = deviceInfo.System;
            log.SystemVersion = deviceInfo.SystemVersion;

            return log;
        }

        private string GetPath(string memberName, string filePath, int lineNumber)
        {
            var fileName = System.IO.Path.GetFileNameWithoutExtension(filePath);
            return string.Format("{0} {1}() ln {2}", fileName, memberName, lineNumber);
        }
    }
}
