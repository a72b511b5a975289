/*
 * Lists the catalogue entries in a fixed order and gives the struct value equality; GetAll is a
 * lazy iterator whose order decides which entry the lookups return first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

readonly partial struct CipherAlgorithm {
    public static IEnumerable<CipherAlgorithm> GetAll() {
        yield return StreamVariable;
        yield return Block128;
        yield return Block192;
        yield return Block256;
        yield return LegacyVariable;
        yield return LegacyShort;
        yield return Legacy64;
        yield return LegacyAlternate;
        yield return Unspecified;
    }

    #region Operator overloads

    public static bool operator ==(CipherAlgorithm left,
            CipherAlgorithm right) => left.ValueEquals(right);

    public static bool operator !=(CipherAlgorithm left,
            CipherAlgorithm right) => !(left == right);

    /// <summary>
    /// ValidLengths is compared by reference, and every constructor call clones its array, so only
    /// copies of one entry share an array and compare equal.
    /// </summary>
    public bool ValueEquals(CipherAlgorithm other) =>
        this.Kind == other.Kind && this.Name == other.Name &&
        this.AlgorithmId == other.AlgorithmId && this.KeyBits == other.KeyBits && object.Equals(this.ValidLengths, other.ValidLengths) &&
        this.Overhead == other.Overhead && this.HashSize == other.HashSize &&
        this.LookupName == other.LookupName && this.IsVariant == other.IsVariant;

    public override bool Equals(object obj) =>
        obj is CipherAlgorithm ? this.ValueEquals((
        CipherAlgorithm)obj) : false;

    /// <summary>
    /// Multiplies by 397 and XORs in each field; the array adds its reference hash, matching
    /// ValueEquals, and a null Kind hashes to 0.
    /// </summary>
    public override int GetHashCode() =>
        (((((((this.Kind.GetHashCode() * 397 ^
        (this.Name != null ? this.Name.GetHashCode() : 0)) * 397 ^ this.AlgorithmId) * 397 ^ this.KeyBits) * 397 ^
        (this.ValidLengths != null ? this.ValidLengths.GetHashCode() : 0)) * 397 ^ this.Overhead) * 397 ^ this.HashSize) * 397 ^
        (this.LookupName != null ? this.LookupName.GetHashCode() : 0)) * 397 ^ this.IsVariant.GetHashCode();

    #endregion
}
