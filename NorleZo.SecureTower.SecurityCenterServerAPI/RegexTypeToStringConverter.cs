/*
 * Turns a RegexType value into its display text for one-way WPF bindings.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using NorleZo.SecureTower.CommonInformation;

namespace NorleZo.SecureTower.SecurityCenterServerAPI {
    public class RegexTypeToStringConverter : IValueConverter {
        public object Convert(object value, Type targetType, 
          object parameter, CultureInfo culture) {
            // Null or any value that is not a RegexType gives null, and an undefined enum number
            // gives "Unknown".
            if (!(value is RegexType)) return null;
            RegexType val = (RegexType) value;
            switch (val) {
                case RegexType.InBuilt: return "Inbuilt";
                case RegexType.Custom: return "Custom";
                default: return "Unknown";
            }
        }

        public object ConvertBack(object value, Type targetType,
          object parameter, CultureInfo culture) {
            // Throws, so any binding that uses this converter has to be one-way.
            throw new NotSupportedException();
        }
    }
}
