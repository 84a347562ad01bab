using System.Diagnostics;
using System;

namespace QuaraRen.Data.Domain
{
    /// <summary>
    /// Pipe schedule
    /// </summary>
    [DebuggerDisplay("{Name}")]
    [Serializable]
    public class PipeSchedule
    {
        #region Ctor

        /// <summary>
        /// Has no key property, so it cannot be a standalone entity without extra mapping.
        /// </summary>
        public PipeSchedule()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Longest schedule name the table holds.
        /// </summary>
        public const int sqlName = 50;

        public string Name { get; set; }
        
        #endregion

   }
}
