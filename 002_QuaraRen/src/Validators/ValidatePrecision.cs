/*
 * FluentValidation rule that checks a decimal property's value against a fixed count of total
 * digits and decimal places. It splits the value's invariant text into its integer and fractional
 * parts, counts the significant digits in each, and compares them with the configured limits. On
 * failure it adds the allowed digit counts and the current culture's decimal separator as
 * arguments for the error message.
 */
using System;
using System.Linq.Expressions;
using System.Globalization;
using System.Threading;
using FluentValidation.Resources;
using FluentValidation.Validators;
using QuaraRen.Strings;

namespace QuaraRen.Validators
{
    public class ValidatePrecision : PropertyValidator
    {
        #region Fields
        private byte _precision;
        private byte _scale;
        #endregion

        #region Constructors
        public ValidatePrecision(byte precision, byte scale)
            : base(new LazyStringSource(ctx => Strings.General.NUMBER_PRECISION_ERROR))
        {
            // Precision must be positive and at least the scale, so (5, 2) is accepted and (2, 5)
            // throws.
            if (precision < scale || precision <= 0)
                throw new ArgumentException(General.INVALID_PRECISION_AND_SCALE);
            this._precision = precision;
            this._scale = scale;
        }
        #endregion

        #region Methods
        protected override bool IsValid(PropertyValidatorContext context)
        {
            decimal? n = (decimal?)context.PropertyValue;
            // A null value always passes.
            if (!n.HasValue) return true;

            // Invariant culture guarantees '.' as the separator, and removing the sign keeps -12.5
            // and 12.5 the same.
            string[] parts = n.Value.ToString(CultureInfo.InvariantCulture).TrimStart(new char[] { '-' }).Split(new char[] { '.' });
            // Trailing zeros are dropped, so 12.50m, which keeps its scale in text, counts as one
            // decimal place.
            byte scale = (byte)(parts.Length > 1 ? parts[1].TrimEnd(new char[] { '0' }).Length : 0);
            // Leading zeros are dropped, so 0.5 counts as zero integer digits.
            byte precision = (byte)parts[0].TrimStart(new char[] { '0' }).Length;


            // Integer digits are limited to the configured precision minus the configured scale.
            // With precision 5 and scale 2, 12.34 passes (2 <= 3), 1234.5 fails (4 > 3), and
            // 1.234 fails on scale.
            bool isValid = precision > _precision - _scale ? false : scale > _scale ? false : true;
            if (!isValid)
            {
                // These arguments are added only on failure; the separator comes from the current
                // culture even though the value was parsed with the invariant one.
                context.MessageFormatter.AppendArgument("DigitLeft", (_precision - _scale).ToString());
                context.MessageFormatter.AppendArgument("Separator", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                context.MessageFormatter.AppendArgument("DigitRight", _scale.ToString());
            }
            return isValid;
        }
        #endregion
    }
}
