/*
 * Converts between page dimensions in points and the predefined paper types in a table of portrait
 * sizes held in twips. FindClosestPaperType turns the page to portrait and converts it to twips.
 * It then picks the entry whose larger edge difference is smallest. GetPaperDimensions goes the
 * other way: it reads an entry, converts it to points and swaps the edges for landscape.
 */
using System;
using System.Collections.Generic;
using GemBox.Document;

internal static class PaperSizes
{
	public static PaperType FindClosestPaperType(double width, double height, out double maxPointsDiff)
	{
		// The table holds width no larger than height, so a landscape page is turned to portrait
		// before comparing.
		if (width > height)
		{
			StringJoiner2.Swap<double>(ref width, ref height);
		}
		double num = LengthUnitConverter.Convert(width, LengthUnit.Point, LengthUnit.Twip);
		double num2 = LengthUnitConverter.Convert(height, LengthUnit.Point, LengthUnit.Twip);
		// Starting at the maximum lets the first entry with finite differences become the initial
		// best match.
		maxPointsDiff = double.MaxValue;
		PaperType result = PaperType.Custom;
		foreach (KeyValuePair<PaperType, PaperSizes.PaperSize> keyValuePair in PaperSizes.sizes)
		{
			PaperSizes.PaperSize value = keyValuePair.Value;
			double num3 = Math.Abs(value.GetWidth() - num);
			double num4 = Math.Abs(value.GetHeight() - num2);
			// Because the test is <=, an entry that ties the current best replaces it. For
			// example, 612x792 points is 12240x15840 twips, which matches Letter with difference
			// 0.
			if (num3 <= maxPointsDiff && num4 <= maxPointsDiff)
			{
				maxPointsDiff = Math.Max(num3, num4);
				result = keyValuePair.Key;
			}
		}
		// The difference was tracked in twips and is returned to the caller in points.
		maxPointsDiff = LengthUnitConverter.Convert(maxPointsDiff, LengthUnit.Twip, LengthUnit.Point);
		return result;
	}

	public static void GetPaperDimensions(PaperType paperType, Orientation orientation, out double width, out double height)
	{
		if (paperType == PaperType.Custom)
		{
			// Custom has no table entry. A type missing from the table makes the dictionary
			// indexer below throw KeyNotFoundException.
			throw new ArgumentException(string.Empty, ResourceStrings.GetString(-1864896460));
		}
		PaperSizes.PaperSize size = PaperSizes.sizes[paperType];
		width = LengthUnitConverter.Convert(size.GetWidth(), LengthUnit.Twip, LengthUnit.Point);
		height = LengthUnitConverter.Convert(size.GetHeight(), LengthUnit.Twip, LengthUnit.Point);
		if (orientation == Orientation.Landscape)
		{
			StringJoiner2.Swap<double>(ref width, ref height);
		}
	}

	/// <summary>
	/// Width and height are in twips, 1440 per inch, with width never above height.
	/// </summary>
	private static readonly IDictionary<PaperType, PaperSizes.PaperSize> sizes = new Dictionary<PaperType, PaperSizes.PaperSize>
	{
		{
			PaperType.Paper11x17,
			new PaperSizes.PaperSize(15840, 24480)
		},
		{
			PaperType.A3,
			new PaperSizes.PaperSize(16839, 23814)
		},
		{
			PaperType.A4,
			new PaperSizes.PaperSize(11907, 16839)
		},
		{
			PaperType.A5,
			new PaperSizes.PaperSize(8391, 11907)
		},
		{
			PaperType.A6,
			new PaperSizes.PaperSize(5954, 8392)
		},
		{
			PaperType.B4,
			new PaperSizes.PaperSize(14572, 20639)
		},
		{
			PaperType.B5,
			new PaperSizes.PaperSize(9974, 14169)
		},
		{
			PaperType.EnvelopeC5,
			new PaperSizes.PaperSize(9185, 12984)
		},
		{
			PaperType.EnvelopeDL,
			new PaperSizes.PaperSize(6237, 12474)
		},
		{
			PaperType.Executive,
			new PaperSizes.PaperSize(10440, 15120)
		},
		{
			PaperType.Legal,
			new PaperSizes.PaperSize(12240, 20160)
		},
		{
			PaperType.Letter,
			new PaperSizes.PaperSize(12240, 15840)
		}
	};

	private sealed class PaperSize
	{
		public PaperSize(int width, int height)
		{
			this.SetWidth(width);
			this.SetHeight(height);
		}

		public int GetWidth()
		{
			return this.width;
		}

		private void SetWidth(int value)
		{
			this.width = value;
		}

		public int GetHeight()
		{
			return this.height;
		}

		private void SetHeight(int value)
		{
			this.height = value;
		}

		private int width;

		private int height;
	}
}
