/// <summary>
/// Assembly-level attribute, repeatable but not inherited, that stores one tag string at
/// construction and hands it back unchanged from GetTag.
/// </summary>
[System.AttributeUsageAttribute(System.AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
internal sealed class AssemblyTagAttribute : System.Attribute {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string tag;
    public AssemblyTagAttribute(string tag) {
        this.tag = tag;
    }
    public string GetTag() {
        return tag;
    }
}
