using System;
using QuaraRen.Units;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace QuaraRen.Data.Domain
{
    /// <summary>
    /// Represents a wall thickness which will be based on the nominal pipe diameter and the pipe schedule number. Each
    /// nominal diameter possible has 11 schedule numbers. 20, 30, 40, 60, 80, 100, 120, 140, 160, "STD" and "XS"
    /// </summary>
    [Serializable()]
    public class PipeWallThickness
    {
        public PipeWallThickness() { }

        public int PipeWallThicknessID { get; set; }

        public decimal? PipeNominalSize { get; set; }

        public string PipeScheduleName { get; set; }

        public decimal? Wall { get; set; }

        /// <summary>
        /// Computed, not stored; it needs PipeNominal loaded.
        /// </summary>
        [NotMapped]
        public decimal? InternalDiameter
        {
            get
            {
                if (this.PipeNominal == null)
                    return null;
                // This throws when OutsideDiameter is null.
                decimal nominalDiam = (decimal)this.PipeNominal.OD;
                var wall = this.Wall;
                // Wall thickness counts twice, once per side. Example: OD 4.5 and wall 0.237 give
                // 4.026.
                decimal? wallThick = wall == null ? (decimal?)null : 2m * wall;
                // A null wall gives null, never the bare outside diameter.
                return (wallThick == null)
                    ? (decimal?)null
                    : nominalDiam - wallThick.Value;
            }
        }

        public virtual PipeNominal PipeNominal { get; set; }
        public virtual PipeSchedule PipeSchedule { get; set; }
    }
}
