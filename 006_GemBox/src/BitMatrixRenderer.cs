/*
 * Draws a square boolean grid, taken from the base context's bqtk() list, as filled cells over a
 * background rectangle, with a margin of empty cells on every side. One cell size serves both
 * axes, and it comes either from a cell height or from an overall width. ComputeSize and Draw both
 * go through GetCellSize, so one of those two values must be set first, or an EncodingException is
 * thrown.
 */
using System.Numerics;

internal sealed class BitMatrixRenderer : ContextHolderBase
{
	private double? cellWidth;

	private double? cellHeight;

	private int margin = 4;

	private ColorValue2 cellColor = new ColorValue2(byte.MaxValue, 0, 0, 0);

	private ColorValue2 backgroundColor = new ColorValue2(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);

	public BitMatrixRenderer(ChartSeries series)
		: base(series)
	{
	}

	public double? GetCellWidth()
	{
		return cellWidth;
	}

	/// <summary>
	/// Width and height exclude each other: setting a non-null width drops any height, while
	/// setting null leaves the height as it is.
	/// </summary>
	public void SetCellWidth(double? value)
	{
		if (value.HasValue)
		{
			cellHeight = null;
		}
		cellWidth = value;
	}

	public double? GetCellHeight()
	{
		return cellHeight;
	}

	public void SetCellHeight(double? value)
	{
		if (value.HasValue)
		{
			cellWidth = null;
		}
		cellHeight = value;
	}

	public int GetMargin()
	{
		return margin;
	}

	public void SetMargin(int value)
	{
		margin = value;
	}

	public ColorValue2 GetCellColor()
	{
		return cellColor;
	}

	public void SetCellColor(ColorValue2 value)
	{
		cellColor = value;
	}

	public ColorValue2 GetBackgroundColor()
	{
		return backgroundColor;
	}

	public void SetBackgroundColor(ColorValue2 value)
	{
		backgroundColor = value;
	}

	public SizeD ComputeSize()
	{
		double cellSize = GetCellSize();
		// Each side is cellSize times (count + 2 * margin); e.g. 21 cells, margin 4 and cell size
		// 10 give 290 by 290.
		return new SizeD(cellSize * (double)(GetContext().bqtk().Count + GetMargin() * 2), cellSize * (double)(GetContext().bqtk().Count + GetMargin() * 2));
	}

	private double GetCellSize()
	{
		double? size = GetCellWidth();
		if (!size.HasValue)
		{
			size = GetCellHeight();
			if (!size.HasValue)
			{
				throw new EncodingException(ResourceStrings.GetString(-1865239866));
			}
		}
		size = GetCellHeight();
		if (!size.HasValue)
		{
			// The width value is the full rendered side with margins included, so it is divided
			// over count plus both margins; e.g. 290 with 21 cells and margin 4 gives 290 / 29 =
			// 10 per cell.
			return GetCellWidth().Value / (double)(GetContext().bqtk().Count + GetMargin() * 2);
		}
		return size.GetValueOrDefault();
	}

	public void Draw(DrawingContextBase context, Vector2 position)
	{
		int count = GetContext().bqtk().Count;
		double cellSize = GetCellSize();
		context.DrawRectangle(GetBackgroundColor(), default(Pen2), new Bounds(position, ComputeSize()));
		Vector2 origin = PolygonGeometry2.CreateVector(position.X + (double)GetMargin() * cellSize, position.Y + (double)GetMargin() * cellSize);
		for (int i = 0; i < count; i++)
		{
			for (int j = 0; j < count; j++)
			{
				// The first index runs along X and the second along Y, and count bounds both.
				if (GetContext().bqtk()[i][j])
				{
					context.DrawRectangle(GetCellColor(), default(Pen2), new Bounds(origin.X + (double)i * cellSize, origin.Y + (double)j * cellSize, cellSize, cellSize));
				}
			}
		}
	}
}
