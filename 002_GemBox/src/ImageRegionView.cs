/*
 * Rectangular window onto an ImageBuffer, giving pixel, row and sub-window access in
 * window-relative coordinates. The window's X and Y are added to every coordinate before the
 * buffer is reached. Slicing nests windows by adding offsets, so views share one buffer and never
 * copy pixels. None of the accessors clip to the window, so coordinates past its edges reach
 * pixels outside it.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal readonly struct ImageRegionView<T> where T : unmanaged
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ProcessingOptions _window;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ImageBuffer<T> _buffer;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ImageRegionView(ImageBuffer<T> buffer, ProcessingOptions window)
    {
        _buffer = buffer;
        _window = window;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ImageRegionView(ImageBuffer<T> buffer) : this(buffer, ViewExtensions.GetBounds(buffer))
    {
    }

    public ProcessingOptions GetWindow()
    {
        return _window;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ImageBuffer<T> Grid
    {
        get { return _buffer; }
    }

    public int GetWidth()
    {
        return GetWindow().GetWidth();
    }

    public int GetHeight()
    {
        return GetWindow().GetHeight();
    }

    public int GetLength()
    {
        // Length of the whole underlying buffer, not of the window.
        return Grid.GetLength();
    }

    internal ColorSpace3 GetLayout()
    {
        return GetWindow().GetLayout();
    }

    internal bool IsContiguous()
    {
        // True when the window's layout equals the buffer's size; in that case ClearRegion wipes
        // the whole pixel store in one call instead of row by row.
        return GetLayout() == ViewExtensions.GetSize(Grid);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal ref T this[int x, int y]
    {
        get { return ref Grid[x + GetWindow().GetX(), y + GetWindow().GetY()]; }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Span<T> GetRow(int y)
    {
        int row = GetWindow().GetY() + y;
        int left = GetWindow().GetX();
        int width = GetWindow().GetWidth();
        return Grid.GetRowSpan(row).Slice(left, width);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ImageRegionView<T> Slice2(int x, int y, int width, int height)
    {
        var region = new ProcessingOptions(x, y, width, height);
        return Slice3(region);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ImageRegionView<T> Slice3(ProcessingOptions region)
    {
        // Offsets are relative to this view: a view at (10, 5) sliced at (2, 3, 4, 4) yields a 4
        // by 4 window at (12, 8) in buffer coordinates.
        int x = GetWindow().GetX() + region.GetX();
        int y = GetWindow().GetY() + region.GetY();
        region = new ProcessingOptions(x, y, region.GetWidth(), region.GetHeight());
        return new ImageRegionView<T>(Grid, region);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal ref T GetFirstElement()
    {
        int row = GetWindow().GetY();
        int left = GetWindow().GetX();
        return ref Grid.GetRowSpan(row)[left];
    }

    internal void ClearRegion()
    {
        if (IsContiguous())
        {
            BufferUtilities.Clear<T>(Grid.Pixels);
            return;
        }

        for (int y = 0; y < GetWindow().GetHeight(); y++)
        {
            GetRow(y).Clear();
        }
    }
}
