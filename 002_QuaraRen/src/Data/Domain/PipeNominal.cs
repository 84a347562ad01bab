/*
 * Serializable pipe record holding a nominal size, an outer diameter and a set of wall
 * thicknesses.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

namespace QuaraRen.Data.Domain {
    [Serializable]
    public class PipeNominal {
        public PipeNominal () {
            // Starts empty so adding thicknesses needs no null check.
            WallThicknesses = new HashSet<PipeWallThickness> ();
        }

        public decimal NominalSize { get; set; }

        public decimal OD { get; set; }

        #region Navigation Properties

        public virtual HashSet<PipeWallThickness> WallThicknesses { get; set; }
        #endregion
    }
}
