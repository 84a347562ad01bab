/*
 * One-way converter that replaces a bound value with its runtime Type; for example, an int value
 * gives typeof(int).
 */
using System;
using Fluent;
using System.Windows.Data;

namespace MelveVo.ValueConverters
{
    public class DataTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value.GetType();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
