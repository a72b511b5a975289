/*
 * Fills a float output buffer from the item rows of a source and owns that buffer, which Dispose
 * releases. FillRows takes one group of _rowsPerGroup source rows. For each item it loads the item
 * and one table entry into a reused state, runs yxf, yxi, kcc.cfcb, yxn and yxg in that order, and
 * writes at offsets set by _header. ClearRows clears every source item row.
 */
using System;
using System.Diagnostics;

internal sealed class PixelRenderer : IDisposable
{

	// Private fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Header _header;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ifo _settings;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int _rowsPerGroup;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IPivotCacheSource _source;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly coj _table;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PixelBuffer2<float> _output;


	// Public methods

	public PixelBuffer2<float> GetOutput()
	{
		return _output;
	}

	public void Dispose()
	{
		_output.Dispose();
	}
	public void FillRows(int groupRowIndex)
	{
		PixelBuffer2<brq> items = _source.GetItems();
		float scale = _settings.bszp();
		int outputLength = GetOutput().cfjy();
		// This is the source row of the group's first row. For example, group 2 with 4 rows per
		// group reads source rows 8 to 11.
		int groupStride = groupRowIndex * _rowsPerGroup;
		Header dataField = _source.GetDataField();
		// The entry is chosen once per call by the source's item count and is shared by every
		// item.
		baj entry = _table.__n84452a2fe65fea6f2634adaf()[_source.GetItemCount()];
		baj state = default(baj);
		
		for (int it = 0; it < _rowsPerGroup; ++it)
		{
			// Output positions depend only on it and not on groupRowIndex, so every call writes
			// the same output rows. For example, it = 3 with header Y = 2 gives offset 6.
			int pixelOffset = it * _header.GetY();
			Span<float> outputRow = GetOutput().cfkg(pixelOffset);
			Span<brq> rowItems = items.cfkg(groupStride + it);
			
			for (int zs = 0; zs < items.cfjy(); ++zs)
			{
				state.yxf(ref rowItems[zs]);
				state.yxi(ref entry);
				kcc.cfcb(ref state);
				state.yxn(scale);
				int columnOffset = zs * _header.GetX();
				state.yxg(ref outputRow[columnOffset], outputLength, dataField.GetX(), dataField.GetY());
			}
		}
	}
	public void ClearRows()
	{
		PixelBuffer2<brq> items = _source.GetItems();
		
		for (int iy = 0; iy < items.cfka(); ++iy)
		{
			items.cfkg(iy).Clear();
		}
	}
	public Span<float> GetRowSpan(int groupRowIndex)
	{
		return _output.cfkg(groupRowIndex);
	}
}
