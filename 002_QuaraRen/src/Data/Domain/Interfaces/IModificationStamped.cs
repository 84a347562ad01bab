using System;

namespace QuaraRen.Data.Domain.Interfaces
{
    /// <summary>
    /// Records who created and last modified an entity, and when.
    /// </summary>
    public interface IModificationStamped
    {
        /// <summary>
        /// The dates are nullable, so a record can exist before it is stamped. Readers must handle
        /// null.
        /// </summary>
        DateTime? CreatedDate { get; set; }

        string CreatedBy { get; set; }

        /// <summary>
        /// ModifiedDate stays null until the first change is recorded.
        /// </summary>
        DateTime? ModifiedDate { get; set; }

        string ModifiedBy { get; set; }
    }
}
