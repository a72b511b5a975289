/*
 * Supplies display strings for an IndexedEntry. Title, subtitle and caption are fixed resource
 * strings, while the label appends the index from GetIndex to a resource prefix, so index 3 yields
 * that prefix followed by "3".
 */
using System.Runtime.CompilerServices;

internal sealed class NameProvider2 : IndexedEntry
{
    public NameProvider2(PackageNode jsInvoker, int model) : base(jsInvoker, model)
    {
    }

    [SpecialName]
    public override string Title()
    {
        return ResourceStrings.GetString(-1865390791);
    }

    [SpecialName]
    public override string Subtitle()
    {
        return ResourceStrings.GetString(-1865390761);
    }

    [SpecialName]
    public override string Label()
    {
        return ResourceStrings.GetString(-1865390718) + this.GetIndex().ToString();
    }

    [SpecialName]
    public override string Caption()
    {
        return ResourceStrings.GetString(-1865390607);
    }
}
