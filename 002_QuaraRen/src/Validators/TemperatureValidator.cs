/*
 * FluentValidation rule that reads an optional Temperature from the validated object through a
 * supplied delegate and fails with the general invalid-value message.
 */
using System;
using FluentValidation.Resources;
using FluentValidation.Validators;
using QuaraRen.Units;
using QuaraRen.Strings;

namespace QuaraRen.Validators
{
    public class TemperatureValidator<T> : PropertyValidator
    {
        private Func<T, Temperature?> filterHandle;

        //Method constructor
        public TemperatureValidator(Func<T, Temperature?> temperatureGet) : base(new LazyStringSource(ctx => General.INVALID_VALUE_ERROR))
        {
            if (temperatureGet == null)
            {
                throw new ArgumentNullException("Temperature Get");
            }
            filterHandle = temperatureGet;
        }

        //Method IsValid
        protected override bool IsValid(PropertyValidatorContext context)
        {
            // The instance is cast to T, which throws if the rule is used on another type.
            Temperature? temp = filterHandle((T) context.InstanceToValidate);
            if (temp != null) 
            {
                return temp.Value.IsValid;
            }
            // A null temperature fails the rule.
            return false;
        }
    }
}
