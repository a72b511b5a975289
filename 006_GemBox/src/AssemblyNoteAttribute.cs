/// <summary>
/// Assembly-level attribute holding one note string, which its constructor passes unchanged to the
/// base class.
/// </summary>
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
[System.AttributeUsageAttribute(System.AttributeTargets.Assembly)]
internal sealed class AssemblyNoteAttribute : AttributeBase {
    public AssemblyNoteAttribute(string note) : base(note) {
    }
}
