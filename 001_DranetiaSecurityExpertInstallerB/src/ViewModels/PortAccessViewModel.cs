/*
 * Backs the page that collects the server IP address, login, password, site name and port before a
 * fresh install. The install command is enabled only when the IP address is four dot-separated
 * byte values and the login and site name are not blank. Running it compares the version stored in
 * the current user's registry with this assembly's version, and stops after a message if the
 * stored one is higher. Otherwise it sets the Install mode and asks the main view model to plan
 * it. On PlanComplete it shuts down if canceled, or else shows the progress view and applies the
 * action. SaveConfiguration writes the entered values into the installed service's config file,
 * and Dispose detaches the Burn handlers.
 */
using System;
using System.Windows.Input;
using System.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Dranetia.SecurityExpert.Installer.BootstrapperUI.Utilities;
using Dranetia.SecurityExpert.Installer.BootstrapperUI.Enums;
using Dranetia.SecurityExpert.Installer.BootstrapperUI.Views;
using Microsoft.Win32;
using System.Reflection;
using System.Net;
using System.Configuration;
using System.IO;
using ErrorEventArgs = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs;
namespace Dranetia.SecurityExpert.Installer.BootstrapperUI.ViewModels
{
    public class PortAccessViewModel : ViewModelBase, System.IDisposable
    {
        /// <summary>
        /// Path of the installed service's config, under Program Files (x86), or Program Files on a
        /// 32-bit system. SaveConfiguration and SaveEndpointAddress edit it in place, so it must
        /// already exist when they run.
        /// </summary>
        private static readonly string _serviceAppConfigFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Dranetia\\Security Expert Integration\\DranetiaVideoComponent.exe.config");
        /// <summary>
        /// The // steps match an endpoint element at any depth under a client element, anywhere
        /// under system.serviceModel. SelectSingleNode takes the first match in document order.
        /// </summary>
        private const string _nodePath = "//system.serviceModel//client//endpoint";
        private const string _endPointAddressBegining = "http://";
        private const string _endPointAddressService = ":8030/SecurityExpertSOAPService/Service.svc";
        #region Construction

        /// <summary>
        /// Attaches to Burn's PlanComplete and Error events. Dispose is the only place they are
        /// detached.
        /// </summary>
        public PortAccessViewModel(MainWindowViewModel mainViewModel)
            : base(mainViewModel)
        {
            InitializeEvents();

        }

        #endregion

        #region Public Properties
        public string Port
        {
            get { return _port; }
            set
            {
                _port = value;
                // Convert.ToInt32 gives 0 for null and throws FormatException for non-numeric
                // text. Because the field is assigned first, a throw here leaves _port changed
                // with no PropertyChanged raised.
                MainWindowViewModel.Port = Convert.ToInt32(value);
                OnPropertyChanged("Port");
            }

        }
        public string LoginUser
        {
            get { return _loginUser; }
            set
            {
                _loginUser = value;
                OnPropertyChanged("LoginUser");
            }

        }
        /// <summary>
        /// The view fills this from its PasswordBox on each change rather than through a binding.
        /// SaveConfiguration writes it as is into appSettings.
        /// </summary>
        public string LoginPassword
        {
            get { return _loginPassword; }
            set
            {
                _loginPassword = value;
                OnPropertyChanged("LoginPassword");
            }

        }
        public string IPAddress
        {
            get { return _iPAddress; }
            set
            {
                _iPAddress = value;
                OnPropertyChanged("IPAddress");
            }
        }

        public string SiteName
        {
            get { return siteName; }
            set
            {
                siteName = value;
                OnPropertyChanged("SiteName");
            }
        }

        private bool ValidateIPAddress(string ip)
        {
            byte tempForParsing;
            if(string.IsNullOrWhiteSpace(ip))
            {
                return false;
            }
            var ipAddresses = ip.Split('.');
            if (ipAddresses.Length != 4)
            {
                return false;
            }
            // All stops at the first part that fails to parse. The parsed value is discarded,
            // because only success matters.
            return ipAddresses.All(r => byte.TryParse(r, out tempForParsing));
        }


        #endregion
        #region Commands

        public ICommand InstallCommand
        {
            get
            {
                if (_beginInstallationCommand == null)
                {
                    _beginInstallationCommand = new RelayCommand
                    (
                        // execute
                        param =>
                        {
                            try
                            {
                                // The version check runs before the mode is set, and a higher
                                // installed version ends the command there. Any exception from
                                // it or from planning is only logged.
                                if (CheckForPreviousInstallations())
                                {
                                    return;
                                }
                                InstallationMode = InstallationMode.Install;
                                MainWindowViewModel.PlanAction(LaunchAction.Install);
                            }
                            catch (Exception ex)
                            {
                                // Any exception from the version check or from planning ends up
                                // here, is logged, and leaves the page as it is.
                                Bootstrapper.Engine.Log(LogLevel.Verbose, "Installer version is not available in registry{}"+ex.ToString());
                            }
                        },

                        // canexecute
                        param => { 
                            // Evaluated each time the command system asks. It reads the current
                            // field values, and Port plays no part in it.
                            return InstallStatus(); 
                        } 
                    );
                }

                return _beginInstallationCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new RelayCommand(

                        // execute

                        param =>
                        {
                            // ExecuteError locks the same instance, so an error callback waits
                            // while this call is in progress.
                            lock (this)
                            {
                                MessageBoxModel mm = new MessageBoxModel();
                                mm.ShowCustomMessage("Are you sure you want to cancel?", "Yes", false, "Security Expert Video Integration Setup", 300, "No", CheckCancel);
                            }
                        },

                        // canexecute
                        param => { return true; }

                    );
                }

                return _cancelCommand;
            }
        }

        public ICommand BackCommand
        {
            get
            {
                if (_backCommand == null)
                {
                    _backCommand = new RelayCommand
                    (
                        // Callback method executed on command
                        param =>
                        {
                            lock (this)
                            {
                                // Only the view is new. It wraps the main view model's
                                // InstallerHomeViewModel.
                                MainWindowViewModel.CurrentView = new InstallerHomeView(MainWindowViewModel.InstallerHomeViewModel);
                            }
                        },

                        // Callback method executed on CanExecute
                        param => { return true; }
                    );
                }

                return _backCommand;
            }
        }
        private bool InstallStatus()
        {
            // All three conditions must hold. The password and port are not checked here.
            if (ValidateIPAddress(IPAddress) && !string.IsNullOrWhiteSpace(LoginUser) && !string.IsNullOrWhiteSpace(SiteName))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Ignores its string argument and only sets the main view model's Canceled flag.
        /// </summary>
        private void CheckCancel(string obj)
        {
            MainWindowViewModel.Canceled = true;
        }
        private bool CheckForPreviousInstallations()
        {
            bool showmessage = false;
            // OpenSubKey returns null when the key does not exist, which skips the whole check and
            // leaves the result false.
            var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Dranetia\\SecurityExpertVideoIntegration", true);
            if (key != null)
            {
                // Convert.ToString turns a missing value (null) into an empty string, so the check
                // below skips it.
                var result = Convert.ToString(key.GetValue("Version"));
                if (!string.IsNullOrEmpty(result))
                {
                    var currentInstallerVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    string[] installedVersion = result.Split('.');
                    string[] currentversion = currentInstallerVersion.Split('.');
                    // The loop walks the installed version's parts, and each comparison is
                    // numeric, so 10 beats 9 even though "10" sorts before "9" as text. If every
                    // part ties, showmessage stays false.
                    for (int i = 0; i < installedVersion.Count(); i++)
                    {
                        if (Convert.ToInt32(installedVersion[i]) > Convert.ToInt32(currentversion[i]))
                        {
                            Engine.Log(LogLevel.Verbose, "Security Expert Video Integration Installed  version large ");
                            showmessage = true;
                            break;
                        }
                        else if (Convert.ToInt32(installedVersion[i]) < Convert.ToInt32(currentversion[i]))
                        {
                            Engine.Log(LogLevel.Verbose, "Security Expert Video Integration Current version large ");
                            showmessage = false;
                            break;
                        }
                        else
                        {
                            Engine.Log(LogLevel.Verbose, "Security Expert Video Integration same version ");
                        }

                    }
                    if (showmessage)
                    {
                        MessageBoxModel mm = new MessageBoxModel();
                        // Only an Exit choice is offered. A shutdown is requested right after the
                        // message call, and the caller plans no install.
                        mm.ShowCustomMessage("A higher version already installed.", "Exit", false, "Security Expert Video Integration", 300, null, CheckCancel);
                        this.Model.Bootstrapper.Dispatcher.InvokeShutdown();
                    }
                }
                // The key is closed after the comparison. When no key was found there is nothing
                // to close.
                key.Close();
            }
            return showmessage;
        }
        #endregion

        #region Private Methods

        private void InitializeEvents()
        {
            Bootstrapper.PlanComplete += PlanComplete;
            Bootstrapper.Error += ExecuteError;
        }

        private void PlanComplete(object sender, PlanCompleteEventArgs e)
        {
            // Canceled may come from the cancel dialog, the version message's callback or
            // ExecuteError. In each case nothing is applied, and the Burn dispatcher is shut down.
            if (MainWindowViewModel.Canceled)
            {
                Bootstrapper.Dispatcher.InvokeShutdown();
                return;
            }

            //// Display the progress page
            // you need to use the main model's bootstrapper dispatcher since the UI objects are owned by them
            Model.Bootstrapper.Dispatcher.BeginInvoke((Action)(() =>
            {
                MainWindowViewModel.CurrentView = new ProgressView(MainWindowViewModel.ProgressViewModel);
            }));
            
            

            // Complete the plan action
            MainWindowViewModel.ApplyAction();
        }

        private void ExecuteError(object sender, ErrorEventArgs e)
        {
            // Both flags are set under the same lock that CancelCommand's handler takes.
            lock (this)
            {
                // Errors were already handled by Burn
                Model.ErrorHandled = true;

                // Cancel further operation
                MainWindowViewModel.Canceled = true;
            }
        }

        #endregion  
        /// <summary>
        /// Writes the login, password and site name into appSettings, then the endpoint address.
        /// The three keys must already exist: a missing key yields null, and setting its Value
        /// throws. Any failure, the endpoint step's included, ends the method with false.
        /// </summary>
        public bool SaveConfiguration()
        {
            try
            {
                // Open App.Config of executable
                System.Configuration.Configuration config =
                    ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = _serviceAppConfigFile }, ConfigurationUserLevel.None);

                // Make the key/value modifications.
                config.AppSettings.Settings["ACSLogin"].Value =LoginUser;
                config.AppSettings.Settings["ACSPassword"].Value = LoginPassword;
                config.AppSettings.Settings["SiteName"].Value = SiteName;
                
                // Save the changes.
                config.Save();

                // Saving the IP address and port number in the config file
                SaveEndpointAddress(IPAddress);

            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        public void SaveEndpointAddress(string ipAddress)
        {
            // Loads the file that SaveConfiguration has just saved, so its appSettings changes are
            // read back and kept when this document is saved again.
            System.Xml.XmlDocument xmlConfigDocument = null;
            try
            {
                // Loading the configuration
                xmlConfigDocument = new System.Xml.XmlDocument();
                // With no resolver, loading the document resolves no external resources.
                xmlConfigDocument.XmlResolver = null;
                xmlConfigDocument.Load(_serviceAppConfigFile);

                System.Xml.XmlNode existingConfigNode = xmlConfigDocument.SelectSingleNode(_nodePath);
                // With no endpoint node the file is left unchanged. If the node has no address
                // attribute, the write throws and the catch below hands the failure on.
                if (existingConfigNode != null)
                {                    
                    // ipAddress is inserted exactly as given. The method itself checks nothing
                    // about it.
                    string endPointAddress = string.Format("{0}{1}{2}", _endPointAddressBegining, ipAddress, _endPointAddressService);
                    existingConfigNode.Attributes["address"].Value = endPointAddress;
                    xmlConfigDocument.Save(_serviceAppConfigFile);
                }
            }
            catch (Exception)
            {
                // Rethrows unchanged, so SaveConfiguration's catch turns any failure here into
                // false.
                throw;
            }
        }
        #region Private Member Variables

        private ICommand _beginInstallationCommand;
        private ICommand _backCommand;
        private ICommand _cancelCommand;
        private string _iPAddress;
        private string siteName;
        private string _loginUser;
        private string _loginPassword;
        /// <summary>
        /// This is the value shown at first. The main view model's Port changes only when the
        /// setter runs.
        /// </summary>
        private string _port="60001";
        #endregion
        /// <summary>
        /// Burn's events hold references to this instance, so until this runs, PlanComplete and
        /// Error keep reaching it.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// Only the disposing path does any work. This class has no finalizer, so isDisposing is
        /// false only if a subclass passes false.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                Bootstrapper.PlanComplete -= PlanComplete;
                Bootstrapper.Error -= ExecuteError;
            }
        }
    }

}
