/*
 * Gas and liquid states, numbered from 1 so zero names neither.
 */
namespace QuaraRen.Units
{
    public enum MediaStates
    {
        Gas = 1,
        Liquid = 2,
    }
}
