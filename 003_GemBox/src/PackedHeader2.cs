/*
 * Packs a cell pattern, a level and flags into one ushort; the pattern is cut to its low byte, and
 * GetKind reads only that byte back.
 */
using System.Diagnostics;
internal readonly struct PackedHeader2
{
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private readonly ushort packed;
public PackedHeader2(CellPattern pattern, int level, int flags=0)
{
packed=(ushort)((byte)pattern|(level&15)<<8|(flags&7)<<11);
}
public CellPattern GetKind()
{
return(CellPattern)(packed&255);
}
}
