/*
 * Holds a material group's identifier, name and decimal group number as settable properties,
 * marked serializable for binary serialization.
 */
using System;

namespace QuaraRen.Data.Domain
{
    /// <summary>
    /// группы материалов
    /// </summary>
    [Serializable]
    public class MaterialGroup
    {
        public MaterialGroup()
        {
        }

        #region PublicProperties

        public int MaterialGroupID { get; set; }

        public string Name { get; set; }

        public decimal GroupNo { get; set; }

        #endregion
    }
}
