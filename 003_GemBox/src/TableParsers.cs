/*
 * Static readers for binary tables that begin with a header of 16-bit counts and offsets at the
 * reader's current position. Each offset is relative to the offset argument, so a sub-table whose
 * stored value is v is read at offset + v. Each method returns one array and hands its other parts
 * back through out parameters. The whole header, offset lists included, is read before any
 * sub-table is read at its own position.
 */
using System;


internal static class TableParsers
{
	internal static RecordArray[] ReadLookupRecords(ByteReader reader, long offset, out ItemLoader loader)
	{
		var flags = reader.ReadUShort();
		var serCount = reader.ReadUInt16();
		// The offsets go into a pooled buffer, which the finally block disposes even if a sub-read
		// throws.
		var offsetBuffer = new PooledBuffer<ushort>(serCount);
		try
		{
			var offsetBuf = offsetBuffer.GetSpan();
			reader.ReadUInt16Array(offsetBuf);
			var serList = new RecordArray[serCount];
			for (int i = 0; i < serList.Length; ++i)
			{
				// With offset 1000 and a stored value of 24, this entry is read at 1024.
				serList[i] = RecordArray.Read(reader, offset + offsetBuf[i]);
			}

			// The first header field serves as the loader's offset and is followed only after all
			// array entries are read.
			loader = ItemLoader.ReadItem(reader, offset + flags);
			return serList;
		}
		finally
		{
			offsetBuffer.Dispose();
		}
	}

	internal static ItemLoader ReadCoverageAndClass(ByteReader reader, long offset, out ClassDefinition classDefinition, out MarkRecord[] marks)
	{
		var storageVal = reader.ReadUShort();
		var axisGrpOffset = reader.ReadUShort();
		var serCount = reader.ReadUInt16();
		var offsetBuffer = new PooledBuffer<ushort>(serCount);
		try
		{
			var serOffset = offsetBuffer.GetSpan();
			reader.ReadUInt16Array(serOffset);
			var layout = ItemLoader.ReadItem(reader, offset + storageVal);
			classDefinition = ClassDefinition.cdyt(reader, offset + axisGrpOffset);
			marks = new MarkRecord[serCount];
			for (int i = 0; i < marks.Length; ++i)
			{
				// A zero offset means the entry is absent: that slot stays null, so callers must
				// handle null marks.
				if (serOffset[i] > 0)
				{
					marks[i] = MarkRecord.bbta(reader, offset + serOffset[i]);
				}
			}

			return layout;
		}
		finally
		{
			offsetBuffer.Dispose();
		}
	}

	internal static UShortPair[] ReadRecords(ByteReader reader, long offset, out ItemLoader[] loaders)
	{
		// Both counts come first, then the offset list, then the value pairs, so each count is
		// known before its list is read.
		var catNamesCount = reader.ReadUInt16();
		var valuesCount = reader.ReadUInt16();
		var offsetBuf = reader.ReadUInt16Array(catNamesCount);
		var values = UShortPair.ReadArray(reader, valuesCount);
		loaders = new ItemLoader[catNamesCount];
		for (int i = 0; i < loaders.Length; ++i)
		{
			loaders[i] = ItemLoader.ReadItem(reader, offset + offsetBuf[i]);
		}

		return values;
	}

	internal static ItemTable[] ReadAnchors(ByteReader reader, long offset, out ItemLoader loader)
	{
		var flags = reader.ReadUShort();
		var numCachePts = reader.ReadUInt16();
		var offsetBuffer = new PooledBuffer<ushort>(numCachePts);
		try
		{
			var ptCacheOffset = offsetBuffer.GetSpan();
			reader.ReadUInt16Array(ptCacheOffset);
			var nums = new ItemTable[numCachePts];
			for (int i = 0; i < nums.Length; ++i)
			{
				// Zero offsets leave null slots here too.
				if (ptCacheOffset[i] > 0)
				{
					nums[i] = ItemTable.ReadItems(reader, offset + ptCacheOffset[i]);
				}
			}

			loader = ItemLoader.ReadItem(reader, offset + flags);
			return nums;
		}
		finally
		{
			offsetBuffer.Dispose();
		}
	}

	internal static ChildRecordList[] ReadFeatureTables(ByteReader reader, long offset, out ItemLoader loader, out ClassDefinition firstClass, out ClassDefinition secondClass, out ClassDefinition thirdClass)
	{
		var flags = reader.ReadUShort();
		var datPtsOffset = reader.ReadUShort();
		var errBarOffset0 = reader.ReadUShort();
		var errBarOffset1 = reader.ReadUShort();
		var numDatPts = reader.ReadUInt16();
		// A zero count returns the shared empty array and reads no offsets.
		var datPts = Array.Empty<ChildRecordList>();
		if (numDatPts != 0)
		{
			// Here the offsets are read one at a time into a plain array, not into a pooled
			// buffer.
			var dpPtOffset = new ushort[numDatPts];
			for (int i = 0; i < numDatPts; ++i)
			{
				dpPtOffset[i] = reader.ReadUShort();
			}

			datPts = new ChildRecordList[numDatPts];
			for (int i = 0; i < datPts.Length; ++i)
			{
				if (dpPtOffset[i] > 0)
				{
					datPts[i] = ChildRecordList.Read(reader, offset + dpPtOffset[i]);
				}
			}
		}

		loader = ItemLoader.ReadItem(reader, offset + flags);
		// The three class definitions are read after the data-point lists, each at offset plus its
		// own header field.
		firstClass = ClassDefinition.cdyt(reader, offset + datPtsOffset);
		secondClass = ClassDefinition.cdyt(reader, offset + errBarOffset0);
		thirdClass = ClassDefinition.cdyt(reader, offset + errBarOffset1);
		return datPts;
	}

	internal static UShortPair[] ReadScriptCoverages(ByteReader reader, long offset, out ItemLoader[] first, out ItemLoader[] second, out ItemLoader[] third)
	{
		// Three count-prefixed offset lists come first, then a count and that many value pairs;
		// the three loader lists are resolved against offset only after all of these are read.
		var catNamesCount = reader.ReadUInt16();
		var catNamesOffset = reader.ReadUInt16Array(catNamesCount);
		var valuesCount = reader.ReadUInt16();
		var valuesOffset = reader.ReadUInt16Array(valuesCount);
		var bubblecCount = reader.ReadUInt16();
		var bubblecOffset = reader.ReadUInt16Array(bubblecCount);
		var numCount = reader.ReadUInt16();
		var values = UShortPair.ReadArray(reader, numCount);
		first = ItemLoader.ReadItems(reader, offset, catNamesOffset);
		second = ItemLoader.ReadItems(reader, offset, valuesOffset);
		third = ItemLoader.ReadItems(reader, offset, bubblecOffset);
		return values;
	}
}
