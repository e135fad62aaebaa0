using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Dranetia.SecurityExpert.VideoXpertEventMapper.Properties
{
    /// <summary>
    /// Strongly typed settings class for the values in App.config
    /// </summary>
    [CompilerGenerated]
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Shared settings instance used by the application
        /// </summary>
        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        /// <summary>
        /// Minimum level written to the log: trace, debug, info, warn, error or fatal
        /// </summary>
        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("info")]
        public string LogLevel
        {
            get
            {
                return (string)this["LogLevel"];
            }
        }
    }
}
