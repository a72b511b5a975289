/// <summary>
/// Name provider whose title, description and subtitle are fixed resource strings, and whose
/// numbered name appends the base class's number to the subtitle string.
/// </summary>
internal sealed class NumberedCounter : NameProviderBase
{
    public NumberedCounter(PackageNode documentClone, int index)
        : base(documentClone, index)
    {
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override string GetTitle()
    {
        return ResourceStrings.GetString(-1865394138);
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override string GetDescription()
    {
        return ResourceStrings.GetString(-1865394056);
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override string GetNumberedName()
    {
        // Concatenates with no separator, so the number's text follows the subtitle string
        // directly; GetSubtitle returns the same string without the number.
        return ResourceStrings.GetString(-1865394008) + this.GetNumber().ToString();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override string GetSubtitle()
    {
        return ResourceStrings.GetString(-1865394008);
    }
}
