/*
 * Finish page, built by MainWindowViewModel after a non-upgrade apply; its view model becomes
 * DataContext before the XAML loads.
 */
using System.Windows.Controls;
using Dranetia.SecurityExpert.Installer.BootstrapperUI.ViewModels;

namespace Dranetia.SecurityExpert.Installer.BootstrapperUI.Views
{
    /// <summary>
    ///   Interaction logic for FinishView.xaml
    /// </summary>
    public partial class FinishView : UserControl
    {
        public FinishView(FinishViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
