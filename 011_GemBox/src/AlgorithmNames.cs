/*
 * Translates an Oid into an algorithm name by comparing its dotted value against four fixed
 * entries, each paired with its own name string. Any other value throws NotSupportedException.
 */
using System;
using System.Security.Cryptography;

internal static class AlgorithmNames
{
    public static string GetAlgorithmName(Oid oid)
    {
        string value = oid.Value;
        if (value == StringTable.Get(-1060771705))
            return StringTable.Get(-1060772338);
        if (value == StringTable.Get(-1060771693))
            return StringTable.Get(-1060772253);
        if (value == StringTable.Get(-1060771600))
            return StringTable.Get(-1060772271);
        if (value == StringTable.Get(-1060771627))
            return StringTable.Get(-1060771939);

        // The message places the unmatched Oid value between two table strings.
        throw new NotSupportedException(StringTable.Get(-1060771853) + oid.Value + StringTable.Get(-1060736770));
    }

    public static string GetAlgorithmNameFromValue(string value)
    {
        // The string is first resolved to an Oid through DigestAlgorithm2.Instance, then matched
        // by GetAlgorithmName.
        return GetAlgorithmName(DigestAlgorithm2.Instance.GetOid(value));
    }
}
