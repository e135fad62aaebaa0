/*
 * Validates a severity entry for a WPF binding. Non-numeric text fails with a message that quotes
 * it, an integer outside 1 to 10 fails with the range message, and anything else passes.
 */
using System.Globalization;
using System.Windows.Controls;

namespace Dranetia.SecurityExpert.VideoXpertEventMapper
{
    public class SeverityValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A null value counts as valid and skips both checks.
            if (value != null)
            {
                int i;
                if (!int.TryParse(value.ToString(), out i))
                {
                    return new ValidationResult(false, "'" + value.ToString() + "' is not a number.");
                }

                if (i < 1 || i > 10)
                {
                    return new ValidationResult(false, "Severity range is 1 - 10.  10 is the most severe.");
                }
            }
            return new ValidationResult(true, null);
        }
    }
}
