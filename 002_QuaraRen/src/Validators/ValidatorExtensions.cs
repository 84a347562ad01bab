using System;
using FluentValidation;
using FluentValidation.Resources;
using FluentValidation.Validators;

using QuaraRen.Strings;
using QuaraRen.Units;

namespace QuaraRen.Validators
{
    public static class ValidatorExtensions
    {
        /// <summary>
        /// Validates a nullable decimal value against it's precision and scale
        /// </summary>
        public static IRuleBuilderOptions<T, Decimal?> Precision<T>(this IRuleBuilder<T, Decimal?> ruleBuilder, Tuple<byte, byte> precisionAndScale)
        {
            // Item1 is the precision and Item2 the scale, in the same order as the byte overloads.
            return ruleBuilder.SetValidator(new ValidatePrecision(precisionAndScale.Item1, precisionAndScale.Item2));
        }

        /// <summary>
        /// Validates a decimal value against it's precision and scale
        /// </summary>
        public static IRuleBuilderOptions<T, Decimal> Precision<T>(this IRuleBuilder<T, Decimal> ruleBuilder, Tuple<byte, byte> precisionAndScale)
        {
            return ruleBuilder.SetValidator(new ValidatePrecision(precisionAndScale.Item1, precisionAndScale.Item2));
        }

        /// <summary>
        /// Validates a nullable decimal value against it's precision and scale
        /// </summary>
        public static IRuleBuilderOptions<T, Decimal?> Precision<T>(this IRuleBuilder<T, Decimal?> ruleBuilder, byte precision, byte scale)
        {
            return ruleBuilder.SetValidator(new ValidatePrecision(precision, scale));
        }

        /// <summary>
        /// Validates a decimal value against it's precision and scale
        /// </summary>
        public static IRuleBuilderOptions<T, Decimal> Precision<T>(this IRuleBuilder<T, Decimal> ruleBuilder, byte precision, byte scale)
        {
            return ruleBuilder.SetValidator(new ValidatePrecision(precision, scale));
        }

        /// <summary>
        /// Validates a Nullable pressure value
        /// </summary>
        /// <param name="getPressure">Fetches the Pressure to validate</param>
        public static IRuleBuilderOptions<T, Decimal?> PressureValid<T>(this IRuleBuilder<T, Decimal?> ruleBuilder, Func<T, Pressure?> getPressure)
        {
            // The rule is attached to a decimal? property but checks the Pressure returned by
            // getPressure, not the property value.
            return ruleBuilder.SetValidator(new PressureValidator<T>(getPressure));
        }

        /// <summary>
        /// Validates a nullable temperature value
        /// </summary>
        /// <param name="getTemperature">Fetches the Temperature to validate</param>
        public static IRuleBuilderOptions<T, decimal?> TemperatureValid<T>(this IRuleBuilder<T, decimal?> ruleBuilder, Func<T, Temperature?> getTemperature)
        {
            return ruleBuilder.SetValidator(new TemperatureValidator<T>(getTemperature));
        }
    }

    public class PressureValidator<T> : PropertyValidator
    {
        private Func<T, Pressure?> filterHandle;

        /// <summary>
        /// The message comes from General.INVALID_VALUE_ERROR and is read when the error is
        /// produced, so the current culture applies.
        /// </summary>
        public PressureValidator(Func<T, Pressure?> pressureGet)
            : base(new LazyStringSource(ctx => General.INVALID_VALUE_ERROR))
        {
            // Checked here because IsValid calls the delegate on every validation with no null
            // check.
            if (pressureGet == null)
            {
                throw new ArgumentNullException("pressureGet", "pressureGet must not be null");
            }

            filterHandle = pressureGet;
        }

        /// <summary>
        /// A null pressure counts as valid; only a present value whose IsValid is false fails.
        /// </summary>
        protected override bool IsValid(PropertyValidatorContext context)
        {
            // The cast throws if the validated object is not a T.
            var pressure = filterHandle((T)context.InstanceToValidate);
            if (pressure != null)
            {
                var p = pressure.Value;
                return p.IsValid;
            }

            return true;
        }
    }
}
