using System;
using FluentValidation;
using QuaraRen.Units;
using QuaraRen.Validators;
using Xunit;

namespace MelveVo.Tests
{
    public class ValidatorsTests
    {
        public class Reading
        {
            public decimal? Amount { get; set; }
            public bool Gauge { get; set; }
        }

        private class PrecisionRule : AbstractValidator<Reading>
        {
            public PrecisionRule() { RuleFor(r => r.Amount).Precision(5, 2); }
        }

        private class PressureRule : AbstractValidator<Reading>
        {
            public PressureRule()
            {
                RuleFor(r => r.Amount).PressureValid(r => r.Amount == null ? (Pressure?)null : new Pressure(r.Amount, PressureUnits.psi, !r.Gauge));
            }
        }

        [Theory]
        [InlineData("12.34", true)]
        [InlineData("-123.4", true)]
        [InlineData("1.500", true)]
        [InlineData("1234.5", false)]
        [InlineData("1.234", false)]
        [InlineData(null, true)]
        public void Precision_LimitsWholeAndDecimalDigits(string amount, bool valid)
        {
            var reading = new Reading { Amount = amount == null ? (decimal?)null : decimal.Parse(amount, System.Globalization.CultureInfo.InvariantCulture) };
            var result = new PrecisionRule().Validate(reading);
            Assert.Equal(valid, result.IsValid);
            if (!valid)
                Assert.Contains("no more than 3 whole numbers and 2 decimal positions", result.Errors[0].ErrorMessage);
        }

        [Fact]
        public void PressureValid_FailsBelowAbsoluteZeroWithTheResourceMessage()
        {
            var rule = new PressureRule();
            Assert.True(rule.Validate(new Reading { Amount = 10m }).IsValid);
            Assert.True(rule.Validate(new Reading { Amount = null }).IsValid);

            var result = rule.Validate(new Reading { Amount = -15m, Gauge = true });
            Assert.False(result.IsValid);
            Assert.Equal("Invalid value", result.Errors[0].ErrorMessage);
        }
    }
}
