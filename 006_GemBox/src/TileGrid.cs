/*
 * Holds the geometry of an image split into tiles: the tile size, the tile offsets and a component
 * depth, plus the tile counts, scaled size and bounds that Initialize derives. Initialize works
 * from the image dimensions in imageInfo and from a horizontal and a vertical factor. The
 * constructor only records its inputs and sets the target size to the tile size. Until Initialize
 * runs, the tile counts, scaled size and bounds keep their defaults. Position, scanline and tile
 * indices are plain settable state for callers, and Dispose releases the current tile buffer.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class TileGrid : IDisposable, ITileSource
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly MemoryPool memoryPool;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte componentDepth;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int position;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int tileWidth;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int tileHeight;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ImageBuffer<Tile> currentTile;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Size2 bounds;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int tileOffsetX;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int tileOffsetY;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Size2 scaledSize;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Size2 targetSize;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int tilesAcross;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int tilesDown;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int scanlineIndex;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int tileIndex;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TextureData imageInfo;

	public TileGrid(MemoryPool memoryPool, TextureData imageInfo, byte componentDepth, int tileWidth, int tileHeight, byte tileOffsetX, int tileOffsetY)
	{
		this.memoryPool = memoryPool;
		this.imageInfo = imageInfo;
		this.componentDepth = componentDepth;
		this.tileWidth = tileWidth;
		this.tileHeight = tileHeight;
		// Target size starts out equal to the tile size. Initialize uses it to compute the bounds,
		// so any change through SetTargetSize must come before that call.
		SetTargetSize(new Size2(GetTileWidth(), GetTileHeight()));
		this.tileOffsetX = tileOffsetX;
		this.tileOffsetY = tileOffsetY;
	}

	public byte GetComponentDepth()
	{
		return componentDepth;
	}

	public int GetPosition()
	{
		return position;
	}

	public void SetPosition(int value)
	{
		position = value;
	}

	public int GetTileWidth()
	{
		return tileWidth;
	}

	public int GetTileHeight()
	{
		return tileHeight;
	}

	[SpecialName]
	public ImageBuffer<Tile> GetCurrentTile()
	{
		return currentTile;
	}

	private void SetCurrentTile(ImageBuffer<Tile> value)
	{
		currentTile = value;
	}

	[SpecialName]
	public Size2 GetBounds()
	{
		return bounds;
	}

	private void SetBounds(Size2 value)
	{
		bounds = value;
	}

	[SpecialName]
	public int GetTileOffsetX()
	{
		return tileOffsetX;
	}

	[SpecialName]
	public int GetTileOffsetY()
	{
		return tileOffsetY;
	}

	[SpecialName]
	public Size2 GetScaledSize()
	{
		return scaledSize;
	}

	private void SetScaledSize(Size2 value)
	{
		scaledSize = value;
	}

	[SpecialName]
	public Size2 GetTargetSize()
	{
		return targetSize;
	}

	public void SetTargetSize(Size2 value)
	{
		targetSize = value;
	}

	public int GetTilesAcross()
	{
		return tilesAcross;
	}

	private void SetTilesAcross(int value)
	{
		tilesAcross = value;
	}

	public int GetTilesDown()
	{
		return tilesDown;
	}

	private void SetTilesDown(int value)
	{
		tilesDown = value;
	}

	public int GetScanlineIndex()
	{
		return scanlineIndex;
	}

	public void SetScanlineIndex(int value)
	{
		scanlineIndex = value;
	}

	public int GetTileIndex()
	{
		return tileIndex;
	}

	public void SetTileIndex(int value)
	{
		tileIndex = value;
	}

	public TextureData GetImageInfo()
	{
		return imageInfo;
	}

	public void Dispose()
	{
		// The null-conditional call plus the reset to null mean that a second Dispose finds no
		// tile and does nothing.
		GetCurrentTile()?.Dispose();
		SetCurrentTile(null);
	}

	public void Initialize(int horizontalFactor, int verticalFactor)
	{
		// The width is divided by 8 and rounded up, scaled by the tile width and divided by the
		// factor, then rounded up again. Width 100 with tile width 2 gives 13 * 2 = 26 tiles
		// across for factor 1 and 13 for factor 2.
		SetTilesAcross((int)MathF.Ceiling(MathF.Ceiling((float)GetImageInfo().GetWidth() / 8f) * (float)GetTileWidth() / (float)horizontalFactor));
		SetTilesDown((int)MathF.Ceiling(MathF.Ceiling((float)GetImageInfo().GetHeight() / 8f) * (float)GetTileHeight() / (float)verticalFactor));
		// Scaled size uses the image's aligned dimensions times the tile size, not the rounded
		// counts computed above.
		int width = GetImageInfo().GetAlignedWidth() * GetTileWidth();
		int height = GetImageInfo().GetAlignedHeight() * GetTileHeight();
		SetScaledSize(new Size2(width, height));
		// Bounds come from SizeExtensions.Divide applied to the two factors and the target size. A
		// zero width or height in the result goes to FaultHandler.Fail.
		SetBounds(SizeExtensions.Divide(new Size2(horizontalFactor, verticalFactor), GetTargetSize()));
		if (GetBounds().GetWidth() == 0 || GetBounds().GetHeight() == 0)
		{
			FaultHandler.Fail();
		}
	}
}
