/*
 * Packs a kind into the low 8 bits, a level into bits 8 to 11 and flags into bits 11 to 13 of one
 * ushort, keeping only the low 4 bits of level and low 3 of flags.
 */
using System.Diagnostics;

internal readonly struct PackedHeader
{
	public PackedHeader(fht kind, int level, int flags = 0)
	{
		this.value = (ushort)((int)((byte)kind) | (level & 15) << 8 | (flags & 7) << 11);
	}

	public fht GetKind()
	{
		return (fht)(this.value & 255);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort value;
}
