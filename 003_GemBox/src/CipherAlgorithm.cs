/*
 * Builds a closed catalogue of cipher descriptions as static readonly instances of an immutable
 * struct, each pairing a numeric id with a key size, accepted key lengths, an overhead, a hash
 * size and display and lookup labels. Callers find an entry by id, or by lookup label plus key
 * length. Both searches walk GetAll in declared order, take the first match and throw
 * EncryptionException when nothing matches.
 */
using System;

internal readonly partial struct CipherAlgorithm {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly System.Nullable<TokenKind> Kind;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly string Name;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly int AlgorithmId;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly int KeyBits;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly int[] ValidLengths;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly int Overhead;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly int HashSize;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly string LookupName;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly bool IsVariant;

    /// <summary>
    /// Clones validLengths so later changes to the caller's array cannot reach the stored copy; a
    /// null array throws here.
    /// </summary>
    private CipherAlgorithm(
            System.Nullable<TokenKind> kind,
            string name, int algorithmId, int keyBits, int[] validLengths, int overhead, int hashSize, string lookupName, bool isVariant) {
        Kind = kind;
        Name = name;
        AlgorithmId = algorithmId;
        KeyBits = keyBits;
        ValidLengths = (int[])validLengths.Clone();
        Overhead = overhead;
        HashSize = hashSize;
        LookupName = lookupName;
        IsVariant = isVariant;
    }

    /// <summary>
    /// Accepts twelve key lengths from 40 to 128 in steps of 8, though KeyBits is 64; Overhead is
    /// -1 here, as in Unspecified only.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly CipherAlgorithm StreamVariable = new CipherAlgorithm((TokenKind?)TokenKind.dbac, StringTable.GetLabel(-535711691), 0x6801, 64, new int[] {
        40,
        48,
        56,
        64,
        72,
        80,
        88,
        96,
        104,
        112,
        120,
        128,
    }, -1, 20, StringTable.GetLabel(-535711691), false);
    /// <summary>
    /// The three block entries share one display and lookup label and differ by id and key length,
    /// so FindByNameAndLength picks among them by length: that label with 192 yields Block192.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly CipherAlgorithm Block128 = new CipherAlgorithm((TokenKind?)TokenKind.dbad, StringTable.GetLabel(-535711697), 0x660E, 128, new int[] {
        128,
    }, 0x10, 32, StringTable.GetLabel(-535711697), false);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly CipherAlgorithm Block192 = new CipherAlgorithm((TokenKind?)TokenKind.dbad, StringTable.GetLabel(-535711697), 0x660F, 192, new int[] {
        192,
    }, 0x10, 32, StringTable.GetLabel(-535711697), false);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly CipherAlgorithm Block256 = new CipherAlgorithm((TokenKind?)TokenKind.dbad, StringTable.GetLabel(-535711697), 0x6610, 256, new int[] {
        256,
    }, 0x10, 32, StringTable.GetLabel(-535711697), false);
    /// <summary>
    /// The legacy entries and Unspecified all have AlgorithmId -1 and no Kind, so FindById(-1)
    /// returns LegacyVariable, the first of them in GetAll order.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly CipherAlgorithm LegacyVariable = new CipherAlgorithm(null, StringTable.GetLabel(-535711655), -1, 128, new int[] {
        40,
        48,
        56,
        64,
        72,
        80,
        88,
        96,
        104,
        112,
        120,
        128,
    }, 0x08, 20, StringTable.GetLabel(-535711655), false);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly CipherAlgorithm LegacyShort = new CipherAlgorithm(null, StringTable.GetLabel(-535711661), -1, 64, new int[] {
        64,
    }, 0x08, 32, StringTable.GetLabel(-535711661), false);
    /// <summary>
    /// Lookup label differs from display label here; LegacyAlternate reuses this display label with
    /// another lookup label, so the two stay distinct in FindByNameAndLength.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly CipherAlgorithm Legacy64 = new CipherAlgorithm(null, StringTable.GetLabel(-535711667), -1, 192, new int[] {
        192,
    }, 0x08, 32, StringTable.GetLabel(-535711622), false);
    /// <summary>
    /// The only entry whose IsVariant is true.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly CipherAlgorithm LegacyAlternate = new CipherAlgorithm(null, StringTable.GetLabel(-535711667), -1, 128, new int[] {
        128,
    }, 0x08, 32, StringTable.GetLabel(-535711627), true);
    /// <summary>
    /// Lookup name is the empty string and Overhead and HashSize are -1; key lengths run 1024 to
    /// 4096 in steps of 1024 (0xC00 is 3072).
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly CipherAlgorithm Unspecified = new CipherAlgorithm(null, StringTable.GetLabel(-535711644), -1, 0x0400, new int[] {
        1024,
        2048,
        0xC00,
        4096,
    }, -1, -1, string.Empty, false);
    /// <summary>
    /// Linear search where the earlier entry wins on duplicate ids, e.g. 0x660F returns Block192;
    /// an unknown id is placed between two labels in the exception message.
    /// </summary>
    public static CipherAlgorithm FindById(int id) {
        foreach (CipherAlgorithm algorithm in GetAll()) {
            if (algorithm.AlgorithmId == id) {
                return algorithm;
            }
        }
        throw new EncryptionException(StringTable.GetLabel(-535710818) + id.ToString() + StringTable.GetLabel(-535710842));
    }
    /// <summary>
    /// Matches only when LookupName equals name by ordinal, case-sensitive comparison and keyLength
    /// is listed; the stream label with 100 fails because lengths step by 8, and a null name never
    /// matches.
    /// </summary>
    public static CipherAlgorithm FindByNameAndLength(string name, int keyLength) {
        foreach (CipherAlgorithm algorithm in GetAll()) {
            if (algorithm.LookupName.Equals(name)) {
                foreach (int length in algorithm.ValidLengths) {
                    if (length == keyLength) {
                        return algorithm;
                    }
                }
            }
        }
        throw new EncryptionException(StringTable.GetLabel(-535710818) + name + StringTable.GetLabel(-535622774) + keyLength.ToString() + StringTable.GetLabel(-535710842));
    }
}
