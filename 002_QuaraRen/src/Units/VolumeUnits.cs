namespace QuaraRen.Units
{
    /// <summary>
    /// These values (200–206) are the same as the volume members of FlowUnits (ImperialBarrel, 207, has no flow unit), so casts between the
    /// two enums map one to one. Keep both enums in step.
    /// </summary>
    public enum VolumeUnits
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
        [Attributes.Unit(UnitSystems.English, "VOLUMEUNITS_IMPERIALBARREL_SYMBOL")]
        ImperialBarrel = 207,
    }
}
