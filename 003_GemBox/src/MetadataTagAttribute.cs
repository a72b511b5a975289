/// <summary>
/// Attribute carrying a name, passed on to AttributeBase, and an optional tag string. It may be
/// applied several times to one target and is not inherited. The one-argument constructor leaves
/// the tag null, and GetTag then returns null.
/// </summary>
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
[System.AttributeUsage(System.AttributeTargets.Assembly | System.AttributeTargets.Class | System.AttributeTargets.Constructor | System.AttributeTargets.Enum | System.AttributeTargets.Event | System.AttributeTargets.Field | System.AttributeTargets.Interface | System.AttributeTargets.Method | System.AttributeTargets.Module | System.AttributeTargets.Property | System.AttributeTargets.Struct, AllowMultiple = true, Inherited = false)]
internal sealed class MetadataTagAttribute : AttributeBase
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string tag;

    public MetadataTagAttribute(string name) : base(name)
    {
    }

    public MetadataTagAttribute(string name, string tag) : base(name)
    {
        this.tag = tag;
    }

    public string GetTag()
    {
        return tag;
    }
}
