/*
 * Data entity for a pressure class, holding an ID, a name and its set of pressure ratings.
 */
using System;
using System.Collections.Generic;

namespace QuaraRen.Data.Domain
{
    /// <summary>
    /// PressureClass
    /// </summary>
    [Serializable]
    public class PressureClass
    {
        #region Ctor

        public PressureClass()
        {
            // Starting with an empty set keeps PressureRatings non-null for new instances.
            PressureRatings = new HashSet<PressureRating>();
        }

        #endregion

        #region Properties

        public int PressureClassID { get; set; }
        public string Name { get; set; }
        public virtual HashSet<PressureRating> PressureRatings { get; set; }

        #endregion

    }


}
