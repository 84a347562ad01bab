namespace QuaraRen.Data.Domain
{
    /// <summary>
    /// One row of a compressibility table: the factor Z at a given Pr and Tr.
    /// </summary>
    public class CompressibilityFactor
    {
        public CompressibilityFactor() { }

        public decimal Pr { get; set; }

        public decimal Tr { get; set; }

        public decimal Z { get; set; }
    }
}
