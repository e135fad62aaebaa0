/*
 * Turns Burn's cache and execute progress events into one Progress value for the progress page,
 * and turns a cancel on the main model into a cancel of the running apply. Each handler stores its
 * phase's latest percentage, then calls Report.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Dranetia.SecurityExpert.Installer.BootstrapperUI.ViewModels
{
    /// <summary>
    /// Model for the progress page: the apply's progress, half caching and half executing. Once the
    /// main model is canceled, each progress event asks Burn to cancel the apply.
    /// </summary>
    public class ProgressViewModel : ViewModelBase
    {
        #region Construction

        public ProgressViewModel(MainWindowViewModel mainViewModel)
            : base(mainViewModel)
        {
            // Made once in MainWindowViewModel's constructor, so these handlers are attached once
            // for the whole run.
            Bootstrapper.CacheAcquireProgress += CacheAcquireProgress;
            Bootstrapper.ExecuteProgress += ExecuteProgress;
        }

        #endregion

        #region Public Properties

        public int Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                OnPropertyChanged("Progress");
            }
        }

        #endregion

        #region Private Event Handlers

        private void CacheAcquireProgress(object sender, CacheAcquireProgressEventArgs e)
        {
            _cacheProgress = e.OverallPercentage;
            Report(e);
        }

        private void ExecuteProgress(object sender, ExecuteProgressEventArgs e)
        {
            _executeProgress = e.OverallPercentage;
            Report(e);
        }

        #endregion

        #region Private Methods

        private void Report(ResultEventArgs e)
        {
            // Integer average of both phases, e.g. cache 100 and execute 41 give 141 / 2 = 70.
            Progress = (_cacheProgress + _executeProgress) / 2;
            if (MainWindowViewModel.Canceled)
            {
                // While applying, the Canceled setter leaves the dispatcher running, so this
                // result is how the cancel reaches Burn, at its next progress event.
                e.Result = Result.Cancel;
            }
        }

        #endregion

        #region Private Member Variables

        private int _progress;
        private int _cacheProgress;
        private int _executeProgress;

        #endregion
    }
}
