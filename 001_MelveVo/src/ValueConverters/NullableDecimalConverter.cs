/*
 * Lets a text field edit an optional number. Convert shows decimals, doubles and other formattable
 * values as culture-aware text. ConvertBack reads the text back as a decimal or a double, or as
 * null for blank input. Validate, used as a binding validation rule, accepts a value exactly when
 * it is blank or ConvertBack can parse it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace MelveVo.ValueConverters
{
    class NullableDecimalConverter : ValidationRule, IValueConverter
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Blank and whitespace-only input pass, matching ConvertBack returning null for them.
            if (value == null || value.ToString().Trim().Length == 0) // empty fields are OK!
            {
                return new ValidationResult(true, null);
            }
            // Validity is decided by ConvertBack itself, so the rule and the converter agree on
            // what parses; targetType and parameter are not used there.
            return new ValidationResult(
                ConvertBack(value, typeof(decimal?), null, cultureInfo) != DependencyProperty.UnsetValue,
                "Please enter a valid number, or leave this field blank.");
        }


        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null shows as an empty field, the inverse of ConvertBack's blank-to-null rule.
            if (value == null)
            {
                return "";
            }
            var d = value as decimal?;
            if(d.HasValue)
            {
                return d.Value.ToString(culture);
            }
            var n = value as double?;
            if(n.HasValue)
            {
                return n.Value.ToString(culture);
            }
            if (value is IFormattable)
            {
                return ((IFormattable) value).ToString(null, culture.NumberFormat);
            }
            if (value is IConvertible)
            {
                return ((IConvertible) value).ToString(culture.NumberFormat);
            }
            return value.ToString();
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value == null || value.ToString().Trim().Length == 0)
            {
                return null;
            }

            var text = value.ToString();
            decimal theDecimal;
            // Decimal is tried first with NumberStyles.Number, which allows group separators and
            // signs but not exponents; "1.5e3" therefore fails here and comes back from the double
            // parse as 1500 of type double, so callers can receive either type.
            if (decimal.TryParse(text, NumberStyles.Number, culture.NumberFormat, out theDecimal))
            {
                return theDecimal;
            }
            double theDouble;
            if(double.TryParse(text, NumberStyles.Number | NumberStyles.AllowExponent, culture.NumberFormat, out theDouble))
            {
                return theDouble;
            }
            // UnsetValue marks text that neither parse accepts; Validate treats it as invalid.
            return DependencyProperty.UnsetValue;
        }

        #endregion
    }
}
