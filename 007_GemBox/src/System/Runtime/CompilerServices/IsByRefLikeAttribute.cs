/*
 * Empty marker attribute with no members; only its presence carries meaning.
 */
namespace System.Runtime.CompilerServices
{
    internal sealed class IsByRefLikeAttribute : System.Attribute
    {
    }
}
