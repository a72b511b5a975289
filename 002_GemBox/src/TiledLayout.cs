/// <summary>
/// Wraps an untiled image source and presents it as a grid of tiles. The constructor validates
/// offsets and origin, moves the tile origin forward to the tile holding the image offset, and
/// counts tiles on each axis. SetValueAt selects a tile and recomputes its size and each
/// component's scaled offsets and dimensions, which the per-tile getters then report. ClearValues
/// steps to the next tile in row-major order. Region mapping removes the component's image offset,
/// delegates to the source, and adds the offset back.
/// </summary>
internal sealed class TiledLayout : ForwardingFilter, ArrayStorage, IDrawingMetrics
{
	private ArrayStorage source;

	/// <summary>
	/// imageOffsetX plus source.GetMarginLeft() is used as the image's right end; the Y pair uses
	/// GetMarginRight.
	/// </summary>
	private int imageOffsetX;

	private int imageOffsetY;

	/// <summary>
	/// Never greater than the image offset. The constructor moves it forward in whole tiles until
	/// the offset falls inside the first tile.
	/// </summary>
	private int tileOriginX;

	private int tileOriginY;

	private int tileWidth;

	private int tileHeight;

	/// <summary>
	/// Fixed after construction; GetDefault returns tilesX times tilesY.
	/// </summary>
	private int tilesX;

	private int tilesY;

	/// <summary>
	/// Null until the first SetValueAt, so the per-component getters need a tile selected first.
	/// </summary>
	private int[] componentWidths;

	private int[] componentHeights;

	private int[] componentOffsetsX;

	private int[] componentOffsetsY;

	/// <summary>
	/// Selected tile, starting at 0,0; GetMarginBottom turns it into a row-major index.
	/// </summary>
	private int currentTileX;

	private int currentTileY;

	private int currentWidth;

	private int currentHeight;

	public TiledLayout(ArrayStorage source, int offsetX, int offsetY, int originX, int originY, int nominalTileWidth, int nominalTileHeight)
		: base(source)
	{
		this.source = source;
		imageOffsetX = offsetX;
		imageOffsetY = offsetY;
		tileOriginX = originX;
		tileOriginY = originY;
		tileWidth = nominalTileWidth;
		tileHeight = nominalTileHeight;
		// The source must itself be a single tile with zero stride and count, since this class
		// supplies the tiling.
		if (((IDrawingMetrics)source).GetDefault() != 1)
		{
			throw new System.ArgumentException(ResourceStrings.ResolveString(1898361591));
		}
		if (source.GetStride() != 0 || source.GetCount() != 0)
		{
			throw new System.ArgumentException(ResourceStrings.ResolveString(1898361629));
		}
		if (imageOffsetX < 0 || imageOffsetY < 0 || tileOriginX < 0 || tileOriginY < 0 || tileWidth < 0 || tileHeight < 0 || tileOriginX > imageOffsetX || tileOriginY > imageOffsetY)
		{
			throw new System.ArgumentException(ResourceStrings.ResolveString(1898361600));
		}
		// A tile size of zero means one tile reaching from the origin to the image's far edge.
		if (tileWidth == 0)
		{
			tileWidth = imageOffsetX + source.GetMarginLeft() - tileOriginX;
		}
		if (tileHeight == 0)
		{
			tileHeight = imageOffsetY + source.GetMarginRight() - tileOriginY;
		}
		// Moves the origin forward by whole tiles: offset 100, origin 0 and width 64 give origin
		// 64.
		if (imageOffsetX - tileOriginX >= tileWidth)
		{
			tileOriginX += (imageOffsetX - tileOriginX) / tileWidth * tileWidth;
		}
		if (imageOffsetY - tileOriginY >= tileHeight)
		{
			tileOriginY += (imageOffsetY - tileOriginY) / tileHeight * tileHeight;
		}
		if (imageOffsetX - tileOriginX >= tileWidth || imageOffsetY - tileOriginY >= tileHeight)
		{
			ServiceLocator.GetCurrent().__ne323b0e8945535e4a4409246(1, ResourceStrings.ResolveString(1898361671) + tileOriginX.ToString() + ResourceStrings.ResolveString(1898437281) + tileOriginY.ToString() + ResourceStrings.ResolveString(1898361734));
		}
		// Tiles needed from the origin to the far edge, rounded up: offset 100, extent 200, origin
		// 64 and width 64 give ceil(236/64) = 4.
		tilesX = (int)System.Math.Ceiling((double)(imageOffsetX + source.GetMarginLeft() - tileOriginX) / tileWidth);
		tilesY = (int)System.Math.Ceiling((double)(imageOffsetY + source.GetMarginRight() - tileOriginY) / tileHeight);
	}

	public override int GetWidth()
	{
		return currentWidth;
	}

	public override int GetHeight()
	{
		return currentHeight;
	}

	/// <summary>
	/// Row-major index: tile (2,1) with 4 tiles across is 6.
	/// </summary>
	public override int GetMarginBottom()
	{
		return currentTileY * tilesX + currentTileX;
	}

	public override int GetSpacing()
	{
		return tileOriginX;
	}

	public override int GetPadding()
	{
		return tileOriginY;
	}

	public override int GetStride()
	{
		return imageOffsetX;
	}

	public override int GetCount()
	{
		return imageOffsetY;
	}

	public override int GetOffsetX()
	{
		return tileWidth;
	}

	public override int GetOffsetY()
	{
		return tileHeight;
	}

	/// <summary>
	/// Only the current tile can be queried; any other index throws instead of switching tiles.
	/// </summary>
	public override int SetRange(int tileIndex, int component)
	{
		if (tileIndex != GetMarginBottom())
		{
			throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898361812));
		}
		return componentWidths[component];
	}

	public override int GetRange(int tileIndex, int component)
	{
		if (tileIndex != GetMarginBottom())
		{
			throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898361812));
		}
		return componentHeights[component];
	}

	public int GetInnerOffset(int component)
	{
		return source.GetInnerOffset(component);
	}

	/// <summary>
	/// The region is checked against the current tile's component size before being shifted into
	/// the source's frame.
	/// </summary>
	public PixelFormat4 MapRegionFromOutput(PixelFormat4 region, int component)
	{
		if (region.width < 0 || region.height < 0 || region.pitch > componentWidths[component] || region.channels > componentHeights[component])
		{
			throw new System.ArgumentException(ResourceStrings.ResolveString(1898360927));
		}
		// Rounded up after dividing by source.GetValueAt(component): offset 101 with divisor 2
		// gives 51.
		int componentX = (int)System.Math.Ceiling((double)imageOffsetX / (double)source.GetValueAt(component));
		int componentY = (int)System.Math.Ceiling((double)imageOffsetY / (double)source.__n4227faad3c394c5665eba34c(component));
		region.width -= componentX;
		region.height -= componentY;
		region = source.MapRegionFromOutput(region, component);
		region.width += componentX;
		region.height += componentY;
		return region;
	}

	public PixelFormat4 MapRegionToOutput(PixelFormat4 region, int component)
	{
		if (region.width < 0 || region.height < 0 || region.pitch > componentWidths[component] || region.channels > componentHeights[component])
		{
			throw new System.ArgumentException(ResourceStrings.ResolveString(1898360927));
		}
		int componentX = (int)System.Math.Ceiling((double)imageOffsetX / (double)source.GetValueAt(component));
		int componentY = (int)System.Math.Ceiling((double)imageOffsetY / (double)source.__n4227faad3c394c5665eba34c(component));
		region.width -= componentX;
		region.height -= componentY;
		region = source.MapRegionToOutput(region, component);
		region.width += componentX;
		region.height += componentY;
		return region;
	}

	public void Flush()
	{
	}

	public bool IsLevelLoaded(int level)
	{
		return false;
	}

	public override void SetValueAt(int tileX, int tileY)
	{
		// Rejects indices outside the grid computed in the constructor.
		if (tileX < 0 || tileY < 0 || tileX >= tilesX || tileY >= tilesY)
		{
			throw new System.ArgumentException(ResourceStrings.ResolveString(1898360959));
		}
		currentTileX = tileX;
		currentTileY = tileY;
		int component, componentCount;
		// The first tile on each axis starts at the image offset and the last ends at the image's
		// far edge, so edge tiles can be smaller than tileWidth or tileHeight.
		int startX = ((tileX != 0) ? (tileOriginX + tileX * tileWidth) : imageOffsetX);
		int startY = ((tileY != 0) ? (tileOriginY + tileY * tileHeight) : imageOffsetY);
		int endX = ((tileX != tilesX - 1) ? (tileOriginX + (tileX + 1) * tileWidth) : (imageOffsetX + source.GetMarginLeft()));
		int endY = ((tileY != tilesY - 1) ? (tileOriginY + (tileY + 1) * tileHeight) : (imageOffsetY + source.GetMarginRight()));
		currentWidth = endX - startX;
		currentHeight = endY - startY;
		componentCount = source.GetMarginTop();
		// Sized by the component count on first use and reused for later tiles.
		if (componentWidths == null)
		{
			componentWidths = new int[componentCount];
		}
		if (componentHeights == null)
		{
			componentHeights = new int[componentCount];
		}
		if (componentOffsetsX == null)
		{
			componentOffsetsX = new int[componentCount];
		}
		if (componentOffsetsY == null)
		{
			componentOffsetsY = new int[componentCount];
		}
		for (component = 0; component < componentCount; component++)
		{
			// Both edges are rounded up after division, so width = ceil(end/s) - ceil(start/s);
			// start 64, end 128 and s 2 give 64 - 32 = 32.
			componentOffsetsX[component] = (int)System.Math.Ceiling((double)startX / (double)source.GetValueAt(component));
			componentOffsetsY[component] = (int)System.Math.Ceiling((double)startY / (double)source.__n4227faad3c394c5665eba34c(component));
			componentWidths[component] = (int)System.Math.Ceiling((double)endX / (double)source.GetValueAt(component)) - componentOffsetsX[component];
			componentHeights[component] = (int)System.Math.Ceiling((double)endY / (double)source.__n4227faad3c394c5665eba34c(component)) - componentOffsetsY[component];
		}
	}

	public override void ClearValues()
	{
		// Throws once the last tile is reached; otherwise moves along the row and wraps to column
		// 0 of the next row.
		if (currentTileX == tilesX - 1 && currentTileY == tilesY - 1)
		{
			throw new ContentStateException();
		}
		if (currentTileX < tilesX - 1)
		{
			SetValueAt(currentTileX + 1, currentTileY);
		}
		else
		{
			SetValueAt(0, currentTileY + 1);
		}
	}

	/// <summary>
	/// Reuses the caller's CoordinatePair when given and allocates otherwise; TransformBack and
	/// GetOriginPoint follow the same pattern for tile counts and origin.
	/// </summary>
	public override CoordinatePair Transform(CoordinatePair point)
	{
		if (point != null)
		{
			point.atvn = currentTileX;
			point.atvo = currentTileY;
			return point;
		}
		return new CoordinatePair(currentTileX, currentTileY);
	}

	public override int GetScaled(int component)
	{
		return componentOffsetsX[component];
	}

	public override int __na8194ac9cd3c1fbceeababe3(int component)
	{
		return componentOffsetsY[component];
	}

	public override CoordinatePair TransformBack(CoordinatePair point)
	{
		if (point != null)
		{
			point.atvn = tilesX;
			point.atvo = tilesY;
			return point;
		}
		return new CoordinatePair(tilesX, tilesY);
	}

	public override int GetDefault()
	{
		return tilesX * tilesY;
	}

	public CoordinatePair GetOriginPoint(CoordinatePair point)
	{
		if (point != null)
		{
			point.atvn = tileOriginX;
			point.atvo = tileOriginY;
			return point;
		}
		return new CoordinatePair(tileOriginX, tileOriginY);
	}

	public override string ToString()
	{
		// Text form showing the source, tile count and nominal tile size.
		return ResourceStrings.ResolveString(1898360986) + source?.ToString() + ResourceStrings.ResolveString(1898437200) + GetDefault().ToString() + ResourceStrings.ResolveString(1898360960) + tileWidth.ToString() + ResourceStrings.ResolveString(1898360999) + tileHeight.ToString();
	}
}
