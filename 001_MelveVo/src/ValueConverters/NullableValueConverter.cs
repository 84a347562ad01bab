/*
 * Passes bound values to the view unchanged and, when converting back, returns null for blank
 * input so that the source property is cleared.
 */
using System;

using System.Windows;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace MelveVo.ValueConverters
{
    public class NullableValueConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Whitespace-only text such as "   " counts as blank too, so it also becomes null.
            if (string.IsNullOrWhiteSpace(value.ToString()))
            {
                return null;
            }
            return value;
        }

        #endregion
    }
}
