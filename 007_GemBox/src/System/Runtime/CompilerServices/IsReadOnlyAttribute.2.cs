namespace System.Runtime.CompilerServices
{
    /// <summary> Indicates that the attributed type is read-only. </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.AttributeUsage(AttributeTargets.Struct | AttributeTargets.Class | AttributeTargets.Delegate, Inherited = false)]
    internal sealed class IsReadOnlyAttribute : Attribute
    {  }
}
