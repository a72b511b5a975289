#nullable enable
namespace Microsoft.CodeAnalysis;

/// <summary>
/// Indicates that a type is a Roslyn-embedded copy of a type from another assembly.
/// </summary>
internal sealed class EmbeddedAttribute : global::System.Attribute
{
    /// <summary>
    /// Marks types the compiler adds to this assembly.
    /// </summary>
    public EmbeddedAttribute()
    {
    }
}
