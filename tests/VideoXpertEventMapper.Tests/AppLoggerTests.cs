/*
 * Checks how the configured LogLevel text turns into an NLog level.
 */
namespace Dranetia.SecurityExpert.VideoXpertEventMapper.Tests
{
    using System.Collections.Generic;
    using System.Configuration;
    using NLog;
    using Utils;
    using Xunit;

    public class AppLoggerTests
    {
        [Fact]
        public void GetLogLevelMapsTheSettingIgnoringCase()
        {
            // Settings is internal to the program; its shared instance is reached through its base.
            var settings = (ApplicationSettingsBase)typeof(AppLogger).Assembly
                .GetType("Dranetia.SecurityExpert.VideoXpertEventMapper.Properties.Settings")
                .GetProperty("Default").GetValue(null);
            Assert.Equal("info", settings["LogLevel"]);

            // Any casing matches; an unknown name or an empty text falls back to Info.
            var levels = new Dictionary<string, LogLevel>
            {
                { "TRACE", LogLevel.Trace }, { "Debug", LogLevel.Debug }, { "info", LogLevel.Info },
                { "Warn", LogLevel.Warn }, { "ERROR", LogLevel.Error }, { "fatal", LogLevel.Fatal },
                { "verbose", LogLevel.Info }, { "", LogLevel.Info }
            };
            try
            {
                foreach (var level in levels)
                {
                    settings["LogLevel"] = level.Key;
                    Assert.Equal(level.Value, AppLogger.GetLogLevel());
                }
            }
            finally
            {
                // Restores the default so later tests in the process see "info" again.
                settings["LogLevel"] = "info";
            }
        }
    }
}
