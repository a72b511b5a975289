/*
 * Declares internal marker attributes for readonly and ref-like types.
 */
namespace System.Runtime.CompilerServices
{
	internal sealed class IsReadOnlyAttribute : Attribute { }

	internal sealed class IsByRefLikeAttribute : Attribute { }
}
