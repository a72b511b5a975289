using System;
using System.Diagnostics;

namespace GemBox.Pdf.Security
{
    /// <summary>
    /// Represents document encryption level.
    /// </summary>
    public struct PdfEncryptionLevel : IEquatable<PdfEncryptionLevel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfEncryptionLevel"/> structure.
        /// </summary>
        public PdfEncryptionLevel(PdfEncryptionAlgorithm algorithm, int keyLength)
        {
            this.algorithm = algorithm;
            this.keyLength = keyLength;
        }

        /// <summary>
        /// Gets the encryption algorithm.
        /// </summary>
        public readonly PdfEncryptionAlgorithm Algorithm => algorithm;

        /// <summary>
        /// Gets the encryption key length in bits.
        /// </summary>
        public readonly int KeyLength => keyLength;

        /// <summary>
        /// Determines whether two <see cref="PdfEncryptionLevel"/> objects have the same value.
        /// </summary>
        public bool Equals(PdfEncryptionLevel other) => Algorithm == other.Algorithm && KeyLength == other.KeyLength;

        /// <summary>
        /// Determines whether two <see cref="PdfEncryptionLevel"/> objects have the same value.
        /// </summary>
        public override bool Equals(object obj) => obj is PdfEncryptionLevel other && Equals(other);

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        public override int GetHashCode() => (KeyLength << 16) | (int)Algorithm;

        /// <summary>
        /// Returns a string that represents the current <see cref="PdfEncryptionLevel"/> object.
        /// </summary>
        public override string ToString() => FormatHelpers.FormatInvariant("{{ KeyLength={0} Algorithm={1} }}", new object[] { KeyLength, Algorithm });

        /// <summary>
        /// Determines whether the specified <see cref="PdfEncryptionLevel"/> objects have the same value.
        /// </summary>
        public static bool operator ==(PdfEncryptionLevel first, PdfEncryptionLevel second) => first.Equals(second);

        /// <summary>
        /// Determines whether the specified <see cref="PdfEncryptionLevel"/> objects do not have the same value.
        /// </summary>
        public static bool operator !=(PdfEncryptionLevel first, PdfEncryptionLevel second) => !(first == second);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfEncryptionAlgorithm algorithm;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int keyLength;

        /// <summary>
        /// Represents the encryption level using RC4 algorithm with key length of 40 bits.
        /// </summary>
        public static readonly PdfEncryptionLevel RC4_40 = new PdfEncryptionLevel(PdfEncryptionAlgorithm.RC4, 40);

        /// <summary>
        /// Represents the encryption level using RC4 algorithm with key length of 128 bits.
        /// </summary>
        public static readonly PdfEncryptionLevel RC4_128 = new PdfEncryptionLevel(PdfEncryptionAlgorithm.RC4, 128);

        /// <summary>
        /// Represents the encryption level using AES algorithm with key length of 128 bits.
        /// </summary>
        public static readonly PdfEncryptionLevel AES_128 = new PdfEncryptionLevel(PdfEncryptionAlgorithm.AES, 128);

        /// <summary>
        /// Represents the encryption level using AES algorithm with key length of 256 bits.
        /// </summary>
        public static readonly PdfEncryptionLevel AES_256 = new PdfEncryptionLevel(PdfEncryptionAlgorithm.AES, 256);
    }
}
