/*
 * A two-dimensional view over pixel storage laid out as rows of fixed length. GetRow and the
 * indexer check the row number and then ask storage for the span. Swap exchanges buffers when the
 * storage allows it, or copies contents otherwise, and in both cases exchanges the dimensions.
 * Dispose releases the storage.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed class RowAccessor<T> : IDisposable where T : struct
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int rowLength;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int rowCount;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private RowOfPixels<T> storage;

	internal RowAccessor(RowOfPixels<T> data, int width, int height)
	{
		Storage = data;
		SetRowLength(width);
		SetRowCount(height);
		// Storage is given the row length so that the row spans it returns match the width.
		data.ConfigureRowLength(width);
	}

	public int GetRowLength()
	{
		return rowLength;
	}

	private void SetRowLength(int value)
	{
		rowLength = value;
	}

	public int GetRowCount()
	{
		return rowCount;
	}

	private void SetRowCount(int value)
	{
		rowCount = value;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public MemoryGroup<T> Memory
	{
		get
		{
			return Storage.Group;
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal RowOfPixels<T> Storage
	{
		get
		{
			return storage;
		}
		private set
		{
			storage = value;
		}
	}

	[IndexerName("Element")]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public ref T this[int x, int y]
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		get
		{
			// Only y is checked here; x is checked by the span indexer.
			return ref GetRow(y)[x];
		}
	}

	public void Dispose()
	{
		Storage.Dispose();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Span<T> GetRow(int row)
	{
		// The uint cast also rejects negative rows, since -1 becomes a very large unsigned value.
		if ((uint)row >= (uint)GetRowCount())
		{
			ThrowRowOutOfRange(row);
		}
		return Storage.GetRowSpan(row);
	}

	internal bool TryGetRowSlice(int row, int extra, out Span<T> slice)
	{
		// Takes row length plus extra elements from the row start, e.g. length 100 and extra 2
		// gives 102 elements from index row * 100. The long product avoids int overflow.
		var length = GetRowLength() + extra;
		var span = Storage.GetSpanFrom((long)row * (long)GetRowLength());
		// The attempt fails when the contiguous span from that start is shorter, such as at the
		// last row.
		if (span.Length < length)
		{
			slice = default(Span<T>);
			return false;
		}
		slice = span.Slice(0, length);
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal ref T GetElementRef(int x, int y)
	{
		return ref Storage.GetElementRef(x, y);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal Span<T> AsSpan()
	{
		// Single throws unless the storage consists of exactly one memory segment.
		return ((IEnumerable<Memory<T>>)Storage).Single().Span;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal Memory<T> AsMemory()
	{
		return ((IEnumerable<Memory<T>>)Storage).Single();
	}

	internal static bool Swap(RowAccessor<T> a, RowAccessor<T> b)
	{
		bool swapped = false;
		// When swapping is possible, the buffers change owner and both are reset.
		if (RowOfPixels<T>.CanSwap(a.Storage, b.Storage))
		{
			(a.Storage, b.Storage) = (b.Storage, a.Storage);
			a.Storage.Reset();
			b.Storage.Reset();
			swapped = true;
		}
		else
		{
			// Otherwise the total lengths must match, and b's contents are copied into a while b
			// keeps its own data.
			if (a.Storage.GetTotalLength() != b.Storage.GetTotalLength())
			{
				throw new ImagingException(StringResources.GetString(1104299640));
			}
			MemoryGroupHelper.CopyTo<T>((MemoryGroup<T>)b.Storage, a.Memory);
		}
		int lengthB = b.GetRowLength();
		int lengthA = a.GetRowLength();
		a.SetRowLength(lengthB);
		b.SetRowLength(lengthA);
		int countB = b.GetRowCount();
		int countA = a.GetRowCount();
		a.SetRowCount(countB);
		b.SetRowCount(countA);
		// After a copy, each storage is reconfigured for the row length its owner now has.
		if (!swapped)
		{
			a.Storage.ConfigureRowLength(a.GetRowLength());
			b.Storage.ConfigureRowLength(b.GetRowLength());
		}
		return swapped;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void ThrowRowOutOfRange(int row)
	{
		throw new ArgumentOutOfRangeException($"{StringResources.GetString(1104300002)}{row}{StringResources.GetString(1104299783)}{GetRowCount()}");
	}
}
