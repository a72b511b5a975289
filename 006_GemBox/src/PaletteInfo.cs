/*
 * KeyedBase subclass built from a PackageNode, always passing 0 to the base. Its descriptive and
 * extension properties return fixed resource strings, and its default suffix is an empty string.
 */
using System.Runtime.CompilerServices;

internal sealed class PaletteInfo : KeyedBase
{
    public PaletteInfo(PackageNode node)
        : base(node, 0)
    {
    }

    [SpecialName]
    public override string __nfbc8493aaa8f6beada00efc3()
    {
        return ResourceStrings.GetString(-1865395645);
    }

    [SpecialName]
    public override string Description()
    {
        return ResourceStrings.GetString(-1865395472);
    }

    [SpecialName]
    public override string Extension()
    {
        return ResourceStrings.GetString(-1865395924);
    }

    [SpecialName]
    public override string DefaultSuffix()
    {
        return string.Empty;
    }
}
