namespace Warehouse.DataAccess
{
    /// <summary>
    /// The option groups that DataImporter.AddPressureRatings seeds, one material group each.
    /// </summary>
    public enum MelveVoOptions
    {
        ThreadedRoutings,
        ThreadedFlangeRoutings,
        ThreadlessRoutings,
        ThreadlessFlangeRoutings,
    }
}

namespace QuaraRen
{
    public static class MelveVoOptionsExt
    {
        /// <summary>The group's name, as the material group stores it.</summary>
        public static string GetKey(this Warehouse.DataAccess.MelveVoOptions option)
        {
            return option.ToString();
        }
    }
}
