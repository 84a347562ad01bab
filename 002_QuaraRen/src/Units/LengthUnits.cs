/*
 * Length units, numbered from 0 and carrying no Unit attribute.
 */
namespace QuaraRen.Units
{
    public enum LengthUnits
    {
        Foot = 0,
        Inch = 1,
        Meter = 2,
        Millimeter = 3,
    }
}
