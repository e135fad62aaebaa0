using System;
using System.Windows.Interop;
using System.Windows.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Dranetia.SecurityExpert.Installer.BootstrapperUI;
using Dranetia.SecurityExpert.Installer.BootstrapperUI.ViewModels;
using Dranetia.SecurityExpert.Installer.BootstrapperUI.Views;

[assembly: BootstrapperApplication(typeof(SecurityExpertBootstrapper))]

namespace Dranetia.SecurityExpert.Installer.BootstrapperUI
{
    /// <summary>
    /// The bootstrapper application that Burn loads (named in BootstrapperCore.config). It shows the
    /// wizard, starts detection and quits the engine with the outcome once the wizard is done.
    /// </summary>
    public class SecurityExpertBootstrapper : BootstrapperApplication
    {
        /// <summary>
        /// Exit code of a run that the user canceled before anything was applied.
        /// </summary>
        private const int ErrorInstallUserExit = 1602;

        private int? _applyStatus;

        /// <summary>
        /// The UI thread's dispatcher; Burn raises its events on its own thread.
        /// </summary>
        public Dispatcher Dispatcher { get; private set; }

        /// <summary>
        /// The main window, as the parent of the windows that Burn shows while applying.
        /// </summary>
        public IntPtr WindowHandle { get; private set; }

        protected override void Run()
        {
            Dispatcher = Dispatcher.CurrentDispatcher;
            BootstrapperApplicationModel model = new BootstrapperApplicationModel(this);
            MainWindowViewModel viewModel = new MainWindowViewModel(model);
            MainWindow view = new MainWindow(viewModel);
            view.Closed += (sender, e) => Dispatcher.InvokeShutdown();
            WindowHandle = new WindowInteropHelper(view).EnsureHandle();

            // When a newer bundle runs this one to remove it, nothing waits for a click.
            if (!model.Upgrade)
            {
                view.Show();
            }

            Engine.Detect();
            Dispatcher.Run();
            Engine.Quit(_applyStatus ?? (viewModel.Canceled ? ErrorInstallUserExit : 0));
        }

        protected override void OnApplyComplete(ApplyCompleteEventArgs args)
        {
            _applyStatus = args.Status;
            base.OnApplyComplete(args);
        }
    }
}
