/*
 * Formats a bound number as text for display. A WPF multi-binding supplies the value and,
 * optionally, a format string. Strings, decimals and doubles are turned into a decimal before the
 * format is applied. When the binding gives no format, the converter parameter is used, and
 * failing that the DisplayRoundingFmt application setting. Values that cannot be treated as
 * numbers come back unchanged or as empty text, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace MelveVo.ValueConverters
{
    public class DecimalRoundingConverter : MarkupExtension, IMultiValueConverter
    {
        /// <summary>
        /// Shared instance handed out by ProvideValue, so every XAML use of the markup extension
        /// reuses one converter; it holds no per-use state.
        /// </summary>
        private static DecimalRoundingConverter _converter;

        public DecimalRoundingConverter()
        { }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _converter ?? (_converter = new DecimalRoundingConverter());
        }


        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Accepts either the value alone or the value plus a format string; any other count,
            // or a target type other than string, throws.
            if (values.Length != 1 && values.Length != 2)
            {
                throw new Exception("Invalid number of values for DecimalRoundingConverter!");
            }
            if (targetType != typeof(string))
            {
                throw new Exception("Invalid target type used with DecimalRoundingConverter!");
            }

            // Null yields null, and UnsetValue is passed through so WPF handles it as an unset
            // value rather than as text.
            if(values[0] == null)
            {
                return null;
            }
            if(object.ReferenceEquals(values[0], DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }

            decimal? number;
            if (values[0] is string)
            {
                decimal tmpNum;
                // Parses with the current culture; text that does not parse comes back as it was
                // instead of raising an error.
                if (!decimal.TryParse((string) values[0], out tmpNum))
                {
                    return values[0];
                }
                number = tmpNum;
            }
            else if (values[0] is decimal)
            {
                number = (decimal?) values[0];
            }
            else if (values[0] is double)
            {
                var num = (double?) values[0];
                // Infinity and NaN have no decimal equivalent, so they display as empty text.
                if (num != null && (Double.IsInfinity((double) num) || Double.IsNaN((double) num)))
                {
                    return string.Empty;
                }
                number = (decimal?)((double?) values[0]);
            }
            else
            {
                // WPF's placeholder for an item detached from its container shows as empty text.
                if(values[0].ToString() == "{DisconnectedItem}")
                {
                    return string.Empty;
                }

                return values[0]; // punt & let default handling take care of it!
            }

            string format;
            // The format comes first from the second binding value, then from the parameter, then
            // from the saved setting; an unset second value falls back to plain "{0}". Example:
            // with "{0:#,#.##;-#,#.##;0}" and 12.345678 the result is "12.35".
            if(values.Length == 2)
            {
                if(object.ReferenceEquals(values[1], DependencyProperty.UnsetValue))
                {
                    format = "{0}";
                }
                else
                {
                    if(!(values[1] is string))
                    {
                        throw new Exception("Invalid type for second value used with DecimalRoundingConverter!");
                    }
                    format = (string)values[1];
                }
            }
            else if(parameter is string)
            {
                format = (string)parameter;
            }
            else
            {
                format = MelveVo.Properties.Settings.Default.DisplayRoundingFmt;
            }
            // This String.Format overload uses the current culture; the culture argument is not
            // applied.
            return String.Format(format, number);
        }


        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("This is intended for display only!");
        }

        #endregion
    }
}
