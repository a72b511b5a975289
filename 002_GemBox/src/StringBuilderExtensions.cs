/*
 * Appends the tail of a string from startIndex on: "hello" with 2 appends "llo".
 */
using System.Runtime.InteropServices;
using System.Text;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal static class StringBuilderExtensions
{
	internal static StringBuilder AppendFromIndex(StringBuilder builder, string value, int startIndex)
	{
		return builder.Append(value, startIndex, value.Length - startIndex);
	}
}
