/*
 * Expands block-encoded data into three-byte pixel entries and turns those entries into pixels of
 * type T. UncompressPixels spreads each block's bytes into a row-major buffer of triples.
 * DecompressPixels reads the triples in order, maps each one through Tables2 and writes the
 * results row by row into a rectangle of the image buffer.
 */
#pragma warning disable
using System;

internal sealed partial class BlockDecoder<T> : ElementReader<T> where T : unmanaged, IPixel<T>
{
  public BlockDecoder(MemoryPool texture, Plane[] codebook, Plane[] finalizeCodebook, ushort[] linear)
  {
	Source2 = texture;
	Tables2 = new BlockDecoderState(codebook, finalizeCodebook);
	Padding = linear;
  }

  private void DecompressPixels(
	ImageBuffer<T> colors,
	int left,
	int top,
	int width,
	int height,
	ReadOnlySpan<byte> indices)
  {
	T val = default(T);
	var index = 0;
	int num2 = 0;
	if (Padding != null)
	  num2 = ColorFactory.ygq(width, Padding[0]);
	for (int index1 = top; index1 < top + height; ++index1)
	{
	  Span<T> span = colors.nyb(index1).Slice(left, width);
	  for (int index2 = 0; index2 < span.Length; ++index2)
	  {
		CompressedValue colorRGB777 = Tables2.abdx(indices[index], indices[index + 1], indices[index + 2]);
		val.__nf38d1d18f081961f6dbb7bc4(colorRGB777);
		span[index2] = val;
		index += 3;
	  }
	  index += num2 * 3;
	}
  }

  private static void UncompressPixels(
	int width,
	int height,
	int blockWidth,
	int blockHeight,
	ReadOnlySpan<byte> compressedData,
	Span<byte> data)
  {
	width += ColorFactory.ygq(width, blockWidth);
	height += ColorFactory.ygq(height, blockHeight);
	int num1 = width / blockWidth;
	int num2 = height / blockHeight;
	int num3 = blockWidth * blockHeight;
	// Each block holds blockWidth*blockHeight per-pixel bytes followed by two shared bytes, so a
	// 4x4 block is 16 + 2 = 18 bytes.
	int length = num3 + 2;
	for (int index1 = num2 - 1; index1 >= 0; --index1)
	{
	  for (int index2 = num1 - 1; index2 >= 0; --index2)
	  {
		int index3 = index1 * num1 + index2;
		ReadOnlySpan<byte> span = compressedData.Slice(index3 * length, length);
		byte num4 = span[num3 + 1];
		byte num5 = span[num3];
		for (int index4 = blockHeight - 1; index4 >= 0; --index4)
		{
		  for (int index5 = blockWidth - 1; index5 >= 0; --index5)
		  {
			// This is the offset of a triple in the padded-width output. Byte 0 comes from the
			// block's per-pixel data, and bytes 1 and 2 come from its two trailing bytes in
			// reverse order.
			int num6 = 3 * ((index1 * blockHeight + index4) * width + index2 * blockWidth + index5);
			data[num6 + 2] = num4;
			data[num6 + 1] = num5;
			data[num6] = span[index4 * blockWidth + index5];
		  }
		}
	  }
	}
  }
}
