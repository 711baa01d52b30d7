/*
 * Checks that a bound text value looks like an e-mail address before the binding accepts it. Null,
 * non-string and empty values all pass, so an empty field counts as valid.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace NorleZo.SecureTower.UIComponents
{
    public class EMailValidationRule : ValidationRule
    {
		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			if (value == null)
			{
				return new ValidationResult(true, null);
			}

			// Get the String from the value param
			var str = value as string;
			if (string.IsNullOrEmpty(str))
			{
				return new ValidationResult(true, null);
			}

			const string ePattern = @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,}|[0-9]{1,3})(\]?)$";
			bool isEmail = Regex.IsMatch(str, ePattern);

			if (!isEmail)
			{
				return new ValidationResult(false, "Incorrect e-mail address.");
			}

			return new ValidationResult(true, null);
		}
    }
}
