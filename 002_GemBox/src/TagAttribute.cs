/// <summary>
/// Attribute for properties, fields and parameters that carries a tag string and an optional array
/// of argument objects, exposed through GetTag and Arguments.
/// </summary>
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
[System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Parameter)]
internal sealed class TagAttribute : System.Attribute
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string tagName ;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly object[] argumentValues ;

    public TagAttribute ( string tag ) {
        tagName = tag ;
        argumentValues = System.Array.Empty<object> () ;
    }

    /// <summary>
    /// A tag on its own binds to the single-argument constructor, which stores an empty array. This
    /// overload keeps whatever array arrives, which is null if null is passed explicitly.
    /// </summary>
    public TagAttribute ( string tag , params object[] arguments ) {
        tagName = tag ;
        argumentValues = arguments ;
    }

    public string GetTag () {
        return tagName ;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public object[] Arguments => argumentValues ;
}
