/*
 * Accepts a bound text value only if it is an unsigned, plain-digit integer that fits in an int.
 * Null, non-string and empty values pass.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace NorleZo.SecureTower.UIComponents
{
    public class NumberValidationRule : ValidationRule
    {
		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			if (value == null)
			{
				return new ValidationResult(true, null);
			}
			if (!(value is string))
			{
				return new ValidationResult(true, null);
			}

			// Get the String from the value param
			var str = value as string;
			if (string.IsNullOrEmpty(str))
			{
				return new ValidationResult(true, null);
			}
			try
			{
				// NumberStyles.None allows digits only, with no sign, whitespace or separators.
				// "42" passes, while "-5", " 5" and "1,000" fail. A value above int.MaxValue fails
				// with the overflow message.
				int.Parse(str, System.Globalization.NumberStyles.None);
			}
			catch (Exception ex)
			{
				// The exception text is appended, so format and overflow errors show different
				// messages.
				return new ValidationResult(false, "Illegal characters or " + ex.Message);
			}
			return new ValidationResult(true, null);
		}
    }
}
