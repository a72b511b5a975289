/// <summary>
/// Fixed descriptor for one kind of package part: each member returns a constant resource string,
/// the extension is empty, and the base receives the package node together with 0.
/// </summary>
internal sealed class PartNameSet : KeyedBase
{
    internal PartNameSet(PackageNode a) : base(a, 0)
    {
    }
    public override string __nfbc8493aaa8f6beada00efc3()
    {
        return ResourceStrings.GetString(-1865394020);
    }
    public override string GetRelationshipType()
    {
        return ResourceStrings.GetString(-1865393950);
    }
    public override string GetPartPrefix()
    {
        return ResourceStrings.GetString(-1865392343);
    }
    public override string GetPartName()
    {
        return ResourceStrings.GetString(-1865388990);
    }
    public override string GetExtension()
    {
        return string.Empty;
    }
}
