/*
 * Gives each page view model change notification plus shortcuts to the run's objects. Model,
 * Bootstrapper and Engine are read through the main view model on each access. InstallationMode
 * and BurnInstallationState pass straight through to it, so every page reads and changes one
 * shared value.
 */
using System.ComponentModel;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Dranetia.SecurityExpert.Installer.BootstrapperUI.Enums;

namespace Dranetia.SecurityExpert.Installer.BootstrapperUI.ViewModels
{
    /// <summary>
    /// Base of the page view models: change notification, and the run's shared state, which lives
    /// on the main view model.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        #region Construction

        protected ViewModelBase(MainWindowViewModel mainWindowViewModel)
        {
            MainWindowViewModel = mainWindowViewModel;
        }

        #endregion

        #region Public Properties

        public event PropertyChangedEventHandler PropertyChanged;

        public MainWindowViewModel MainWindowViewModel { get; private set; }

        public BootstrapperApplicationModel Model
        {
            get { return MainWindowViewModel.Model; }
        }

        public SecurityExpertBootstrapper Bootstrapper
        {
            get { return Model.Bootstrapper; }
        }

        public Engine Engine
        {
            get { return Bootstrapper.Engine; }
        }

        public InstallationMode InstallationMode
        {
            get { return MainWindowViewModel.InstallationMode; }
            // The write raises PropertyChanged on the main view model, not on this page model, so
            // bindings to the page's own property are not told of the change.
            set { MainWindowViewModel.InstallationMode = value; }
        }

        public BurnInstallationState BurnInstallationState
        {
            get { return MainWindowViewModel.BurnInstallationState; }
            set { MainWindowViewModel.BurnInstallationState = value; }
        }

        #endregion

        #region Protected Methods

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first keeps the null check and the call on the same delegate
            // list.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
