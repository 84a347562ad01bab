/*
 * Bit flags for unit systems: each member is a power of two, so they combine with bitwise OR, and
 * none is zero.
 */
using System;

namespace QuaraRen.Units
{
    [Flags]
    public enum UnitSystems
    {
        [EnumExt.Descriptions("Universal", "Universal Units")]
        Universal = 1,
        [EnumExt.Descriptions("English", "English Unit System")]
        English = 2,
        [EnumExt.Descriptions("Metric", "Metric Unit System")]
        Metric = 4,
        [EnumExt.Descriptions("SI", "International System of Units")]
        SI = 8,
    }
}
