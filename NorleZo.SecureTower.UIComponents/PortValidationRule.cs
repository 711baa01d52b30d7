/*
 * Accepts a bound text value if it parses as an int within MinPort..MaxPort. Null, non-string and
 * empty values pass.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace NorleZo.SecureTower.UIComponents
{
    public class PortValidationRule : ValidationRule
    {
    	public PortValidationRule()
		{
			// The defaults cover the TCP/UDP port range. A binding can narrow it by setting the
			// properties.
			MinPort = 1;
			MaxPort = 65535;
		}
		public int MinPort
		{get; set;}
		public int MaxPort
		{get;set;}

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
			int port = 0;
			try
			{
				// Default int.Parse accepts a sign and surrounding whitespace. So "-1" parses and
				// is then rejected by the range check.
				port = int.Parse(str);
			}
			catch (Exception ex)
			{
				return new ValidationResult(false, "Illegal characters or " + ex.Message);
			}
			// The bounds are inclusive. For example, "70000" fails with "Please enter port value
			// in the range: 1 - 65535."
			if (port < MinPort || port > MaxPort)
			{
				return new ValidationResult(false, "Please enter port value in the range: " + MinPort + " - " + MaxPort + ".");
			}
			return new ValidationResult(true, null);
		}
    }
}
