using System;
using System.Runtime.Serialization;

namespace GemBox.Imaging
{
    /// <summary>
    /// The exception that is thrown when the non-existent or expired license is used.
    /// </summary>
    public sealed class LicenseException : Exception
    {
        /// <summary>
        /// Only the library itself creates this exception; all public constructors are absent.
        /// </summary>
        internal LicenseException()
        {
        }

        internal LicenseException(string message) : base(message)
        {
        }

        internal LicenseException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor used by binary serialization.
        /// </summary>
        private LicenseException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
