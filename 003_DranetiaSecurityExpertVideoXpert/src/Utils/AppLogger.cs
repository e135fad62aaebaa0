using NLog;
using NLog.Config;
using NLog.Targets;
using System;
using System.Windows.Forms;
using System.IO;
using Dranetia.SecurityExpert.VideoXpertEventMapper.Properties;

namespace Dranetia.SecurityExpert.VideoXpertEventMapper.Utils
{
    /// <summary>
    /// Logger for the application. Configures the log and logs messages
    /// </summary>
    public static class AppLogger
    {
        /// <summary>
        /// Current logger used by the AppLogger class
        /// </summary>
        private static readonly Logger _logger = NLog.LogManager.GetCurrentClassLogger();
        private static string _logsDirectoryPath = string.Empty;
        private static string _archiveDirectoryPath = string.Empty;

        /// <summary>
        /// Initializes static members of the <see cref="AppLogger"/> class.
        /// Configures the file path and the file target for the logger.
        /// </summary>
        static AppLogger()
        {
            string logName = "VideoXpert EventMapper.log";

            // Must name the same folder as fileName below, since GetLogsDirectory hands this path
            // to callers as where the log lives.
            _logsDirectoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), $"Dranetia/SecurityExpertIntegration/Logs");

            Console.Write(_logsDirectoryPath);
            // Configure individual file path and file name
            string fileName = $"${{specialfolder:folder=CommonApplicationData}}/Dranetia/SecurityExpertIntegration/Logs/{logName}";
            
            Console.Write(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), $"Dranetia/SecurityExpertIntegration/Logs/Archive"));
            // NLog replaces {######} with the archive sequence number padded to six digits, so the
            // first archive ends ".000001.txt" (or ".000000.txt", depending on where NLog starts
            // counting). The number rises with each rollover.
            string archiveFileName = $"${{specialfolder:folder=CommonApplicationData}}/Dranetia/SecurityExpertIntegration/Archive/{logName}.{{######}}.txt";
            // Add instance configugration
            var config = new LoggingConfiguration();
            // The live file rolls into the archive once it grows past 10 * 1024 * 1024 =
            // 10,485,760 bytes.
            var fileTarget = new FileTarget
            {
                ArchiveAboveSize = 10 * 1024 * 1024,
                ArchiveFileName = archiveFileName,
                ArchiveNumbering = ArchiveNumberingMode.Sequence,
                Name = _logger.Name,
                FileName = fileName,
                Layout = "${date} - ${message} ${exception:format=message,stacktrace:separator=*}"
            };
            // The target only writes once a rule below routes messages to it.
            config.AddTarget("file", fileTarget);

            // Add minimum log level(debug), source logger, and target
            var level = GetLogLevel();
            // The rule matches only this class's logger name, so only calls made through AppLogger
            // reach the file. Messages below the configured level are dropped.
            var rule = new LoggingRule(_logger.Name, level, fileTarget);
            config.LoggingRules.Add(rule);

            // This replaces any NLog configuration loaded from a config file. The static
            // constructor runs once, before the first log call, so a changed LogLevel setting
            // takes effect only after a restart.
            LogManager.Configuration = config;
        }

        /// <summary>
        /// Maps the LogLevel setting to an NLog level, ignoring case. A null or unrecognised value
        /// yields Info.
        /// </summary>
        public static LogLevel GetLogLevel()
        {
            var logLevel = LogLevel.Info;

            if (Settings.Default.LogLevel == null)
                return logLevel;
            // ToLower uses the current culture. Each branch compares against the lower-case names
            // in UtilConstants.
            if (Settings.Default.LogLevel.ToLower() == UtilConstants.LogLevelInfo)
            {
                logLevel = LogLevel.Info;
            }
            else
            if (Settings.Default.LogLevel.ToLower() == UtilConstants.LogLevelTrace)
            {
                logLevel = LogLevel.Trace;
            }
            else
            if (Settings.Default.LogLevel.ToLower() == UtilConstants.LogLevelDebug)
            {
                logLevel = LogLevel.Debug;
            }
            else
            if (Settings.Default.LogLevel.ToLower() == UtilConstants.LogLevelError)
            {
                logLevel = LogLevel.Error;
            }
            else
            if (Settings.Default.LogLevel.ToLower() == UtilConstants.LogLevelFatal)
            {
                logLevel = LogLevel.Fatal;
            }
            else
                if (Settings.Default.LogLevel.ToLower() == UtilConstants.LogLevelWarn)
            {
                logLevel = LogLevel.Warn;
            }

            return logLevel;
        }

        #region Public Methods

        /// <summary>
        /// Logs a trace level message
        /// </summary>
        /// <param name="message">string message</param>
        /// <param name="exception">string exception</param>
        public static void Trace(string message, Exception exception = null)
        {
            Log(LogLevel.Trace, message, exception);
        }

        /// <summary>
        /// Logs a debug level message
        /// </summary>
        /// <param name="message">string message</param>
        /// <param name="exception">string exception</param>
        public static void Debug(string message, Exception exception = null)
        {
            Log(LogLevel.Debug, message, exception);
        }

        /// <summary>
        /// Logs an info level message
        /// </summary>
        /// <param name="message">string message</param>
        /// <param name="exception">string exception</param>
        public static void Info(string message, Exception exception = null)
        {
            Log(LogLevel.Info, message, exception);
        }

        /// <summary>
        /// Logs a warning level message
        /// </summary>
        /// <param name="message">string message</param>
        /// <param name="exception">string exception</param>
        public static void Warn(string message, Exception exception = null)
        {
            Log(LogLevel.Warn, message, exception);
        }

        /// <summary>
        /// Logs an error level message
        /// </summary>
        /// <param name="message">string message</param>
        /// <param name="exception">string exception</param>
        public static void Error(string message, Exception exception = null)
        {
            Log(LogLevel.Error, message, exception);
        }

        /// <summary>
        /// Logs a fatal level message
        /// </summary>
        /// <param name="message">string message</param>
        /// <param name="exception">string exception</param>
        public static void Fatal(string message, Exception exception = null)
        {
            Log(LogLevel.Fatal, message, exception);
        }


        /// <summary>
        /// Displays an error message and logs the error message
        /// at the info level
        /// </summary>
        /// <param name="format">Format string, such as the kind used by String.Format()</param>
        /// <param name="args">Zero or more format items, as used by String.Format()</param>
        public static void DisplayError(string format, params object[] args)
        {
            // Show blocks until the user presses OK, so the log line is written only after the box
            // closes. format must be a valid composite format string, or string.Format throws
            // before anything is shown or logged.
            MessageBox.Show(string.Format(format, args),
                              "Error",
                              MessageBoxButtons.OK,
                              MessageBoxIcon.Error,
                              MessageBoxDefaultButton.Button1,
                              MessageBoxOptions.DefaultDesktopOnly);

            // The message is formatted a second time for the log, so args are read twice.
            Info(string.Format(format, args));
        }

        /// <summary>
        /// Displays an error message and logs the error message
        /// at the info level
        /// </summary>
        /// <param name="owner"> The owner window that displays this message box.</param>
        /// <param name="format">Format string, such as the kind used by String.Format()</param>
        /// <param name="args">Zero or more format items, as used by String.Format()</param>
        public static void DisplayError(IWin32Window owner,string format, params object[] args)
        {
            // Same as the overload above, but the box is tied to owner, which rules out the
            // desktop-only option.
            MessageBox.Show(owner,string.Format(format, args),
                              "Error",
                              MessageBoxButtons.OK,
                              MessageBoxIcon.Error,
                              MessageBoxDefaultButton.Button1,
                              0);

            Info(string.Format(format, args));
        }

        /// <summary>
        /// Displays an info message and logs the info message
        /// at the info level
        /// </summary>
        /// <param name="format">Format string, such as the kind used by String.Format()</param>
        /// <param name="args">Zero or more format items, as used by String.Format()</param>
        public static void DisplayInfo(string format, params object[] args)
        {
            // Uses the same blocking order as DisplayError: the box is shown first, then the
            // message is logged.
            MessageBox.Show(string.Format(format, args),
                              "Info",
                              MessageBoxButtons.OK,
                              MessageBoxIcon.Information,
                              MessageBoxDefaultButton.Button1,
                              MessageBoxOptions.DefaultDesktopOnly);

            Info(string.Format(format, args));
        }
        /// <summary>
        /// Logs the exception with the error level
        /// </summary>
        /// <param name="exception">Exception encountered in the accessment</param>
        public static void ErrorException(Exception exception)
        {
            // exception must not be null, because its Message is read here.
            Log(LogLevel.Error, exception.Message, exception);
        }

        /// <summary>
        /// Gets the logs directory.
        /// </summary>
        /// <returns>The logs directory</returns>
        public static string GetLogsDirectory()
        {
            return _logsDirectoryPath;
        }
        #endregion

        #region Private Methods
        
        private static void Log(LogLevel level, string message, Exception exception = null)
        {
            // The exception argument goes first in this NLog overload. A null exception logs only
            // the message.
            _logger.Log(level, exception, message);
        }
        #endregion
    }
}
