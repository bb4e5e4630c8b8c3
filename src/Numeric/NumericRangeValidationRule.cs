/*
 * Validates a bound value as an integer inside the inclusive range from MinValue to MaxValue, and
 * reports every kind of failure with the same formatted Message.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace Axis.Controls.Numeric
{
    public class NumericRangeValidationRule : ValidationRule
    {
        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// Null, text that int.TryParse rejects, and numbers outside the range all fail. With
        /// MinValue 1 and MaxValue 10, "0" and "abc" fail, while "1" and "10" pass because both
        /// bounds are inclusive.
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null)
                return new ValidationResult(false,
                    GetErrorString(cultureInfo));


            int num;
            if (!int.TryParse(value.ToString(), out num))
                return new ValidationResult(false, GetErrorString(cultureInfo));


            if (num < MinValue || num > MaxValue)
                return new ValidationResult(false, GetErrorString(cultureInfo));

            return ValidationResult.ValidResult;
        }

        /// <summary>
        /// Message is a composite format string that gets MinValue as {0} and MaxValue as {1}, so
        /// "Enter {0} to {1}" becomes "Enter 1 to 10".
        /// </summary>
        private string GetErrorString(IFormatProvider cultureInfo)
        {
            return string.Format(cultureInfo, Message, MinValue, MaxValue);
        }
    }
}
