/*
 * Edits one SituationProperties object in a modal dialog. The caller sets SituationProperty before
 * the window loads. The load handler then copies its values into three numeric boxes, three
 * snooze-interval boxes and three check boxes. Apply parses them back into the same object and
 * closes with DialogResult true, while cancel closes with false and leaves the object as it was.
 * Keystrokes in the text boxes go through the numeric check, and each handler logs its own name
 * and logs, rather than rethrows, any exception.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Dranetia.SecurityExpert.VideoXpertEventMapper.Utils;
using System.Reflection;


namespace Dranetia.SecurityExpert.VideoXpertEventMapper
{
    /// <summary>
    /// Interaction logic for AddSituationProperties.xaml
    /// </summary>
    public partial class AddSituationProperties : Window
    {
        /// <summary>
        /// The dialog edits this object in place, so after a true DialogResult the caller reads the
        /// new values from the object it passed in. It must be set before the window loads, because
        /// every handler reads it.
        /// </summary>
        internal SituationProperties SituationProperty;

        public AddSituationProperties()
        {
            AppLogger.Info("Info: Constructor: AddSituationProperties");
            InitializeComponent();

        }

        /// <summary>
        /// Raise the Closing Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            AppLogger.Info("Info: Method: " + MethodBase.GetCurrentMethod().Name);
            try
            {
                // The caller gets this value back from ShowDialog; false means the edits are
                // discarded.
                DialogResult = false;
                Close();
            }
            catch (Exception ex)
            {
                AppLogger.Error("Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Raise the Closing Event. Set DialogResult = true
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnApplyButtonClick(object sender, RoutedEventArgs e)
        {
            AppLogger.Info("Info: Method: " + MethodBase.GetCurrentMethod().Name);
            try
            {
                // An unparsable box, such as an empty one, throws a FormatException here or
                // further down. Close is then skipped, so the dialog stays open after the error is
                // logged.
                SituationProperty.AudibleLoopDelay = Convert.ToInt32(txtAudibleLoopDelay.Text);
                SituationProperty.AudiblePlayCount = Convert.ToInt32(txtAudiblePlayCount.Text);
                SituationProperty.AutoAcknowledge = Convert.ToInt32(txtAutoAcknowledge.Text);
                if (SituationProperty.SnoozeIntervals.Count > 0)
                {
                    SituationProperty.SnoozeIntervals.Clear();
                }
                // The list is cleared first so it ends up holding exactly these three intervals in
                // box order. The load handler reads them back at index 0, 1 and 2.
                SituationProperty.SnoozeIntervals.AddRange(new List<int>
                {
                    Convert.ToInt32(txtSnoozeIntervals.Text),
                    Convert.ToInt32(txtSnoozeIntervals_1.Text),
                    Convert.ToInt32(txtSnoozeIntervals_2.Text)
                });
                // IsChecked is a nullable bool, and a null value converts to false.
                SituationProperty.AudibleNotify = Convert.ToBoolean(chkAudibleNotify.IsChecked);
                SituationProperty.ExpandBanner = Convert.ToBoolean(chkExpandBanner.IsChecked);
                SituationProperty.Log = Convert.ToBoolean(chkLog.IsChecked);

                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                AppLogger.Error("Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Load window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            AppLogger.Info("Info: Method: " + MethodBase.GetCurrentMethod().Name);
            try
            {
                txtAudibleLoopDelay.Text = Convert.ToString(SituationProperty.AudibleLoopDelay);
                txtAudiblePlayCount.Text = Convert.ToString(SituationProperty.AudiblePlayCount);
                txtAutoAcknowledge.Text = Convert.ToString(SituationProperty.AutoAcknowledge);
                // With an empty list, the text of the three snooze boxes is left unchanged.
                if (SituationProperty.SnoozeIntervals.Count > 0)
                {
                    txtSnoozeIntervals.Text = Convert.ToString(SituationProperty.SnoozeIntervals[0]);
                    txtSnoozeIntervals_1.Text = Convert.ToString(SituationProperty.SnoozeIntervals[1]);
                    txtSnoozeIntervals_2.Text = Convert.ToString(SituationProperty.SnoozeIntervals[2]);
                }

                chkAudibleNotify.IsChecked = Convert.ToBoolean(SituationProperty.AudibleNotify);
                chkExpandBanner.IsChecked = Convert.ToBoolean(SituationProperty.ExpandBanner);
                chkLog.IsChecked = Convert.ToBoolean(SituationProperty.Log);
            }
            catch (Exception ex)
            {
                AppLogger.Error("Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Check the TextBox control for numeric value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ValidateTextInput(object sender, TextCompositionEventArgs e)
        {
            AppLogger.Info("Info: Method: " + MethodBase.GetCurrentMethod().Name);
            CheckIsNumeric(e);
        }

        /// <summary>
        /// Check for numeric
        /// </summary>
        /// <param name="e"></param>
        private void CheckIsNumeric(TextCompositionEventArgs e)
        {
            AppLogger.Info("Info: Method: " + MethodBase.GetCurrentMethod().Name);
            try
            {
                int result;
                // Only the newly typed text is tested, not the whole box: "7" parses, while "a" or
                // a lone "-" does not. Marking the event handled stops that character from
                // reaching the TextBox.
                if (!int.TryParse(e.Text, out result))
                {
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error("Exception: " + ex.Message);
            }
        }
    }
}
