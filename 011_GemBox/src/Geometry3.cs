/*
 * Holds a tile header struct that stores glyph metrics together with three integer values.
 */
#pragma warning disable
internal sealed partial class Geometry3
{
  internal partial struct TileHeader
  {
	internal TileHeader(GlyphMetrics metrics, int value1, int value2, int value3)
	{
	  Metrics = metrics;
	  Value1 = value1;
	  Value2 = value2;
	  Value3 = value3;
	}
  }
}
