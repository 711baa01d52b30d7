using System;
using System.Windows.Data;
using System.Windows;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    /// <summary>
    /// Конвертер числа в строку для отображения оповещений, но с одним условием:
    /// если приходящий на вход объект не целое число, возвращаемая строка будет null. 
    /// Если число меньше  0, возвращается пустая строка.
    /// </summary>
    public class AlertsCountConverter : IValueConverter
    {
        /// <summary>
        /// Конвертация
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything that is not a boxed int, including null, a long or a numeric string, yields
            // null so the binding shows nothing rather than failing.
            if (!(value is int))
                return null;

            int countNew = (int)value;

            // Negative counts render as an empty string, e.g. -1 gives "" while 0 gives "0".
            if (countNew < 0)
                return String.Empty;

            return countNew.ToString();
        }

        /// <summary>
        /// Обратная конвертация
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The conversion is one-way; a two-way binding through this converter would throw.
            throw new NotSupportedException();
        }
    }
}
