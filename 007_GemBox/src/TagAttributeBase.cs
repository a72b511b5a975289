/// <summary>
/// Abstract base attribute that stores one tag string given at construction and returns it from
/// GetTagValue; each subclass sets where the tag may be applied.
/// </summary>
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
internal abstract class TagAttributeBase : System.Attribute
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string tagValue;
    protected TagAttributeBase(string tagValue)
    {
        this.tagValue = tagValue;
    }
    public string GetTagValue()
    {
        return tagValue;
    }
}
