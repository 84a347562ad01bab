namespace QuaraRen.Data.Domain
{
    /// <summary>
    /// This object is essentially a placeholder for ValveSizingCase entities because the complicated Code First mapping hierarchy does not work out well.  To get around the trickiness of mapping owned entities to
    /// owned types to owned entities, these 2 objects would otherwise have to be mapped in reverse in order to make EF work.
    /// 
    /// This object does not get mapped to a table.
    /// </summary>
    public class ValveSizingCaseResults
    {
        /// <summary>
        /// The default, parameterless constructor is required by EF.
        /// </summary>
        public ValveSizingCaseResults() { }
    }
}
