/*
 * Two small helpers. IsNonEmpty throws ArgumentNullException for a null array and otherwise
 * reports whether Length is above zero. AppendFrom appends the tail of value that begins at
 * startIndex.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

[StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = CharSet.Auto)]
internal static class ArrayStringHelpers
{
	internal static bool IsNonEmpty<T>(T[] array)
	{
		if (array == null)
			throw new ArgumentNullException();
		return !(array.Length == 0);
	}

	internal static StringBuilder AppendFrom(StringBuilder builder, string value, int startIndex)
	{
		return builder.Append(value, startIndex, value.Length - startIndex);
	}
}
