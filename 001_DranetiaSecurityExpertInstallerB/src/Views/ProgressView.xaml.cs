/*
 * Hosts the progress page, with the given ProgressViewModel set as DataContext before
 * InitializeComponent so the XAML's bindings resolve against it.
 */
using System.Windows.Controls;
using Dranetia.SecurityExpert.Installer.BootstrapperUI.ViewModels;

namespace Dranetia.SecurityExpert.Installer.BootstrapperUI.Views
{
    /// <summary>
    ///   Interaction logic for ProgressView.xaml
    /// </summary>
    public partial class ProgressView
    {
        public ProgressView(ProgressViewModel progressViewModel)
        {
            DataContext = progressViewModel;
            InitializeComponent();
        }
    }
}
