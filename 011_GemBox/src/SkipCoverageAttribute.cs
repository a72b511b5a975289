[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
[System.AttributeUsage(System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Parameter, Inherited = false)]
internal sealed class SkipCoverageAttribute : System.Attribute {
    public SkipCoverageAttribute() {
    }
}
