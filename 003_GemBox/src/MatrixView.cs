/// <summary>
/// Describes a rectangular region (a RenderOptions) of a PixelBuffer2 and shifts every access by
/// the region's aswh and aswj offsets, so the indexer, row spans and crops all work in coordinates
/// relative to the region. Cropping adds offsets together and returns a new view over the same
/// buffer, so nested crops still address the original buffer. Clearing takes a single call when the
/// region matches the buffer's size; otherwise it clears the region row by row.
/// </summary>
internal readonly struct MatrixView<T> where T : unmanaged
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly PixelBuffer2<T> array;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly RenderOptions range;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public MatrixView(PixelBuffer2<T> pdfArray, RenderOptions range)
	{
		array = pdfArray;
		this.range = range;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public MatrixView(PixelBuffer2<T> pdfArray) : this(pdfArray, BufferExtensions.GetBounds<T>(pdfArray))
	{
	}

	public RenderOptions GetRegion()
	{
		return range;
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public PixelBuffer2<T> Matrix {
		get {
			return array;
		}
	}

	public int GetWidth()
	{
		return GetRegion().aswl();
	}

	public int GetHeight()
	{
		return GetRegion().aswn();
	}

	public int GetSourceLength()
	{
		return Matrix.cfjy();
	}

	internal Header GetLayoutKey()
	{
		return GetRegion().aswr();
	}

	internal bool CoversWholeMatrix()
	{
		// Compares the region's aswr value with the buffer's size. When they are equal,
		// ClearRegion can clear the buffer in one call.
		return GetLayoutKey() == BufferExtensions.GetSize<T>(Matrix);
	}

	[System.Runtime.CompilerServices.IndexerName("Element")]
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal ref T this[int x, int y] {
		get {
			// x and y are relative to the region; for example, with offsets 10 and 5, element
			// [2,3] reads buffer element [12,8]. Indices are not checked against the region's
			// width or height here.
			return ref Matrix[x + GetRegion().aswh(), y + GetRegion().aswj()];
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public System.Span<T> GetRowSpan(int row)
	{
		// Takes the buffer row at the region's vertical offset plus row, then slices out aswl
		// elements starting at the region's horizontal offset.
		int rowIndex = GetRegion().aswj() + row;
		int start = GetRegion().aswh();
		int length = GetRegion().aswl();
		return Matrix.cfkg(rowIndex).Slice(start, length);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public MatrixView<T> Crop(int x, int y, int width, int height)
	{
		RenderOptions subRange = new RenderOptions(x, y, width, height);
		return Crop(subRange);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public MatrixView<T> Crop(RenderOptions subRange)
	{
		// Sub-region coordinates are relative to this view, so they are shifted by this view's
		// offsets. For example, cropping at (4,2) a view offset by (10,5) gives a view at (14,7)
		// in the buffer.
		int x = GetRegion().aswh() + subRange.aswh();
		int y = GetRegion().aswj() + subRange.aswj();
		subRange = new RenderOptions(x, y, subRange.aswl(), subRange.aswn());
		return new MatrixView<T>(Matrix, subRange);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	internal ref T GetOriginRef()
	{
		int index = GetRegion().aswj();
		int start = GetRegion().aswh();
		// Returns a reference to the region's top-left element inside the buffer.
		return ref Matrix.cfkg(index)[start];
	}

	internal void ClearRegion()
	{
		if (CoversWholeMatrix())
		{
			// The region is the whole buffer, so the buffer's storage is cleared in one step.
			ipl.bwev<T>(Matrix.delb);
			return;
		}
		// Otherwise only the region's rows are cleared, leaving buffer data outside the region
		// unchanged.
		int row = 0;
		while (row < GetRegion().aswn())
		{
			GetRowSpan(row).Clear();
			row++;
		}
	}
}
