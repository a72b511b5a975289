/*
 * Fills a rectangle of target pixels from packed three-byte Lab samples. It walks rows y to
 * y+height-1, and the columns from x across width in each row. Each sample goes through one shared
 * static LabConverter.
 */
using System;
using System.Numerics;

internal sealed class LabPixelConverter<TPixel> : ColorConverterBase<TPixel> where TPixel : unmanaged, IElement<TPixel>
{
	private static readonly LabConverter Converter = new LabConverter();

	public override void Convert(ReadOnlySpan<byte> source, PixelRowSource<TPixel> target, int x, int y, int width, int height)
	{
		TPixel pixel = default(TPixel);
		// The offset runs on across rows, so source must hold at least width × height × 3 bytes.
		int offset = 0;

		for (int row = y; row < y + height; row++)
		{
			Span<TPixel> line = target.xuu(row).Slice(x, width);

			for (int column = 0; column < line.Length; column++)
			{
				// 0.003921569 is about 1/255, so byte 255 becomes lightness 100. The next two
				// bytes are read as signed, so 200 becomes -56.
				float lightness = source[offset] * 100f * 0.003921569f;
				LabSample sample = new LabSample(lightness, (sbyte)source[offset + 1], (sbyte)source[offset + 2]);
				LabValue color = Converter.botn(in sample);

				pixel.__ne942f695675a50d8a117af5b(new Vector4(color.atia, color.atib, color.atic, 1f));
				line[column] = pixel;
				offset += 3;
			}
		}
	}
}
