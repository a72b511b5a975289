/// <summary>
/// Attribute that can be placed several times on assemblies, modules, types, members and
/// interfaces. It hands its value to the js base constructor, can keep a fixed tag, and carries a
/// settable Notes string. Derived attributes do not inherit it, and it is left out of coverage and
/// debugger stepping.
/// </summary>
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
[System.AttributeUsage(System.AttributeTargets.Assembly | System.AttributeTargets.Module | System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Enum | System.AttributeTargets.Constructor | System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Event | System.AttributeTargets.Interface, AllowMultiple = true, Inherited = false)]
internal sealed class DeclarationInfoAttribute : js
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string tag;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string notes;

    /// <summary>
    /// Initializes a new instance of the <see cref="DeclarationInfoAttribute"/> class.
    /// </summary>
    public DeclarationInfoAttribute(string value) : base(value) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DeclarationInfoAttribute"/> class with a tag.
    /// </summary>
    public DeclarationInfoAttribute(string value, string tag) : base(value)
    {
        // The tag is set only here. After the one-argument constructor, GetTag returns null.
        this.tag = tag;
    }

    /// <summary>
    /// Gets the tag.
    /// </summary>
    public string GetTag()
    {
        return tag;
    }

    /// <inheritdoc />
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string Notes
    {
        get => notes;
        // Neither constructor sets Notes, so it stays null until something assigns it.
        set => notes = value;
    }
}
