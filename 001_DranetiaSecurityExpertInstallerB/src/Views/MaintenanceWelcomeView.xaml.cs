/*
 * First page when detection finds the bundle installed, bound to the single
 * MaintenanceWelcomeViewModel, the same instance an upgrade run uses without any page.
 */
using System.Windows.Controls;
using Dranetia.SecurityExpert.Installer.BootstrapperUI.ViewModels;

namespace Dranetia.SecurityExpert.Installer.BootstrapperUI.Views
{
    /// <summary>
    ///   Interaction logic for MaintenanceWelcomeView.xaml
    /// </summary>
    public partial class MaintenanceWelcomeView : UserControl
    {
        public MaintenanceWelcomeView(MaintenanceWelcomeViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
