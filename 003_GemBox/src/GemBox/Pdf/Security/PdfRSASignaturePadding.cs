/*
 * Represents a fixed choice of RSA signature padding, either PKCS#1 v1.5 or PSS, as one of two
 * shared immutable instances. Equality, hashing and the text form all derive from the single mode
 * field. Two instances are therefore equal exactly when they carry the same mode, even if they are
 * different objects.
 */
namespace GemBox.Pdf.Security
{
    using System.Diagnostics;

    /// <summary>
    /// Represents RSA PKCS#1 padding and PSS padding for security or cryptographic services.
    /// </summary>
    internal sealed class PdfRSASignaturePadding : System.IEquatable<PdfRSASignaturePadding>
    {
        /// <summary>
        /// Shared instance returned by Pkcs1. The private constructor lets callers obtain instances
        /// only through these properties.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static readonly PdfRSASignaturePadding pkcs1 = new PdfRSASignaturePadding(PdfRSASignaturePaddingMode.Pkcs1);

        /// <summary>
        /// Gets RSA PKCS#1 v1.5 signature padding.
        /// </summary>
        public static PdfRSASignaturePadding Pkcs1 { get { return pkcs1; } }

        /// <summary>
        /// The only state of an instance. It decides equality, hash code and the string form.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly PdfRSASignaturePaddingMode mode;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static readonly PdfRSASignaturePadding pss = new PdfRSASignaturePadding(PdfRSASignaturePaddingMode.Pss);

        /// <summary>
        /// Gets RSASSA-PSS signature padding (PKCS#1 v2.1).
        /// </summary>
        public static PdfRSASignaturePadding Pss { get { return pss; } }

        /// <summary>
        /// Private, so the Pkcs1 and Pss instances are the only ones that can be created.
        /// </summary>
        private PdfRSASignaturePadding(PdfRSASignaturePaddingMode mode)
        {
            this.mode = mode;
        }

        #region Equality members

        /// <summary>
        /// Returns a value indicating whether this instance and a specified <see cref="PdfRSASignaturePadding"/> object represent the same value.
        /// </summary>
        /// <param name="other">An object to compare to this instance.</param>
        /// <returns><b>true</b> if <c>otherObject</c> and this instance represent the same value; otherwise, <b>false</b>.</returns>
        public bool Equals(PdfRSASignaturePadding? other)
        {
            // Null never equals an instance. Otherwise instances are compared by mode, not by
            // reference.
            return other != null && this.mode == other.mode;
        }

        /// <summary>
        /// Returns a value indicating whether this instance is equal to a specified object.
        /// </summary>
        /// <param name="obj">An object to compare with this instance.</param>
        /// <returns><b>true</b> if <c>obj</c> is an instance of <see cref="PdfRSASignaturePadding"/> and equals the value of this instance; otherwise, <b>false</b>.</returns>
        public override bool Equals(object? obj)
        {
            return this.Equals(obj as PdfRSASignaturePadding);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // Uses the mode's hash, so equal instances always hash alike.
            return this.mode.GetHashCode();
        }

        #endregion Equality members

        /// <summary>
        /// Returns a <see cref="string"/> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="string"/> that represents this instance.</returns>
        public override string ToString()
        {
            // Returns the property name for known modes. Any other mode falls back to the default
            // type-name text.
            switch (this.mode)
            {
                case PdfRSASignaturePaddingMode.Pkcs1: return nameof(Pkcs1);
                case PdfRSASignaturePaddingMode.Pss: return nameof(Pss);
                default: return base.ToString();
            }
        }

        /// <summary>
        /// Indicates whether the values of two specified <see cref="PdfRSASignaturePadding"/> objects are equal.
        /// </summary>
        /// <param name="left">A <see cref="PdfRSASignaturePadding"/> object to compare.</param>
        /// <param name="right">A <see cref="PdfRSASignaturePadding"/> object to compare.</param>
        /// <returns>true if v1 and v2 have the same value; otherwise, <b>false</b>.</returns>
        public static bool operator ==(PdfRSASignaturePadding? left, PdfRSASignaturePadding? right)
        {
            // Two nulls are equal, and null never equals an instance. When left is non-null, the
            // comparison uses the mode-based Equals.
            return left is not null ? left.Equals(right) : right is null;
        }

        /// <summary>
        /// Indicates whether two specified <see cref="PdfRSASignaturePadding"/> objects are not equal.
        /// </summary>
        /// <param name="left">A <see cref="PdfRSASignaturePadding"/> object to compare.</param>
        /// <param name="right">A <see cref="PdfRSASignaturePadding"/> object to compare.</param>
        /// <returns>true if v1 and v2 do not have the same value; otherwise, <b>false</b>.</returns>
        public static bool operator !=(PdfRSASignaturePadding? left, PdfRSASignaturePadding? right)
        {
            return !(left == right);
        }
    }
}
