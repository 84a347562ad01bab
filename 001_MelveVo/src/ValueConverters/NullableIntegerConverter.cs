/*
 * Converts between an int? and its text, and also serves as a validation rule: Validate accepts
 * blank text and otherwise reuses ConvertBack, treating UnsetValue as the sign of bad input.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows;

namespace MelveVo.ValueConverters
{
    class NullableIntegerConverter : ValidationRule, IValueConverter
    {

        #region ValidationRule

        public override ValidationResult Validate(object value , CultureInfo cultureInfo)
        {
			string promptText = "Please enter a valid integer number or leave this field blank.";
            // empty or NULL is OK (required validation is not here)
            if (value == null || value.ToString().Trim().Length == 0)
                return new ValidationResult(true, null);

            return new ValidationResult(this.ConvertBack(value, typeof(int?), null, cultureInfo) != DependencyProperty.UnsetValue, promptText);
        }

        #endregion

        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return String.Empty;
            // A value that is not an int shows as empty text.
            int? val = value as int?;
            if (val == null)
                return String.Empty;
            return val.Value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Blank text becomes null, clearing the number.
            if (value == null || value.ToString().Trim().Length == 0)
                return null;
            string stringVal = value.ToString();
			decimal decVal;
            // Text is parsed as decimal, so "12.0" gives 12 while "12.5" fails because it
            // truncates to 12; the range check comes first so ToInt32 cannot overflow on
            // "3000000000".
            if (Decimal.TryParse(stringVal, out decVal)
                    && decVal <= Int32.MaxValue && decVal >= Int32.MinValue
                    && decVal == Decimal.ToInt32(decVal))
                    return Decimal.ToInt32(decVal);
			return DependencyProperty.UnsetValue;
        }

        #endregion

    }
}
