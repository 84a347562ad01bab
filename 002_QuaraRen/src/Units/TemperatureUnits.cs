/*
 * Temperature scales, with the SI pair first and the English pair after; Kelvin is zero, the
 * default, and each pair has one absolute scale.
 */
namespace QuaraRen.Units
{
    public enum TemperatureUnits
    {
        [Attributes.Unit(UnitSystems.SI, "TEMPERATUREUNITS_KELVIN_SYMBOL")]
        Kelvin = 0,
        [Attributes.Unit(UnitSystems.SI, "TEMPERATUREUNITS_CELSIUS_SYMBOL")]
        Celsius = 1,
        [Attributes.Unit(UnitSystems.English, "TEMPERATUREUNITS_FAHRENHEIT_SYMBOL")]
        Fahrenheit = 2,
        [Attributes.Unit(UnitSystems.English, "TEMPERATUREUNITS_RANKINE_SYMBOL")]
        Rankine = 3,
    }
}
