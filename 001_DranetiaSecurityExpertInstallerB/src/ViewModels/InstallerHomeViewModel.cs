/*
 * Backs the first wizard page. It loads the license text from LicenseTerms.txt beside the running
 * assembly, shows a heading built from the bundle's display name, and lets installation start only
 * once LicenseAccepted is true. BeginInstallationCommand then hides the intro page and switches
 * the main view model's CurrentView to the port and access page. The other commands open the
 * bundled PDF guide, open the vendor website, or ask for confirmation and hand CheckCancel to the
 * message box, which sets Canceled on the main view model.
 */
using System.Windows.Input;
using System;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Dranetia.SecurityExpert.Installer.BootstrapperUI.Utilities;
using Dranetia.SecurityExpert.Installer.BootstrapperUI.Views;
using System.IO;
using System.Reflection;
using System.Diagnostics;

namespace Dranetia.SecurityExpert.Installer.BootstrapperUI.ViewModels
{
    public class InstallerHomeViewModel : ViewModelBase
    {
        #region Public Properties
        public string SubHeadContent
        {
            get
            {
                return _subHeadContent;
            }
        }
        private string _subHeadContent = string.Format("{0} {1} {2}", "This wizard will install Security Expert Video Integration", Assembly.GetExecutingAssembly().GetName().Version.ToString(), " on your workstation");
        #endregion

        #region Construction

        public InstallerHomeViewModel(MainWindowViewModel mainViewModel)
            : base(mainViewModel)
        {
            // The heading comes from a resource format string whose {0} is the bundle's display
            // name as reported by Burn.
            Title = String.Format(Properties.Resources.strInstallLicenseTerms, Model.BundleInfo.BundleAttributes.DisplayName);

            // The file must sit beside the UI assembly. File.ReadAllText throws if it is missing,
            // and nothing here catches that, so this view model is not created without it.
            string filePath = System.IO.Path.Combine(
           System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "LicenseTerms.txt");
            LicenseText = File.ReadAllText(filePath);
            // This copy of the main view model is used below for ShowIntroPage and Canceled.
            _mainViewModel = mainViewModel;
        }
        #endregion

        #region Public Properties
        public string LicenseText
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }
        /// <summary>
        /// BeginInstallationCommand's CanExecute also reads this value, so the start button follows
        /// the checkbox. The setter raises its notices even when the value is unchanged.
        /// </summary>
        public bool LicenseAccepted
        {
            get { return _licenseAccepted; }
            set
            {
                _licenseAccepted = value;
                // Must update this properties relying on it being bound to something
                OnPropertyChanged("LicenseAccepted");
                OnPropertyChanged("InstallEnabled");
            }
        }
        #endregion

        #region Commands

        public ICommand DocumentationClickCommand
        {
            get
            {
                if (_documentationClickCommand == null)
                {
                    _documentationClickCommand = new RelayCommand
                    (
                        // execute
                        param =>
                        {
                            try
                            {
                                // The process is started with the PDF path as its file name, so
                                // the program associated with .pdf opens it. The Uri round-trip
                                // turns the combined path into a local path string.
                                Process process = new Process();
                                string pdfFileName = Path.Combine(
                                        Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "SecurityExpert Integration with VideoXpert _Document.pdf");
                                var uri = new Uri(pdfFileName, UriKind.Absolute);
                                process.StartInfo.FileName = uri.LocalPath;
                                process.Start();
                                // Blocks the command's thread until the started viewer process
                                // exits.
                                process.WaitForExit();
                            }
                            catch (Exception exp)
                            {
                                // A missing file or a failed start ends up here, and the failure
                                // is only logged.
                                Bootstrapper.Engine.Log(LogLevel.Verbose, "Documentation not available " + exp.ToString());
                            }                            
                        },
                        // canexecute
                         param => { return true; }
                    );
                }
                return _documentationClickCommand;
            }

        }

        public ICommand GotoDranetiaCommand
        {
            get
            {
                if (_gotoDranetiaCommand == null)
                {
                    _gotoDranetiaCommand = new RelayCommand
                    (
                        // execute
                        param =>
                        {
                            // Opens the vendor website through the system's default handler.
                            // Unlike the documentation command, this one catches no exception.
                            Process.Start("https://www.vendor.example");
                        },
                        // canexecute
                        param => { return true; }
                    );
                }

                return _gotoDranetiaCommand;
            }
        }
        public ICommand BeginInstallationCommand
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
                            // The intro flag is cleared before the view switch, so it stays
                            // cleared even if building the next view throws and the error is only
                            // logged.
                            _mainViewModel.ShowIntroPage = false;
                            try
                            {
                                MainWindowViewModel.CurrentView = new PortAccessView(MainWindowViewModel.PortAccessViewModel);
                            }
                            catch (Exception ex)
                            {
                                Bootstrapper.Engine.Log(LogLevel.Verbose, "Installer version is not available in registry{}"+ex.ToString());
                            }

                        },

                        // canexecute
                        param => { return LicenseAccepted; }
                    );
                }

                return _beginInstallationCommand;
            }
        }

        public ICommand ExitInstallerCommand
        {
            get
            {
                if (_exitInstallerCommand == null)
                {
                    _exitInstallerCommand = new RelayCommand
                    // execute
                    (
                        param =>
                        {
                            MessageBoxModel msgModel = new MessageBoxModel();
                            // Nothing is canceled here directly. The main view model's Canceled
                            // flag is set only in CheckCancel, which is handed to the message box
                            // as its callback.
                            msgModel.ShowCustomMessage("Security Expert Video Integration setup will quit. Are you sure you want to continue?", "Yes", false, "Security Expert Video Integration", 300, "No", CheckCancel);
                        },

                        // canexecute
                        param => { return true; }

                    );
                }

                return _exitInstallerCommand;
            }
        }
        /// <summary>
        /// Ignores its string argument. Setting Canceled on the main view model is all it does.
        /// </summary>
        private  void CheckCancel(string obj)
        {
            _mainViewModel.Canceled = true;
        }
        #endregion

        #region Private Member Variables
        private ICommand _exitInstallerCommand;
        private ICommand _beginInstallationCommand;
        private ICommand _documentationClickCommand;
        private ICommand _gotoDranetiaCommand;
        private MainWindowViewModel _mainViewModel;
        private bool _licenseAccepted;
        #endregion
    }
}
