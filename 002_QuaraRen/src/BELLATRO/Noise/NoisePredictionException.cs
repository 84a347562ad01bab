/*
 * A plain Exception subclass with the three usual constructors, each passing its message and inner
 * exception straight to System.Exception.
 */
using System;

namespace QuaraRen.BELLATRO.Noise {
    public class NoisePredictionException : Exception {
        public NoisePredictionException() {
            /*do nothing */

        }

        public NoisePredictionException( string message ) : base( message ) {
            /*do nothing */

        }


        /// <summary>
        /// Keeps the causing exception as InnerException, so its stack trace stays reachable from
        /// the wrapper.
        /// </summary>
        public NoisePredictionException( string message, Exception innerException ) : base( message, innerException ) {
            /*do nothing */

        }
    }
}
