/*
 * Keeps a pyramid of per-cell values and thresholds over a grid, where each level halves both
 * sides, rounding up, until one cell remains. ComputeValue walks from that top cell down to level
 * 0 and refines each cell with bits from a BitReader3. GetValue reads level 0 without consuming
 * bits.
 */
using System;

internal sealed class LevelGrid
{
	protected internal int Height;

	protected internal int Width;

	protected internal int LevelCount;

	protected internal int[][] Values;

	protected internal int[][] Counts;

	public LevelGrid(int width, int height)
	{
		if (height < 0 || width < 0)
		{
			throw new ArgumentException();
		}

		Height = height;
		Width = width;

		if (height == 0 || width == 0)
		{
			LevelCount = 0;
		}
		else
		{
			// For a 5 by 3 grid the levels are 5x3, 3x2, 2x1 and 1x1, so LevelCount ends at 4.
			LevelCount = 1;
			while (width > 1 || height > 1)
			{
				height = (height + 1) >> 1;
				width = (width + 1) >> 1;
				LevelCount++;
			}
		}

		// allocate memory
		Values = new int[LevelCount][];
		Counts = new int[LevelCount][];

		height = Height;
		width = Width;

		for (int k = 0; k < LevelCount; k++)
		{
			Values[k] = new int[width * height];
			// Values start at int.MaxValue and thresholds at 0, so a cell reads bits until a 1 bit
			// sets its value to the current threshold; then the threshold jumps to thresh.
			ArrayFiller.Fill(Values[k], Int32.MaxValue);
			Counts[k] = new int[width * height];
			height = (height + 1) >> 1;
			width = (width + 1) >> 1;
		}
	}

	public int GetHeight()
	{
		return Height;
	}

	public int GetWidth()
	{
		return Width;
	}

	public int ComputeValue(int x, int y, int thresh, BitReader3 zp)
	{
		if (x >= Width || y >= Height || thresh < 0)
		{
			throw new ArgumentException();
		}

		int level = LevelCount - 1;
		int thr   = Counts[level][0];
		// Cells are column-major: column times the level's rounded-up height, plus row. For Height
		// 3 at level 1, point (2,1) maps to 1*2+0 = 2.
		int pos   = (x >> level) * ((Height + (1 << level) - 1) >> level) + (y >> level);
		int thr_r, coeff_r;

		while (true)
		{
			thr_r   = Counts[level][pos];
			coeff_r = Values[level][pos];
			thr_r = Math.Max(thr, thr_r);

			while (thresh > thr_r)
			{
				if (coeff_r >= thr_r)
				{
					if (zp.ReadBit() == 0)
					{
						thr_r = thr_r + 1;
					}
					else
					{
						coeff_r = thr_r;
						thr_r = thr_r + 1;
					}
				}
				else
				{
					thr_r = thresh;
					break;
				}
			}

			Counts[level][pos] = thr_r;
			Values[level][pos] = coeff_r;

			if (level <= 0)
			{
				break;
			}

			// The smaller of this cell's threshold and value becomes the lower bound for the
			// threshold of the finer cell below.
			thr = Math.Min(thr_r, coeff_r);
			level--;
			pos = (x >> level) * ((Height + (1 << level) - 1) >> level) + (y >> level);
		}

		return coeff_r;
	}

	public int GetValue(int x, int y)
	{
		if (x >= Width || y >= Height)
		{
			throw new ArgumentException();
		}

		return Values[0][x * Height + y];
	}
}
