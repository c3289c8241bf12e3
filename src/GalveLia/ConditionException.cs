using System;

namespace GalveLia.Play {

    /// <summary>
    /// A malformed expression, or a value that does not fit a variable (wrong type, out of range,
    /// unknown flag).
    /// </summary>
    public class ConditionException : Exception {
        public ConditionException(string message) : base(message) {
        }
    }
}
