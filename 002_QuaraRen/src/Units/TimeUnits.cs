/*
 * Time units coded 0 to 4 from shortest to longest, all tagged Universal; Second is zero, the
 * default value.
 */
namespace QuaraRen.Units
{
    public enum TimeUnits
    {
        [Attributes.Unit(UnitSystems.Universal, "TIMEUNITS_SECOND_SYMBOL")]
        Second = 0,
        [Attributes.Unit(UnitSystems.Universal, "TIMEUNITS_MINUTE_SYMBOL")]
        Minute = 1,
        [Attributes.Unit(UnitSystems.Universal, "TIMEUNITS_HOUR_SYMBOL")]
        Hour = 2,
        [Attributes.Unit(UnitSystems.Universal, "TIMEUNITS_DAY_SYMBOL")]
        Day = 3,
        [Attributes.Unit(UnitSystems.Universal, "TIMEUNITS_YEAR_SYMBOL")]
        Year = 4,
    }
}
