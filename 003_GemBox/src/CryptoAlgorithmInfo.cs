/*
 * Describes a fixed set of cipher configurations as immutable values, each pairing a kind, two
 * names and a numeric id with key-size data, a provider type, a round count and a legacy flag.
 * GetAll yields the nine static instances in a fixed order. Both lookup methods walk that
 * sequence, return the first match and throw LookupFailedException when nothing fits. Equality
 * compares every field, using ordinal comparison for strings.
 */
using System;
using System.Collections.Generic;
internal readonly struct CryptoAlgorithmInfo {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly System.Nullable<LookupEntry> Kind;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly string Name;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly int Id;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly int KeySize;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly int[] KeySizes;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly int ProviderType;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly int Rounds;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly string AlgorithmName;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly bool IsLegacy;
    private CryptoAlgorithmInfo(System.Nullable<LookupEntry> kind, string name, int id, int keySize, int[] keySizes, int providerType, int rounds, string algorithmName, bool isLegacy) {
        Kind = kind;
        Name = name;
        Id = id;
        KeySize = keySize;
        // The array is copied, so later changes to the caller's array do not reach this instance.
        // Copies of the struct itself still share this one array.
        KeySizes = (int[])keySizes.Clone();
        ProviderType = providerType;
        Rounds = rounds;
        AlgorithmName = algorithmName;
        IsLegacy = isLegacy;
    }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly CryptoAlgorithmInfo VariableKeyStream = new CryptoAlgorithmInfo(new System.Nullable<LookupEntry>(LookupEntry.Primary), StringTable.avjf(247378067), 26625, 64, new int[] {40, 48, 56, 64, 72, 80, 88, 96, 104, 112, 120, 128}, -1, 20, StringTable.avjf(247378067), false);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly CryptoAlgorithmInfo Block128 = new CryptoAlgorithmInfo(new System.Nullable<LookupEntry>(LookupEntry.Secondary), StringTable.avjf(247378057), 26126, 128, new int[] {128}, 16, 32, StringTable.avjf(247378057), false);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly CryptoAlgorithmInfo Block192 = new CryptoAlgorithmInfo(new System.Nullable<LookupEntry>(LookupEntry.Secondary), StringTable.avjf(247378057), 26127, 192, new int[] {192}, 16, 32, StringTable.avjf(247378057), false);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly CryptoAlgorithmInfo Block256 = new CryptoAlgorithmInfo(new System.Nullable<LookupEntry>(LookupEntry.Secondary), StringTable.avjf(247378057), 26128, 256, new int[] {256}, 16, 32, StringTable.avjf(247378057), false);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly CryptoAlgorithmInfo VariableKeyCipher = new CryptoAlgorithmInfo(default, StringTable.avjf(247378175), -1, 128, new int[] {40, 48, 56, 64, 72, 80, 88, 96, 104, 112, 120, 128}, 8, 20, StringTable.avjf(247378175), false);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly CryptoAlgorithmInfo SingleKey64Cipher = new CryptoAlgorithmInfo(default, StringTable.avjf(247378165), -1, 64, new int[] {64}, 8, 32, StringTable.avjf(247378165), false);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly CryptoAlgorithmInfo SingleKey192Cipher = new CryptoAlgorithmInfo(default, StringTable.avjf(247378155), -1, 192, new int[] {192}, 8, 32, StringTable.avjf(247378140), false);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly CryptoAlgorithmInfo LegacySingleKey128Cipher = new CryptoAlgorithmInfo(default, StringTable.avjf(247378155), -1, 128, new int[] {128}, 8, 32, StringTable.avjf(247378131), true);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly CryptoAlgorithmInfo AsymmetricKeyExchange = new CryptoAlgorithmInfo(default, StringTable.avjf(247378114), -1, 1024, new int[] {1024, 2048, 3072, 4096}, -1, -1, string.Empty, false);
    /// <summary>
    /// The order matters, because both lookups return the first matching instance in this sequence.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<CryptoAlgorithmInfo> GetAll() {
        yield return VariableKeyStream;
        yield return Block128;
        yield return Block192;
        yield return Block256;
        yield return VariableKeyCipher;
        yield return SingleKey64Cipher;
        yield return SingleKey192Cipher;
        yield return LegacySingleKey128Cipher;
        yield return AsymmetricKeyExchange;
    }
    public static bool operator ==(CryptoAlgorithmInfo left, CryptoAlgorithmInfo right) {
        return left.IsEqualTo(right);
    }
    public static bool operator !=(CryptoAlgorithmInfo left, CryptoAlgorithmInfo right) {
        return !(left == right);
    }
    public bool IsEqualTo(CryptoAlgorithmInfo other) {
        // KeySizes is compared with object.Equals, which for arrays compares references. Two
        // values are therefore equal only when they share one array, as struct copies of the same
        // static instance do.
        return System.Nullable.Equals<LookupEntry>(Kind, other.Kind) && string.Equals(Name, other.Name, System.StringComparison.Ordinal) && (Id == other.Id && (KeySize == other.KeySize && object.Equals(KeySizes, other.KeySizes))) && (ProviderType == other.ProviderType && Rounds == other.Rounds) && string.Equals(AlgorithmName, other.AlgorithmName, System.StringComparison.Ordinal) && IsLegacy == other.IsLegacy;
    }
    public override bool Equals(object obj) {
        if (obj is CryptoAlgorithmInfo) {
            CryptoAlgorithmInfo other = (CryptoAlgorithmInfo)obj;
            return IsEqualTo(other);
        }
        return false;
    }
    public override int GetHashCode() {
        // Each field is folded in by multiplying the running value by 397 and XOR-ing, with
        // overflow wrapping in the default unchecked context. Null strings and arrays contribute
        // 0, and the array contributes its reference hash, which keeps this consistent with
        // IsEqualTo.
        return (((((((Kind.GetHashCode() * 397 ^ (Name != null ? Name.GetHashCode() : 0)) * 397 ^ Id) * 397 ^ KeySize) * 397 ^ (KeySizes != null ? KeySizes.GetHashCode() : 0)) * 397 ^ ProviderType) * 397 ^ Rounds) * 397 ^ (AlgorithmName != null ? AlgorithmName.GetHashCode() : 0)) * 397 ^ IsLegacy.GetHashCode();
    }
    public static CryptoAlgorithmInfo FindById(int id) {
        foreach (CryptoAlgorithmInfo algorithm in GetAll()) {
            if (algorithm.Id == id) {
                return algorithm;
            }
        }
        // This line is reached only when no instance in GetAll has the given id, and the message
        // embeds that id.
        throw new LookupFailedException(StringTable.avjf(247378744) + id.ToString() + StringTable.avjf(247378720));
    }
    public static CryptoAlgorithmInfo FindByNameAndKeySize(string algorithmName, int keySize) {
        foreach (CryptoAlgorithmInfo algorithm in GetAll()) {
            // This comparison is ordinal and case-sensitive, and a null algorithmName matches
            // nothing. When several instances share a name, the key size decides which one is
            // returned. If more than one lists that size, the earliest in GetAll wins.
            if (algorithm.AlgorithmName.Equals(algorithmName)) {
                foreach (int size in algorithm.KeySizes) {
                    if (size == keySize) {
                        return algorithm;
                    }
                }
            }
        }
        // This line is reached when no instance has both the name and the key size, and the
        // message embeds both requested values.
        throw new LookupFailedException(StringTable.avjf(247378744) + algorithmName + StringTable.avjf(247204652) + keySize.ToString() + StringTable.avjf(247378720));
    }
}
