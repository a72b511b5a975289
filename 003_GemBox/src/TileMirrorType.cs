/*
 * Tile mirroring modes, written through XEnum as none, x, y or xy.
 */
using GemBox.Xml;

internal enum TileMirrorType
{
  [XEnum("none")] None,
  [XEnum("x")] Horizontal,
  [XEnum("y")] Vertical,
  [XEnum("xy")] Both,
}
