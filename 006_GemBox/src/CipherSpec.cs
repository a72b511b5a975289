/*
 * Describes a cipher as an algorithm paired with a key size in bits. Four common pairs are kept as
 * static instances. Two specs are equal only when both the algorithm and the key size match, and
 * the == and != operators use that same test. ToString formats the key size and the algorithm
 * through a resource string.
 */
using System;

internal struct CipherSpec : IEquatable<CipherSpec>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly CipherAlgorithm algorithm;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int keySize;

    public CipherSpec(CipherAlgorithm algorithm, int keyBits)
    {
        this.algorithm = algorithm;
        keySize = keyBits;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly CipherSpec Rc4Bits40 = new CipherSpec(CipherAlgorithm.RC4, 40);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly CipherSpec Rc4Bits128 = new CipherSpec(CipherAlgorithm.RC4, 128);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly CipherSpec AesBits128 = new CipherSpec(CipherAlgorithm.AES, 128);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly CipherSpec AesBits256 = new CipherSpec(CipherAlgorithm.AES, 256);
    public readonly CipherAlgorithm GetAlgorithm()
        => algorithm;

    public readonly int GetKeySize()
        => keySize;

    /// <summary>
    /// Compares through the accessors, so this test and GetHashCode read the same two fields.
    /// </summary>
    public bool Equals(CipherSpec other)
        => GetAlgorithm() == other.GetAlgorithm() && GetKeySize() == other.GetKeySize();

    public override bool Equals(object obj)
        => obj is CipherSpec other && Equals(other);

    /// <summary>
    /// Shifts the key size into the upper 16 bits and ORs in the algorithm's integer value. For
    /// example, a key size of 256 becomes 16777216 before the OR. Equal specs therefore always
    /// produce equal hashes.
    /// </summary>
    public override int GetHashCode()
        => (GetKeySize() << 16) | (int)GetAlgorithm();

    public override string ToString()
        => StringFormatter.amed(ResourceStrings.GetString(-1864746114), new object[] { GetKeySize(), GetAlgorithm() });

    public static bool operator ==(CipherSpec left, CipherSpec right)
        => left.Equals(right);

    public static bool operator !=(CipherSpec left, CipherSpec right)
        => !(left == right);
}
