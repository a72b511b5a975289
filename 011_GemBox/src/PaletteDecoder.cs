/*
 * Decodes bit-packed palette indices into pixels of type T, using a palette built from three
 * planes of 16-bit channel values.
 */
#pragma warning disable
using System;
using System.Numerics;

internal sealed partial class PaletteDecoder<T> : ElementReader<T> where T : unmanaged, IPixel<T>
{
  public PaletteDecoder(ChannelDepths paletteToSlimMap, ushort[] linear)
  {
	BitDepth = paletteToSlimMap.avtm;
	// The palette size follows from the bit depth; for example, a depth of 4 gives 16 entries.
	int paletteCapacity = 1 << BitDepth;
	Palette = CreatePalette(linear, paletteCapacity);
  }

  public override void __n8c8e4827f4e22aaccf6daba1(
	ReadOnlySpan<byte> indexData,
	ImageBuffer<T> colors,
	int left,
	int top,
	int width,
	int height)
  {
	var bitMapper = new BitReader3(indexData);
	for (var index1 = top; index1 < top + height; ++index1)
	{
	  Span<T> span1 = colors.nyb(index1);
	  Span<T> span2 = span1.Slice(left, width);
	  for (var index2 = 0; index2 < span2.Length; ++index2)
	  {
		int val = bitMapper.ReadBits(BitDepth);
		span2[index2] = Palette[val];
	  }
	  // Each row starts on a byte boundary, so any leftover bits at the end of a row are skipped.
	  bitMapper.AlignToByte();
	}
  }

  private static T[] CreatePalette(ushort[] linear, int paletteCapacity)
  {
	T[] tArray = new T[paletteCapacity];
	// The linear array holds a red plane, then a green plane, then a blue plane, each
	// paletteCapacity long, so it needs at least three times that many values.
	int index1 = paletteCapacity;
	int index2 = paletteCapacity * 2;
	for (var index3 = 0; index3 < tArray.Length; ++index3)
	{
	  // Each value is scaled to the range 0 to 1, so 65535 maps to 1; alpha is always 1.
	  float x = (float) linear[index3] / (float) ushort.MaxValue;
	  float y = (float) linear[index1 + index3] / (float) ushort.MaxValue;
	  float z = (float) linear[index2 + index3] / (float) ushort.MaxValue;
	  tArray[index3].__n92c549969775f4b17ce6bdd0(new System.Numerics.Vector4(x, y, z, 1f));
	}
	return tArray;
  }
}
