/*
 * Empty marker attribute; only its presence on a target carries meaning.
 */
namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}
