/*
 * Decodes a grid of tile indices from the record stream and paints the matching tiles from a
 * referenced tile dictionary into a region bitmap. Grid geometry and step vectors are read first.
 * The index values are then decoded bit plane by bit plane, turned from Gray code into plain
 * numbers, and used to pick tiles. The finished region goes either straight into the page bitmap
 * or into a new segment, depending on the constructor flag.
 */
using System;
using System.IO;

internal sealed class GridGenerator : TestBase
{
	private bool combineWithPage;
	private GridFlags flags = new GridFlags();

	public GridGenerator(RecordParser2 parser, bool combineWithPage) : base(parser)
	{
		this.combineWithPage = combineWithPage;
	}

	public override void Generate()
	{
		if (RecordParser2.Verbose)
		{
			Console.WriteLine(StringTable.GetLabel(-535571944));
		}

		base.Generate();

		this.ReadFlags();

		// The reads below consume source in a fixed order. First come grid width, height, x and y
		// at four shorts each, then the two step values at two shorts each.
		var buffer = new short[4];
		source.ReadShortArray(buffer);
		var gridWidth = IntegerBitPacking.CombineShortsToInt(buffer);

		buffer = new short[4];
		source.ReadShortArray(buffer);
		var gridHeight = IntegerBitPacking.CombineShortsToInt(buffer);

		buffer = new short[4];
		source.ReadShortArray(buffer);
		var gridX = IntegerBitPacking.CombineShortsToInt(buffer);

		buffer = new short[4];
		source.ReadShortArray(buffer);
		var gridY = IntegerBitPacking.CombineShortsToInt(buffer);

		if (RecordParser2.Verbose)
		{
			Console.WriteLine(StringTable.GetLabel(-535571920) + gridX
				+ StringTable.GetLabel(-535625524) + gridY
				+ StringTable.GetLabel(-535622646) + gridWidth
				+ StringTable.GetLabel(-535625524) + gridHeight);
		}

		// The product is computed as a long so that a large width and height cannot wrap before
		// grayValues is sized from it.
		if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
		{
			throw new InvalidDataException();
		}

		buffer = new short[2];
		source.ReadShortArray(buffer);
		var stepX = IntegerBitPacking.CombineTwoShorts(buffer);

		buffer = new short[2];
		source.ReadShortArray(buffer);
		var stepY = IntegerBitPacking.CombineTwoShorts(buffer);

		if (RecordParser2.Verbose)
		{
			Console.WriteLine(StringTable.GetLabel(-535571877) + stepX
				+ StringTable.GetLabel(-535625524) + stepY);
		}

		var referredSegments = pendingState.GetReferredSegments();
		if (referredSegments.Length != 1)
		{
			Console.WriteLine(StringTable.GetLabel(-535571890));
		}

		var patternSegment = source.FindRecordByType(referredSegments[0]);

		if (patternSegment.GetState().GetSegmentType() != 16 && RecordParser2.Verbose)
		{
			Console.WriteLine(StringTable.GetLabel(-535571053));
		}

		var patterns = (TileBuilder)patternSegment;

		// Counts the bits needed per index, which is the ceiling of log2 of the level count. With
		// 5 levels, i runs 1, 2, 4, giving 3 bits. A single level gives 0 bits, so no planes are
		// decoded.
		var bitsPerValue = 0;
		for (var i = 1; i < patterns.GetLevelCount(); i <<= 1)
		{
			bitsPerValue++;
		}

		var firstPattern = patterns.GetTiles()[0];
		var patternWidth = firstPattern.GetWidth();
		var patternHeight = firstPattern.GetHeight();

		if (RecordParser2.Verbose)
		{
			Console.WriteLine(StringTable.GetLabel(-535570988) + patternWidth
				+ StringTable.GetLabel(-535625524) + patternHeight);
		}

		var useMmr = flags.GetBit(StringTable.GetLabel(-535571787)) != 0;
		var template = flags.GetBit(StringTable.GetLabel(-535571807));

		if (!useMmr)
		{
			secondaryTable.ResetContext(template, null);
			secondaryTable.ResetDecoder();
		}

		var defaultPixel = flags.GetBit(StringTable.GetLabel(-535571722));
		var region = new Formula2(regionWidth, regionHeight, secondaryTable, primaryTable, tertiaryTable);
		region.Fill(defaultPixel);

		var enableSkip = flags.GetBit(StringTable.GetLabel(-535571758)) != 0;
		Formula2 skipMap = null;

		if (enableSkip)
		{
			skipMap = new Formula2(gridWidth, gridHeight, secondaryTable, primaryTable, tertiaryTable);
			skipMap.Fill(0);

			for (var row = 0; row < gridHeight; row++)
			{
				for (var col = 0; col < gridWidth; col++)
				{
					// Positions are in units of 1/256 pixel, hence the shift by 8. A cell is
					// marked skipped when its tile would lie wholly left of, right of, above or
					// below the region.
					var x = gridX + row * stepY + col * stepX;
					var y = gridY + row * stepX - col * stepY;

					if ((x >> 8) + patternWidth <= 0 || (x >> 8) >= regionWidth
						|| (y >> 8) + patternHeight <= 0 || (y >> 8) >= regionHeight)
					{
						skipMap.SetPixel(col, row, 1);
					}
				}
			}
		}

		var grayValues = new int[gridWidth * gridHeight];

		var atX = new short[4];
		var atY = new short[4];
		// Adaptive template offsets. Only the first x offset depends on the template number.
		atX[0] = (short)(template <= 1 ? 3 : 2);
		atY[0] = -1;
		atX[1] = -3;
		atY[1] = -1;
		atX[2] = 2;
		atY[2] = -2;
		atX[3] = -2;
		atY[3] = -2;

		for (var plane = bitsPerValue - 1; plane >= 0; plane--)
		{
			var bitPlane = new Formula2(gridWidth, gridHeight, secondaryTable, primaryTable, tertiaryTable);
			bitPlane.ReadGeneric(useMmr, template, false, enableSkip, skipMap, atX, atY, -1L);

			var index = 0;
			for (var row = 0; row < gridHeight; row++)
			{
				for (var col = 0; col < gridWidth; col++)
				{
					// Planes arrive most significant first, and each decoded bit is XORed with the
					// previous plane's bit to undo Gray coding. Planes 1 then 1 give 1, then (1 <<
					// 1) | (1 ^ 1) = 2.
					var bit = bitPlane.GetPixel(col, row) ^ (grayValues[index] & 1);
					grayValues[index] = (grayValues[index] << 1) | bit;
					index++;
				}
			}
		}

		var combinationOperator = flags.GetBit(StringTable.GetLabel(-535571770));

		var cell = 0;
		for (var row = 0; row < gridHeight; row++)
		{
			// Each row starts at the origin moved by the step vector turned a quarter turn. Each
			// column then adds stepX to x and subtracts stepY from y, matching the skip map
			// formula.
			var x = gridX + row * stepY;
			var y = gridY + row * stepX;

			for (var col = 0; col < gridWidth; col++)
			{
				if (!enableSkip || skipMap.GetPixel(col, row) != 1)
				{
					// An index outside the dictionary's level count throws for the whole record
					// instead of drawing a wrong tile.
					if (grayValues[cell] < 0 || grayValues[cell] >= patterns.GetLevelCount())
					{
						throw new InvalidDataException();
					}

					var pattern = patterns.GetTiles()[grayValues[cell]];
					region.Combine(pattern, x >> 8, y >> 8, combinationOperator);
				}

				x += stepX;
				y -= stepY;
				cell++;
			}
		}

		if (this.combineWithPage)
		{
			var pageBitmap = source.FindWorkbookRecord(pendingState.GetPageNumber()).GetBitmap();
			var pageOperator = regionFlags.GetBit(BitPatternState.CombinationOperator);
			pageBitmap.Combine(region, regionX, regionY, pageOperator);
			return;
		}

		region.SetNumber(GetState().GetSegmentNumber());
		source.AddSegment(region);
	}

	private void ReadFlags()
	{
		var value = source.ReadShort();
		flags.Decode(value);

		if (RecordParser2.Verbose)
		{
			Console.WriteLine(StringTable.GetLabel(-535571809) + value);
		}
	}

	public GridFlags GetReader()
	{
		return this.flags;
	}
}
