using System;

namespace Dranetia.SecurityExpert.Installer.BootstrapperUI.Utilities
{
	/// <summary>
	/// Shows a MessageBoxDialog and calls back when the user accepts it.
	/// </summary>
	public class MessageBoxModel
	{
		/// <summary>
		/// Blocks until the dialog closes. onAccept gets the accept button's text, and is not called
		/// when the dialog is rejected or closed through its title bar.
		/// </summary>
		/// <param name="message">The body of the dialog.</param>
		/// <param name="buttonAcceptText">The text of the Accept button.</param>
		/// <param name="autoClose">Passed on to the dialog, which does not use it.</param>
		/// <param name="title">The title of the dialog.</param>
		/// <param name="width">The least width of the dialog.</param>
		/// <param name="buttonRejectText">The text of the Reject button; null or empty shows none.</param>
		/// <param name="onAccept">Called when the Accept button is clicked.</param>
		public void ShowCustomMessage(string message, string buttonAcceptText, bool autoClose, string title, int width,
			string buttonRejectText, Action<string> onAccept)
		{
			MessageBoxDialog dialog = new MessageBoxDialog(title, message, buttonAcceptText, autoClose, buttonRejectText);
			dialog.MinWidth = width;
			dialog.ShowDialog();

			if (dialog.UserClickedButton == MessageBoxDialog.ButtonClicked.ButtonAccept && onAccept != null)
			{
				onAccept(buttonAcceptText);
			}
		}
	}
}
