namespace Microsoft.CodeAnalysis
{
    using System;

    /// <summary>Indicates that the attributed type is embedded.</summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.AttributeUsage(AttributeTargets.Struct | AttributeTargets.Class | AttributeTargets.Delegate | AttributeTargets.Interface | AttributeTargets.Enum, Inherited = false)]
    internal sealed class EmbeddedAttribute : Attribute
    {  }
}
