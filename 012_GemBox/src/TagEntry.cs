/*
 * An immutable pair of a 16-bit tag code and its name, both set once by the constructor.
 */
using System.Buffers;

internal readonly struct TagEntry
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly ushort tagCode;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly string tagName;

	public TagEntry(ushort code, string name)
	{
		tagCode = code;
		tagName = name;
	}
}
