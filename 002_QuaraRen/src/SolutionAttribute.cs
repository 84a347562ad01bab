using System;

namespace QuaraRen
{
    /// <summary>
    /// Reads numbers from the table that DialogStack loads: RebuildEditor reads a 4-byte integer
    /// and ws an 8-byte double at the given offset, in BitConverter's byte order.
    /// </summary>
    internal class SolutionAttribute
    {
        internal static int RebuildEditor(int offset)
        {
            return BitConverter.ToInt32(DialogStack.Data, offset);
        }

        internal static double ws(int offset)
        {
            return BitConverter.ToDouble(DialogStack.Data, offset);
        }
    }
}
