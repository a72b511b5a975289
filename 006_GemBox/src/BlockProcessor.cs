/*
 * Copies one 8x8 block of pixels out of a tile into a 64-element buffer, converts it into a vector
 * buffer, then transforms that buffer together with the three QuantTable fields. The constructor
 * allocates both buffers and captures the chunk's resolution and converter, so it must run before
 * Transform. When vector support is missing, a Fallback is created up front and does the transform
 * work instead.
 */
using System;
using System.Runtime.InteropServices;

internal ref partial struct BlockProcessor<T0> where T0 : unmanaged, IPixel<T0>
{
	private QuantTable firstTable;

	private QuantTable secondTable;

	private QuantTable thirdTable;

	private Fallback fallback;

	private Span<T0> pixelBlock;

	private Span<NormalizedVector4SourceJ> vectorBlock;

	private Size2 resolution;

	public BlockProcessor(Chunk<T0> chunk)
	{
		firstTable = default(QuantTable);
		secondTable = default(QuantTable);
		thirdTable = default(QuantTable);
		// Holds exactly 64 pixels, one full 8x8 block as returned by GetBlockSize.
		pixelBlock = MemoryExtensions.AsSpan(new T0[64]);
		// 192 bytes plus the platform padding are reinterpreted as vector elements, so the padding
		// allows for the vector path's alignment or width needs.
		vectorBlock = MemoryMarshal.Cast<byte, NormalizedVector4SourceJ>(MemoryExtensions.AsSpan(new byte[192 + VectorSupport.GetPadding()]));
		resolution = new Size2(chunk.GetWidth(), chunk.GetHeight());
		converter = DocumentExtensions.GetConverter((Handle)chunk);
		// The fallback is only created when vector support is absent. Transform repeats the same
		// check, so the default fallback is never used.
		if (!VectorSupport.IsSupported())
		{
			fallback = Fallback.Create();
			return;
		}
		fallback = default(Fallback);
	}

	private static Size2 GetBlockSize()
	{
		return new Size2(8, 8);
	}

	public void Transform(int xPixels, int yPixels, ref Tile2<T0> tile)
	{
		Blitter<T0>.Copy(tile, pixelBlock, new LineStyle(xPixels, yPixels), GetBlockSize(), resolution);
		Encoder2<T0>.Instance.Convert(converter, pixelBlock, vectorBlock);
		if (VectorSupport.IsSupported())
		{
			VectorSupport.Transform(vectorBlock, ref firstTable, ref secondTable, ref thirdTable);
			return;
		}
		fallback.Transform(vectorBlock, ref firstTable, ref secondTable, ref thirdTable);
	}
}
