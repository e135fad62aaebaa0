/*
 * First page of a fresh install, built when detection finds the bundle absent, bound to the single
 * InstallerHomeViewModel the main view model creates.
 */
using System.Windows.Controls;
using Dranetia.SecurityExpert.Installer.BootstrapperUI.ViewModels;

namespace Dranetia.SecurityExpert.Installer.BootstrapperUI.Views
{
    /// <summary>
    ///   Interaction logic for InstallerHomeView.xaml
    /// </summary>
    public partial class InstallerHomeView : UserControl
    {
        public InstallerHomeView(InstallerHomeViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
