
/// <summary>
/// Because of Conditional("DEBUG"), uses of this attribute are kept in compiled metadata only when
/// DEBUG is defined.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = false, Inherited = false)]
[System.Diagnostics.Conditional("DEBUG")]
internal sealed class KeyAliasAttribute : System.Attribute {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string primaryKey;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string secondaryKey;

    public KeyAliasAttribute(string message, string issueId = null) {
        primaryKey = message;
        secondaryKey = issueId;
    }

    public string GetPrimaryKey() {
        return primaryKey;
    }

    public string GetSecondaryKey() {
        return secondaryKey;
    }
}
