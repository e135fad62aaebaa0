/*
 * A DataGrid text column whose editing TextBox accepts only typed characters that parse as an
 * integer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Reflection;
using Dranetia.SecurityExpert.VideoXpertEventMapper.Utils;


namespace Dranetia.SecurityExpert.VideoXpertEventMapper
{
    public class DataGridSeverityColumn : DataGridTextColumn
    {
        /// <summary>
        /// A keystroke such as "x" fails the parse and is marked handled, so it never reaches the
        /// cell's text.
        /// </summary>
        private void OnTextBoxValueChange(object sender, TextCompositionEventArgs e)
        {
            AppLogger.Info("Info: Method: " + MethodBase.GetCurrentMethod().Name);
            try
            {
                int result;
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

        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            TextBox textBox = editingElement as TextBox;
            // The filter is attached each time a cell enters edit mode, on the TextBox the base
            // column created for that cell.
            textBox.PreviewTextInput += this.OnTextBoxValueChange;
            return base.PrepareCellForEdit(editingElement, editingEventArgs);
        }
    }
}
