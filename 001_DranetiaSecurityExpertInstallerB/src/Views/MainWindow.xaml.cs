/*
 * Wizard window bound to the main view model, whose CurrentView holds the page shown; closing it
 * shuts the dispatcher down, ending the run.
 */
using System.Windows;
using Dranetia.SecurityExpert.Installer.BootstrapperUI.ViewModels;

namespace Dranetia.SecurityExpert.Installer.BootstrapperUI.Views
{
    /// <summary>
    ///   Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow(MainWindowViewModel mainWindowViewModel)
        {
            DataContext = mainWindowViewModel;
            InitializeComponent();
        }
    }
}
