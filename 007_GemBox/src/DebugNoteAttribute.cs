/// <summary>
/// Attribute that holds a key and an optional note, allowed once per target and not inherited.
/// Because of Conditional("DEBUG"), uses are kept in metadata only when the using code compiles
/// with DEBUG defined.
/// </summary>
[System.AttributeUsageAttribute(System.AttributeTargets.All, AllowMultiple = false, Inherited = false)]
[System.Diagnostics.Conditional("DEBUG")]
internal sealed class DebugNoteAttribute : System.Attribute
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string key;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string note;
    /// <summary>
    /// When note is omitted, it stays null.
    /// </summary>
    public DebugNoteAttribute(string key, string note = null)
    {
        this.key = key;
        this.note = note;
    }
    public string GetKey()
    {
        return key;
    }
    public string GetNote()
    {
        return note;
    }
}
