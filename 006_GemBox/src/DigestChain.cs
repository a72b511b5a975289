/*
 * Builds a shared DigestChain instance and maps digest algorithm names to HashAlgorithm2 values.
 * Exception creation for bad inputs is delegated to InvalidDigestException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Diagnostics.Tracing;
using System.Text;

internal sealed class DigestChain : DigestInput.DigestInputBase
{
    internal DigestChain(DigestInput[] inputs) : base(inputs)
    {
    }

    /// <summary>
    /// Keys come from the resource table and are compared ordinally, so a lookup matches only the
    /// exact character sequence, case included.
    /// </summary>
    private static readonly Dictionary<string, HashAlgorithm2> AlgorithmsByName =
        new Dictionary<string, HashAlgorithm2>(StringComparer.Ordinal)
        {
            {
                ResourceStrings.GetString(-1865305899), HashAlgorithm2.MD5
            },

            {
                ResourceStrings.GetString(-1865304263), HashAlgorithm2.SHA1
            },

            { ResourceStrings.GetString(-1865305908), HashAlgorithm2.RIPEMD160 },
            {
                ResourceStrings.GetString(-1865304299), HashAlgorithm2.SHA256
            },

            {
                ResourceStrings.GetString(-1865304312), HashAlgorithm2.SHA384
            },

            {
                ResourceStrings.GetString(-1865304213), HashAlgorithm2.SHA512
            }
        };

    /// <summary>
    /// Shared instance built over DigestInput.atlv.
    /// </summary>
    public static readonly DigestInput Instance =
        new DigestChain(DigestInput.atlv);

    protected override System.Exception CreateException(
        DigestInput[] inputs) =>
        new InvalidDigestException(inputs);

    /// <summary>
    /// A null name or an unregistered name yields HashAlgorithm2.Unknown instead of throwing.
    /// </summary>
    public static HashAlgorithm2 FromName(string name) =>
        name != null && AlgorithmsByName.TryGetValue(
            name,
            out var algorithm)
            ? algorithm
            : HashAlgorithm2.Unknown;
}
