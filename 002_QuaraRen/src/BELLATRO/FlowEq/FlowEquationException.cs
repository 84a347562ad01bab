/*
 * Declares an exception type whose three constructors forward their arguments unchanged to the
 * base Exception.
 */
using System;

namespace QuaraRen.BELLATRO.FlowEq
{
    public class FlowEquationException : Exception
    {

        public FlowEquationException() { }
        public FlowEquationException(string message) : base(message) { }
        /// <summary>
        /// Keeps the causing exception as InnerException, so callers can wrap lower-level failures.
        /// </summary>
        public FlowEquationException(string message, Exception innerException)
            : base(message, innerException) { }
    }
}
