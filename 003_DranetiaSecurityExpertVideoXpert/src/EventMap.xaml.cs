/*
 * Maps external events listed in XML files to VideoXpert situations and publishes them through the
 * VxSdk. The constructor reads Config.xml, ExternalEvents.xml, EventMap.xml and ServerConfig.xml
 * into dictionaries and fields, and the Loaded handler merges them into the grid rows. Connect
 * logs in and creates the VXSystem that Save needs. Save rewrites ServerConfig.xml, turns grid
 * rows into EventModel entries, deletes the situations whose type holds the company prefix,
 * creates new ones, rewrites EventMap.xml and restarts the injector service, in that order. The
 * prefix in _mappedData links everything: it is stripped from saved types on load and added back
 * on save.
 */
namespace Dranetia.SecurityExpert.VideoXpertEventMapper
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.ServiceProcess;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Xml;
    using VideoXpertEventMapper.Utils;
    using VxSdkNet;
    using VxSdkNet.Results;

    /// <summary>
    /// Interaction logic for EventMap.xaml
    /// </summary>
    public partial class EventMap : Window
    {
        /// <summary>
        /// Grid row list; the getter creates an empty list on first read, so callers never get
        /// null, although the setter still accepts null and the next get then replaces it with an
        /// empty list.
        /// </summary>
        public List<EventBind> EventModelList
        {
            get
            {
                if (this._eventModelList == null)
                {
                    this._eventModelList = new List<EventBind>();
                }
                return this._eventModelList;
            }

            set
            {
                this._eventModelList = value;
            }
        }

        /// <summary>
        /// Method for securityexpert SDK key
        /// </summary>
        public static string SdkKey
        {
            get
            {
                return "YOUR_SDK_KEY";
            }
        }

        /// <summary>
        /// Varibale for checking for empty event bindedd list
        /// </summary>
        private bool _isEmptyValue = true;

        /// <summary>
        /// Varibale to store company name
        /// </summary>
        private string _companyName = string.Empty;

        /// <summary>
        /// Variable to store event mapped data
        /// </summary>
        private string _mappedData = string.Empty;

        /// <summary>
        /// Varibale for IP Address
        /// </summary>
        private string _ipAddress = string.Empty;

        /// <summary>
        /// Varibale for UserName
        /// </summary>
        private string _userName = string.Empty;

        /// <summary>
        /// Varibale for password
        /// </summary>
        private string _password = string.Empty;

        /// <summary>
        /// Varibale for port
        /// </summary>
        private int _port;

        /// <summary>
        /// Varibale for checking connection,default state false
        /// </summary>
        private bool _isConnected = false;

        /// <summary>
        /// Variable for accessing VxSdk
        /// </summary>
        private VXSystem _vxSystem;

        /// <summary>
        /// Xml data dictionary for reading config xml
        /// </summary>
        private readonly Dictionary<string, string> _xmlConfigInfoDictionary = new Dictionary<string, string>();

        /// <summary>
        /// Xml data dictionary for reading externalevents xml
        /// </summary>
        private readonly Dictionary<string, string> _xmlExternalEventsDictionary = new Dictionary<string, string>();

        /// <summary>
        /// Xml data dictionary for events to be published
        /// </summary>
        private readonly Dictionary<string, EventModel> _xmlMappedInfoDictionary = new Dictionary<string, EventModel>();

        /// <summary>
        /// Xml data dictionary for saved events
        /// </summary>
        private readonly Dictionary<string, EventBind> _savedEventsDictionary = new Dictionary<string, EventBind>();

        /// <summary>
        /// The event bind list taken from the datagrid item source
        /// </summary>
        private List<EventBind> _eventBindList;

        /// <summary>
        /// The event model list used in datagrid item source
        /// </summary>
        private List<EventBind> _eventModelList;

        /// <summary>
        /// Initializes a new instance of the <see cref="EventMap"/> class.
        /// </summary>
        public EventMap()
        {
            // The logger call comes before InitializeComponent, so construction is logged even
            // when the XAML fails to load.
            AppLogger.Info("Info: Constructor: EventMap", null);
            InitializeComponent();

            // placing the bin folder beside the executing assembly on the PATH of this process
            string systemPath = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
            string sPath = string.Empty;
            // CodeBase is a URI, so it is turned into a local path through Uri before the
            // directory is taken; for an assembly at C:\App\x.exe this gives C:\App\bin.
            sPath = string.Format("{0}\\{1}", Path.GetDirectoryName(new Uri(systemPath).LocalPath), "bin");
            // Prepending the bin folder and scoping the change to the process lets native
            // libraries in that folder be found first, without changing the machine or user PATH.
            Environment.SetEnvironmentVariable("PATH", sPath + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"), EnvironmentVariableTarget.Process);
            // The reads run in this order because each depends on the one before: the company name
            // comes from the config dictionary, and ReadSavedEvents cuts _mappedData's length off
            // each saved type.
            ReadAppConfig();
            this._companyName = ReadCompanyName(this._xmlConfigInfoDictionary);
            // For CompanyName "Demo" the prefix becomes "external/Demo/"; if the name is missing
            // it becomes "external//".
            this._mappedData = "external/" + this._companyName + "/";
            // External events are read before saved events; both are only merged later, in
            // LoadWindowData, which the Loaded handler runs.
            ReadExternalEvents();
            ReadSavedEvents();
            // Runs last because it writes to the text boxes, which exist only after
            // InitializeComponent.
            ReadSavedServerConfig();
        }

        /// <summary>
        /// On window loaded event handler
        /// </summary>
        /// <param name="sender">Sender used to report the event</param>
        /// <param name="e">Event argument</param>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            // LoadWindow runs here rather than in the constructor, so the grid is filled once the
            // window is loaded and every dictionary is already populated.
            LoadWindow();
            // Save stays disabled until a successful connect, because saving needs a logged-in
            // _vxSystem.
            this.btnSave.IsEnabled = false;
            // _port is still 0 when ServerConfig.xml is missing, or when reading it failed before
            // the Port element was parsed, so the box falls back to the default port.
            if (this._port == 0)
            {
                this.txtPort.Text = UtilConstants.Port;
            }
        }

        /// <summary>
        /// Method for reading config file and inject data to xml dictionary
        /// </summary>
        /// <param name="xmlInfodictionary">Xml dictionary for info</param>
        /// <returns>Company Name as string</returns>
        private string ReadCompanyName(Dictionary<string, string> xmlInfodictionary)
        {
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            try
            {
                // The indexer throws KeyNotFoundException when Config.xml has no CompanyName
                // entry; the catch below turns that into an empty name.
                var companyName = xmlInfodictionary["CompanyName"];
                if (!string.IsNullOrEmpty(companyName))
                {
                    AppLogger.Info("Info: CompanyName: " + companyName, null);
                }
                else
                {
                    AppLogger.Error("Error: No CompanyName attribute in Config.xml", null);
                }

                // An empty but present value is still returned, so the prefix is built without a
                // name part.
                return companyName;
            }
            catch (Exception ex)
            {
                AppLogger.Error("Exception: " + ex.Message, null);
                // Any failure gives an empty string, so the constructor still builds a prefix
                // ("external//").
                return string.Empty;
            }
        }

        /// <summary>
        /// Method to load window content
        /// </summary>
        private void LoadWindow()
        {
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            // The title is set before the grid is filled; a missing AppName key throws here and
            // LoadWindowData is not reached, because LoadWindowInfo has no catch.
            LoadWindowInfo();
            LoadWindowData();
        }

        /// <summary>
        /// Method for loading right textbox value for window
        /// </summary>
        private void LoadWindowInfo()
        {
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            // Throws KeyNotFoundException if Config.xml gave no AppName entry.
            this.lblTitle.Text = this._xmlConfigInfoDictionary["AppName"];
        }

        /// <summary>
        /// Method for loading externl events in to window 
        /// </summary>
        private void LoadWindowData()
        {
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            try
            {
                // A new list replaces the old one, so calling this again does not duplicate rows.
                this.EventModelList = new List<EventBind>();
                // Rows follow the order of external events, and only events found in
                // ExternalEvents.xml get a row; saved entries whose Id is not among them are left
                // out.
                foreach (KeyValuePair<string, string> externalEvent in this._xmlExternalEventsDictionary)
                {
                    EventBind savedEvent;
                    // Saved events are keyed by the same Id as external events, so a saved mapping
                    // takes the place of the blank row for that event.
                    var found = this._savedEventsDictionary.TryGetValue(externalEvent.Key, out savedEvent);
                    if (found)
                    {
                        this.EventModelList.Add(savedEvent);
                        // Each saved entry is removed once used, so it is consumed a single time;
                        // a second load needs ReadSavedEvents to run again first.
                        this._savedEventsDictionary.Remove(externalEvent.Key);
                    }
                    else
                    {
                        // An unsaved event gets a row with only its name and the company prefix;
                        // its SituationName, SituationType and PropertyList stay at the EventBind
                        // defaults.
                        this.EventModelList.Add(new EventBind() { ExternalEvent = externalEvent.Value, EventTemplate = this._mappedData });
                    }
                }

                // The grid binds to the very list held in EventModelList, so edits in the grid
                // change these EventBind objects, which FillXmlMappedInfoDict later reads back
                // through ItemsSource.
                this.dtgEvent.ItemsSource = this.EventModelList;
            }
            catch (Exception ex)
            {
                AppLogger.Error("LoadWindowData Exception: " + ex.Message, null);
            }
        }

        /// <summary>
        /// Method for reading serverconfig file and inject data to ui
        /// </summary>
        public void ReadSavedServerConfig()
        {
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            try
            {
                // The path is beside the entry assembly, not the working directory, which matches
                // the path UpdateServerConfigXML writes.
                string xmlPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), "ServerConfig.xml");
                AppLogger.Info("Info: ReadSavedServerConfig XmlPath: " + xmlPath, null);

                // With no file the fields stay empty and _port stays 0, which OnWindowLoaded then
                // replaces with the default port.
                if (File.Exists(xmlPath))
                {
                    XmlDocument configXml = new XmlDocument();
                    configXml.Load(xmlPath);

                    // SelectSingleNode returns null for a missing element, and reading InnerText
                    // then throws; the catch logs it and leaves the fields read so far in place.
                    var node = configXml.DocumentElement.SelectSingleNode("/ServerConfig/IpAddress");
                    AppLogger.Info("Info: IP address: " + node.InnerText, null);
                    this._ipAddress = node.InnerText;
                    this.txtIpAddress.Text = this._ipAddress;

                    node = configXml.DocumentElement.SelectSingleNode("/ServerConfig/Username");
                    AppLogger.Info("Info: User Name: " + node.InnerText, null);
                    this._userName = node.InnerText;
                    this.txtUserName.Text = this._userName;

                    node = configXml.DocumentElement.SelectSingleNode("/ServerConfig/Port");
                    AppLogger.Info("Info: Port: " + node.InnerText, null);
                    // int.Parse throws on a non-numeric port, leaving IP and user name set but
                    // _port at its earlier value.
                    this._port = int.Parse(node.InnerText);
                    this.txtPort.Text = this._port.ToString();
                }
                else
                {
                    AppLogger.Info(xmlPath + " not found", null);
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error("ReadSavedServerConfig Exception: " + ex.Message, null);
            }
        }

        /// <summary>
        /// Method for reading eventmap files and inject data to xml dictionary
        /// </summary>
        public void ReadSavedEvents()
        {
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            try
            {
                // Clearing first lets this be called again without Add throwing on Ids already
                // present.
                this._savedEventsDictionary.Clear();
                string xmlName = "EventMap.xml";
                XmlNodeList nodeList;
                string Id = string.Empty;
                string xmlPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), xmlName + "");
                AppLogger.Info("Info: Read XmlPath: " + xmlPath, null);

                XmlDocument xmldoc = new XmlDocument();
                // Load throws when EventMap.xml is missing; the catch leaves the dictionary empty,
                // so every grid row starts unsaved.
                xmldoc.Load(xmlPath);
                AppLogger.Info("Info: Reading data from " + xmlName, null);
                nodeList = xmldoc.DocumentElement.SelectNodes("/EventMap/Event");
                AppLogger.Info("Info: " + xmlName + "- Nodelist Count:" + nodeList.Count, null);
                // The try wraps the whole loop, so one event with a missing attribute or a bad
                // number stops the rest from loading, while events read before it stay in the
                // dictionary.
                foreach (XmlNode node in nodeList)
                {
                    Id = node.Attributes["Id"].Value;
                    EventBind savedEvent = new EventBind()
                    {
                        ExternalEvent = node.Attributes["ExternalEvent"].Value,
                        EventTemplate = this._mappedData,
                        SituationType = node.Attributes["MappedEventType"].Value.Substring(this._mappedData.Length),
                        SituationName = node.Attributes["MappedEventName"].Value,
                        Severity = int.Parse(node.Attributes["Severity"].Value),
                        AckNeeded = (node.Attributes["AckNeeded"].Value == "True"),
                        Notify = (node.Attributes["Notify"].Value == "True"),
                        SourceDeviceId = node.Attributes["SourceDeviceId"].Value
                    };
                    SituationProperties properties = new SituationProperties();
                    properties.AudibleLoopDelay = int.Parse(node.Attributes["AudibleLoopDelay"].Value);
                    properties.AudiblePlayCount = int.Parse(node.Attributes["AudiblePlayCount"].Value);
                    properties.AutoAcknowledge = int.Parse(node.Attributes["AutoAcknowledge"].Value);
                    properties.AudibleNotify = (node.Attributes["AudibleNotify"].Value == "True");
                    properties.ExpandBanner = (node.Attributes["ExpandBanner"].Value == "True");
                    properties.Log = (node.Attributes["Log"].Value == "True");
                    bool defaultProperties = true;
                    // The attribute is expected as a braced list such as "{60,300,600}"; the first
                    // and last characters are dropped, whatever they are.
                    string nodestr = node.Attributes["SnoozeIntervals"].Value;
                    nodestr = nodestr.Substring(1);
                    nodestr = nodestr.Substring(0, nodestr.Length - 1);
                    // "{60,300,600}" becomes "60,300,600" and splits into three parts. "{ }",
                    // which ExportToXML writes when there are no intervals, leaves " " and one
                    // part, so the defaults below are used.
                    string[] strArr = nodestr.Split(',');
                    // Only exactly three parts are taken; any other count falls back to the
                    // defaults. A part that is not a number makes int.Parse throw and stops the
                    // loop.
                    if (strArr.Length == 3)
                    {
                        // AddRange appends to whatever SnoozeIntervals already holds in a new
                        // SituationProperties; FillXmlMappedInfoDict and ExportToXML later read
                        // indexes 0 to 2.
                        properties.SnoozeIntervals.AddRange(new List<int>(
                            Array.ConvertAll<string, int>(
                                strArr,
                                delegate (string s) { return int.Parse(s); })));
                        defaultProperties = false;
                    }
                    if (defaultProperties)
                    {
                        int first = 60;     // First Interval in seconds
                        int second = 300;   // Second Interval
                        int third = 600;    // Third Interval

                        // Defaults are 60, 300 and 600 seconds, so every loaded event ends up with
                        // intervals in its list.
                        properties.SnoozeIntervals.AddRange(new List<int>() { first, second, third });
                    }

                    savedEvent.PropertyList = properties;
                    // Add throws on a repeated Id, which ends the loop through the catch; later
                    // events in the file are not loaded.
                    this._savedEventsDictionary.Add(Id, savedEvent);
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error("ReadSavedEvents Exception: " + ex.Message, null);
            }
        }

        /// <summary>
        /// Method for reading externalevents files and inject data to xml dictionary
        /// </summary>
        public void ReadExternalEvents()
        {
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            try
            {
                string xmlName = "ExternalEvents";
                XmlNodeList nodeList;
                string Id = string.Empty;
                string Name = string.Empty;
                string Type = string.Empty;
                // Read from beside the entry assembly, like the other XML files; a missing file
                // leaves the dictionary empty and the grid with no rows.
                string xmlPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), xmlName + ".xml");
                AppLogger.Info("Info: Read XmlPath: " + xmlPath, null);

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(xmlPath);
                AppLogger.Info("Info: Reading data from " + xmlName + ".xml", null);
                // Each Event element needs Id and Name attributes; a missing one throws and stops
                // the rest, keeping those already added.
                nodeList = xmldoc.DocumentElement.SelectNodes("/ExternalEvents/Event");
                AppLogger.Info("Info: " + xmlName + ".xml- Nodelist Count:" + nodeList.Count, null);
                foreach (XmlNode node in nodeList)
                {
                    Id = node.Attributes["Id"].Value;
                    Name = node.Attributes["Name"].Value;
                    AppLogger.Info("Info: ExternalEvents Xml Values : Id: " + Id + " Name: " + Name, null);
                    // Type is never assigned in this method and stays string.Empty, so this check
                    // depends only on whether some event name is empty.
                    if (!this._xmlExternalEventsDictionary.ContainsValue(Type))
                    {
                        // Add throws on a repeated Id, which ends the loop through the catch.
                        this._xmlExternalEventsDictionary.Add(Id, Name);
                    }
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error("ReadExternalEvents Exception: " + ex.Message, null);
            }
        }

        /// <summary>
        /// Method for reading config file and inject data to xml dictionary
        /// </summary>
        public void ReadAppConfig()
        {
            string xmlName = "Config";
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            try
            {
                XmlNodeList nodeList;
                string Name = string.Empty;
                string Value = string.Empty;
                // Config.xml is found beside the entry assembly; if it is missing, the dictionary
                // stays empty and later lookups of CompanyName and AppName fail.
                string xmlPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), xmlName + ".xml");
                AppLogger.Info("Info: Read XmlPath: " + xmlPath, null);

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(xmlPath);
                AppLogger.Info("Info: Reading data from " + xmlName + ".xml", null);
                // Each Param element gives one name/value pair; the dictionary holds values as
                // strings.
                nodeList = xmldoc.DocumentElement.SelectNodes("/ConfigParams/Param");
                AppLogger.Info("Info: " + xmlName + ".xml- Nodelist Count:" + nodeList.Count, null);
                foreach (XmlNode node in nodeList)
                {
                    Name = node.Attributes["Name"].Value;
                    Value = node.Attributes["Value"].Value;
                    AppLogger.Info("Info: Config Xml Values : Name: " + Name + " Value: " + Value, null);
                    // When the same Name appears twice, the first value wins and later ones are
                    // skipped.
                    if (!this._xmlConfigInfoDictionary.ContainsKey(Name))
                    {
                        this._xmlConfigInfoDictionary.Add(Name, Value);
                    }
                }
            }
            catch (Exception ex)
            {
                // The log text names a different method than this one, so search the log for it
                // when tracing a config read failure.
                AppLogger.Error("ReadVxServerConfig Exception: " + ex.Message, null);
            }
        }

        /// <summary>
        /// Save button clicked event handler
        /// </summary>
        /// <param name="sender">Sender used to report the event</param>
        /// <param name="e">Event argument</param>
        private void OnSaveButtonClick(object sender, RoutedEventArgs e)
        {
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            try
            {
                // Without a successful connect nothing is written, and only the log shows that
                // Save was refused.
                if (this._isConnected)
                {
                    // ServerConfig.xml is rewritten before the mapping checks, so connection
                    // details are saved even if the mapping is refused or fails later.
                    UpdateServerConfigXML();
                    // Fills _xmlMappedInfoDictionary and sets _isEmptyValue, which the next check
                    // reads.
                    FillXmlMappedInfoDict();
                    // True means no row had a situation name or type (or the grid was empty), so
                    // nothing is deleted or created.
                    if (this._isEmptyValue)
                    {
                        AppLogger.Error("Error: Empty Situations found.", null);
                        MessageBox.Show("Empty Situations found.Please fill situation related values.", "Info", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    else if (DeleteSituations())
                    {
                        // EventMap.xml is rewritten and the service restarted only when every
                        // situation was created.
                        if (CreateSituation())
                        {
                            ExportToXML();
                            // RestartService rethrows its errors, so a failed restart ends in the
                            // catch below and its error box, not in the success message, even
                            // though the situations and EventMap.xml are already updated.
                            RestartService();
                            MessageBox.Show("Info Saved Successfully", "Info", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                    }
                }
                else
                {
                    AppLogger.Error("Error: VideoXpert system is not connected", null);
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error("Exception: " + ex.Message, null);
                MessageBox.Show("Error: Failed to save informations.See the log for more details.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Method for deleting duplicate situations
        /// </summary>
        /// <returns>returns true for sucessful deletion or returns false for failure or when the user declines</returns>
        private bool DeleteSituations()
        {
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            try
            {
                // The user must confirm first, because this removes situations from the VideoXpert
                // system, not just from the local file.
                var result = MessageBox.Show("Proceeding will delete the existing situations <" + this._mappedData + "> and use this ones instead,proceed?", "Alert", MessageBoxButton.YesNo, MessageBoxImage.Question);

                if (result == MessageBoxResult.Yes)
                {
                    // Match is by substring: prefix "external/Demo/" matches "external/Demo/door"
                    // and also any type that holds that text anywhere. ToList takes a snapshot, so
                    // deleting does not change the sequence being looped over.
                    var situationsList = this._vxSystem.Situations.Where(ext => ext.Type.Contains(this._mappedData)).ToList();
                    if (situationsList.Count > 0)
                    {
                        foreach (var situation in situationsList)
                        {
                            // The result of each delete is not checked; only an exception makes
                            // this method return false, and deletes done before it are not undone.
                            this._vxSystem.DeleteSituation(situation);
                        }
                    }
                    else
                    {
                        AppLogger.Info("Info: No external situations to delete.", null);
                    }
                }
                else
                {
                    // Declining returns false, which stops Save before anything is created.
                    return false;
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error("Exception: Delete situations failed:" + ex.Message, null);
                return false;
            }

            // Reached when deletion went through or there was nothing to delete; both count as
            // success.
            return true;
        }

        /// <summary>
        /// Method to fill xml based on binded event list
        /// </summary>
        private void FillXmlMappedInfoDict()
        {
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            try
            {
                int index = 0;
                // The rows come back from the grid's ItemsSource, which LoadWindowData set to a
                // List<EventBind>; any other source makes this null and the Count below throws
                // into the catch.
                this._eventBindList = this.dtgEvent.ItemsSource as List<EventBind>;
                this._xmlMappedInfoDictionary.Clear();
                // Reset before each fill, so the flag reflects only this save.
                this._isEmptyValue = true;

                if (this._eventBindList.Count > 0)
                {
                    foreach (EventBind eventBind in this._eventBindList)
                    {
                        // A row counts if it has either a situation name or a type; rows with both
                        // empty are skipped and logged.
                        if (!string.IsNullOrEmpty(eventBind.SituationName) || !string.IsNullOrEmpty(eventBind.SituationType))
                        {
                            // The Id is found by searching for the row's event name among external
                            // events. If no name matches, Key is null and Convert.ToInt32(null)
                            // gives 0; if two events share a name, the first match wins.
                            index = Convert.ToInt32(this._xmlExternalEventsDictionary.FirstOrDefault(x => x.Value == eventBind.ExternalEvent).Key);

                            // Keyed by Id, so a second row that maps to the same Id is skipped and
                            // the first row's settings are kept.
                            if (!this._xmlMappedInfoDictionary.ContainsKey(index.ToString()))
                            {
                                AppLogger.Info(
                                    "UPDATING " + eventBind.SituationName + " external event = " + eventBind.ExternalEvent + 
                                    " sev = " + eventBind.Severity.ToString(),
                                    null);
                                var model = new EventModel()
                                {
                                    Id = index,
                                    ExternalEvent = eventBind.ExternalEvent,
                                    MappedEventName = eventBind.SituationName,
                                    MappedEventType = eventBind.EventTemplate + eventBind.SituationType,
                                    SourceDeviceId = string.Empty,
                                    Severity = eventBind.Severity,
                                    AckNeeded = eventBind.AckNeeded,
                                    Notify = eventBind.Notify
                                };

                                if (model.PropertyList == null)
                                {
                                    model.PropertyList = new SituationProperties();
                                }
                                    // Properties are copied field by field into the model's own
                                    // object; a row with a null PropertyList throws here and ends
                                    // the fill through the catch.
                                    model.PropertyList.AudibleLoopDelay = eventBind.PropertyList.AudibleLoopDelay;
                                    model.PropertyList.AudiblePlayCount = eventBind.PropertyList.AudiblePlayCount;
                                    model.PropertyList.AutoAcknowledge = eventBind.PropertyList.AutoAcknowledge;
                                    model.PropertyList.AudibleNotify = eventBind.PropertyList.AudibleNotify;
                                    model.PropertyList.ExpandBanner = eventBind.PropertyList.ExpandBanner;
                                    model.PropertyList.Log = eventBind.PropertyList.Log;
                                // Only the first three intervals are copied, so a non-empty list
                                // must hold at least three; with fewer, the index throws and the
                                // remaining rows are not filled.
                                if (eventBind.PropertyList.SnoozeIntervals != null && eventBind.PropertyList.SnoozeIntervals.Count() > 0)
                                {
                                    model.PropertyList.SnoozeIntervals = new List<int>();
                                    model.PropertyList.SnoozeIntervals.AddRange(new List<int>() {
                                    eventBind.PropertyList.SnoozeIntervals[0],
                                    eventBind.PropertyList.SnoozeIntervals[1], 
                                    eventBind.PropertyList.SnoozeIntervals[2]});
                                }

                                // Once one model is added the save counts as not empty, even if a
                                // later row throws.
                                this._xmlMappedInfoDictionary.Add(index.ToString(), model);
                                // Set only on a real addition, so skipped or duplicate rows leave
                                // the flag true.
                                this._isEmptyValue = false;
                            }
                            else
                            {
                                AppLogger.Info("NOT UPDATING INDEX ALREADY EXISTS " + eventBind.SituationName, null);
                            }
                        }
                        else
                        {
                            AppLogger.Error("Error: Situation Name/Type is null.", null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure partway leaves the dictionary with the models built so far, and Save
                // then goes on with only those.
                AppLogger.Error("FillXmlMappedInfoDict Exception: " + ex.Message, null);
            }
        }

        /// <summary>
        /// Method for restarting injector service after inserting situations
        /// </summary>
        private void RestartService()
        {
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            try
            {
                // Controls the Windows service by its display or service name; Status and Stop
                // throw InvalidOperationException if it is not installed, which the catch
                // rethrows.
                var service = new ServiceController("VideoXpert Event Injector");
                // TickCount is sampled before stopping so the start wait can use only the time
                // left in one shared budget.
                var millisec1 = Environment.TickCount;
                var timeout = TimeSpan.FromMilliseconds(1000 * Convert.ToDouble(UtilConstants.ServiceTimeOutSeconds));

                // A service that is already stopped is not stopped again; Stop throws if the
                // service cannot be stopped in its present state.
                if (service.Status != ServiceControllerStatus.Stopped)
                {
                    service.Stop();
                    // WaitForStatus throws a timeout exception when the service is not stopped in
                    // time, which ends the restart through the catch.
                    service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                    AppLogger.Info("Info: VideoXpert Event Injector stopped...", null);
                }

                // count the rest of the timeout
                var millisec2 = Environment.TickCount;
                // The stop time is subtracted from the same budget: with a 30-second setting and a
                // stop taking 4,000 ms, the start gets 30,000 − 4,000 = 26,000 ms.
                timeout = TimeSpan.FromMilliseconds(1000 * Convert.ToDouble(UtilConstants.ServiceTimeOutSeconds) - (millisec2 - millisec1));
                service.Start();
                service.WaitForStatus(ServiceControllerStatus.Running, timeout);
                AppLogger.Info("Info: VideoXpert Event Injector started...", null);
            }
            catch (Exception e)
            {
                AppLogger.Error("Exception: " + e.Message, null);
                // Rethrowing lets OnSaveButtonClick show its error box instead of the success
                // message.
                throw;
            }
        }

        /// <summary>
        /// Method for creating new situations from xmlMappedInfoDictionary
        /// </summary>
        /// <returns>returns true for sucessful or returns false for failure</returns>
        private bool CreateSituation()
        {
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            try
            {
                // Situations are created in dictionary order, one by one; a failure stops the loop
                // and leaves those already created in place.
                foreach (KeyValuePair<string, EventModel> item in this._xmlMappedInfoDictionary)
                {
                    NewSituation newSituation = new NewSituation
                    {
                        IsAckNeeded = item.Value.AckNeeded,
                        AudibleLoopDelay = item.Value.PropertyList.AudibleLoopDelay,
                        ShouldAudiblyNotify = item.Value.PropertyList.AudibleNotify,
                        AudiblePlayCount = item.Value.PropertyList.AudiblePlayCount,
                        AutoAcknowledge = item.Value.PropertyList.AutoAcknowledge,
                        ShouldExpandBanner = item.Value.PropertyList.ExpandBanner,
                        ShouldLog = item.Value.PropertyList.Log,
                        Name = item.Value.MappedEventName,
                        ShouldNotify = item.Value.Notify,
                        Severity = (11 - item.Value.Severity),
                        Type = item.Value.MappedEventType,
                        SnoozeIntervals = item.Value.PropertyList.SnoozeIntervals,
                        SourceDeviceId = item.Value.SourceDeviceId
                    };
                    Value situationResult = this._vxSystem.AddSituation(newSituation);
                    if (situationResult != Value.VxSuccess)
                    {
                        // Every field of the failed situation is logged to help find which value
                        // the server refused; SnoozeIntervals prints as the list's type name, not
                        // its contents.
                        AppLogger.Info("Info: Situations: Situation Name - " + newSituation.Name + " Situation Type - " + newSituation.Type + " SourceDeviceId - " + newSituation.SourceDeviceId + " Severity - " + newSituation.Severity + " AckNeeded - " + newSituation.IsAckNeeded.ToString() + " Notify - " + newSituation.ShouldNotify.ToString() + " AudibleLoopDelay - " + newSituation.AudibleLoopDelay + " AudiblePlayCount - " + newSituation.AudiblePlayCount + " AutoAcknowledge - " + newSituation.AutoAcknowledge + " SnoozeIntervals - " + newSituation.SnoozeIntervals + " AudibleNotify - " + newSituation.ShouldAudiblyNotify.ToString() + " ExpandBanner - " + newSituation.ShouldExpandBanner.ToString() + " Log - " + newSituation.ShouldLog.ToString(), null);
                        AppLogger.Error("Error: Failed to create Situations in VideoXpert.", null);
                        MessageBox.Show("Failed to create Situations in VideoXpert.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        // Returning false stops Save before EventMap.xml is rewritten or the
                        // service restarted.
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error("Exception: " + ex.Message, null);
                return false;
            }

            // An empty dictionary also returns true, though Save checks _isEmptyValue before
            // getting here.
            return true;
        }

        /// <summary>
        /// Method for exporting event maps to xml
        /// </summary>
        private void ExportToXML()
        {
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            try
            {
                // This is the file ReadSavedEvents loads at start-up, so what is written here
                // becomes the next session's saved rows.
                string xmlPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), "EventMap.xml");
                AppLogger.Info("Info: Write XmlPath: " + xmlPath, null);
                if (File.Exists(xmlPath))
                {
                    // The old file is deleted first, so a failure while writing leaves no file or
                    // only part of one.
                    File.Delete(xmlPath);
                }

                var xmlTextWriter = new XmlTextWriter(xmlPath, Encoding.UTF8);
                xmlTextWriter.WriteStartDocument(true);
                xmlTextWriter.Formatting = Formatting.Indented;
                xmlTextWriter.Indentation = 2;
                xmlTextWriter.WriteStartElement("EventMap");
                if (this._xmlMappedInfoDictionary.Count > 0)
                {
                    foreach (KeyValuePair<string, EventModel> item in this._xmlMappedInfoDictionary)
                    {
                        string szsnoozeIntervals = "{ }";

                        // With no intervals the attribute is "{ }", which ReadSavedEvents reads as
                        // one part and replaces with its defaults.
                        if (item.Value.PropertyList != null && item.Value.PropertyList.SnoozeIntervals != null && item.Value.PropertyList.SnoozeIntervals.Count > 0)
                        {
                            // Written in the same braced form the reader expects, e.g.
                            // "{60,300,600}"; only the first three values are kept.
                            szsnoozeIntervals = "{" + item.Value.PropertyList.SnoozeIntervals[0].ToString() + "," +
                                        item.Value.PropertyList.SnoozeIntervals[1].ToString() + "," +
                                        item.Value.PropertyList.SnoozeIntervals[2].ToString() + "}";
                        }

                        xmlTextWriter.WriteStartElement("Event");
                        // The key is the external event Id, which ReadSavedEvents uses to pair the
                        // saved row with its external event.
                        xmlTextWriter.WriteAttributeString("Id", item.Key);
                        xmlTextWriter.WriteAttributeString("ExternalEvent", item.Value.ExternalEvent);
                        // The full prefixed type is stored; ReadSavedEvents strips the prefix by
                        // length when reading it back.
                        xmlTextWriter.WriteAttributeString("MappedEventType", item.Value.MappedEventType);
                        xmlTextWriter.WriteAttributeString("MappedEventName", item.Value.MappedEventName);
                        xmlTextWriter.WriteAttributeString("SourceDeviceId", item.Value.SourceDeviceId);
                        // This is the severity before the 11 − x reversal that CreateSituation
                        // does for the SDK.
                        xmlTextWriter.WriteAttributeString("Severity", item.Value.Severity.ToString());
                        // bool.ToString writes "True" or "False", which the reader compares with
                        // "True".
                        xmlTextWriter.WriteAttributeString("AckNeeded", item.Value.AckNeeded.ToString());
                        xmlTextWriter.WriteAttributeString("Notify", item.Value.Notify.ToString());
                        xmlTextWriter.WriteAttributeString("AudibleLoopDelay", item.Value.PropertyList.AudibleLoopDelay.ToString());
                        xmlTextWriter.WriteAttributeString("AudiblePlayCount", item.Value.PropertyList.AudiblePlayCount.ToString());
                        xmlTextWriter.WriteAttributeString("AutoAcknowledge", item.Value.PropertyList.AutoAcknowledge.ToString());
                        xmlTextWriter.WriteAttributeString("SnoozeIntervals", szsnoozeIntervals);
                        xmlTextWriter.WriteAttributeString("AudibleNotify", item.Value.PropertyList.AudibleNotify.ToString());
                        xmlTextWriter.WriteAttributeString("ExpandBanner", item.Value.PropertyList.ExpandBanner.ToString());
                        xmlTextWriter.WriteAttributeString("Log", item.Value.PropertyList.Log.ToString());
                        xmlTextWriter.WriteEndElement();
                    }
                }
                else
                {
                    AppLogger.Info("Info: Nothing to save from xmlMappedInfodictionary", null);
                }

                // An empty dictionary still gives a valid file with an empty EventMap root.
                xmlTextWriter.WriteEndDocument();
                // Close flushes and releases the file; an exception before it skips this, and the
                // writer is not closed.
                xmlTextWriter.Close();
                AppLogger.Info("Info: XML File created in path : " + xmlPath, null);
            }
            catch (Exception ex)
            {
                AppLogger.Error("Exception: " + ex.Message, null);
            }
        }

        /// <summary>
        /// On Connect button click event handler
        /// </summary>
        /// <param name="sender">Sender used to report the event</param>
        /// <param name="e">Event argument</param>
        private void OnConnectButtonClick(object sender, RoutedEventArgs e)
        {
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            try
            {
                // Validate shows its own error box, so only a log line is added here when it
                // fails.
                if (Validate())
                {
                    this._ipAddress = this.txtIpAddress.Text;
                    this._userName = this.txtUserName.Text;
                    this._password = this.txtPassword.Password;
                    // Non-numeric port text throws FormatException, which the catch reports as bad
                    // credentials and clears the form.
                    this._port = Convert.ToInt32(this.txtPort.Text);

                    // ConnectSystem reads the fields just set, so they must be assigned before
                    // this call.
                    if (ConnectSystem() == Value.VxSuccess)
                    {
                        this._isConnected = true;
                        btnSave.IsEnabled = true;
                        AppLogger.Info("Info: VideoXpert system connected. IPAddress: " + this._ipAddress, null);
                        MessageBox.Show("VideoXpert system connected. IPAddress: " + this._ipAddress, "Info", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    else
                    {
                        this._isConnected = false;
                        btnSave.IsEnabled = false;
                        // The failed session is disposed; _vxSystem still refers to that object
                        // afterwards.
                        _vxSystem.Dispose();
                        AppLogger.Error("Error: Error connecting in: IPAddress: " + this._ipAddress, null);
                        MessageBox.Show("Invalid/Incorrect Credentials.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        // All boxes are cleared and the port reset to its default, so the user
                        // types the details again.
                        ClearContents();
                    }
                }
                else
                {
                    AppLogger.Error("Error: Incorrect credentials", null);
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error("Exception: " + ex.Message, null);
                MessageBox.Show("Invalid/Incorrect Credentials.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                // Save is disabled on any exception, but _isConnected keeps its earlier value.
                btnSave.IsEnabled = false;
                ClearContents();
            }
        }

        /// <summary>
        /// Method for updating serverconfg.xml
        /// </summary>
        private void UpdateServerConfigXML()
        {
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            try
            {
                // The same path ReadSavedServerConfig reads at start-up.
                string xmlPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), "ServerConfig.xml");
                AppLogger.Info("Info: Update XmlPath: " + xmlPath, null);

                UpdateServerConfig(xmlPath);
            }
            catch (Exception ex)
            {
                AppLogger.Error("Exception: " + ex.Message, null);
            }
        }

        /// <summary>
        /// Method for updating server config xml
        /// </summary>
        /// <param name="xmlPath">path for serverconfi.xml</param>
        private void UpdateServerConfig(string xmlPath)
        {
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            try
            {
                // XmlTextWriter creates or truncates the file, so the old contents are replaced
                // entirely; an exception before Close leaves the writer open.
                var xmlTextWriter = new XmlTextWriter(xmlPath, Encoding.UTF8);

                xmlTextWriter.WriteStartDocument(true);
                xmlTextWriter.Formatting = Formatting.Indented;
                xmlTextWriter.Indentation = 2;
                xmlTextWriter.WriteStartElement("ServerConfig");
                // Only IP address, user name and port are stored; the password is never written
                // and must be typed on each connect.
                xmlTextWriter.WriteElementString("IpAddress", this._ipAddress);
                xmlTextWriter.WriteElementString("Username", this._userName);
                // Port is stored as text and read back with int.Parse.
                xmlTextWriter.WriteElementString("Port", this._port.ToString());
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndDocument();

                xmlTextWriter.Close();
                AppLogger.Info("Info: XML values updated in path : " + xmlPath, null);
                AppLogger.Info("Info: ServerConfig xmldata: <ServerConfig> IpAddress=" + this._ipAddress +
                                              ",Username= " + this._userName +
                                              ", Port=" + this._port + " </ServerConfig>", null);
            }
            catch (Exception ex)
            {
                AppLogger.Error("Exception: " + ex.Message, null);
            }
        }

        /// <summary>
        /// Method for encoding plain text password to Base64
        /// </summary>
        /// <param name="password">plain text password</param>
        /// <returns>Base64 encoding text for incoming string</returns>
        public static string Base64Encode(string password)
        {
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            try
            {
                // Text goes to UTF-8 bytes and then to Base64, e.g. "ab" gives "YWI="; a null
                // argument throws, and the catch returns an empty string.
                var plainTextBytes = Encoding.UTF8.GetBytes(password);
                return Convert.ToBase64String(plainTextBytes);
            }
            catch (Exception ex)
            {
                AppLogger.Error("Exception: " + ex.Message, null);
                return string.Empty;
            }
        }

        /// <summary>
        /// Method for clearing ui content on invalide credentials
        /// </summary>
        private void ClearContents()
        {
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            // The password box is cleared as well, so a retry needs every value typed again.
            this.txtIpAddress.Text = string.Empty;
            this.txtUserName.Text = string.Empty;
            this.txtPassword.Password = string.Empty;
            // Port goes back to the default, matching OnWindowLoaded when no port was saved.
            this.txtPort.Text = UtilConstants.Port;
        }

        /// <summary>
        /// Method for establish mapping to the VideoXpert system
        /// </summary>
        /// <returns>returns VxSuccess on success or an error value on failure</returns>
        private Value ConnectSystem()
        {
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            try
            {
                Value result = Value.VxSuccess;
                // A new VXSystem is made on each connect from the IP address and port already
                // copied from the text boxes.
                this._vxSystem = new VxSdkNet.VXSystem(this._ipAddress, this._port, true, "YOUR_VXSDK_LICENSE_KEY");

                // A constructor never yields null, so the else branch is reached only if that
                // changes; failures here show up as exceptions.
                if (this._vxSystem != null)
                {
                    var val = this._vxSystem.Login(_userName, _password);
                    // A non-admin login is accepted like a full one; any other result ends the
                    // attempt.
                    if (val != Value.VxSuccess && val != Value.VxSuccessNotAdmin)
                    {
                        AppLogger.Error("Error: Logging in: " + val, null);
                        // Any login failure is reported as this one non-success value; the caller
                        // checks only for VxSuccess.
                        result = Value.VxErrorWrongSizePassed;
                        return result;
                    }
                }
                else
                {
                    AppLogger.Error("Error: Connecting system.", null);
                    result = Value.VxErrorCannotConnectToService;
                    return result;
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error("Exception: " + ex.Message, null);
                // An exception from the constructor or Login becomes a plain failure value, so the
                // caller shows its credentials error instead of reaching its catch.
                return Value.VxErrorFailure;
            }

            return Value.VxSuccess;
        }

        /// <summary>
        /// Method for validating input credentials;
        /// </summary>
        /// <returns>returns true for valid credentials or returns false for invalid credentials</returns>
        private bool Validate()
        {
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            // Only emptiness is checked; the port is not checked to be numeric, so the conversion
            // in OnConnectButtonClick can still throw.
            if (string.IsNullOrEmpty(this.txtIpAddress.Text) || string.IsNullOrEmpty(this.txtUserName.Text) || string.IsNullOrEmpty(this.txtPassword.Password) || string.IsNullOrEmpty(this.txtPort.Text))
            {
                AppLogger.Error("Error: Invalid/Incorrect Credentials.", null);
                MessageBox.Show("Invalid/Incorrect Credentials.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// On Cancel button click event handler
        /// </summary>
        /// <param name="sender">Sender used to report the event</param>
        /// <param name="e">Event argument</param>
        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            try
            {
                // Yes ends the process at once through Environment.Exit with code 0; No leaves the
                // window open.
                var result = MessageBox.Show("Are you sure you want to cancel?", "Info", MessageBoxButton.YesNo, MessageBoxImage.Question);

                if (result == MessageBoxResult.Yes)
                {
                    Environment.Exit(0);
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error("Exception: " + ex.Message, null);
            }
        }

        /// <summary>
        /// On properties button click event handler
        /// </summary>
        /// <param name="sender">Sender used to report the event</param>
        /// <param name="e">Event argument</param>
        private void OnPropertiesButtonClick(object sender, RoutedEventArgs e)
        {
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            try
            {
                // With no row selected the cast gives null, and the log line below throws
                // NullReferenceException, which the catch logs, so no dialog opens.
                var situation = (EventBind)this.dtgEvent.SelectedItem;
                AddSituationProperties addSituationProperties = new AddSituationProperties();
                AppLogger.Info("binding to situation name" + situation.SituationName, null);
                // Throws if the row's PropertyList is null, as for a row that was never saved; the
                // catch then logs it and no dialog opens.
                AppLogger.Info("binding to sooze count = " + situation.PropertyList.SnoozeIntervals.Count.ToString(), null);
                // The dialog gets the row's own properties object, the same one
                // FillXmlMappedInfoDict copies from on save.
                addSituationProperties.SituationProperty = situation.PropertyList;
                bool? dialogResult = addSituationProperties.ShowDialog();
                // Only a result other than true reaches this branch; it replaces the dialog's
                // property with a new object after the dialog has closed, and the row keeps its
                // own PropertyList.
                if (dialogResult != true)
                {
                    AppLogger.Info("Adding new situation.", null);
                    addSituationProperties.SituationProperty = new SituationProperties();
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error("Exception: " + ex.Message, null);
            }
        }

        /// <summary>
        /// On window closing event handler
        /// </summary>
        /// <param name="sender">Sender used to report the event</param>
        /// <param name="e">Event argument</param>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            AppLogger.Info("Info: Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            try
            {
                // Asks every time the window closes, including when another handler has already
                // started closing it.
                var result = MessageBox.Show("Are you sure you want to exit?", "Info", MessageBoxButton.YesNo, MessageBoxImage.Question);

                if (result == MessageBoxResult.Yes)
                {
                    // Yes lets the window close.
                    e.Cancel = false;
                }
                else
                {
                    // No sets Cancel, which keeps the window open.
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                // If an exception occurs, Cancel keeps its incoming value, so the close goes ahead
                // unless something else cancelled it.
                AppLogger.Error("OnWindowClosing Exception: " + ex.Message, null);
            }
        }
    }
}
