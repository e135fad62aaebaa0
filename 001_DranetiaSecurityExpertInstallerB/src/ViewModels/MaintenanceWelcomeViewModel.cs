/*
 * Backs the page shown when the bundle is already installed, with repair, uninstall and cancel
 * choices. Repair and uninstall are enabled only while the main view model's BurnInstallationState
 * is Present. When that state changes, the page re-announces Title, RepairEnabled and
 * UninstallEnabled so bindings query the commands again. Choosing an action records the mode and
 * asks the main view model to plan it. On Burn's PlanComplete this class shuts down if Canceled is
 * set; otherwise it shows the progress view, unless the model reports an upgrade, and applies the
 * action. A Burn error marks the error as handled and sets Canceled.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Dranetia.SecurityExpert.Installer.BootstrapperUI.Enums;
using Dranetia.SecurityExpert.Installer.BootstrapperUI.Utilities;
using Dranetia.SecurityExpert.Installer.BootstrapperUI.Views;

namespace Dranetia.SecurityExpert.Installer.BootstrapperUI.ViewModels
{
    public class MaintenanceWelcomeViewModel : ViewModelBase
    {
        #region Construction

        /// <summary>
        /// Attaches to both the main view model and Burn events. Nothing in this class detaches
        /// them.
        /// </summary>
        public MaintenanceWelcomeViewModel(MainWindowViewModel mainViewModel)
            : base(mainViewModel)
        {
            MainWindowViewModel.PropertyChanged += OnMainWindowViewModelPropertyChanged;
            InitializeEvents();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Computed on each read from the command's CanExecute, so a binding sees a new value only
        /// after PropertyChanged is raised for this name.
        /// </summary>
        public bool RepairEnabled
        {
            get { return RepairCommand.CanExecute(this); }
        }

        public bool UninstallEnabled
        {
            get { return UninstallCommand.CanExecute(this); }
        }

        #endregion

        #region Commands

        public ICommand RepairCommand
        {
            get
            {
                if (_repairCommand == null)
                {
                    _repairCommand = new RelayCommand
                    (
                        // Callback method executed on command
                        param =>
                        {
                            // Track install mode - used at change installation page for title
                            InstallationMode = InstallationMode.Repair;

                            // Proceed with the repair installation
                            MainWindowViewModel.PlanAction(LaunchAction.Repair);
                        },

                        // Callback method executed on CanExecute
                        param => { return (BurnInstallationState == BurnInstallationState.Present); }
                    );
                }

                return _repairCommand;
            }
        }

        public ICommand UninstallCommand
        {
            get
            {
                if (_uninstallCommand == null)
                {
                    _uninstallCommand = new RelayCommand
                    (
                        // Callback method executed on command
                        param =>
                        {
                            // Track install mode - used at change installation page for title
                            InstallationMode = InstallationMode.Uninstall;
                            MainWindowViewModel.IsUninstall = true;
                            // Proceed with the uninstallation
                           MainWindowViewModel.PlanAction(LaunchAction.Uninstall);
                        },

                        // Callback method executed on CanExecute
                        param => { return (BurnInstallationState == BurnInstallationState.Present); }
                    );
                }

                return _uninstallCommand;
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
                            // ExecuteError takes the same lock, so an error callback waits while
                            // this call is in progress.
                            lock (this)
                            {
                                MessageBoxModel mm = new MessageBoxModel();
                                mm.ShowCustomMessage("Are you sure you want to cancel?", "Yes", false, "Security Expert Video Integration", 300, "No", CheckCancel);
                            }
                        },

                        // canexecute
                        param => { return true; }

                    );
                }

               return _cancelCommand;
            }
        }
        /// <summary>
        /// Ignores its string argument and only sets the main view model's Canceled flag.
        /// </summary>
        private void CheckCancel(string obj)
        {
            MainWindowViewModel.Canceled = true;
        }
        #endregion

        #region Private Event Handlers

        private void OnMainWindowViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only BurnInstallationState matters here, because the CanExecute of both commands
            // reads it.
            if (e.PropertyName == "BurnInstallationState")
            {
                OnPropertyChanged("Title");
                OnPropertyChanged("RepairEnabled");
                OnPropertyChanged("UninstallEnabled");
            }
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
            // Canceled may have been set by the cancel dialog or by ExecuteError. Either way
            // nothing is applied, and the Burn dispatcher is shut down.
            if (MainWindowViewModel.Canceled)
            {
                Bootstrapper.Dispatcher.InvokeShutdown();
                return;
            }

            // During an upgrade the current view stays as it is, but ApplyAction below still runs.
            if (!Model.Upgrade)
            {
                // Display the progress page
                // you need to use the main model's bootstrapper dispatcher since the UI objects are owned by them
                Model.Bootstrapper.Dispatcher.BeginInvoke((Action)(() =>
                {
                    MainWindowViewModel.CurrentView = new ProgressView(MainWindowViewModel.ProgressViewModel);
                }));
            }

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

        #region Private Member Variables

        private ICommand _repairCommand;
        private ICommand _uninstallCommand;
        private ICommand _cancelCommand;
        #endregion
    }
}
