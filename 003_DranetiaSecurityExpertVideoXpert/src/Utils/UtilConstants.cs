/*
 * Holds the shared string constants: log level names, application and service names, configuration
 * file names, default port and interval values, situation labels, and the XML node names used to
 * read the configuration. AppLogger.GetLogLevel lowercases the LogLevel setting and compares it
 * with the six level constants, so those must stay lowercase; a value matching none of them falls
 * back to Info.
 */
namespace Dranetia.SecurityExpert.VideoXpertEventMapper.Utils
{
    /// <summary>
    /// Constants
    /// </summary>
    public class UtilConstants
    {
        /// <summary>Trace log</summary>
        public const string LogLevelTrace = "trace";

        /// <summary>Error Log</summary>
        public const string LogLevelError = "error";

        /// <summary>Warning log</summary>
        public const string LogLevelWarn = "warn";

        /// <summary>Debug log</summary>
        public const string LogLevelDebug = "debug";

        /// <summary>Info Log</summary>
        public const string LogLevelInfo = "info";

        /// <summary>Fatal Log</summary>
        public const string LogLevelFatal = "fatal";
        
        // Application Configuration
        public const string ApplicationName = "VideoXpert EventMapper";
        public const string ServiceName = "VideoXpert Event Injector";
        /// <summary>
        /// Kept as text rather than a number, so any use of it has to parse it, here as 10 seconds.
        /// </summary>
        public const string ServiceTimeOutSeconds = "10";

        // Configuration files
        public const string ConfigFileName = "Config";
        /// <summary>
        /// These are base names with no extension or folder.
        /// </summary>
        public const string ExternalEventsFileName = "ExternalEvents";
        public const string EventMapFileName = "EventMap";
        public const string ServerConfigFileName = "ServerConfig";

        /// <summary>VX Server listens port secure and non secure. So defaulting to 443</summary>
        public const string Port = "443";

        // Situation information
        public const string SituationName = "Situation Name";
        /// <summary>
        /// This and SituationName are display labels with spaces, not XML node names.
        /// </summary>
        public const string SituationType = "Situation Type";

        // Healthcheck Config Info
        public const string TimerInterval = "5000";

        public const string FilterConstant = "external/SecurityExpert";

        // XML Node Names
        public const string NodeId = "Id";
        /// <summary>
        /// XML element names are case-sensitive, so each value must match the files' casing
        /// exactly, for example "IpAddress" and "Username" rather than "IPAddress" or "UserName".
        /// </summary>
        public const string NodeName = "Name";
        public const string NodeValue = "Value";
        public const string NodeEvent = "Event";
        public const string NodeExternalEvent = "ExternalEvent";
        public const string NodeMappedEventType = "MappedEventType";
        public const string NodeMappedEventName = "MappedEventName";
        public const string NodeSourceDeviceId = "SourceDeviceId";
        public const string NodeSeverity = "Severity";
        public const string NodeACKNeeded = "AckNeeded";
        public const string NodeNotify = "Notify";
        public const string NodeAudibleLoopDelay = "AudibleLoopDelay";
        public const string NodeAudiblePlayCount = "AudiblePlayCount";
        public const string NodeAutoAcknowledge = "AutoAcknowledge";
        public const string NodeSnoozeIntervals = "SnoozeIntervals";
        public const string NodeAudibleNotify = "AudibleNotify";
        public const string NodeExpandBanner = "ExpandBanner";
        public const string NodeLog = "Log";
        public const string NodeConfigParams = "ConfigParams";
        public const string NodeParam = "Param";
        public const string NodeServerConfig = "ServerConfig";
        public const string NodeIPAddress = "IpAddress";
        public const string NodeUserName = "Username";
        public const string NodePort = "Port";
        /// <summary>
        /// The same text as the TimerInterval default above, but used as a node name rather than a
        /// value.
        /// </summary>
        public const string NodeTimerInterval = "TimerInterval";

        /// <summary>PATH environment variable</summary>
        public const string EnvironmentVariablePath = "PATH";

        /// <summary>GStreamer bin folder path</summary>
        public const string GstreamerFolderPath = "bin";
    }
}
