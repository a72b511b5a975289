/*
 * Member-less marker attribute whose presence on a target is the whole information.
 */
namespace System.Runtime.CompilerServices
{
    internal sealed class IsReadOnlyAttribute : System.Attribute
    {
    }
}
