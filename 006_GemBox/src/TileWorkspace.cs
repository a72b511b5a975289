/*
 * Copies an 8 by 8 block out of a tile at a given position, converts it with settings taken from
 * the chunk, and stores the 64 converted values in a QuantTable accumulator. As a ref struct it
 * holds spans over two 64-element arrays that are allocated once in the constructor, so each
 * Accumulate call reuses them. The tile shape read from the chunk bounds the copy, and bwsr()
 * chooses which routine fills the accumulator.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal ref struct TileWorkspace<TPixel>
	where TPixel : unmanaged, IPixel<TPixel>
{
	private QuantTable accumulator;
	private readonly Span<TPixel> buffer;
	private readonly Span<NormalizedVector4SourceF> rowBuffer;
	private readonly Size2 tileShape;
	private readonly ExecutionSettings converter;

	public TileWorkspace(Chunk<TPixel> chunk)
	{
		accumulator = default(QuantTable);
		buffer = MemoryExtensions.AsSpan(new TPixel[64]);
		rowBuffer = MemoryExtensions.AsSpan(new NormalizedVector4SourceF[64]);
		tileShape = new Size2(
			chunk.wcv(),
			chunk.wcx()
		);
		converter = DocumentExtensions.afwe(chunk);
	}

	private static Size2 GetBlockSize()
	{
		return new Size2(
			8,
			8
		);
	}

	public void Accumulate(int x, int y, ref Tile2<TPixel> tile)
	{
		Blitter<TPixel>.canv(tile, buffer, new LineStyle(
			x,
			y
		), GetBlockSize(), tileShape);
		Encoder2<TPixel>.cyuq.__n66b61dc0a92ca6e1c3664f3a(converter, buffer, rowBuffer);
		ref QuantTable target = ref accumulator;
		ref NormalizedVector4SourceF source = ref MemoryMarshal.GetReference(rowBuffer);
		if (VectorSupport.bwsr())
		{
			ConvertVectorized(ref source, ref target);
		}
		else
		{
			ConvertScalar(ref source, ref target);
		}
	}

	private static void ConvertVectorized(ref NormalizedVector4SourceF source, ref QuantTable target)
	{
	}

	private static void ConvertScalar(ref NormalizedVector4SourceF source, ref QuantTable target)
	{
		// Each of the 64 row-buffer entries is read by offset from the first element and stored,
		// narrowed to float, at the same index in the accumulator.
		for (int i = 0; i < 64; ++i)
		{
			ref NormalizedVector4SourceF reference = ref Unsafe.Add(ref source, i);
			target[i] = (float)reference.__nfb3270455499623db3f82d12();
		}
	}
}
