/// <summary>
/// Marker for constructors; it has no members and is not itself covered.
/// </summary>
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
[System.AttributeUsage(System.AttributeTargets.Constructor)]
internal sealed class NonUserConstructorAttribute : System.Attribute
{
}
