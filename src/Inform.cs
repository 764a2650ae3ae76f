using System;
using System.Runtime.CompilerServices;

namespace ZendeNex
{
    /// <summary>
    /// Reports to the browser console: errors as errors and warnings as warnings.
    /// </summary>
    public static class Inform
    {
        public static void RawError(string msg)
        {
            Script.Literal("console.error({0})", msg);
        }

        public static void Error(string msg)
        {
            RawError(msg);
        }

        [AlternateSignature]
        public static extern void Warn(string msg);

        /// <summary>
        /// With a value, {0} in the format is replaced by it.
        /// </summary>
        public static void Warn(string format, object value)
        {
            Script.Literal("console.warn({0})", Arguments.Length > 1 ? String.Format(format, value) : format);
        }
    }
}
