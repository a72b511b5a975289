/*
 * Shared read-only constants. There are four ShortQuad values with leading components 1, 4, 8 or
 * 8,8,8 and the rest zero, and two pairs of alias strings resolved once from ResourceStrings when
 * the class initializes.
 */
using System.Collections.Generic;

internal static class SampleTables
{
    public static readonly ShortQuad Depth1 = new ShortQuad(1, 0, 0, 0);
    public static readonly ShortQuad Depth4 = new ShortQuad(4, 0, 0, 0);
    public static readonly ShortQuad Depth8 = new ShortQuad(8, 0, 0, 0);
    public static readonly ShortQuad Depth888 = new ShortQuad(8, 8, 8, 0);

    public static readonly IEnumerable<string> PrimaryAliases = new[] { ResourceStrings.ResolveString(1898403108), ResourceStrings.ResolveString(1898403157) };

    public static readonly IEnumerable<string> SecondaryAliases = new[] { ResourceStrings.ResolveString(1898403137), ResourceStrings.ResolveString(1898403188) };
}
