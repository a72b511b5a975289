/*
 * Holds one read-only reference to an array of thirty-three character arrays, each made from a
 * string literal with ToCharArray when the class is first initialized.
 */
using System.Collections.Generic;

internal static class IdentifierCatalog
{
    /// <summary>
    /// Typed as IEnumerable&lt;char[]&gt;, so callers enumerate it in literal order; every caller
    /// shares the same array and the same char arrays, so a change made through one reference is
    /// seen by all of them.
    /// </summary>
    public static readonly IEnumerable<char[]> Identifiers = new[]
    {
        "KEY-PLACEHOLDER-01".ToCharArray(),
        "KEY-PLACEHOLDER-02".ToCharArray(),
        "KEY-PLACEHOLDER-03".ToCharArray(),
        "KEY-PLACEHOLDER-04".ToCharArray(),
        "KEY-PLACEHOLDER-05".ToCharArray(),
        "KEY-PLACEHOLDER-06".ToCharArray(),
        "KEY-PLACEHOLDER-07".ToCharArray(),
        "KEY-PLACEHOLDER-08".ToCharArray(),
        "KEY-PLACEHOLDER-09".ToCharArray(),
        "KEY-PLACEHOLDER-10".ToCharArray(),
        "KEY-PLACEHOLDER-11".ToCharArray(),
        "KEY-PLACEHOLDER-12".ToCharArray(),
        "KEY-PLACEHOLDER-13".ToCharArray(),
        "KEY-PLACEHOLDER-14".ToCharArray(),
        "KEY-PLACEHOLDER-15".ToCharArray(),
        "KEY-PLACEHOLDER-16".ToCharArray(),
        "KEY-PLACEHOLDER-17".ToCharArray(),
        "KEY-PLACEHOLDER-18".ToCharArray(),
        "KEY-PLACEHOLDER-19".ToCharArray(),
        "KEY-PLACEHOLDER-20".ToCharArray(),
        "KEY-PLACEHOLDER-21".ToCharArray(),
        "KEY-PLACEHOLDER-22".ToCharArray(),
        "KEY-PLACEHOLDER-23".ToCharArray(),
        "KEY-PLACEHOLDER-24".ToCharArray(),
        "KEY-PLACEHOLDER-25".ToCharArray(),
        "KEY-PLACEHOLDER-26".ToCharArray(),
        "KEY-PLACEHOLDER-27".ToCharArray(),
        "KEY-PLACEHOLDER-28".ToCharArray(),
        "KEY-PLACEHOLDER-29".ToCharArray(),
        "KEY-PLACEHOLDER-30".ToCharArray(),
        "KEY-PLACEHOLDER-31".ToCharArray(),
        "KEY-PLACEHOLDER-32".ToCharArray(),
        "KEY-PLACEHOLDER-33".ToCharArray(),
    };
}
