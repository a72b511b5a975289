/*
 * Extension helpers for RowAccessor<T>. They expose its buffer, its size as a Handle and its whole
 * extent as a Placement at the origin, with row length as width and row count as height. They also
 * build asp<T> views over the whole accessor or a region. ValidateColumns is compiled only into
 * DEBUG builds.
 */
using System;
using System.Diagnostics;

internal static class cpj
{
    public static IMemorySegmentList<T> GetBuffer<T>(this RowAccessor<T> accessor)
        where T : struct
    {
        // Guard.hnr runs on the accessor before its storage is read.
        Guard.hnr<RowAccessor<T>>(accessor, StringResources.GetString(1104300582));
        return accessor.Storage.aowg;
    }

    internal static Placement GetBoundsRect<T>(this RowAccessor<T> accessor)
        where T : struct
    {
        return new Placement(0, 0, accessor.GetRowLength(), accessor.GetRowCount());
    }

    internal static asp<T> CreateView<T>(this RowAccessor<T> accessor, Placement region)
        where T : unmanaged
    {
        return new asp<T>(accessor, region);
    }

    internal static asp<T> CreateView<T>(this RowAccessor<T> accessor, int left, int top, int width, int height)
        where T : unmanaged
    {
        // The arguments follow Placement's left, top, width, height order.
        return new asp<T>(accessor, new Placement(left, top, width, height));
    }

    internal static asp<T> CreateView<T>(this RowAccessor<T> accessor)
        where T : unmanaged
    {
        return new asp<T>(accessor);
    }

    internal static Handle GetSize<T>(this RowAccessor<T> accessor)
        where T : struct
    {
        return new Handle(accessor.GetRowLength(), accessor.GetRowCount());
    }

    internal static Placement GetRect<T>(this RowAccessor<T> accessor)
        where T : struct
    {
        return new Placement(0, 0, accessor.GetRowLength(), accessor.GetRowCount());
    }

    [Conditional("DEBUG")]
    private static void ValidateColumns<T>(RowAccessor<T> accessor, int first, int second, int padding)
        where T : struct
    {
        // Throws when the two columns are closer than padding, or when the larger one lies within
        // padding of the row end. With row length 100 and padding 2, columns 10 and 11 fail
        // because 11 < 12.
        int min = Math.Min(first, second), max = Math.Max(first, second);
        if (max < min + padding || max > accessor.GetRowLength() - padding)
            throw new InvalidOperationException(StringResources.GetString(1104299601));
    }
}
