using System;

namespace QuaraRen.BELLATRO
{
    /// <summary>
    /// This exception should be thrown when a data point that is required for either a calculation
    /// or controlling logic flow is missing.
    /// </summary>
    public class MissingDataException : Exception
    {
        /// <summary>
        /// CalcPreliminaryFlowCoefficient copies this exception's Data["MissingMembers"] entry onto
        /// the InvalidOperationException it wraps it in.
        /// </summary>
        public MissingDataException()
            : base()
        {
        }
        public MissingDataException(string message)
            : base(message)
        {
        }
        public MissingDataException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
