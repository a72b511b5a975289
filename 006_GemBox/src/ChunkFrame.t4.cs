/*
 * Groups a header point with a left and a right node in one immutable value whose fields the
 * debugger hides.
 */
using System.Diagnostics;

internal readonly struct ChunkFrame
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]

		public readonly ContourPoint3 Header;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]

		public readonly LayoutNode3 Left;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]

		public readonly LayoutNode3 Right;

	/// <summary>
	/// Stores the three values exactly as given.
	/// </summary>
	public ChunkFrame(ContourPoint3 header, LayoutNode3 left, LayoutNode3 right)
	{
		Header = header;
		Left = left;
		Right = right;
	}
}
