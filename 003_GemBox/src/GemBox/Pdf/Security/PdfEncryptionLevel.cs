/*
 * Immutable pair of encryption algorithm and key length in bits, with four predefined levels and
 * equality on both fields together.
 */
using System;

namespace GemBox.Pdf.Security;

internal readonly struct PdfEncryptionLevel : IEquatable<PdfEncryptionLevel>
{
    public PdfEncryptionAlgorithm Algorithm { get; }

    public int KeyLength { get; }

    public static readonly PdfEncryptionLevel RC4_40 = new(PdfEncryptionAlgorithm.RC4, 40);

    public static readonly PdfEncryptionLevel RC4_128 = new(PdfEncryptionAlgorithm.RC4, 128);

    public static readonly PdfEncryptionLevel AES_128 = new(PdfEncryptionAlgorithm.AES, 128);

    public static readonly PdfEncryptionLevel AES_256 = new(PdfEncryptionAlgorithm.AES, 256);

    public PdfEncryptionLevel(PdfEncryptionAlgorithm algorithm, int keyLength)
    {
        this.Algorithm = algorithm;
        this.KeyLength = keyLength;
    }

    public bool Equals(PdfEncryptionLevel other) => this.Algorithm == other.Algorithm && this.KeyLength == other.KeyLength;

    public override bool Equals(object? obj) => obj is PdfEncryptionLevel level && this.Equals(level);

    /// <summary>
    /// The key length fills the upper bits and the algorithm value the lower ones; for a 128-bit
    /// key the upper part is 0x800000.
    /// </summary>
    public override int GetHashCode() => this.KeyLength << 16 | (int)this.Algorithm;

    public override string ToString() => Messages.Format("{0}-bit {1}", this.KeyLength, this.Algorithm);

    public static bool operator ==(PdfEncryptionLevel first, PdfEncryptionLevel second) => first.Equals(second);

    public static bool operator !=(PdfEncryptionLevel first, PdfEncryptionLevel second) => !(first == second);
}
