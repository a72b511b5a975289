/*
 * A composite crypto provider built over CryptoProvider.providers, plus a lookup from algorithm
 * names to HashAlgorithmKind values. The lookup is ordinal and case-sensitive, and null or
 * unlisted names give HashAlgorithmKind.Unknown rather than throwing.
 */
using System.Collections.Generic;

sealed class HashAlgorithmSet : CryptoProvider.CompositeProvider
{
    internal HashAlgorithmSet(CryptoProvider[] nodes) : base(nodes) { }

    internal static readonly CryptoProvider Default = new HashAlgorithmSet(CryptoProvider.providers);

    private static readonly Dictionary<string, HashAlgorithmKind> algorithms = new Dictionary<string, HashAlgorithmKind>(System.StringComparer.Ordinal) {
        { StringPool.GetString(-1530270694), HashAlgorithmKind.SHA1 },
        { StringPool.GetString(-1530270682), HashAlgorithmKind.SHA256 },
        { StringPool.GetString(-1530270645), HashAlgorithmKind.SHA384 },
        { StringPool.GetString(-1530270616), HashAlgorithmKind.SHA512 },
    };

    public static HashAlgorithmKind GetHashAlgorithm(string value)
    {
        // The null test comes first because Dictionary.TryGetValue throws on a null key.
        return value == null || !algorithms.TryGetValue(value, out var algorithm) ? HashAlgorithmKind.Unknown : algorithm;
    }
}
