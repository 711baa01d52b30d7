/*
 * Turns a numeric tree level into a left margin, so deeper levels are indented further.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace NorleZo.SecureTower.UIComponents
{
    public class LevelToIndentConverter : IValueConverter
    {
        private const double _indentSize = 19.0;

    #region Implementation of IValueConverter

        public object Convert(object o, Type type, object parameter, CultureInfo culture)
        {
            // The (int) cast unboxes, so the bound value must be a boxed int. For example, level 2
            // gives a left margin of 2 × 19 = 38.
            return new Thickness((int) o*_indentSize, 0, 0, 0);
        }

        public object ConvertBack(object o, Type type, object parameter, CultureInfo culture)
        {
            // Only one-way bindings can use this converter.
            throw new NotSupportedException();
        }

    #endregion
    }
}
