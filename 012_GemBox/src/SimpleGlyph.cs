/*
 * Stores a glyph's points, contour end indexes, bounds and instruction bytes, and hands them out
 * as GlyphData with the overlap flag false; GetGlyphData does not read its kind argument.
 */
using System;

internal sealed class SimpleGlyph : ly {
private readonly ced[] points;
private readonly ushort[] contourEnds;
private readonly ElementBounds2 compositeInfo;
private readonly byte[] instructions;
public SimpleGlyph(ced[] points, ushort[] contourEnds, ElementBounds2 compositeInfo, byte[] instructions) {
this.points = points;
this.contourEnds = contourEnds;
this.compositeInfo = compositeInfo;
this.instructions = instructions;
}
/// <summary>
/// Uses empty arrays rather than null, so HasPoints on the resulting data is false and loops over
/// points or ends run zero times.
/// </summary>
public SimpleGlyph(ElementBounds2 compositeInfo) {
points = Array.Empty<ced>();
contourEnds = Array.Empty<ushort>();
instructions = Array.Empty<byte>();
this.compositeInfo = compositeInfo;
}
/// <summary>
/// The arrays themselves are passed, not copies, so TransformPoints or AddPhantomPoints on the
/// result change this glyph's points. Call GlyphData.Clone first to keep the originals.
/// </summary>
public override GlyphData GetGlyphData(ResourceKind11 kind) {
return new GlyphData(points, contourEnds, compositeInfo, instructions, useYFlag: false);
}
private static void ReadFlags(BigEndianReader reader, Span<GlyphFlag> flags) {
int index = 0;
int repeatCount = 0;
GlyphFlag flag = GlyphFlag.ControlPoint;
while (index < flags.Length) {
if (repeatCount > 0) {
repeatCount--;
} else {
flag = (GlyphFlag) reader.angf();
if ((flag & GlyphFlag.Repeat) == GlyphFlag.Repeat)
repeatCount = reader.anfp();
}
flags[index++] = flag;
}
}
private static void ReadCoordinates(BigEndianReader reader, Span<short> coordinates, ReadOnlySpan<GlyphFlag> flags, GlyphFlag byteFlag, GlyphFlag sameFlag) {
short current = 0;
for (int index = 0; index < coordinates.Length; index++) {
short val;
if ((flags[index] & byteFlag) == byteFlag) {
byte delta = reader.anfp();
val = (short) ((flags[index] & sameFlag) == sameFlag ? delta : -delta);
} else if ((flags[index] & sameFlag) == sameFlag) {
val = 0;
} else {
val = reader.anfs();
}
current += val;
coordinates[index] = current;
}
}
private enum GlyphFlag : byte {
ControlPoint = 0,
OnCurve = 1 << 0,
XByte = 1 << 1,
YByte = 1 << 2,
Repeat = 1 << 3,
XSignOrSame = 1 << 4,
YSignOrSame = 1 << 5,
}
}
