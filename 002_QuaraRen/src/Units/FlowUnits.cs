/*
 * Units of flow quantity: codes 200 to 206 equal the matching VolumeUnits members, and 101 and 103
 * equal MassUnits Pound and Kilogram, so a flow unit casts to a volume or mass unit of the same
 * value.
 */
namespace QuaraRen.Units
{
    public enum FlowUnits
    {
        [Attributes.Unit(UnitSystems.English, "VOLUMEUNITS_BARREL_SYMBOL")]
        Barrel = 200,
        [Attributes.Unit(UnitSystems.English, "VOLUMEUNITS_CUBICFOOT_SYMBOL")]
        CubicFoot = 201,
        [Attributes.Unit(UnitSystems.English, "VOLUMEUNITS_MMCUBICFOOT_SYMBOL")]
        MMCubicFoot = 202,
        [Attributes.Unit(UnitSystems.English, "VOLUMEUNITS_CUBICINCH_SYMBOL")]
        CubicInch = 203,
        [Attributes.Unit(UnitSystems.SI, "VOLUMEUNITS_CUBICMETER_SYMBOL")]
        CubicMeter = 204,
        [Attributes.Unit(UnitSystems.Metric, "VOLUMEUNITS_LITRE_SYMBOL")]
        Litre = 205,
        [Attributes.Unit(UnitSystems.English, "VOLUMEUNITS_GALLON_SYMBOL")]
        Gallon = 206,
        [Attributes.Unit(UnitSystems.English, "MASSUNITS_POUND_SYMBOL")]
        Pound = 101,
        [Attributes.Unit(UnitSystems.SI, "MASSUNITS_KILOGRAM_SYMBOL")]
        Kilogram = 103,
    }
}
