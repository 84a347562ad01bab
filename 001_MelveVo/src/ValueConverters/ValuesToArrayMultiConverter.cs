/*
 * Returns the multi-binding's values array itself as the converted result, so a single target
 * receives every bound value; converting back is not supported.
 */
using System;
using System.Windows.Data;

namespace MelveVo.ValueConverters
{
    public class ValuesToArrayMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return values;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
