/*
 * Builds per-symbol cost tables from a histogram of colors and answers cost queries from them.
 * Build feeds every color into the histogram and then fills the five tables with ComputeCosts. The
 * lookup methods only read the tables, so they return zeros until Build has run.
 */
using System;

internal sealed class HuffmanTables
{
	readonly double[] byteTableA;
	readonly double[] byteTableB;
	readonly double[] byteTableC;
	readonly double[] lengthTable;
	readonly double[] fullTable;

	public HuffmanTables(int fullSize)
	{
		byteTableA = new double[256];
		byteTableB = new double[256];
		byteTableC = new double[256];
		lengthTable = new double[40];
		fullTable = new double[fullSize];
	}

	public double[] GetByteTableA()
	{
		return byteTableA;
	}

	public double[] GetByteTableB()
	{
		return byteTableB;
	}

	public double[] GetByteTableC()
	{
		return byteTableC;
	}

	public double[] GetLengthTable()
	{
		return lengthTable;
	}

	public double[] GetFullTable()
	{
		return fullTable;
	}

	public void Build(int paletteColorCount, int hSurfaceCount, acn colors)
	{
		var histogram = new ahm(hSurfaceCount);
		using (var enumerator = colors.ssa().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				histogram.twr(enumerator.Current, true, paletteColorCount);
			}

			// Only the first histogram.tws() entries of the full table are filled. GetLargeValue
			// reads from offset 256 and GetIndexedValue from offset 280, so fullSize must cover
			// those offsets.
			ComputeCosts(histogram.tws(), histogram.twl(), GetFullTable());
			ComputeCosts(256, histogram.twi(), GetByteTableB());
			ComputeCosts(256, histogram.twj(), GetByteTableC());
			ComputeCosts(256, histogram.twk(), GetByteTableA());
			ComputeCosts(40, histogram.twm(), GetLengthTable());
		}
	}

	public double GetLargeValue(int value)
	{
		int extra = 0;
		int code = BitIndexer.avkw(value, ref extra);

		return GetFullTable()[256 + code] + extra;
	}

	public double GetSmallValue(int value)
	{
		int extra = 0;
		int code = BitIndexer.avkw(value, ref extra);

		return GetLengthTable()[code] + extra;
	}

	public double GetIndexedValue(uint value)
	{
		int index = 280 + (int)value;

		return GetFullTable()[index];
	}

	/// <summary>
	/// Splits the value into four bytes, from highest to lowest, and adds one cost per byte; the
	/// third byte uses the first 256 entries of the full table.
	/// </summary>
	public double Lookup(uint value)
	{
		return GetByteTableA()[value >> 24] +
		GetByteTableB()[value >> 16 & byte.MaxValue] +
		GetFullTable()[value >> 8 & byte.MaxValue] +
		GetByteTableC()[value & byte.MaxValue];
	}

	static void ComputeCosts(int count, uint[] bins, double[] costs)
	{
		uint total = 0;
		int nonZero = 0;

		for (int i = 0; i < count; i++)
		{
			total += bins[i];
			if (bins[i] > 0)
				nonZero++;
		}

		// With one used symbol or none, every cost is zero. Otherwise each cost is avlp(total)
		// minus avlp(bin); for example, bins 3 and 1 give avlp(4)−avlp(3) and avlp(4)−avlp(1).
		if (nonZero <= 1)
		{
			costs.AsSpan(0, count).Clear();
			return;
		}

		double totalLog = BitIndexer.avlp(total);
		for (int j = 0; j < count; j++)
		{
			costs[j] = totalLog - BitIndexer.avlp(bins[j]);
		}
	}
}
