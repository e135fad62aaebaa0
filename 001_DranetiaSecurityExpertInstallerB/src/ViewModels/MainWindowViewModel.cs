using System;
using System.ComponentModel;
using System.Reflection;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;
using Dranetia.SecurityExpert.Installer.BootstrapperUI.Enums;
using Dranetia.SecurityExpert.Installer.BootstrapperUI.Views;

namespace Dranetia.SecurityExpert.Installer.BootstrapperUI.ViewModels
{
    /// <summary>
    /// Model of the main window: the page shown, the run's shared state, and the steps that Burn
    /// takes (detect, plan, apply). Each page view model is made once, when first needed, so that
    /// only the install page or the maintenance page answers Burn's plan completion.
    /// </summary>
    public class MainWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Under HKCU; CheckForPreviousInstallations reads its Version value.
        /// </summary>
        private const string RegistryKeyPath = "Software\\Dranetia\\SecurityExpertVideoIntegration";

        #region Construction

        public MainWindowViewModel(BootstrapperApplicationModel model)
        {
            Model = model;
            ProgressViewModel = new ProgressViewModel(this);
            Model.Bootstrapper.DetectBegin += DetectBegin;
            Model.Bootstrapper.DetectComplete += DetectComplete;
            Model.Bootstrapper.ApplyComplete += ApplyComplete;
        }

        #endregion

        #region Public Properties

        public event PropertyChangedEventHandler PropertyChanged;

        public BootstrapperApplicationModel Model { get; private set; }

        public object CurrentView
        {
            get { return _currentView; }
            set
            {
                _currentView = value;
                OnPropertyChanged("CurrentView");
            }
        }

        /// <summary>
        /// The welcome banner shows until the licence page is left.
        /// </summary>
        public bool ShowIntroPage
        {
            get { return _showIntroPage; }
            set
            {
                _showIntroPage = value;
                OnPropertyChanged("ShowIntroPage");
            }
        }

        /// <summary>
        /// A cancel stops the run at once, unless an apply is running: then the progress events
        /// cancel the apply, and the finish page shows the outcome.
        /// </summary>
        public bool Canceled
        {
            get { return _canceled; }
            set
            {
                _canceled = value;
                if (value && !_applying)
                {
                    Model.Bootstrapper.Dispatcher.InvokeShutdown();
                }
            }
        }

        /// <summary>
        /// Set before an uninstall is planned: the port of the server page is then not handed on.
        /// </summary>
        public bool IsUninstall { get; set; }

        /// <summary>
        /// The port from the server page, handed to Burn as the variable Port before planning. It
        /// starts at the page's own default.
        /// </summary>
        public int Port { get; set; } = 60001;

        public InstallationMode InstallationMode
        {
            get { return _installationMode; }
            set
            {
                _installationMode = value;
                OnPropertyChanged("InstallationMode");
            }
        }

        public BurnInstallationState BurnInstallationState
        {
            get { return _burnInstallationState; }
            set
            {
                _burnInstallationState = value;
                OnPropertyChanged("BurnInstallationState");
            }
        }

        public InstallerHomeViewModel InstallerHomeViewModel
        {
            get { return _installerHomeViewModel ?? (_installerHomeViewModel = new InstallerHomeViewModel(this)); }
        }

        public PortAccessViewModel PortAccessViewModel
        {
            get { return _portAccessViewModel ?? (_portAccessViewModel = new PortAccessViewModel(this)); }
        }

        public MaintenanceWelcomeViewModel MaintenanceWelcomeViewModel
        {
            get { return _maintenanceWelcomeViewModel ?? (_maintenanceWelcomeViewModel = new MaintenanceWelcomeViewModel(this)); }
        }

        public ProgressViewModel ProgressViewModel { get; private set; }

        public FinishViewModel FinishViewModel
        {
            get { return _finishViewModel ?? (_finishViewModel = new FinishViewModel(this)); }
        }

        #endregion

        #region Public Methods

        public void PlanAction(LaunchAction action)
        {
            if (!IsUninstall)
            {
                Model.Bootstrapper.Engine.NumericVariables["Port"] = Port;
            }
            Model.Bootstrapper.Engine.Plan(action);
        }

        public void ApplyAction()
        {
            _applying = true;
            Model.Bootstrapper.Engine.Apply(Model.Bootstrapper.WindowHandle);
        }

        /// <summary>
        /// Records the installed version for CheckForPreviousInstallations.
        /// </summary>
        public void CreateRegistryKey()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryKeyPath))
            {
                key.SetValue("Version", Assembly.GetExecutingAssembly().GetName().Version.ToString());
            }
        }

        public void DeleteRegistryKey()
        {
            Registry.CurrentUser.DeleteSubKeyTree(RegistryKeyPath, false);
        }

        #endregion

        #region Private Event Handlers

        private void DetectBegin(object sender, DetectBeginEventArgs e)
        {
            BurnInstallationState = e.Installed ? BurnInstallationState.Present : BurnInstallationState.Absent;
        }

        private void DetectComplete(object sender, DetectCompleteEventArgs e)
        {
            if (Model.Upgrade)
            {
                // Nothing waits for a click. The maintenance model, made here, answers the plan
                // completion.
                _maintenanceWelcomeViewModel = MaintenanceWelcomeViewModel;
                IsUninstall = Model.Bootstrapper.Command.Action == LaunchAction.Uninstall;
                PlanAction(Model.Bootstrapper.Command.Action);
                return;
            }

            bool present = BurnInstallationState == BurnInstallationState.Present;
            Model.Bootstrapper.Dispatcher.Invoke((Action)(() =>
            {
                if (present)
                {
                    CurrentView = new MaintenanceWelcomeView(MaintenanceWelcomeViewModel);
                }
                else
                {
                    CurrentView = new InstallerHomeView(InstallerHomeViewModel);
                }
            }));
        }

        private void ApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            _applying = false;
            bool succeeded = e.Status >= 0 && !Canceled;
            if (succeeded && InstallationMode == InstallationMode.Install)
            {
                succeeded = PortAccessViewModel.SaveConfiguration();
            }
            if (e.Status < 0 && !Model.ErrorHandled)
            {
                Model.Bootstrapper.Engine.Log(LogLevel.Error, "Security Expert Video Integration setup failed: 0x" + e.Status.ToString("X8"));
            }
            if (!succeeded)
            {
                InstallationMode = InstallationMode.Cancel;
            }

            if (Model.Upgrade)
            {
                Model.Bootstrapper.Dispatcher.InvokeShutdown();
                return;
            }
            Model.Bootstrapper.Dispatcher.Invoke((Action)(() =>
            {
                CurrentView = new FinishView(FinishViewModel);
            }));
        }

        #endregion

        #region Private Methods

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Private Member Variables

        private object _currentView;
        private bool _showIntroPage = true;
        private bool _canceled;
        private bool _applying;
        private InstallationMode _installationMode;
        private BurnInstallationState _burnInstallationState;
        private InstallerHomeViewModel _installerHomeViewModel;
        private PortAccessViewModel _portAccessViewModel;
        private MaintenanceWelcomeViewModel _maintenanceWelcomeViewModel;
        private FinishViewModel _finishViewModel;

        #endregion
    }
}
