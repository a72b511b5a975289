/*
 * Holds the tiling geometry of one image component: a channel count, width and height multipliers,
 * a depth and an index, plus a frame buffer. ComputeTiling uses the BitmapLayer metrics, counted
 * in 8-pixel blocks, to derive the tile counts, the origin and the extent. Read those values only
 * after that call, and call SetTargetSize before it, because the extent depends on the target
 * size. Dispose releases the buffer and clears it, so a second call does nothing.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class Tile : IDisposable, IShapeGeometry2
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly MemoryPool memoryPool;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte channels;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int position;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int width;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int height;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ImageBuffer<Frame> buffer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private BoxSize extent;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int depth;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int index;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private BoxSize origin;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private BoxSize targetSize;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int tilesX;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int tilesY;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int offsetX;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int offsetY;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly BitmapLayer metrics;

	public Tile(MemoryPool memoryPool, BitmapLayer metrics, byte channels, int width, int height, byte depth, int index)
	{
		this.memoryPool = memoryPool;
		this.metrics = metrics;
		this.channels = channels;
		this.width = width;
		this.height = height;
		// The target size defaults to (width, height); a later SetTargetSize must come before
		// ComputeTiling to affect the extent.
		SetTargetSize(new BoxSize(GetWidth(), GetHeight()));
		this.depth = depth;
		this.index = index;
	}

	public byte GetChannels()
	{
		return channels;
	}

	public int GetPosition()
	{
		return position;
	}

	public void SetPosition(int value)
	{
		position = value;
	}

	public int GetWidth()
	{
		return width;
	}

	public int GetHeight()
	{
		return height;
	}

	[SpecialName]
	public ImageBuffer<Frame> GetBuffer()
	{
		return buffer;
	}

	private void SetBuffer(ImageBuffer<Frame> value)
	{
		buffer = value;
	}

	[SpecialName]
	public BoxSize GetExtent()
	{
		return extent;
	}

	private void SetExtent(BoxSize value)
	{
		extent = value;
	}

	[SpecialName]
	public int Depth()
	{
		return depth;
	}

	[SpecialName]
	public int Index()
	{
		return index;
	}

	[SpecialName]
	public BoxSize GetOrigin()
	{
		return origin;
	}

	private void SetOrigin(BoxSize value)
	{
		origin = value;
	}

	[SpecialName]
	public BoxSize GetTargetSize()
	{
		return targetSize;
	}

	public void SetTargetSize(BoxSize value)
	{
		targetSize = value;
	}

	public int GetTilesX()
	{
		return tilesX;
	}

	private void SetTilesX(int value)
	{
		tilesX = value;
	}

	public int GetTilesY()
	{
		return tilesY;
	}

	private void SetTilesY(int value)
	{
		tilesY = value;
	}

	public int GetOffsetX()
	{
		return offsetX;
	}

	public void SetOffsetX(int value)
	{
		offsetX = value;
	}

	public int GetOffsetY()
	{
		return offsetY;
	}

	public void SetOffsetY(int value)
	{
		offsetY = value;
	}

	public BitmapLayer GetMetrics()
	{
		return metrics;
	}

	public void Dispose()
	{
		// The buffer is set to null after disposal, so repeated Dispose calls are harmless.
		GetBuffer()?.Dispose();
		SetBuffer(null);
	}

	public void ComputeTiling(int tileWidth, int tileHeight)
	{
		// Worked example: metrics width 20 gives ceil(20 / 8) = 3 blocks. Times width 2 is 6, and
		// divided by tile width 4 and rounded up gives 2 tiles.
		SetTilesX((int)MathF.Ceiling(MathF.Ceiling(GetMetrics().GetWidth() / 8f) * GetWidth() / tileWidth));
		// Same block rounding as tilesX, using the metrics height, the height multiplier and the
		// tile height.
		SetTilesY((int)MathF.Ceiling(MathF.Ceiling(GetMetrics().GetHeight() / 8f) * GetHeight() / tileHeight));
		// The origin scales the layer's offset by the multiplier; an offset of 3 with a width of 2
		// gives an origin x of 6.
		int originX = GetMetrics().GetOffsetX() * GetWidth();
		int originY = GetMetrics().GetOffsetY() * GetHeight();
		SetOrigin(new BoxSize(originX, originY));
		// The extent comes from ScaleCalculator.ajvd applied to the tile size and the current
		// target size.
		SetExtent(ScaleCalculator.ajvd(new BoxSize(tileWidth, tileHeight), GetTargetSize()));
		// A zero extent in either direction is passed to ErrorHandler.aoov().
		if (GetExtent().cafd() == 0 || GetExtent().caff() == 0)
		{
			ErrorHandler.aoov();
		}
	}
}
