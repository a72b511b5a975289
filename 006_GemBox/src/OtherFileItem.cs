/// <summary>
/// Names an embedded file of no specific kind, with fixed resource strings for content type and
/// description and a title made of a prefix plus the item number.
/// </summary>
internal sealed class OtherFileItem : KeyedBase
{
    public OtherFileItem(PackageNode node, int number) : base(node, number)
    {

    }

    #region SpecialNames

    public override string GetContentType()
    {
        return ResourceStrings.GetString(-1865395806);
    }

    public override string GetDescription()
    {
        return ResourceStrings.GetString(-1865395758);
    }

    public override string GetTitle()
    {
        return ResourceStrings.GetString(-1865396223) + GetNumber().ToString();
    }

    public override string GetTag()
    {
        // Always empty for this kind of item.
        return string.Empty;
    }

    #endregion
}
