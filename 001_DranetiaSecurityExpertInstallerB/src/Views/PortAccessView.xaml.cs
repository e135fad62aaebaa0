using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dranetia.SecurityExpert.Installer.BootstrapperUI.ViewModels;
using Dranetia.SecurityExpert.Installer.BootstrapperUI.Utilities;


namespace Dranetia.SecurityExpert.Installer.BootstrapperUI.Views
{
    /// <summary>
    ///   Interaction logic for PortAccessView.xaml
    /// </summary>
    public partial class PortAccessView : UserControl
    {
        public PortAccessView(PortAccessViewModel portAccessViewModel)
        {
            // The view model is set before InitializeComponent so that bindings in the XAML find
            // it as soon as the view is loaded.
            DataContext = portAccessViewModel;
            InitializeComponent();
        }

        /// <summary>
        /// Event triggered when the main window Back button is clicked.  
        /// </summary>
        /// <param name="sender">The button that fired the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnButtonBackClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Install is enabled only while the port text parses as an int, so an empty box or a value
        /// beyond int range disables it. btnInstall and txtPort can still be null if this fires
        /// while the XAML is still loading, so nothing is touched then.
        /// </summary>
        private void OnPortTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (btnInstall != null)
                {
                    int val = 0;
                    if (txtPort != null && (int.TryParse(txtPort.Text, out val)))
                    {
                        btnInstall.IsEnabled = true;
                    }
                    else
                    {
                        btnInstall.IsEnabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// A PasswordBox has no bindable password, so each change is handed to the view model here.
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            ((PortAccessViewModel)DataContext).LoginPassword = txtPassword.Password;
        }
        private void txtIpAddress_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            ValidateIP(e);
        }
        /// <summary>
        /// Only digits and '.' get through, one at a time. Any other typed text, empty or longer
        /// than one character included, is marked handled, and the TextBox drops it.
        /// </summary>
        private static void ValidateIP(TextCompositionEventArgs e)
        {

            char typedCharacter = e.Text.Length == 1 ? e.Text[0] : ' ';
            if (Char.IsDigit(typedCharacter) || typedCharacter.Equals('.'))
            {
                e.Handled = false;
                return;
            }
            e.Handled = true;
        }
    }
}
