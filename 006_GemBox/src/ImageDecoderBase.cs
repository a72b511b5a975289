/*
 * Base decoder that fills a pooled buffer for a frame and hands it to a conversion step
 * implemented by subclasses. Decode picks source and target tables from GetLookupTables, keyed by
 * the format from awcp().amlr() and then by DecodeOptions. It merges conversion, caller and
 * background hints, rents a buffer sized for the widest row any stage needs, and fills it through
 * rowWriter or DecodeWriter.cgip. It then applies the hints and calls the abstract conversion. The
 * buffer goes back to the pool in finally, even when a step throws.
 */
using System;
using System.Buffers;
using System.Collections.Generic;

internal abstract class ImageDecoderBase<T0> : ContentStream
{
	protected abstract IDictionary<ImageFormat2, ValueDictionary<DecodeOptions, T0>> GetLookupTables();

	protected abstract int GetRowStride(T0 table);

	protected abstract void __nbee585a763194ba9648e2925(ImageFrame2 frame, ArraySegment<byte> buffer, T0 sourceTable, T0 targetTable, DecodeOptions options);

	private protected ImageDecoderBase(DecoderOptions options)
		: base(options)
	{
	}

	public sealed override void Decode(ImageFrame2 frame, global::System.Action<ArraySegment<byte>> rowWriter = null, DecodeOptions targetOptions = DecodeOptions.Default, DecodeHints additionalHints = null, ArrayPool<byte> pool = null)
	{
		// A null pool falls back to ArrayPool<byte>.Shared.
		if (pool == null)
		{
			pool = ArrayPool<byte>.Shared;
		}
		byte[] buffer = null;
		try
		{
			// Default means keep the frame's own options, which makes the else branch below the
			// no-conversion path.
			if (targetOptions == DecodeOptions.Default)
			{
				targetOptions = frame.__nbfee1a49d3ef986fb63a1347();
			}
			T0 sourceTable;
			int rowLength;
			T0 targetTable;
			int bufferRowLength;
			DecodeHints hints;
			DecodeHints conversionHints;
			if (targetOptions != frame.__nbfee1a49d3ef986fb63a1347())
			{
				// When awcs() is true, separate source and target tables come from the cache.
				// Otherwise the target table serves both roles, and the conversion is expressed as
				// hints built by DecodeHints.aulu.
				if (awcs())
				{
					CacheEntry<T0> sourceEntry = GetEntry(frame.__nbfee1a49d3ef986fb63a1347());
					sourceTable = sourceEntry.wdj;
					targetTable = GetEntry(targetOptions).wdj;
					hints = sourceEntry.wdk;
				}
				else
				{
					CacheEntry<T0> targetEntry = GetEntry(targetOptions);
					sourceTable = (targetTable = targetEntry.wdj);
					conversionHints = DecodeHints.aulu(frame.__nbfee1a49d3ef986fb63a1347(), targetOptions);
					if (SizeHelper.apjo(frame.__nbfee1a49d3ef986fb63a1347()) && !SizeHelper.apjo(targetOptions))
					{
						conversionHints = conversionHints.__na71d9f3c52c4935c41a7a124(frame.__ne3b8b155320eb6173d3d1e72());
					}
					hints = DecodeHints.aulv(conversionHints, targetEntry.wdk);
				}
			}
			else
			{
				CacheEntry<T0> entry = GetEntry(targetOptions);
				sourceTable = (targetTable = entry.wdj);
				hints = entry.wdk;
			}
			// When the frame's options satisfy SizeHelper.apjo, the hints are adjusted with the
			// frame's __ne3b8b155320eb6173d3d1e72() value.
			if (SizeHelper.apjo(frame.__nbfee1a49d3ef986fb63a1347()) && hints != null)
			{
				hints = hints.__na71d9f3c52c4935c41a7a124(frame.__ne3b8b155320eb6173d3d1e72());
			}
			// Caller-supplied hints are merged ahead of the computed ones.
			hints = DecodeHints.aulv(additionalHints, hints);
			if (!FormatHelper.amle(awcr()))
			{
				ColorValue2 color = awcp().ammd();
				color.aykj(out var alpha, out var red, out var green, out var blue);
				// A background hint is added only when FormatHelper.amle(awcr()) is false and at
				// least one of red, green or blue is nonzero. Alpha is not used.
				if (red != 0 || green != 0 || blue != 0)
				{
					DecodeHints backgroundHints = DecodeHints.ault(targetOptions, red, green, blue);
					hints = DecodeHints.aulv(hints, backgroundHints);
				}
			}
			rowLength = SizeHelper.apjr(frame.__nbfee1a49d3ef986fb63a1347(), frame.__n340ff2d6081c18e10392f956());
			// The row length is the largest of the frame's row, the hints' requirement and the
			// source table's stride, so every stage fits in one buffer.
			bufferRowLength = ((hints != null) ? System.Math.Max(rowLength, hints.__n98a894240a7b0f5609ca9d19(frame.__n340ff2d6081c18e10392f956())) : rowLength);
			bufferRowLength = System.Math.Max(bufferRowLength, SizeHelper.apjr(GetRowStride(sourceTable), frame.__n340ff2d6081c18e10392f956()));
			// Rent may return a larger array. The segments below cover only the exact frame data,
			// but the conversion step receives the whole array.
			buffer = pool.Rent(bufferRowLength * frame.__n1436947845479ea5a069846f());
			if (rowWriter != null)
			{
				rowWriter(new ArraySegment<byte>(buffer, 0, rowLength * frame.__n1436947845479ea5a069846f()));
			}
			else
			{
				ArraySegment<byte> segment = new ArraySegment<byte>(buffer, 0, rowLength * frame.__n1436947845479ea5a069846f());
				DecodeWriter.cgip(frame, pool, segment, DecodeOptions.Default, null, default(ConversionOptions));
			}
			hints?.__nf6aabba42ba5a44c3cfd7bad(buffer, 0, frame.__n340ff2d6081c18e10392f956(), frame.__n1436947845479ea5a069846f());
			__nbee585a763194ba9648e2925(frame, new ArraySegment<byte>(buffer), sourceTable, targetTable, targetOptions);
		}
		finally
		{
			// The buffer is still null if an exception occurred before Rent.
			if (buffer != null)
			{
				pool.Return(buffer);
			}
		}
	}

	private CacheEntry<T0> GetEntry(DecodeOptions options)
	{
		// The format-specific table is used when it has the options. Otherwise the Unknown table
		// is used, whose indexer throws KeyNotFoundException if the options are missing there too.
		if (GetLookupTables().TryGetValue(awcp().amlr(), out ValueDictionary<DecodeOptions, T0> table) && table.TryGetValue(options, out var entry))
		{
			return entry;
		}
		return GetLookupTables()[ImageFormat2.Unknown][options];
	}
}
