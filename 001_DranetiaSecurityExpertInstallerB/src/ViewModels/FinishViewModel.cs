/*
 * Runs the last page of the setup wizard. It fills Title and Subtitle from string resources
 * according to the installation mode, and rebuilds them whenever the main view model reports an
 * InstallationMode change. Its close command first asks the Burn dispatcher to shut down, then
 * does that mode's finishing work in the same handler. After an install it creates the registry
 * key through the main view model. After an uninstall it deletes the program folder, the log
 * folder under common application data and the registry key. Failures in that work are logged at
 * verbose level and are not shown to the user.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Dranetia.SecurityExpert.Installer.BootstrapperUI.Enums;
using Dranetia.SecurityExpert.Installer.BootstrapperUI.Properties;
using System.IO;
using Microsoft.Win32;

namespace Dranetia.SecurityExpert.Installer.BootstrapperUI.ViewModels
{
    public class FinishViewModel : ViewModelBase
    {
        #region Construction

        /// <summary>
        /// The strings are built once here from the mode already set, then again on each later mode
        /// change. The subscription keeps this instance reachable from the main view model, and
        /// nothing in this class detaches it.
        /// </summary>
        public FinishViewModel(MainWindowViewModel mainViewModel)
            : base(mainViewModel)
        {
            BuildStrings();
            MainWindowViewModel.PropertyChanged += OnMainWindowViewModelPropertyChanged;
        }

        #endregion

        #region Public Properties

        public string Title
        {
            get { return _title; }
            set
            {
                // PropertyChanged is raised only when the text actually changes, so rebuilding the
                // same strings after a repeated mode notice does not refresh bindings.
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        public string Subtitle
        {
            get { return _subtitle; }
            set
            {
                if (_subtitle != value)
                {
                    _subtitle = value;
                    OnPropertyChanged("Subtitle");
                }
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                // The command is created on first read and reused, so every binding shares one
                // instance.
                if (_closeCommand == null)
                {
                    _closeCommand = new RelayCommand
                    (
                        // Callback method executed when ok is processed
                        param =>
                        {
                            // Shuts down the application
                            Model.Bootstrapper.Dispatcher.InvokeShutdown();

                            // Repair, Cancel and any other mode do nothing here beyond the
                            // shutdown request above.
                            if (InstallationMode == InstallationMode.Install)
                            {
                                try
                                {
                                    MainWindowViewModel.CreateRegistryKey();
                                }
                                catch (Exception ex)
                                {
                                    Engine.Log(LogLevel.Verbose,ex.Message);

                                }
                            }
                            else
                            {
                                if (InstallationMode == InstallationMode.Uninstall)
                                {
                                    try
                                    {
                                        // The three steps run in order inside one try. If the
                                        // folder delete throws, the log folder and the registry
                                        // key stay in place, and the failure is only logged.
                                        DeleteInstallationFolder();
                                        DeleteLogs();
                                        MainWindowViewModel.DeleteRegistryKey();
                                    }
                                    catch (Exception ex)
                                    {
                                        Engine.Log(LogLevel.Verbose, "Security Expert Video Integration Deleting Security Expert video Integration Folder from ProgramFiles ");
                                        Engine.Log(LogLevel.Verbose, ex.Message);
                                    }
                                }
                            }                           

                        },

                        // Callback method executed on CanExecute
                        param => { return true; }
                    );
                }

                return _closeCommand;
            }
        }

        /// <summary>
        /// Deletes the InstallationFolder Files after uninstallation
        /// </summary>
        void DeleteInstallationFolder()
        {
            // Removes this folder under Program Files (x86), or Program Files on a 32-bit system,
            // with everything under it. A missing folder is skipped without error.
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Dranetia\\Security Expert Integration");
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }
        /// <summary>
        /// Deletes the log files after uninstallation
        /// </summary>
        void DeleteLogs()
        {
            // Follows the same pattern as DeleteInstallationFolder, for a folder under common
            // application data. The delete is recursive, and a missing folder is skipped.
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Dranetia\\SecurityExpertIntegration");
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Maps the mode to the page texts. The three completion cases pass a fixed product name
        /// string as argument {0} of their thank-you resource. Cancel and any unlisted mode leave
        /// Subtitle empty. For example, Uninstall gives Title = strUninstallComplete and Subtitle =
        /// strUninstallThankyou with the name filled in.
        /// </summary>
        private void BuildStrings()
        {
            switch (InstallationMode)
            {
                    // install Complete
                case InstallationMode.Install:
                    Title = Resources.strInstallComplete;
                    Subtitle = string.Format(Resources.strInstallThankyou,"Security Expert Video Integration");
                    break;

                    // uninstall Complete
                case InstallationMode.Uninstall:
                    Title = Resources.strUninstallComplete;
                    Subtitle = string.Format(Resources.strUninstallThankyou,"Security Expert Video Integration");
                    break;

                    // repair complete
                case InstallationMode.Repair:
                    Title = Resources.strRepairComplete;
                    Subtitle = string.Format(Resources.strRepairThankyou, "Security Expert Video Integration");
                    break;

                    // action cancelled
                case InstallationMode.Cancel:
                    Title = Resources.strActionCanceled;
                    Subtitle = "";
                    break;

                default:
                    Title = Resources.strInstallationStateUnknown;
                    Subtitle = "";
                    break;
            }
        }

        #endregion

        #region Private Event Handlers

        private void OnMainWindowViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property names on the main view model are ignored, so only a mode change
            // rebuilds the texts.
            if (e.PropertyName == "InstallationMode")
            {
                BuildStrings();
            }
        }

        #endregion

        #region Private Member Variables

        private string _title;
        private string _subtitle;
        private ICommand _closeCommand;

        #endregion
    }
}
