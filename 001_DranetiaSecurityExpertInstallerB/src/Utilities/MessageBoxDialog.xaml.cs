using System;
using System.Timers;
using System.Windows;

namespace Dranetia.SecurityExpert.Installer.BootstrapperUI.Utilities
{
	/// <summary>
	/// Interaction logic for MessageBoxDialog.xaml
	/// </summary>
	public partial class MessageBoxDialog : Window
	{
		public enum ButtonClicked
		{
			/// <summary>
			/// Default value. It stays None if the window closes without a button, for example
			/// through the title bar.
			/// </summary>
			None = 0,
			ButtonAccept,
			ButtonReject
		};
		
		private ButtonClicked _userClickedButton;
		public ButtonClicked UserClickedButton
		{
			get { return _userClickedButton; }
			set { _userClickedButton = value; }
		}

		/// <summary>
		/// No args contructor for this form
		/// </summary>
		public MessageBoxDialog()
		{
			InitializeComponent();
		}


		/// <summary>
		/// Contructor for this form
		/// </summary>
		/// <param name="messageTitle">The text for the Title of the form.</param>
		/// <param name="messageContent">The text for the body of the form.</param>
		/// <param name="buttonAcceptText">The text for the Accept button.</param>
		/// <param name="autoClose">Not used.</param>
		/// <param name="buttonRejectText">The text for the Reject button. If this is an
		///     empty string, no reject button will be displayed.</param>
		public MessageBoxDialog(string messageTitle, string messageContent, string buttonAcceptText,
			bool autoClose, string buttonRejectText = "")
		{
			InitializeComponent();

			txtTitle.Text = messageTitle;
			txtContent.Text = messageContent;

			btnAccept.Content = buttonAcceptText;
			// Null and empty both hide the button. Hidden still reserves its space, so the accept
			// button keeps its position.
			if (string.IsNullOrEmpty(buttonRejectText))
			{
				// Hide this button
				btnReject.Visibility = Visibility.Hidden;
			}
			else
			{
				btnReject.Content = buttonRejectText;
			}
		}

		/// <summary>
		/// Called when AutoClose Timer elapsed
		/// </summary>
		private void AutoCloseTimerElapsed(object sender, ElapsedEventArgs e)
		{
			// Time's up, close the form
			CloseWindow();
		}

		/// <summary>
		/// Closes the window from off the UI thread. Useful in case it is called
		///		from automatic timer events.
		/// </summary>
		private void CloseWindow()
		{
			// Elapsed events of a System.Timers.Timer run on a pool thread, and closing a WPF
			// window from there throws; Invoke marshals Close to the window's thread and waits for
			// it.
			Dispatcher.Invoke(new Action(Close));
		}

		/// <summary>
		/// Accept button was clicked
		/// </summary>
		private void OnButtonAcceptClick(object sender, RoutedEventArgs e)
		{
			// Set before closing so the caller sees it once ShowDialog returns.
			UserClickedButton = ButtonClicked.ButtonAccept;
			CloseWindow();
		}

		/// <summary>
		/// Reject button was clicked
		/// </summary>
		private void OnButtonRejectClick(object sender, RoutedEventArgs e)
		{
			UserClickedButton = ButtonClicked.ButtonReject;
			CloseWindow();
		}
	}
}
